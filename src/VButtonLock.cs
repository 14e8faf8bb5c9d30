/*
 * Adds a lock layer to a VButton. Each time it is enabled, it reads the cost for its nameObject
 * and id, derives a lock state into numLock, and redraws the lock or coin icon whenever that state
 * changes. A click on a saved lock opens a VAdsPopup to unlock, buy or earn coins; any other click
 * is passed on through onClickLockButton.
 */
using DG.Tweening;
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class VButtonLock : VButton
{
	[Header("Закрытая кнопка")]

	[Header("Объекты")]
	public Image lockImage;
	public GameObject coinObj;
	public Text costText;

	[Header("Настройки")]
	/***************************
	0- Открыто
	-1 - Закрыто рекламой
	Больше 0 - закрыто монетами**/
	[Tooltip("0-Открыто -1-Закрыто рекламой 2-Закрыто монетой")]
	public int cost;
	public int typeButton; //0-Обычный 1-Куплен, Этот аксессуар добавлять Setting.Inst.OnLockSaveItem(....)

	/// <summary>
	/// 0 means open, 1 means locked behind an ad and 2 means locked behind coins.
	/// </summary>
	[HideInInspector] public IntReactiveProperty numLock;

	public static Subject<VButtonLock> onClickLockButton = new Subject<VButtonLock>();

	private void OnEnable()
	{
		SetOnEnable();

		// cost is read before numLock is subscribed, so the SetView that runs at once on subscribe
		// already shows the current price.
		cost = Setting.Inst.GetCostValue(nameObject, id);

		numLock
			.TakeUntilDisable(gameObject).Subscribe(x => {

				SetView();
			});

		// Example: cost 50 with a saved lock gives 2, cost -1 with a saved lock gives 1, and cost
		// 0 or a cleared lock gives 0.
		numLock.Value = cost == 0 ? 0 : (Setting.Inst.GetSaveLockValue(nameObject + id) ? (cost > 0 ? 2 : 1) : 0);

		// onClick is static and shared by every VButton, so this filter keeps only clicks from
		// buttons with the same nameObject and id.
		onClick.Where(x => x.nameObject == nameObject && x.id == id).TakeUntilDisable(this).Subscribe(__ =>
		{
			if (Setting.Inst.GetSaveLockValue(nameObject + id)) // Попап для кнопки закрытой
			{
				if (typeButton == 0)//Обычный
				{
					if (cost == -1)//Закрыт видео
					{
						VAdsPopup.Init(3, 0, 0, 0);

						VAdsPopup.eventOk.Take(1).Subscribe(_ =>
						{
							Setting.Inst.OnLockSaveItem(nameObject + id, false);
							numLock.Value = 0;
						})
						.AddTo(VAdsPopup.disPopup);
					}
					else
					{
						if (Setting.Inst.COIN.Value >= cost)//Монет достаточно
						{
							VAdsPopup.Init(2, 0, cost, 0);

							VAdsPopup.eventOk.Take(1).Subscribe(_ =>
							{
								Setting.Inst.COIN.Value -= cost;
								Setting.Inst.OnLockSaveItem(nameObject + id, false);
								numLock.Value = 0;
							})
							.AddTo(VAdsPopup.disPopup);
						}
						else
						{
							// With too few coins, OK grants coinForAds and saves, but the button
							// stays locked.
							VAdsPopup.Init(1, Setting.Inst.db.coinForAds, cost, Setting.Inst.COIN.Value);

							VAdsPopup.eventOk.Take(1).Subscribe(_ => {
								Setting.Inst.COIN.Value += Setting.Inst.db.coinForAds;
								Setting.Inst.SaveProgress();
							})
							.AddTo(VAdsPopup.disPopup);
						}
					}
				}
			}
			else
			{
				onClickLockButton.OnNext(this);
			}

		});
	}

	/// <summary>
	/// Only typeButton 0 is drawn, and the price text is written in every state.
	/// </summary>
	public void SetView()
	{
		if (typeButton == 0)
		{
			if (lockImage != null)
			{
				lockImage.gameObject.SetActive(numLock.Value == 1);
			}

			if (coinObj != null)
			{
				coinObj.gameObject.SetActive(numLock.Value == 2);
			}
			if (costText != null)
			{
				costText.text = cost.ToString();
			}
		}
		
	}


}
