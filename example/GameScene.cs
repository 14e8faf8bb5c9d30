/*
 * Builds the whole game in code: an event system, a canvas carrying Game with three screen groups
 * (start, choose, game) of which only start is left active, an inactive ad popup and load screen,
 * and a world of five ships, a player controller and five falling-object prefabs. Build wires each
 * created component into fields of Game, GameMode, VPad and the others, while the helpers below
 * create named children, with a RectTransform for UI or a plain transform for the world. Names
 * carry meaning later: Program finds objects with GameObject.Find, VUIAnimator.SetState matches
 * nameAnimator, and VTextValue.FindText matches nameText.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>The scene as the editor would have saved it: every object, component and wiring of the game, with blank art.</summary>
public static class GameScene
{
	/// <summary>
	/// Off-screen anchored position used as state 0 of panels that slide in; Animator parks a panel
	/// here so it stays out of view until moved to its state 1 at (0,0).
	/// </summary>
	static readonly Vector2 hidden = new Vector2(0, -2000);

	/// <summary>
	/// isNotChoose is only copied onto Game; Program passes the --no-choose flag for scene 0 and
	/// false for scene 1.
	/// </summary>
	public static void Build(bool isNotChoose)
	{
		new GameObject("EventSystem", typeof(EventSystem), typeof(DragCorrector));

		var canvas = new GameObject("Canvas", typeof(RectTransform));
		var game = canvas.AddComponent<Game>();
		game.isNotChoose = isNotChoose;
		game.mainCanvasRect = (RectTransform)canvas.transform;
		game.mainCanvasRect.rect = new Rect(0, 0, Screen.width, Screen.height);
		var start = Add<CanvasGroup>("start", canvas.transform);
		var choose = Add<CanvasGroup>("choose", canvas.transform);
		var play = Add<CanvasGroup>("game", canvas.transform);
		// Program.Show lists the active groups by object name, so the third group reports as
		// "game".
		game.screenCanvasGroup = new List<CanvasGroup> { start, choose, play };
		choose.gameObject.SetActive(false);
		play.gameObject.SetActive(false);

		// start
		var menu = Animator("menu", start.transform, "start", hidden);
		// The label is a child of the VButton named "play"; LocalizeText holds its Russian text.
		var label = Add<Text>("play_label", Button("play", menu).transform);
		label.text = "Play";
		label.gameObject.AddComponent<LocalizeText>().text_ru = "Играть";
		Button("more", menu);
		Button("policy", menu);
		Add<Image>("cheatBtn", start.transform);
		// A plain UI Button wired with a direct listener; the VButtons here report instead through
		// the static VButton.onClick stream by nameObject, as VAdsPopup filters it.
		UiButton("ads", start.transform).onClick.AddListener(game.btnShowAds);
		var settings = UiButton("settings", start.transform);
		var pad = settings.gameObject.AddComponent<VPad>();
		pad.padRect = (RectTransform)Ui("settings_pad", start.transform).transform;
		pad.padRect.gameObject.SetActive(false);
		pad.showType = 1;
		// The chained assignment makes the pad's hidden position and its starting anchored
		// position the same point, 2000 up.
		pad.hideV3 = pad.padRect.anchoredPosition = new Vector2(0, 2000);
		settings.onClick.AddListener(() => pad.BtnShow(-1));
		// One switch per ButtonType value, named after the enum member so it can be found by that
		// name; its sprites are off then on.
		foreach (VButtonSwitch.ButtonType type in System.Enum.GetValues(typeof(VButtonSwitch.ButtonType)))
		{
			var sw = UiButton(type.ToString(), pad.padRect).gameObject.AddComponent<VButtonSwitch>();
			sw.type = type;
			sw.spriteList = Sprites("switch_off", "switch_on");
		}
		UiButton("close_settings", pad.padRect).onClick.AddListener(() => pad.BtnHide(-1));
		start.gameObject.AddComponent<AndroidExtras>();

		// choose
		var ships = Animator("ships", choose.transform, "choose", hidden);
		VButtonLock lockButton = null;
		for (int i = 0; i < 5; i++)
		{
			// Each button is an object named choose0 to choose4 with nameObject "choose" and id i,
			// the same pair Setting.GetCostValue joins into a costList key: the third button looks
			// up "choose2" and gets 100.
			lockButton = Button("choose", ships, i, Add<VButtonLock>("choose" + i, ships));
			lockButton.lockImage = Add<Image>("lock", lockButton.transform);
			lockButton.lockImage.sprite = Resources.Load<Sprite>("lock");
			lockButton.coinObj = Add<Image>("coin", lockButton.transform).gameObject;
			lockButton.costText = Add<Text>("cost", lockButton.transform);
		}
		// After the loop lockButton holds the last one created, choose4, so the quest lock icon
		// and the 5_ship_name text go on the fifth ship's button.
		game.iconLockQuestObj = Add<Image>("quest_lock", lockButton.transform).gameObject;
		game.particleObj = Ui("particles", choose.transform);
		TextValue("5_ship_name", lockButton.transform, "???");

		var select = Animator("select_panel", choose.transform, "select", hidden);
		TextValue("ship_name", select, "");
		game.statImageList = new[] { "speed", "shield", "attack" }.Select(n => Add<Image>(n, select)).ToList();
		// Three colour buttons, color0 to color2 with ids 0 to 2, matching the three colour
		// textures loaded for each ship below.
		for (int i = 0; i < 3; i++) Button("color", select, i);
		Button("select", select);
		Button("close_select", select);

		var quest = Animator("quest_panel", choose.transform, "quest", hidden);
		game.questImageList = Enumerable.Range(0, 5).Select(i => Add<Image>("quest_box" + i, quest)).ToList();
		game.questTextList = Enumerable.Range(0, 5).Select(i => Add<Text>("quest" + i, quest)).ToList();
		Button("close_quest", quest);

		// game
		var mode = play.gameObject.AddComponent<GameMode>();
		// The HUD's state 0 is (0,300), just above its shown position, not the far-off hidden
		// point.
		var hud = Animator("hud", play.transform, "game", new Vector2(0, 300));
		TextValue("score", hud, "");
		TextValue("best_score", hud, "");
		Button("back_play", hud);
		// ShipController clamps shieldCount to this count of three and shows the full sprite on
		// the first shieldCount images, so a ship with shield 8 starts with all three full.
		mode.shieldImages = Enumerable.Range(0, 3).Select(i => Add<Image>("shield" + i, hud)).ToList();
		// Order matters: index 0 is the empty sprite and 1 the full one, as ShowShield picks them.
		mode.shieldSprites = Sprites("shield_empty", "shield_full");
		mode.bonusImage = Add<Image>("bonus", hud);
		mode.bonusSpriteList = Sprites("bonus_0", "bonus_1");
		var lose = Animator("lose", play.transform, "lose", hidden);
		mode.loseObj = lose.gameObject;
		mode.nameInputField = Add<InputField>("name", lose);
		// Program's "type" command sets the field text and invokes onEndEdit, which reaches
		// SetNameText here.
		mode.nameInputField.onEndEdit.AddListener(_ => mode.SetNameText());
		mode.finalNameTextList = Enumerable.Range(0, 5).Select(i => Add<Text>("record_name" + i, lose)).ToList();
		mode.finalScoreTextList = Enumerable.Range(0, 5).Select(i => Add<Text>("record_score" + i, lose)).ToList();
		UiButton("restart", lose).onClick.AddListener(game.btnRestart);

		// popup and load screen
		var popup = Add<VAdsPopup>("ads_popup", canvas.transform);
		popup.messageText = Add<Text>("message", popup.transform);
		Button("ads_ok", popup.transform);
		Button("ads_close", popup.transform);
		// The popup stays inactive; VAdsPopup.Init finds it with Resources.FindObjectsOfTypeAll,
		// which includes inactive objects, writes messageText and activates it, and the ads_ok and
		// ads_close buttons are matched by nameObject.
		popup.gameObject.SetActive(false);
		var load = Add<LoadScreen>("load_screen", canvas.transform);
		load.isScene = true;
		load.loadProgressImage = Add<Image>("load_progress", load.transform);
		// With fill 0 below 1, Show reports this image with its fill amount.
		load.loadProgressImage.fillAmount = 0;
		load.gameObject.SetActive(false);

		// world
		var world = new GameObject("world").transform;
		string[] names = { "Swift", "Comet", "Falcon", "Titan", "Phantom" };
		// One row per ship in order speedUp, shield, attack: Titan, index 3, gets speedUp 4,
		// shield 8 and attack 7.
		int[,] stats = { { 8, 3, 2 }, { 5, 4, 5 }, { 6, 5, 6 }, { 4, 8, 7 }, { 9, 9, 9 } };
		mode.shipList = new List<Ship>();
		for (int i = 0; i < 5; i++)
		{
			// Ships stand 3 apart around x 0: index 0 at x -6, index 4 at x 6.
			var ship = World<Ship>("ship" + i, world, new Vector3((i - 2) * 3, 0));
			ship.number = i;
			ship.shipName = names[i];
			ship.speedUp = stats[i, 0];
			ship.shield = stats[i, 1];
			ship.attack = stats[i, 2];
			ship.meshRenderer = ship.gameObject.AddComponent<MeshRenderer>();
			ship.objCollider = ship.gameObject.AddComponent<Collider>();
			// Texture names join ship and colour indices, for example ship2_color1.
			ship.colorTextures = Enumerable.Range(0, 3).Select(c => Resources.Load<Texture>("ship" + i + "_color" + c)).ToList();
			var anima = ship.gameObject.AddComponent<VStateAnimator>();
			anima.nameAnimator = "ship";
			// States 0, 1 and 2 sit at y -20, 0 and 20 under the ship's own x;
			// VStateAnimator.PlayAnima jumps to one state and tweens to another.
			anima.statePositions = new List<Vector3> { new Vector3((i - 2) * 3, -20), new Vector3((i - 2) * 3, 0), new Vector3((i - 2) * 3, 20) };
			mode.shipList.Add(ship);
		}
		mode.selectPosTrans = new GameObject("select_pos").transform;
		mode.selectPosTrans.position = new Vector3(0, 2);
		// World sets the local position (0,-8) before adding ShipController, so the position its
		// Awake records, and Close returns to, is this one.
		mode.shipController = World<ShipController>("player", world, new Vector3(0, -8));
		mode.shipController.gameObject.AddComponent<Rigidbody>();
		mode.playerTrans = mode.shipController.transform;
		mode.objectPath = new GameObject("objects").transform;
		// The index becomes typeObj: ShipController treats 0 stone and 1 planet as hazards, 3
		// shield_bonus as a shield, and 2 star and 4 bonus as bonuses.
		string[] objectNames = { "stone", "planet", "star", "shield_bonus", "bonus" };
		mode.spawnObjPreafbList = new List<GameObject>();
		for (int t = 0; t < 5; t++)
		{
			var down = World<DownObject>(objectNames[t], world, new Vector3(0, 12));
			down.typeObj = t;
			down.isFly = true;
			down.gameObject.AddComponent<SpriteRenderer>();
			down.objCollider = down.gameObject.AddComponent<Collider>();
			down.spriteList = Sprites(objectNames[t] + "_0", objectNames[t] + "_1");
			down.spriteBonusList = Sprites("bonus_0", "bonus_1", "bonus_2", "bonus_3", "bonus_4");
			// The prefabs stay inactive, so only copies made from them are active.
			down.gameObject.SetActive(false);
			mode.spawnObjPreafbList.Add(down.gameObject);
		}
		// Seven effects fx0 to fx6, parented to the world and inactive; ShipController asks
		// GameMode.SpawnFx for indices 3, 5 and 6.
		mode.fxObjList = Enumerable.Range(0, 7).Select(n => new GameObject("fx" + n)).ToList();
		mode.fxObjList.ForEach(fx => { fx.transform.SetParent(world); fx.SetActive(false); });
		mode.timerSpawnBonus = 5;
	}

	/// <summary>
	/// worldPositionStays false keeps the child's local values as created rather than preserving a
	/// world position.
	/// </summary>
	static GameObject Ui(string name, Transform parent)
	{
		var obj = new GameObject(name, typeof(RectTransform));
		obj.transform.SetParent(parent, false);
		return obj;
	}

	static T Add<T>(string name, Transform parent) where T : Component => Ui(name, parent).AddComponent<T>();

	/// <summary>
	/// The local position is set before AddComponent, so the new component's Awake already sees it.
	/// </summary>
	static T World<T>(string name, Transform parent, Vector3 pos) where T : Component
	{
		var obj = new GameObject(name);
		obj.transform.SetParent(parent, false);
		obj.transform.localPosition = pos;
		return obj.AddComponent<T>();
	}

	/// <summary>
	/// The list index follows the order of names; Resources.Load gives null for a name with no
	/// resource.
	/// </summary>
	static List<Sprite> Sprites(params string[] names) => names.Select(Resources.Load<Sprite>).ToList();

	/// <summary>
	/// Two states: state0 and the on-screen (0,0); the panel starts at state0 and its state field
	/// stays at its default 0.
	/// </summary>
	static Transform Animator(string name, Transform parent, string nameAnimator, Vector2 state0)
	{
		var anima = Add<VUIAnimator>(name, parent);
		anima.nameAnimator = nameAnimator;
		anima.statePositions = new List<Vector2> { state0, new Vector2(0, 0) };
		((RectTransform)anima.transform).anchoredPosition = state0;
		return anima.transform;
	}

	/// <summary>A VButton named nameObject plus id where the id matters.</summary>
	static T Button<T>(string nameObject, Transform parent, int id, T button) where T : VButton
	{
		button.gameObject.AddComponent<Image>();
		button.nameObject = nameObject;
		button.id = id;
		button.sprites = Sprites("button_off", "button_on");
		button.soundNames = new List<string> { "", "" };
		return button;
	}

	/// <summary>
	/// The object is named nameObject plus id, for example "color2", while nameObject stays
	/// "color".
	/// </summary>
	static VButton Button(string nameObject, Transform parent, int id) => Button(nameObject, parent, id, Add<VButton>(nameObject + id, parent));

	/// <summary>
	/// Without an id the object keeps the bare name and id is 0.
	/// </summary>
	static VButton Button(string nameObject, Transform parent) => Button(nameObject, parent, 0, Add<VButton>(nameObject, parent));

	static Button UiButton(string name, Transform parent)
	{
		var button = Add<Button>(name, parent);
		button.gameObject.AddComponent<Image>();
		return button;
	}

	/// <summary>
	/// nameText equals the object name, so FindText and GameObject.Find both reach it by that name.
	/// </summary>
	static void TextValue(string nameText, Transform parent, string value)
	{
		var text = Add<VTextValue>(nameText, parent);
		text.gameObject.AddComponent<Text>();
		text.nameText = nameText;
		text.valueString.Value = value;
	}
}
