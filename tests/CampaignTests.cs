/*
 * Plays the campaign through the test host. A stage chosen on the Lobby's campaign screen runs as
 * the Game scene against the CPU until it is won. A world on the carousel is unlocked once its
 * keys are met. Prizes are checked in both PlayerPrefs and the Player record, and a missing server
 * must still close the loading panel.
 */
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The campaign: a stage played against the CPU to its prize, and a world unlocked with its keys.</summary>
public class CampaignTests : SceneTest
{
	const string Stages = "Canvas/WorldPanel/PanelStage/";

	/// <summary>
	/// The campaign is a screen of the Lobby scene, reached through the menu switch; leaving a
	/// match lands on the Lobby again.
	/// </summary>
	void OpenCampaign()
	{
		Open("Lobby");
		Do("CanvasMenu/SceneManagers.ChangeScene=CampaignScene");
	}

	static string Banner()
	{
		// Banner gives null while no game-over panel is found.
		var panel = GameObject.Find("GameOverPanelSP");
		return panel == null ? null : panel.transform.Find("CenterPanel/Banner/Text").GetComponent<Text>().text;
	}

	[Fact]
	public void AStageWonPaysItsPrizeMarksTheStageOnTheServerAndGoesBackToTheCampaign()
	{
		// Each id here is 3k+2, the level-2 id of its name; for example, 2 = 3·0 + 2.
		Player.Deck0 = "2,5,8,11,14,17,20,23,26,29,32,35,38,41,44";   // level-2 cards against stage 1's commons
		OpenCampaign();
		Do("Canvas/Carousel/Content/World1.Press");
		Assert.Contains("Stage1/Back/GoldGem/Text: 100", Show("Canvas/WorldPanel"));
		Do(Stages + "Stage1.Press");
		Assert.Equal("Game", Engine.ActiveScene);
		Do("wait=5");
		// The first hand card goes to square 5 if it is empty, else to square 1.
		Do("drag=Canvas/Hand_Player/0>GamingBoard/" + (Host.Find("GamingBoard/5").transform.childCount == 0 ? 5 : 1));
		Do("wait=600");
		// A lost match shows an interactable ButtonRetry, and the stage is replayed up to five
		// times until the banner reads VICTORY.
		for (int retry = 0; retry < 5 && Banner() != "VICTORY"; retry++)
		{
			Assert.True(Host.Find("Canvas/GameOverPanelSP/CenterPanel/ButtonRetry").GetComponent<Button>().interactable);
			Do("Canvas/GameOverPanelSP/CenterPanel/ButtonRetry.Press");
			Do("wait=600");
		}
		Assert.Equal("VICTORY", Banner());
		Assert.Contains("Prize/Gold/PrizeText: 100", Show("Canvas/GameOverPanelSP"));
		// The prize of 100 raises gold from 1500 to 1600 in PlayerPrefs and in the Player record,
		// and stage 1 of world 1 is marked won.
		Assert.Equal(1600, PlayerPrefs.GetInt("Gold"));
		Assert.Equal(1600, Player.Gold);
		Assert.True(Player.Worlds[0].Stages[0]);

		Do("Canvas/GameOverPanelSP/CenterPanel/ButtonBackToLobby.Press");
		Assert.Equal("Lobby", Engine.ActiveScene);
		Assert.Contains("Stage1/Back/Check/Text: WON", Show("Canvas/WorldPanel"));
		// Winning stage 1 makes stage 2 interactable.
		Assert.True(Host.Find(Stages + "Stage2").GetComponent<Button>().interactable);
	}

	[Fact]
	public void AWorldWhoseKeysAreMetIsUnlockedAndSaved()
	{
		Player.Elo = 1100;   // rank 1: the star key of world 2
		for (int s = 0; s < 4; s++) Player.Worlds[0].Stages[s] = true;   // world 1 to stage 4: the level key
		OpenCampaign();
		// Carousel pages count from zero, so page 1 is world 2, whose button stays disabled while
		// it is locked.
		Do("Canvas.OnCaruselChangedPage=1");   // the carousel swiped to world 2
		Assert.True(Host.Find("Canvas/RequirementPanel/Closed/ButtonKey").GetComponent<Button>().interactable);
		Assert.False(Host.Find("Canvas/Carousel/Content/World2").GetComponent<Button>().enabled);

		// Pressing the key sets Worlds[1].Unlocked, enables World2's button and hides its lock.
		Do("Canvas/RequirementPanel/Closed/ButtonKey.Press");
		Assert.True(Player.Worlds[1].Unlocked);
		Assert.True(Host.Find("Canvas/Carousel/Content/World2").GetComponent<Button>().enabled);
		Assert.False(Host.Find("Canvas/Carousel/Content/World2/Locked").activeSelf);
	}

	[Fact]
	public void WithoutTheServerTheCampaignStopsLoading()
	{
		Open("Lobby");
		// With the server disposed before the switch, the campaign gets no data, yet the loading
		// panel must close and nothing may throw.
		Server.Dispose();
		Do("CanvasMenu/SceneManagers.ChangeScene=CampaignScene");
		Assert.False(Host.Find("Canvas/PanelLoading").activeSelf);
		Assert.Empty(Engine.Exceptions);
	}
}
