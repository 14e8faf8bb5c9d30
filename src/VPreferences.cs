/*
 * Holds four global on/off settings as static reactive properties that persist in PlayerPrefs. The
 * static constructor subscribes to each one: DoOnSubscribe loads the stored value, and from then
 * on every change is written back as 1 or 0.
 */
using System;
using UniRx;
using UnityEngine;

public class VPreferences
{
	public static BoolReactiveProperty soundEnabled = new BoolReactiveProperty(true);
	public static BoolReactiveProperty vibrationEnabled = new BoolReactiveProperty(true);
	public static BoolReactiveProperty cameraEnabled = new BoolReactiveProperty(false);
	public static BoolReactiveProperty lightEnabled = new BoolReactiveProperty(true);

	static VPreferences()
	{
		soundEnabled.DoOnSubscribe(() => {
			soundEnabled.Value = PlayerPrefs.GetInt("SoundEnabled", 1) > 0;
		})
			.Select(b => b ? 1 : 0)
			.Subscribe(i => {
				PlayerPrefs.SetInt("SoundEnabled", i);
			});

		vibrationEnabled.DoOnSubscribe(() => {
			vibrationEnabled.Value = PlayerPrefs.GetInt("VibrationEnabled", 1) > 0;
		})
			.Select(b => b ? 1 : 0)
			.Subscribe(i => {
				PlayerPrefs.SetInt("VibrationEnabled", i);
			});
		cameraEnabled.DoOnSubscribe(() => {
			cameraEnabled.Value = PlayerPrefs.GetInt("CameraEnabled",0) > 0;
		})
			.Select(b => b ? 1 : 0)
			.Subscribe(i => {
				// Camera and light exclude each other: turning one on forces the other off.
				// Example: if both are stored as 1, light loads last, so camera ends at 0.
				PlayerPrefs.SetInt("CameraEnabled", i);
				lightEnabled.Value = lightEnabled.Value && !cameraEnabled.Value;
			});
		lightEnabled.DoOnSubscribe(() => {
			lightEnabled.Value = PlayerPrefs.GetInt("LightEnabled", 1) > 0;
		})
			.Select(b => b ? 1 : 0)
			.Subscribe(i => {
				PlayerPrefs.SetInt("LightEnabled", i);
				cameraEnabled.Value = cameraEnabled.Value && !lightEnabled.Value;

			});
	}

}
