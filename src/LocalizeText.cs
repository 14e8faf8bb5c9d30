/*
 * On Russian systems replaces a Text's content with text_ru, turning each [enter] into a line
 * break.
 */
using UnityEngine.UI;
using UnityEngine;
public class LocalizeText : MonoBehaviour {
	public string text_ru;
	void Awake () {
		if (Application.systemLanguage == SystemLanguage.Russian) {
			GetComponent<Text> ().text = text_ru.Replace("[enter]","\n");
		}
	}
}
