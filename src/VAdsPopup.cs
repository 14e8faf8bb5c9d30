/*
 * Shows the single ad or purchase popup and signals a confirmed choice on the static eventOk
 * stream. Init finds the popup even while inactive, picks its message by type and language, and
 * activates it; OnEnable then listens for ads_ok and ads_close VButton clicks until the popup is
 * disabled. Type 2 confirms at once; other types play a rewarded video and confirm only when it
 * finished.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class VAdsPopup : MonoBehaviour
{
	public Text messageText;

	public static Subject<Unit> eventOk = new Subject<Unit>();
	public static CompositeDisposable disPopup = new CompositeDisposable();

	int type;

	/// <summary>
	/// 0 watch an ad for coins, 1 too few coins so watch an ad for coins, 2 buy for cost coins, 3 watch an ad to open the item.
	/// </summary>
	public static void Init(int type, int coinForAds, int cost, int coinHave)
	{
		VAdsPopup popup = Resources.FindObjectsOfTypeAll<VAdsPopup>().First();
		popup.type = type;

		string[] texts = Game.isRus
			? new[] { "Посмотреть рекламу и получить " + coinForAds + " монет?", "Не хватает монет (" + coinHave + "/" + cost + "). Посмотреть рекламу и получить " + coinForAds + " монет?", "Купить за " + cost + " монет?" }
			: new[] { "Watch an ad and get " + coinForAds + " coins?", "Not enough coins (" + coinHave + "/" + cost + "). Watch an ad and get " + coinForAds + " coins?", "Buy for " + cost + " coins?" };
		// texts covers types 0 to 2; type 3 and above use the localized "video" string.
		popup.messageText.text = type < 3 ? texts[type] : LanguageController.GetString("video");

		popup.gameObject.SetActive(true);
	}

	void OnEnable()
	{
		VButton.onClick.Where(x => x.nameObject == "ads_ok").TakeUntilDisable(this).Subscribe(_ =>
		{
			if (type == 2)
			{
				eventOk.OnNext(Unit.Default);
				Close();
			}
			else if (Advertisement.IsReady("rewardedVideo"))
			{
				Advertisement.Show("rewardedVideo", new ShowOptions
				{
					resultCallback = result =>
					{
						if (result == ShowResult.Finished) eventOk.OnNext(Unit.Default);
						Close();
					}
				});
			}
			else
			{
				// When no video is ready the popup stays open and shows the failure message.
				messageText.text = LanguageController.GetString("unity_failed");
			}
		});

		VButton.onClick.Where(x => x.nameObject == "ads_close").TakeUntilDisable(this).Subscribe(_ => Close());
	}

	void Close()
	{
		gameObject.SetActive(false);
		// Clearing disPopup disposes whatever subscriptions callers added to it for this showing.
		disPopup.Clear();
	}
}
