// Stand-in for Unity's SceneManagement (scene swap at the end of the frame, through Engine), Analytics
// (records events), Advertisements (ads are not ready unless a test says so), Purchasing (only Product:
// the store is not rebuilt, nothing is paid outside a test's own call) and Networking (namespace only).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }
	public struct Scene { public string name; }
	public static class SceneManager
	{
		public static void LoadScene(string name) { Engine.LoadScene(name); }
		public static void LoadScene(string name, LoadSceneMode mode) { Engine.LoadScene(name); }
		public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized }
	public static class Analytics
	{
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();
		public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data)
		{
			Events.Add(new KeyValuePair<string, IDictionary<string, object>>(name, data));
			return AnalyticsResult.Ok;
		}
		public static AnalyticsResult CustomEvent(string name) { return CustomEvent(name, null); }
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }
	public class ShowOptions { public Action<ShowResult> resultCallback; }
	public static class Advertisement
	{
		/// <summary>No ad network here: nothing is ready unless a test sets this.</summary>
		public static bool TestReady;
		public static bool IsReady(string placement) { return TestReady; }
		public static bool IsReady() { return TestReady; }
		public static void Show(string placement, ShowOptions options)
		{
			if (!TestReady) { options?.resultCallback?.Invoke(ShowResult.Failed); return; }
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}

namespace UnityEngine.Purchasing
{
	/// <summary>A store product; only a test's own call of a purchase callback hands one over.</summary>
	public class Product
	{
		public string id;
		public Product(string id) { this.id = id; }
	}
}

namespace UnityEngine.Networking { class NetworkingPlaceholder { } }
namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<Action> listeners = new List<Action>();
		public void AddListener(Action a) { listeners.Add(a); }
		public void Invoke() { foreach (var a in listeners.ToArray()) a(); }
		/// <summary>A copy for an instantiated tree: a call on a component of the tree goes to its copy.</summary>
		internal UnityEvent Copy(IDictionary<object, object> map)
		{
			var e = new UnityEvent();
			object t;
			foreach (var a in listeners) e.listeners.Add(a.Target != null && map.TryGetValue(a.Target, out t) ? (Action)Delegate.CreateDelegate(typeof(Action), t, a.Method) : a);
			return e;
		}
	}
	public class UnityEvent<T>
	{
		readonly List<Action<T>> listeners = new List<Action<T>>();
		public void AddListener(Action<T> a) { listeners.Add(a); }
		public void Invoke(T v) { foreach (var a in listeners.ToArray()) a(v); }
	}
}
