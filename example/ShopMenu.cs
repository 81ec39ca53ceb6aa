// The shop (root ShopScene): items, confirm panel, new-card panel, daily deal and its timer: what the
// scene file would hold.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Builds the shop under the root that LobbyScene.Build made and gave a child named Canvas. It
	/// links every view to one ShopScript and its daily-deal component.
	/// </summary>
	public static class ShopMenu
	{
		/// <summary>The items by ShopScript's item id: packs, gem exchanges, the daily deal's cards.</summary>
		public static readonly string[] Items = { "BASIC PACK 200 GOLD", "SPECIAL PACK 200 GEMS", "EPIC PACK 1000 GEMS", "500 GOLD 100 GEMS", "3000 GOLD 500 GEMS", "7000 GOLD 1000 GEMS", "COMMON CARD 1000 GOLD", "RARE CARD 600 GEMS", "EPIC CARD 2000 GEMS" };

		public static void Build(GameObject root)
		{
			var canvas = B.Child(root, "Canvas");
			var shop = B.Add<ShopScript>(canvas);
			// The same top-bar builder as the forge's.
			shop.topBar = ForgeMenu.TopBar(canvas);
			shop.MoneySound = B.Obj("MoneySound", canvas, typeof(AudioSource)).GetComponent<AudioSource>();

			// The shelf: the starter offer, the items and the daily deal, in a scroll view.
			var content = B.Obj("Content", B.Obj("Viewport", B.Obj("Scroll View", canvas, typeof(Image), typeof(ScrollRect)), typeof(Image)));
			shop.PanelSpecialOffer = B.Obj("PanelSpecialOffer", content, typeof(Image));
			B.Text("Text", shop.PanelSpecialOffer, "STARTER PACK: 800 GEMS + 2000 GOLD");
			B.Button("ButtonBuy", shop.PanelSpecialOffer, "BUY");
			// id is copied so each button passes its own index. Capturing i would hand BuyItem 9
			// on every click. Item6, for example, calls BuyItem(6), the common card for 1000 gold.
			for (int i = 0; i < Items.Length; i++)
			{
				int id = i;
				B.Button("Item" + i, content, Items[i]).onClick.AddListener(() => shop.BuyItem(id));
			}
			// shop.scrs and the deal are the same component. Its Start calls RefreshDailyDeal,
			// which uses all three slots and the timer, so all four are assigned here before that
			// runs.
			var deal = B.Obj("DailyDeal", content, typeof(ShopCardRotationScript)).GetComponent<ShopCardRotationScript>();
			shop.scrs = deal;
			deal.Slot1Card = DealCard("Slot1Card", deal.gameObject);
			deal.Slot2Card = DealCard("Slot2Card", deal.gameObject);
			deal.Slot3Card = DealCard("Slot3Card", deal.gameObject);
			deal.timer = B.Obj("TimerShop", deal.gameObject, typeof(TMPro.TextMeshProUGUI), typeof(TimerShop)).GetComponent<TimerShop>();
			// Gives the timer a reference back to the deal it belongs to.
			deal.timer.scr = deal;

			// The confirm panel: one view per kind of item, and the confirm button.
			var confirm = shop.panelConfirm = B.Off(B.Obj("PanelConfirm", canvas, typeof(Image)));
			// Items 0 to 5 each get their own view, in order: the basic, special and epic packs,
			// then the three gold exchanges. The card items 6 to 8 share PanelCard with its three
			// prices.
			shop.panelBasicPack = Panel("PanelBasicPack", confirm, Items[0]);
			shop.panelSpecialPack = Panel("PanelSpecialPack", confirm, Items[1]);
			shop.panelEpicPack = Panel("PanelEpicPack", confirm, Items[2]);
			shop.panelGold0 = Panel("PanelGold0", confirm, Items[3]);
			shop.panelGold1 = Panel("PanelGold1", confirm, Items[4]);
			shop.panelGold2 = Panel("PanelGold2", confirm, Items[5]);
			var card = shop.panelCard = B.Off(B.Obj("PanelCard", confirm, typeof(Image)));
			B.Tmp("TitleCard", card);
			B.Text("PriceC", card, "1000 GOLD");
			B.Text("PriceR", card, "600 GEMS");
			B.Text("PriceE", card, "2000 GEMS");
			foreach (var part in new[] { "PartC", "PartR", "PartE" }) B.Image(part, card);
			DealCard("Card", card);
			// Confirming buys first, then hides the panel.
			shop.buttonConfirm = B.Button("ButtonConfirm", confirm, "BUY");
			shop.buttonConfirm.onClick.AddListener(shop.ConfirmBuy);
			shop.buttonConfirm.onClick.AddListener(() => confirm.SetActive(false));
			B.Button("ButtonCancel", confirm, "CANCEL").onClick.AddListener(() => confirm.SetActive(false));

			// The card just bought, with its rarity's effect.
			var newCard = shop.panelNewCard = B.Off(B.Obj("PanelNewCard", canvas, typeof(Image)));
			// cardPrefab is this card shown inside the new-card panel, not a prefab loaded from
			// Resources.
			shop.cardPrefab = DealCard("CardNew", newCard).gameObject;
			shop.particleComm = B.Off(B.Obj("ParticleComm", newCard, typeof(ParticleSystem)));
			shop.particleRare = B.Off(B.Obj("ParticleRare", newCard, typeof(ParticleSystem)));
			shop.particleEpic = B.Off(B.Obj("ParticleEpic", newCard, typeof(ParticleSystem)));
			var ok = B.Button("ButtonOk", newCard, "OK");
			// Each iteration has its own g, so one OK click hides all three particle objects and
			// the panel itself.
			foreach (var g in new[] { shop.particleComm, shop.particleRare, shop.particleEpic, newCard }) ok.onClick.AddListener(() => g.SetActive(false));

			B.Off(B.Obj("PanelLoading", canvas, typeof(Image)));
		}

		/// <summary>A card on show, without a quantity.</summary>
		static CardScript DealCard(string name, GameObject parent)
		{
			var card = Prefabs.Card(name);
			// Passing false keeps the card's local layout instead of its world position under the
			// new parent.
			card.transform.SetParent(parent.transform, false);
			// The path follows the names Prefabs.Card gave the front and its quantity text.
			B.Child(card, "Front/TextQuantity").SetActive(false);
			return card.GetComponent<CardScript>();
		}

		/// <summary>
		/// One confirm view holding a single line of text.
		/// </summary>
		static GameObject Panel(string name, GameObject parent, string text)
		{
			var p = B.Off(B.Obj(name, parent, typeof(Image)));
			B.Text("Text", p, text);
			return p;
		}
	}
}
