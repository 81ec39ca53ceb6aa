// Unity's part of a run: registers the prefabs and scene builders, runs frames, and sends UI events
// (method calls, pointer drags) the way a player's taps reach the scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example
{
	public static class Host
	{
		/// <summary>The account that the example plays as, as an earlier login left it.</summary>
		public const int PlayerId = 1;
		public const string PlayerDevice = "dev-1";

		public static void Setup(string serverUrl)
		{
			Engine.Reset();
			PlayerPrefs.DeleteAll();
			Environment.SetEnvironmentVariable("GAME_SERVER", serverUrl);
			GameModeScript.isMultiplayer = true;
			PlayerPrefs.SetInt("Id", PlayerId);
			PlayerPrefs.SetString("Id_Dev", PlayerDevice);
			Prefabs.Register();
			Engine.SceneBuilders["Lobby"] = LobbyScene.Build;
			Engine.SceneBuilders["Game"] = GameScene.Build;
		}

		public static void Start(string scene)
		{
			Engine.LoadSceneNow(scene);
			Run(10f);
		}

		/// <summary>Runs simulated frames; stops when a scene without a builder was loaded.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.deltaTime);
			for (int i = 0; i < frames && Engine.MissingScene == null; i++) Engine.Step();
		}

		public static void Step(string step)
		{
			if (step.StartsWith("wait=")) { Run(float.Parse(step.Substring(5), CultureInfo.InvariantCulture)); return; }
			if (step.StartsWith("show=")) { Console.Write(Show(step.Substring(5))); return; }
			if (step.StartsWith("drag="))
			{
				var parts = step.Substring(5).Split('>');
				Drag(Find(parts[0]), Find(parts[1]));
			}
			else
			{
				string arg = null;
				int eq = step.IndexOf('=');
				string target = step;
				if (eq >= 0) { arg = step.Substring(eq + 1); target = step.Substring(0, eq); }
				int dot = target.LastIndexOf('.');
				Call(Find(target.Substring(0, dot)), target.Substring(dot + 1), arg);
			}
			Run(10f);
		}

		/// <summary>An active object by name, then down by child names (or a child's index).</summary>
		public static GameObject Find(string path)
		{
			var parts = path.Split('/');
			var go = GameObject.Find(parts[0]);
			if (go == null) throw new ArgumentException("No active object " + parts[0]);
			var t = go.transform;
			foreach (var p in parts.Skip(1))
			{
				var c = t.Find(p);
				int i;
				if (c == null && int.TryParse(p, out i) && i < t.childCount) c = t.GetChild(i);
				if (c == null) throw new ArgumentException("No child " + p + " under " + t.name);
				t = c;
			}
			return t.gameObject;
		}

		/// <summary>A UI event: the method is called on the object's scripts, the argument converted.</summary>
		public static object Call(GameObject go, string method, string arg)
		{
			foreach (var b in go.GetComponents<MonoBehaviour>())
			{
				var m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
				if (m == null) continue;
				var args = arg == null ? new object[0] : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
				return Engine.Invoke(b, method, args);
			}
			throw new ArgumentException("No script on " + go.name + " has " + method);
		}

		static object Convert(string arg, Type t)
		{
			if (t == typeof(string)) return arg;
			if (t == typeof(int)) return int.Parse(arg, CultureInfo.InvariantCulture);
			if (t == typeof(float)) return float.Parse(arg, CultureInfo.InvariantCulture);
			if (t == typeof(bool)) return bool.Parse(arg);
			if (t == typeof(GameObject)) return Engine.FindRoot(arg) ?? Find(arg);
			if (typeof(Component).IsAssignableFrom(t)) return (Engine.FindRoot(arg) ?? Find(arg)).GetComponent(t);
			throw new ArgumentException("Can't pass " + arg + " as " + t.Name);
		}

		/// <summary>A vertical drag from one object dropped on another, in Unity's order of events: the
		/// drag goes to the first object up from the pressed one that takes drags, the drop to the first
		/// up from the target that takes drops.</summary>
		public static void Drag(GameObject from, GameObject to)
		{
			var press = (Vector2)from.transform.position;
			var data = new PointerEventData { pressPosition = press, position = press + new Vector2(0, 100) };
			var dragged = Handlers<IDragHandler>(from).Select(h => ((Component)h).gameObject).FirstOrDefault();
			data.pointerDrag = dragged;
			Input.mousePosition = data.position;
			if (dragged != null) Send<IBeginDragHandler>(dragged, h => h.OnBeginDrag(data));
			Engine.Step();
			data.position = to.transform.position;
			Input.mousePosition = data.position;
			if (dragged != null) Send<IDragHandler>(dragged, h => h.OnDrag(data));
			Engine.Step();
			var drop = Handlers<IDropHandler>(to).Select(h => ((Component)h).gameObject).FirstOrDefault();
			if (drop != null) Send<IDropHandler>(drop, h => h.OnDrop(data));
			if (dragged != null) Send<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
		}

		/// <summary>An event to the enabled handlers of one object; a script's exception is logged, as in Unity.</summary>
		static void Send<T>(GameObject go, Action<T> e)
		{
			foreach (var h in go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList())
			{
				try { e(h); }
				catch (Exception ex) { Engine.LogException(ex); }
			}
		}

		/// <summary>The handlers of the first object up the hierarchy that has an enabled one.</summary>
		static List<T> Handlers<T>(GameObject go)
		{
			for (var t = go.transform; t != null; t = t.parent)
			{
				var hs = t.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
				if (hs.Count > 0) return hs;
			}
			return new List<T>();
		}

		/// <summary>The active texts under an object: the screen as text.</summary>
		public static string Show(string path)
		{
			var sb = new StringBuilder();
			var root = Find(path);
			Texts(root.transform, root.name, sb);
			return sb.ToString();
		}

		public static void Texts(Transform t, string path, StringBuilder sb)
		{
			if (!t.gameObject.activeInHierarchy) return;
			foreach (var c in t.GetComponents<Component>())
			{
				string text = null;
				if (c is UnityEngine.UI.Text tx && tx.enabled) text = tx.text;
				else if (c is TMPro.TextMeshProUGUI tm && tm.enabled) text = tm.text;
				else if (c is UnityEngine.UI.InputField f) text = f.text;
				if (!string.IsNullOrEmpty(text)) sb.Append(path).Append(": ").Append(text).Append('\n');
			}
			foreach (Transform c in t) Texts(c, path + "/" + c.name, sb);
		}
	}
}
