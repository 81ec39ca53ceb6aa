// The Lobby screen (root LobbyScene): top bar, profile, daily prize, wheel, achievements, ladder,
// stats, mail, settings, tutorial and panels: what the scene file would hold.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Builds the lobby UI under root's Canvas. First come the widgets: top bar, rank, daily
	/// prizes, wheel, achievements, ladder, stats, settings, mail and several pop-up panels. Then
	/// one LobbyScript is created with its fields pointed at them, and last the buttons' listeners
	/// are wired.
	/// </summary>
	public static class LobbyMenu
	{
		// Each achievement's label and prize (gold when the icon is UNM_ColorIcons_0, gems otherwise).
		static readonly string[] AchievTitles = {
			"WIN 1 BATTLE", "WIN 10 BATTLES", "WIN 100 BATTLES", "WIN 1000 BATTLES",
			"BUY 1 PACK", "BUY 50 PACKS", "BUY 200 PACKS",
			"FIND 1 RARE CARD", "FIND 5 RARE CARDS", "FIND 15 RARE CARDS",
			"FIND 1 EPIC CARD", "FIND 3 EPIC CARDS", "FIND 5 EPIC CARDS",
			"EVOLVE 1 CARD", "EVOLVE 10 CARDS", "EVOLVE 30 CARDS",
			"SACRIFICE 1 CARD", "SACRIFICE 50 CARDS", "SACRIFICE 200 CARDS", "EVOLVE A CARD TO MAX LEVEL" };
		/// <summary>
		/// These arrays run parallel to AchievTitles, and the build loop reads all three at index
		/// i-1 for i from 1 to 20, so each must hold 20 entries. For example, ac_3 has prize 50 and
		/// AchievGold false, so it shows the UNM_ColorIcons_2 icon.
		/// </summary>
		static readonly int[] AchievPrizes = { 100, 500, 50, 500, 100, 50, 200, 100, 500, 50, 200, 50, 100, 100, 500, 100, 100, 50, 200, 100 };
		static readonly bool[] AchievGold = { true, true, false, false, true, false, false, true, true, false, true, false, false, true, true, false, true, false, false, false };

		/// <summary>
		/// Each page becomes one Panel child (Panel0 to Panel3) under the tutorial's Panels object.
		/// </summary>
		static readonly string[] TutorialPages = {
			"PLACE YOUR CARDS ON THE 3X3 BOARD",
			"A SIDE HIGHER THAN THE ENEMY'S NEXT TO IT CAPTURES THAT CARD",
			"FIRE AND WATER ZONES CHANGE THE CARDS PLAYED ON THEM",
			"WIN RANKED BATTLES TO CLIMB THE LADDER" };

		/// <summary>root: the LobbyScene root; screens: all five roots (for fields that point at them).</summary>
		public static void Build(GameObject root, GameObject[] screens)
		{
			// root must have a "Canvas" child, or B.Child throws.
			var canvas = B.Child(root, "Canvas");

			// Top bar
			var topBar = B.Obj("TopBar", canvas, typeof(TopBarScript)).GetComponent<TopBarScript>();
			topBar.textGold = B.Tmp("TextGold", topBar.gameObject);
			topBar.textGem = B.Tmp("TextGem", topBar.gameObject);
			topBar.textElo = B.Tmp("TextElo", topBar.gameObject);
			topBar.spriteElo = B.Image("SpriteElo", topBar.gameObject);
			// TextRank is nested under the SpriteElo image rather than under the bar.
			topBar.textRank = B.Tmp("TextRank", topBar.spriteElo.gameObject);

			// Profile and rank
			var username = B.Tmp("Username", canvas);
			var rankCupImage = B.Image("RankCup", canvas);
			// The rank text is a child of the cup image, so hiding the cup hides the text too.
			var rankCup = B.Tmp("Text", rankCupImage.gameObject);
			var particleElo = B.Obj("ParticleElo", canvas, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			var rankSlider = B.Obj("RankSlider", canvas, typeof(Slider)).GetComponent<Slider>();
			// The range labels and the percentage text are children of the slider.
			var rankMin = B.Tmp("RangeMin", rankSlider.gameObject);
			var rankMax = B.Tmp("RangeMax", rankSlider.gameObject);
			var rankPerc = B.Text("Perc", rankSlider.gameObject);

			// PLAY starts both non-interactable and inactive, so it stays hidden until a script
			// turns it on.
			var play = B.Button("ButtonPlay", canvas, "PLAY");
			play.interactable = false;
			B.Off(play.gameObject);
			// B.Image returns the Image, and Off takes and returns its GameObject, which is what
			// firstMatchImage expects.
			var firstMatch = B.Off(B.Image("FirstMatchImage", canvas).gameObject);
			B.Text("Text", firstMatch, "FIRST WIN OF THE DAY: GOLD X2");
			var warning = B.Off(B.Button("ButtonWarning", canvas, "!").gameObject);
			var share = B.Button("ButtonShare", canvas, "SHARE");

			// Daily prize: the button with its count, and the panel of the 15 prizes
			var daily = B.Button("ButtonDaily", canvas, "DAILY");
			// The Animation is added but disabled, so nothing plays until a script enables it.
			daily.gameObject.AddComponent<Animation>().enabled = false;
			B.Text("Text", B.Off(B.Obj("PanelNumDaily", daily.gameObject, typeof(Image))));
			// PanelDaily stays active, and DailyScript sits on its inner "Panel" child.
			var dailyPanel = B.Obj("Panel", B.Obj("PanelDaily", canvas, typeof(Image)), typeof(Image), typeof(DailyScript));
			var dailyScript = dailyPanel.GetComponent<DailyScript>();
			dailyScript.buttonSprite = Sprite.Named("daily_button");
			dailyScript.nobuttonSprite = Sprite.Named("daily_nobutton");
			B.Tmp("Text", dailyPanel);
			var prizes = B.Obj("PanelPrizes", dailyPanel);
			// Fifteen buttons, Price0 to Price14, are labelled DAY i+1, so Price0 reads "DAY 1".
			// Each starts non-interactable with the "no button" sprite and a hidden check.
			for (int i = 0; i < 15; i++)
			{
				var price = B.Button("Price" + i, prizes);
				price.interactable = false;
				B.Image("Back", price.gameObject).sprite = dailyScript.nobuttonSprite;
				B.Text("Text", price.gameObject, "DAY " + (i + 1));
				B.Text("Text", B.Off(B.Image("Check", price.gameObject).gameObject), "✓");
			}
			B.Off(B.Obj("Effect", dailyPanel, typeof(ParticleSystem)));

			// Wheel: the button (timer, chest, stars), its info text and the wheel panel
			var wheel = B.Button("ButtonWheel", canvas);
			B.Text("Text", wheel.gameObject);
			var chest = B.Button("Chest", wheel.gameObject);
			var stars = B.Off(B.Obj("Stars", wheel.gameObject));
			// ButtonWheelScript is added after the chest and stars exist, so its star fields can
			// point at them right away.
			var wheelScript = wheel.gameObject.AddComponent<ButtonWheelScript>();
			wheelScript.star1 = B.Image("Star1", stars);
			wheelScript.star2 = B.Image("Star2", stars);
			wheelScript.star3 = B.Image("Star3", stars);
			wheelScript.starYellow = Sprite.Named("star_yellow_small");
			// The info text is created under the canvas, not under the wheel button.
			wheelScript.info = B.Obj("TextWheelInfo", canvas, typeof(Text), typeof(Animation));
			var panelWheel = B.Off(B.Obj("PanelWheel", canvas, typeof(Image)));
			wheelScript.panelWheel = panelWheel;
			var wheelDisk = B.Obj("Wheel", panelWheel, typeof(Image));
			// Eight slices, Slice0 to Slice7, each carry a Collider2D, as does the Indicator that
			// holds SpindIndexScript.
			for (int i = 0; i < 8; i++) B.Obj("Slice" + i, wheelDisk, typeof(Image), typeof(Collider2D));
			B.Obj("Indicator", panelWheel, typeof(Image), typeof(Collider2D), typeof(SpindIndexScript));
			B.Button("ButtonSpin", panelWheel, "SPIN");

			// Achievements: the button with its count, and the list ac_1..ac_20
			var panelLoading = B.Off(B.Obj("PanelLoading", canvas, typeof(Image)));
			B.Text("Text", panelLoading, "LOADING...");
			var achievButton = B.Button("ButtonAchiev", canvas, "ACHIEVEMENTS");
			var achiev = achievButton.gameObject.AddComponent<AchievScript>();
			// Aviable is an Animation on the achievements button itself.
			achiev.Aviable = achievButton.gameObject.AddComponent<Animation>();
			achiev.NumberPanel = B.Off(B.Obj("PanelNum", achievButton.gameObject, typeof(Image)));
			achiev.NumberText = B.Text("Text", achiev.NumberPanel);
			achiev.completed = Sprite.Named("achiev_completed");
			achiev.panelLoading = panelLoading;
			achiev.ScrollV = B.Obj("ScrollV", B.Obj("PanelAchiev", canvas, typeof(Image)), typeof(ScrollRect));
			// The list is filled as ac_1 to ac_20, one per title, with the prize amount and icon
			// taken from index i-1.
			for (int i = 1; i <= 20; i++)
			{
				var ac = B.Obj("ac_" + i, achiev.ScrollV, typeof(Image));
				B.Tmp("Title", ac, AchievTitles[i - 1]);
				B.Tmp("Text", B.Obj("Slider", ac, typeof(Slider)));
				var prize = B.Obj("Prize", ac);
				// Adding "" turns the int prize into the string that the text needs.
				B.Tmp("Text", prize, AchievPrizes[i - 1] + "");
				B.Image("Image", prize).sprite = Sprite.Named(AchievGold[i - 1] ? "UNM_ColorIcons_0" : "UNM_ColorIcons_2");
				// The redeem button starts hidden.
				var redeem = B.Button("UNM_Button_01_B", ac);
				B.Off(redeem.gameObject);
				B.Image("Icon", redeem.gameObject).sprite = Sprite.Named("achiev_redeem");
				// ac is declared inside the loop body, so each lambda captures its own row, and
				// RedeemAchiev receives that row's object.
				redeem.onClick.AddListener(() => achiev.RedeemAchiev(ac));
			}

			// Ladder: rows, the player's own row; stats: last matches and the ladder position
			var ladder = B.Obj("PanelLadder", canvas, typeof(Image), typeof(LadderScript)).GetComponent<LadderScript>();
			ladder.container = B.Obj("Container", ladder.gameObject);
			// Ten rows, Row0 to Row9, go into the container. RowMe is built directly under the
			// panel, outside the container.
			for (int i = 0; i < 10; i++) LadderRow("Row" + i, ladder.container);
			ladder.containerMe = LadderRow("RowMe", ladder.gameObject);
			ladder.particleLoading = B.Obj("ParticleLoading", ladder.gameObject, typeof(ParticleSystem));

			var stats = B.Obj("PanelStats", canvas, typeof(Image), typeof(PlayerStatScript)).GetComponent<PlayerStatScript>();
			stats.win = Sprite.Named("match_win");
			stats.lose = Sprite.Named("match_lose");
			stats.rank = B.Text("TextRank", stats.gameObject);
			stats.spriteElo = B.Image("SpriteElo", stats.gameObject);
			stats.particleLoading = B.Obj("ParticleLoading", stats.gameObject, typeof(ParticleSystem));
			var matches = B.Obj("Matches", stats.gameObject);
			// Five entries, Match0 to Match4, start hidden, each with a name and an elo text.
			for (int i = 0; i < 5; i++)
			{
				var m = B.Off(B.Image("Match" + i, matches).gameObject);
				B.Text("TextName", m);
				B.Text("TextElo", m);
			}

			// Settings and mail
			var settingsButton = B.Button("ButtonSettings", canvas, "SETTINGS");
			// This disabled Animation on the settings button becomes lobby.vibrateSettings.
			var vibrate = settingsButton.gameObject.AddComponent<Animation>();
			vibrate.enabled = false;
			var settings = B.Off(B.Obj("PanelSettings", canvas, typeof(Image)));
			// Both sliders start at value 1.
			B.Obj("SliderMusic", settings, typeof(Slider)).GetComponent<Slider>().value = 1;
			B.Obj("SliderSFX", settings, typeof(Slider)).GetComponent<Slider>().value = 1;
			var mailOpen = B.Button("ButtonMail", settings, "E-MAIL");
			var clear = B.Button("ButtonClear", settings, "LOG OUT");
			// The mail panel starts hidden; its input and REGISTER button sit inside its inner
			// "Panel".
			var panelMail = B.Off(B.Obj("PanelMail", canvas, typeof(Image)));
			var mailBox = B.Obj("Panel", panelMail, typeof(Image));
			var mailInput = B.Obj("InputField", mailBox, typeof(Image), typeof(InputField)).GetComponent<InputField>();
			var mailButton = B.Button("ButtonRegister", mailBox, "REGISTER");
			B.Obj("AudioSFX", canvas, typeof(AudioSource), typeof(SFXCheckerScript));

			// Panels: tutorial, promote/demote, rate, FB, new card
			var tutorial = B.Off(B.Obj("PanelTutorial", canvas, typeof(Image), typeof(TutorialScript)));
			var pages = B.Obj("Panels", tutorial);
			// Pages are added in array order, so Panel0 is the first tutorial page.
			for (int i = 0; i < TutorialPages.Length; i++) B.Text("Text", B.Obj("Panel" + i, pages, typeof(Image)), TutorialPages[i]);
			var tutorialScript = tutorial.GetComponent<TutorialScript>();
			tutorialScript.buttonPrev = B.Button("ButtonPrev", tutorial, "<");
			tutorialScript.buttonPrev.onClick.AddListener(tutorialScript.PrevTurorial);
			tutorialScript.buttonNext = B.Button("ButtonNext", tutorial, ">");
			tutorialScript.buttonNext.onClick.AddListener(tutorialScript.NextTutorial);

			var promote = B.Off(B.Obj("PanelPromote", canvas, typeof(Image), typeof(Button), typeof(PromoteDemotePanelScript)));
			// Only the Button component is disabled, so the panel gets no clicks from it while the
			// panel itself stays usable.
			promote.GetComponent<Button>().enabled = false;
			var pd = promote.GetComponent<PromoteDemotePanelScript>();
			pd.titleText = B.Text("TitleText", promote);
			pd.oldRank = B.Image("OldRank", promote).gameObject;
			B.Text("Text", pd.oldRank);
			pd.newRank = B.Image("NewRank", promote).gameObject;
			B.Text("Text", pd.newRank);
			// The particles and the prize group start hidden; the gold and percentage texts live
			// inside the prize group.
			pd.promoteParticle = B.Off(B.Obj("PromoteParticle", promote, typeof(ParticleSystem)));
			pd.demoteParticle = B.Off(B.Obj("DemoteParticle", promote, typeof(ParticleSystem)));
			pd.prizesGO = B.Off(B.Obj("Prizes", promote));
			pd.goldValue = B.Text("GoldValue", pd.prizesGO);
			pd.percValue = B.Text("PercValue", pd.prizesGO);

			var rate = B.Off(B.Obj("PanelRate", canvas, typeof(Image), typeof(RateScript)));
			B.Text("Text", rate, "DO YOU LIKE THE GAME? RATE IT!");
			var rateScript = rate.GetComponent<RateScript>();
			B.Button("ButtonOk", rate, "RATE").onClick.AddListener(rateScript.OkPressed);
			B.Button("ButtonLater", rate, "LATER").onClick.AddListener(rateScript.LaterPressed);
			var fb = B.Off(B.Obj("PanelFB", canvas, typeof(Image), typeof(FBPanelScript)));
			B.Text("Text", fb, "FOLLOW US ON FACEBOOK!");
			var fbScript = fb.GetComponent<FBPanelScript>();
			B.Button("ButtonOk", fb, "OK").onClick.AddListener(fbScript.OkPressed);
			B.Button("ButtonLater", fb, "LATER").onClick.AddListener(fbScript.LaterPressed);

			var panelNewCard = B.Off(B.Obj("PanelNewCard", canvas, typeof(Image)));
			// The card's "(Clone)" name is replaced with "Card". This one instance becomes both
			// prefabTest (its transform) and cardPrefab below.
			var card = Object.Instantiate((GameObject)Resources.Load("CardPrefab"));
			card.name = "Card";
			card.transform.SetParent(panelNewCard.transform, false);
			var particleComm = B.Off(B.Obj("ParticleComm", panelNewCard, typeof(ParticleSystem)));
			// TimerTimeoutScript is added with no fields set.
			B.Obj("TimerTimeout", canvas, typeof(TimerTimeoutScript));

			// The lobby's script, every field wired
			var lobby = B.Obj("LobbyScript", canvas, typeof(AudioSource), typeof(LobbyScript)).GetComponent<LobbyScript>();
			lobby.bar = topBar;
			lobby.playButton = play.gameObject;
			lobby.firstMatchImage = firstMatch;
			lobby.warningButton = warning;
			lobby.panelProdemoted = promote;
			lobby.panelTutorial = tutorial;
			lobby.panelRate = rate;
			lobby.panelFB = fb;
			lobby.vibrateSettings = vibrate;
			// Music plays from the AudioSource created on the LobbyScript object itself.
			lobby.music = lobby.GetComponent<AudioSource>();
			lobby.particleElo = particleElo;
			lobby.rankCupImage = rankCupImage;
			lobby.rankCup = rankCup;
			lobby.rankRangeMin = rankMin;
			lobby.rankRangeMax = rankMax;
			lobby.rankSliderPerc = rankPerc;
			lobby.rankSlider = rankSlider;
			lobby.username = username;
			lobby.prefabTest = card.transform;
			lobby.mailButton = mailButton;
			lobby.wheelButton = wheel;
			lobby.dailyButton = daily;
			lobby.mailInput = mailInput;
			lobby.panelMail = panelMail;
			lobby.panelNewCard = panelNewCard;
			lobby.cardPrefab = card;
			lobby.particleComm = particleComm;
			// screens must hold at least five roots, because index 4 is read here.
			lobby.campScene = screens[4];

			// The buttons' onClick calls
			play.onClick.AddListener(lobby.SearchForRoom);
			warning.GetComponent<Button>().onClick.AddListener(lobby.ShowWarningMessage);
			share.onClick.AddListener(lobby.ShareOnFB);
			daily.onClick.AddListener(dailyScript.ShowOnClick);
			// This walks the direct children of PanelPrizes, which are the 15 Price buttons, so
			// every day calls GetDailyPrice.
			foreach (Transform price in prizes.transform) price.GetComponent<Button>().onClick.AddListener(lobby.GetDailyPrice);
			wheel.onClick.AddListener(wheelScript.CheckClick);
			// The chest is a child button of the wheel button, and it has its own listener,
			// ShowWheel, apart from the wheel's CheckClick.
			chest.onClick.AddListener(lobby.ShowWheel);
			achievButton.onClick.AddListener(achiev.StopAnimation);
			// The lambdas capture the settings and mail panels and switch them on when tapped.
			settingsButton.onClick.AddListener(() => settings.SetActive(true));
			mailOpen.onClick.AddListener(() => panelMail.SetActive(true));
			clear.onClick.AddListener(lobby.ClearCloudValue);
			mailButton.onClick.AddListener(lobby.RegisterMail);
		}

		/// <summary>A ladder row: position, elo, name, rank and badge.</summary>
		static GameObject LadderRow(string name, GameObject parent)
		{
			// Builds a row that serves both the ten ladder rows and the player's own RowMe.
			var row = B.Obj(name, parent, typeof(Image), typeof(LadderItemScript));
			var item = row.GetComponent<LadderItemScript>();
			item.pos = B.Tmp("Pos", row);
			item.nameL = B.Tmp("Name", row);
			item.elo = B.Tmp("Elo", row);
			item.rankImage = B.Image("RankImage", row);
			// The rank text is nested inside the rank image.
			item.rank = B.Tmp("Rank", item.rankImage.gameObject);
			return row;
		}
	}
}
