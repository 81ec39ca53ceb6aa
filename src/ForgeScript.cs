/*
 * Drives card evolution. DragHandler calls OnCardPlaced when the drag proxy lands in a forge Slot,
 * which fills Slot2 with the next-level card and writes a gold price into ForgeCost. UpgradeCard
 * then reads the card in Slot1 and treats ForgeCost's text as the price: it spends gold, updates
 * the local collection and deck, and starts SaveForgeCoroutine. That coroutine checks the device,
 * fetches a key, uploads the new state and finally resets the screen through CancelForge.
 * ForgeCost's text is the state shared between placing and upgrading, so it must be set before
 * UpgradeCard runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine.Analytics;

public class ForgeScript : MonoBehaviour {

	/// <summary>
	/// CancelForge moves this object back under Canvas at (-50,-50,0).
	/// </summary>
	public GameObject prefabCard;
    public SceneManagers sm;
    public GameObject ContentForge;
    public GameObject TextWithout;
    public GameObject ButtonForge;
    public GameObject ButtonCancel;
    public GameObject ButtonBack;
    public GameObject topBar;
    public Transform CardTransform;
    public Transform CardTransformForged;
    public GameObject PanelForged;
    public GameObject Slot1;
    public GameObject Slot2;
    public GameObject QuesionMark;
    public Text ForgeCost;
    private string[] collectionSplit;
    private int filledSlots = 0;

    private void OnEnable()
    {
        // The collection list is reloaded every time the screen is enabled.
        this.GetComponent<EnhancedScrollerDemos.SuperSimpleDemo.SimpleScrollerScriptForge>().LoadCollectionData();
        Utils.CheckConnection();
    }
    /// <summary>
    /// Puts the screen back in its empty state: removes the preview, hides Forge and Cancel, and
    /// shows Back and the question mark.
    /// </summary>
    public void CancelForge(){
        prefabCard.transform.SetParent(GameObject.Find("Canvas").transform);
        prefabCard.transform.position = new Vector3(-50, -50, 0);
        for (int i = 0; i < Slot2.transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays constant while the
            // loop walks the children by index.
            Destroy(Slot2.transform.GetChild(i).gameObject);
        }
        ButtonForge.SetActive(false);
        ButtonCancel.SetActive(false);
        ButtonBack.SetActive(true);
        QuesionMark.SetActive(true);
    }
    public void ShowTip(bool show)
    {
        if (show)
        {
            TextWithout.SetActive(true);
        }
        else
        {
            TextWithout.SetActive(false);
        }
    }

    private GameObject CreateCardObjectFromId(int id)
    {
        // Each call loads CardPrefab from Resources and fills it with the card that
        // XmlReaderScript returns for the id string.
        GameObject AdaptedPrefab = Instantiate(Resources.Load("CardPrefab") as GameObject, new Vector3(0, 0, 0), Quaternion.identity);
        Card cardToPlace = XmlReaderScript.getCardFromID(id + "");
        AdaptedPrefab.GetComponent<CardScript>().setCard(cardToPlace);
        return AdaptedPrefab;
    }

    public void OnCardPlaced(Card cardToUpgrade)
    {
        QuesionMark.SetActive(false);
        // The evolved card is id+1, an assumption UpgradeCard shares; a card with id 40 previews
        // card 41.
        GameObject AdaptedPrefab = CreateCardObjectFromId(cardToUpgrade.id+1);
        AdaptedPrefab.GetComponent<DragHandler>().enabled = false;
        AdaptedPrefab.transform.parent = Slot2.transform;
        // Scale is reset after reparenting, since assigning transform.parent keeps the world
        // transform.
        AdaptedPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
        AdaptedPrefab.transform.Find("Front").Find("TextQuantity").gameObject.SetActive(false);
        Slot2.gameObject.SetActive(true);
        // Costs for level 0 and 1 are Common 100/500, Rare 300/1000 and Epic 1000/5000; a Rare at
        // level 1 shows "1000". Any other rarity or level leaves the previous text in place.
        if (cardToUpgrade.rarity == Rarity.Common)
        {
            if (cardToUpgrade.level == 0)
            {
                ForgeCost.text = "100";
            }
            if (cardToUpgrade.level == 1)
            {
                ForgeCost.text = "500";
            }
        }
        if (cardToUpgrade.rarity == Rarity.Rare)
        {
            if (cardToUpgrade.level == 0)
            {
                ForgeCost.text = "300";
            }
            if (cardToUpgrade.level == 1)
            {
                ForgeCost.text = "1000";
            }
        }
        if (cardToUpgrade.rarity == Rarity.Epic)
        {
            if (cardToUpgrade.level == 0)
            {
                ForgeCost.text = "1000";
            }
            if (cardToUpgrade.level == 1)
            {
                ForgeCost.text = "5000";
            }
        }
        ButtonForge.SetActive(true);
        ButtonCancel.SetActive(true);
        ButtonBack.SetActive(false);
    }
    public void UpgradeCard(){

        Debug.Log("Card to upgrade " + Slot1.transform.GetComponentInChildren<CardScript>().card.name + 
            " ID " + Slot1.transform.GetComponentInChildren<CardScript>().card.id + " at cost " + ForgeCost.text);
        // ForgeCost.text must hold an integer or int.Parse throws. Example: 1200 gold and a cost
        // of 1000 leave 200.
        if (PlayerPrefs.GetInt("Gold") >= int.Parse(ForgeCost.text))
        {
            Debug.Log("Card upgraded");
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") - int.Parse(ForgeCost.text));
            GameObject.Find("TopBar").GetComponent<TopBarScript>().RefreshBar();
            // Level 0 consumes 2 copies and level 1 consumes 3; one copy of id+1 is added either
            // way. Example: a level-0 card with id 12 gives 12 −2 and 13 +1.
            if (Slot1.transform.GetComponentInChildren<CardScript>().card.level == 0)
            {
                Utils.ModifyCollection(Slot1.transform.GetComponentInChildren<CardScript>().card.id, -2);
            }
            else if (Slot1.transform.GetComponentInChildren<CardScript>().card.level == 1)
            {
                Utils.ModifyCollection(Slot1.transform.GetComponentInChildren<CardScript>().card.id, -3);
            }
            Utils.ModifyCollection(Slot1.transform.GetComponentInChildren<CardScript>().card.id+1, 1);
            // The forged panel is set before the coroutine starts, because the coroutine reads
            // this card's level.
            CardTransformForged.GetComponent<CardScript>().setCard(XmlReaderScript.getCardFromID((Slot1.transform.GetComponentInChildren<CardScript>().card.id + 1) + ""));

            // Only Deck0 is checked, and any copy of the old id is replaced by id+1.
            if (Utils.isCardInDeck(Slot1.transform.GetComponentInChildren<CardScript>().card.id, PlayerPrefs.GetString("Deck0")))
            {
                Debug.Log("ISCARDINDECK");
                
                string updatedDeck = Utils.replaceCardInDeck(Slot1.transform.GetComponentInChildren<CardScript>().card.id, Slot1.transform.GetComponentInChildren<CardScript>().card.id + 1, PlayerPrefs.GetString("Deck0"));
                Debug.Log("updatedDeck " + updatedDeck);
                PlayerPrefs.SetString("Deck0", updatedDeck);
            }
            Analytics.CustomEvent("Evolve", new Dictionary<string, object>

                {
                    { "user", PlayerPrefs.GetInt("Id") + "" },
                    { "rarity", CardTransformForged.GetComponent<CardScript>().card.GetRarityString()},
                    { "level", CardTransformForged.GetComponent<CardScript>().card.level }
                    
                });

            // The local changes are saved before the network calls, so they remain even if a later
            // step loads Login.
            PlayerPrefs.Save();
            StartCoroutine("SaveForgeCoroutine");
        }
        else
        {
            Debug.Log("Not enough golds -> Shop");
            // Without enough gold, nothing changes and the shop opens.
            sm.GoToShop();
        }
    }

    /// <summary>
    /// Three requests run in order (device check, key, upload); a mismatch or a failed reply at any
    /// step loads Login.
    /// </summary>
    IEnumerator SaveForgeCoroutine()
    {
        GameObject.Find("Canvas").transform.FindChild("PanelLoading").gameObject.SetActive(true);
        WWW www = new WWW("https://www.cardgame.example/api/check_device.php?id=" + PlayerPrefs.GetInt("Id"));

        yield return www;


        Debug.Log("check_device " + www.text);

        // The reply must equal the stored Id_Dev.
        if (www.text == PlayerPrefs.GetString("Id_Dev"))
        {
            www = new WWW("https://www.cardgame.example/api/crypt_key.php");
            yield return www;

            if (www.text == "-1")
            {
                SceneManager.LoadScene("Login");
            }
            else
            {
                // A forged card that reaches level 2 adds one to MaxL, which the achievement check
                // below compares to 1.
                if (CardTransformForged.GetComponent<CardScript>().card.level == 2)
                {
                    PlayerPrefsElite.SetInt("MaxL", PlayerPrefsElite.GetInt("MaxL") + 1);
                }
                string idKey = www.text;
                // The query carries id, collection, gold, Deck0, key id, the derived key, the
                // forge flag and evoMaxLevel; the whole URL is then hashed and appended as crypt.
                string call = "https://www.cardgame.example/api/updateGeneric.php?id=" + PlayerPrefs.GetInt("Id") + "&collection=" + PlayerPrefs.GetString("Collection") +
                    "&gold=" + PlayerPrefs.GetInt("Gold") + "&deck0=" + PlayerPrefs.GetString("Deck0") +
                    "&id_key=" + idKey + "&key=" + Utils.GeneratePass(idKey) + "&forge=1&evoMaxLevel=" + PlayerPrefs.GetInt("MaxL", 0);
                www = new WWW(call+"&crypt="+Utils.GeneratePass(call));

                yield return www;
                Debug.Log("SaveForge " + www.text);
                // Any reply other than "OK" loads Login.
                if (www.text != "OK")
                {
                    Debug.Log(www.text);
                    SceneManager.LoadScene("Login");
                }
                else
                {
                    GameObject.Find("Canvas").transform.FindChild("PanelLoading").gameObject.SetActive(false);
                    PanelForged.SetActive(true);
                    topBar.GetComponent<TopBarScript>().RefreshBar();

                    CancelForge();

                    this.GetComponent<EnhancedScrollerDemos.SuperSimpleDemo.SimpleScrollerScriptForge>().LoadCollectionData();

                    // The Evo counter triggers popups only at exactly 1, 10 and 30; the 11th
                    // evolution shows none.
                    PlayerPrefsElite.SetInt("Evo", PlayerPrefsElite.GetInt("Evo") + 1);
                    if (PlayerPrefsElite.GetInt("Evo") == 1)
                    {
                        Utils.ShowPopDown(ScriptLocalization.Get("Lab Rat"), ScriptLocalization.Get("Evolve 1 Card"));
                    }
                    else if(PlayerPrefsElite.GetInt("Evo") == 10)
                    {
                        Utils.ShowPopDown(ScriptLocalization.Get("Scientist"), ScriptLocalization.Get("Evolve 10 Cards"));
                    }
                    else if(PlayerPrefsElite.GetInt("Evo") == 30)
                    {
                        Utils.ShowPopDown("Charles Darwin", ScriptLocalization.Get("Evolve 30 Cards"));
                    }
                    // Shown only when MaxL has just become 1 and this forged card is at level 2.
                    if (PlayerPrefsElite.GetInt("MaxL") == 1 && CardTransformForged.GetComponent<CardScript>().card.level == 2)
                    {
                        Utils.ShowPopDown(ScriptLocalization.Get("Big Boy"), ScriptLocalization.Get("Evolve a card to max level"));
                    }
                }
            }
        }
        else
        {
            SceneManager.LoadScene("Login");
        }
    }

}
