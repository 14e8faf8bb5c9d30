/*
 * Base UI button that listens for clicks on its own Image or, lacking one, on its Button. On a
 * click it plays a per-state sound, then either publishes itself on the static onClick stream or
 * steps through its sprite states. state picks both the sprite and the sound, and isPush mirrors
 * press and release. GetButton finds scene buttons by nameObject and id and caches each hit in
 * listObject.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VButton : MonoBehaviour
{
	[Header("Настройки")]
	public bool isScene;
	public string nameObject;
	public int id;
	public bool isAutoChangeState;//Автоматическое переключение по нажатию

	public IntReactiveProperty state;
	public List<string> soundNames;
	public KeyCode key;
	public enum Platform { Any = 0, Android = 1, iOS = 2 };
	[SerializeField] Platform platform;


	[Header("Ресурсы")]
	public List<Sprite> sprites;

	[Header("Параметры")]
	public BoolReactiveProperty isPush;

	[HideInInspector] public Image image;
	[HideInInspector] public Button btn;

	Color startColor;

	public static List<VButton> listObject = new List<VButton>();//Создал на случай если много create в одном персонаже нужно будет отсечь

	public static Subject<VButton> onClick = new Subject<VButton>();

	void Start()
	{
		// Any runtime other than iPhone counts as Android, so in the editor an Android button
		// shows and an iOS one is hidden.
		gameObject.SetActive(platform == Platform.Any || platform == (Application.platform == RuntimePlatform.IPhonePlayer ? Platform.iOS : Platform.Android));
	}

	private void OnEnable()
	{
		SetOnEnable();
	}

	public void SetOnEnable()
	{
		if (image == null)
		{
			image = GetComponent<Image>();

			if (image)
			{
				startColor = image.color;
			}
			else
			{
				btn = GetComponent<Button>();
			}

			// Assets not placed in a scene have a null scene name, which keeps prefabs out of
			// GetButton's results.
			isScene = gameObject.scene.name != null;

		}

		if (image != null)
		{
			// Each subscription here ends on disable, so every enable subscribes afresh without
			// stacking.
			state.TakeUntilDisable(gameObject).Subscribe(x =>
			{
				if (sprites.Count <= x) return;

				if (sprites[x] != null)
				{
					image.sprite = sprites[x];
				}

			});

			//--------------------------------------------------	

			//Нажатие
			image.OnPointerClickAsObservable().TakeUntilDisable(gameObject).Subscribe(_ =>
			{
				// No entry for the state, or a "-" entry, means silence; an empty entry plays the
				// default tap clip.
				if (soundNames.Count > state.Value && soundNames[state.Value] != "-")
				{
					VSound.Play(soundNames.Count <= state.Value || soundNames[state.Value] == string.Empty ? VSound.TAP_CLIP_NAME : soundNames[state.Value]);
				}

				if (!isAutoChangeState)
					onClick.OnNext(this);
				else
					NextState();

			});


			// Only the first touch or the left mouse button changes isPush.
			image.OnPointerDownAsObservable().TakeUntilDisable(this).Where(e => e.pointerId == 0 || e.button == PointerEventData.InputButton.Left).Subscribe(_ =>
			{
				isPush.Value = true;
			});

			image.OnPointerUpAsObservable().TakeUntilDisable(this).Where(e => e.pointerId == 0 || e.button == PointerEventData.InputButton.Left).Subscribe(_ =>
			{
				isPush.Value = false;
			});
		}
		else
		{
			//Нажатие
			btn.OnPointerClickAsObservable().TakeUntilDisable(gameObject).Subscribe(_ =>
			{
				if (soundNames.Count > state.Value && soundNames[state.Value] != "-")
				{
					VSound.Play(soundNames.Count <= state.Value || soundNames[state.Value] == string.Empty ? VSound.TAP_CLIP_NAME : soundNames[state.Value]);
				}

				onClick.OnNext(this);

			});
		}

	}

	/// <summary>
	/// Wraps to 0 once the next index would reach sprites.Count, except from 0. Example: with 3
	/// sprites the cycle is 0, 1, 2, 0; with 1 sprite it is 0, 1, 0.
	/// </summary>
	public void NextState()
	{
		if (state.Value + 1 >= sprites.Count && state.Value != 0)
			state.Value = 0;
		else
			state.Value++;
	}


	public static VButton GetButton(string nameObject, int id = 0)
	{
		var t = listObject.FirstOrDefault(x => x.nameObject == nameObject && x.id == id && x.isScene);

		if (t == null)
		{
			// When the cache has no match, all loaded buttons are searched, inactive ones
			// included.
			var res = Resources.FindObjectsOfTypeAll<VButton>();

			t = res.FirstOrDefault(x => x.nameObject == nameObject && x.id == id && x.isScene);

			if (t != null) 
			{
				listObject.Add(t);
			}
			else
			{
				Debug.LogError("Кнопки с именем <b>" + nameObject + "</b> не существует");
			}
		}
		
		return t;

	}
}
