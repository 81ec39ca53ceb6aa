// The deck editor (root DeckScene): collection pages, deck bar, filters, stats: what the scene file
// would hold.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class DeckMenu
	{
		/// <summary>The filter toggles, by DeckFilterScript.idFilter (rarity 0-2, level 3-5, abilities 6-12).</summary>
		public static readonly string[] Filters = { "Common", "Rare", "Epic", "Level1", "Level2", "Level3", "Fire", "Armor", "Pierce", "Growth", "Weakness", "Water", "NoLife" };

		public static void Build(GameObject root)
		{
			var canvas = B.Child(root, "Canvas");
			var deckEdit = B.Add<DeckEditScript>(canvas);
			deckEdit.CardPrefab = Prefabs.Card("CardPrefab").transform;
			deckEdit.CardPrefab.SetParent(canvas.transform, false);
			deckEdit.CardPrefab.position = new Vector3(-500, -500, 0);

			// The collection: a page of 9 cards.
			var collection = B.Obj("Collection", canvas, typeof(Image));
			deckEdit.CollectionHolder = B.Obj("ContentCollection", collection);
			for (int i = 0; i < 9; i++) Prefabs.Card("Card" + i).transform.SetParent(deckEdit.CollectionHolder.transform, false);
			deckEdit.TextPage = B.Tmp("TextPage", canvas, "1/1");
			B.Button("ButtonPrev", canvas, "<").onClick.AddListener(deckEdit.PrevPage);
			B.Button("ButtonNext", canvas, ">").onClick.AddListener(deckEdit.NextPage);

			// The deck bar: 15 cards in a horizontal scroll view.
			var scroll = B.Obj("Scroll View", canvas, typeof(Image), typeof(ScrollRect));
			deckEdit.DeckHolder = B.Obj("Content", B.Obj("Viewport", scroll, typeof(Image)));
			for (int i = 0; i < 15; i++)
			{
				var card = Prefabs.Card("Card" + i);
				card.transform.SetParent(deckEdit.DeckHolder.transform, false);
				B.Child(card, "Front/TextQuantity").SetActive(false);
			}
			B.Tmp("TextDeck", canvas, "0/15");
			var save = B.Button("SaveButton", canvas, "SAVE");
			save.interactable = false;
			save.onClick.AddListener(deckEdit.SaveDeck);

			// The filters: a toggle per filter, then the button that applies them.
			var panel = B.Obj("Panel", B.Obj("PanelFilter", canvas, typeof(Image)), typeof(Image));
			for (int i = 0; i < Filters.Length; i++)
			{
				var toggle = B.Obj(Filters[i], panel, typeof(Toggle), typeof(DeckFilterScript));
				toggle.GetComponent<DeckFilterScript>().idFilter = i;
				B.Text("Label", toggle, Filters[i]);
			}
			B.Button("ButtonApply", panel, "FILTER").onClick.AddListener(deckEdit.LoadCollectionWithFilters);

			// The deck's stats: sums of the four sides and counts of the skills.
			var stats = B.Obj("PanelStats", canvas, typeof(Image), typeof(DeckStatsScript)).GetComponent<DeckStatsScript>();
			stats.deckContainer = deckEdit.DeckHolder;
			stats.top = B.Text("Top", stats.gameObject);
			stats.right = B.Text("Right", stats.gameObject);
			stats.bot = B.Text("Bot", stats.gameObject);
			stats.left = B.Text("Left", stats.gameObject);
			stats.skillContainer = B.Obj("Skills", stats.gameObject);
			foreach (var s in new[] { "Hearth", "Shield", "Sword", "Fire", "Water", "Grow", "Weak" })
				B.Text("Text", B.Obj(s, stats.skillContainer, typeof(Image)));

			// The first visit's tutorial.
			var tutorial = B.Off(B.Obj("PanelTutorial", canvas, typeof(Image), typeof(TutorialScript)));
			deckEdit.panelTutorial = tutorial;
			var panels = B.Obj("Panels", tutorial);
			B.Text("Text", B.Obj("Panel0", panels), "Drag a card up from your collection to put it in your deck");
			B.Text("Text", B.Obj("Panel1", panels), "Drag a card out of the deck bar to take it out; save at 15 cards");
			var ts = tutorial.GetComponent<TutorialScript>();
			ts.buttonPrev = B.Button("ButtonPrev", tutorial, "<");
			ts.buttonNext = B.Button("ButtonNext", tutorial, ">");
			ts.buttonPrev.onClick.AddListener(ts.PrevTurorial);
			ts.buttonNext.onClick.AddListener(ts.NextTutorial);
			var close = B.Button("ButtonClose", tutorial, "OK");
			close.onClick.AddListener(deckEdit.CloseTutorial);
			close.onClick.AddListener(() => tutorial.SetActive(false));

			B.Off(B.Obj("PanelLoading", canvas, typeof(Image)));
		}

		/// <summary>The deck's save button, which the menu switch checks for unsaved changes.</summary>
		public static GameObject SaveButton(GameObject root)
		{
			var t = root.transform.Find("Canvas/SaveButton");
			return t != null ? t.gameObject : B.Button("SaveButton", B.Child(root, "Canvas")).gameObject;
		}
	}
}
