using Example;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>Ranked: the search from the Lobby, the opponent from the server when nobody comes, and the Elo settled.</summary>
public class RankedTests : SceneTest
{
	const string Center = "Canvas/GameOverPanel/CenterPanel/";

	static string Txt(string path) { return Host.Find(path).GetComponent<Text>().text; }

	[Fact]
	public void AMatchAgainstTheServersOpponentSettlesEloAndGoldAndShowsThemInTheLobby()
	{
		Open("Lobby");
		Do("Canvas/ButtonPlay.Press");
		Assert.Equal("Game", Engine.ActiveScene);
		Do("wait=900");
		Assert.Equal("Aldo", Txt("Canvas/EnemyInfo/Name"));   // the nearest elo: 1000

		string banner = Txt(Center + "Banner/Text");
		int lost = Utils.GetEloAfterLose(1000, 1050), won = Utils.GetEloAfterVictory(1050, 1000);
		if (banner == "VICTORY")
		{
			int gold = 2 * (50 + 5 * Utils.GetRankFromElo(won));   // the first win of the day counts twice
			Assert.Equal(won, Player.Elo);
			Assert.Equal(1500 + gold, Player.Gold);
			Assert.Equal(Utils.GetEloAfterLose(1050, 1000), Server.Get(2).Elo);
			Assert.Equal("+" + (won - 1050), Txt(Center + "Elo/EloDiffText"));
			Assert.Equal(gold.ToString(), Txt(Center + "Gold/GoldText"));
		}
		else
		{
			Assert.Equal(banner == "DRAW" ? 1050 : lost, Player.Elo);   // the loss was booked before the match
			Assert.Equal(1500, Player.Gold);
			Assert.Equal(1000, Server.Get(2).Elo);
			Assert.Equal(banner == "DRAW" ? "0" : "-" + (1050 - lost), Txt(Center + "Elo/EloDiffText"));
		}
		Assert.Equal(Player.Elo.ToString(), Txt(Center + "Elo/EloText"));
		Assert.False(Host.Find(Center + "ButtonVideo").GetComponent<Button>().interactable);   // no ad is ready

		int before = Player.Gold;
		Advertisement.TestReady = true;
		Do("Game.ShowRewardedAd");
		Assert.Equal(before + 100, Player.Gold);
		Assert.True(Host.Find(Center + "ButtonVideo/Check").activeSelf);

		Do("Canvas/GameOverPanel.Press");
		Assert.Equal("Lobby", Engine.ActiveScene);
		string top = Show("Canvas/TopBar");
		Assert.Contains("TextElo: " + Player.Elo, top);
		Assert.Contains("TextGold: " + Player.Gold, top);
	}

	[Fact]
	public void ASurrenderIsADefeatWithTheLossBookedBeforeTheMatch()
	{
		Open("Lobby");
		Do("Canvas/ButtonPlay.Press");
		Do("wait=5");   // the opponent from the server is found and the match is on
		Do("Canvas/ButtonSurrender.Press");
		Assert.Equal("DEFEAT", Txt(Center + "Banner/Text"));
		int lost = Utils.GetEloAfterLose(1000, 1050);
		Assert.Equal("-" + (1050 - lost), Txt(Center + "Elo/EloDiffText"));
		Assert.Equal(lost, Player.Elo);
		Assert.Equal(1500, Player.Gold);
	}

	[Fact]
	public void SearchForRoomRefusesAnInvalidDeck()
	{
		Player.Deck0 = "0,3,6";
		Open("Lobby");
		Do("Canvas/ButtonPlay.Press");
		Assert.Equal("Lobby", Engine.ActiveScene);
		Assert.Contains("Your Deck is not valid, please check it", Show("Canvas"));
	}

	[Fact]
	public void ASearchThatLosesTheServerGoesToLogin()
	{
		Open("Lobby");
		Host.Call(Host.Find("Canvas/ButtonPlay"), "Press", null);
		Host.Run(1f);
		Assert.Equal("Game", Engine.ActiveScene);
		Server.Dispose();
		Do("wait=10");   // nobody came: the opponent is asked of the server
		Assert.Equal("Login", Engine.MissingScene);
		Assert.Empty(Engine.Exceptions);
	}

	public override void Dispose()
	{
		Advertisement.TestReady = false;
		base.Dispose();
	}
}
