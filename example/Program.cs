/*
 * Runs the game from the console: Main points PlayerPrefs at a JSON file, registers two scenes
 * built by GameScene and loads the first, then passes each input line to Run until Engine.quit or
 * end of input. Run turns a command into Engine calls such as taps, presses, keys or pointer moves
 * and then advances engine time; Show prints the screen state as text lines.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Plays the engine's part: loads the scene, then runs the player's commands, one a line.</summary>
public static class Program
{
	/// <summary>
	/// Falling objects at or below y -12 are left out of Show; the prefabs start at y 12.
	/// </summary>
	const float BottomOfScreen = -12;

	public static void Main(string[] args)
	{
		PlayerPrefs.path = "prefs.json";
		Start(args.Contains("--no-choose"));
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) Console.Write(Run(line));
	}

	public static void Start(bool isNotChoose)
	{
		Engine.AddScene(0, () => GameScene.Build(isNotChoose));
		// Scene 1 always builds with the choose screen enabled, whatever the flag.
		Engine.AddScene(1, () => GameScene.Build(false));
		Engine.LoadScene(0);
		Engine.Run(0.5f);
	}

	/// <summary>tap NAME, hold NAME SECONDS, key KEYCODE, wait SECONDS, steer X SECONDS, type TEXT, show.</summary>
	public static string Run(string line)
	{
		var words = line.Trim().Split(' ');
		// arg is everything after the command word: "hold play 1.5" gives arg "play 1.5", target
		// is looked up by "play" and Number(2) reads 1.5.
		string arg = line.Trim().Substring(words[0].Length).Trim();
		float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
		GameObject target = GameObject.Find(arg.Split(' ')[0]);
		var field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault();
		switch (words[0])
		{
			case "show":
				return Show();
			case "wait":
				Engine.Run(Number(1));
				return "";
			// The guards make tap, hold and type fall to default when no target or input field
			// exists, which reports "nothing active for".
			case "tap" when target:
				Engine.Tap(target);
				break;
			case "hold" when target:
				Engine.Press(target, true);
				Engine.Run(Number(2));
				Engine.Press(target, false);
				break;
			case "key":
				Engine.Key(Enum.Parse<KeyCode>(arg));
				break;
			case "steer":
				// X is a fraction of screen width; ShipController aims at (x/width - 0.5) *
				// fieldWidth, so "steer 0.75 2" holds the pointer aiming at x 2.5 with fieldWidth
				// 10 for two seconds.
				Engine.Pointer(true, Number(1) * Screen.width);
				Engine.Run(Number(2));
				Engine.Pointer(false, 0);
				break;
			case "type" when field:
				field.text = arg;
				field.onEndEdit.Invoke(arg);
				break;
			default:
				return (words[0] == "tap" || words[0] == "hold" || words[0] == "type" ? "nothing active for: " : "unknown command: ") + line + "\n";
		}
		// Each accepted command then runs half a second so its effects play out; show, wait and
		// unknown commands return before this.
		Engine.Run(0.5f);
		return "";
	}

	/// <summary>What the screen shows, as text.</summary>
	public static string Show()
	{
		var s = new StringBuilder();
		var game = Game.instance;
		s.AppendLine("screen: " + string.Join(", ", game.screenCanvasGroup.Where(g => g.gameObject.activeSelf).Select(g => g.name)));
		foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			var text = t.GetComponent<Text>();
			var image = t.GetComponent<Image>();
			if (text) s.AppendLine("text " + t.name + ": " + text.text);
			// The fill amount is printed only when below 1, as on the load bar.
			if (image) s.AppendLine("image " + t.name + ": " + (image.sprite ? image.sprite.name : "-") + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.##") : ""));
		}
		// FindObjectsOfTypeAll also lists animators on inactive panels.
		foreach (var a in Resources.FindObjectsOfTypeAll<VUIAnimator>()) s.AppendLine("animator " + a.nameAnimator + ": state " + a.state);
		foreach (var ship in UnityEngine.Object.FindObjectsOfType<Ship>())
			s.AppendLine("ship " + ship.name + " " + ship.shipName + ": " + (ship.meshRenderer.material.color.r == 0 ? "black" : ship.meshRenderer.material.mainTexture.name) + " at " + ship.transform.position);
		foreach (var down in UnityEngine.Object.FindObjectsOfType<DownObject>().Where(d => d.transform.position.y > BottomOfScreen)) s.AppendLine("object " + down.name + " type " + down.typeObj + " at " + down.transform.position);
		foreach (var fx in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("fx"))) s.AppendLine("fx " + fx.name);
		foreach (var a in UnityEngine.Object.FindObjectsOfType<AudioSource>())
			s.AppendLine("sound " + a.clip.name + ": " + (a.isPlaying ? "playing" : "not playing") + (a.mute ? ", muted" : ""));
		s.AppendLine("coins: " + Setting.Inst.COIN.Value);
		return s.ToString();
	}
}
