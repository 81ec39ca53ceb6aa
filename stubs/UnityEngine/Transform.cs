// Stand-in for Unity's Transform and RectTransform: the object hierarchy (parent, children by name and
// index) and plain positions (a world position is the parent's plus the local one; no rendering here).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public override Transform transform { get { return this; } }
		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public int childCount { get { return children.Count; } }

		public Vector3 position
		{
			// The parent's rotation and scale are ignored here, unlike Unity, where a child's
			// world position also goes through them.
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}
		/// <summary>
		/// The rotation is the local one only, unlike Unity, which combines it with every parent's
		/// rotation.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
		public Vector3 eulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public void Rotate(Vector3 euler) { var e = localRotation.eulerAngles; localRotation = Quaternion.Euler(e.x + euler.x, e.y + euler.y, e.z + euler.z); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			var world = position;
			// The same parent again keeps the object where it is among its siblings, as in Unity.
			if (p != null && p == parentT) return;
			if (parentT != null) parentT.children.Remove(this);
			else Engine.roots.Remove(gameObject);
			parentT = p;
			if (p != null) p.children.Add(this);
			else Engine.roots.Add(gameObject);
			if (worldPositionStays) position = world;
			Engine.Refresh(gameObject);
		}

		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => !c.gameObject.destroyed && c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }
		public void SetSiblingIndex(int i)
		{
			if (parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Insert(System.Math.Max(0, System.Math.Min(i, parentT.children.Count)), this);
		}
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
	}
}
