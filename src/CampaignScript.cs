/*
 * Drives the campaign map. Each enable runs CheckWorld, which fetches the player's per-world
 * unlock and stage-completion flags from the server, pairs them with deck and prize rows from the
 * StageList resource, and enables the carousel buttons of unlocked worlds. Carousel page changes
 * call OnCaruselChangedPage, which shows either stage progress or the unlock requirements for that
 * world. UnlockWorld plays the key animation, then SaveWorld stores the unlock on the server and
 * reruns CheckWorld. ClickCarusel fills the stage panel for a world, and ClickStage copies the
 * chosen stage into GameModeScript's static fields before loading the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using I2.Loc;

public class CampaignScript : MonoBehaviour {

	public TextMeshProUGUI campaignName;
	public GameObject caruselContent;
	public GameObject worldPanel;
	public GameObject requirementPanel;
	public GameObject animationPanel;

	/// <summary>
	/// Sprites for gold and gem prizes on stage tiles; ClickCarusel picks one by prize type.
	/// </summary>
	public Sprite GoldPrize;
	public Sprite GemPrize;

	public Image EloStar; 

	/// <summary>
	/// Progress icons for completed and unfinished stages in the requirement panel's Open view.
	/// </summary>
	public Sprite StageComplete;
	public Sprite StageIncomplete;

	/// <summary>
	/// 1-based world number set in ClickCarusel; being static, it outlives scene loads, and
	/// ClickStage reads it.
	/// </summary>
	public static int worldSel = 0;
	/// <summary>
	/// 1-based stage number set by ClickStage.
	/// </summary>
	public static int stageSel;
	/// <summary>
	/// 0-based carousel page stored by OnCaruselChangedPage; UnlockWorld, OpenStageAnimation and
	/// SaveWorld turn it into world number pageCarusel+1.
	/// </summary>
	private int pageCarusel;

	public static string campaignData;

	/// <summary>
	/// One world's state: server flags from the constructor plus deck and prize data added from
	/// StageList by AddLocalValues.
	/// </summary>
	public class World{
		public int ID;
		/// <summary>
		/// 1 means unlocked; any other value is treated as locked.
		/// </summary>
		public int isUnlocked;
		/// <summary>
		/// Five stage flags, 1 meaning completed; ClickCarusel and OnCaruselChangedPage test each
		/// one against 1.
		/// </summary>
		public int[] stages;

		public string[] decks;
		/// <summary>
		/// Prize type per stage: "c" is a card whose ID is in prizeV, "g" shows the gem sprite, and
		/// anything else shows the gold sprite with prizeV as the amount.
		/// </summary>
		public string[] prizeT;
		public int[] prizeV;

		public World(int id, int unlock, int s1, int s2, int s3, int s4, int s5)
		{
			stages = new int[5];
			stages[0] = s1;
			stages[1] = s2;
			stages[2] = s3;
			stages[3] = s4;
			stages[4] = s5;
			ID = id;
			isUnlocked = unlock;

			// Deck and prize arrays start empty and are filled only by AddLocalValues.
			decks = new string[5];
			prizeT = new string[5];
			prizeV = new int[5];
		}

		public void PrintWorld()
		{
			Debug.Log("ID:" + ID + " isUnlocked:" + isUnlocked + " stage1:" + stages [0] + " stage2:" + stages [1] + " stage3:" + stages [2] + " stage4:" + stages [3] + " stage5:" + stages [4]);
		}

		public void AddLocalValues(int num, string[] worldList)
		{
			for (int i = 0; i < 5; i++) 
			{
				decks [i] = worldList [num * 5 + i].Split (';') [2];
				prizeT [i] = worldList [num * 5 + i].Split (';') [3];
				prizeV [i] = int.Parse(worldList [num * 5 + i].Split (';') [4]);
			}
		}
	}

	/// <summary>
	/// Filled by CheckWorld in server order; ClickCarusel and ClickStage index it with the 1-based
	/// world number minus one.
	/// </summary>
	private List<World> worldsListServer;
	private string[] worldsListLocal;

	/// <summary>
	/// Stays false until CheckWorld finishes either branch; until then OnCaruselChangedPage only
	/// hides the requirement panel.
	/// </summary>
	private bool endLoading = false;

	private void OnEnable()
	{
		Utils.SCENE = "Campaign";
		// The world data is fetched again each time the object is enabled.
		StartCoroutine("CheckWorld");
	}

	/// <summary>
	/// Updates the Campaign World database after open
	/// </summary>
	IEnumerator SaveWorld()
	{
		GameObject.Find ("Canvas").transform.FindChild ("PanelLoading").gameObject.SetActive (true);

		WWW www = new WWW ("https://game.example/php/crypt_key.php");
		yield return www;
		// A reply of "-1" sends the player to the Login scene instead of saving.
		if (www.text == "-1") 
		{
			SceneManager.LoadScene ("Login");
		}
		else 
		{
			var id_key = www.text;

			//SAVE WORLD
			var call = "https://game.example/php/updateWorld.php?id=" + PlayerPrefs.GetInt("Id") +"&world="+(pageCarusel+1)+"&unlocked=1&id_key=" + id_key + "&key=" + Utils.GeneratePass (id_key);
			www = new WWW (call + "&crypt=" + Utils.GeneratePass(call));
			yield return www;
			Debug.Log("SaveWorlds " + www.text);
			// Only an exact "OK" counts as success; on success CheckWorld reloads everything from
			// the server so the carousel shows the saved unlock.
			if (www.text != "OK") 
			{
				SceneManager.LoadScene ("Login");
			}
			else 
			{
				StartCoroutine("CheckWorld");
			}
		}
	}

	/// <summary>
	/// Checks the World data from database and Local file
	/// </summary>
	IEnumerator CheckWorld()
	{
		// Both collections are rebuilt on every run, so a rerun after SaveWorld does not append
		// duplicate worlds.
		worldsListLocal = new string[6];
		worldsListServer = new List<World>();

		GameObject.Find ("Canvas").transform.FindChild ("PanelLoading").gameObject.SetActive (true);

		//READ FROM SERVER
		Debug.Log("CheckWorld: " + PlayerPrefs.GetInt ("Id"));
		// The player id stored in PlayerPrefs selects whose world flags the server returns.
		WWW www = new WWW("https://game.example/php/worldV2.php?id=" + PlayerPrefs.GetInt("Id"));
		yield return www;
		Debug.Log("CheckWorld: " + www.text);
		// With no data, worldsListServer stays empty but endLoading is still set, so every page
		// later hides the requirement panel.
		if (www.text == "-1" || www.text == String.Empty) 
		{
			Debug.Log("No worlds");
			GameObject.Find ("Canvas").transform.FindChild ("PanelLoading").gameObject.SetActive (false);
			endLoading = true;
		}
		else 
		{
			string worlds = www.text;
			Debug.Log("CheckWorld OK");
			//Serialize worlds
			worlds = worlds.Substring (0, worlds.Length-1);
			string[] worldsList = worlds.Split(';');
			Debug.Log("worldLen: " + worldsList.Length);
			for(int i = 0; i < worldsList.Length; i++)
			{
				// Each record is id/unlocked/stage1..stage5, so "1/1/1/0/0/0/0" becomes world 1,
				// unlocked, with only stage 1 completed. int.Parse throws on a shorter or
				// non-numeric record.
				worldsListServer.Add (new World (int.Parse (worldsList [i].Split ('/') [0]), int.Parse (worldsList [i].Split ('/') [1]),
					int.Parse (worldsList [i].Split ('/') [2]), int.Parse (worldsList [i].Split ('/') [3]),
					int.Parse (worldsList [i].Split ('/') [4]), int.Parse (worldsList [i].Split ('/') [5]), int.Parse (worldsList [i].Split ('/') [6])));
			}

			//READ LOCAL
			TextAsset bindata = Resources.Load("StageList") as TextAsset;
			Debug.Log(bindata.ToString());
			// Splitting on both line endings with RemoveEmptyEntries lets the file use either
			// break style without blank rows shifting the num*5 indexing.
			worldsListLocal = bindata.ToString().Split(new string[] {"\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
			
			Debug.Log("worldsListLocal: " + worldsListLocal.Length);
			for(int i = 0; i < worldsListServer.Count; i++)
			{
				worldsListServer[i].PrintWorld();
				// Local rows are matched by list position i, not by World.ID, so the server's
				// world order must match the order of the blocks in StageList.
				worldsListServer [i].AddLocalValues (i, worldsListLocal);
				if (worldsListServer [i].isUnlocked == 1) {
					// Carousel children are named "World"+ID. This loop only enables worlds; it
					// does not lock worlds whose flag is not 1.
					caruselContent.transform.FindChild ("World" + worldsListServer [i].ID).GetComponent<Button> ().enabled = true;
					caruselContent.transform.FindChild ("World" + worldsListServer [i].ID).FindChild ("Locked").gameObject.SetActive (false);
				}
			}

			// The overlay is closed and endLoading is set before the carousel restore below,
			// because OnCaruselChangedPage ignores calls while endLoading is false.
			GameObject.Find ("Canvas").transform.FindChild ("PanelLoading").gameObject.SetActive (false);

			endLoading = true;

			// ClickStage clears isMultiplayer before loading Game, so a false flag here restores
			// the carousel to GameModeScript.worldNum and reopens that world's stage panel; the
			// flag is set back to true first.
			if (!GameModeScript.isMultiplayer) 
			{
				GameModeScript.isMultiplayer = true;
				// worldNum is 1-based and pages are 0-based, so world 3 selects page 2.
				GameObject.Find ("Canvas").transform.FindChild ("Carousel").GetComponent<ScrollSnapRect>().SetPage(GameModeScript.worldNum-1);
				GameObject.Find ("Canvas").transform.FindChild ("Carousel").GetComponent<ScrollSnapRect>().SetPageSelection(GameModeScript.worldNum-1);
				OnCaruselChangedPage (GameModeScript.worldNum - 1);
				ClickCarusel (GameModeScript.worldNum);
			}
			// Page changes that arrive before loading ends are ignored, so page 0 is drawn here
			// once the data is ready.
			if(ScrollSnapRect._currentPage == 0)
			{
				OnCaruselChangedPage (0);
			}
		}
	}

	/// <summary>
	/// Opens the World
	/// </summary>
	public void ClickCarusel(int world)
	{
		// world is 1-based; it indexes worldsListServer at world-1 and is kept in worldSel for
		// ClickStage.
		worldSel = world;
		worldPanel.SetActive (true);
		worldsListServer [world-1].PrintWorld();

		//Default Panel
		for (int i = 1; i < 6; i++) 
		{
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage" + i).FindChild ("Back").FindChild ("Check").gameObject.SetActive (false);
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage" + i).GetComponent<Button>().interactable = false;
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage" + i).FindChild ("Back").FindChild ("Locked").gameObject.SetActive (true);
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage" + i).FindChild ("Back").FindChild ("Card").gameObject.SetActive (false);
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage" + i).FindChild ("Back").FindChild ("GoldGem").gameObject.SetActive (false);

			// For a card prize, prizeV is a card ID looked up through XmlReaderScript; the star
			// badge shows when that card's level is above 0.
			if (worldsListServer [world - 1].prizeT [i - 1] == "c") {
				worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage" + i).FindChild ("Back").FindChild ("Card").gameObject.SetActive (true);

				Card card = XmlReaderScript.getCardFromID (worldsListServer [world - 1].prizeV [i - 1]);
				worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage" + i).FindChild ("Back").FindChild ("Card").FindChild ("CardImage").GetComponent<Image> ().sprite = Resources.Load<Sprite> (card.image);
				if (card.level > 0) 
				{
					worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage" + i).FindChild ("Back").FindChild ("Card").FindChild ("Star").gameObject.SetActive (true);
				} 
				else 
				{
					worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage" + i).FindChild ("Back").FindChild ("Card").FindChild ("Star").gameObject.SetActive (false);
				}
			} 
			else 
			{
				worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage" + i).FindChild ("Back").FindChild ("GoldGem").gameObject.SetActive (true);
				worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage" + i).FindChild ("Back").FindChild ("GoldGem").GetComponentInChildren<Text> ().text = worldsListServer [world - 1].prizeV [i - 1] + "";
				// "g" shows the gem sprite; any other non-card type falls through to gold.
				if (worldsListServer [world - 1].prizeT [i - 1] == "g")
				{
					worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage" + i).FindChild ("Back").FindChild ("GoldGem").FindChild ("Image").GetComponent<Image> ().sprite = GemPrize;
				}
				else 
				{
					worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage" + i).FindChild ("Back").FindChild ("GoldGem").FindChild ("Image").GetComponent<Image> ().sprite = GoldPrize;
				}
			}
		}

		//Last Stage Unlocked
		worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage1").GetComponent<Button> ().interactable = true;
		worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage1").FindChild ("Back").FindChild ("Locked").gameObject.SetActive (false);
		if (worldsListServer [world - 1].stages [0]==1) {
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage1").GetComponent<Button> ().interactable = false;
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage1").FindChild ("Back").FindChild ("Check").gameObject.SetActive (true);
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage2").GetComponent<Button> ().interactable = true;
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage2").FindChild ("Back").FindChild ("Locked").gameObject.SetActive (false);
		}
		if (worldsListServer [world - 1].stages [1] == 1) {
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage2").GetComponent<Button> ().interactable = false;
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage2").FindChild ("Back").FindChild ("Check").gameObject.SetActive (true);
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage3").GetComponent<Button> ().interactable = true;
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage3").FindChild ("Back").FindChild ("Locked").gameObject.SetActive (false);
		}
		if (worldsListServer [world - 1].stages [2] == 1) {
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage3").GetComponent<Button> ().interactable = false;
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage3").FindChild ("Back").FindChild ("Check").gameObject.SetActive (true);
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage4").GetComponent<Button> ().interactable = true;
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage4").FindChild ("Back").FindChild ("Locked").gameObject.SetActive (false);
		}
		if (worldsListServer [world - 1].stages [3] == 1) {
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage4").GetComponent<Button> ().interactable = false;
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage4").FindChild ("Back").FindChild ("Check").gameObject.SetActive (true);
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage5").GetComponent<Button> ().interactable = true;
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage5").FindChild ("Back").FindChild ("Locked").gameObject.SetActive (false);
		}
		// Stage 5 has no next tile, so completing it only checks it.
		if (worldsListServer [world - 1].stages[4]==1) {
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage5").GetComponent<Button> ().interactable = false;
			worldPanel.transform.FindChild ("PanelStage").FindChild ("Stage5").FindChild ("Back").FindChild ("Check").gameObject.SetActive (true);
		}

	}

	/// <summary>
	/// Caruse Unlock World Button
	/// </summary>
	public void UnlockWorld()
	{
		// Acts on the world shown on the current carousel page; the server save happens at the end
		// of OpenStageAnimation.
		Debug.Log ("Unlocking world: " + (pageCarusel+1));
		StartCoroutine ("OpenStageAnimation");
	}

	/// <summary>
	/// Update Carusel and database
	/// </summary>
	/// <returns>The stage animation.</returns>
	IEnumerator OpenStageAnimation()
	{
		// The waits of 0.75 s and 2 s let the key and world-opening animations play before the
		// button is enabled locally.
		animationPanel.SetActive (true);
		requirementPanel.transform.FindChild ("Closed").FindChild("ButtonKey").GetComponent<Animation> ().Play ("WorldKey");
		yield return new WaitForSeconds (0.75f);
		caruselContent.transform.FindChild ("World" + (pageCarusel+1)).GetComponentInChildren<Animation> ().Play ("OpenWorld");
		yield return new WaitForSeconds (2.0f);
		caruselContent.transform.FindChild ("World" + (pageCarusel+1)).GetComponent<Button> ().enabled = true;
		caruselContent.transform.FindChild ("World" + (pageCarusel+1)).FindChild ("Locked").gameObject.SetActive (false);
		requirementPanel.transform.FindChild ("Closed").gameObject.SetActive (false);
		requirementPanel.transform.FindChild ("Open").gameObject.SetActive (true);

		// A newly unlocked world has no completed stages, so all five progress icons are set to
		// incomplete.
		for (int i = 0; i < 5; i++) {
			requirementPanel.transform.FindChild ("Open").transform.FindChild ("Stage" + (i + 1)).GetComponent<Image> ().sprite = StageIncomplete;
		}
		animationPanel.SetActive (false);
		// SaveWorld persists the unlock and then reloads through CheckWorld.
		StartCoroutine ("SaveWorld");
	}
	/// <summary>
	/// Stage battle open {GameModeScript}
	/// </summary>
	public void ClickStage(int stage)
	{
		// stage is 1-based. The choices go into GameModeScript's static fields, which outlive the
		// scene load below; isMultiplayer set to false is also what makes CheckWorld restore the
		// carousel on the next load.
		stageSel = stage;
		GameModeScript.isMultiplayer = false;
		GameModeScript.worldNum = worldSel;
		GameModeScript.stageNum = stageSel;
		GameModeScript.cpuName = "ENEMY";
		// Deck and prize come from the StageList row for this world and stage; world 2 stage 3
		// reads worldsListServer[1].decks[2].
		GameModeScript.cpuDeck = worldsListServer [worldSel-1].decks[stageSel-1];
		GameModeScript.stagePrizeT = worldsListServer [worldSel-1].prizeT[stageSel-1];
		GameModeScript.stagePrizeV = worldsListServer [worldSel-1].prizeV[stageSel-1];
		Debug.Log ("Launch: " + worldSel + " - " + stageSel + " Deck: " + GameModeScript.cpuDeck + " Prize: " + GameModeScript.stagePrizeT + GameModeScript.stagePrizeV);
		StartCoroutine ("OpenStage");
	}
	IEnumerator OpenStage()
	{
		// The loading panel is shown and held for one second before the Game scene replaces this
		// one.
		GameObject.Find ("Canvas").transform.FindChild ("PanelLoading").gameObject.SetActive (true);
		//Stage animation	
		yield return new WaitForSeconds (1.0f);
		SceneManager.LoadScene ("Game");
	}

	/// <summary>
	/// Campaign Keys
	/// </summary>
	/// <param name="page">Page.</param>
	public void OnCaruselChangedPage(int page)
	{
		Debug.Log ("page: " + page);
		bool isKeyStage = false;
		bool isKeyStar = false;

		// page is 0-based and is stored for UnlockWorld. Only pages 0 to 5 get a localized title;
		// page 0 uses the key "Camp1".
		pageCarusel = page;
		if (page < 6) {
			campaignName.text = ScriptLocalization.Get ("Camp" + (page + 1));
		} else {
			campaignName.text = string.Empty;
		}
		// Pages beyond the loaded worlds, or any page before CheckWorld finishes, draw nothing;
		// the panel is hidden instead.
		if (page < worldsListServer.Count && endLoading) {
			// Unlocked worlds show the Open view with a complete or incomplete icon for each stage
			// flag.
			if (worldsListServer [page].isUnlocked == 1) {
				Debug.Log ("isUnlocked");
				requirementPanel.SetActive (true);
				requirementPanel.transform.FindChild ("Closed").gameObject.SetActive (false);
				requirementPanel.transform.FindChild ("Open").gameObject.SetActive (true);
				for (int i = 0; i < 5; i++) {
					if (worldsListServer [page].stages [i] == 1) {
						requirementPanel.transform.FindChild ("Open").transform.FindChild ("Stage" + (i + 1)).GetComponent<Image> ().sprite = StageComplete;
					} else {
						requirementPanel.transform.FindChild ("Open").transform.FindChild ("Stage" + (i + 1)).GetComponent<Image> ().sprite = StageIncomplete;
					}
				}
			} 
			else {
				// Locked worlds start from a fully reset Closed view: both checks hidden and the
				// key button disabled, unoutlined, blacked out and not animating.
				Debug.Log ("isNotUnlocked");
				requirementPanel.SetActive (true);
				requirementPanel.transform.FindChild ("Closed").gameObject.SetActive (true);
				requirementPanel.transform.FindChild ("Open").gameObject.SetActive (false);
				requirementPanel.transform.FindChild ("Closed").FindChild ("Star").FindChild ("Check").gameObject.SetActive (false);
				requirementPanel.transform.FindChild ("Closed").FindChild ("Level").FindChild ("Check").gameObject.SetActive (false);
				requirementPanel.transform.FindChild ("Closed").FindChild ("ButtonKey").GetComponent<Button>().interactable = false;
				requirementPanel.transform.FindChild ("Closed").FindChild ("ButtonKey").GetComponent<BoxOutline>().enabled = false;
				requirementPanel.transform.FindChild ("Closed").FindChild ("ButtonKey").GetComponent<Image> ().color = new Color32 (0, 0, 0, 255);
				requirementPanel.transform.FindChild ("Closed").FindChild ("ButtonKey").GetComponent<Animation> ().Stop ();

				//Check Key 
				if (page == 1) {
					requirementPanel.transform.FindChild ("Closed").FindChild ("Star").GetComponentInChildren<Text> ().text = "1";
					requirementPanel.transform.FindChild ("Closed").FindChild ("Level").GetComponentInChildren<Text> ().text = "1-IV";
					if (Utils.GetRankFromElo (PlayerPrefs.GetInt ("Elo")) > 0) {
						isKeyStar = true;
						requirementPanel.transform.FindChild ("Closed").FindChild ("Star").FindChild ("Check").gameObject.SetActive (true);
					}
				} else if (page == 2) {
					requirementPanel.transform.FindChild ("Closed").FindChild ("Star").GetComponentInChildren<Text> ().text = "2";
					requirementPanel.transform.FindChild ("Closed").FindChild ("Level").GetComponentInChildren<Text> ().text = "2-IV";
					if (Utils.GetRankFromElo (PlayerPrefs.GetInt ("Elo")) > 1) {
						isKeyStar = true;
						requirementPanel.transform.FindChild ("Closed").FindChild ("Star").FindChild ("Check").gameObject.SetActive (true);
					}
				} else if (page == 3) {
					requirementPanel.transform.FindChild ("Closed").FindChild ("Star").GetComponentInChildren<Text> ().text = "3";
					requirementPanel.transform.FindChild ("Closed").FindChild ("Level").GetComponentInChildren<Text> ().text = "3-IV";
					if (Utils.GetRankFromElo (PlayerPrefs.GetInt ("Elo")) > 2) {
						isKeyStar = true;
						requirementPanel.transform.FindChild ("Closed").FindChild ("Star").FindChild ("Check").gameObject.SetActive (true);
					}
				} else if (page == 4) {
					requirementPanel.transform.FindChild ("Closed").FindChild ("Star").GetComponentInChildren<Text> ().text = "3";
					requirementPanel.transform.FindChild ("Closed").FindChild ("Level").GetComponentInChildren<Text> ().text = "4-IV";
					if (Utils.GetRankFromElo (PlayerPrefs.GetInt ("Elo")) > 2) {
						isKeyStar = true;
						requirementPanel.transform.FindChild ("Closed").FindChild ("Star").FindChild ("Check").gameObject.SetActive (true);
					}
				} else if (page == 5) {
					requirementPanel.transform.FindChild ("Closed").FindChild ("Star").GetComponentInChildren<Text> ().text = "4";
					requirementPanel.transform.FindChild ("Closed").FindChild ("Level").GetComponentInChildren<Text> ().text = "5-IV";
					if (Utils.GetRankFromElo (PlayerPrefs.GetInt ("Elo")) > 3) {
						isKeyStar = true;
						requirementPanel.transform.FindChild ("Closed").FindChild ("Star").FindChild ("Check").gameObject.SetActive (true);
					}
				}

				//Check Number of Stars in Panel
				EloStar.sprite = Utils.GetBadgeFromRank (int.Parse (requirementPanel.transform.FindChild ("Closed").FindChild ("Star").GetComponentInChildren<Text> ().text));

				//Check Stage 4 previous world
				if (worldsListServer [page - 1].stages [3]==1) {
					requirementPanel.transform.FindChild ("Closed").FindChild ("Level").FindChild ("Check").gameObject.SetActive (true);
					isKeyStage = true;
				}

				//Check both keys to enable Key magic
				if (isKeyStage && isKeyStar) {
					requirementPanel.transform.FindChild ("Closed").FindChild ("ButtonKey").GetComponent<Button>().interactable = true;
					requirementPanel.transform.FindChild ("Closed").FindChild ("ButtonKey").GetComponent<BoxOutline>().enabled = true;
					requirementPanel.transform.FindChild ("Closed").FindChild ("ButtonKey").GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
					requirementPanel.transform.FindChild ("Closed").FindChild ("ButtonKey").GetComponent<Animation> ().Play ();
				}
			}
		} 
		else {
			requirementPanel.SetActive (false);
		}
	}
}
