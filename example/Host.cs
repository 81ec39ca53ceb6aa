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
			if (t == typeof(GameObject)) return Find(arg);
			if (typeof(Component).IsAssignableFrom(t)) return Find(arg).GetComponent(t);
			throw new ArgumentException("Can't pass " + arg + " as " + t.Name);
		}

		/// <summary>A vertical drag from one object dropped on another, in Unity's order of events.</summary>
		public static void Drag(GameObject from, GameObject to)
		{
			var press = (Vector2)from.transform.position;
			var data = new PointerEventData { pressPosition = press, position = press + new Vector2(0, 100), pointerDrag = from };
			Input.mousePosition = data.position;
			foreach (var h in Handlers<IBeginDragHandler>(from)) h.OnBeginDrag(data);
			Engine.Step();
			data.position = to.transform.position;
			Input.mousePosition = data.position;
			foreach (var h in Handlers<IDragHandler>(from)) h.OnDrag(data);
			Engine.Step();
			foreach (var h in Handlers<IDropHandler>(to)) h.OnDrop(data);
			foreach (var h in Handlers<IEndDragHandler>(from)) h.OnEndDrag(data);
		}

		/// <summary>The handlers of the first object up the hierarchy that has one, as Unity's events go.</summary>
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
