using Example;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Achievements, ladder and player stats in the Lobby (issue 11).</summary>
public class AchievTests : SceneTest
{
	/// <summary>
	/// Obj fetches a scene object by its slash-separated path; List is the prefix of the
	/// achievement rows, named ac_1 upward.
	/// </summary>
	static GameObject Obj(string path) { return Host.Find(path); }
	const string List = "Canvas/PanelAchiev/ScrollV/";

	[Fact]
	public void AchievementsShownAndOneRedeemed()
	{
		// As a pack bought in the shop and five wins leave the account.
		Player.CardB = 1;
		Player.TotalWins = 5;
		// Achievements is zero-based: index 0 is row ac_1, and redeeming ac_5 below sets index 4.
		Player.Achievements[0] = true;
		Open("Lobby");

		// With five wins, ac_5's redeem button shows and ac_6's does not.
		Assert.True(Obj(List + "ac_5/UNM_Button_01_B").activeSelf);
		Assert.False(Obj(List + "ac_6/UNM_Button_01_B").activeSelf);
		var bar = Obj(List + "ac_2/Slider").GetComponent<Slider>();
		// ac_2's bar follows the win count: 5 of a maximum of 10.
		Assert.Equal(5f, bar.value);
		Assert.Equal(10f, bar.maxValue);
		Assert.Equal("Slider/Text: 5\n", Show(List + "ac_2/Slider"));
		// Achievement 1 (redeemed before) is shown as done, without its bar.
		Assert.False(Obj(List + "ac_1/UNM_Button_01_B").GetComponent<Button>().enabled);
		Assert.Equal("achiev_completed", Obj(List + "ac_1/UNM_Button_01_B/Icon").GetComponent<Image>().sprite.name);
		Assert.False(Obj(List + "ac_1/Slider").activeSelf);
		// PanelNum counts the achievements ready to redeem, here one: ac_5.
		Assert.Equal("ButtonAchiev/Text: ACHIEVEMENTS\nButtonAchiev/PanelNum/Text: 1\n", Show("ButtonAchiev"));
		var alert = Obj("ButtonAchiev").GetComponent<Animation>();
		Assert.True(alert.isPlaying);
		Do("ButtonAchiev.StopAnimation");
		Assert.False(alert.enabled);

		Do("ButtonAchiev.RedeemAchiev=" + List + "ac_5");
		Assert.True(Player.Achievements[4]);
		// Gold goes from the starting 1500 to 1600, so ac_5 pays 100, and the top bar shows the
		// new total.
		Assert.Equal(1600, Player.Gold);
		Assert.Contains("TopBar/TextGold: 1600\n", Show("Canvas/TopBar"));
		Assert.False(Obj("Canvas/PanelLoading").activeSelf);

		// A hundred wins: a gem prize redeemed, and the count left on the next open.
		Player.TotalWins = 100;
		// The focus call brings the raised win count into the Lobby before ac_3 is redeemed.
		Do("LobbyScript.OnApplicationFocus=true");
		Do("ButtonAchiev.RedeemAchiev=" + List + "ac_3");
		// ac_3 pays gems only, so gold stays at 1600.
		Assert.Equal(550, Player.Gem);
		Assert.Equal(1600, Player.Gold);
		Do("LobbyScript.OnApplicationFocus=true");
		// After one more focus, PanelNum again reads 1: another achievement is ready at a hundred
		// wins.
		Assert.Equal("PanelNum/Text: 1\n", Show("ButtonAchiev/PanelNum"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LadderRowsAndStatsAfterARankedMatch()
	{
		// As a ranked win over Aldo leaves the server.
		Player.Elo = 1140;
		// Inserting at 0 and then 1 puts the win first, and the stats panel lists matches in that
		// order from Match0.
		Player.LastMatches.Insert(0, new MatchEntry { Won = true, EnemyName = "Aldo", EnemyElo = 984 });
		Player.LastMatches.Insert(1, new MatchEntry { Won = false, EnemyName = "Bea", EnemyElo = 1136 });
		Open("Lobby");

		// At 1140 Elo the player is second behind 1300, with rank 1 against the leader's rank 3.
		Assert.Equal("Row1/Pos: 2\nRow1/Name: Player\nRow1/Elo: 1140\nRow1/RankImage/Rank: 1\n", Show("Canvas/PanelLadder/Container/Row1"));
		Assert.Equal("Row0/Pos: 1\nRow0/Name: Cyrus\nRow0/Elo: 1300\nRow0/RankImage/Rank: 3\n", Show("Canvas/PanelLadder/Container/Row0"));
		// Converting to Color32 compares the row colours as bytes; the player's own row has a tint
		// of its own.
		Color32 me = Obj("Canvas/PanelLadder/Container/Row1").GetComponent<Image>().color;
		Color32 other = Obj("Canvas/PanelLadder/Container/Row0").GetComponent<Image>().color;
		Assert.Equal(new Color32(255, 120, 255, 255), me);
		Assert.Equal(new Color32(120, 255, 220, 255), other);
		Assert.False(Obj("Canvas/PanelLadder/Container/Row4").activeSelf);
		// RowMe repeats the player's row outside the list, and the position is also saved to
		// PlayerPrefs as LadderPos.
		Assert.Equal("RowMe/Pos: 2\nRowMe/Name: Player\nRowMe/Elo: 1140\nRowMe/RankImage/Rank: 1\n", Show("Canvas/PanelLadder/RowMe"));
		Assert.Equal(2, PlayerPrefs.GetInt("LadderPos"));

		Assert.Equal("PanelStats/TextRank: #2\nPanelStats/Matches/Match0/TextName: Aldo\nPanelStats/Matches/Match0/TextElo: 984\n"
			+ "PanelStats/Matches/Match1/TextName: Bea\nPanelStats/Matches/Match1/TextElo: 1136\n", Show("Canvas/PanelStats"));
		Assert.Equal("match_win", Obj("Canvas/PanelStats/Matches/Match0").GetComponent<Image>().sprite.name);
		Assert.Equal("match_lose", Obj("Canvas/PanelStats/Matches/Match1").GetComponent<Image>().sprite.name);
		Assert.False(Obj("Canvas/PanelStats/Matches/Match2").activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheLadderStopsLoadingWithoutThePlayerOrWithoutTheServer()
	{
		Open("Lobby");
		PlayerPrefs.SetInt("Id", 99);   // a player that the ladder doesn't list
		// A focus call reloads the ladder; even without the player in it, the loading particle
		// must stop and the rows must still be filled.
		Do("Canvas/PanelLadder.OnApplicationFocus=true");
		Assert.False(Obj("Canvas/PanelLadder/ParticleLoading").activeSelf);
		Assert.Equal("Row0/Pos: 1\nRow0/Name: Cyrus\nRow0/Elo: 1300\nRow0/RankImage/Rank: 3\n", Show("Canvas/PanelLadder/Container/Row0"));
		Assert.Empty(Engine.Exceptions);

		// With the server gone, the ladder reload and the stats panel's OnEnable must both end
		// their loading indicators without throwing.
		Server.Dispose();
		Do("Canvas/PanelLadder.OnApplicationFocus=true");
		Assert.False(Obj("Canvas/PanelLadder/ParticleLoading").activeSelf);
		Do("Canvas/PanelStats.OnEnable");
		Assert.False(Obj("Canvas/PanelStats/ParticleLoading").activeSelf);
		Assert.Empty(Engine.Exceptions);
	}
}
