/*
 * Checks the card table and the stage list as the game reads them. Each name takes three
 * consecutive ids at levels 0 to 2, each lookup gives a fresh card, and random picks are level 0
 * of their rarity. Every stage line must name a CPU deck and a prize.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The card data and the campaign's stage list, as the game reads them.</summary>
public class CardDataTests
{
	[Fact]
	public void EachCardNameComesInThreeLevelsOnConsecutiveIds()
	{
		for (int k = 0; k < 20; k++)
		{
			// Name k sits at ids 3k to 3k+2, so twenty names fill ids 0 to 59 and id 60 finds
			// nothing.
			var levels = Enumerable.Range(3 * k, 3).Select(XmlReaderScript.getCardFromID).ToArray();
			Assert.Equal(new[] { 0, 1, 2 }, levels.Select(c => c.level).ToArray());
			Assert.Single(levels.Select(c => c.name).Distinct());
			Assert.All(levels, c => Assert.All(c.stats, s => Assert.InRange(s, 0, 9)));
		}
		Assert.Null(XmlReaderScript.getCardFromID(60));
	}

	[Fact]
	public void EveryCallGivesANewCardThatPlayCanChange()
	{
		// Changing this card leaves the next lookup of id 6 at its table values.
		var played = XmlReaderScript.getCardFromID("6");
		played.AddRemoveAttPoints(-9);
		played.life = 1;
		var fresh = XmlReaderScript.getCardFromID(6);
		Assert.Equal(new[] { 2, 3, 5, 3 }, fresh.stats);
		Assert.Equal(0, fresh.life);
		Assert.Equal(1, fresh.GetSkillValue("armor"));
	}

	[Fact]
	public void RandomPicksAreLevelZeroCardsOfTheirRarity()
	{
		for (int i = 0; i < 30; i++)
		{
			Assert.Equal((0, 0), Pick(XmlReaderScript.pickRandomCommon()));
			Assert.Equal((1, 0), Pick(XmlReaderScript.pickRandomRare()));
			Assert.Equal((2, 0), Pick(XmlReaderScript.pickRandomEpic()));
		}
	}

	static (int, int) Pick(Card c) { return (c.rarity, c.level); }

	[Fact]
	public void EveryStageHasACpuDeckOfKnownCardsAndAPrize()
	{
		// In each line, f[2] is the CPU deck, and f[3] "c" makes f[4] a card id; any other value
		// makes it a positive amount.
		var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "StageList.txt")).Where(l => l.Length > 0).ToArray();
		Assert.Equal(30, lines.Length);
		foreach (var f in lines.Select(l => l.Split(';')))
		{
			var deck = f[2].Split(',');
			Assert.True(deck.Length >= 10);
			Assert.All(deck, id => Assert.NotNull(XmlReaderScript.getCardFromID(id)));
			if (f[3] == "c") Assert.NotNull(XmlReaderScript.getCardFromID(f[4]));
			else Assert.True(int.Parse(f[4]) > 0);
		}
	}
}
