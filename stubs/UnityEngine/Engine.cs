// Stand-in for the Unity player loop: no Unity here, so this keeps the loaded scene, runs the life cycle
// (Awake/OnEnable/Start/Update/OnDisable, private methods found by name), coroutines, Destroy and scene
// loads one simulated frame at a time. A host program registers scene builders and calls Step per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static int loading;
		static string pendingScene;

		/// <summary>Scene builders by scene name: what a scene file would hold.</summary>
		public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
		/// <summary>Called once per frame after Update (tweens, network callbacks).</summary>
		public static event Action FrameHooks;
		/// <summary>Called by Reset: the stand-ins drop their state.</summary>
		public static event Action Resetting;
		/// <summary>Set when a scene without a builder was loaded: the run ends there.</summary>
		public static string MissingScene;
		public static string ActiveScene = string.Empty;
		static int Frame;

		/// <summary>Registers a prefab for Resources.Load; the object leaves the scene.</summary>
		public static void RegisterPrefab(string name, GameObject prefab)
		{
			roots.Remove(prefab);
			if (prefab.transform.parentT != null) prefab.transform.SetParent(null);
			roots.Remove(prefab);
			prefab.asset = true;
			prefabs[name] = prefab;
		}

		/// <summary>A root object of the scene by name, active or not (as an inspector field points at it).</summary>
		public static GameObject FindRoot(string name) { return roots.FirstOrDefault(r => r.name == name && !r.destroyed); }

		/// <summary>Runs a builder with Awake/OnEnable held back until all of it is wired, as a loaded scene.</summary>
		public static void Build(Action build)
		{
			loading++;
			try { build(); }
			finally { loading--; }
			if (loading == 0) foreach (var r in roots.ToList()) Refresh(r);
		}

		public static void LoadScene(string name) { pendingScene = name; }

		/// <summary>Loads a scene at once (the host's first scene).</summary>
		public static void LoadSceneNow(string name)
		{
			foreach (var r in roots.ToList()) DestroyNow(r);
			ActiveScene = name;
			Action b;
			if (SceneBuilders.TryGetValue(name, out b)) Build(b);
			else MissingScene = name;
		}

		/// <summary>Clears everything (a fresh start for each test).</summary>
		public static void Reset()
		{
			foreach (var r in roots.ToList()) DestroyNow(r);
			roots.Clear(); prefabs.Clear(); coroutines.Clear(); destroyQueue.Clear(); behaviours.Clear();
			SceneBuilders.Clear(); Resetting?.Invoke(); MissingScene = null; pendingScene = null; ActiveScene = string.Empty;
			Frame = 0; Time.time = 0f; loading = 0;
		}

		public static void Step()
		{
			Frame++;
			Time.time += Time.deltaTime;
			foreach (var b in behaviours.ToList())
				if (b.live && !b.started && !b.destroyed)
				{
					b.started = true;
					var r = Call(b, "Start", new object[0]);
					if (r is IEnumerator e) StartCoroutine(b, e, "Start");
				}
			foreach (var b in behaviours.ToList())
				if (b.live && b.started && !b.destroyed) Call(b, "Update", new object[0]);
			foreach (var c in coroutines.ToList())
			{
				if (c.done) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (Ready(c)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
			FrameHooks?.Invoke();
			foreach (var d in destroyQueue.Where(d => d.Value <= Time.time + 1e-4f).ToList())
			{
				destroyQueue.Remove(d);
				// When a single component is destroyed, OnDisable runs but OnDestroy is never
				// called, unlike Unity, which calls OnDestroy on a destroyed MonoBehaviour that
				// had awoken.
				if (d.Key is GameObject g) DestroyNow(g);
				else if (d.Key is Component comp && comp) { comp.destroyed = true; SetLive(comp as MonoBehaviour, false); comp.gameObject.components.Remove(comp); }
				else d.Key.destroyed = true;
			}
			if (pendingScene != null)
			{
				var s = pendingScene;
				pendingScene = null;
				LoadSceneNow(s);
			}
		}

		static bool Ready(Coroutine c)
		{
			var w = c.waiting;
			if (w is WaitForSeconds) return Time.time + 1e-4f >= c.resumeAt && Frame > c.yieldedFrame;
			if (w is Coroutine co) return co.done;
			return Frame > c.yieldedFrame;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, root = routine, methodName = name };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (c.stack.Count > 0)
			{
				bool more;
				try { more = c.stack.Peek().MoveNext(); }
				catch (Exception ex) { LogException(ex); c.done = true; return; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				var y = c.stack.Peek().Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waiting = y;
				c.yieldedFrame = Frame;
				if (y is WaitForSeconds ws) c.resumeAt = Time.time + ws.seconds;
				return;
			}
			c.done = true;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines) if (c.owner == (object)owner && which(c)) c.done = true;
		}

		/// <summary>Brings the behaviours under an object in line with its active state.</summary>
		internal static void Refresh(GameObject g)
		{
			if (loading > 0 || g == null) return;
			var list = new List<MonoBehaviour>();
			Gather(g, list);
			var activated = new List<MonoBehaviour>();
			foreach (var b in list)
			{
				// A disabled script on an active object never gets Awake here until it is enabled,
				// unlike Unity, which calls Awake on disabled components of an active GameObject.
				bool should = b.enabled_ && !b.destroyed && b.gameObject.activeInHierarchy;
				if (should && !b.awoken && b.gameObject.activeInHierarchy)
				{
					b.awoken = true;
					Call(b, "Awake", new object[0]);
				}
			}
			foreach (var b in list)
			{
				bool should = b.enabled_ && !b.destroyed && b.gameObject.activeInHierarchy;
				SetLive(b, should);
			}
		}

		static void SetLive(MonoBehaviour b, bool should)
		{
			if (b == null) return;
			if (should && !b.live)
			{
				b.live = true;
				if (!behaviours.Contains(b)) behaviours.Add(b);
				Call(b, "OnEnable", new object[0]);
			}
			else if (!should && b.live)
			{
				b.live = false;
				Call(b, "OnDisable", new object[0]);
				if (b.destroyed || !b.gameObject.activeInHierarchy) StopCoroutines(b, c => true);
			}
		}

		static void Gather(GameObject g, List<MonoBehaviour> list)
		{
			list.AddRange(g.components.OfType<MonoBehaviour>());
			foreach (var c in g.transform.children.ToList()) Gather(c.gameObject, list);
		}

		internal static void DestroyNow(GameObject g)
		{
			if (g.destroyed) return;
			var list = new List<MonoBehaviour>();
			Gather(g, list);
			foreach (var b in list) { SetLive(b, false); }
			foreach (var b in list) if (b.awoken) Call(b, "OnDestroy", new object[0]);
			MarkDestroyed(g);
			if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
			roots.Remove(g);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void MarkDestroyed(GameObject g)
		{
			g.destroyed = true;
			foreach (var c in g.components) c.destroyed = true;
			foreach (var t in g.transform.children) MarkDestroyed(t.gameObject);
		}

		internal static void QueueDestroy(Object o, float at) { destroyQueue.Add(new KeyValuePair<Object, float>(o, at)); }

		internal static IEnumerable<GameObject> AllObjects()
		{
			var stack = new Stack<GameObject>(roots.ToList());
			while (stack.Count > 0)
			{
				var g = stack.Pop();
				yield return g;
				foreach (var c in g.transform.children) stack.Push(c.gameObject);
			}
		}

		internal static MethodInfo FindMethod(Type t, string name, int args)
		{
			for (; t != null; t = t.BaseType)
			{
				var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
				if (m != null) return m;
			}
			return null;
		}

		static object Call(MonoBehaviour b, string name, object[] args)
		{
			var m = FindMethod(b.GetType(), name, args.Length);
			if (m == null) return null;
			try { return m.Invoke(b, args); }
			catch (TargetInvocationException ex) { LogException(ex.InnerException); return null; }
		}

		/// <summary>Calls a method by name on every live behaviour of the scene (network callbacks).</summary>
		public static void Broadcast(string name, params object[] args)
		{
			foreach (var b in behaviours.ToList()) if (b.live && !b.destroyed) Call(b, name, args);
		}

		/// <summary>Calls a method by name on a behaviour, as Unity's callbacks do.</summary>
		public static object Invoke(MonoBehaviour b, string name, object[] args) { return Call(b, name, args); }

		/// <summary>Unity logs an exception of a script and goes on with the frame.</summary>
		public static void LogException(Exception ex)
		{
			Console.Error.WriteLine("Exception: " + ex);
			Exceptions.Add(ex);
		}
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static Object Clone(Object original, Vector3? position, Transform parent, bool stays)
		{
			if (original is Component comp)
			{
				var g = (GameObject)Clone(comp.gameObject, position, parent, stays);
				return g.components[comp.gameObject.components.IndexOf(comp)];
			}
			if (!(original is GameObject src)) return (Object)original.ShallowCopy();
			var map = new Dictionary<object, object>();
			GameObject copy;
			loading++;
			try
			{
				copy = CloneTree(src, map);
				copy.name = src.name + "(Clone)";
				foreach (var pair in map.ToList())
					if (pair.Key is Component oc && !(oc is Transform)) CopyFields(oc, (Component)pair.Value, map);
				if (parent != null) copy.transform.SetParent(parent, false);
				if (position.HasValue) copy.transform.position = position.Value;
			}
			finally { loading--; }
			if (loading == 0) Refresh(copy);
			return copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { activeSelf_ = src.activeSelf_, tag = src.tag };
			map[src] = g;
			var st = (RectTransform)src.transform;
			var dt = (RectTransform)g.transform;
			dt.localPosition = st.localPosition; dt.localScale = st.localScale; dt.localRotation = st.localRotation;
			dt.sizeDelta = st.sizeDelta; dt.pivot = st.pivot;
			map[st] = dt;
			foreach (var c in src.components.Skip(1))
			{
				var n = c.GetType().Assembly == typeof(Object).Assembly ? (Component)c.ShallowCopy() : (Component)Activator.CreateInstance(c.GetType());
				n.destroyed = false;
				n.gameObject = g;
				if (n is Behaviour nb) nb.enabled_ = ((Behaviour)c).enabled_;
				if (n is MonoBehaviour mb) { mb.awoken = false; mb.started = false; mb.live = false; }
				g.components.Add(n);
				map[c] = n;
			}
			foreach (var child in src.transform.children)
			{
				var cc = CloneTree(child.gameObject, map);
				roots.Remove(cc);
				cc.transform.parentT = dt;
				dt.children.Add(cc.transform);
			}
			return g;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			bool stub = from.GetType().Assembly == typeof(Object).Assembly;
			for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!stub && !Serialized(f)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsNotSerialized) return false;
			// Private fields of a script are never copied to a clone here, unlike Unity, which
			// also copies private fields marked SerializeField.
			if (!f.IsPublic) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsArray) return SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && t.Namespace == "UnityEngine") || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object m;
			if (v is Object && map.TryGetValue(v, out m)) return m;
			if (v is Events.UnityEvent ev) return ev.Copy(map);
			if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
			{
				var n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
				return n;
			}
			if (v is Array a2) return a2.Clone();
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in l) n.Add(Remap(e, map));
				return n;
			}
			// An instance of a Serializable class is passed on as the same reference, so the clone
			// and the original share it, unlike Unity, which gives the clone its own copy.
			return v;
		}
	}
}
