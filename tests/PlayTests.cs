/*
 * Plays the game end to end through text commands such as tap, wait, steer, hold, type and key,
 * each passed to Program.Run by the inherited Do helper. Every test begins from the state the
 * SceneTest constructor builds: a fresh scene, empty PlayerPrefs and English culture. Assertions
 * read the Show() dump, whose first line is the current screen, and the live GameMode through
 * Mode. Ds is the in-memory DataSave, while Saved parses the JSON stored in PlayerPrefs, so Saved
 * only passes once the game has written its progress.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>What the player does, each as it runs from the example's commands.</summary>
public class PlayTests : SceneTest
{
	[Fact]
	public void Start_shows_the_start_screen_with_ambience_music_and_hidden_ships()
	{
		var show = Show();
		// The trailing newline makes the check match the whole first line, so a screen whose name
		// only begins with "start" would fail.
		Assert.StartsWith("screen: start\n", show);
		Assert.Contains("sound fx_ambient: playing", show);
		Assert.Contains("sound game_music_01: playing", show);
		Assert.Contains("animator start: state 1", show);
		// The ships stay hidden on the start screen; the next test checks that they appear once
		// the choose screen opens.
		Assert.All(Mode.shipList, ship => Assert.False(ship.gameObject.activeSelf));
	}

	[Fact]
	public void Play_opens_the_choose_screen_with_ships_locks_and_the_quest_lock_icon()
	{
		Do("tap play", "wait 1");
		Assert.Equal("screen: choose", Screen());
		Assert.All(Mode.shipList, ship => Assert.True(ship.gameObject.activeSelf));
		Assert.True(Game.instance.iconLockQuestObj.activeSelf);
		// The lock counts for choose0 to choose4 are read by object name. They fit the later
		// tests: 1 for the ad-locked choose1, 2 for the coin-locked choose2 and choose3, and 0 for
		// choose4, even though tapping it opens the quests.
		var numLock = Enumerable.Range(0, 5).Select(i => GameObject.Find("choose" + i).GetComponent<VButtonLock>().numLock.Value);
		Assert.Equal(new[] { 0, 1, 2, 2, 0 }, numLock);
	}

	[Fact]
	public void Play_without_choose_fills_the_load_bar_and_loads_scene_1()
	{
		// With isNotChoose set, play skips the choose screen and goes straight to loading.
		Restart(true);
		var first = Game.instance;
		Do("tap play");
		// The comparison uses two decimal places, so any fill amount from 0.495 to 0.505 passes.
		Assert.Equal(0.5f, GameObject.Find("load_progress").GetComponent<Image>().fillAmount, 2);
		Do("wait 1");
		// A different Game instance shows that the scene was reloaded, and the reloaded game no
		// longer carries the isNotChoose flag.
		Assert.NotSame(first, Game.instance);
		Assert.False(Game.instance.isNotChoose);
		Assert.Equal("screen: start", Screen());
	}

	[Fact]
	public void Choosing_an_open_ship_shows_the_select_panel_and_its_copy()
	{
		Do("tap play", "tap choose0");
		var show = Show();
		Assert.Contains("animator select: state 1", show);
		Assert.Contains("text ship_name: Swift", show);
		Assert.Equal(new[] { 0.8f, 0.3f, 0.2f }, Game.instance.statImageList.Select(i => i.fillAmount));
		Assert.Equal("ship0(Clone)", Mode.ship.name);
		Assert.Equal(Mode.selectPosTrans.position, Mode.ship.transform.position);
		// The ship placed on the select panel is a clone without a VStateAnimator, and colour
		// button 0 starts out active.
		Assert.Null(Mode.ship.GetComponent<VStateAnimator>());
		Assert.Equal(1, VButton.GetButton("color", 0).state.Value);
	}

	[Fact]
	public void A_coin_locked_ship_is_bought_with_enough_coins_and_offers_an_ad_without()
	{
		// Two ad rewards of 50 coins each give 100 coins. Buying choose2 for 100 leaves 0, so
		// choose3, priced at 200, falls back to offering an ad.
		Do("tap ads", "tap ads_ok", "tap ads", "tap ads_ok", "tap play", "tap choose2");
		Assert.Contains("text message: Buy for 100 coins?", Show());
		Do("tap ads_ok");
		Assert.Equal(0, Saved.coin);
		Assert.False(Saved.itemLockList.Single(x => x.nameObjId == "choose2").isLock);
		Assert.Equal(0, GameObject.Find("choose2").GetComponent<VButtonLock>().numLock.Value);

		Do("tap choose3");
		Assert.Contains("text message: Not enough coins (0/200). Watch an ad and get 50 coins?", Show());
		Do("tap ads_ok");
		Assert.Equal(50, Saved.coin);
		// The ad only grants 50 coins, so choose3 stays locked; compare choose1 below, which
		// unlocks after its ad.
		Assert.True(Setting.Inst.GetSaveLockValue("choose3"));
	}

	[Fact]
	public void An_ad_locked_ship_opens_after_the_ad()
	{
		Do("tap play", "tap choose1");
		Assert.Contains("text message: Open new element for viewing ads?", Show());
		Do("tap ads_ok");
		Assert.False(Setting.Inst.GetSaveLockValue("choose1"));
		Assert.Equal(0, GameObject.Find("choose1").GetComponent<VButtonLock>().numLock.Value);
	}

	[Fact]
	public void The_fifth_ship_opens_the_quests_until_they_are_done_then_it_is_chosen()
	{
		Do("tap play", "tap choose4");
		var show = Show();
		Assert.Contains("animator quest: state 1", show);
		Assert.Contains("animator choose: state 0", show);
		// No ship is placed while the quest panel is open.
		Assert.DoesNotContain("ship ship0", show);
		Assert.Contains("text quest0: Open all ships <b>(1/4)</b>", show);
		Assert.Contains("text quest4: Play 20 times <b>(0/20)</b>", show);
		Assert.Contains("image quest_box0: quest_box_0", show);
		Do("tap close_quest");
		Assert.Contains("animator choose: state 1", Show());

		// Unlocking every item and raising the quest counters to their shown targets completes the
		// quests, so the same tap now chooses the ship.
		Setting.Inst.OnLockAllItem();
		Ds.qDistance = 500; Ds.qDestroy = 250; Ds.qBonus = 50; Ds.qLose = 20;
		Do("tap choose4");
		Assert.Equal(4, Setting.Inst.gb.choose);
		// The saved colour of ship 4 is checked to still be the default 0.
		Assert.Contains("text 5_ship_name: Phantom: 76", Show());
		Assert.Equal(0, Ds.colorShipList[4]);
	}

	[Fact]
	public void A_colour_changes_the_ships_texture_and_is_kept()
	{
		Do("tap play", "tap choose0", "tap color1");
		Assert.Equal(1, Ds.colorShipList[0]);
		// The ship's texture name carries the chosen colour index, and the colour buttons swap
		// their states.
		Assert.Equal("ship0_color1", Mode.shipList[0].meshRenderer.material.mainTexture.name);
		Assert.Equal(1, VButton.GetButton("color", 1).state.Value);
		Assert.Equal(0, VButton.GetButton("color", 0).state.Value);
	}

	[Fact]
	public void Close_select_hides_the_panel_and_shows_the_ships_again()
	{
		Do("tap play", "tap choose0", "tap close_select");
		Assert.Contains("animator select: state 0", Show());
		Assert.All(Mode.shipList, ship => Assert.True(ship.gameObject.activeSelf));
		Assert.Null(Mode.ship);
		Assert.Null(GameObject.Find("ship0(Clone)"));
	}

	[Fact]
	public void Select_starts_a_run_that_counts_the_score_and_drops_faster_objects()
	{
		// After 20 seconds of waiting the score reads 20; the Russian test reads 1 after a
		// one-second wait.
		Do("tap play", "tap choose0", "tap select", "wait 20");
		var show = Show();
		Assert.Equal("screen: game", Screen());
		Assert.Contains("text score: Score: 20", show);
		Assert.Contains("text best_score: Highscore: 20", show);
		Assert.Contains("sound game_music_02: playing", show);
		Assert.Contains("sound game_music_01: not playing", show);
		// The speed factor grows during the run and is handed to the falling objects.
		Assert.True(Mode.speedKUP > 1);
		Assert.Contains(Object.FindObjectsOfType<DownObject>(), d => d.speedK > 1);
	}

	[Fact]
	public void Steering_moves_the_ship_and_contacts_take_shields_and_count_quests()
	{
		// With random spawns switched off, only the objects spawned here with SpawnObj can hit the
		// ship.
		StartQuietRun();
		Assert.Equal(3, Mode.shieldCount);
		Mode.SpawnObj(0);
		Do("wait 2");
		// Object 0 costs one shield and adds one to the destroy quest counter, while the two
		// object 3 spawns bring the shields back to 3.
		Assert.Equal(2, Mode.shieldCount);
		Assert.Equal(1, Ds.qDestroy);
		Assert.Contains("fx fx6(Clone)", Show());
		Assert.Contains("image shield2: shield_empty", Show());
		Mode.SpawnObj(3);
		Mode.SpawnObj(3);
		Do("wait 2");
		Assert.Equal(3, Mode.shieldCount);
		Mode.SpawnObj(4);
		Do("wait 2");
		Assert.Equal(1, Ds.qBonus);

		// Steering at 0.9 for one second moves the ship to x = 4, so the next object 0 misses and
		// the shield count stays at 3.
		Do("steer 0.9 1");
		Assert.Equal(4, Mode.playerTrans.position.x, 2);
		Mode.SpawnObj(0);
		Do("wait 2");
		Assert.Equal(3, Mode.shieldCount);
	}

	[Fact]
	public void Losing_fills_the_record_table_keeps_the_typed_name_and_restart_goes_back()
	{
		StartQuietRun();
		// With no shields left, the next hit ends the run.
		Mode.shieldCount = 0;
		Mode.SpawnObj(0);
		Do("wait 2");
		var show = Show();
		Assert.Contains("animator lose: state 1", show);
		Assert.Contains("text record_name0: Player", show);
		Assert.Contains("text record_score0: " + Mode.score.Value, show);
		// The new record row is coloured differently from the white rows.
		Assert.NotEqual(Color.white, Mode.finalNameTextList[0].color);
		Assert.Equal(Mode.score.Value, Saved.qDistance);
		Assert.Equal(1, Saved.qLose);

		// Typing a name rewrites the name in the record row and saves it as the last name used.
		Do("type Ann");
		Assert.Equal("Ann", Saved.scoreItemList[0].namePlayer);
		Assert.Equal("Ann", Saved.lastName);
		Do("tap restart", "wait 1");
		Assert.Equal("screen: start", Screen());
	}

	[Fact]
	public void Back_play_and_Escape_go_back_and_Escape_on_start_quits()
	{
		// Escape on the choose screen and on the game screen returns to start; it quits only when
		// pressed on the start screen.
		Do("tap play", "key Escape", "wait 1");
		Assert.Equal("screen: start", Screen());
		Do("tap play", "tap choose0", "tap select", "wait 1", "tap back_play", "wait 1");
		Assert.Equal("screen: start", Screen());
		Do("tap play", "tap choose0", "tap select", "wait 1", "key Escape", "wait 1");
		Assert.Equal("screen: start", Screen());
		Assert.False(Engine.quit);
		Do("key Escape");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void The_ads_button_gives_coins_for_a_watched_ad_and_saves_them()
	{
		Do("tap ads");
		Assert.Contains("text message: Watch an ad and get 50 coins?", Show());
		Do("tap ads_close", "tap ads", "tap ads_ok");
		Assert.Equal(50, Saved.coin);
		// Confirming the ad removes the popup object from the scene.
		Assert.Null(GameObject.Find("ads_popup"));
	}

	[Fact]
	public void More_and_policy_open_the_store_and_the_policy()
	{
		// Printed captures console output, where each URL the game opens appears as an "open"
		// line.
		var output = Printed(() => Do("tap more", "tap policy"));
		Assert.Contains("open market://search?q=pub:Publisher", output);
		Assert.Contains("open https://example.com/privacy", output);
	}

	[Fact]
	public void Holding_the_cheat_five_seconds_unlocks_all_and_completes_the_quests()
	{
		Do("hold cheatBtn 5");
		Assert.All(Saved.itemLockList, x => Assert.False(x.isLock));
		Assert.Equal(1000, Ds.qLose);
	}

	[Fact]
	public void Letting_the_cheat_go_early_cancels_it_for_good()
	{
		// Releasing the button at 4.5 seconds cancels the cheat, so a later full five-second hold
		// no longer unlocks anything.
		Do("hold cheatBtn 4.5", "hold cheatBtn 5");
		Assert.True(Setting.Inst.GetSaveLockValue("choose1"));
		Assert.Equal(0, Ds.qLose);
	}

	[Fact]
	public void The_settings_pad_shows_hides_and_keeps_the_switches()
	{
		var pad = GameObject.Find("settings").GetComponent<VPad>();
		Do("tap settings");
		Assert.True(pad.isOpen.Value);
		Assert.Equal(0, pad.padRect.anchoredPosition.y);
		Do("tap settings");
		Assert.False(pad.padRect.gameObject.activeSelf);
		Do("tap settings", "tap close_settings");
		Assert.False(pad.padRect.gameObject.activeSelf);
		Do("tap settings");
		// Tapping the pad itself or calling BtnShow while it is opening does not stop it from
		// ending up open.
		Engine.Tap(pad.gameObject);
		pad.BtnShow(0);
		Do("wait 0.5");
		Assert.True(pad.padRect.gameObject.activeSelf);
		Do("tap close_settings");
		// Taps made while the pad is closing do not prevent the next tap on settings from opening
		// it again.
		Engine.Tap(pad.gameObject);
		Engine.Tap(GameObject.Find("close_settings"));
		Do("wait 0.5", "tap settings");
		Assert.True(pad.padRect.gameObject.activeSelf);
		Do("tap close_settings");

		// Each switch tap clears one saved preference and mutes the music without stopping it.
		Do("tap settings", "tap sound", "tap vibro", "tap camera");
		Assert.Contains("sound game_music_01: playing, muted", Show());
		Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled"));
		Assert.Equal(0, PlayerPrefs.GetInt("VibrationEnabled"));
		Assert.Equal(0, PlayerPrefs.GetInt("LightEnabled"));
		Do("tap light");
		Assert.Equal(0, PlayerPrefs.GetInt("CameraEnabled"));
		Do("tap light");
		Assert.False(VPreferences.cameraEnabled.Value);
	}

	[Fact]
	public void Progress_persists_into_the_next_start()
	{
		Do("tap ads", "tap ads_ok", "tap play", "tap choose0", "tap color2", "tap close_select", "tap choose1", "tap ads_ok");
		// A restart keeps PlayerPrefs, so the coins, colour and unlock must all come back from the
		// save.
		Restart(false);
		Assert.Equal(50, Setting.Inst.COIN.Value);
		Assert.Equal(2, Ds.colorShipList[0]);
		Assert.False(Setting.Inst.GetSaveLockValue("choose1"));
		Assert.Equal("ship0_color2", Mode.shipList[0].meshRenderer.material.mainTexture.name);
	}

	[Fact]
	public void A_Russian_system_gets_Russian_texts()
	{
		// The culture is set before the restart because the texts are chosen when the game starts.
		SetCulture("ru-RU");
		Restart(false);
		Assert.Contains("text play_label: Играть", Show());
		Do("tap ads");
		Assert.Contains("text message: Посмотреть рекламу и получить 50 монет?", Show());
		Do("tap ads_close", "tap play", "tap choose4");
		Assert.Contains("text quest4: Сыграть 20 раз <b>(0/20)</b>", Show());
		Do("tap close_quest", "tap choose0", "tap select", "wait 1");
		Assert.Contains("text score: Результат: 1", Show());
	}
}
