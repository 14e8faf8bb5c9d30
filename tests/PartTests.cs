/*
 * Drives the scene with Do and checks the game's parts directly: VButton states, sprites and
 * platforms; VItem lookups and its destroy event; the AndroidExtras callbacks; the drag threshold;
 * translations; record placing; quests; and VSound. Some tests also change fields or globals
 * before they assert: a VButton's private platform field through reflection, Application.platform,
 * the save data in Ds, and the preferences.
 */
using System.Linq;
using System.Reflection;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The parts that the scene and the game use, and the rules the game rests on.</summary>
public class PartTests : SceneTest
{
	[Fact]
	public void VButton_shows_state_sprites_switches_state_itself_keeps_to_its_platform_and_is_found_by_name()
	{
		Do("tap play");
		var color1 = VButton.GetButton("color", 1);
		Assert.Same(GameObject.Find("color1").GetComponent<VButton>(), color1);
		Assert.Null(VButton.GetButton("nothing"));

		color1.state.Value = 1;
		Assert.Equal("button_on", color1.image.sprite.name);
		color1.NextState();
		Assert.Equal(0, color1.state.Value);
		color1.sprites.RemoveAt(1);
		color1.NextState();
		Assert.Equal(1, color1.state.Value);
		color1.NextState();
		Assert.Equal(0, color1.state.Value);

		color1.isAutoChangeState = true;
		Do("tap color1");
		Assert.Equal(1, color1.state.Value);
		Assert.Equal(0, Ds.colorShipList[0]);

		var platform = typeof(VButton).GetField("platform", BindingFlags.Instance | BindingFlags.NonPublic);
		var copy = Object.Instantiate(color1.gameObject, color1.transform.parent);
		platform.SetValue(copy.GetComponent<VButton>(), VButton.Platform.iOS);
		Do("wait 0.1");
		Assert.False(copy.activeSelf);
		// Later VButton checks see an iPhone from here on, since the platform is a field the host
		// may set.
		Application.platform = RuntimePlatform.IPhonePlayer;
		var onIos = new[] { VButton.Platform.iOS, VButton.Platform.Android }.Select(p =>
		{
			var button = Object.Instantiate(color1.gameObject, color1.transform.parent);
			platform.SetValue(button.GetComponent<VButton>(), p);
			return button;
		}).ToList();
		Do("wait 0.1");
		// On an iPhone, the iOS copy stays active and the Android copy is switched off, the
		// reverse of the first copy's case.
		Assert.True(onIos[0].activeSelf);
		Assert.False(onIos[1].activeSelf);
	}

	[Fact]
	public void VItem_finds_children_by_name_records_its_last_use_and_reports_its_destruction()
	{
		var menu = GameObject.Find("menu");
		var item = menu.AddComponent<VItem>();
		Assert.Same(GameObject.Find("play").transform, item.GetRect("play"));
		Assert.Same(menu.transform, item.GetRect());
		Assert.Null(item.GetRect("missing"));
		Assert.Null(item.GetText("play_label"));

		Do("wait 1");
		menu.SetActive(false);
		Assert.False(item.isActive.Value);
		// Deactivation stamps lastUseTime with the current game time, here one second after the
		// wait began.
		Assert.Equal(Time.time, item.lastUseTime);

		VItem destroyed = null;
		using (VItem.destroyEvent.Subscribe(x => destroyed = x))
		{
			item.DestroyItem();
			Do("wait 0.1");
		}
		Assert.Same(item, destroyed);
		Assert.Null(menu.GetComponent<VItem>());
		// DestroyItem takes away only the VItem component; the menu object itself still exists.
		Assert.True(menu);
	}

	[Fact]
	public void AndroidExtras_shows_toasts_and_alerts_and_logs_the_buttons_while_enabled()
	{
		var extras = Object.FindObjectsOfType<AndroidExtras>().Single();
		var output = Printed(() =>
		{
			extras.showToast("Saved");
			extras.showAlertDialog("Sure?", "Yes", "No");
			UnityAndroidExtras.onAlertViewButtonClicked();
			UnityAndroidExtras.onAlertViewNegativeButtonClicked();
		});
		Assert.Contains("toast: Saved", output);
		Assert.Contains("alert: Sure? [Yes] [No]", output);
		Assert.Contains("positive clicked", output);
		Assert.Contains("negative clicked", output);
		Do("tap play", "wait 1");
		// After leaving the menu the alert callbacks are cleared, so the logging only holds while
		// AndroidExtras is enabled.
		Assert.Null(UnityAndroidExtras.onAlertViewButtonClicked);
	}

	[Fact]
	public void DragCorrector_scales_the_drag_threshold_by_the_screen_dpi()
	{
		// The expected 12 rests on the stub screen's dpi of 420.
		Assert.Equal(12, Object.FindObjectsOfType<EventSystem>().Single().pixelDragThreshold);
	}

	[Fact]
	public void LanguageController_gives_Russian_or_English_and_an_unknown_code_back()
	{
		Assert.Equal("Yes", LanguageController.GetString("yes"));
		Assert.Equal("zzz", LanguageController.GetString("zzz"));
		SetCulture("ru-RU");
		Assert.Equal("Да", LanguageController.GetString("yes"));
	}

	[Fact]
	public void The_record_place_ranks_a_tie_below_the_older_entry_and_leaves_a_run_off_a_full_table_unmarked()
	{
		Ds.scoreItemList = new[] { 50, 40, 30, 20, 10 }.Select(s => new DataSave.ScoreItem("old" + s, s)).ToList();
		Mode.score.Value = 30;
		// A score of 30 ties old30 at index 2, so Player goes after it to index 3, and old10 falls
		// off to keep five entries.
		Mode.SetRecordPlace();
		Assert.Equal(3, Mode.scorePlaceInRecord);
		Assert.Equal(new[] { "old50", "old40", "old30", "Player", "old20" }, Ds.scoreItemList.Select(x => x.namePlayer));

		Mode.score.Value = 5;
		Mode.SetRecordPlace();
		// A score of 5 is below all five entries: the table stays at five and no final name is
		// coloured.
		Mode.ShowRecord();
		Assert.Equal(5, Ds.scoreItemList.Count);
		Assert.All(Mode.finalNameTextList, t => Assert.Equal(Color.white, t.color));
	}

	[Fact]
	public void The_quests_need_every_target_and_colour_the_fifth_ship_only_once()
	{
		Setting.Inst.OnLockAllItem();
		Ds.qDistance = 500; Ds.qDestroy = 250; Ds.qBonus = 50; Ds.qLose = 19;
		// With three targets met, 19 losses still fail the quests; 20 meets the last one and sets
		// the fifth ship's colour from -1 to 0.
		Assert.False(Game.instance.ShowQuest(true));
		Assert.Equal(-1, Ds.colorShipList[4]);
		Ds.qLose = 20;
		Assert.True(Game.instance.ShowQuest(true));
		Assert.Equal(0, Ds.colorShipList[4]);
		Ds.colorShipList[4] = 2;
		// A fifth ship already coloured 2 keeps its colour when the quests pass again.
		Game.instance.ShowQuest(true);
		Assert.Equal(2, Ds.colorShipList[4]);
	}

	[Fact]
	public void VSound_resumes_a_single_sound_mutes_every_source_and_removes_only_run_sounds()
	{
		var music = Object.FindObjectsOfType<AudioSource>().Single(a => a.clip.name == "game_music_01");
		VSound.Pause("game_music_01", true);
		Assert.False(music.isPlaying);
		VSound.Play("game_music_01", true, true, false, 1);
		Assert.True(music.isPlaying);
		// Resuming the music reuses its paused source, so only one source plays game_music_01.
		Assert.Single(Object.FindObjectsOfType<AudioSource>(), a => a.clip.name == "game_music_01");

		VSound.Play("game_music_02", true, true, true, 1);
		VPreferences.soundEnabled.Value = false;
		VSound.Click();
		// With sound disabled, the click mutes every source, the running music included.
		Assert.All(Object.FindObjectsOfType<AudioSource>(), a => Assert.True(a.mute));

		VSound.DestroyAllSounds();
		Do("wait 0.1");
		Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), a => a.clip.name == "game_music_02");
		// Only game_music_02, played with its fourth argument true, is removed; the music started
		// with false keeps playing.
		Assert.True(music.isPlaying);
	}
}
