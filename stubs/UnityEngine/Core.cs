// Stand-in for Unity's core services (Debug, Time, Application, Screen, Handheld, PlayerPrefs, Resources,
// Input, Camera) and simple components (Animation, AudioSource, ParticleSystem, Canvas, CanvasGroup,
// Collider2D) that only keep their state: no engine, renderer, sound or device here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
	}

	public static class Time
	{
		/// <summary>The simulated clock: a fixed step a frame, nothing waits in real time.</summary>
		public static float time;
		public static float deltaTime { get { return 0.02f; } }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { Android }

	public static class Application
	{
		public static bool runInBackground;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }
	public static class Screen { public static int sleepTimeout; public static int width = 1080; public static int height = 1920; }
	public static class Handheld { public static void Vibrate() { } }

	/// <summary>PlayerPrefs in memory: statics survive scene loads, as the device's store does.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def) { object v; return values.TryGetValue(key, out v) && v is int i ? i : def; }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string def) { object v; return values.TryGetValue(key, out v) && v is string s ? s : def; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
		public static void Save() { }
		/// <summary>Every key and value, sorted by key (the host prints them).</summary>
		public static IEnumerable<KeyValuePair<string, object>> All() { return values.OrderBy(k => k.Key, StringComparer.Ordinal).ToList(); }
	}

	public class TextAsset : Object
	{
		public string text;
		public TextAsset(string text) { this.text = text; }
		/// <summary>As in Unity, a text asset reads as its text.</summary>
		public override string ToString() { return text; }
	}

	/// <summary>A blank placeholder: there is no art here, only the sprite's name.</summary>
	public class Sprite : Object
	{
		static readonly Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();
		public static Sprite Named(string name)
		{
			Sprite s;
			if (!cache.TryGetValue(name, out s)) { s = new Sprite { name = name }; cache[name] = s; }
			return s;
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			GameObject p;
			if (Engine.prefabs.TryGetValue(path, out p)) return p;
			return LoadText(path);
		}
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(Sprite)) return (T)(Object)Sprite.Named(path);
			if (typeof(T) == typeof(TextAsset)) return (T)(Object)LoadText(path);
			return Load(path) as T;
		}
		static TextAsset LoadText(string path)
		{
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(dir)) return null;
			var f = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
			return f == null ? null : new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
		}
	}

	public static class Input
	{
		/// <summary>Where the pointer is: the host sets it while it sends pointer events.</summary>
		public static Vector3 mousePosition;
	}

	/// <summary>A camera maps screen points one to one onto the world (no renderer here).</summary>
	public class Camera : Behaviour
	{
		public float nearClipPlane = 0.3f;
		public static Camera main { get { return Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).FirstOrDefault(); } }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
	}

	public class Animation : Behaviour
	{
		public bool isPlaying;
		public string clip;
		public WrapMode wrapMode;
		public bool Play() { isPlaying = true; return true; }
		public bool Play(string name) { isPlaying = true; clip = name; return true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public Color startColor;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }

	public class Collider2D : Behaviour { }
	public class Canvas : Behaviour { public bool overrideSorting; }
	public class CanvasGroup : Component { public float alpha = 1f; public bool blocksRaycasts = true; public bool interactable = true; }

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) { return (T)MiniJson.Fill(typeof(T), MiniJson.Parse(json)); }
	}
}
