/*
 * Slides a panel between showV3 and hideV3, either instantly (type 0) or over timeAnima seconds
 * (type 1); any other type does nothing. isShow drives the panel's active state through
 * subscriptions made in OnEnableInScene and BtnShow. isOpen turns true only once the panel has
 * fully arrived. BtnShow and BtnHide add sounds and map -1 to the configured default type.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class VPad : MonoBehaviour
{
	[Header("UI и объекты")]
	public RectTransform padRect;

	[Header("Настройки")]
	public int showType;
	public int hideType;
	public bool isShowOnEnable = false;
	public Vector3 showV3;
	public Vector3 hideV3;

	[Header("Параметры")]
	public BoolReactiveProperty isOpen;
	public BoolReactiveProperty isShow;

	public float timeAnima=0.3f;
	Tweener showTween;
	Tweener hideTween;
	System.IDisposable showDisposable;

	//Использовать чтобы на панели даже выключенной появлялась  
	public void OnEnableInScene()
	{
		// Ties the panel's active state to isShow until this component is disabled. BtnShow keeps
		// one subscription of its own, replaced on each call.
		isShow.TakeUntilDisable(this).Subscribe(padRect.gameObject.SetActive);
		if (!isShowOnEnable)
		{
			Hide(hideType);
		}
		else
		{
			Show(showType);
		}
	}

	public void BtnShow(int type) 
	{
		if (showDisposable != null)
			showDisposable.Dispose();
		showDisposable = isShow.TakeUntilDisable(this).Subscribe(padRect.gameObject.SetActive);

		VSound.Play("popupOpen");

		Show(type == -1 ? showType : type); 
	}

	public void BtnHide(int type)
	{
		VSound.Play("popupClose");

		Hide(type == -1 ? hideType : type);
	}

	void Show(int type)
	{
		switch (type)
		{
			case 0:
				if (hideTween != null)
					hideTween.Kill();

				isOpen.Value = true;
				isShow.Value = true;
				padRect.anchoredPosition = showV3;
				break;
			case 1:
				// isOpen is set only when the tween completes, so a second call mid-slide restarts
				// the slide, while a call once open hides the panel instead.
				if (!isOpen.Value)
				{
					isShow.Value = true;

					if (showTween != null)
						showTween.Kill();

					showTween = padRect.DOAnchorPos(showV3, timeAnima).OnComplete(()=> { 
						isOpen.Value = true;
					});
				}
				else
				{
					Hide(1);
				}
				break;
		}
	}

	void Hide(int type)
	{
		switch (type)
		{
			case 0:
				if (showTween != null)
					showTween.Kill();

				padRect.anchoredPosition = hideV3;
				isOpen.Value = false;
				isShow.Value = false;
				break;
			case 1:

				if (hideTween != null)
					hideTween.Kill();

				// isShow drops only at the end, which keeps the panel visible while it slides out.
				hideTween = padRect.DOAnchorPos(hideV3, timeAnima).OnComplete(() => {
					isOpen.Value = false;
					isShow.Value = false;
				});
				break;
		}
	}
}
