/*
 * Buys shop items on the Shop screen and checks what each purchase does to the seed account of
 * 1500 gold and 500 gems. Items are bought by pressing them or by `BuyItem` with an item index,
 * then confirmed. The tests then compare the server account, the local collection and the texts on
 * screen.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : MenuTest
{
	ShopScript Shop { get { return Go("Canvas").GetComponent<ShopScript>(); } }

	/// <summary>
	/// Reads whether the confirm button is pressable. With too few gems it is off, although
	/// `ConfirmBuy` can still be called directly.
	/// </summary>
	bool ConfirmOn { get { return Go("Canvas/PanelConfirm/ButtonConfirm").GetComponent<Button>().interactable; } }

	[Fact]
	public void BasicPackAddsACardTakesGoldAndSaves()
	{
		OpenScreen("ShopScene");
		Assert.True(Go("PanelSpecialOffer").activeSelf);
		int before = Counts(Player.Collection).Sum();
		Do("Canvas/Scroll View/Viewport/Content/Item0.Press");
		Assert.True(Go("Canvas/PanelConfirm/PanelBasicPack").activeSelf);
		Assert.True(ConfirmOn);
		Do("Canvas/PanelConfirm/ButtonConfirm.Press");

		var card = Go("Canvas/PanelNewCard/CardNew").GetComponent<CardScript>().card;
		Assert.Equal(0, card.rarity);
		Assert.True(Go("Canvas/PanelNewCard/ParticleComm").activeSelf);
		Assert.Equal(before + 1, Counts(Player.Collection).Sum());
		// The new card's count must match between the local collection and the server, so the
		// purchase is saved in both places.
		Assert.Equal(Counts(PlayerPrefs.GetString("Collection"))[card.id], Counts(Player.Collection)[card.id]);
		// The basic pack costs 1500 - 1300 = 200 gold.
		Assert.Equal(1300, Player.Gold);
		Assert.Equal(1, Player.CardB);
		Assert.Equal("1300", Tmp("Canvas/TopBar/TextGold"));
		Assert.Contains("Buy 1 Card Pack", Show("Canvas"));
	}

	[Fact]
	public void ExchangeRefusedWithTooFewGems()
	{
		Player.Gem = 50;
		OpenScreen("ShopScene");
		// Item 3 is an exchange paid in gems. With 50 gems, nothing is taken and the gold stays
		// unchanged.
		Do("Canvas.BuyItem=3");
		Assert.False(ConfirmOn);
		Do("Canvas.ConfirmBuy");
		Assert.Contains("NOT ENOUGH GEMS!", Show("Canvas"));
		Assert.Equal(50, Player.Gem);
		Assert.Equal(1500, Player.Gold);
	}

	[Fact]
	public void DealCardBoughtAndDealChangedWhenItsTimeRunsOut()
	{
		OpenScreen("ShopScene");
		var deal = Go("DailyDeal").GetComponent<ShopCardRotationScript>();
		var common = deal.Slot1Card.card;
		Assert.Matches(@"^\d\d:\d\d:\d\d$", Tmp("TimerShop"));
		int had = Counts(Player.Collection)[common.id];
		Do("Canvas.BuyItem=6");
		Assert.Equal(common.name.ToUpper(), Tmp("Canvas/PanelConfirm/PanelCard/TitleCard"));
		Do("Canvas/PanelConfirm/ButtonConfirm.Press");
		Assert.Equal(had + 1, Counts(Player.Collection)[common.id]);
		// The common deal card costs 1500 - 500 = 1000 gold.
		Assert.Equal(500, Player.Gold);

		var ids = new[] { deal.Slot1Card.card.id, deal.Slot2Card.card.id, deal.Slot3Card.card.id };
		// Forces the deal timer almost to its end, so the two-second wait lets it expire. The
		// slots are then redrawn and the timer restarts above a minute.
		deal.timer.timeLeft = 1;
		Do("wait=2");
		Assert.NotEqual(ids, new[] { deal.Slot1Card.card.id, deal.Slot2Card.card.id, deal.Slot3Card.card.id });
		Assert.True(deal.timer.timeLeft > 60);
	}

	[Fact]
	public void StarterPackPaidByTheStoreAddsGemsAndGold()
	{
		OpenScreen("ShopScene");
		// Calls the store's purchase callback directly. The run of 10 seconds lets the account
		// updates land: gems rise by 800 and gold by 2000, and the offer panel is hidden.
		Shop.OnPurchasedConsumable4(new Product("starter_pack"), true);
		Host.Run(10f);
		Assert.Equal(1300, Player.Gem);
		Assert.Equal(3500, Player.Gold);
		Assert.Equal(1, Player.StarterPackB);
		Assert.Equal(new[] { 4 }, Player.Inapps);
		Assert.False(Go("Canvas/Scroll View/Viewport/Content/PanelSpecialOffer").activeSelf);
	}
}
