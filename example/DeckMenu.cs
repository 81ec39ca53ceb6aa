// The deck editor (root DeckScene): collection pages, deck bar, filters, stats: what the scene file
// would hold.
using UnityEngine;

namespace Example
{
	public static class DeckMenu
	{
		public static void Build(GameObject root)
		{
		}

		/// <summary>The deck's save button, which the menu switch checks for unsaved changes.</summary>
		public static GameObject SaveButton(GameObject root)
		{
			var t = root.transform.Find("Canvas/ButtonSaveDeck");
			return t != null ? t.gameObject : B.Button("ButtonSaveDeck", B.Child(root, "Canvas")).gameObject;
		}
	}
}
