// The Game scene (the board and the match): what the scene file would hold.
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Builds the whole Game scene in code. The roots Game (GameScript plus PhotonView), Main
	/// Camera, Music and Canvas have no parent, and most widgets end up in a GameScript field or
	/// wired to one of its methods.
	/// </summary>
	public static class GameScene
	{
		public static void Build()
		{
			// The (Transform)null cast selects the Transform overload of B.Obj; a bare null would
			// match both overloads and fail to compile as ambiguous.
			var game = B.Obj("Game", (Transform)null, typeof(GameScript), typeof(PhotonView));
			var gs = game.GetComponent<GameScript>();
			// The MainCamera tag is what Unity's Camera.main looks for.
			B.Obj("Main Camera", (Transform)null, typeof(Camera)).tag = "MainCamera";
			gs.music = B.Obj("Music", (Transform)null, typeof(AudioSource)).GetComponent<AudioSource>();

			var canvas = B.Obj("Canvas", (Transform)null, typeof(Canvas));
			gs.Canvas = canvas;

			// The board: slots 1..9 in order, each a drop target that plays the card dropped on it.
			var board = B.Obj("GamingBoard", canvas, typeof(DOTweenAnimation));
			// The id is the name under which DOTween can find and play this board tween.
			board.GetComponent<DOTweenAnimation>().id = "shake";
			// The slots are named "1" to "9" in reading order. (i-1)%3 gives the column and the
			// integer division (i-1)/3 gives the row, spaced 220 apart around the board's centre.
			// For example, i=1 gives (-220, 220), top-left; i=5 gives (0, 0); i=9 gives (220,
			// -220), bottom-right.
			for (int i = 1; i <= 9; i++)
				B.Obj(i.ToString(), board, typeof(Image), typeof(SlotScript), typeof(BoardScript)).transform.localPosition = new Vector3(((i - 1) % 3 - 1) * 220, (1 - (i - 1) / 3) * 220, 0);
			// Slots 1 to 9 are created before this assignment, so GameScript gets the board
			// already filled in order.
			gs.Board = board;
			foreach (var zone in new[] { "WaterSlot", "FireSlot", "WaterSlot1", "FireSlot1" })
				B.Obj(zone, canvas, typeof(Image), typeof(Animation));

			// Hands, decks, points and the score bar.
			gs.PlayerHand = B.Obj("Hand_Player", canvas, typeof(HandScript));
			// The player's hand sits 800 units below the canvas centre and the enemy's 800 above.
			gs.PlayerHand.transform.localPosition = new Vector3(0, -800, 0);
			gs.EnemyHand = B.Obj("Hand_Enemy", canvas, typeof(HandScript));
			// Only the enemy's hand is set here; the player's hand keeps HandScript's default
			// isPlayer.
			gs.EnemyHand.GetComponent<HandScript>().isPlayer = false;
			gs.EnemyHand.transform.localPosition = new Vector3(0, 800, 0);
			gs.PlayerDeck = B.Obj("PlayerDeck", canvas, typeof(Image), typeof(DeckScript));
			gs.CPUDeck = B.Obj("CPUDeck", canvas, typeof(Image), typeof(DeckScript));
			B.Text("Text", B.Obj("Point_Player", canvas, typeof(Image)), "0");
			B.Text("Text", B.Obj("Point_CPU", canvas, typeof(Image)), "0");
			// Resources.Load returns null for a missing sprite, and then the score cells below
			// would get a null sprite.
			var score = B.Obj("ScorePanel", canvas, typeof(ScoreScript)).GetComponent<ScoreScript>();
			score.blueImage = Resources.Load<Sprite>("score_blue");
			score.redImage = Resources.Load<Sprite>("score_red");
			score.whiteImage = Resources.Load<Sprite>("score_white");
			// Nine cells, Score1 to Score9, all start white, and each carries a red and a blue
			// particle child.
			for (int i = 0; i < 9; i++)
			{
				var cell = B.Image("Score" + (i + 1), score.gameObject);
				cell.sprite = score.whiteImage;
				B.Obj("ParticleRed", cell.gameObject, typeof(ParticleSystem));
				B.Obj("ParticleBlue", cell.gameObject, typeof(ParticleSystem));
			}

			// The players' names, ranks, badges and cards left; the turn timer and its hourglass.
			var me = B.Obj("PlayerInfo", canvas);
			gs.MyNameText = B.Text("Name", me);
			gs.MyRank = B.Text("Rank", me);
			gs.MyBadge = B.Image("Badge", me);
			gs.MyHandText = B.Text("Cards", me, "5");
			var enemy = B.Obj("EnemyInfo", canvas);
			gs.EnemyNameText = B.Text("Name", enemy);
			gs.EnemyRank = B.Text("Rank", enemy);
			gs.EnemyBadge = B.Image("Badge", enemy);
			gs.EnemyHandText = B.Text("Cards", enemy, "5");
			// The turn timer gets timerID 0 and the pause timer below gets 1.
			gs.timerTurn = B.Obj("Timer", canvas, typeof(Text), typeof(TimerScript)).GetComponent<TimerScript>();
			gs.timerTurn.timerID = 0;
			gs.HourglassImage = B.Obj("Hourglass", canvas, typeof(Image), typeof(Animation));
			B.Off(B.Obj("EmotePlayer", canvas, typeof(Image)));
			B.Off(B.Obj("EmoteEnemy", canvas, typeof(Image)));
			var emotes = B.Obj("Emotes", canvas);
			for (int i = 0; i < 8; i++)
			{
				// Each lambda needs its own copy of i. The for loop's variable is shared across
				// iterations, so without the copy every emote button would send 8, its final
				// value.
				int emote = i;
				B.Button("Emote" + i, emotes).onClick.AddListener(() => gs.SendEmote(emote));
			}
			B.Button("ButtonSurrender", canvas, "SURRENDER").onClick.AddListener(gs.SendSurrenderFunc);

			// In-game settings: the music, SFX and vibration switches.
			var settings = B.Off(B.Obj("SettingsPanel", canvas));
			// All three switches start at value 1.
			foreach (var s in new[] { "MusicSwitch", "SFXSwitch", "VibrationSwitch" })
				B.Obj(s, settings, typeof(Slider)).GetComponent<Slider>().value = 1;

			// The coin toss.
			var coin = B.Obj("Coin", B.Off(B.Obj("CoinPanel", canvas, typeof(Image))), typeof(CoinScript)).GetComponent<CoinScript>();
			coin.Front = B.Image("Front", coin.gameObject).gameObject;
			// Front starts visible and Back hidden.
			coin.Back = B.Off(B.Image("Back", coin.gameObject).gameObject);

			// Waiting for an opponent, the opponent's pause and the lost connection.
			var waiting = B.Off(B.Obj("WaitingPanel", canvas, typeof(Image)));
			var waitingBox = B.Obj("Panel", waiting, typeof(Image), typeof(DOTweenAnimation));
			B.Text("Text", waitingBox, "SEARCHING FOR AN OPPONENT...");
			B.Button("ButtonCancelQueue", waitingBox, "CANCEL").onClick.AddListener(gs.CancelQueue);
			var pause = B.Off(B.Obj("PausePanel", canvas, typeof(Image)));
			B.Text("Text", pause, "THE OPPONENT PAUSED THE GAME");
			gs.timerPause = B.Obj("TimerPause", pause, typeof(Text), typeof(TimerScript)).GetComponent<TimerScript>();
			// The pause timer lives inside PausePanel, so it is inactive until that panel is
			// shown.
			gs.timerPause.timerID = 1;
			gs.DisconnectionPanel = B.Off(B.Obj("DisconnectionPanel", canvas, typeof(Image)));
			B.Text("Text", gs.DisconnectionPanel, "CONNECTION LOST...");

			// The ranked game-over panel: a tap on it goes back (restartGame).
			var over = B.Off(B.Obj("GameOverPanel", canvas, typeof(Image), typeof(Button)));
			// The panel's onClick is wired to restartGame, but with interactable false a tap does
			// nothing until some script enables it.
			over.GetComponent<Button>().interactable = false;
			over.GetComponent<Button>().onClick.AddListener(gs.restartGame);
			B.Off(B.Obj("WinParticle", over, typeof(ParticleSystem)));
			B.Off(B.Obj("LoseParticle", over, typeof(ParticleSystem)));
			var center = B.Obj("CenterPanel", over, typeof(Image));
			B.Text("Text", B.Obj("Banner", center, typeof(Image)));
			var elo = B.Obj("Elo", center);
			B.Text("Label", elo, "ELO");
			// RunningTextScript goes onto the same objects as the elo and gold value texts; the
			// gold one follows on the next lines.
			B.Text("EloText", elo).gameObject.AddComponent<RunningTextScript>();
			B.Text("EloDiffText", elo);
			var gold = B.Obj("Gold", center);
			B.Text("Label", gold, "GOLD");
			B.Text("GoldText", gold).gameObject.AddComponent<RunningTextScript>();
			B.Text("Text", B.Off(B.Obj("ImageFirst", center, typeof(Image))), "FIRST WIN OF THE DAY x2");
			B.Button("ButtonBackToLobby", center, "TAP TO CONTINUE");
			gs.VideoRewordButton = B.Button("ButtonVideo", center, "+100 GOLD");
			// The reward button starts non-interactable, and its check image (below) starts
			// hidden.
			gs.VideoRewordButton.interactable = false;
			gs.VideoRewordButton.onClick.AddListener(gs.ShowRewardedAd);
			// Off returns the Check object, so GetComponent fetches the Image again for the field.
			gs.VideoRewordCheck = B.Off(B.Image("Check", gs.VideoRewordButton.gameObject).gameObject).GetComponent<Image>();

			// The campaign's game-over panel: the prize, retry and back.
			var overSP = B.Off(B.Obj("GameOverPanelSP", canvas, typeof(Image)));
			B.Off(B.Obj("WinParticle", overSP, typeof(ParticleSystem)));
			B.Off(B.Obj("LoseParticle", overSP, typeof(ParticleSystem)));
			var centerSP = B.Obj("CenterPanel", overSP, typeof(Image));
			B.Text("Text", B.Obj("Banner", centerSP, typeof(Image)));
			var prize = B.Obj("Prize", centerSP);
			var prizeCard = B.Off(B.Obj("Card", prize));
			// The prize card is an instance of the CardPrefab resource inside the Card group,
			// which starts hidden.
			Card("CardPrefab", prizeCard);
			B.Text("PrizeText", B.Off(B.Obj("Gem", prize, typeof(Image))));
			B.Text("PrizeText", B.Off(B.Obj("Gold", prize, typeof(Image))));
			B.Text("Text", B.Off(B.Obj("Lost", centerSP)), "TRY AGAIN?");
			var retry = B.Button("ButtonRetry", centerSP, "RETRY");
			// RETRY and BACK start non-interactable, so the campaign result panel ignores taps
			// until a script enables them.
			retry.interactable = false;
			retry.onClick.AddListener(gs.RetryStage);
			var back = B.Button("ButtonBackToLobby", centerSP, "BACK");
			back.interactable = false;
			back.onClick.AddListener(gs.restartGame);

			// The card that a tap on a card copies into its enlarged view, kept off screen.
			Card("CardPrefab", canvas).transform.localPosition = new Vector3(-5000, -5000, 0);
		}

		/// <summary>An instance of the card prefab placed in the scene.</summary>
		static GameObject Card(string name, GameObject parent)
		{
			// Resources.Load returns an Object, so the clone is cast to GameObject. Instantiate
			// names the copy with a "(Clone)" suffix, and the next line replaces that name.
			var card = (GameObject)Object.Instantiate(Resources.Load("CardPrefab"));
			card.name = name;
			// With worldPositionStays false, the card keeps its prefab-local position, rotation
			// and scale under the new parent.
			card.transform.SetParent(parent.transform, false);
			return card;
		}
	}
}
