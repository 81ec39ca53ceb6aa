// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): no Unity here, so objects, life cycle and coroutines are kept in memory and
// driven frame by frame by Engine.Step, which the host program calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName;
		public virtual string name { get { return objName; } set { objName = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		internal object ShallowCopy() { return MemberwiseClone(); }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t) { if (o) Engine.QueueDestroy(o, Time.time + t); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null, false); }
		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null, false); }
		/// <summary>
		/// The rotation is dropped here and in every other overload that takes one, unlike Unity,
		/// which gives the copy that rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, null, false); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, position, null, false); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, null, parent, false); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.Clone(original, position, parent, true); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf_ = true;
		internal bool asset;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			// Every object here gets a RectTransform, unlike Unity, where a plain new GameObject
			// gets a Transform.
			var t = new RectTransform();
			t.gameObject = this;
			components.Add(t);
			Engine.roots.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelf_; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelf_) return false;
				var p = transform.parentT;
				if (p == null) return !asset;
				return p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelf_ == value) return;
			activeSelf_ = value;
			Engine.Refresh(this);
		}

		public Component AddComponent(Type t)
		{
			var c = (Component)Activator.CreateInstance(t);
			c.gameObject = this;
			components.Add(c);
			Engine.Refresh(this);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public T GetComponent<T>() { return transform.GetComponent<T>(); }
		public Component GetComponent(Type t) { return transform.GetComponent(t); }
		public T[] GetComponents<T>() { return transform.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }


		/// <summary>An active object anywhere in the loaded scene, by name.</summary>
		public static GameObject Find(string name)
		{
			foreach (var r in Engine.roots.ToList())
			{
				var f = FindIn(r, name);
				if (f != null) return f;
			}
			return null;
		}
		static GameObject FindIn(GameObject g, string name)
		{
			if (!g.activeSelf_ || g.destroyed || g.asset) return null;
			if (g.name == name) return g;
			foreach (var c in g.transform.children)
			{
				var f = FindIn(c.gameObject, name);
				if (f != null) return f;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public virtual Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t)
		{
			if (go == null) return null;
			foreach (var c in go.components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() { return go.components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		/// <summary>The components of this object and its active children, as Unity gives them.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			Collect(go, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, List<T> list)
		{
			if (!g.activeInHierarchy) return;
			list.AddRange(g.components.Where(c => !c.destroyed).OfType<T>());
			foreach (var c in g.transform.children.ToList()) Collect(c.gameObject, list);
		}
		public T GetComponentInParent<T>()
		{
			// Parents are searched here whether active or not, unlike Unity, whose
			// GetComponentInParent without includeInactive returns only components on active
			// objects.
			for (var t = transform; t != null; t = t.parentT)
			{
				var c = t.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabled_ = true;
		public bool enabled { get { return enabled_; } set { if (enabled_ != value) { enabled_ = value; if (go != null) Engine.Refresh(go); } } }
		public bool isActiveAndEnabled { get { return enabled_ && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			var m = Engine.FindMethod(GetType(), methodName, 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}
		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waiting;
		internal float resumeAt;
		internal int yieldedFrame;
		internal bool done;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
}
