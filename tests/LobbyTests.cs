/*
 * Drives the Lobby scene end to end against the test server, one scene feature per test. Each test
 * sets fields on the server account before `Open` so the scene loads them. It then fires named
 * steps with `Do`, in the form `Object.Method=argument`. It checks the results in four places: the
 * text dump from `Show`, object state through `Obj`, the server account and `PlayerPrefs`. Where
 * the account changes after opening, the tests fire `OnApplicationFocus=true` so the Lobby reads
 * it again. `Engine.MissingScene` shows which scene the Lobby asked to leave for. An empty
 * `Engine.Exceptions` shows that no step raised an error.
 */
using System;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Lobby (issue 7): profile, daily prize, wheel, mail, share, settings and menus.</summary>
public class LobbyTests : SceneTest
{
	/// <summary>
	/// Looks up an object by its slash-separated path from the scene root, as every path in these
	/// tests is written.
	/// </summary>
	static GameObject Obj(string path) { return Host.Find(path); }

	[Fact]
	public void OpenShowsTheAccountFromTheServer()
	{
		// The gold of 1500 and gems of 500 asserted below are the seed account's own values. Only
		// the Elo is set here: 1175 lies in the 1100–1200 band, so the rank is 1 and the slider
		// shows (1175 - 1100) / 100 = 75%.
		Player.Elo = 1175;
		// Set before opening, so the warning button is already active once the scene has loaded.
		Server.Warning = "Maintenance at 10:00";
		Open("Lobby");

		string screen = Show("Canvas");
		Assert.Contains("TopBar/TextGold: 1500\n", screen);
		Assert.Contains("TopBar/TextGem: 500\n", screen);
		Assert.Contains("TopBar/TextElo: 1175\n", screen);
		Assert.Contains("TopBar/SpriteElo/TextRank: 1\n", screen);
		Assert.Contains("RankSlider/RangeMin: 1100\n", screen);
		Assert.Contains("RankSlider/RangeMax: 1200\n", screen);
		Assert.Contains("RankSlider/Perc: 75%\n", screen);
		Assert.Contains("ButtonDaily/PanelNumDaily/Text: !\n", screen);
		Assert.Contains("PanelTutorial/Panels/Panel0/Text:", screen);
		Assert.Equal("star_yellow", Obj("Canvas/TopBar/SpriteElo").GetComponent<Image>().sprite.name);
		Assert.True(Obj("Canvas/FirstMatchImage").activeSelf);
		Assert.True(Obj("Canvas/ButtonWheel/Stars").activeSelf);
		Assert.True(Obj("Canvas/ButtonPlay").GetComponent<Button>().interactable);
		Assert.False(Obj("Canvas/PanelLoading").activeSelf);

		Do("Canvas/PanelTutorial.NextTutorial");
		// Uses Equal on the whole panel dump, so Panel0 must no longer be listed once the tutorial
		// has moved on.
		Assert.Equal("PanelTutorial/Panels/Panel1/Text: A SIDE HIGHER THAN THE ENEMY'S NEXT TO IT CAPTURES THAT CARD\n"
			+ "PanelTutorial/ButtonPrev/Text: <\nPanelTutorial/ButtonNext/Text: >\n", Show("Canvas/PanelTutorial"));

		Assert.True(Obj("Canvas/ButtonWarning").activeSelf);
		Do("LobbyScript.ShowWarningMessage");
		Assert.Contains("GenericAlert(Clone)/Content: Maintenance at 10:00\n", Show("Canvas"));
		// The alert is a spawned clone, so it is found by its clone name, and `Find` returns null
		// once it has been destroyed.
		Do("GenericAlert(Clone).DestroyMe");
		Assert.Null(GameObject.Find("GenericAlert(Clone)"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PromotionIsShownAndAnotherDeviceGoesToLogin()
	{
		Player.Elo = 1120;
		// The flag is read on load to show the promotion panel, then reset to 0 so the panel shows
		// only once. The prize of 55 gold is 50 + 5 × rank 1.
		PlayerPrefs.SetInt("Prodemote", 1);
		Open("Lobby");
		Assert.Equal("PanelPromote/TitleText: YOU HAVE BEEN PROMOTED\nPanelPromote/NewRank/Text: 1\n"
			+ "PanelPromote/Prizes/GoldValue: 55\nPanelPromote/Prizes/PercValue: 110%\n", Show("Canvas/PanelPromote"));
		Assert.Equal(0, PlayerPrefs.GetInt("Prodemote"));

		// The server now holds another device for this account, so the next focus check sends the
		// player to Login.
		Player.DeviceId = "dev-other";
		Do("LobbyScript.OnApplicationFocus=true");
		Assert.Equal("Login", Engine.MissingScene);
	}

	[Fact]
	public void DailyPrizeIsPaidSavedAndThenDue()
	{
		Open("Lobby");
		Do("Canvas/PanelDaily/Panel.ShowOnClick");
		Assert.True(Obj("Canvas/PanelDaily/Panel/PanelPrizes/Price0").GetComponent<Button>().interactable);
		// The total number of copies is taken before the claim, so exactly one new card can be
		// detected afterwards.
		int cards = Sum(Player.Collection);
		Do("LobbyScript.GetDailyPrice");

		// Day 1 is a common card: one more card on the server, shown in the new-card panel.
		Assert.Equal(1, Player.NDaily);
		Assert.Equal(cards + 1, Sum(Player.Collection));
		Assert.True(Obj("Canvas/PanelNewCard").activeSelf);
		Assert.True(Obj("Canvas/PanelDaily/Panel/PanelPrizes/Price0/Check").activeSelf);
		Assert.False(Obj("Canvas/ButtonDaily/PanelNumDaily").activeSelf);

		// After a refocus, the panel counts down to the next prize instead of offering one.
		Do("LobbyScript.OnApplicationFocus=true");
		Assert.Equal("Text: NEXT PRIZE IN 24 H\n", Show("Canvas/PanelDaily/Panel/Text"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LastDayOfTheCyclePaysGemsAndStartsOver()
	{
		// The 15th claim closes the cycle. It pays gems, 500 + 200 = 700, and resets the counter
		// to 0.
		Player.NDaily = 14;
		Open("Lobby");
		Do("Canvas/PanelDaily/Panel.ShowOnClick");
		Do("LobbyScript.GetDailyPrice");
		Assert.Equal(700, Player.Gem);
		Assert.Equal(0, Player.NDaily);
		Assert.Contains("TopBar/TextGem: 700\n", Show("Canvas/TopBar"));
	}

	/// <summary>
	/// Adds up the per-card counts in a comma-separated collection. An empty entry makes
	/// `int.Parse` throw.
	/// </summary>
	static int Sum(string collection)
	{
		int n = 0;
		foreach (var c in collection.Split(',')) n += int.Parse(c);
		return n;
	}

	[Fact]
	public void WheelCountsWinsAndOpensAtThree()
	{
		// One win fills one star and leaves the second star without a sprite. The info text asks
		// for 3 - 1 = 2 more wins.
		Player.WheelWins = 1;
		Open("Lobby");
		Assert.Equal("star_yellow_small", Obj("Canvas/ButtonWheel/Stars/Star1").GetComponent<Image>().sprite.name);
		Assert.Null(Obj("Canvas/ButtonWheel/Stars/Star2").GetComponent<Image>().sprite);
		Do("ButtonWheel.CheckClick");
		Assert.Equal("TextWheelInfo: You have to win 2 more battles to get your chest!\n", Show("TextWheelInfo"));

		Player.WheelWins = 3;
		Do("LobbyScript.OnApplicationFocus=true");
		Do("ButtonWheel.CheckClick");
		Assert.True(Obj("Canvas/PanelWheel").activeSelf);
		// Opening the wheel spends the three wins, and the local counter drops to 0.
		Assert.Equal(0, PlayerPrefs.GetInt("WheelWins"));
		// Calls the indicator's trigger handler directly with a slice's path. The indicator keeps
		// only the last slice it entered, hence Slice3.
		Host.Call(Obj("Canvas/PanelWheel/Indicator"), "OnTriggerEnter2D", "Canvas/PanelWheel/Wheel/Slice2");
		Host.Call(Obj("Canvas/PanelWheel/Indicator"), "OnTriggerEnter2D", "Canvas/PanelWheel/Wheel/Slice3");
		Assert.Equal("Slice3", Host.Call(Obj("Canvas/PanelWheel/Indicator"), "GetLastSliceName", null));

		// Spun less than 8 hours ago: the button counts down and the chest answers instead.
		Player.LastWheel = DateTime.UtcNow.AddMinutes(-100);
		Do("LobbyScript.OnApplicationFocus=true");
		// The wheel waits 8 hours between spins. 480 - 100 = 380 minutes are left, shown as 6 H 20
		// M, and the button is locked meanwhile.
		Assert.Equal("ButtonWheel/Text: 6 H 20 M\n", Show("Canvas/ButtonWheel"));
		Assert.False(Obj("Canvas/ButtonWheel").GetComponent<Button>().interactable);
	}

	[Fact]
	public void MailIsRefusedWithoutAtThenSaved()
	{
		Open("Lobby");
		// Has no @ sign, so it is refused and the server mail stays empty.
		Do("Canvas/PanelMail/Panel/InputField.set_text=player.example.com");
		Do("LobbyScript.RegisterMail");
		Assert.Contains("Content: THE ENTERED MAIL IS NOT VALID!", Show("Canvas"));
		Assert.Equal("", Player.Mail);
		Do("GenericAlert(Clone)/ButtonOk.Press");
		Assert.Null(GameObject.Find("GenericAlert(Clone)"));

		// Is accepted with the space removed and the letters lowered, and is stored both on the
		// server and locally.
		Do("Canvas/PanelMail/Panel/InputField.set_text=Player @Example.com");
		Do("LobbyScript.RegisterMail");
		Assert.Equal("player@example.com", Player.Mail);
		Assert.Equal("player@example.com", PlayerPrefs.GetString("Mail"));
		Assert.Contains("Content: YOUR MAIL IS NOW REGISTERED!", Show("Canvas"));

		// Without the server nothing is saved, and the player is told so.
		Do("GenericAlert(Clone)/ButtonOk.Press");
		// With the server stopped, the save fails and only the error alert appears.
		Server.Dispose();
		Do("Canvas/PanelMail/Panel/InputField.set_text=other@example.com");
		Do("LobbyScript.RegisterMail");
		Assert.Contains("Content: SERVER ERROR!", Show("Canvas"));
	}

	[Fact]
	public void ALobbyThatLosesTheServerGoesToLogin()
	{
		Open("Lobby");
		Server.Dispose();
		// The focus check cannot reach the server, so it falls back to Login without raising any
		// exception.
		Do("LobbyScript.OnApplicationFocus=true");
		Assert.Equal("Login", Engine.MissingScene);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ShareIsPaidOnlyOnce()
	{
		Open("Lobby");
		// The first share pays 500 gold (1500 to 2000) and marks the account. The second share
		// pays nothing.
		Do("LobbyScript.ShareOnFB");
		Assert.Equal(2000, Player.Gold);
		Assert.Equal(1, Player.FbShared);
		Do("LobbyScript.ShareOnFB");
		Assert.Equal(2000, Player.Gold);
		Assert.Contains("TopBar/TextGold: 2000\n", Show("Canvas/TopBar"));
	}

	[Fact]
	public void SwitchAsksToConfirmWhenTheDeckIsUnsaved()
	{
		Open("Lobby");
		// Holds the roots of the Lobby, Deck and Shop screens, which are switched by turning them
		// on and off.
		var sm = Obj("SceneManagers").GetComponent<SceneManagers>();
		Do("CanvasMenu/Menu/DeckScene.Press");
		Assert.True(sm.DeckScene.activeSelf);
		Assert.False(sm.LobbyScene.activeSelf);
		Assert.Equal("DeckSceneOpen", Obj("CanvasMenu/Menu/DeckScene").GetComponent<Animation>().clip);

		// The deck editor leaves its save button on after a change.
		sm.buttonSaveDeck.GetComponent<Button>().interactable = true;
		// An interactable save button counts as unsaved changes, so the switch waits behind the
		// confirm panel and the deck stays open.
		Do("CanvasMenu/Menu/LobbyScene.Press");
		Assert.True(sm.panelConfirm.activeSelf);
		Assert.True(sm.DeckScene.activeSelf);
		Do("CanvasMenu/PanelConfirm/ButtonYes.Press");
		Assert.True(sm.LobbyScene.activeSelf);
		Assert.False(sm.DeckScene.activeSelf);
		Assert.False(sm.panelConfirm.activeSelf);

		Do("SceneManagers.GoToShop");
		Assert.True(sm.ShopScene.activeSelf);
		// Opening the shop gives its scroll view this velocity.
		Assert.Equal(3800f, sm.ShopScene.GetComponentInChildren<ScrollRect>().velocity.y);
		Do("SceneManagers.ShowText=TextComingSoon");
		Assert.True(Obj("TextComingSoon").GetComponent<Animation>().isPlaying);
	}

	[Fact]
	public void SettingsSilenceSoundsAndLogOut()
	{
		Open("Lobby");
		Do("Canvas/PanelSettings/SliderSFX.set_value=0");
		// Each handler reads the slider given as its argument, so a slider must be set to 0 before
		// its handler is fired.
		Do("LobbyScript.SFXSwitchChange=Canvas/PanelSettings/SliderSFX");
		Do("Canvas/PanelSettings/SliderMusic.set_value=0");
		Do("LobbyScript.MusicSwitchChange=Canvas/PanelSettings/SliderMusic");
		Assert.False(Obj("LobbyScript").GetComponent<AudioSource>().isPlaying);

		// A timer that runs out reloads the scene: its sounds come back silent.
		Do("Canvas/TimerTimeout.StartTimer=2");
		// A timer of 2 reloads the scene, and the silenced settings are applied again after the
		// reload.
		Assert.Equal(0f, Obj("Canvas/AudioSFX").GetComponent<AudioSource>().volume);
		Assert.False(Obj("LobbyScript").GetComponent<AudioSource>().isPlaying);

		// Clears the stored account, so Id reads 0 and the scene asks for Login.
		Do("LobbyScript.ClearCloudValue");
		Assert.Equal("Login", Engine.MissingScene);
		Assert.Equal(0, PlayerPrefs.GetInt("Id"));
	}
}
