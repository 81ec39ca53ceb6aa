/*
 * Tests the static Utils rules directly, without a scene or a server: Elo changes, ranks and
 * badges, deck validity and collection edits. The deck and collection tests write their input into
 * `PlayerPrefs`, where Utils reads it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: Elo and ranks, deck validity, collection changes.</summary>
public class UtilsTests
{
	[Fact]
	public void EloPointsGainedByTheWinnerAreLostByTheLoser()
	{
		// Between equal ratings, the winner gains 16 and the loser drops 16.
		Assert.Equal(1066, Utils.GetEloAfterVictory(1050, 1050));
		Assert.Equal(1034, Utils.GetEloAfterLose(1050, 1050));
		// An upset pays more than an expected win.
		int upset = Utils.GetEloAfterVictory(1000, 1300) - 1000;
		int expected = Utils.GetEloAfterVictory(1300, 1000) - 1300;
		// The gain of the upset and the gain of the expected win add up to 32, so each side's
		// points always sum to the same total.
		Assert.True(upset > 16 && expected < 16 && upset + expected == 32);
		Assert.Equal(1300 - upset, Utils.GetEloAfterLose(1000, 1300));
	}

	[Fact]
	public void RankRangeAndBadgeFollowTheElo()
	{
		Assert.Equal(0, Utils.GetRankFromElo(900));
		Assert.Equal(1, Utils.GetRankFromElo(1199));
		Assert.Equal(10, Utils.GetRankFromElo(2600));
		Assert.Equal("1100 - 1200", Utils.GetEloRangeFromElo(1150));
		Assert.Equal("2000+", Utils.GetEloRangeFromElo(2050));
		Assert.Equal(new[] { "star_yellow", "star_yellow", "star_blue", "star_blue", "star_pink", "star_pink", "star_black", "star_black" },
			new[] { 0, 2, 3, 5, 6, 8, 9, 10 }.Select(r => Utils.GetBadgeFromRank(r).name).ToArray());
		// A rank change is detected between 1199 and 1200, but not within the 1100 band.
		Assert.True(Utils.checkEloRankChanged(1199, 1200));
		Assert.False(Utils.checkEloRankChanged(1100, 1199));
	}

	[Fact]
	public void DeckIsValidOnlyWithFifteenDistinctOwnedCards()
	{
		// Builds the deck 0,3,…,42 against a 60-card collection that owns one copy of every
		// multiple of 3, so every card in the deck is owned.
		string fifteen = string.Join(",", Enumerable.Range(0, 15).Select(k => 3 * k));
		PlayerPrefs.SetString("Collection", string.Join(",", Enumerable.Range(0, 60).Select(i => i % 3 == 0 ? "1" : "0")));
		PlayerPrefs.SetString("Deck0", fifteen);
		Assert.True(Utils.isDeckValid());
		// Each replacement breaks one rule. The first duplicates card 0, the second uses card 43
		// (which is not owned), and the third leaves 14 cards.
		PlayerPrefs.SetString("Deck0", fifteen.Replace(",42", ",0"));
		Assert.False(Utils.isDeckValid());
		PlayerPrefs.SetString("Deck0", fifteen.Replace(",42", ",43"));
		Assert.False(Utils.isDeckValid());
		PlayerPrefs.SetString("Deck0", fifteen.Replace(",42", string.Empty));
		Assert.False(Utils.isDeckValid());
	}

	[Fact]
	public void CollectionCountsChangeAndNeverGoBelowZero()
	{
		PlayerPrefs.SetString("Collection", "2,0,1");
		Utils.ModifyCollection(1, 3);
		Utils.RemoveOneCopyFromCollection(0);
		Utils.ModifyCollection(2, -5);
		// Starting from 2,0,1: card 1 gains 3 copies, card 0 loses one, and card 2 is clamped at 0
		// instead of going to -4.
		Assert.Equal("1,3,0", PlayerPrefs.GetString("Collection"));
		Assert.Equal(3, Utils.getQuantityFromCollection(1));
		Assert.Equal("7,4,9", Utils.replaceCardInDeck(3, 4, "7,3,9"));
		Assert.True(Utils.isCardInDeck(9, "7,3,9"));
		// Matches whole entries only, so 1 is not found inside 19.
		Assert.False(Utils.isCardInDeck(1, "7,3,19"));
	}
}
