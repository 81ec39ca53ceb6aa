/*
 * Runs the lobby screen of a card game, mostly through a server profile refresh. UpdateElo runs on
 * Start, on regaining focus, and on OnEnable when arriving from another scene. It fetches the
 * player's record as a slash-separated string, stores most fields through PlayerPrefsElite, and
 * redraws the rank badge, rank slider, daily-prize, wheel and first-match indicators. The minute
 * counters and nDaily it parses are shared state read by the Check methods and by GetDailyPrice.
 * Playing chains SearchForRoom, CheckServerVersion and Check_ID_Device before loading Game. Reward
 * saves fetch a key from crypt_key and then send a signed updateGeneric request; failed server
 * replies load the Login scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

using Facebook;
using Facebook.Unity;

using UnityEngine.Advertisements;

using System;

using UnityEngine.SceneManagement;
using DG.Tweening;

using I2.Loc;

public class LobbyScript : MonoBehaviour {

	public TopBarScript bar;

	public GameObject playButton;
    public GameObject firstMatchImage;

	public GameObject warningButton;

    public GameObject panelProdemoted;
    public GameObject panelTutorial;

    public GameObject panelRate;
    public GameObject panelFB;

    public Animation vibrateSettings;

	public AudioSource music;


    public ParticleSystem particleElo;
    public Image rankCupImage;
    public TextMeshProUGUI rankCup;

    public TextMeshProUGUI rankRangeMin;
    public TextMeshProUGUI rankRangeMax;

    public Text rankSliderPerc;

	public Slider rankSlider;

	public TextMeshProUGUI username;
    
    /// <summary>
    /// Minutes value from response field 7; the wheel is available above 480, otherwise CheckWheel
    /// shows the remaining 480 minus this value.
    /// </summary>
    int minuteWheel = 0;
    /// <summary>
    /// Minutes value from response field 8; the daily prize is available above 1440, otherwise
    /// CheckDaily shows the remaining 1440 minus this value.
    /// </summary>
    int minuteDaily = 0;

    /// <summary>
    /// Minutes value from response field 10, compared with 1440 by CheckLastMatch.
    /// </summary>
    int minuteLastMatch = 0;

    /// <summary>
    /// Position in the 15-step daily prize cycle (0 to 14), read from response field 9 and advanced
    /// by GetDailyPrice.
    /// </summary>
    public static int nDaily = 0;

    public Transform prefabTest;

    public Button mailButton;
    public Button wheelButton;
    public Button dailyButton;

    public InputField mailInput;

    public GameObject panelMail;

    /// <summary>
    /// Set by ShareOnFB so that the focus regained on returning from the share dialog is consumed
    /// without a profile refresh.
    /// </summary>
    private bool isSharing = false;
    /// <summary>
    /// Set true by CheckDaily when the prize is available and false by GetDailyPrice once it is
    /// claimed.
    /// </summary>
    public static bool isDailyAviable = false;

	/// <summary>
	/// Filled by CheckError and shown by ShowWarningMessage.
	/// </summary>
	private string warningMessage = string.Empty;

    private void Start() {

        if (GameModeScript.isMultiplayer) {
            
            // The settings button keeps its vibrate animation while OpenedSettings is still 0.
            if (PlayerPrefs.GetInt("OpenedSettings", 0) == 0)
            {
                vibrateSettings.enabled = true;
            }

            // The counter stops at 11, so each panel appears at most once: the sixth multiplayer
            // Start sees 5 and shows the rate panel, the eleventh sees 10, shows the share panel
            // and stores 11, after which this block is skipped.
            if (PlayerPrefs.GetInt("Sessions", 0) < 11)
            {
                if (PlayerPrefs.GetInt("Sessions") == 5)
                {
                    panelRate.SetActive(true);
                }

                if (PlayerPrefs.GetInt("Sessions") == 10)
                {
                    panelFB.SetActive(true);
                }

                PlayerPrefs.SetInt("Sessions", PlayerPrefs.GetInt("Sessions") + 1);
            }


            // FromLogin is cleared before the alert so the mail reminder appears once per login,
            // and only while no mail is stored.
            if (PlayerPrefs.GetString("Mail", string.Empty) == string.Empty && PlayerPrefs.GetInt("FromLogin", 0) == 1)
            {
                PlayerPrefs.SetInt("FromLogin", 0);
                Utils.ShowCustomAlert(ScriptLocalization.Get("ALERT"), ScriptLocalization.Get("Please set your E-Mail address in the settings to recover your account in case of loss, Thank you!"));
            }

        }
        
        // Music defaults to on when the key has never been written.
        if (PlayerPrefs.GetInt("Music", 1) == 1)
        {
            PlayerPrefsElite.SetInt("Music", 1);
            music.Play();
        }
        

        // Runs in both modes; in single-player the refresh ends by handing over to campScene.
        UpdateEloFun();

    }

    /// <summary>
    /// A Prodemote of 1 promotes, any other non-zero value demotes, using the rank of the Elo that
    /// UpdateElo has just stored; resetting it to 0 keeps the panel from showing again on the next
    /// refresh.
    /// </summary>
    private void CheckProdemoting()
    {
        int prodemote = PlayerPrefs.GetInt("Prodemote", 0);
        Debug.Log("Prodemote: " + prodemote);
        if (prodemote != 0)
        {
			if (prodemote == 1)
            {
                Debug.Log("Promoting");
                panelProdemoted.GetComponent<PromoteDemotePanelScript>().Promote(Utils.GetRankFromElo(PlayerPrefs.GetInt("Elo")));
            }
            else
            {
                Debug.Log("Demoting");
				panelProdemoted.GetComponent<PromoteDemotePanelScript>().Demote(Utils.GetRankFromElo(PlayerPrefs.GetInt("Elo")));
            }
            
            PlayerPrefs.SetInt("Prodemote", 0);
        }
    }

	private void OnEnable(){
		username.text = PlayerPrefs.GetString("Name");

        if (GameModeScript.isMultiplayer) {
            
            // Utils.SCENE records the current scene, so the profile is refreshed only when
            // arriving from elsewhere, not when the lobby object is merely re-enabled.
            if (Utils.SCENE != "Lobby")
            {
                UpdateEloFun();
            }

            Utils.SCENE = "Lobby";

            OneSignal.ClearOneSignalNotifications();

            // The warning text is fetched again on every enable in multiplayer.
            StartCoroutine("CheckError");
        }

	}

	/// <summary>
	/// A slider value of 0 turns sound effects off; any other value turns them on.
	/// </summary>
	public void SFXSwitchChange(Slider slider)
	{
		if (slider.value == 0)
		{
			StopSFX();
		}
		else
		{
			StartSFX();
		}
	}

	public void StartSFX()
	{
		PlayerPrefsElite.SetInt("SFX", 1);
	}

	public void StopSFX()
	{
		PlayerPrefsElite.SetInt("SFX", 0);
	}

	/// <summary>
	/// Same rule as SFXSwitchChange: 0 stops the music, any other value starts it.
	/// </summary>
	public void MusicSwitchChange(Slider slider)
	{
		if (slider.value == 0)
		{
			StopMusic();
		}
		else
		{
			StartMusic();
		}
	}

	public void StartMusic()
	{
		PlayerPrefsElite.SetInt("Music", 1);
		music.Play();
	}

	public void StopMusic()
	{
        PlayerPrefsElite.SetInt("Music", 0);
        music.Stop();

	}

    public void UpdateEloFun() {
        StartCoroutine("UpdateElo");

    }

	/// <summary>
	/// Deletes every local preference, including Id and Id_Dev that all server calls depend on, so
	/// the Login scene must set them up again.
	/// </summary>
	public void ClearCloudValue(){
		PlayerPrefs.DeleteAll();
		SceneManager.LoadScene("Login",LoadSceneMode.Single);
	}

	
	/// <summary>
	/// An empty response means no warning; any other text is stored and the warning button is
	/// shown.
	/// </summary>
	IEnumerator CheckError()
	{
		WWW www = new WWW("https://www.game-server.example/triadb_php/warning.txt");

		yield return www;

		if (www.text.Equals(string.Empty))
		{
			Debug.Log("No warnings");
		}
		else
		{
			Debug.Log("Warning:" + www.text);
			warningMessage = www.text;
			warningButton.SetActive(true);

		}
		
	}



	public void ShowWarningMessage()
	{
		Utils.ShowCustomAlert("Warning!", warningMessage);
	}


    /// <summary>
    /// First step of the play chain: only a valid deck proceeds to the version check, then the
    /// device check, then the Game scene.
    /// </summary>
    public void SearchForRoom(){
        
		if (Utils.isDeckValid())
		{
			StartCoroutine("CheckServerVersion");
        }
        
        else
        {
			
			Utils.ShowCustomAlert(ScriptLocalization.Get("ALERT"), ScriptLocalization.Get("Your Deck is not valid, please check it"));
			Debug.Log("Deck not valid");
            
        }
    }
    

    /// <summary>
    /// Play continues only when the server's device id for this account equals the local Id_Dev;
    /// any other reply returns to Login.
    /// </summary>
    IEnumerator Check_ID_Device(){

        WWW www = new WWW("https://www.game-server.example/triadb_php/check_device.php?id=" + PlayerPrefs.GetInt("Id"));

        yield return www;
        Debug.Log("check_device " + www.text);
        if (www.text == PlayerPrefs.GetString("Id_Dev")) {
            
            GameModeScript.isMultiplayer = true;
            SceneManager.LoadScene("Game");

        }
        else
        {
            
            SceneManager.LoadScene("Login");
        }
        
    }

	/// <summary>
	/// Each focus gain refreshes the profile, except the first one after a share, which only clears
	/// isSharing.
	/// </summary>
	void OnApplicationFocus(bool hasFocus) {
        
        if (hasFocus)
        {
            Debug.Log("OnApplicationFocus");
            if (isSharing)
            {
                isSharing = false;
                
                   
            }
            else
            {
               
                StartCoroutine("UpdateElo");
            }
        }
        

    }


	/// <summary>
	/// The loading panel is shown at the start and hidden only on the success path; a failed
	/// request loads Login instead.
	/// </summary>
	IEnumerator UpdateElo(){

        GameObject.Find("Canvas").transform.FindChild("PanelLoading").gameObject.SetActive(true);
        
        Debug.Log("UpdateElo - " + PlayerPrefs.GetInt("Id"));
        

        WWW www = new WWW("https://www.game-server.example/triadb_php/login.php?id=" + PlayerPrefs.GetInt("Id"));
        Debug.Log("https://www.game-server.example/triadb_php/login.php?id=" + PlayerPrefs.GetInt("Id"));

        yield return www;

        Debug.Log("UpdateElo " + www.text);

        // Treats both the literal "Unable to Connect" reply and a transport error as failure.
        if (www.text == "Unable to Connect" || !String.IsNullOrEmpty(www.error))
        {
            
            Debug.Log("Loading scene login cause UPDATE_ELO_ERROR");
            SceneManager.LoadScene("Login");
        }
        else { 

            Debug.Log("Update START OK");
       
            // The record needs at least 22 fields: 0 is the device id, 1 the name, 2 the Elo, and
            // 3 to 21 the remaining stats in the order written below.
            string[] response = www.text.Split('/');



            
            Debug.Log("NAME DEBUG: " + response[1]);
            PlayerPrefsElite.SetString("Name", response[1]);
            PlayerPrefsElite.SetInt("Elo", int.Parse(response[2]));
            PlayerPrefsElite.SetString("Collection", response[3]);
            PlayerPrefsElite.SetString("Deck0", response[4]);
            PlayerPrefsElite.SetInt("Gem", int.Parse(response[5]));
            PlayerPrefsElite.SetInt("Gold", int.Parse(response[6]));
            // The minute counters stay in fields, not preferences; the Check calls further down
            // read them.
            minuteWheel = int.Parse(response[7]);
            minuteDaily = int.Parse(response[8]);
            nDaily = int.Parse(response[9]);
            minuteLastMatch = int.Parse(response[10]);
            PlayerPrefsElite.SetInt("TotalMatch", int.Parse(response[11]));
            PlayerPrefsElite.SetInt("TotalWins", int.Parse(response[12]));
            PlayerPrefsElite.SetInt("WheelWins", int.Parse(response[13]));
            PlayerPrefsElite.SetInt("CardB", int.Parse(response[14]));
            PlayerPrefsElite.SetInt("CardRare", int.Parse(response[15]));
            PlayerPrefsElite.SetInt("CardEpic", int.Parse(response[16]));
            PlayerPrefsElite.SetInt("Evo", int.Parse(response[17]));
            PlayerPrefsElite.SetInt("Dest", int.Parse(response[18]));
            PlayerPrefsElite.SetString("Mail", response[19]);

            // The mail field is left alone while the mail panel is open, so text the player is
            // typing is not overwritten.
            if (!panelMail.activeSelf)
            {
                mailInput.text = PlayerPrefs.GetString("Mail");
            }

            PlayerPrefsElite.SetInt("StarterPackB", int.Parse(response[20]));
            PlayerPrefsElite.SetInt("FbShared", int.Parse(response[21]));

            
            Debug.Log("NEW ELO:" + Utils.GetRankFromElo(int.Parse(response[2])));
            // The rank from the Elo picks the badge sprite, and the sprite name then picks the
            // particle colour.
            int eloRank = Utils.GetRankFromElo(int.Parse(response[2]));
            rankCup.text = eloRank + string.Empty;
            rankCupImage.sprite = Utils.GetBadgeFromRank(eloRank);
            
            // A sprite name other than these four leaves the particle colour as it was.
            if (rankCupImage.sprite.name == "star_yellow")
            {
                particleElo.startColor = new Color32(226, 100, 30, 100);
            }
            else if (rankCupImage.sprite.name == "star_blue")
            {
                particleElo.startColor = new Color32(255, 255, 255, 100);
            }
            else if (rankCupImage.sprite.name == "star_pink")
            {
                particleElo.startColor = new Color32(255, 255, 0, 100);
            }
            else if (rankCupImage.sprite.name == "star_black")
            {
                particleElo.startColor = new Color32(92, 206, 214, 100);
            }

            // For a range such as "1200 - 1400" and an Elo of 1250, the slider runs from 1200 to
            // 1400 and normalizedValue is 0.25, so the label shows "25%".
            string rankRange = Utils.GetEloRangeFromElo(int.Parse(response[2]));
            rankRange = rankRange.Trim();
            if (rankRange.Contains("-"))
            {
                rankRangeMin.text = rankRange.Split('-')[0].Trim();
                rankRangeMax.text = rankRange.Split('-')[1].Trim();

                rankSlider.minValue = float.Parse(rankRangeMin.text);
                rankSlider.maxValue = float.Parse(rankRangeMax.text);
                rankSlider.value = float.Parse(response[2]);

                rankSliderPerc.text = (int)(rankSlider.normalizedValue*100) + "%";
                
                // The floor is applied after the label is set. At 3% the label still reads "3%"
                // while the bar is drawn at 8%.
                if (rankSlider.normalizedValue < 0.08f)
                {
                    rankSlider.normalizedValue = 0.08f;
                }
            }
            else
            {

                // A range with no dash clears both labels and hides the slider.
                rankRangeMin.text = string.Empty;
                rankRangeMax.text = string.Empty;
                rankSlider.gameObject.SetActive(false);
            }

			// These run only after the fields and preferences above are filled, because each reads
			// them.
			CheckProdemoting();
            CheckDaily();
            CheckWheel();
            CheckLastMatch();


            // A device id other than the local Id_Dev sends the player to Login, since the account
            // is in use elsewhere.
            if (response[0] == PlayerPrefs.GetString("Id_Dev")) {
                Debug.Log("Same Device");
            }
            else
            {

                SceneManager.LoadScene("Login");
            }
            

            // The tutorial opens once, after a 0.3 second wait, and the flag is stored so it does
            // not open again.
            if (PlayerPrefs.GetInt("TutorialGame", 0) == 0)
            {
                yield return new WaitForSeconds(0.3f);
                panelTutorial.SetActive(true);
                PlayerPrefs.SetInt("TutorialGame", 1);
            }

            bar.RefreshBar();

            GameObject.Find("Canvas").transform.FindChild("ButtonAchiev").GetComponent<AchievScript>().CheckAchiev();

            

            Debug.Log("Update END OK");
            // The play button becomes usable only after a successful refresh.
            playButton.SetActive(true);
        
            playButton.GetComponent<Button>().interactable = true;
            GameObject.Find("Canvas").transform.FindChild("PanelLoading").gameObject.SetActive(false);

            if (!GameModeScript.isMultiplayer)
            {
                GameObject.Find("CanvasMenu").GetComponentInChildren<SceneManagers>().ChangeScene(campScene);
            }

        }
    }

    /// <summary>
    /// More than 1440 minutes (24 hours) since the last match shows the first-match image and sets
    /// FirstMatch to 1; otherwise both are cleared.
    /// </summary>
    public void CheckLastMatch()
    {
        if (minuteLastMatch > 1440)
        {
            firstMatchImage.SetActive(true);
            PlayerPrefsElite.SetInt("FirstMatch", 1);
        }
        else
        {
            firstMatchImage.SetActive(false);
            PlayerPrefsElite.SetInt("FirstMatch", 0);
        }
    }

    /// <summary>
    /// Example: minuteDaily 1300 leaves 140 minutes, so h is 2 and m is 20, giving "NEXT PRIZE IN 2
    /// H 20 M". A remainder of exactly 120 gives "2 H", and 60 or less shows minutes only. A value
    /// of exactly 1440 is still not available and shows "0 M".
    /// </summary>
    public void CheckDaily(){

        Debug.Log("DailyT: " +  (( 1440 ) - minuteDaily));
        Debug.Log("nDaily: " +  nDaily);

        if (minuteDaily > 1440)
        {
            Debug.Log("Daily aviable");

            isDailyAviable = true;

            //MAIN DAILY BUTTON
            GameObject.Find("Canvas").transform.FindChild("ButtonDaily").FindChild("PanelNumDaily").gameObject.SetActive(true);
            GameObject.Find("Canvas").transform.FindChild("ButtonDaily").FindChild("PanelNumDaily").GetComponentInChildren<Text>().text = "!";

            // The countdown text is cleared while the prize is waiting to be claimed.
            GameObject.Find("Canvas").transform.FindChild("PanelDaily").FindChild("Panel").FindChild("Text").GetComponentInChildren<TextMeshProUGUI>().text = string.Empty;


            GameObject.Find("Canvas").transform.FindChild("ButtonDaily").GetComponentInChildren<Animation>().enabled = true;

        }
        else
        {
            
            //MAIN DAILY BUTTON
            GameObject.Find("Canvas").transform.FindChild("ButtonDaily").FindChild("PanelNumDaily").gameObject.SetActive(false);

			if ((1440 - minuteDaily) > 60)
			{
				int h = (1440 - minuteDaily) / 60;
				int m = (1440 - minuteDaily) - (h * 60);
				if (m > 0)
				{
                    GameObject.Find("Canvas").transform.FindChild("PanelDaily").FindChild("Panel").FindChild("Text").GetComponentInChildren<TextMeshProUGUI>().text = ScriptLocalization.Get("NEXT PRIZE IN") + " " + h + " H " + m + " M";
				}
				else
				{
					GameObject.Find("Canvas").transform.FindChild("PanelDaily").FindChild("Panel").FindChild("Text").GetComponentInChildren<TextMeshProUGUI>().text =  ScriptLocalization.Get("NEXT PRIZE IN") + " " + h + " H" ;

				}
			}
			else
			{
				GameObject.Find("Canvas").transform.FindChild("PanelDaily").FindChild("Panel").FindChild("Text").GetComponentInChildren<TextMeshProUGUI>().text = ScriptLocalization.Get("NEXT PRIZE IN") + " " + (1440 - minuteDaily) + " M";
			}
        }
    }

    

    /// <summary>
    /// Steps 0, 5 and 10 give a common card, 4, 9 and 14 give gems, and the others give gold. A
    /// card step also starts its own collection upload through GetCommonCard, next to the upload
    /// started here.
    /// </summary>
    public void GetDailyPrice () {
        
		switch (nDaily)
		{
			case 0:
				GetCommonCard();
				break;
			case 1:
				PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold")+50);
				break;
			case 2:
				PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold")+100);
				break;

			case 3:
				PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold")+150);
				break;
			case 4:
				PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem")+50);
				break;
			case 5:
				GetCommonCard();
				break;
			case 6:
				PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold")+100);
				break;

			case 7:
				PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold")+150);
				break;

			case 8:
				PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold")+200);
				break;

			case 9:
				PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem")+100);
				break;
			case 10:
				GetCommonCard();
				break;
			case 11:
				PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold")+150);
				break;
			case 12:
				PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold")+200);
				break;
			case 13:
				PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold")+250);
				break;
			case 14:
				PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem")+200);
				break;
			
			default:
				break;
		}
        
        // After step 14 pays 200 gems, nDaily becomes 15 and wraps to 0, starting the cycle again.
        nDaily++;

        if (nDaily == 15)
        {
            nDaily = 0;
        }

        isDailyAviable = false;

        // Schedules a reminder push once the notification service has the player id.
        OneSignal.IdsAvailable(SendDelayedPush);
		StartCoroutine("SaveDailyCoroutine");

	}


    /// <summary>
    /// The push goes only to this user id. send_after is 1443 minutes ahead, converted to UTC and
    /// formatted in the RFC 1123 "R" pattern.
    /// </summary>
    private void SendDelayedPush(string userID, string pushToken) {
        print("UserID:" + userID);
        print("pushToken:" + pushToken);

        var notification = new Dictionary<string, object>();
        notification["contents"] = new Dictionary<string, string>() { { "en", ScriptLocalization.Get("Daily prize aviable!") } };
        notification["include_player_ids"] = new List<string>() { userID };
        notification["send_after"] = System.DateTime.Now.AddMinutes(1440 + 3).ToUniversalTime().ToString("R");

        OneSignal.PostNotification(notification, (responseSuccess) => {
            Debug.Log("Notification posted successful! Delayed by about 5 secounds to give you time to press the home button to see a notification vs an in-app alert.\n" + OneSignalPush.MiniJSON.Json.Serialize(responseSuccess));
        }, (responseFailure) => {
            Debug.Log("Notification failed to post:\n" + OneSignalPush.MiniJSON.Json.Serialize(responseFailure));
        });
    }

    /// <summary>
    /// Uploads gold, gem and nDaily. A key reply of "-1", or any reply other than "OK", loads
    /// Login; on success the loading panel closes, the daily panel plays its effect and the badge
    /// is hidden.
    /// </summary>
    IEnumerator SaveDailyCoroutine() {

        GameObject.Find("Canvas").transform.FindChild("PanelLoading").gameObject.SetActive(true);

        WWW www = new WWW("https://www.game-server.example/triadb_php/crypt_key.php");
        yield return www;
        if (www.text == "-1")
        {
            SceneManager.LoadScene("Login");
        }
        else
        {

            string num = www.text;
            // The key parameter signs the fetched key, and crypt is computed over the whole URL,
            // so crypt must be appended last; any parameter added after it would fall outside the
            // signed text.
            string call = "https://www.game-server.example/triadb_php/updateGeneric.php?id=" + PlayerPrefs.GetInt("Id") + "&gold=" + PlayerPrefs.GetInt("Gold") + "&gem=" + PlayerPrefs.GetInt("Gem") + "&daily=" + nDaily + "&id_key=" + num + "&key=" + Utils.GeneratePass(num);
            www = new WWW(call + "&crypt=" + Utils.GeneratePass(call));

            yield return www;
            Debug.Log("SaveDaily " + www.text);

            if (www.text != "OK")
            {
                SceneManager.LoadScene("Login");
            }
            else
            {
                GameObject.Find("Canvas").transform.FindChild("PanelLoading").gameObject.SetActive(false);

                GameObject.Find("Canvas").transform.FindChild("PanelDaily").gameObject.SetActive(true);
                GameObject.Find("Canvas").transform.FindChild("PanelDaily").FindChild("Panel").GetComponent<DailyScript>().ShowEffectDaily();


                bar.RefreshBar();

                GameObject.Find("Canvas").transform.FindChild("ButtonDaily").FindChild("PanelNumDaily").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Example: minuteWheel 300 leaves 180 minutes, so h is 3 and m is 0, giving "3 H". The chest
    /// button is enabled only while the wheel is unavailable, and the star display only while it is
    /// available.
    /// </summary>
    public void CheckWheel(){

        if (minuteWheel > 480)
        {
            Debug.Log("Wheel aviable! (" + minuteWheel + ")");
            wheelButton.GetComponentInChildren<Text>().text = string.Empty;
            wheelButton.interactable = true;
            wheelButton.transform.FindChild("Chest").GetComponent<Button>().enabled = false;
            wheelButton.transform.FindChild("Stars").gameObject.SetActive(true);
            wheelButton.GetComponent<ButtonWheelScript>().CheckStars(PlayerPrefsElite.GetInt("WheelWins"));
            PlayerPrefsElite.SetInt("IsWheelAviable", 1);
            
        }
        else
        {
            wheelButton.interactable = false;
            wheelButton.transform.FindChild("Chest").GetComponent<Button>().enabled = true;
            PlayerPrefsElite.SetInt("IsWheelAviable", 0);
            wheelButton.transform.FindChild("Stars").gameObject.SetActive(false);
            Debug.Log("Wheel -" + minuteWheel + " minutes");

			if ((480 - minuteWheel) > 60)
			{
				int h = (480 - minuteWheel) / 60;
				int m = (480 - minuteWheel) - (h * 60);
				if (m > 0)
				{
					wheelButton.GetComponentInChildren<Text>().text = h + " H " + m + " M";
				}
				else
				{
					wheelButton.GetComponentInChildren<Text>().text = h + " H";
				}
			}
			else
			{
				wheelButton.GetComponentInChildren<Text>().text = (480 - minuteWheel) + " M";
			}
        }
    }

    public void ShowWheel()
    {
        Utils.ShowCustomAlert(string.Empty, "COMING SOON");
    }

    /// <summary>
    /// Both controls are disabled while the mail is checked and sent. Spaces are removed, and the
    /// check only needs an '@' and a '.' somewhere in the text; a failed check re-enables the
    /// controls.
    /// </summary>
    public void RegisterMail()
    {
        mailButton.interactable = false;
        mailInput.interactable = false;
        mailInput.text = mailInput.text.Replace(" ", string.Empty);
        string mail = mailInput.text;

        if (!mail.Contains("@") || !mail.Contains("."))
        {
            Utils.ShowCustomAlert(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("THE ENTERED MAIL IS NOT VALID!"));

            mailInput.interactable = true;

            mailButton.interactable = true;
        }
        else
        {
            StartCoroutine("RegisterMailCoroutine");
        }
    }

    /// <summary>
    /// The mail is lowercased and URL-escaped. The controls are re-enabled in both outcomes; on
    /// success the grandparent panel of the input closes and the profile is refreshed.
    /// </summary>
    IEnumerator RegisterMailCoroutine()
    {
        WWW www = new WWW("https://www.game-server.example/triadb_php/register_mail.php?id=" + PlayerPrefs.GetInt("Id") + "&mail=" + WWW.EscapeURL(mailInput.text.ToLower()));

        yield return www;
        Debug.Log("RegisterMailCoroutine " + www.text);


        mailButton.interactable = true;
        mailInput.interactable = true;

        if (www.text == "-1" || !String.IsNullOrEmpty(www.error))
        {
            Utils.ShowCustomAlert(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("SERVER ERROR!"));
        }
        else
        {
            mailInput.transform.parent.parent.gameObject.SetActive(false);
            Utils.ShowCustomAlert(ScriptLocalization.Get("COMPLETE"), ScriptLocalization.Get("YOUR MAIL IS NOW REGISTERED!"));
            UpdateEloFun();
        }
    }

    /// <summary>
    /// A reply that is not an integer, or a server version higher than Utils.SERVER_VERSION, loads
    /// Login; an equal or lower server version continues to the device check.
    /// </summary>
    IEnumerator CheckServerVersion() {
        
        GameObject.Find("Canvas").transform.FindChild("PanelLoading").gameObject.SetActive(true);
		
        WWW www = new WWW("https://www.game-server.example/triadb_php/version_int.txt");
        yield return www;
		
        int versionServer;
        if (!int.TryParse(www.text, out versionServer))
        {
            Debug.Log("Error checking server version");
            SceneManager.LoadScene("Login");
        }
        else{
            
            Debug.Log("Server version:" + versionServer + " Client version: " + Utils.SERVER_VERSION);
            if (Utils.SERVER_VERSION >= versionServer)
            {
                Debug.Log("Same Version");
                StartCoroutine("Check_ID_Device");
            }
            else
            {
                
                SceneManager.LoadScene("Login");
            }
           
            
        }

    }



    /// <summary>
    /// isSharing is set before the dialog opens so that the focus gain on return does not trigger a
    /// refresh.
    /// </summary>
    public void ShareOnFB()
    {
        isSharing = true;

        FB.ShareLink(
            new System.Uri("http://share.example/app"),
            "Triad Battle",
            "Prepare to fight with your cards!",
            new System.Uri("http://images.example/share.png"),
            ShareCallback
           );
        
    }

    /// <summary>
    /// The reward is paid only in the last branch: not cancelled, no error and no PostId. It is 500
    /// gold and is granted only while FbShared is 0.
    /// </summary>
    void ShareCallback(IShareResult result)
    {
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            // Print post identifier of the shared content
            Debug.Log(result.PostId);
        }
        else
        {
            // FbShared is not set to 1 until the server confirms the save, so the gold can be
            // granted again before SaveShareCoroutine finishes.
            if (PlayerPrefsElite.GetInt("FbShared") == 0)
            {
                PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + 500);
                PlayerPrefs.Save();

                StartCoroutine("SaveShareCoroutine");
            }

            Debug.Log("ShareLink success!");
        }
    }

    /// <summary>
    /// Sends gold with fbshare=1 using the same key-then-signed-call pattern. On "OK" FbShared
    /// becomes 1 and the profile is refreshed, replacing local values with the server's.
    /// </summary>
    IEnumerator SaveShareCoroutine()
    {
		Debug.Log("--------------- SaveShare START ---------------");
        GameObject.Find("Canvas").transform.FindChild("PanelLoading").gameObject.SetActive(true);

        WWW www = new WWW("https://www.game-server.example/triadb_php/crypt_key.php");
		yield return www;
		if (www.text == "-1")
		{
			SceneManager.LoadScene("Login");
		}
		else
		{

			string num = www.text;
            string call = "https://www.game-server.example/triadb_php/updateGeneric.php?id=" + PlayerPrefs.GetInt("Id") + "&gold=" + PlayerPrefs.GetInt("Gold") + "&fbshare=1&id_key=" + num + "&key=" + Utils.GeneratePass(num);
            www = new WWW(call + "&crypt=" + Utils.GeneratePass(call));

            yield return www;
            Debug.Log("--------------- SaveShare END:" + www.text + " ---------------");
			if (www.text != "OK")
			{
				SceneManager.LoadScene("Login");
			}
			else
			{
                GameObject.Find("Canvas").transform.FindChild("PanelLoading").gameObject.SetActive(false);
				bar.RefreshBar();

                PlayerPrefsElite.SetInt("FbShared", 1);

                UpdateEloFun();
                
            }
        }

    }

    /// <summary>
    /// Adds one copy of a random common card to the collection, saves, and starts the upload.
    /// ShowNewCard then waits for that upload's loading panel to close before revealing the card.
    /// </summary>
    public void GetCommonCard()
    {
        opened = XmlReaderScript.pickRandomCommon();
        Utils.ModifyCollection(opened.id, 1);
        PlayerPrefs.Save();
        SaveShop();
        cardFound = 1;
        StartCoroutine("ShowNewCard");
    }

    public void SaveShop() {
        StartCoroutine("SaveShopCoroutine");
    }

    /// <summary>
    /// Uploads the collection string, gold, gem and StarterPackB; any reply other than "OK" loads
    /// Login.
    /// </summary>
    IEnumerator SaveShopCoroutine()
	{

        GameObject.Find("Canvas").transform.FindChild("PanelLoading").gameObject.SetActive(true);

        WWW www = new WWW("https://www.game-server.example/triadb_php/crypt_key.php");
		yield return www;
		if (www.text == "-1")
		{
			SceneManager.LoadScene("Login");
		}
		else
		{

			string num = www.text;
            string req = "https://www.game-server.example/triadb_php/updateGeneric.php?id=" + PlayerPrefs.GetInt("Id") + "&collection=" + PlayerPrefs.GetString("Collection") + "&gold=" + PlayerPrefs.GetInt("Gold") + "&gem=" + PlayerPrefs.GetInt("Gem") + "&starterOffer=" + PlayerPrefs.GetInt("StarterPackB") + "&id_key=" + num + "&key=" + Utils.GeneratePass(num);
            www = new WWW(req + "&crypt=" + Utils.GeneratePass(req));

            yield return www;
			Debug.Log("SaveShop " + www.text);
			if (www.text != "OK")
			{
				SceneManager.LoadScene("Login");
			}
			else
			{
                GameObject.Find("Canvas").transform.FindChild("PanelLoading").gameObject.SetActive(false);

                bar.RefreshBar();
            }
        }
	}

    IEnumerator ShowNewCard() {
        // Polls every 0.1 seconds, so the card appears only after the loading panel is hidden by a
        // successful save.
        while (GameObject.Find("Canvas").transform.FindChild("PanelLoading").gameObject.activeSelf)
        {
            yield return new WaitForSeconds(0.1f);
        }

        panelNewCard.SetActive(true);
        cardPrefab.GetComponent<CardScript>().setCard(opened);
        particleComm.SetActive(true);
	}

    public GameObject panelNewCard;
    public GameObject cardPrefab;
    public GameObject particleComm;
    public GameObject campScene;
    private int cardFound;
    /// <summary>
    /// The card picked by GetCommonCard, kept so ShowNewCard can display it after the wait.
    /// </summary>
    private Card opened;

}
