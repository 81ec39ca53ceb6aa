// Helpers for the scene and prefab builders: what a scene file would hold (named objects, components,
// field values), written as code since there are no Unity scene files here.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class B
	{
		/// <summary>A named object under a parent, with components.</summary>
		public static GameObject Obj(string name, Transform parent, params Type[] components)
		{
			var g = new GameObject(name);
			if (parent != null) g.transform.SetParent(parent, false);
			foreach (var c in components) g.AddComponent(c);
			return g;
		}

		public static GameObject Obj(string name, GameObject parent, params Type[] components) { return Obj(name, parent == null ? null : parent.transform, components); }

		public static T Add<T>(GameObject g) where T : Component { return g.GetComponent<T>() ?? g.AddComponent<T>(); }

		public static GameObject Off(GameObject g) { g.SetActive(false); return g; }

		public static Text Text(string name, GameObject parent, string text = "")
		{
			var t = Obj(name, parent, typeof(Text)).GetComponent<Text>();
			t.text = text;
			return t;
		}

		public static TMPro.TextMeshProUGUI Tmp(string name, GameObject parent, string text = "")
		{
			var t = Obj(name, parent, typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
			t.text = text;
			return t;
		}

		public static Image Image(string name, GameObject parent) { return Obj(name, parent, typeof(Image)).GetComponent<Image>(); }

		public static Button Button(string name, GameObject parent, string label = null)
		{
			var b = Obj(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
			if (label != null) Text("Text", b.gameObject, label);
			return b;
		}

		/// <summary>A child object found by path, for wiring across builders.</summary>
		public static GameObject Child(GameObject g, string path) { return g.transform.Find(path).gameObject; }
	}
}
