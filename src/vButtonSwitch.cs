/*
 * Binds a button to one VPreferences flag chosen by type. A click plays the click sound and
 * inverts the flag, and every value, including the current one on enable, redraws the button.
 * OnDisable clears both subscriptions, so re-enabling does not stack them.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class VButtonSwitch : MonoBehaviour
{
	public enum ButtonType { sound,camera,vibro,light }
	public ButtonType type;

	public List<Sprite> spriteList;

	Button btn;
	CompositeDisposable dis;

	void OnEnable()
	{
		dis = new CompositeDisposable();

		btn = GetComponent<Button>();

		if (type == ButtonType.sound)
		{
			rxBtn(VPreferences.soundEnabled);
		}
		else if (type == ButtonType.camera)
		{
			rxBtn(VPreferences.cameraEnabled);
		}
		else if (type == ButtonType.vibro)
		{
			rxBtn(VPreferences.vibrationEnabled);
		}
		else if (type == ButtonType.light)
		{
			rxBtn(VPreferences.lightEnabled);
		}
	}

	void rxBtn(BoolReactiveProperty typeEnable)
	{
		// включение/выключение
		btn.OnClickAsObservable().Subscribe(_ =>
		{
			VSound.Click();
			typeEnable.Value = !typeEnable.Value;

		}).AddTo(dis);// при дестрое этого объекта,дестрой этой подписки
		
		// покраска
		typeEnable.Subscribe(b => {
			
			// With two or more sprites, index 1 means on and index 0 means off; otherwise off is
			// shown by halving the colour.
			if(spriteList.Count > 1)
			{
				btn.image.sprite = spriteList[b ? 1 : 0];
			}
			else
			{
				btn.image.color = new Color(b ? 1 : .5f, b ? 1 : .5f, b ? 1 : .5f);
			}
			
		}).AddTo(dis);
	}

	void OnDisable()
	{
		dis.Clear();
	}
}
