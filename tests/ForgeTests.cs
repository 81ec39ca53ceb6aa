/*
 * Runs the Forge screen of the Lobby. Evolving merges copies of a card into its next level for
 * gold and swaps the card in the deck, while too little gold sends the player to the shop.
 * Sacrificing pays gold unless the card's last copy is in the deck. A save that finds no server
 * ends on the Login scene.
 */
using Example;
using UnityEngine;
using Xunit;

public class ForgeTests : MenuTest
{
	[Fact]
	public void EvolveTakesCopiesAndGoldAndSwapsTheDeckCard()
	{
		OpenScreen("ForgeScene");
		Do("FirstScreen/ButtonUpgrade.Press");
		// Id 0 twice (level 0) and id 4 three times (level 1) can evolve.
		Assert.Equal(2, Go("UpgradeScreen/Scroller").transform.childCount);
		Assert.False(Go("UpgradeScreen/TextWithout").activeSelf);

		Do("drag=UpgradeScreen/Scroller/0>UpgradeScreen/Slot");
		// Evolving id 0 costs 100 and gives id 1, the next level of the same name.
		Assert.Equal("100", Txt("UpgradeScreen/TextCost"));
		Assert.Equal(1, Go("UpgradeScreen/SlotNext").GetComponentInChildren<CardScript>().card.id);
		Do("UpgradeScreen/ButtonForge.Press");

		var counts = Counts(Player.Collection);
		// The two copies of id 0 become one id 1, gold drops from 1500 to 1400, the deck's id 0
		// becomes id 1, and the Evo counter reaches 1.
		Assert.Equal(0, counts[0]);
		Assert.Equal(1, counts[1]);
		Assert.Equal(1400, Player.Gold);
		Assert.StartsWith("1,3,6,", Player.Deck0);
		Assert.Equal(1, Player.Evo);
		Assert.Equal(1, Go("UpgradeScreen/CardForged").GetComponent<CardScript>().card.id);
		Assert.Equal("1400", Tmp("Canvas/TopBar/TextGold"));
		Assert.Contains("Lab Rat", Show("Canvas"));
		Assert.Equal(1, Go("UpgradeScreen/Scroller").transform.childCount);
	}

	[Fact]
	public void EvolveWithoutGoldGoesToTheShop()
	{
		Player.Gold = 50;
		OpenScreen("ForgeScene");
		Do("FirstScreen/ButtonUpgrade.Press");
		Do("drag=UpgradeScreen/Scroller/1>UpgradeScreen/Slot");
		// Id 4 costs 500 against 50 gold, so UpgradeCard opens the shop and spends nothing.
		Assert.Equal("500", Txt("UpgradeScreen/TextCost"));
		Do("UpgradeScreen.UpgradeCard");

		Assert.True(Sm.ShopScene.activeSelf);
		Assert.False(Sm.ForgeScene.activeSelf);
		Assert.Equal(3, Counts(Player.Collection)[4]);
		Assert.Equal(50, Player.Gold);
	}

	[Fact]
	public void SacrificePaysButKeepsTheDecksLastCopy()
	{
		OpenScreen("ForgeScene");
		Do("FirstScreen/ButtonDestroy.Press");
		// All sixteen held card ids are listed.
		Assert.Equal(16, Go("DestroyScreen/Scroller").transform.childCount);

		// Id 3: one copy, in the deck.
		Do("drag=DestroyScreen/Scroller/1>DestroyScreen/Slot");
		Do("DestroyScreen.OnSacrifice");
		Assert.Contains("You can't sacrifice a card inside your deck", Show("Canvas"));
		Assert.Equal(1, Counts(Player.Collection)[3]);
		Assert.Equal(1500, Player.Gold);

		// Id 0: two copies.
		Do("drag=DestroyScreen/Scroller/0>DestroyScreen/Slot");
		// One copy of id 0 is worth 20: gold goes from 1500 to 1520, and the Dest counter reaches
		// 1.
		Assert.Equal("20", Txt("DestroyScreen/TextValue"));
		Do("DestroyScreen/ButtonPit.Press");
		Assert.Equal(1, Counts(Player.Collection)[0]);
		Assert.Equal(1520, Player.Gold);
		Assert.Equal(1, Player.Dest);
		Assert.Equal("1520", Tmp("Canvas/TopBar/TextGold"));
		Assert.Contains("Bad Kid", Show("Canvas"));
	}

	[Fact]
	public void AnEvolveThatTheServerDoesntSaveGoesToLogin()
	{
		OpenScreen("ForgeScene");
		Do("FirstScreen/ButtonUpgrade.Press");
		Do("drag=UpgradeScreen/Scroller/0>UpgradeScreen/Slot");
		Host.Call(Go("UpgradeScreen/ButtonForge"), "Press", null);   // the device is checked
		Engine.Step();                                                // the key is fetched
		Server.Dispose();                                             // and the save finds no server
		Host.Run(10f);
		// MissingScene is expected to name Login, the scene that the failed save asks for.
		Assert.Equal("Login", Engine.MissingScene);
	}
}
