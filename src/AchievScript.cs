/*
 * Shows achievement progress and handles reward redemption. CheckAchiev starts UpdateAchiev, which
 * downloads each achievement's redeemed flag into PlayerPrefsElite keys "ac_" plus the id;
 * CheckLocalAchiev then compares local counters with fixed thresholds, fills progress bars,
 * enables redeem buttons and updates the badge count. RedeemAchiev, called with one entry, credits
 * gold or gems locally, marks the entry as done and starts SetAchiev, which fetches a key and
 * reports the redemption and the new balances. Error replies send the player to the Login scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class AchievScript : MonoBehaviour
{
    /// <summary>
    /// Parent of the achievement entries; each is a child named "ac_" plus its id and holds a
    /// redeem button, an optional Slider, and a Prize object with a text and an image.
    /// </summary>
    public GameObject ScrollV;
    /// <summary>
    /// Badge that shows, in NumberText, how many achievements are ready to redeem; Aviable is the
    /// animation that loops while the badge is shown.
    /// </summary>
    public GameObject NumberPanel;
    public Text NumberText;
    public Animation Aviable;
    /// <summary>
    /// Sprite placed on a button's icon to show that an achievement has been redeemed.
    /// </summary>
    public Sprite completed;
    public GameObject panelLoading;

    /// <summary>
    /// Id of the achievement being redeemed; SetAchiev reads it when it builds its request and
    /// resets it to 0 after success.
    /// </summary>
    private int idAchiev = 0;

    /// <summary>
    /// Number of entries in the last reply; CheckLocalAchiev walks ids 1 to this value.
    /// </summary>
    private int totalAchiev;

    /// <summary>
    /// Starts the coroutine by its name, so it can also be stopped by that name.
    /// </summary>
    public void CheckAchiev() {
        StartCoroutine("UpdateAchiev");
    }


    #region SERVER

    /// <summary>
    /// Expects a reply made of "id/value" entries, each followed by ';'. For example, "1/0;2/1;"
    /// stores ac_1 = 0 and ac_2 = 1 and sets totalAchiev to 2. A reply of "-1" or an empty reply
    /// opens the Login scene, and a value that is not an integer makes int.Parse throw before
    /// CheckLocalAchiev is reached.
    /// </summary>
    IEnumerator UpdateAchiev() {
        Debug.Log("CheckAchiev: " + PlayerPrefs.GetInt("Id"));
        WWW www = new WWW("https://www.cardgame-server.example/triadb_php/achiev.php?id=" + PlayerPrefs.GetInt("Id"));
        yield return www;

        Debug.Log("CheckAchiev: " + www.text);

        if (www.text == "-1" || www.text == string.Empty) {
            SceneManager.LoadScene("Login");
        }
        else {
            string achievs = www.text;
            Debug.Log("Achiev OK");
            //removed last colon
            achievs = achievs.Substring(0, achievs.Length - 1);
            // Without dropping the trailing ';' first, the split would end with an empty entry,
            // and its Split('/')[1] would be out of range.
            string[] achievsAr = achievs.Split(';');
            totalAchiev = achievsAr.Length;
            for (int i = 0; i < achievsAr.Length; i++) {
                PlayerPrefsElite.SetInt("ac_" + achievsAr[i].Split('/')[0], int.Parse(achievsAr[i].Split('/')[1]));
            }
            CheckLocalAchiev();
        }
    }

    #endregion


    /// <summary>
    /// For each id from 1 to totalAchiev, a stored 0 means not yet redeemed: the matching counter
    /// is compared with its threshold, and reaching it hides the bar and shows the redeem button;
    /// otherwise the bar shows the counter out of the threshold. Any other stored value shows the
    /// entry as done. ScrollV needs a child for every id in that range.
    /// </summary>
    void CheckLocalAchiev() {
        // Counts achievements that have been reached but not yet redeemed; this is the number
        // shown on the badge.
        int achievNotDone = 0;
        for (int i = 1; i <= totalAchiev; i++) {
            if (PlayerPrefsElite.GetInt("ac_" + i) == 0) {

                bool completedAchiev = false;

                //MODE BATTLE
                if (i == 1) {
                    // Each id tests its counter with "greater than threshold minus one", so
                    // reaching the threshold counts: TotalWins 10 completes id 2, while 4 shows a
                    // bar at 4 of 10. Ids 1 to 4 use TotalWins with thresholds 1, 10, 100 and
                    // 1000.
                    if (PlayerPrefsElite.GetInt("TotalWins") > 0) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("TotalWins"), 1);
                }
                if (i == 2) {
                    if (PlayerPrefsElite.GetInt("TotalWins") > 9) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("TotalWins"), 10);
                }
                if (i == 3) {
                    if (PlayerPrefsElite.GetInt("TotalWins") > 99) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("TotalWins"), 100);
                }
                if (i == 4) {
                    if (PlayerPrefsElite.GetInt("TotalWins") > 999) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("TotalWins"), 1000);
                }


                //MODE COLLECTION
                if (i == 5) {
                    // Ids 5 to 7 use CardB with thresholds 1, 50 and 200.
                    if (PlayerPrefsElite.GetInt("CardB") > 0) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("CardB"), 1);
                }
                if (i == 6) {
                    if (PlayerPrefsElite.GetInt("CardB") > 49) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("CardB"), 50);
                }
                if (i == 7) {
                    if (PlayerPrefsElite.GetInt("CardB") > 199) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("CardB"), 200);
                }
                if (i == 8) {
                    // Ids 8 to 10 use CardRare with thresholds 1, 5 and 15.
                    if (PlayerPrefsElite.GetInt("CardRare") > 0) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("CardRare"), 1);
                }
                if (i == 9) {
                    if (PlayerPrefsElite.GetInt("CardRare") > 4) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("CardRare"), 5);
                }
                if (i == 10) {
                    if (PlayerPrefsElite.GetInt("CardRare") > 14) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("CardRare"), 15);
                }
                if (i == 11) {
                    // Ids 11 to 13 use CardEpic with thresholds 1, 3 and 5.
                    if (PlayerPrefsElite.GetInt("CardEpic") > 0) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("CardEpic"), 1);
                }
                if (i == 12) {
                    if (PlayerPrefsElite.GetInt("CardEpic") > 2) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("CardEpic"), 3);
                }
                if (i == 13) {
                    if (PlayerPrefsElite.GetInt("CardEpic") > 4) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("CardEpic"), 5);
                }
                if (i == 14) {
                    // Ids 14 to 16 use Evo with thresholds 1, 10 and 30.
                    if (PlayerPrefsElite.GetInt("Evo") > 0) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("Evo"), 1);
                }
                if (i == 15) {
                    if (PlayerPrefsElite.GetInt("Evo") > 9) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("Evo"), 10);
                }
                if (i == 16) {
                    if (PlayerPrefsElite.GetInt("Evo") > 29) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("Evo"), 30);
                }
                if (i == 17) {
                    // Ids 17 to 19 use Dest with thresholds 1, 50 and 200.
                    if (PlayerPrefsElite.GetInt("Dest") > 0) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("Dest"), 1);
                }
                if (i == 18) {
                    if (PlayerPrefsElite.GetInt("Dest") > 49) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("Dest"), 50);
                }
                if (i == 19) {
                    if (PlayerPrefsElite.GetInt("Dest") > 199) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("Dest"), 200);
                }
                if (i == 20) {
                    // Id 20 uses MaxL with threshold 1; ids above 20 match no branch, so their
                    // entries are left unchanged while unredeemed.
                    if (PlayerPrefsElite.GetInt("MaxL") > 0) {
                        completedAchiev = true;
                        achievNotDone++;
                        HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);
                    }
                    else SetBar(ScrollV.transform.FindChild("ac_" + i).gameObject, PlayerPrefsElite.GetInt("MaxL"), 1);
                }


                //SHOW REDEEM BUTTON
                if (completedAchiev) {
                    // Only entries that were reached get their redeem button activated; an
                    // unreached entry keeps the button's current active state.
                    ScrollV.transform.FindChild("ac_" + i).FindChild("UNM_Button_01_B").gameObject.SetActive(true);
                }

            }
            else {
                //SHOW AS DONE
                ScrollV.transform.FindChild("ac_" + i).transform.FindChild("UNM_Button_01_B").GetComponent<Image>().enabled = false;
                // With both the Image and the Button disabled, the object stays visible only
                // through its child icon, which receives the completed sprite, and it no longer
                // responds to clicks.
                ScrollV.transform.FindChild("ac_" + i).transform.FindChild("UNM_Button_01_B").GetComponent<Button>().enabled = false;

                ScrollV.transform.FindChild("ac_" + i).transform.FindChild("UNM_Button_01_B").gameObject.SetActive(true);

                ScrollV.transform.FindChild("ac_" + i).transform.FindChild("UNM_Button_01_B").GetChild(0).GetComponent<Image>().sprite = completed;
                HideBar(ScrollV.transform.FindChild("ac_" + i).gameObject);

            }
        }

        //NUMBER IN ALERT
        if (achievNotDone > 0) {
            // A non-zero count shows the badge and loops the animation; a zero count stops the
            // animation and hides the badge.
            NumberPanel.SetActive(true);
            NumberText.text = achievNotDone + "";

            Aviable.enabled = true;
            Aviable.wrapMode = WrapMode.Loop;
            Aviable.Play();
        }
        else {
            Aviable.Stop();
            NumberPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the first active Slider under go. maxValue is set before value so the value is not
    /// clamped to an older maximum, and the label under the slider shows the raw count. Does
    /// nothing when no active slider is found, which is the case after HideBar.
    /// </summary>
    public void SetBar(GameObject go, int actual, int max) {
        Slider slider = go.GetComponentInChildren<Slider>();
        if (slider != null) {
            slider.maxValue = max;
            slider.value = actual;
            slider.gameObject.GetComponentInChildren<TextMeshProUGUI>().text = actual + "";
        }
    }

    /// <summary>
    /// Deactivates the first active Slider under go; GetComponentInChildren skips inactive objects
    /// by default, so later SetBar and HideBar calls on the same entry no longer find that slider.
    /// </summary>
    public void HideBar(GameObject go) {
        if (go.GetComponentInChildren<Slider>() != null){
            go.GetComponentInChildren<Slider>().gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// Disables the animation component without hiding the badge.
    /// </summary>
    public void StopAnimation() {
        Aviable.enabled = false;
    }

    /// <summary>
    /// Called with one achievement entry; its name must be "ac_" followed by the id and its Prize
    /// text must be an integer, or int.Parse throws before anything changes. The button is disabled
    /// and marked as done before the server replies.
    /// </summary>
    public void RedeemAchiev(GameObject achiev) {
        idAchiev = int.Parse(achiev.name.Replace("ac_", ""));
        int gain = int.Parse(achiev.transform.FindChild("Prize").FindChild("Text").GetComponent<TMPro.TextMeshProUGUI>().text);

        // The loading panel stays up until SetAchiev succeeds; an error reply opens the Login
        // scene instead.
        panelLoading.SetActive(true);
        achiev.transform.FindChild("UNM_Button_01_B").GetComponent<Image>().enabled = false;
        achiev.transform.FindChild("UNM_Button_01_B").GetComponent<Button>().enabled = false;
        //show as done
        achiev.transform.FindChild("UNM_Button_01_B").GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = completed;

        //FACCIO AL PROF, MA I CLIENTI POSSONO MODIFICARE IL VALORE!??!?!?!?!?!?!?!?!?!
        string spriteName = achiev.transform.FindChild("Prize").FindChild("Image").GetComponent<UnityEngine.UI.Image>().sprite.name;
        // The prize kind comes from the prize image's sprite name: that one name means gold and
        // any other sprite means gems. Each balance is read with PlayerPrefs and written with
        // PlayerPrefsElite, and SetAchiev later sends the values read with PlayerPrefs.
        if (spriteName.Equals("UNM_ColorIcons_0")) {
            Debug.Log("Redeem Achiev #" + idAchiev + " prize: " + gain + " Gold");
            PlayerPrefsElite.SetInt("Gold", PlayerPrefs.GetInt("Gold") + gain);
        }
        else {
            Debug.Log("Redeem Achiev #" + idAchiev + " prize: " + gain + " Gems");
            PlayerPrefsElite.SetInt("Gem", PlayerPrefs.GetInt("Gem") + gain);
        }

        // Hides the bar through the parsed id, which finds the same entry that was passed in.
        HideBar(ScrollV.transform.FindChild("ac_" + idAchiev).gameObject);
        // Started by name, like UpdateAchiev.
        StartCoroutine("SetAchiev");
    }

    /// <summary>
    /// Makes two requests in order: it fetches a key, then sends the redemption with that key and
    /// Utils.GeneratePass of it. A key reply of "-1", or a redemption reply from "-1" to "-4",
    /// opens the Login scene; any other reply refreshes the top bar and clears idAchiev.
    /// </summary>
    IEnumerator SetAchiev() {
        WWW www = new WWW("https://www.cardgame-server.example/triadb_php/crypt_key.php");
        yield return www;
        if (www.text == "-1") {
            SceneManager.LoadScene("Login");
        }
        else {
            string idKey = www.text;
            // idAchiev and the balances are read only after the key reply arrives, so they must
            // still hold this redemption's values at that point.
            string call = "https://www.cardgame-server.example/triadb_php/achiev_redeem.php?id_user=" + PlayerPrefs.GetInt("Id") +
                                                                                        "&id_achiev=" + idAchiev +
                                                                                        "&gold=" + PlayerPrefs.GetInt("Gold") +
                                                                                        "&gem=" + PlayerPrefs.GetInt("Gem") +
                                                                                        "&id_key=" + idKey +
                                                                                        "&key=" + Utils.GeneratePass(idKey);

            // The crypt value is GeneratePass computed over the whole query built so far, so it
            // must be the last parameter appended.
            www = new WWW(call + "&crypt=" + Utils.GeneratePass(call));
            yield return www;

            Debug.Log("SetAchiev " + www.text);
            if (www.text == "-1" || www.text == "-2" || www.text == "-3" || www.text == "-4") {
                SceneManager.LoadScene("Login");
            }
            else {
                // TopBar is found under Canvas by name and refreshed so it shows the new balances.
                GameObject.Find("Canvas").transform.FindChild("TopBar").GetComponent<TopBarScript>().RefreshBar();
                panelLoading.SetActive(false);
                Debug.Log("Saved Achiev: " + www.text);
                idAchiev = 0;
            }
        }
    }
}
