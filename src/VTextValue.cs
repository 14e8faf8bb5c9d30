/*
 * Binds the Text on the same object to a reactive string, so code sets valueString and the Text
 * follows; FindText looks one up by nameText.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class VTextValue : MonoBehaviour
{
	public string nameText;
	public StringReactiveProperty valueString;

	void Awake()
	{
		Text text = GetComponent<Text>();
		valueString.Subscribe(x => text.text = x).AddTo(this);
	}

	/// <summary>
	/// Searches every loaded VTextValue, inactive ones too.
	/// </summary>
	public static VTextValue FindText(string nameText)
	{
		return Resources.FindObjectsOfTypeAll<VTextValue>().FirstOrDefault(x => x.nameText == nameText);
	}
}
