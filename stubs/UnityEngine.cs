// Stand-in for the Unity engine: objects, components, their lifecycle, the frame loop and the engine services the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => !a && !b || a && b && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object obj, float t = 0) { if (obj) Engine.destroyQueue.Add((obj, Engine.now + t)); }

		public static T[] FindObjectsOfType<T>() where T : Object =>
			GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>().Where(c => !(c is Behaviour b) || b.enabled).ToArray();

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			var map = new Dictionary<object, object>();
			Engine.hold++;
			var copy = Clone(original as GameObject ?? ((Component)(object)original).gameObject, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component src) CopyFields(src, pair.Value, map);
			copy.name += "(Clone)";
			copy.transform.SetParent(parent, false);
			Engine.hold--;
			copy.Propagate();
			return (T)map[original];
		}

		static GameObject Clone(GameObject g, Dictionary<object, object> map)
		{
			var copy = new GameObject(g.name, g.transform.GetType()) { self = g.self };
			map[g] = copy;
			foreach (var c in g.comps)
				map[c] = c is Transform ? copy.transform : copy.AddComponent(c.GetType());
			foreach (var child in g.transform.children)
				Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		internal static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly) yield return f;
		}

		internal static bool Serializable(Type t) =>
			t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (var f in Fields(src.GetType())) f.SetValue(dst, CloneValue(f.GetValue(src), map));
		}

		static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v == null || v is string || !Serializable(v.GetType())) return v;
			var copy = Activator.CreateInstance(v.GetType(), true);
			if (v is IList list)
				foreach (var item in list) ((IList)copy).Add(CloneValue(item, map));
			else
				CopyFields(v, copy, map);
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> comps = new List<Component>();
		internal List<IDisposable> disposeOnDestroy = new List<IDisposable>();
		internal UniRx.Subject<bool> onDisable = new UniRx.Subject<bool>();
		internal bool self = true;
		public Transform transform;
		public SceneManagement.Scene scene = SceneManagement.SceneManager.current;

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			all.Add(this);
			transform = (Transform)AddComponent(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			foreach (var t in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
		}

		public GameObject gameObject => this;
		public bool activeSelf => self;
		public bool activeInHierarchy => self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (self == value || destroyed) return;
			self = value;
			Propagate();
		}

		internal void Propagate()
		{
			foreach (var c in comps.ToList()) Engine.Refresh(c);
			if (!activeInHierarchy) onDisable.OnNext(true);
			foreach (var child in transform.children.ToList())
				if (child.gameObject.self) child.gameObject.Propagate();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			foreach (var f in Fields(type).Where(f => f.GetValue(c) == null))
				if (f.FieldType == typeof(string)) f.SetValue(c, "");
				else if (Serializable(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType, true));
			comps.Add(c);
			Engine.Refresh(c);
			return c;
		}

		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();

		public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		internal void DestroyNow()
		{
			if (destroyed) return;
			foreach (var child in transform.children.ToList()) child.gameObject.DestroyNow();
			self = false;
			Propagate();
			foreach (var c in comps.ToList()) c.DestroyNow();
			destroyed = true;
			all.Remove(this);
			transform.parent?.children.Remove(transform);
			foreach (var d in disposeOnDestroy.ToList()) d.Dispose();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
			new[] { transform }.Concat(transform.Descendants()).Where(t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.comps.OfType<T>()).ToArray();

		internal void DestroyNow()
		{
			if (destroyed) return;
			destroyed = true;
			if (this is Behaviour b && b.live) { b.live = false; Engine.Send(this, "OnDisable"); }
			if (this is Behaviour a && a.awoken) Engine.Send(this, "OnDestroy");
			gameObject.comps.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		internal bool awoken, started, live;
		public bool enabled { get => m_Enabled; set { m_Enabled = value; Engine.Refresh(this); } }
	}

	public class MonoBehaviour : Behaviour { }

	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition, eulerAngles, localScale = Vector3.one;
		internal List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }

		/// <summary>
		/// Position only adds the parents' local positions, so a parent's eulerAngles and
		/// localScale never move or stretch a child, unlike Unity, which applies the parent's
		/// rotation and scale.
		/// </summary>
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			var world = position;
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
			if (worldPositionStays) position = world;
			gameObject.Propagate();
		}

		internal IEnumerable<Transform> Descendants() => children.SelectMany(c => new[] { c }.Concat(c.Descendants()));

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class RectTransform : Transform
	{
		public Rect rect;
		/// <summary>
		/// The anchored position is simply the local position's x and y here, unlike Unity, which
		/// measures it from the anchors.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
	}

	/// <summary>The host's side of the engine: scenes, the frame loop and the player's input.</summary>
	public static class Engine
	{
		internal static int hold;
		internal static double now;
		internal static List<(Object obj, double time)> destroyQueue = new List<(Object, double)>();
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
		internal static bool pointerHeld;
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
		public static bool quit;

		public static void AddScene(int index, Action build) => scenes[index] = build;

		public static void LoadScene(int index)
		{
			foreach (var g in GameObject.all.Where(g => g.transform.parent == null).ToList()) g.DestroyNow();
			SceneManagement.SceneManager.current = new SceneManagement.Scene { name = "scene" + index };
			hold++;
			var before = GameObject.all.Count;
			scenes[index]();
			hold--;
			foreach (var g in GameObject.all.Skip(before).Where(g => g.transform.parent == null).ToList()) g.Propagate();
		}

		/// <summary>Destroys every object and starts time, input and the timers afresh.</summary>
		public static void Reset()
		{
			foreach (var g in GameObject.all.ToList()) g.DestroyNow();
			destroyQueue.Clear(); keysDown.Clear(); keysNext.Clear(); touching.Clear();
			now = Time.time = 0; Time.timeScale = 1; pointerHeld = false; quit = false;
			SceneManagement.SceneManager.loading = null;
			UniRx.Observable.Reset();
			DG.Tweening.DOTween.tweens.Clear();
		}

		/// <summary>Advances the game by the given time in frames of 1/30 s.</summary>
		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds * 30) && !quit; i++) Frame();
		}

		static void Frame()
		{
			// Every frame is a fixed 1/30 s scaled by timeScale, unlike Unity, whose frame time
			// varies.
			Time.deltaTime = Time.timeScale / 30f;
			now += Time.timeScale / 30.0;
			Time.time = (float)now;
			(keysDown, keysNext) = (keysNext, keysDown);
			keysNext.Clear();
			var loading = SceneManagement.SceneManager.loading;
			if (loading != null) loading.progress = Math.Min(1, loading.progress + Time.deltaTime);
			UniRx.Observable.Tick(now);
			var live = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<Behaviour>().Where(b => b.live).ToList();
			foreach (var b in live.Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
			foreach (var b in live.Where(b => b.live)) Send(b, "Update");
			DG.Tweening.DOTween.Tick(Time.deltaTime);
			Physics();
			foreach (var d in destroyQueue.Where(d => d.time <= now + 1e-6).ToList())
			{
				destroyQueue.Remove(d);
				if (d.obj is GameObject g) g.DestroyNow(); else if (d.obj) ((Component)d.obj).DestroyNow();
			}
			if (loading != null && loading.progress >= 1 && loading.allowSceneActivation)
			{
				loading.isDone = true;
				SceneManagement.SceneManager.loading = null;
				LoadScene(loading.index);
			}
		}

		static void Physics()
		{
			var cols = Object.FindObjectsOfType<Collider>();
			var current = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++)
				{
					Collider a = cols[i], b = cols[j];
					// Every collider is a sphere of its radius around its position, whatever its
					// shape in Unity, and a new contact only sends OnTriggerEnter.
					if (a.Body() == null && b.Body() == null || (a.transform.position - b.transform.position).magnitude >= a.radius + b.radius) continue;
					current.Add((a, b));
					if (touching.Contains((a, b))) continue;
					Touch(a, b);
					Touch(b, a);
				}
			touching.Clear();
			touching.UnionWith(current);
		}

		static void Touch(Collider c, Collider other)
		{
			var targets = new[] { c.gameObject, c.Body()?.gameObject }.Where(g => g).Distinct();
			foreach (var g in targets.ToList())
				foreach (var b in g.comps.OfType<Behaviour>().Where(b => b.live).ToList()) Send(b, "OnTriggerEnter", other);
		}

		internal static void Refresh(Component c)
		{
			if (hold > 0 || !(c is Behaviour b) || b.destroyed) return;
			bool active = b.gameObject.activeInHierarchy;
			if (active && !b.awoken) { b.awoken = true; Send(b, "Awake"); }
			bool want = b.gameObject.activeInHierarchy && b.enabled && !b.destroyed;
			if (want == b.live) return;
			b.live = want;
			Send(b, want ? "OnEnable" : "OnDisable");
		}

		internal static void Send(Component c, string name, params object[] args)
		{
			var key = (c.GetType(), name, args.Length);
			if (!messages.TryGetValue(key, out var m))
				for (var t = c.GetType(); t != null && m == null; t = t.BaseType)
					messages[key] = m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
			m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		/// <summary>The key counts as pressed in the next frame.</summary>
		public static void Key(KeyCode key) => keysNext.Add(key);

		/// <summary>Holds the pointer at screen x, or lets it go.</summary>
		public static void Pointer(bool held, float x)
		{
			pointerHeld = held;
			Input.mousePosition = new Vector3(x, Screen.height / 2f);
		}

		/// <summary>Presses or lets go of an object: its pointer down or up handlers, and a click on letting go.</summary>
		public static void Press(GameObject g, bool down)
		{
			var e = new PointerEventData { pointerId = -1, button = PointerEventData.InputButton.Left };
			foreach (var c in g.comps.ToList())
			{
				if (down) (c as IPointerDownHandler)?.OnPointerDown(e);
				else (c as IPointerUpHandler)?.OnPointerUp(e);
			}
			if (!down) foreach (var c in g.comps.OfType<IPointerClickHandler>().ToList()) c.OnPointerClick(e);
		}

		public static void Tap(GameObject g)
		{
			Press(g, true);
			Press(g, false);
		}
	}

	public static class Time
	{
		public static float deltaTime, time, timeScale = 1;
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
		/// <summary>
		/// Only button 0 can ever report held here; Unity also reports the right and middle
		/// buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && Engine.pointerHeld;
	}

	public class Collider : Component
	{
		public float radius = 1;
		internal Rigidbody Body() => new[] { transform }.Concat(Ancestors(transform)).Select(t => t.GetComponent<Rigidbody>()).FirstOrDefault(r => r);
		static IEnumerable<Transform> Ancestors(Transform t) { for (t = t.parent; t != null; t = t.parent) yield return t; }
	}

	public class Rigidbody : Component { }

	public static class Resources
	{
		static readonly Dictionary<(Type, string), Object> assets = new Dictionary<(Type, string), Object>();

		public static T[] FindObjectsOfTypeAll<T>() => GameObject.all.SelectMany(g => g.comps).OfType<T>().ToArray();

		/// <summary>A blank placeholder asset named by its path: the game's art and sound are not part of it.</summary>
		public static T Load<T>(string path) where T : Object, new()
		{
			// A path with no asset still gives a blank object named by that path, unlike Unity,
			// which returns null.
			if (!assets.TryGetValue((typeof(T), path), out var a)) assets[(typeof(T), path)] = a = new T { name = path };
			return (T)a;
		}
	}

	public enum SystemLanguage { English, Russian }

	public enum RuntimePlatform { Android, IPhonePlayer }

	public static class Application
	{
		/// <summary>The phone the game runs on; the host may set it.</summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		/// <summary>
		/// Only Russian or English can come back, unlike Unity, which reports many more languages.
		/// </summary>
		public static SystemLanguage systemLanguage =>
			CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
		/// <summary>
		/// The URL is only printed, not opened.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("open " + url);
		public static void Quit() => Engine.quit = true;
	}

	public static class Screen
	{
		public static int width = 1080, height = 1920, sleepTimeout;
		public static float dpi = 420;
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class PlayerPrefs
	{
		/// <summary>The file the preferences are kept in; none keeps them in memory only.</summary>
		public static string path;
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs => prefs ??= path != null && File.Exists(path)
			? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();

		public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) ? v : defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
		public static void SetInt(string key, int value) => SetString(key, value.ToString());

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
			// Every set writes the whole file at once; Unity keeps changes in memory until a save
			// or quit.
			if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(prefs));
		}

		public static void DeleteAll()
		{
			prefs = null;
			if (path != null) File.Delete(path);
		}
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static void InitState(int seed) => random = new System.Random(seed);
		public static float value => (float)random.NextDouble();
		public static int Range(int min, int max) => random.Next(min, max);
		/// <summary>
		/// NextDouble is below 1, so max itself never comes back, unlike Unity, whose float Range
		/// includes max.
		/// </summary>
		public static float Range(float min, float max) => min + value * (max - min);
	}

	[Serializable]
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
	}

	[Serializable]
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
		public static Vector3 operator *(float k, Vector3 a) => a * k;
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	[Serializable]
	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);
	}

	[Serializable]
	public struct Rect
	{
		public float width, height;
		/// <summary>
		/// The x and y arguments are dropped; only the size is kept.
		/// </summary>
		public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object { }
	public class Texture : Object { }
	public class AudioClip : Object { public float length; }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class MeshRenderer : Component { public Material material = new Material(); }
	public class SpriteRenderer : Component { public Sprite sprite; }

	public class CanvasGroup : Component
	{
		public float alpha = 1;
		public bool interactable = true;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		float played;

		public void Play() { played = 0; isPlaying = true; }
		public void Pause() => isPlaying = false;
		public void UnPause() => isPlaying = true;

		void Update()
		{
			// No sound plays here: isPlaying only counts played time, and a clip of length 0 stops
			// a non-looping source in its first frame.
			if (isPlaying && !loop && (played += Time.deltaTime) >= clip.length) isPlaying = false;
		}
	}

	public class AsyncOperation
	{
		internal int index;
		public float progress;
		public bool isDone;
		public bool allowSceneActivation = true;
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		internal static Scene current;
		internal static AsyncOperation loading;

		/// <summary>Loads over a few frames, then the current scene's objects give way to scene index.</summary>
		public static AsyncOperation LoadSceneAsync(int index) => loading = new AsyncOperation { index = index };
	}
}
