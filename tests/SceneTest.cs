using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh scene and empty preferences, in English.</summary>
public abstract class SceneTest
{
	protected SceneTest()
	{
		PlayerPrefs.DeleteAll();
		SetCulture("en-US");
		VPreferences.cameraEnabled.Value = false;
		VPreferences.soundEnabled.Value = VPreferences.vibrationEnabled.Value = VPreferences.lightEnabled.Value = true;
		VButton.listObject.Clear();
		Application.platform = RuntimePlatform.Android;
		Restart(false);
	}

	protected static void SetCulture(string name) => CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo(name);

	/// <summary>Starts the game again, keeping the preferences.</summary>
	protected static void Restart(bool isNotChoose)
	{
		Engine.Reset();
		UnityEngine.Random.InitState(1);
		Program.Start(isNotChoose);
	}

	protected static void Do(params string[] commands)
	{
		foreach (var command in commands) Program.Run(command);
	}

	protected static string Show() => Program.Show();
	protected static string Screen() => Show().Split('\n')[0];
	protected static DataSave Ds => Setting.Inst.ds;
	protected static GameMode Mode => GameMode.Inst;
	protected static DataSave Saved => JsonUtility.FromJson<DataSave>(PlayerPrefs.GetString("DataSave"));

	/// <summary>Starts a run with the first ship and stops the random spawns, so only the test's objects fall.</summary>
	protected static void StartQuietRun()
	{
		Do("tap play", "tap choose0", "tap select", "wait 1");
		Mode.chanceSpawnObjUp = 0;
		Mode.timerSpawnBonus = 1000;
	}

	protected static string Printed(Action action)
	{
		var old = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try { action(); } finally { Console.SetOut(old); }
		return output.ToString();
	}
}
