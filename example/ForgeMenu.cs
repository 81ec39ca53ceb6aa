// The forge and pit (root ForgeScene): FirstScreen, UpgradeScreen and DestroyScreen with their
// scrollers and slots: what the scene file would hold.
using EnhancedScrollerDemos.SuperSimpleDemo;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Builds the forge scene's UI under root's "Canvas". A first screen holds two buttons, and
	/// each one hides it and shows one of two screens that start hidden: evolve (ForgeScript) or
	/// pit (PitScript). Each screen's back button reverses that. Both screens share one dragged
	/// card and one top bar, and each fills its list through an EnhancedScroller that uses the same
	/// cell prefab.
	/// </summary>
	public static class ForgeMenu
	{
		public static void Build(GameObject root)
		{
			// B.Child calls transform.Find(...).gameObject, so root must already have a child
			// named "Canvas"; without it this line throws.
			var canvas = B.Child(root, "Canvas");
			// B.Add returns the ForgeSceneScript already on the canvas if there is one, so a
			// second copy is never added.
			var forgeScene = B.Add<ForgeSceneScript>(canvas);
			var topBar = TopBar(canvas);
			// GameObject.Find only sees active objects, so an active "SceneManagers" object must
			// exist when Build runs; if it doesn't, Find returns null and GetComponent throws.
			var sm = GameObject.Find("SceneManagers").GetComponent<SceneManagers>();

			var first = B.Obj("FirstScreen", canvas, typeof(Image));
			// Both screens are switched off at creation, so only FirstScreen shows until one of
			// the buttons below is tapped.
			var upgrade = B.Off(B.Obj("UpgradeScreen", canvas, typeof(Image), typeof(ForgeScript), typeof(SimpleScrollerScriptForge)));
			var destroy = B.Off(B.Obj("DestroyScreen", canvas, typeof(Image), typeof(PitScript), typeof(SimpleScrollerScript)));
			// Option 0 goes with the evolve screen and option 1 (next line) with the pit;
			// ForgeSceneScript.SetOption receives these numbers.
			Open(B.Button("ButtonUpgrade", first, "EVOLVE"), forgeScene, 0, first, upgrade);
			Open(B.Button("ButtonDestroy", first, "PIT"), forgeScene, 1, first, destroy);

			// The card that follows the pointer from a list onto a slot.
			var drag = Prefabs.Card("CardPrefabToDrag");
			// worldPositionStays is false, so the card keeps its prefab-local layout under the
			// canvas. This single instance is handed to both ForgeScript and PitScript below.
			drag.transform.SetParent(canvas.transform, false);
			drag.transform.position = new Vector3(-50, -50, 0);
			// Throws if the card prefab has no Front/TextQuantity child.
			B.Child(drag, "Front/TextQuantity").SetActive(false);

			// Evolve: the cards with enough copies, the slot, the next level and its cost.
			var forge = upgrade.GetComponent<ForgeScript>();
			var forgeList = upgrade.GetComponent<SimpleScrollerScriptForge>();
			// Scroller adds a "Scroller" child to this screen, carrying Image, ScrollRect and
			// EnhancedScroller, and returns its EnhancedScroller.
			forgeList.scroller = Scroller(upgrade);
			// The list receives the CellViewCard component of the shared cell prefab, not a new
			// instance of it.
			forgeList.cellViewPrefab = Prefabs.Cell.GetComponent<CellViewCard>();
			forge.prefabCard = drag;
			forge.sm = sm;
			forge.topBar = topBar;
			// B.Text returns the Text component, and Off takes its GameObject. The hint therefore
			// starts hidden, and ForgeScript holds the object rather than the Text.
			forge.TextWithout = B.Off(B.Text("TextWithout", upgrade, "You need 2 copies of a card, or 3 of a level 1 card, to evolve it").gameObject);
			forge.Slot1 = B.Obj("Slot", upgrade, typeof(Image), typeof(SlotScript));
			// CardTransform and Slot1 refer to the same object, the drop slot.
			forge.CardTransform = forge.Slot1.transform;
			forge.Slot2 = B.Obj("SlotNext", upgrade, typeof(Image));
			forge.QuesionMark = B.Image("QuestionMark", upgrade).gameObject;
			forge.ForgeCost = B.Text("TextCost", upgrade, "0");
			// The evolve and cancel buttons start hidden; only their listeners are set here.
			forge.ButtonForge = B.Off(B.Button("ButtonForge", upgrade, "EVOLVE").gameObject);
			forge.ButtonForge.GetComponent<Button>().onClick.AddListener(forge.UpgradeCard);
			forge.ButtonCancel = B.Off(B.Button("ButtonCancel", upgrade, "CANCEL").gameObject);
			forge.ButtonCancel.GetComponent<Button>().onClick.AddListener(forge.CancelForge);
			forge.ButtonBack = Back(upgrade, first);
			forge.PanelForged = B.Off(B.Obj("PanelForged", upgrade, typeof(Image)));
			B.Text("Text", forge.PanelForged, "CARD EVOLVED!");
			// The last card evolved, beside the slots (blank until then).
			var forged = Prefabs.Card("CardForged");
			forged.transform.SetParent(upgrade.transform, false);
			B.Child(forged, "Front/TextQuantity").SetActive(false);
			forge.CardTransformForged = forged.transform;
			// The lambda reads forge.PanelForged when the tap happens, so it closes whatever
			// object that field holds at that moment.
			B.Button("ButtonOk", forge.PanelForged, "OK").onClick.AddListener(() => forge.PanelForged.SetActive(false));

			// Pit: the whole collection, the slot and the gold a sacrifice pays.
			var pit = destroy.GetComponent<PitScript>();
			var pitList = destroy.GetComponent<SimpleScrollerScript>();
			pitList.scroller = Scroller(destroy);
			pitList.cellViewPrefab = Prefabs.Cell.GetComponent<CellViewCard>();
			pit.prefabCard = drag;
			pit.topBar = topBar;
			// The pit's slot is kept in no field, so it can only be reached by its name or its
			// SlotScript.
			B.Obj("Slot", destroy, typeof(Image), typeof(SlotScript));
			pit.cardValue = B.Text("TextValue", destroy, "0");
			pit.buttonPit = B.Off(B.Button("ButtonPit", destroy, "SACRIFICE").gameObject);
			pit.buttonPit.GetComponent<Button>().onClick.AddListener(pit.OnSacrifice);
			pit.buttonCancel = B.Off(B.Button("ButtonCancel", destroy, "CANCEL").gameObject);
			pit.buttonCancel.GetComponent<Button>().onClick.AddListener(pit.CancelSacrifice);
			pit.buttonBack = Back(destroy, first);
			pit.sacrificeParticle = B.Obj("SacrificeParticle", destroy, typeof(ParticleSystem), typeof(AudioSource));

			B.Off(B.Obj("PanelLoading", canvas, typeof(Image)));
		}

		/// <summary>A screen's button on the first screen: the option, then that screen in its place.</summary>
		static void Open(Button b, ForgeSceneScript forgeScene, int option, GameObject first, GameObject screen)
		{
			// UnityEvent runs listeners in the order they were added: SetOption first, then
			// FirstScreen goes off, then the chosen screen comes on.
			b.onClick.AddListener(() => forgeScene.SetOption(option));
			b.onClick.AddListener(() => first.SetActive(false));
			b.onClick.AddListener(() => screen.SetActive(true));
		}

		/// <summary>
		/// Adds a BACK button to the screen that hides that screen and shows FirstScreen again, the
		/// reverse of Open. It returns the button's object for the script field.
		/// </summary>
		static GameObject Back(GameObject screen, GameObject first)
		{
			var b = B.Button("ButtonBack", screen, "BACK");
			b.onClick.AddListener(() => screen.SetActive(false));
			b.onClick.AddListener(() => first.SetActive(true));
			return b.gameObject;
		}

		/// <summary>
		/// Callers pass the returned EnhancedScroller to their list script's scroller field.
		/// </summary>
		static EnhancedScroller Scroller(GameObject screen)
		{
			return B.Obj("Scroller", screen, typeof(Image), typeof(ScrollRect), typeof(EnhancedScroller)).GetComponent<EnhancedScroller>();
		}

		/// <summary>A screen's own top bar: gems, gold, elo and rank.</summary>
		public static GameObject TopBar(GameObject canvas)
		{
			// Unlike the lobby's bar, ImageElo and TextRank here are siblings, both directly under
			// the bar.
			var bar = B.Obj("TopBar", canvas, typeof(Image), typeof(TopBarScript));
			var s = bar.GetComponent<TopBarScript>();
			s.textGem = B.Tmp("TextGem", bar);
			s.textGold = B.Tmp("TextGold", bar);
			s.textElo = B.Tmp("TextElo", bar);
			s.spriteElo = B.Image("ImageElo", bar);
			s.textRank = B.Tmp("TextRank", bar);
			return bar;
		}
	}
}
