using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public static class VSound
{
	public const string TAP_CLIP_NAME = "tap";

	class Sound
	{
		public string name;
		public bool isSingle;
		public bool isRun;
		public AudioSource source;
	}

	static GameObject soundObj;
	static List<Sound> sounds = new List<Sound>();

	static VSound()
	{
		VPreferences.soundEnabled.Subscribe(b =>
		{
			foreach (var item in sounds) item.source.mute = !b;
		});
	}

	/// <summary>
	/// A single sound has one source a name: playing it again resumes it. A run sound is removed by DestroyAllSounds.
	/// </summary>
	public static void Play(string name, bool isLoop = false, bool isSingle = false, bool isRun = false, float volume = 1)
	{
		if (!soundObj)
		{
			soundObj = new GameObject("VSound");
			sounds.Clear();
		}

		foreach (var item in sounds.Where(x => !x.isSingle && !x.source.isPlaying).ToList()) Remove(item);

		Sound single = sounds.FirstOrDefault(x => x.isSingle && x.name == name);
		if (isSingle && single != null)
		{
			single.source.UnPause();
			return;
		}

		AudioSource source = soundObj.AddComponent<AudioSource>();
		source.clip = Resources.Load<AudioClip>(name);
		source.loop = isLoop;
		source.volume = volume;
		source.mute = !VPreferences.soundEnabled.Value;
		source.Play();

		sounds.Add(new Sound { name = name, isSingle = isSingle, isRun = isRun, source = source });
	}

	public static void Pause(string name, bool pause)
	{
		foreach (var item in sounds.Where(x => x.name == name))
		{
			if (pause) item.source.Pause();
			else item.source.UnPause();
		}
	}

	public static void Click()
	{
		Play(TAP_CLIP_NAME);
	}

	/// <summary>
	/// Removes the sounds of the run; the menu music and ambience go on.
	/// </summary>
	public static void DestroyAllSounds()
	{
		foreach (var item in sounds.Where(x => x.isRun).ToList()) Remove(item);
	}

	static void Remove(Sound item)
	{
		sounds.Remove(item);
		Object.Destroy(item.source);
	}
}
