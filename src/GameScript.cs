/*
 * Runs one match of a 3x3 card-capture game, either online against another player or against a
 * local AI opponent, and reports the result to the game server. Online play connects to Photon,
 * searches an SQL lobby for a room with a widening Elo window, and otherwise creates its own room.
 * If nobody joins before a short countdown ends, it drops to a bot match that acts like an online
 * opponent. After a coin toss, nextPhase drives each turn: draw, play a card, resolve captures,
 * then swap turns. Both sides share the board layout, a move counter and a room "win" flag through
 * RPCs and room properties. The result goes through a key-then-request server exchange.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using OneSignalPush.MiniJSON;
using UnityEngine.Advertisements;
using ChartboostSDK;

public class GameScript : MonoBehaviour {
	/// <summary>
	/// Set just before the first checkPosition of a played card so that only the first check skips
	/// the 0.4 s delay in checkPositionIE; later chained checks wait, which lets capture animations
	/// play one after another.
	/// </summary>
	private bool firstCardTaken  = true;
	/// <summary>
	/// Number of checkPositionIE coroutines still running; CheckPlayedCardIE waits for this to drop
	/// back to 0 before scoring and ending the turn.
	/// </summary>
	private int checkingSide=0;
	//0 - Player 1 - CPU 2 - Fake Null Player
	private int startingplayer=2;
	private int playerTurn = 2;
	/// <summary>
	/// 0 for the player who created the room (and always in single player, where the CPU is 1); 1
	/// for the player who joined. Turn checks compare playerTurn against this.
	/// </summary>
	private int whoAmI = 0;
	/// <summary>
	/// Move counter kept in step between clients; SendPlayedCardInfos only accepts a move numbered
	/// higher than the local count, which drops echoes and buffered replays.
	/// </summary>
	private int IDMove = 0;
	/// <summary>
	/// Seconds left to rejoin after a disconnect; RejoinTimeout lowers it by one per second and
	/// calls Lost when it reaches 0.
	/// </summary>
	private int TIME_REJOIN = 15;
	private const int TIME_EMOTES = 10;
	private static PhotonView ScenePhotonView;

	public int turnPhase;
	//Check if the match is started or not
	private bool matchStarted;
	private bool matchEnded;
	/// <summary>
	/// Result code read by the game-over screens: 0 victory, 1 defeat, 2 draw.
	/// </summary>
	private int iWin = 0;

	private bool enemyPaused;
	/// <summary>
	/// Stays -1 until SendIDInfo brings the opponent's ID; WaitForInfos uses "&gt; -1" to tell
	/// whether it has arrived.
	/// </summary>
	private int enemyID = -1;
	/// <summary>
	/// Elo taken off ahead of time before a bot match starts, set in UpdateEloPrev.
	/// </summary>
	private int eloRemovedPrev = 0;

	private bool isSurrendered = false;

	private bool hasRejoined = false;

	[HideInInspector]
	public int timerPauseSeconds = 50;

	private string roomName;
	
	private int myID;
	private string myName;
	private string enemyName;
	private int myOldElo;
	private int myElo;
	private int enemyElo;
	
	private int lastPlayedCardId;
	private int lastPlayedCardPosition;

	[Header("Badge Image")]
	public Image MyBadge;
	public Image EnemyBadge;

	[Header("Rank Text")]
	public Text MyRank;
	public Text EnemyRank;

	[Header("Objects")]
	public GameObject HourglassImage;
	public GameObject Canvas;
	public GameObject PlayerDeck;
	public GameObject CPUDeck;
	public GameObject Board;
	public GameObject PlayerHand;
	public GameObject EnemyHand;
	public GameObject DisconnectionPanel;
	public Image VideoRewordCheck;
	public Button VideoRewordButton;

	[Header("Text Object")]
	public Text MyNameText;
	public Text MyHandText;
	public Text EnemyNameText;
	public Text EnemyHandText;

	private DeckScript p_deck, c_deck;
	private int points_Player = 0, points_Enemy = 0;
	[Header("Variables")]
	private int eloGain,eloLose;
	private bool isPlayerStart = false;
	private bool isLostWhilePaused=false;
	/// <summary>
	/// Seconds left on the turn timer, saved whenever the timer is stopped for a pause or
	/// disconnect and handed back to StartTimer on resume.
	/// </summary>
	public int timerTurnSeconds;
	
	public bool isTimerEnded = false;
	private int pausedCounter = 0;
	
	/// <summary>
	/// Countdown in seconds while waiting for a second player; Start sets it to a random value from
	/// 4 to 8.
	/// </summary>
	private int TIME_CREATION_ROOM = 3;
	/// <summary>
	/// True once the match falls back to a bot posing as an online opponent; it changes disconnect
	/// handling, emotes, CPU move timing and how Elo is saved.
	/// </summary>
	private bool searchBot=false;

	[Header("Zone properties")]
	private int waterZone;
	private int fireZone;
	private int waterZone1;
	private int fireZone1;

	private bool isGameOver = false;
	/// <summary>
	/// True while this app is paused, plus 0.3 s after resume; a peer disconnect seen in that
	/// window is resolved at once from the room "win" flag rather than through the 10 s timeout.
	/// </summary>
	private bool imPaused = false;

	private bool canEmote = true;
	private bool canCpuEmote = true;

	/// <summary>
	/// Matchmaking attempt number; OnPhotonRandomJoinFailed uses it to choose how wide the next Elo
	/// window is.
	/// </summary>
	private int searchTentative = 0;
	private int waitForInfosTentative = 0;

	private int goldGained;

	[Header("Scripts")]
	public TimerScript timerTurn;
	public TimerScript timerPause;
	public AudioSource music;

	private bool isMultiplayer = true;

	/// <summary>
	/// Callback for network errors; it matches the error text on two substrings, shows the
	/// disconnection panel, and saves the turn time left so it can be resumed.
	/// </summary>
	public void NetworkError(string error){
		if(error.Contains("Cannot send to:") || error.Contains("SocketException")){
			Debug.Log("DISCONNECTED");
			DisconnectionPanel.SetActive(true);
			timerTurnSeconds = timerTurn.StopTimerInt();
			SetCardDraggable(false);
		}
	}

	/// <summary>
	/// Undoes the runInBackground setting made in Start, so background running lasts only as long
	/// as this component is enabled.
	/// </summary>
	void OnDisable(){
		Debug.Log("OnDisable");
		Application.runInBackground = false;
	}

	void Start(){
		// Unity's int Range excludes the upper bound, so this gives 4 to 8 seconds of waiting for
		// an opponent.
		TIME_CREATION_ROOM = UnityEngine.Random.Range(4,9);


		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		matchStarted = false; matchEnded = false; isGameOver = false;
		IDMove = 0;

		ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.GameOver);

		// Keeps the app running in the background so Photon messages and timers go on while the
		// window is not focused.
		Application.runInBackground = true;
		ScenePhotonView = GetComponent<PhotonView>();

		myID = PlayerPrefs.GetInt("Id");
		myName = PlayerPrefs.GetString("Name");
		myElo = PlayerPrefs.GetInt("Elo");

		isMultiplayer = GameModeScript.isMultiplayer;

		if(isMultiplayer){
			GameObject.Find("Canvas").transform.FindChild("WaitingPanel").gameObject.SetActive(true);
			// The version string keeps clients with a different server version apart. Connecting
			// leads to OnConnectedToMaster, then to the lobby join and the room search.
			PhotonNetwork.ConnectUsingSettings(Utils.SERVER_VERSION+String.Empty);
		}else{
			PrepareForSinglePlayer();
		}

	}

	/// <summary>
	/// Drifts the board by a random offset of up to 15 units on each axis over 3 s; the yoyo loop
	/// brings it back, and OnComplete starts a new drift, so the movement never stops.
	/// </summary>
	private void FloatingBoard(){
		int x = UnityEngine.Random.Range(-15, 16);
		int y = UnityEngine.Random.Range(-15, 16);

		// OnUpdate re-places the zone markers every frame so they follow their moving board slots.
		Board.transform.DOLocalMove(new Vector3(Board.transform.localPosition.x + x, Board.transform.localPosition.y + y, 0), 3f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo).OnComplete(FloatingBoard).OnUpdate(updateElementsPos);
	}

	/// <summary>
	/// Moves the four zone markers onto the board slots named after the zone numbers; slot children
	/// of GamingBoard are named "1" to "9".
	/// </summary>
	private void updateElementsPos(){
		GameObject.Find("WaterSlot").transform.position = GameObject.Find("GamingBoard").transform.FindChild(waterZone+String.Empty).position;
		GameObject.Find("FireSlot").transform.position = GameObject.Find("GamingBoard").transform.FindChild(fireZone+String.Empty).position;
		
		GameObject.Find("WaterSlot1").transform.position = GameObject.Find("GamingBoard").transform.FindChild(waterZone1+String.Empty).position;
		GameObject.Find("FireSlot1").transform.position = GameObject.Find("GamingBoard").transform.FindChild(fireZone1+String.Empty).position;
	}

	/// <summary>
	/// Fills the name, rank and badge UI for a match against the CPU, then starts the local toss.
	/// In a bot match the opponent's name and rank are revealed with a 3 s scramble after a 3 s
	/// delay, so it looks like an online opponent arriving.
	/// </summary>
	public void PrepareForSinglePlayer(){
		Debug.Log("----- PrepareForSinglePlayer -----");

		EnemyNameText.text = GameModeScript.cpuName.ToUpper();
		MyNameText.text = myName.ToUpper();

		MyRank.text = Utils.GetRankFromElo(myElo)+String.Empty;

		EnemyRank.text = String.Empty;

		MyBadge.sprite = Utils.GetBadgeFromRank(Utils.GetRankFromElo(myElo));
		if(searchBot){
			EnemyNameText.text = String.Empty;
			EnemyNameText.DOText(GameModeScript.cpuName, 3f, true, ScrambleMode.Uppercase, null).SetDelay(3f);

			EnemyRank.DOText(Utils.GetRankFromElo(GameModeScript.cpuElo)+String.Empty, 3f, true, ScrambleMode.Numerals, null).SetDelay(3f);

			EnemyBadge.sprite = Utils.GetBadgeFromRank(Utils.GetRankFromElo(GameModeScript.cpuElo));
			enemyElo = GameModeScript.cpuElo;
			enemyID = GameModeScript.cpuID;
			enemyName = GameModeScript.cpuName;
		}
		GameObject.Find("Canvas").transform.FindChild("CoinPanel").gameObject.SetActive(true);
		makeTossSP();
	}

	/// <summary>
	/// First search step with a ±50 Elo window; with no lobby connection it goes back to the Login
	/// scene.
	/// </summary>
	public void StartSearch(){
		if(PhotonNetwork.connected && PhotonNetwork.insideLobby){
			searchTentative = 1;
			StartCoroutine(SearchRoomWithDiff(50));
			Debug.Log("Searching room with ELO +- 50");
		}else{
			SceneManager.LoadScene("Login");
		}
	}

	/// <summary>
	/// Widens the Elo window after each failed random join. With searchTentative at 2 the window is
	/// ±100, at 3 it is ±500, and at 4 it is ±1000, but only above 2000 Elo; otherwise the player
	/// creates their own room. For example, at 1500 Elo the fourth failure goes straight to
	/// CreateRoom.
	/// </summary>
	private void OnPhotonRandomJoinFailed(){
		searchTentative++;
		if(searchTentative == 2){
			StartCoroutine(SearchRoomWithDiff(100));
		}else if(searchTentative == 3){
			StartCoroutine(SearchRoomWithDiff(500));
		}else if(searchTentative == 4 && myElo > 2000){
			StartCoroutine(SearchRoomWithDiff(1000));
		}else{
			CreateRoom();
		}
	}

	/// <summary>
	/// The 0.5 s delay spaces out retries. The filter uses strict bounds on room property C0, which
	/// CreateRoom fills with the creator's Elo: with myElo 1200 and diff 50 it reads "C0 &gt; 1150
	/// AND C0 &lt; 1250".
	/// </summary>
	private IEnumerator SearchRoomWithDiff(int diff){
		Debug.Log("Searching room with ELO +- "+diff);
		yield return new WaitForSeconds(0.5f);
		TypedLobby sqlLobby = new TypedLobby("gameLobby", LobbyType.SqlLobby);
		string sqlLobbyFilter = "C0 > " + (myElo - diff) + " AND C0 < " + (myElo + diff);
		PhotonNetwork.JoinRandomRoom(null, 2, MatchmakingMode.RandomMatching, sqlLobby, sqlLobbyFilter);
	}

	/// <summary>
	/// Closes the room first so nobody can join it while the disconnect goes through.
	/// </summary>
	public void CancelQueue(){
		if (PhotonNetwork.inRoom) {
			PhotonNetwork.room.open = false;
		}
		PhotonNetwork.Disconnect();
	}

	/// <summary>
	/// Picks four distinct board positions by shuffling 1 to 9 on random GUID keys and taking the
	/// first four. Online, the creator publishes them as a comma-separated room property that
	/// GetRoomZones on the joining client reads back in the same order.
	/// </summary>
	public void SetRoomZones(){
		int[] n = {1,2,3,4,5,6,7,8,9};
		
		var newlist = n.OrderBy(_ => Guid.NewGuid()).ToArray();
		Debug.Log("pick random: "+newlist[0] + " " + newlist[1] + " " + newlist[2] + " " + newlist[3]);
		waterZone = newlist[0];
		fireZone = newlist[1];
		waterZone1 = newlist[2];
		fireZone1 = newlist[3];

		GameObject.Find("WaterSlot").transform.position = GameObject.Find("GamingBoard").transform.FindChild(waterZone+String.Empty).position;
		GameObject.Find("FireSlot").transform.position = GameObject.Find("GamingBoard").transform.FindChild(fireZone+String.Empty).position;

		GameObject.Find("WaterSlot1").transform.position = GameObject.Find("GamingBoard").transform.FindChild(waterZone1+String.Empty).position;
		GameObject.Find("FireSlot1").transform.position = GameObject.Find("GamingBoard").transform.FindChild(fireZone1+String.Empty).position;

		FloatingBoard();

		if(isMultiplayer){
			ExitGames.Client.Photon.Hashtable setSettings = new ExitGames.Client.Photon.Hashtable();
			setSettings.Add("zones", waterZone+","+fireZone+","+waterZone1+","+fireZone1);
			// Online only; in single player there is no room to write to.
			PhotonNetwork.room.SetCustomProperties(setSettings,null,false);
		}
	}

	/// <summary>
	/// Reads the "zones" room property written by SetRoomZones; it expects exactly four
	/// comma-separated integers in the order water, fire, water1, fire1.
	/// </summary>
	public void GetRoomZones(){
		ExitGames.Client.Photon.Hashtable getSettings = PhotonNetwork.room.customProperties;
		String zones = getSettings["zones"]+string.Empty;
		string[] zonesTmp = zones.Split(',');
		
		waterZone = int.Parse(zonesTmp[0]);
		fireZone = int.Parse(zonesTmp[1]);
		waterZone1 = int.Parse(zonesTmp[2]);
		fireZone1 = int.Parse(zonesTmp[3]);

		GameObject.Find("WaterSlot").transform.position = GameObject.Find("GamingBoard").transform.FindChild(waterZone+String.Empty).position;
		GameObject.Find("FireSlot").transform.position = GameObject.Find("GamingBoard").transform.FindChild(fireZone+String.Empty).position;

		GameObject.Find("WaterSlot1").transform.position = GameObject.Find("GamingBoard").transform.FindChild(waterZone1+String.Empty).position;
		GameObject.Find("FireSlot1").transform.position = GameObject.Find("GamingBoard").transform.FindChild(fireZone1+String.Empty).position;
	}

	/// <summary>
	/// Room flag "1" shows that someone has already claimed the win; Victory checks it so Elo is
	/// only settled once, and a client that rejoins or is left alone reads it to learn that it
	/// lost.
	/// </summary>
	public void SetRoomWin(){
		ExitGames.Client.Photon.Hashtable setWin = new ExitGames.Client.Photon.Hashtable();
		setWin.Add("win", "1");
		PhotonNetwork.room.SetCustomProperties(setWin,null,false);
	}

	public String GetRoomWin(){
		ExitGames.Client.Photon.Hashtable getWin = PhotonNetwork.room.customProperties;
		return getWin["win"]+String.Empty;
	}

	/// <summary>
	/// A peer leaving before the match starts drops this client too. During a match, the normal
	/// case waits 10 s for a rejoin, while a leave that arrives while this client is paused is
	/// resolved at once from the room "win" flag.
	/// </summary>
	private void OnPhotonPlayerDisconnected(PhotonPlayer player){
		Debug.Log("OnPhotonPlayerDisconnected: "+ player);
		if(matchStarted){
			if(!matchEnded){
				if(!imPaused){
					StartCoroutine("DisconnectedTimeout");
				}else{
					Debug.Log("Disconnected while Paused");
					if(GetRoomWin() == "1"){
						Lost();
					}else{
						Victory();
					}
					Debug.Log("CUSTOM "+GetRoomWin());
				}
			}
		}else{
			PhotonNetwork.Disconnect();
		}
	}

	/// <summary>
	/// Awards the win only if the opponent has not come back within 10 s; the room's PlayerTtl
	/// keeps their slot open for a rejoin.
	/// </summary>
	private IEnumerator DisconnectedTimeout(){
		yield return new WaitForSeconds(10f);
		if(PhotonNetwork.room.playerCount == 1){
			Victory();
		}
	}

	/// <summary>
	/// Chooses what a disconnect means: in bot fallback it starts offline mode, during a live match
	/// it tries to reconnect to the same room, and otherwise it goes back to the Lobby scene.
	/// </summary>
	private void OnDisconnectedFromPhoton(){
		if(!searchBot){
			if(matchStarted){
				if(!matchEnded){
					Debug.Log("Try to reconnect to the old room");
					PhotonNetwork.Reconnect();
				}else{
					SceneManager.LoadScene("Lobby");
				}
			}else{
				SceneManager.LoadScene("Lobby");
			}
		}else{
			StartOfflineMode();
		}
	}

	/// <summary>
	/// Locks the cancel-queue button so the player cannot back out while the bot opponent is being
	/// fetched.
	/// </summary>
	private void StartOfflineMode(){
		Debug.Log("OFFLINE MODE!");
		GameObject.Find("Canvas").transform.FindChild("WaitingPanel").FindChild("Panel").FindChild("ButtonCancelQueue").GetComponent<Button>().interactable = false;
		StartCoroutine("FindEnemy");
	}

	/// <summary>
	/// Gets an opponent profile from the server. The reply is split on '/', with the fields in the
	/// order ID, name, Elo, deck; an "ERROR" body or a transport error sends the player back to
	/// Login.
	/// </summary>
	private IEnumerator FindEnemy(){
		WWW www = new WWW("https://www.cardgame.example/api/findEnemy.php?id=" + myID + "&elo=" + myElo);
		yield return www;
		
		if(www.text == "ERROR" || !String.IsNullOrEmpty(www.error)){
			SceneManager.LoadScene("Login");
			Debug.Log("FindEnemy ERROR");
		}else{
			Debug.Log("FindEnemy: "+www.text);
			String[] splitted = www.text.Split('/');
			GameModeScript.cpuID = int.Parse(splitted[0]);
			GameModeScript.cpuName = splitted[1];
			GameModeScript.cpuDeck = splitted[3];
			GameModeScript.cpuElo = int.Parse(splitted[2]);
			
			StartCoroutine("UpdateEloPrev");
		}
	}
	
	/// <summary>
	/// Before the bot match starts, it saves on the server the Elo this player would have after a
	/// loss. The loss is therefore already counted if the match is abandoned, and a victory
	/// overwrites it later in EditElo. The key endpoint answers "-1" on failure, and the update
	/// must answer exactly "OK", otherwise the player goes to Login.
	/// </summary>
	private IEnumerator UpdateEloPrev(){
		int newElo = Utils.GetEloAfterLose(GameModeScript.cpuElo, myElo);
		eloRemovedPrev = myElo - newElo;
		Debug.Log("myElo: "+myElo+" if i lose: "+newElo+" eloRemovedPrev: "+eloRemovedPrev);
		WWW www = new WWW("https://www.cardgame.example/api/crypt_key.php");
		yield return www;
		if(www.text == "-1"){
			SceneManager.LoadScene("Login");
		}else{
			string num_key = www.text;
			string call = "https://www.cardgame.example/api/updateGeneric.php?id="+PlayerPrefs.GetInt("Id")+"&elo=" + newElo +"&id_enemy="+GameModeScript.cpuID+"&id_key="+num_key+"&key="+Utils.GeneratePass(num_key);
			// Every server call here uses the same pattern: the query carries the fetched key and
			// a hash of it, and then a hash of the whole query is added as "crypt".
			www = new WWW(call+"&crypt="+Utils.GeneratePass(call));
			yield return www;
			Debug.Log("UpdateEloPrev " + www.text);
			if(www.text != "OK"){
				SceneManager.LoadScene("Login");
			}else{
				Debug.Log("start GAME with IA");
				StartCoroutine("FadeWaitingPanel");
				
				// From here on the match runs on the single-player path, while searchBot keeps its
				// online-style Elo handling.
				isMultiplayer = false;
				PrepareForSinglePlayer();
			}
		}
	}

	private void OnConnectedToMaster(){
		Debug.Log("OnConnectedToMaster");
		// Uses the same SQL lobby as the room search so that the C0 filter applies.
		PhotonNetwork.JoinLobby(new TypedLobby("gameLobby", LobbyType.SqlLobby));
	}

	/// <summary>
	/// On a first connection it starts matchmaking. After a reconnect during a live match it
	/// rejoins the saved room and starts the rejoin countdown.
	/// </summary>
	private void OnJoinedLobby() {
		Debug.Log("OnJoinedLobby: "+PhotonNetwork.lobby.Name);
		if(!matchEnded && !matchStarted){
			StartSearch();
		}
		if(!matchEnded && matchStarted){
			Debug.Log("room name: "+roomName);
			PhotonNetwork.ReJoinRoom(roomName);
			hasRejoined = false;
			StartCoroutine(RejoinTimeout());
		}
	}

	/// <summary>
	/// Checks once a second whether OnJoinedRoom has set hasRejoined. With TIME_REJOIN at 15 the
	/// player has about 14 checks before losing. After a rejoin the budget is reset to 10 for any
	/// later disconnect.
	/// </summary>
	private IEnumerator RejoinTimeout(){
		TIME_REJOIN = TIME_REJOIN - 1;
		if(!hasRejoined){
			if(TIME_REJOIN > 0){
				yield return new WaitForSeconds(1);
				StartCoroutine(RejoinTimeout());
			}else{
				DisconnectionPanel.SetActive(false);
				Lost();
			}
		}else{
			TIME_REJOIN = 10;
		}
	}

	/// <summary>
	/// Builds a room named from the player ID plus a random number from 0 to 99. C0 holds the
	/// creator's Elo and is listed for the lobby so the SQL filter can see it. A PlayerTtl of 20000
	/// ms keeps a dropped player's slot for 20 s.
	/// </summary>
	public void CreateRoom(){
		TypedLobby sqlLobby = new TypedLobby("gameLobby", LobbyType.SqlLobby);
		string roomName = myID+"-"+UnityEngine.Random.Range(0,100);
		RoomOptions roomOptions = new RoomOptions() {MaxPlayers = 2, PlayerTtl = 20000, CustomRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "C0", myElo }, {"C1", 0} }, CustomRoomPropertiesForLobby = new[]{"C0","C1"}};
		PhotonNetwork.CreateRoom(roomName, roomOptions, sqlLobby);
	}

	private void OnCreatedRoom(){
		Debug.Log("Creating Room "+PhotonNetwork.room.name+ " with ELO " + myElo);
	}

	/// <summary>
	/// The first client in the room becomes the creator, sets whoAmI to 0 and waits for an
	/// opponent. A client that finds one player already there becomes player 1, announces itself,
	/// hides the room and waits for the creator's toss. A join after the match has started is a
	/// rejoin that resumes the turn.
	/// </summary>
	private void OnJoinedRoom(){
		Debug.Log("Joined Room "+PhotonNetwork.room.name+ " with " + PhotonNetwork.room.playerCount+ " Users");
		Debug.Log("# players "+PhotonNetwork.room.playerCount);
		roomName = PhotonNetwork.room.name;
		if(!matchStarted){
			if(PhotonNetwork.room.playerCount == 1){
				whoAmI = 0;
				StartCoroutine("WaitSecondPlayer");
			}else{
				whoAmI = 1;
				ScenePhotonView.RPC("SendIDInfo",PhotonTargets.All, myID, myName, myElo);
				PhotonNetwork.room.visible = false;
				StartCoroutine("WaitForToss");
			}
		}else{
			DisconnectionPanel.SetActive(false);
			if(playerTurn == whoAmI){
				SetCardDraggable(true);
			}
			timerTurn.StartTimer(timerTurnSeconds);
			Debug.Log("Match already started, need to resume");
			hasRejoined = true;
			
			// A win flag already set while this client was away means the opponent claimed the
			// match.
			if(GetRoomWin()=="1"){
				Lost();
			}
		}
	}

	/// <summary>
	/// Polls once a second, lowering TIME_CREATION_ROOM each time. When the count reaches 0 the
	/// room is closed and the bot fallback is marked. One second later the player either
	/// disconnects, which goes on to offline mode through OnDisconnectedFromPhoton, or, if a player
	/// slipped in, runs the toss right away.
	/// </summary>
	private IEnumerator WaitSecondPlayer(){
		if(PhotonNetwork.room.playerCount != 2){
			if(TIME_CREATION_ROOM==0){
				PhotonNetwork.room.open = false;
				
				searchBot = true;
				yield return new WaitForSeconds(1f);
				
				if(PhotonNetwork.room.playerCount != 2){
					//start training instead
					PhotonNetwork.autoJoinLobby = false;
					PhotonNetwork.Disconnect();
				}else{
					Debug.Log("Player 2 has arrived, go for toss");
					SetRoomZones();
					PhotonNetwork.room.visible = false;
					ScenePhotonView.RPC("SendIDInfo",PhotonTargets.All, myID, myName, myElo);
					StartCoroutine("FadeWaitingPanel");
					GameObject.Find("Canvas").transform.FindChild("CoinPanel").gameObject.SetActive(true);
					makeToss();
				}
			}else{
				Debug.Log("Player 2 has yet not come, waiting... "+TIME_CREATION_ROOM);
				TIME_CREATION_ROOM--;
				yield return new WaitForSeconds(1f);
				StartCoroutine("WaitSecondPlayer");
			}
		}else{
			Debug.Log("Player 2 has arrived, go for toss");
			SetRoomZones();
			PhotonNetwork.room.visible = false;
			ScenePhotonView.RPC("SendIDInfo",PhotonTargets.All, myID, myName, myElo);
			//wait until we receive the enemy info
			StartCoroutine("WaitForInfos");
		}
	}

	/// <summary>
	/// Gives SendIDInfo about five seconds to arrive, checking once per second; if it never does,
	/// the Game scene is reloaded and the match setup starts over.
	/// </summary>
	private IEnumerator WaitForInfos(){
		if(waitForInfosTentative < 5){
			if(enemyID > -1){
				StartCoroutine("FadeWaitingPanel");
				GameObject.Find("Canvas").transform.FindChild("CoinPanel").gameObject.SetActive(true);
				makeToss();
			}else{
				waitForInfosTentative++;
				yield return new WaitForSeconds(1f);
				StartCoroutine("WaitForInfos");
			}
		}else{
			SceneManager.LoadScene("Game");
		}
	}

	[PunRPC]
	private void SendIDInfo(int ID, string Name, int ELO){
		if(ID != myID){
			enemyID = ID;
			Debug.Log("ENEMY ID "+enemyID);
			enemyName = Name;
			MyNameText.text = myName.ToUpper();
			Debug.Log("ENEMY NAME "+enemyName);
			enemyElo = ELO;
			Debug.Log("ENEMY ELO "+enemyElo);

			MyRank.text = Utils.GetRankFromElo(myElo)+String.Empty;
			MyBadge.sprite = Utils.GetBadgeFromRank(Utils.GetRankFromElo(myElo));

			EnemyNameText.text = String.Empty;
			EnemyNameText.DOText(enemyName.ToUpper(), 3f, true, ScrambleMode.Uppercase, null).SetDelay(3f);

			EnemyRank.DOText(Utils.GetRankFromElo(enemyElo)+String.Empty, 3f, true, ScrambleMode.Numerals, null).SetDelay(3f);

			EnemyBadge.sprite = Utils.GetBadgeFromRank(Utils.GetRankFromElo(enemyElo));
		}
	}

	//PLAYER 2 WAITS FOR THE TOSS
	private IEnumerator WaitForToss(){
		if(PhotonNetwork.room.playerCount == 2){
			if(startingplayer == 2){
				Debug.Log("Waiting for the toss");
				yield return new WaitForSeconds(1f);
				StartCoroutine("WaitForToss");
			}else{
				Debug.Log("Toss done");
				StartCoroutine("FadeWaitingPanel");
				GameObject.Find("Canvas").transform.FindChild("CoinPanel").gameObject.SetActive(true);
				GetRoomZones();
			}
		}else{
			SceneManager.LoadScene("Game");
		}
	}

	/// <summary>
	/// Replays every tween on the waiting panel's children, then hides the panel once the 3 s fade
	/// is over.
	/// </summary>
	private IEnumerator FadeWaitingPanel(){
		for(int i=0;i<GameObject.Find("Canvas").transform.FindChild("WaitingPanel").GetComponentsInChildren<DOTweenAnimation>().Length;i++){
			GameObject.Find("Canvas").transform.FindChild("WaitingPanel").GetComponentsInChildren<DOTweenAnimation>()[i].DORestart();
		}
		yield return new WaitForSeconds(3f);
		GameObject.Find("Canvas").transform.FindChild("WaitingPanel").gameObject.SetActive(false);
	}

	/// <summary>
	/// Only the room creator runs this. The random result goes to all clients, the creator
	/// included, so every client starts the game from the same TossResult.
	/// </summary>
	public void makeToss(){
		if(UnityEngine.Random.Range(0,2) == 1){
			startingplayer = 0;
		}else{
			startingplayer = 1;
		}
		playerTurn = startingplayer;
		ScenePhotonView.RPC("TossResult",PhotonTargets.All, playerTurn);
	}
	
	/// <summary>
	/// Local toss for single player and bot matches; with whoAmI at 0, a roll of 1 lets the human
	/// start.
	/// </summary>
	public void makeTossSP(){
		if(UnityEngine.Random.Range(0,2) == 1){
			startingplayer = 0;
		}else{
			startingplayer = 1;
		}
		playerTurn = startingplayer;
		matchStarted = true;
		
		if(PlayerPrefs.GetInt("Music", 1)==1){
			PlayerPrefsElite.SetInt("Music", 1);
			music.Play();
		}
		
		StartCoroutine("TossResultSP");
	}
	
	/// <summary>
	/// Single-player match setup: zones, coin animation, then both decks (the human's from
	/// preferences, the CPU's from GameModeScript.cpuDeck). Setting turnPhase to -1 makes the next
	/// nextPhase enter phase 0, the first draw.
	/// </summary>
	private IEnumerator TossResultSP(){
		yield return new WaitForSeconds(1);
		
		SetRoomZones();
		
		GameObject.Find("Canvas").transform.FindChild("CoinPanel").FindChild("Coin").GetComponent<CoinScript>().StartFlip();
		yield return new WaitForSeconds(3);
		
		if(whoAmI == startingplayer){
			GameObject.Find("Canvas").transform.FindChild("CoinPanel").FindChild("Coin").GetComponent<CoinScript>().StopFlip(true);
		}else{
			GameObject.Find("Canvas").transform.FindChild("CoinPanel").FindChild("Coin").GetComponent<CoinScript>().StopFlip(false);
		}
		yield return new WaitForSeconds(2);
		
		Debug.Log("Prepare For Match SP");
		GameObject.Find("Canvas").transform.FindChild("CoinPanel").gameObject.SetActive(false);
		
		PlayerDeck.GetComponent<DeckScript>().loadDeckFromPref("Deck0");
		p_deck = PlayerDeck.GetComponent<DeckScript>();
		CPUDeck.GetComponent<DeckScript>().loadDeckFromString(GameModeScript.cpuDeck);
		c_deck = CPUDeck.GetComponent<DeckScript>();
		
		turnPhase = -1;
		nextPhase();
	}
	
	
	[PunRPC]
	private void TossResult(int player){
		Debug.Log("TossResult");
		startingplayer = player;
		playerTurn = startingplayer;
		StartCoroutine("WaitAndStartGame");
	}
	
	private IEnumerator WaitAndStartGame(){
		Debug.Log("WaitAndStartGame");
		if(PlayerPrefs.GetInt("Music", 1)==1){
			PlayerPrefsElite.SetInt("Music", 1);
			music.Play();
		}
		
		GameObject.Find("Canvas").transform.FindChild("CoinPanel").FindChild("Coin").GetComponent<CoinScript>().StartFlip();
		yield return new WaitForSeconds(3);
		
		// The coin lands on the winning face for the client whose whoAmI matches the starting
		// player.
		if(whoAmI == startingplayer){
			GameObject.Find("Canvas").transform.FindChild("CoinPanel").FindChild("Coin").GetComponent<CoinScript>().StopFlip(true);
		}else{
			GameObject.Find("Canvas").transform.FindChild("CoinPanel").FindChild("Coin").GetComponent<CoinScript>().StopFlip(false);
		}
		yield return new WaitForSeconds(2);
		
		// The match only counts as started when both players are still present, which later
		// changes how a disconnect is handled.
		if(PhotonNetwork.room.playerCount == 2){
			matchStarted = true;
		}
		prepareForMatch();
	}

	/// <summary>
	/// Online clients load only their own deck; the opponent's cards are built from IDs as they are
	/// played.
	/// </summary>
	private void prepareForMatch(){
		Debug.Log("Prepare For Match");
		GameObject.Find("Canvas").transform.FindChild("CoinPanel").gameObject.SetActive(false);
		turnPhase = -1;
		PlayerDeck.GetComponent<DeckScript>().loadDeckFromPref("Deck0");
		p_deck = PlayerDeck.GetComponent<DeckScript>();
		nextPhase();
	}

	/// <summary>
	/// The CPU draws one card if its deck has any left, then plans its move.
	/// </summary>
	public void CPUPhase() {
		Debug.Log("---CPUPhase---");
		if(c_deck.deck.deck.Count > 0) {
			Canvas.transform.Find("Hand_Enemy").GetComponent<HandScript>().addCard(c_deck.drawCard());
		}
		StartCoroutine("CPUMakeMove");
	}

	/// <summary>
	/// Waits 2 s, then lets the AI choose a hand index and a board position. As a bot it may send
	/// an emote (1 in 12) and adds extra thinking time: in 20% of turns it waits 5 to 19 s,
	/// otherwise 2 to 8 s.
	/// </summary>
	private IEnumerator CPUMakeMove() {
		
		yield return new WaitForSeconds(2f);
		if(searchBot && UnityEngine.Random.Range(0,12) < 1){
			StartCoroutine(ShowEnemyEmote(UnityEngine.Random.Range(0,8)));
		}
		
		// move[0] is the child index in the enemy hand, and move[1] is the board position from 1
		// to 9.
		int[] move = AI2.GetAIMove(EnemyHand, GameObject.Find("GamingBoard"), new int[]{fireZone,fireZone1,waterZone,waterZone1});
		
		// When posing as an online player, take a human-like time to move
		if(searchBot){
			if(UnityEngine.Random.Range(0,10) < 2){
				yield return new WaitForSeconds(UnityEngine.Random.Range(5,20));
			}else{
				yield return new WaitForSeconds(UnityEngine.Random.Range(2,9));
			}
		}
		
		GameObject cardToPlayGO = EnemyHand.transform.GetChild(move[0]).gameObject;
		
		// Move card to "hidden" spot
		cardToPlayGO.transform.SetParent(GameObject.Find("Canvas").transform);
		cardToPlayGO.transform.position = new Vector2(-500, -500);
		
		Destroy(cardToPlayGO, 1f);
		
		timerTurn.StopTimer();
		
		SetCardDraggable(false);
		
		bool lastCard = false;
		
		IDMove++;
		Debug.Log("Move #"+IDMove);
		
		if(!matchEnded){
			// The CPU path takes the counter as it stands and has no ordering check.
			SetCPUPlayedCard(cardToPlayGO.GetComponent<CardScript>().card.id, move[1], lastCard, IDMove);
		}
	}


	/// <summary>
	/// Turn state machine. Phase 0 deals the opening hands and goes straight on to phase 1, the
	/// play phase. Once a play is resolved, phase 2 waits 2 s, passes the turn, and sets the phase
	/// to 0 so that the increment here lands on 1 again; the opening draw therefore happens only
	/// once.
	/// </summary>
	public void nextPhase(){
		turnPhase++;
		UpdatePoints();
		Debug.Log("TURN PHASE: "+turnPhase);
		switch(turnPhase){
		case 0:
			firstDrawPhase();
			break;
		case 1:
			playerPhase();
			break;
		case 2:
			StartCoroutine(Wait(2));
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Timer 0 is the turn timer. If it runs out during this player's own turn, a random hand card
	/// goes onto a random empty slot and is sent through the normal LastPlayedCard path. Timer 1 is
	/// the opponent-pause timer; if it runs out, this player wins and leaves the room.
	/// </summary>
	public void TimerEnded(int timerID){ 
		Debug.Log("Timer end");
		if( timerID == 0 && turnPhase == 1 && playerTurn == whoAmI && !matchEnded) {
			isTimerEnded = true;
			SetCardDraggable(false);
			// Play a random card from the hand onto a random empty slot
			int cardInHandToPlay = UnityEngine.Random.Range(0, PlayerHand.transform.childCount);
			GameObject cardToPlayGO = PlayerHand.transform.GetChild(cardInHandToPlay).gameObject;
			
			List<int> freeSpaces = new List<int>();
			// Check for free positions on gaming board
			for(int i = 1; i < 10; i++) {
				if(GameObject.Find("GamingBoard").transform.FindChild(i+String.Empty).childCount == 0) {
					freeSpaces.Add(i);
				}
			}
			Debug.Log("# of free spaces "+freeSpaces.Count);
			int cardPosition = freeSpaces[UnityEngine.Random.Range(0, freeSpaces.Count)];
			Debug.Log("Random position "+cardPosition);
			// Put the card on the board
			cardToPlayGO.transform.SetParent(GameObject.Find("GamingBoard").transform.FindChild(cardPosition+String.Empty).transform);
			//Highlight the slot
			GameObject.Find("GamingBoard").transform.FindChild(string.Empty+cardPosition).GetComponent<Image>().color = new Color32(0, 157, 255, 255);
			
			//Prevents player from dragging/dropping after turn ends
			cardToPlayGO.GetComponent<CardScript>().isClickable = false;
			cardToPlayGO.GetComponent<CardScript>().position = cardPosition;
			LastPlayedCard(cardToPlayGO.GetComponent<CardScript>().card, cardPosition);
		}
		
		if(timerID == 1){
			Debug.Log("Timer Pause End");
			GameObject.Find("Canvas").transform.FindChild("PausePanel").gameObject.SetActive(false);
			Victory();
			PhotonNetwork.LeaveRoom();
		}
	}

	/// <summary>
	/// Hands the turn to the other side after a 2 s pause and then starts the next play phase.
	/// </summary>
	private IEnumerator Wait(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		turnPhase = 0;
		if(playerTurn == 0) {
			playerTurn = 1;
		}
		else {
			playerTurn = 0;
		}
		
		nextPhase();
	}
	
	/// <summary>
	/// Before disabling, it ends any drag in progress, so a card held in the middle of a drag is
	/// dropped rather than left hanging.
	/// </summary>
	private void SetCardDraggable(bool enable) {
		for (int i = 0; i < Canvas.transform.Find("Hand_Player").childCount; ++i) {
			if(enable){
				Canvas.transform.Find("Hand_Player").GetChild(i).GetComponent<DragHandler>().enabled = true;
			}else{
				Canvas.transform.Find("Hand_Player").GetChild(i).GetComponent<DragHandler>().OnEndDrag(null);
				Canvas.transform.Find("Hand_Player").GetChild(i).GetComponent<DragHandler>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Starts a 60 s turn clock for whoever is to move. On this player's turn it enables dragging,
	/// tints the timer blue and draws a card if the deck has any left. Otherwise it tints the timer
	/// red and waits for the opponent.
	/// </summary>
	private void playerPhase(){
		timerTurn.StartTimer(60);
		HourglassImage.GetComponent<Animation>().Play();
		if(playerTurn == whoAmI){
			Debug.Log("---playerPhase---");
			if(PlayerPrefs.GetInt("Vibration", 1)==1){
				Handheld.Vibrate();
			}
			SetCardDraggable(true);
			isTimerEnded = false;
			GameObject.Find("Timer").GetComponentInChildren<Text>().color = new Color32(0,157,255,255);
			if(p_deck.deck.deck.Count > 0) {
				Canvas.transform.Find("Hand_Player").GetComponent<HandScript>().addCard(p_deck.drawCard());
			}
		}else{
			SetCardDraggable(false);
			GameObject.Find("Timer").GetComponentInChildren<Text>().color = new Color32(230,36,0,255);
			EnemyTurn();
		}
		
		EotEvents();
	}

	/// <summary>
	/// Runs end-of-turn abilities and removes one life from every card on the board at each turn
	/// start. It then stops the glow on any zone marker whose slot is now empty; slot index is
	/// position minus 1.
	/// </summary>
	public void EotEvents() {
		for(int i = 0; i < Board.transform.childCount; i++) {
			if (Board.transform.GetChild(i).childCount > 0) {
				Board.transform.GetChild(i).GetChild(0).GetComponent<CardScript>().EotAbilities();
				Board.transform.GetChild(i).GetChild(0).GetComponent<CardScript>().RemoveOneLife();
			}
		}
		
		if(Board.transform.GetChild(waterZone-1).childCount == 0){
			GameObject.Find("Canvas").transform.FindChild("WaterSlot").GetComponent<Animation>().Stop();
			GameObject.Find("Canvas").transform.FindChild("WaterSlot").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
		}
		
		if(Board.transform.GetChild(fireZone-1).childCount == 0){
			GameObject.Find("Canvas").transform.FindChild("FireSlot").GetComponent<Animation>().Stop();
			GameObject.Find("Canvas").transform.FindChild("FireSlot").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
		}
		
		if(Board.transform.GetChild(waterZone1-1).childCount == 0){
			GameObject.Find("Canvas").transform.FindChild("WaterSlot1").GetComponent<Animation>().Stop();
			GameObject.Find("Canvas").transform.FindChild("WaterSlot1").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
		}
		
		if(Board.transform.GetChild(fireZone1-1).childCount == 0){
			GameObject.Find("Canvas").transform.FindChild("FireSlot1").GetComponent<Animation>().Stop();
			GameObject.Find("Canvas").transform.FindChild("FireSlot1").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
		}
	}

	private void EnemyTurn(){
		if(isMultiplayer){
			Debug.Log("Waiting for the enemy card...");
		}else{
			Debug.Log("Waiting for the CPU move...");
			CPUPhase();
		}
	}

	/// <summary>
	/// Places a CPU card the way SendPlayedCardInfos places a remote one, but without the
	/// move-number check. An ID of -1 means no card was played. A card is only placed if the target
	/// slot is still empty.
	/// </summary>
	private void SetCPUPlayedCard(int IdCard, int position, bool lastCard, int move){
		Debug.Log("IDMove:"+IDMove+" RPCMove:"+move);
		IDMove = move;
		
		lastPlayedCardId = IdCard;
		lastPlayedCardPosition = position;

		if(lastCard){
			isGameOver = true;
		}
		Debug.Log("CPU played "+lastPlayedCardId+" on position #"+lastPlayedCardPosition);
		// The enemy hand counter is kept only as UI text and is parsed back to an int to lower it.
		EnemyHandText.text = (int.Parse(EnemyHandText.text)-1)+string.Empty;
		
		if (GameObject.Find("Canvas").transform.FindChild("GamingBoard").FindChild(lastPlayedCardPosition+String.Empty).transform.childCount == 0){
			if(lastPlayedCardId != -1) {
				GameObject baseCard = CreateEnemyCardFromId(lastPlayedCardId);
				baseCard.GetComponent<CardScript>().isClickable = false;
				baseCard.GetComponent<CardScript>().position = lastPlayedCardPosition;
				Transform cSpot = GameObject.Find("Canvas").transform.FindChild("GamingBoard").FindChild(lastPlayedCardPosition+String.Empty).transform;
				baseCard.transform.SetParent(cSpot);
				baseCard.GetComponent<CardScript>().changeColor();
				baseCard.transform.position = cSpot.position;
				baseCard.transform.localScale = new Vector3(1f, 1f, 1f);
				
				baseCard.GetComponent<DragHandler>().enabled = false;
				
				CheckPlayedCard(baseCard.GetComponent<CardScript>().card, baseCard.GetComponent<CardScript>().position);
			}else {
				CheckPlayedCard(null, -1);
			}
		}
	}

	[PunRPC]
	private void SendPlayedCardInfos(int IdCard, int position, bool lastCard,int player, int move){
		Debug.Log("IDMove:"+IDMove+" RPCMove:"+move);
		if(move > IDMove){
			IDMove = move;
			if(player != whoAmI){
				lastPlayedCardId = IdCard;
				lastPlayedCardPosition = position;

				if(lastCard){
					isGameOver = true;
				}
				Debug.Log("Enemy played "+lastPlayedCardId+" on position #"+lastPlayedCardPosition);
				EnemyHandText.text = (int.Parse(EnemyHandText.text)-1)+string.Empty;

				if (GameObject.Find("Canvas").transform.FindChild("GamingBoard").FindChild(lastPlayedCardPosition+String.Empty).transform.childCount == 0){
					if(lastPlayedCardId != -1) {
						GameObject baseCard = CreateEnemyCardFromId(lastPlayedCardId);
						baseCard.GetComponent<CardScript>().isClickable = false;
						baseCard.GetComponent<CardScript>().position = lastPlayedCardPosition;
						Transform cSpot = GameObject.Find("Canvas").transform.FindChild("GamingBoard").FindChild(lastPlayedCardPosition+String.Empty).transform;
						baseCard.transform.SetParent(cSpot);
						baseCard.GetComponent<CardScript>().changeColor();
						baseCard.transform.position = cSpot.position;
						baseCard.transform.localScale = new Vector3(1f, 1f, 1f);
						
						baseCard.GetComponent<DragHandler>().enabled = false;
						
						CheckPlayedCard(baseCard.GetComponent<CardScript>().card, baseCard.GetComponent<CardScript>().position);
					}else {
						CheckPlayedCard(null, -1);
					}
				}
			}
		}
	}

	/// <summary>
	/// Creates a board card on the enemy side from the card data read from XML, so a remote play
	/// needs nothing but the card ID.
	/// </summary>
	private GameObject CreateEnemyCardFromId(int id){
		GameObject baseCard = (GameObject)Instantiate(Resources.Load("CardPrefab"), new Vector3(0f, 0f, 0f), Quaternion.identity);
		Card card = XmlReaderScript.getCardFromID(id+String.Empty);
		baseCard.GetComponent<CardScript>().setCardEnemy(card);
		baseCard.GetComponent<CardScript>().isPlayer = false;
		return baseCard;
	}

	/// <summary>
	/// Each side starts with two cards; online, the opponent deals their own hand on their own
	/// client.
	/// </summary>
	private void firstDrawPhase(){
		Debug.Log("---firstDrawPhase---");
		Canvas.transform.Find("Hand_Player").GetComponent<HandScript>().addCard(p_deck.drawCard());
		Canvas.transform.Find("Hand_Player").GetComponent<HandScript>().addCard(p_deck.drawCard());
		if(!isMultiplayer){
			Canvas.transform.Find("Hand_Enemy").GetComponent<HandScript>().addCard(c_deck.drawCard());
			Canvas.transform.Find("Hand_Enemy").GetComponent<HandScript>().addCard(c_deck.drawCard());
		}
		Debug.Log("---firstDrawPhase END---");
		nextPhase();
	}

	/// <summary>
	/// Ends this player's turn: it stops the timer, locks the hand and updates the hand count. The
	/// game is over when the player who did not start plays their last card, since they move last.
	/// It then resolves the play locally and sends it with the next move number. A position of -1
	/// goes out as card -1.
	/// </summary>
	public void LastPlayedCard(Card card, int position){
		timerTurn.StopTimer();
		SetCardDraggable(false);

		bool lastCard = false;
		MyHandText.text = (int.Parse(MyHandText.text)-1)+string.Empty;

		Debug.Log("Card in hand "+PlayerHand.transform.childCount);
		if(whoAmI != startingplayer && PlayerHand.transform.childCount == 0){
			Debug.Log("Last Card Played");
			lastCard = true;
			isGameOver = true;
		}

		CheckPlayedCard(card, position);

		IDMove++;
		Debug.Log("Move #"+IDMove);
		if(isMultiplayer) {
			if(position > -1){
				ScenePhotonView.RPC("SendPlayedCardInfos",PhotonTargets.AllBuffered, card.id, position, lastCard,whoAmI,IDMove);
			}else{
				ScenePhotonView.RPC("SendPlayedCardInfos",PhotonTargets.AllBuffered, -1, -1, lastCard,whoAmI,IDMove);
			}
		}
	}

	/// <summary>
	/// Plays the effects in stages: an Epic card shakes the board and waits 2 s. A fire or water
	/// card placed on a matching zone shows its particle and waits 1.5 s. Armor and pierce effects
	/// follow. A card with no special effect gets the default play particle.
	/// </summary>
	private IEnumerator FireParticleOnPlayed(Card played, int position){
		bool effectFired = false;
		//EPIC
		if(played.rarity == Rarity.Epic){
			effectFired = true;
			GameObject.Find("GamingBoard").GetComponent<DOTweenAnimation>().DORestartById("shake");
			GameObject.Find("GamingBoard").transform.GetChild(position-1).GetComponentInChildren<CardScript>().EpicParticle();
		}
		if (effectFired){
			yield return new WaitForSeconds(2f);
			effectFired = false;
		}
		
		//FIRE ATTR
		if(played.GetSkillValue("FIRE") > 0){
			if (position == fireZone || position == fireZone1){
				effectFired = true;
				GameObject.Find("GamingBoard").transform.GetChild(position-1).GetComponentInChildren<CardScript>().FireParticle();
			}
		}
		
		//WATER ATTR
		if(played.GetSkillValue("WATER") > 0){
			if (position == waterZone || position == waterZone1){
				effectFired = true;
				GameObject.Find("GamingBoard").transform.GetChild(position-1).GetComponentInChildren<CardScript>().WaterParticle();
			}
		}
		
		if (effectFired){
			yield return new WaitForSeconds(1.5f);
		}
		
		//ARMOR
		if(played.GetSkillValue("ARMOR") > 0){
			effectFired = true;
			GameObject.Find("GamingBoard").transform.GetChild(position-1).GetComponentInChildren<CardScript>().ArmorParticle();
		}
		
		//PIERCE
		if(played.GetSkillValue("PIERCE") > 0){
			effectFired = true;
			GameObject.Find("GamingBoard").transform.GetChild(position-1).GetComponentInChildren<CardScript>().PierceParticle();
		}
		
		if(!effectFired){
			GameObject.Find("GamingBoard").transform.GetChild(position-1).GetComponentInChildren<CardScript>().PlayParticle();
		}
	}

	/// <summary>
	/// Starts the play resolution as a coroutine so capture animations and waits can span several
	/// frames.
	/// </summary>
	public void CheckPlayedCard(Card played, int position){
		StartCoroutine(CheckPlayedCardIE(played, position));
	}

	/// <summary>
	/// Resolves a play in order: effects, zone abilities, then the capture chain from the placed
	/// card. It waits until every capture check is done, then recounts points and checks for a full
	/// board or empty hands to decide between game over and the next phase.
	/// </summary>
	private IEnumerator CheckPlayedCardIE(Card played, int position) {

		StartCoroutine(FireParticleOnPlayed(played,position));
		
		Debug.Log("--- START CHECK CARD ---");

		if(position == waterZone || position == waterZone1) {
			if(position == waterZone){
				GameObject.Find("Canvas").transform.FindChild("WaterSlot").GetComponent<Animation>().Play();
			}else{
				GameObject.Find("Canvas").transform.FindChild("WaterSlot1").GetComponent<Animation>().Play();
			}

			// The zone ability acts on the card just placed, which is the first child of that
			// slot.
			Board.transform.GetChild(position-1).GetChild(0).GetComponent<CardScript>().WaterAbility();
		}
		
		if(position == fireZone || position == fireZone1) {
			if(position == fireZone){
				GameObject.Find("Canvas").transform.FindChild("FireSlot").GetComponent<Animation>().Play();
			}else{
				GameObject.Find("Canvas").transform.FindChild("FireSlot1").GetComponent<Animation>().Play();
			}
			Board.transform.GetChild(position-1).GetChild(0).GetComponent<CardScript>().FireAbility();
		}

		// Drop Ability
		if(position > -1) {
			Debug.Log("Check card: "+played.name+" placed on position: "+position);
			firstCardTaken = true;
			checkingSide = 0;
			checkPosition(position);
		}

		// The short wait lets the first checkPositionIE raise checkingSide before the loop tests
		// it.
		yield return new WaitForSeconds(0.1f);
		while(checkingSide > 0) {
			yield return new WaitForSeconds(0.4f);
			Debug.Log("CheckingSide: "+checkingSide);
		}

		Debug.Log("--- END CHECK CARD ---");
		UpdatePoints();
		CheckFullBoard();

		// In single player the game also ends when both hands are empty, even with free slots
		// left.
		if(!isMultiplayer && EnemyHand.transform.childCount == 0 && PlayerHand.transform.childCount == 0){
			Debug.Log("Is Game Over");
			isGameOver = true;
		}

		if(isGameOver) {
			timerTurn.StopTimer();
			Debug.Log("GAME OVER");
			StartCoroutine("GameOverCoroutine");
		}else{
			nextPhase();
		}
	}

	/// <summary>
	/// The one-second wait lets UpdatePointsRoutine, which runs after 0.1 s, settle the counts
	/// before the result is chosen. More board cards means a win, and equal counts mean a draw.
	/// </summary>
	private IEnumerator GameOverCoroutine(){
		yield return new WaitForSeconds(1);
		if(points_Player != points_Enemy){
			if(points_Player > points_Enemy){
				Victory();
			}else{
				Lost();
			}
		}else{
			Draw();
		}
	}

	/// <summary>
	/// Online, the room "win" flag lets only the first Victory call settle the match. It sets the
	/// flag, computes both new Elo values (the winner's Elo always comes first in the Utils calls)
	/// and saves them through EditElo. A bot win does the same without the flag. A pure
	/// single-player win only shows the stage result.
	/// </summary>
	public void Victory(){
		Debug.Log("VICTORY");
		if(isMultiplayer){
			if(GetRoomWin() != "1"){
				SetRoomWin();
				timerPause.StopTimer();
				matchEnded = true;
				timerTurn.StopTimer();
				myOldElo = myElo;
				myElo = Utils.GetEloAfterVictory(myElo,enemyElo);
				int tmp = enemyElo;
				enemyElo = Utils.GetEloAfterLose(myOldElo,enemyElo);
				Debug.Log("VICTORY - MY:"+myOldElo+"-"+myElo+" ENEMY:"+tmp+"-"+enemyElo);
				Debug.Log("Call to the server myID " + myID + " mynewelo " + myElo + " enemyID " + enemyID + " enemynewelo " + enemyElo);
				StartCoroutine("EditElo");
				
				//CheckRankUp
				if(Utils.checkEloRankChanged(myOldElo, myElo)){
					// Marks a rank change so it can be shown later; a win stores 1 and Lost stores
					// -1.
					PlayerPrefsElite.SetInt("Prodemote", 1);
				}
			}
		}else{
			if(!searchBot){
				StartCoroutine("ShowGameOverScreenSP");
			}else{
				Debug.Log("Victory OFFLINE");
				timerPause.StopTimer();
				matchEnded = true;
				timerTurn.StopTimer();
				myOldElo = myElo;
				myElo = Utils.GetEloAfterVictory(myElo,enemyElo);
				int tmp = enemyElo;
				enemyElo = Utils.GetEloAfterLose(myOldElo,enemyElo);
				Debug.Log("VICTORY OFF - MY:"+myOldElo+"-"+myElo+" ENEMY:"+tmp+"-"+enemyElo);
				
				if(Utils.checkEloRankChanged(myOldElo, myElo)){
					PlayerPrefsElite.SetInt("Prodemote", 1);
				}
				
				StartCoroutine("EditElo");
			}
		}
		// Set at the end; the game-over screens read it later in coroutines that start after a
		// wait or a server call.
		iWin = 0;
	}
	
	/// <summary>
	/// Stage result screen for single player. A win grants the stage prize by type ("c" card, "g"
	/// gems, anything else gold) and then saves it to the server. A defeat or draw only enables the
	/// retry and lobby buttons.
	/// </summary>
	private IEnumerator ShowGameOverScreenSP(){
		yield return new WaitForSeconds(2);
		
		GameObject.Find("Canvas").transform.FindChild("GameOverPanelSP").gameObject.SetActive(true);
		
		music.Stop();
		
		//VICTORIES
		if(iWin == 0){
			GameObject.Find("GameOverPanelSP").transform.FindChild("WinParticle").gameObject.SetActive(true);
			GameObject.Find("GameOverPanelSP").transform.FindChild("CenterPanel").FindChild("Banner").FindChild("Text").GetComponent<Text>().text = ScriptLocalization.Get("VICTORY");
			
			//the prizes
			if(GameModeScript.stagePrizeT.ToLower() == "c"){
				GameObject.Find("GameOverPanelSP").transform.FindChild("CenterPanel").FindChild("Prize").FindChild("Card").gameObject.SetActive(true);
				GameObject.Find("GameOverPanelSP").transform.FindChild("CenterPanel").FindChild("Prize").FindChild("Card").GetComponentInChildren<CardScript>().setCard(XmlReaderScript.getCardFromID(GameModeScript.stagePrizeV+String.Empty));
				Utils.ModifyCollection(GameModeScript.stagePrizeV, 1);
			}else if(GameModeScript.stagePrizeT.ToLower() == "g"){
				GameObject.Find("GameOverPanelSP").transform.FindChild("CenterPanel").FindChild("Prize").FindChild("Gem").gameObject.SetActive(true);
				GameObject.Find("GameOverPanelSP").transform.FindChild("CenterPanel").FindChild("Prize").FindChild("Gem").FindChild("PrizeText").GetComponent<Text>().text = GameModeScript.stagePrizeV + String.Empty;
				PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem")+GameModeScript.stagePrizeV);
			}else{ //gold
				GameObject.Find("GameOverPanelSP").transform.FindChild("CenterPanel").FindChild("Prize").FindChild("Gold").gameObject.SetActive(true);
				GameObject.Find("GameOverPanelSP").transform.FindChild("CenterPanel").FindChild("Prize").FindChild("Gold").FindChild("PrizeText").GetComponent<Text>().text = GameModeScript.stagePrizeV + String.Empty;
				PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold")+GameModeScript.stagePrizeV);
			}
			
			StartCoroutine("SaveSPCoroutine");

		}else if(iWin == 1){
			GameObject.Find("GameOverPanelSP").transform.FindChild("LoseParticle").gameObject.SetActive(true);
			GameObject.Find("GameOverPanelSP").transform.FindChild("CenterPanel").FindChild("Banner").FindChild("Text").GetComponent<Text>().text = ScriptLocalization.Get ("DEFEAT");
			GameObject.Find("GameOverPanelSP").transform.FindChild("CenterPanel").FindChild("Lost").gameObject.SetActive(true);
			GameObject.Find("GameOverPanelSP").transform.FindChild("CenterPanel").FindChild("ButtonRetry").GetComponent<Button>().interactable = true;
			GameObject.Find("GameOverPanelSP").transform.FindChild("CenterPanel").FindChild("ButtonBackToLobby").GetComponent<Button>().interactable = true;
		}else{ //Draw
			GameObject.Find("GameOverPanelSP").transform.FindChild("CenterPanel").FindChild("Banner").FindChild("Text").GetComponent<Text>().text = ScriptLocalization.Get ("DRAW");
			GameObject.Find("GameOverPanelSP").transform.FindChild("CenterPanel").FindChild("Lost").gameObject.SetActive(true);
			
			yield return new WaitForSeconds(1);
			GameObject.Find("GameOverPanelSP").transform.FindChild("CenterPanel").FindChild("ButtonRetry").GetComponent<Button>().interactable = true;
			GameObject.Find("GameOverPanelSP").transform.FindChild("CenterPanel").FindChild("ButtonBackToLobby").GetComponent<Button>().interactable = true;
		}

		yield return new WaitForSeconds(1);
	}
	
	/// <summary>
	/// Online and bot result screen. It animates the Elo from the old value to the new one and
	/// shows the difference and the gold earned. On a first match it runs the gold counter again
	/// from goldGained up to twice that amount and clears the FirstMatch flag. A reward video is
	/// offered only when the player did not surrender and an ad is ready.
	/// </summary>
	private IEnumerator ShowGameOverScreen(){
		yield return new WaitForSeconds(2);
		
		GameObject.Find("Canvas").transform.FindChild("GameOverPanel").gameObject.SetActive(true);
		
		Debug.Log("myOldElo: "+myOldElo+" myElo:"+myElo);
		GameObject.Find("GameOverPanel").transform.FindChild("CenterPanel").FindChild("Elo").FindChild("EloText").GetComponent<RunningTextScript>().StartRun(myOldElo,myElo,1,1);
		
		music.Stop();

		if(iWin == 0){
			int vic = PlayerPrefsElite.GetInt("TotalWins");
			// The stored win count is checked at one below each milestone named in the pop-up
			// text, so 9 matches the 10-wins badge.
			if(vic == 0){
				Utils.ShowPopDown(ScriptLocalization.Get("Rookie"), ScriptLocalization.Get("Win your first battle"));
			}else if(vic == 9){
				Utils.ShowPopDown(ScriptLocalization.Get("Beginner"), ScriptLocalization.Get("Win 10 battles"));
			}else if(vic == 99){
				Utils.ShowPopDown(ScriptLocalization.Get("Expert"), ScriptLocalization.Get("Win 100 battles"));
			}else if(vic == 999){
				Utils.ShowPopDown(ScriptLocalization.Get("Legend"), ScriptLocalization.Get("Win 1000 battles"));
			}
			GameObject.Find("GameOverPanel").transform.FindChild("WinParticle").gameObject.SetActive(true);
			GameObject.Find("GameOverPanel").transform.FindChild("CenterPanel").FindChild("Banner").FindChild("Text").GetComponent<Text>().text = ScriptLocalization.Get ("VICTORY");
			GameObject.Find("GameOverPanel").transform.FindChild("CenterPanel").FindChild("Elo").FindChild("EloDiffText").GetComponent<Text>().text = "+" + (myElo - myOldElo);
			GameObject.Find("GameOverPanel").transform.FindChild("CenterPanel").FindChild("Gold").FindChild("GoldText").GetComponent<RunningTextScript>().StartRun(0,goldGained,1,2);
			if (PlayerPrefs.GetInt("FirstMatch") == 1) {
				PlayerPrefs.SetInt("FirstMatch", 0);
				// EditElo has already read FirstMatch as 1 and paid out double gold by this point,
				// so clearing it here does not change that payout.
				yield return new WaitForSeconds(4);
				GameObject.Find("GameOverPanel").transform.FindChild("CenterPanel").FindChild("ImageFirst").gameObject.SetActive(true);
				GameObject.Find("GameOverPanel").transform.FindChild("CenterPanel").FindChild("Gold").FindChild("GoldText").GetComponent<RunningTextScript>().StartRun(goldGained,goldGained+goldGained,1,2);
			}
		}else if(iWin == 1){
			GameObject.Find("GameOverPanel").transform.FindChild("LoseParticle").gameObject.SetActive(true);
			GameObject.Find("GameOverPanel").transform.FindChild("CenterPanel").FindChild("Banner").FindChild("Text").GetComponent<Text>().text = ScriptLocalization.Get ("DEFEAT");
			Debug.Log("myOldElo: "+myOldElo+" myElo:"+myElo);
			if(myOldElo - myElo == 0){
				GameObject.Find("GameOverPanel").transform.FindChild("CenterPanel").FindChild("Elo").FindChild("EloDiffText").GetComponent<Text>().text = 0+String.Empty;
			}else{
				GameObject.Find("GameOverPanel").transform.FindChild("CenterPanel").FindChild("Elo").FindChild("EloDiffText").GetComponent<Text>().text = "-" + (myOldElo - myElo);
			}
			GameObject.Find("GameOverPanel").transform.FindChild("CenterPanel").FindChild("Gold").FindChild("GoldText").GetComponent<Text>().text = "0";
		}else{ //Draw
			GameObject.Find("GameOverPanel").transform.FindChild("CenterPanel").FindChild("Elo").FindChild("EloDiffText").GetComponent<Text>().text = "0";
			GameObject.Find("GameOverPanel").transform.FindChild("CenterPanel").FindChild("Banner").FindChild("Text").GetComponent<Text>().text = ScriptLocalization.Get ("DRAW");
			GameObject.Find("GameOverPanel").transform.FindChild("CenterPanel").FindChild("Gold").FindChild("GoldText").GetComponent<Text>().text = "0";
		}
		
		yield return new WaitForSeconds(1);
		
		GameObject.Find("GameOverPanel").GetComponent<Button>().interactable = true;

		if(!isSurrendered){
			if(Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.GameOver) || Advertisement.IsReady("rewardedVideo")){
				VideoRewordButton.interactable = true;
			}
		}

		Debug.Log("REWARD ADS (UNITY: "+Advertisement.IsReady("rewardedVideo")+" / CHARTBOOST: "+Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.GameOver)+")");
	}

	/// <summary>
	/// Saves the stage prize to the server: collection, gold and gems together. On "OK" it goes on
	/// to record the stage progress, and any other reply sends the player to Login.
	/// </summary>
	private IEnumerator SaveSPCoroutine(){
		WWW www = new WWW("https://www.cardgame.example/api/crypt_key.php");
		yield return www;
		if(www.text == "-1"){
			SceneManager.LoadScene("Login");
		}else{
			string num_key = www.text;
			string req = "https://www.cardgame.example/api/updateGeneric.php?id="+PlayerPrefs.GetInt("Id")+"&collection="+
				PlayerPrefs.GetString("Collection")+"&gold="+PlayerPrefs.GetInt("Gold")+"&gem="+PlayerPrefs.GetInt("Gem")+
					"&id_key="+num_key+"&key="+Utils.GeneratePass(num_key);
			www = new WWW(req+"&crypt="+Utils.GeneratePass(req));
			yield return www;
			Debug.Log("SaveSPCoroutine "+www.text);
			if(www.text != "OK"){
				SceneManager.LoadScene("Login");
			}else{
				StartCoroutine("SaveWorld");
			}
		}
	}
	
	/// <summary>
	/// Records the world and stage reached, and only on "OK" enables the back-to-lobby button, so
	/// the player cannot leave before the progress is saved.
	/// </summary>
	private IEnumerator SaveWorld(){
		WWW www = new WWW("https://www.cardgame.example/api/crypt_key.php");
		yield return www;
		if(www.text == "-1"){
			SceneManager.LoadScene("Login");
		}else{
			string num_key = www.text;
			
			string call = "https://www.cardgame.example/api/updateWorld.php?id="+PlayerPrefs.GetInt("Id")+"&world="+
				GameModeScript.worldNum+"&stage="+GameModeScript.stageNum+"&id_key="+num_key+"&key="+Utils.GeneratePass(num_key);
			www = new WWW(call+"&crypt="+Utils.GeneratePass(call));
			
			yield return www;
			Debug.Log("SaveWorlds " + www.text);
			if(www.text != "OK"){
				SceneManager.LoadScene("Login");
			}else{
				GameObject.Find("GameOverPanelSP").transform.FindChild("CenterPanel").FindChild("ButtonBackToLobby").GetComponent<Button>().interactable = true;
			}
		}
	}

	/// <summary>
	/// Sends the match result as winner and loser IDs with their new Elo values, plus gold and
	/// whether the wheel is available. Gold is 50 plus 5 per rank; rank 4, for example, gives 70. A
	/// first match doubles it to 140 and schedules a push notification. For a bot match the CPU's
	/// identity is used as the loser, with the offline marker.
	/// </summary>
	private IEnumerator EditElo(){
		WWW www = new WWW("https://www.cardgame.example/api/crypt_key.php");
		yield return www;
		if(www.text == "-1"){
			SceneManager.LoadScene("Login");
		}else{
			int wheelV = 0;
			if(PlayerPrefsElite.GetInt("IsWheelAviable") == 1){
				wheelV = 1;
			}

			//if is offline, update player's database and enemy as well
			string offlineParam = String.Empty; 
			if(searchBot){
				enemyID = GameModeScript.cpuID;
				enemyElo = GameModeScript.cpuElo;
				offlineParam = "&offline=1";
			}

			//GOLD
			goldGained = 50 + 5*Utils.GetRankFromElo(myElo);
			Debug.Log("Gold gained - "+goldGained);

			// Call the server
			string num_key = www.text;

			// FirstMatch is still 1 here on a first match, because ShowGameOverScreen clears it
			// only after this call.
			if(PlayerPrefs.GetInt("FirstMatch") == 0){
				string call = "https://www.cardgame.example/api/updateElo.php?idw="+myID+"&elow="+myElo+"&idl="+enemyID+"&elol="+enemyElo+"&goldw="+goldGained+"&wheelwins="+wheelV+"&id_key="+num_key+"&key="+Utils.GeneratePass(num_key)+offlineParam;
				www = new WWW(call+"&crypt="+Utils.GeneratePass(call));
				
				PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold")+goldGained);
			}else{
				string call = "https://www.cardgame.example/api/updateElo.php?idw="+myID+"&elow="+myElo+"&idl="+enemyID+"&elol="+enemyElo+"&goldw="+(goldGained+goldGained)+"&firstw=1&wheelwins="+wheelV+"&id_key="+num_key+"&key="+Utils.GeneratePass(num_key)+offlineParam;
				www = new WWW(call+"&crypt="+Utils.GeneratePass(call));
				
				//push notification - win again
				OneSignal.IdsAvailable(SendDelayedPush);
				
				PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold")+(goldGained+goldGained));
			}
			yield return www;
			
			PlayerPrefs.Save();
			StartCoroutine("ShowGameOverScreen");
			
			Debug.Log("EditElo " + www.text);
		}
	}


	/// <summary>
	/// Draw version of the Elo call, used only in bot matches. It sends no new Elo for the opponent
	/// and no gold, and then shows the result screen.
	/// </summary>
	private IEnumerator EditEloDraw(){
		WWW www = new WWW("https://www.cardgame.example/api/crypt_key.php");
		yield return www;
		if(www.text == "-1"){
			SceneManager.LoadScene("Login");
		}else{
			int wheelV = 0;

			//if is offline, update player's database and enemy as well
			string offlineParam = String.Empty; 
			if(searchBot){
				enemyID = GameModeScript.cpuID;
				enemyElo = GameModeScript.cpuElo;
				offlineParam = "&offline=1";
			}

			//GOLD
			goldGained = 0;
			Debug.Log("Gold gained - "+goldGained);
			
			// Call the server
			string num_key = www.text;

			string call = "https://www.cardgame.example/api/updateElo.php?idw="+myID+"&elow="+myElo+"&draw=1&id_key="+num_key+"&key="+Utils.GeneratePass(num_key)+offlineParam;
			www = new WWW(call+"&crypt="+Utils.GeneratePass(call));

			yield return www;
			
			StartCoroutine("ShowGameOverScreen");
			
			Debug.Log("EditElo " + www.text);
		}
	}

	/// <summary>
	/// Schedules a localized push to this device, 1443 minutes from now and formatted in RFC 1123
	/// UTC, through OneSignal using the player ID it was given.
	/// </summary>
	private void SendDelayedPush(string userID, string pushToken){
		MonoBehaviour.print("UserID:" + userID);
		MonoBehaviour.print("pushToken:" + pushToken);
		
		var notification = new Dictionary<string, object>();
		notification["contents"] = new Dictionary<string, string>() { { "en", ScriptLocalization.Get("First win of the day aviable!") } };
		notification["include_player_ids"] = new List<string>() { userID };
		notification["send_after"] = System.DateTime.Now.AddMinutes(1443).ToUniversalTime().ToString("R");
		
		OneSignal.PostNotification(notification, (responseSuccess) => {
			Debug.Log("Notification posted successful! Delayed by about 5 secounds to give you time to press the home button to see a notification vs an in-app alert.\n" + Json.Serialize(responseSuccess));
		}, (responseFailure) => {
			Debug.Log("Notification failed to post:\n" + Json.Serialize(responseFailure));
		});
	}

	/// <summary>
	/// The one-second delay keeps the room joined long enough for earlier RPCs to go out before the
	/// client leaves.
	/// </summary>
	private IEnumerator LeaveRoom(){
		yield return new WaitForSeconds(1);
		PhotonNetwork.LeaveRoom();
	}

	/// <summary>
	/// Online or bot defeat: it leaves the room (online only), ends the match, computes the Elo
	/// after a loss with the opponent as winner, and shows the result screen without a server call.
	/// In pure single player it shows the stage result screen.
	/// </summary>
	public void Lost(){
		Debug.Log("LOST");
		iWin = 1;
		if(isMultiplayer || searchBot){
			if(isMultiplayer){
				StartCoroutine("LeaveRoom");
			}
			Debug.Log("Mynewelo First I Lose "+myElo);
			matchEnded = true;
			timerTurn.StopTimer();
			myOldElo = myElo;
			myElo = Utils.GetEloAfterLose(enemyElo,myElo);
			Debug.Log("Mynewelo After I Lose "+myElo);
			
			if(Utils.checkEloRankChanged(myOldElo, myElo)){
				PlayerPrefsElite.SetInt("Prodemote", -1);
			}
			
			StartCoroutine("ShowGameOverScreen");
		}else{
			if(!searchBot){
				matchEnded = true;
				timerTurn.StopTimer();
				StartCoroutine("ShowGameOverScreenSP");
			}else{
				Debug.Log("Lost OFFLINE");
			}
		}
	}

	/// <summary>
	/// Ends the match with the Elo unchanged. An online draw only shows the screen, a bot draw
	/// reports to the server first, and single player shows the stage screen.
	/// </summary>
	public void Draw(){
		Debug.Log("DRAW");
		matchEnded = true;
		timerTurn.StopTimer();
		iWin = 2;
		myOldElo = myElo;

		if(isMultiplayer){
			StartCoroutine("ShowGameOverScreen");
		}else{
			if(!searchBot){
				StartCoroutine("ShowGameOverScreenSP");
			}else{
				Debug.Log("Draw OFFLINE");
				StartCoroutine("EditEloDraw");
			}
		}
	}

	private void UpdatePoints() {
		StartCoroutine("UpdatePointsRoutine");
	}

	/// <summary>
	/// Waits 0.1 s so moves and captures from this frame are in place, then counts board cards by
	/// owner. These counts are both the displayed score and the totals that decide the game.
	/// </summary>
	private IEnumerator UpdatePointsRoutine(){
		yield return new WaitForSeconds(0.1f);
		points_Enemy = 0;
		points_Player = 0;
		for(int i = 0; i < Board.transform.childCount; i++) {
			if(Board.transform.GetChild(i).transform.childCount != 0) {
				if(Board.transform.GetChild(i).GetChild(0).GetComponent<CardScript>().isPlayer) {
					points_Player ++;
				}
				else {
					points_Enemy ++;
				}
			}
		}
		
		Canvas.transform.FindChild("Point_Player").GetComponentInChildren<Text>().text = points_Player + string.Empty;
		Canvas.transform.FindChild("Point_CPU").GetComponentInChildren<Text>().text = points_Enemy+string.Empty;
		
		GameObject.Find("ScorePanel").GetComponent<ScoreScript>().UpdateScoreBar(points_Player, points_Enemy);
	}

	/// <summary>
	/// Every capture check, including the chained ones, goes through here so checkingSide tracks
	/// it.
	/// </summary>
	private void checkPosition(int position) {
		Debug.Log("Checking position "+position);
		StartCoroutine(checkPositionIE(position));
	}

	/// <summary>
	/// Board positions run row by row: 1 2 3 / 4 5 6 / 7 8 9. A card above row 1 has a top
	/// neighbour at position minus 3, and one below row 3 has a bottom neighbour at position plus
	/// 3. A card outside column 3 has a right neighbour, and one outside column 1 has a left
	/// neighbour. Each side is checked, and checkingSide goes back down only after all of them.
	/// </summary>
	private IEnumerator checkPositionIE(int position) {
		//Locks the Game until it checks all the sides
		checkingSide++;
		if(firstCardTaken) {
			firstCardTaken = false; //Skip the first check
		}
		else {
			yield return new WaitForSeconds(0.4f);
		}

		//TOP
		if(position > 3){
			checkTop(position);
		}
		//BOTTOM
		if(position < 7){
			checkBot(position);
		}
		//RIGHT
		if(position != 3 && position != 6 && position != 9){
			checkRight(position);
		}
		//LEFT
		if(position != 1 && position != 4 && position != 7){
			checkLeft(position);
		}

		checkingSide--;
	}

	/// <summary>
	/// Game over when all board slots have a card; returns as soon as it finds an empty one.
	/// </summary>
	private void CheckFullBoard(){
		//if there is none not free cell this means that is gameover
		for(int i=0;i<GameObject.Find("GamingBoard").transform.childCount;i++){
			if(GameObject.Find("GamingBoard").transform.GetChild(i).childCount == 0){
				return;
			}
		}
		isGameOver = true;
	}

	/// <summary>
	/// Attacker's top stat (stats[0]) against the defender's bottom stat (stats[2]) plus armor,
	/// which the attacker's pierce scales by (1 - pierce). For example, with attack 5, defence 3
	/// and armor 2, pierce 0 needs more than 5 and fails, while pierce 1 needs more than 3 and
	/// captures. A tie never captures. A captured card is then checked from its own position, so
	/// captures can chain.
	/// </summary>
	private void checkTop(int position) {
		CardScript atkCard = GameObject.Find("GamingBoard").transform.FindChild(position+String.Empty).GetChild(0).GetComponent<CardScript>();
		if(GameObject.Find("GamingBoard").transform.FindChild((position-3)+String.Empty).childCount > 0) {
			CardScript defCard = GameObject.Find("GamingBoard").transform.FindChild((position-3)+String.Empty).GetChild(0).GetComponent<CardScript>();
			if(atkCard.isPlayer != defCard.isPlayer) {
				if(atkCard.card.stats[0] > (defCard.card.stats[2] + (defCard.card.armor * (1 - atkCard.card.pierce)))) {
					defCard.eatedCard();
					checkPosition(defCard.position);
				}
			}
		}
	}
	/// <summary>
	/// Attacker's bottom stat (stats[2]) against the neighbour's top stat (stats[0]) at position
	/// plus 3; same armor, pierce and chaining rules as checkTop.
	/// </summary>
	private void checkBot(int position) {
		CardScript atkCard = GameObject.Find("GamingBoard").transform.FindChild(position+String.Empty).GetChild(0).GetComponent<CardScript>();
		if(GameObject.Find("GamingBoard").transform.FindChild((position+3)+String.Empty).childCount > 0) {
			CardScript defCard = GameObject.Find("GamingBoard").transform.FindChild((position+3)+String.Empty).GetChild(0).GetComponent<CardScript>();
			if(atkCard.isPlayer != defCard.isPlayer) {
				if(atkCard.card.stats[2] > (defCard.card.stats[0] + (defCard.card.armor * (1 - atkCard.card.pierce)))) {
					defCard.eatedCard();
					checkPosition(defCard.position);
				}
			}
		}
	}
	/// <summary>
	/// Attacker's right stat (stats[1]) against the neighbour's left stat (stats[3]) at position
	/// plus 1; same rules as checkTop.
	/// </summary>
	private void checkRight(int position) {
		CardScript atkCard = GameObject.Find("GamingBoard").transform.FindChild(position+String.Empty).GetChild(0).GetComponent<CardScript>();
		if(GameObject.Find("GamingBoard").transform.FindChild((position+1)+String.Empty).childCount > 0) {
			CardScript defCard = GameObject.Find("GamingBoard").transform.FindChild((position+1)+String.Empty).GetChild(0).GetComponent<CardScript>();
			if(atkCard.isPlayer != defCard.isPlayer) {
				if(atkCard.card.stats[1] > (defCard.card.stats[3] + (defCard.card.armor * (1 - atkCard.card.pierce)))) {
					defCard.eatedCard();
					checkPosition(defCard.position);
				}
			}
		}
	}
	/// <summary>
	/// Attacker's left stat (stats[3]) against the neighbour's right stat (stats[1]) at position
	/// minus 1; same rules as checkTop.
	/// </summary>
	private void checkLeft(int position) {
		CardScript atkCard = GameObject.Find("GamingBoard").transform.FindChild(position+String.Empty).GetChild(0).GetComponent<CardScript>();
		if(GameObject.Find("GamingBoard").transform.FindChild((position-1)+String.Empty).childCount > 0) {
			CardScript defCard = GameObject.Find("GamingBoard").transform.FindChild((position-1)+String.Empty).GetChild(0).GetComponent<CardScript>();
			if(atkCard.isPlayer != defCard.isPlayer) {
				if(atkCard.card.stats[3] > (defCard.card.stats[1] + (defCard.card.armor * (1 - atkCard.card.pierce)))) {
					defCard.eatedCard();
					checkPosition(defCard.position);
				}
			}
		}
	}

	/// <summary>
	/// Online, disconnecting after the match has ended makes OnDisconnectedFromPhoton load the
	/// Lobby scene; offline it loads the Lobby directly.
	/// </summary>
	public void restartGame(){
		if(isMultiplayer){
			GameObject.Find("GameOverPanel").SetActive(false);
			PhotonNetwork.Disconnect();
		}else{
			SceneManager.LoadScene("Lobby");
		}
	}

	/// <summary>
	/// On pause it tells the opponent, forces the message out before the app is suspended, shows
	/// the disconnection panel and stores the turn time left. The fifth pause of a match counts as
	/// a surrender. On resume it restarts the turn timer and tells the opponent.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus){
			ScenePhotonView.RPC("EnemyPausedGame",PhotonTargets.OthersBuffered, myID);
			imPaused = true;
			pausedCounter++;
			DisconnectionPanel.SetActive(true);

			PhotonNetwork.networkingPeer.SendOutgoingCommands();

			Debug.Log("I PAUSED");
			timerTurnSeconds = timerTurn.StopTimerInt();
			if(pausedCounter > 4){
				SendSurrenderFunc();
			}

		}else{
			Debug.Log("I RESUMED");
			DisconnectionPanel.SetActive(false);
			timerTurn.StartTimer(timerTurnSeconds);
			StartCoroutine("RemovePausedStatus");
			ScenePhotonView.RPC("EnemyResumedGame",PhotonTargets.OthersBuffered, myID);
		}
	}

	/// <summary>
	/// Keeps imPaused true for 0.3 s after resume, so a peer leave reported while the connection
	/// recovers takes the paused branch.
	/// </summary>
	private IEnumerator RemovePausedStatus(){
		yield return new WaitForSeconds(0.3f);
		imPaused = false;
	}

	[PunRPC]
	private void EnemyPausedGame(int id){
		if(id != myID){
			enemyPaused = true;

			Debug.Log("ENEMY PAUSED");
			GameObject.Find("Canvas").transform.FindChild("PausePanel").gameObject.SetActive(true);
			timerPause.StartTimer(timerPauseSeconds);
			timerTurnSeconds = timerTurn.StopTimerInt();
		}
	}

	[PunRPC]
	private void EnemyResumedGame(int id){
		if(id != myID && enemyPaused){
			Debug.Log("ENEMY RESUMED");
			timerPauseSeconds = timerPause.StopTimerInt();
			GameObject.Find("Canvas").transform.FindChild("PausePanel").gameObject.SetActive(false);
			timerTurn.StartTimer(timerTurnSeconds);
		}
	}

	//EMOTES
	public void SendEmote(int emote){
		if(canEmote){
			canEmote = false;
			StartCoroutine(ShowMyEmote(emote));
		}
	}

	private IEnumerator ShowMyEmote(int emote){
		GameObject.Find("Canvas").transform.FindChild("EmotePlayer").GetComponent<Image>().sprite = Resources.Load<Sprite>("emote"+emote);
		GameObject.Find("Canvas").transform.FindChild("EmotePlayer").gameObject.SetActive(true);
		// Online the emote is sent to the opponent. Against the bot there is a 50% chance that it
		// answers with a random emote after 3 to 5 s.
		if(!searchBot){
			ScenePhotonView.RPC("ReceivedEmote", PhotonTargets.Others, emote);
		}else{
			if(UnityEngine.Random.Range(0,2) < 1){
				yield return new WaitForSeconds(UnityEngine.Random.Range(3,6));
				StartCoroutine(ShowEnemyEmote(UnityEngine.Random.Range(0,8)));
			}
		}
		yield return new WaitForSeconds(2);
		GameObject.Find("Canvas").transform.FindChild("EmotePlayer").gameObject.SetActive(false);
		yield return new WaitForSeconds(TIME_EMOTES);
		canEmote = true;
	}

	/// <summary>
	/// Opponent emotes follow the same 2 s plus 10 s lock and are ignored once the match has ended.
	/// </summary>
	private IEnumerator ShowEnemyEmote(int emote){
		if(canCpuEmote && !matchEnded){
			canCpuEmote = false;
			GameObject.Find("Canvas").transform.FindChild("EmoteEnemy").GetComponent<Image>().sprite = Resources.Load<Sprite>("emote"+emote);
			GameObject.Find("Canvas").transform.FindChild("EmoteEnemy").gameObject.SetActive(true);
			yield return new WaitForSeconds(2);
			GameObject.Find("Canvas").transform.FindChild("EmoteEnemy").gameObject.SetActive(false);
			yield return new WaitForSeconds(TIME_EMOTES);
			canCpuEmote = true;
		}
	}

	[PunRPC]
	private void ReceivedEmote(int emote){
		StartCoroutine(ShowEnemyEmote(emote));
	}

	/// <summary>
	/// Online the opponent gets a buffered surrender, so they win even if they rejoin later.
	/// isSurrendered hides the reward-video offer on this client's result screen.
	/// </summary>
	public void SendSurrenderFunc(){
		isSurrendered = true;
		if(isMultiplayer){
			ScenePhotonView.RPC("SendSurrender", PhotonTargets.OthersBuffered);
		}
		Lost();
	}

	[PunRPC]
	private void SendSurrender(){
		Victory();
	}

	/// <summary>
	/// Settings sliders act as on/off switches: 0 turns the feature off and any other value turns
	/// it on; the choice is saved in preferences.
	/// </summary>
	public void MusicSwitchChange(Slider slider){
		if(slider.value == 0){
			StopMusic ();
		}else{
			StartMusic ();
		}
	}
	
	public void StartMusic() {
		PlayerPrefsElite.SetInt("Music", 1);
		music.Play();
	}
	
	public void StopMusic() {
		PlayerPrefsElite.SetInt("Music", 0);
		music.Stop();
	}
	
	public void SFXSwitchChange(Slider slider){
		if(slider.value == 0){
			StopSFX ();
		}else{
			StartSFX ();
		}
	}
	
	public void StartSFX() {
		PlayerPrefsElite.SetInt("SFX", 1);
	}
	
	public void StopSFX() {
		PlayerPrefsElite.SetInt("SFX", 0);
	}
	
	public void VibrationSwitchChange(Slider slider){
		if(slider.value == 0){
			StopVibration ();
		}else{
			StartVibration ();
		}
	}
	
	public void StartVibration() {
		PlayerPrefsElite.SetInt("Vibration", 1);
	}
	
	public void StopVibration() {
		PlayerPrefsElite.SetInt("Vibration", 0);
	}
	
	public void RetryStage(){
		SceneManager.LoadScene("Game");
	}

	/// <summary>
	/// When both ad providers have a rewarded video ready, a coin flip picks one; otherwise the one
	/// that is ready is used. The Chartboost handler is attached just before showing and detached
	/// in its own callback, so each showing pays out once.
	/// </summary>
	public void ShowRewardedAd(){
		if(Advertisement.IsReady("rewardedVideo") && Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.GameOver)){
			int ab = UnityEngine.Random.Range(0,2);
			
			if(ab == 0){
				var options = new ShowOptions { resultCallback = HandleShowResult };
				Advertisement.Show("rewardedVideo", options);
			}else{
				Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
				Chartboost.showRewardedVideo(CBLocation.GameOver);
			}
		}else if(Advertisement.IsReady("rewardedVideo")){
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo", options);
		}else if(Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.GameOver)) {
			Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
			Chartboost.showRewardedVideo(CBLocation.GameOver);
		}
	}

	public void didCompleteRewardedVideo(CBLocation location, int reward){
		Debug.Log("Ended Chartboost reward video");
		VideoRewordCheck.gameObject.SetActive(true);
		VideoRewordButton.interactable = false;

		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		StartCoroutine("RewardVideoPrize");
	}
	
	/// <summary>
	/// Only a finished Unity ad pays out; skipped or failed ads give nothing.
	/// </summary>
	private void HandleShowResult(ShowResult result){
		switch (result){
		case ShowResult.Finished:
			Debug.Log("The ad was successfully shown.");
			VideoRewordCheck.gameObject.SetActive(true);
			VideoRewordButton.interactable = false;
			StartCoroutine("RewardVideoPrize");
			break;
		case ShowResult.Skipped:
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			break;
		}
	}

	/// <summary>
	/// Adds 100 gold locally and saves right away, then sends the new total to the server. The back
	/// button stays disabled until the server answers "OK", and any other reply sends the player to
	/// Login.
	/// </summary>
	private IEnumerator RewardVideoPrize(){
		PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + 100);
		PlayerPrefs.Save();
		
		GameObject.Find("GameOverPanel").transform.FindChild("CenterPanel").FindChild("ButtonBackToLobby").GetComponent<Button>().interactable = false;
		
		WWW www = new WWW("https://www.cardgame.example/api/crypt_key.php");
		yield return www;
		if(www.text == "-1"){
			SceneManager.LoadScene("Login");
		}else{
			string num_key = www.text;
			string req = "https://www.cardgame.example/api/updateGeneric.php?id="+PlayerPrefs.GetInt("Id")+"&gold="+PlayerPrefs.GetInt("Gold")+"&id_key="+num_key+"&key="+Utils.GeneratePass(num_key);
			www = new WWW(req+"&crypt="+Utils.GeneratePass(req));
			yield return www;
			Debug.Log("RewardVideoPrize "+www.text);
			if(www.text != "OK"){
				SceneManager.LoadScene("Login");
			}else{
				GameObject.Find("GameOverPanel").transform.FindChild("CenterPanel").FindChild("ButtonBackToLobby").GetComponent<Button>().interactable = true;
			}
		}
	}
}
