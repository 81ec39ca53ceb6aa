/*
 * Runs the in-game shop. It opens a confirm panel for each of nine priced items, charges gold or
 * gems kept in PlayerPrefs, opens random packs or sells fixed slot cards, and converts gems to
 * gold. Each spend or gain is followed by SaveShop, whose coroutine sends the collection and
 * balances to a server; a bad key or a non-"OK" reply sends the player to the Login scene. BuyItem
 * must run before ConfirmBuy, because it records the chosen item. The new-card reveal waits on
 * isLoading, so it appears only after the save succeeds, and paid store purchases add currency and
 * then register themselves with the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Purchasing;
using I2.Loc;
public class ShopScript : MonoBehaviour {

    /// <summary>
    /// Supplies the cards on offer for items 6, 7 and 8 through Slot1Card, Slot2Card and Slot3Card.
    /// </summary>
    public ShopCardRotationScript scrs;
    public AudioSource MoneySound;
    public GameObject PanelSpecialOffer;
    public GameObject panelNewCard, cardPrefab;
    public GameObject particleComm, particleRare, particleEpic;
    public GameObject topBar;
    public GameObject panelConfirm;
    public Button buttonConfirm;
    public GameObject panelBasicPack, panelSpecialPack, panelEpicPack, panelGold0, panelGold1, panelGold2, panelCard;
    /// <summary>
    /// Only the length is used, as the range of card ids for GetACard.
    /// </summary>
    string[] collectionSplit;
    /// <summary>
    /// Set by BuyItem and read by ConfirmBuy: 0 to 2 are packs, 3 to 5 are gem-to-gold exchanges,
    /// and 6 to 8 are the slot cards.
    /// </summary>
    int itemBuyID;
    /// <summary>
    /// True from SaveShop until the server answers "OK"; ShowNewCard waits while it is set.
    /// </summary>
    bool isLoading;
    Card opened;
    /// <summary>
    /// Rarity of the last pack card (1 common, 2 rare, 3 epic), or 0 when none is pending.
    /// SaveShopCoroutine reads it to add card counters and then resets it.
    /// </summary>
    int cardFound = 0;
    /// <summary>
    /// Store product number, passed from RegisterInappFunc to the RegisterInapp coroutine.
    /// </summary>
    int inappID;
    void OnEnable()
    {
        Utils.CheckConnection();
        Utils.SCENE = "Shop";
        string coll = PlayerPrefs.GetString("Collection");
        // Split when the shop is enabled, so it reflects the collection as it was when the shop
        // opened.
        collectionSplit = coll.Split(',');
        Debug.Log("StarterPackB: " + PlayerPrefsElite.GetInt("StarterPackB"));
        CheckSpecialOffer();
    }


    public void CheckSpecialOffer(){
        // The offer panel shows only while StarterPackB is 0. OnPurchasedConsumable4 sets it to 1
        // and then calls this method again.
        if(PlayerPrefsElite.GetInt("StarterPackB")==0){
            PanelSpecialOffer.SetActive(true);
        }else{
            PanelSpecialOffer.SetActive(false);
        }
    }

    public void PlayMoneySound()
    {
        StartCoroutine("PlayMoneySoundCoroutine");
    }
    IEnumerator PlayMoneySoundCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        MoneySound.Play();
    }


    public void GetACard()
    {
        cardPrefab.SetActive(true);
        // Picks an id from 0 up to, but not including, the entry count. With 120 entries the id is
        // 0 to 119, and it is passed to the lookup as a string.
        int lcard = UnityEngine.Random.Range(0, collectionSplit.Length);
        Card scard = XmlReaderScript.getCardFromID("" + lcard);
        cardPrefab.GetComponent<CardScript>().setCard(scard);
    }

    public Card OpenBasicPack()
    {
        // The roll is 0 to 2999. Roll 0 gives an epic (1 in 3000), rolls 1 to 45 give a rare (45
        // in 3000, or 1.5%), and the other 2954 rolls give a common.
        int roll = UnityEngine.Random.Range(0, 3000);

        Analytics.CustomEvent("BuyPack", new Dictionary<string, object>()
        {
            {"user", ""+PlayerPrefs.GetInt("Id")},
            {"type", "Basic"}
        });


        Card bought;
        if (roll == 0)
        {
            Debug.Log("Found Epic");
            bought=XmlReaderScript.pickRandomEpic();
            cardFound = 3;
        }
        else if (roll <=45)
        {
            Debug.Log("Found Rare");
            bought = XmlReaderScript.pickRandomRare();
            cardFound=2;
        }
        else
        {
            Debug.Log("Found Comm");
            bought = XmlReaderScript.pickRandomCommon();
            cardFound = 1;
        }
        Debug.Log("Card name = " + bought.name);
        return bought;
    }
    public Card OpenSpecialPack()
    {
        // The roll is 0 to 99. Roll 0 gives an epic (1%) and any other roll a rare, so this pack
        // never yields a common.
        int roll = UnityEngine.Random.Range(0, 100);

        Analytics.CustomEvent("BuyPack", new Dictionary<string, object>()
        {
            {"user", ""+PlayerPrefs.GetInt("Id")},
            {"type", "Rare"}
        });

        Card bought;
        if (roll == 0)
        {
            Debug.Log("Found Epic");
            bought = XmlReaderScript.pickRandomEpic();
            cardFound = 3;
        }
        else
        {
            Debug.Log("Found Rare");
            bought = XmlReaderScript.pickRandomRare();
            cardFound = 2;
        }
        Debug.Log("Card name = " + bought.name);
        return bought;
    }
    /// <summary>
    /// Always returns an epic and sets cardFound to 3; unlike the other packs, it makes no roll.
    /// </summary>
    public Card OpenEpicPack()
    {
        Card bought;
        Analytics.CustomEvent("BuyPack", new Dictionary<string, object>()
        {
            {"user", ""+PlayerPrefs.GetInt("Id")},
            {"type", "Epic"}
        });
        Debug.Log("Found Epic");
        bought = XmlReaderScript.pickRandomEpic();
        cardFound = 3;
        Debug.Log("Card name = " + bought.name);
        return bought;
    }

    /// <summary>
    /// Hides every item panel, shows the one for itemID, and enables confirm only when the balance
    /// covers the price. For example, item 1 with 150 gems shows the special pack but leaves the
    /// button disabled, since it needs 200. An id outside 0 to 8 leaves every panel hidden and the
    /// button disabled.
    /// </summary>
    public void BuyItem(int itemID)
    {
        itemBuyID = itemID;
        panelConfirm.SetActive(true);
        buttonConfirm.interactable = false;
        panelBasicPack.SetActive(false);
        panelSpecialPack.SetActive(false);
        panelEpicPack.SetActive(false);
        panelGold0.SetActive(false);
        panelGold1.SetActive(false);
        panelGold2.SetActive(false);
        panelCard.SetActive(false);
        // Prices: basic pack 200 gold, special pack 200 gems, epic pack 1000 gems, gold bundles
        // 100, 500 and 1000 gems, and slot cards 1000 gold, 600 gems and 2000 gems.
        if (itemID == 0)
        {
            panelBasicPack.SetActive(true);
            if (PlayerPrefs.GetInt("Gold") >= 200)
            {
                buttonConfirm.interactable = true;
            }
        }
        else if (itemID == 1)
        {
            panelSpecialPack.SetActive(true);
            if (PlayerPrefs.GetInt("Gem") >= 200)
            {
                buttonConfirm.interactable = true;
            }
        }
        else if (itemID == 2)
        {
            panelEpicPack.SetActive(true);
            if (PlayerPrefs.GetInt("Gem") >= 1000)
            {
                buttonConfirm.interactable = true;
            }
        }
        else if (itemID == 3)
        {
            panelGold0.SetActive(true);
            if (PlayerPrefs.GetInt("Gem") >= 100)
            {
                buttonConfirm.interactable = true;
            }
        }
        else if (itemID == 4)
        {
            panelGold1.SetActive(true);
            if (PlayerPrefs.GetInt("Gem") >= 500)
            {
                buttonConfirm.interactable = true;
            }
        }
        else if (itemID == 5)
        {
            panelGold2.SetActive(true);
            if (PlayerPrefs.GetInt("Gem") >= 1000)
            {
                buttonConfirm.interactable = true;
            }
        }
        else if (itemBuyID == 6)
        {
            panelCard.SetActive(true);
            // One shared card panel serves all three slots. The Price and Part children ending in
            // C, R or E are toggled so that only the set for this slot shows.
            panelCard.transform.FindChild("PriceC").gameObject.SetActive(true);
            panelCard.transform.FindChild("PriceR").gameObject.SetActive(false);
            panelCard.transform.FindChild("PriceE").gameObject.SetActive(false);
            panelCard.transform.FindChild("PartC").gameObject.SetActive(true);
            panelCard.transform.FindChild("PartR").gameObject.SetActive(false);
            panelCard.transform.FindChild("PartE").gameObject.SetActive(false);
            Card card = scrs.Slot1Card.card;
            panelCard.GetComponentInChildren<CardScript>().setCard(card);
            panelCard.transform.FindChild("TitleCard").GetComponent<TextMeshProUGUI>().text = card.name.ToUpper();
            if (PlayerPrefs.GetInt("Gold") >= 1000)
            {
                buttonConfirm.interactable = true;
            }
        }
        else if (itemBuyID == 7)
        {
            panelCard.SetActive(true);
            panelCard.transform.FindChild("PriceC").gameObject.SetActive(false);
            panelCard.transform.FindChild("PriceR").gameObject.SetActive(true);
            panelCard.transform.FindChild("PriceE").gameObject.SetActive(false);
            panelCard.transform.FindChild("PartC").gameObject.SetActive(false);
            panelCard.transform.FindChild("PartR").gameObject.SetActive(true);
            panelCard.transform.FindChild("PartE").gameObject.SetActive(false);
            Card card = scrs.Slot2Card.card;
            panelCard.GetComponentInChildren<CardScript>().setCard(card);
            panelCard.transform.FindChild("TitleCard").GetComponent<TextMeshProUGUI>().text = card.name.ToUpper();
            if (PlayerPrefs.GetInt("Gem") >= 600)
            {
                buttonConfirm.interactable = true;
            }
        }
        else if (itemBuyID == 8)
        {
            panelCard.SetActive(true);
            panelCard.transform.FindChild("PriceC").gameObject.SetActive(false);
            panelCard.transform.FindChild("PriceR").gameObject.SetActive(false);
            panelCard.transform.FindChild("PriceE").gameObject.SetActive(true);
            panelCard.transform.FindChild("PartC").gameObject.SetActive(false);
            panelCard.transform.FindChild("PartR").gameObject.SetActive(false);
            panelCard.transform.FindChild("PartE").gameObject.SetActive(true);
            Card card = scrs.Slot3Card.card;
            panelCard.GetComponentInChildren<CardScript>().setCard(card);
            panelCard.transform.FindChild("TitleCard").GetComponent<TextMeshProUGUI>().text = card.name.ToUpper();
            if (PlayerPrefs.GetInt("Gem") >= 2000)
            {
                buttonConfirm.interactable = true;
            }
        }
    }

    /// <summary>
    /// Fixed rates: 100 gems for 500 gold, 500 gems for 3000 gold, and 1000 gems for 7000 gold; any
    /// other amount does nothing. The gem balance is checked here, and a shortfall shows a
    /// localized error instead.
    /// </summary>
    public void ExchangeGem4Gold(int gold)
    {
        if (gold == 500)
        {
            if (PlayerPrefs.GetInt("Gem") >= 100)
            {
                PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + 500);
                PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem") - 100);
                // PlayerPrefs are written to disk before SaveShop reads them to build the server
                // request.
                PlayerPrefs.Save();
                SaveShop();
                PlayMoneySound();

                Analytics.CustomEvent("BuyGold", new Dictionary<string, object>()
                {
                    {"user", ""+PlayerPrefs.GetInt("Id")},
                    {"quantity", ""+gold}
                });
            }
            else
            {
                Utils.ShowCustomAlert(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("NOT ENOUGH GEMS!"));
            }
        }
        else if (gold == 3000)
        {
            if (PlayerPrefs.GetInt("Gem") >= 500)
            {
                PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + 3000);
                PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem") - 500);
                PlayerPrefs.Save();
                SaveShop();
                PlayMoneySound();
                Analytics.CustomEvent("BuyGold", new Dictionary<string, object>()
                {
                    {"user", ""+PlayerPrefs.GetInt("Id")},
                    {"quantity", ""+gold}
                });
            }
            else
            {
                Utils.ShowCustomAlert(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("NOT ENOUGH GEMS!"));
            }
        }
        else if (gold == 7000)
        {
            if (PlayerPrefs.GetInt("Gem") >= 1000)
            {
                PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + 7000);
                PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem") - 1000);
                PlayerPrefs.Save();
                SaveShop();
                PlayMoneySound();
                Analytics.CustomEvent("BuyGold", new Dictionary<string, object>()
                {
                    {"user", ""+PlayerPrefs.GetInt("Id")},
                    {"quantity", ""+gold}
                });
            }
            else
            {
                Utils.ShowCustomAlert(ScriptLocalization.Get("ERROR"), ScriptLocalization.Get("NOT ENOUGH GEMS!"));
            }
        }
    }
    /// <summary>
    /// Packs and slot cards add one copy to the collection, deduct the price, save, and start
    /// ShowNewCard, which waits for the save. Ids 3 to 5 go through ExchangeGem4Gold.
    /// </summary>
    public void ConfirmBuy()
    {
        Debug.Log("Confirmed buy item id: " + itemBuyID);
        if (itemBuyID == 0)
        {
            // OpenBasicPack also sets cardFound, which SaveShopCoroutine reads to count the pack
            // and its rarity.
            opened = OpenBasicPack();
            Utils.ModifyCollection(opened.id, 1);
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") - 200);
            PlayerPrefs.Save();
            SaveShop();
            StartCoroutine("ShowNewCard");
        }
        else if (itemBuyID == 1)
        {
            opened = OpenSpecialPack();
            Utils.ModifyCollection(opened.id, 1);
            PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem") - 200);
            PlayerPrefs.Save();
            SaveShop();
            StartCoroutine("ShowNewCard");
        }
        else if (itemBuyID == 2)
        {
            opened = OpenEpicPack();
            Utils.ModifyCollection(opened.id, 1);
            PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem") - 1000);
            PlayerPrefs.Save();
            SaveShop();
            StartCoroutine("ShowNewCard");
        }
        else if (itemBuyID == 3)
        {
            ExchangeGem4Gold(500);
        }
        else if (itemBuyID == 4)
        {
            ExchangeGem4Gold(3000);
        }
        else if (itemBuyID == 5)
        {
            ExchangeGem4Gold(7000);
        }
        else if (itemBuyID == 6)
        {
            // Slot purchases do not set cardFound, so their save adds no pack or rarity counters.
            opened = scrs.Slot1Card.card;
            Utils.ModifyCollection(opened.id, 1);
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") - 1000);
            PlayerPrefs.Save();
            SaveShop();

            Analytics.CustomEvent("BuyCard", new Dictionary<string, object>()
            {
                {"user", ""+PlayerPrefs.GetInt("Id")},
                {"type", "Basic"}
            });
            StartCoroutine("ShowNewCard");
        }
        else if (itemBuyID == 7)
        {
            opened = scrs.Slot2Card.card;
            Utils.ModifyCollection(opened.id, 1);
            PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem") - 600);
            PlayerPrefs.Save();
            SaveShop();
            Analytics.CustomEvent("BuyCard", new Dictionary<string, object>()
            {
                {"user", ""+PlayerPrefs.GetInt("Id")},
                {"type", "Rare"}
            });
            StartCoroutine("ShowNewCard");
        }
        else if (itemBuyID == 8)
        {
            opened = scrs.Slot3Card.card;
            Utils.ModifyCollection(opened.id, 1);
            PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem") - 2000);
            PlayerPrefs.Save();
            SaveShop();
            Analytics.CustomEvent("BuyCard", new Dictionary<string, object>()
            {
                {"user", ""+PlayerPrefs.GetInt("Id")},
                {"type", "Epic"}
            });
            StartCoroutine("ShowNewCard");
        }
    }

    /// <summary>
    /// Checks every 0.1 seconds until the save clears isLoading, then shows the card. Any rarity
    /// other than Common or Rare gets the epic particle effect.
    /// </summary>
    IEnumerator ShowNewCard()
    {
        while(isLoading){
            yield return new WaitForSeconds(0.1f);
        }
        panelNewCard.SetActive(true);
        cardPrefab.GetComponent<CardScript>().setCard(opened);
        if (opened.rarity == Rarity.Common)
        {
            particleComm.SetActive(true);
        }
        else if (opened.rarity == Rarity.Rare)
        {
            particleRare.SetActive(true);
        }
        else{
            particleEpic.SetActive(true);
        }
    }
    /// <summary>
    /// StartCoroutine runs the coroutine up to its first network wait before returning, and
    /// isLoading is set right after. Because the flag is cleared only when the server replies,
    /// ShowNewCard still sees it set.
    /// </summary>
    public void SaveShop()
    {
        StartCoroutine("SaveShopCoroutine");
        isLoading = true;
    }
    IEnumerator SaveShopCoroutine()
    {
        GameObject.Find("Canvas").transform.FindChild("PanelLoading").gameObject.SetActive(true);
        WWW www0 = new WWW("https://www.cardshop.example/game_php/crypt_key.php");
        yield return www0;
        // A "-1" reply skips the save and loads the Login scene.
        if (www0.text != "-1")
        {
            string id_key = www0.text;
            // The query carries the whole collection string, the gold, gem and starter-offer
            // values, the key from the first reply, and Utils.GeneratePass of that key.
            string req = "https://www.cardshop.example/game_php/updateGeneric.php?" +
                "id=" + PlayerPrefs.GetInt("Id") +
                "&collection=" + PlayerPrefs.GetString("Collection") +
                "&gold=" + PlayerPrefs.GetInt("Gold") +
                "&gem=" + PlayerPrefs.GetInt("Gem") +
                "&starterOffer=" + PlayerPrefs.GetInt("StarterPackB") +
                "&id_key=" + id_key + "&key=" + Utils.GeneratePass(id_key);
            // A pack purchase raises the local CardB counter and, for a rare or epic, CardRare or
            // CardEpic, adding matching flags to the query. CheckAchiev runs while cardFound still
            // holds the rarity.
            if (cardFound > 0)
            {
                req += "&cardB=1";
                PlayerPrefsElite.SetInt("CardB", PlayerPrefsElite.GetInt("CardB") + 1);
                if (cardFound == 2)
                {
                    req += "&cardRare=1";
                    PlayerPrefsElite.SetInt("CardRare", PlayerPrefsElite.GetInt("CardRare") + 1);
                }
                if (cardFound == 3)
                {
                    req += "&cardEpic=1";
                    PlayerPrefsElite.SetInt("CardEpic", PlayerPrefsElite.GetInt("CardEpic") + 1);

                }
                CheckAchiev();
            }
            // Reset before the second request, so the next save does not count this card again.
            cardFound = 0;
            // Utils.GeneratePass of the full query is appended as crypt.
            WWW www1 = new WWW(req + "&crypt=" + Utils.GeneratePass(req));
            yield return www1;
            Debug.Log("SaveShop " + www1.text);
            // Any reply other than "OK" loads the Login scene; isLoading and the loading panel are
            // reset only on success.
            if (www1.text != "OK")
            {
                SceneManager.LoadScene("Login");
            }
            else
            {
                isLoading = false;
                GameObject.Find("Canvas").transform.FindChild("PanelLoading").gameObject.SetActive(false);
                topBar.GetComponent<TopBarScript>().RefreshBar();
            }
        }
        else
        {
            SceneManager.LoadScene("Login");
        }

    }

    /// <summary>
    /// Shows a pop-down when a counter hits an exact milestone: packs at 1, 50 and 200, rares at 1,
    /// 5 and 15, and epics at 1, 3 and 5. Rare and epic pop-downs also need cardFound to match the
    /// rarity and the related ac_ flag to be 0. For example, the fifth rare with ac_9 at 0 shows
    /// Rare Finder.
    /// </summary>
    public void CheckAchiev(){
        if(PlayerPrefsElite.GetInt("CardB")==1){
            Utils.ShowPopDown("Poor","Buy 1 Card Pack");
        }else if(PlayerPrefsElite.GetInt("CardB")==50){
            Utils.ShowPopDown("Well-off","Buy 50 Card Packs");
        }else if(PlayerPrefsElite.GetInt("CardB")==200){
            Utils.ShowPopDown("Rich","Buy 200 Card Packs");
        }
        if(PlayerPrefsElite.GetInt("CardRare")==1 && PlayerPrefsElite.GetInt("ac_8")==0 && cardFound==2){
            Utils.ShowPopDown("Rare Owner","Find a Rare Card");
        }else if(PlayerPrefsElite.GetInt("CardRare")==5 && PlayerPrefsElite.GetInt("ac_9")==0 && cardFound==2){
            Utils.ShowPopDown("Rare Finder","Find 5 Rare Cards");
        }else if(PlayerPrefsElite.GetInt("CardRare")==15 && PlayerPrefsElite.GetInt("ac_10")==0 && cardFound==2){
            Utils.ShowPopDown("Rare Magnate","Find 15 Rare Cards");
        }
        if(PlayerPrefsElite.GetInt("CardEpic")==1 && PlayerPrefsElite.GetInt("ac_11")==0 && cardFound==3){
            Utils.ShowPopDown("Epic Owner","Find an Epic Card");
        }else if(PlayerPrefsElite.GetInt("CardEpic")==3 && PlayerPrefsElite.GetInt("ac_12")==0 && cardFound==3){
            Utils.ShowPopDown("Epic Finder","Find 3 Epic Cards");
        }else if(PlayerPrefsElite.GetInt("CardEpic")==5 && PlayerPrefsElite.GetInt("ac_13")==0 && cardFound==3){
            Utils.ShowPopDown("Epic Magnate","Find 5 Epic Cards");
        }
    }




    /// <summary>
    /// Grants 200 gems only when real is true. The next two handlers follow the same steps for 1000
    /// and 5000 gems: save locally, save to the server, register the purchase, and log analytics.
    /// </summary>
    public void OnPurchasedConsumable1(Product prodotto, bool real)
    {
        if (real)
        {

            Debug.Log("Purchased Consumable1");
            PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem") + 200);
            
            PlayerPrefs.Save();
            SaveShop();
            RegisterInappFunc(1);
            Analytics.CustomEvent("BuyGems", new Dictionary<string, object>()
            {
                {"quantity", "200"}
            });
        }
    }

    public void OnPurchasedConsumable2(Product prodotto, bool real)
    {
        if (real)
        {
            Debug.Log("Purchased Consumable2");
            PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem") + 1000);
            
            PlayerPrefs.Save();
            SaveShop();
            RegisterInappFunc(2);
            Analytics.CustomEvent("BuyGems", new Dictionary<string, object>()
            {
                {"quantity", "1000"}
            });
        }
    }

    public void OnPurchasedConsumable3(Product prodotto, bool real)
    {
        if (real)
        {
            Debug.Log("Purchased Consumable3");
            PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem") + 5000);
           
            PlayerPrefs.Save();
            SaveShop();
            RegisterInappFunc(3);
            Analytics.CustomEvent("BuyGems", new Dictionary<string, object>()
            {
                {"quantity", "5000"}
            });
        }
    }

    /// <summary>
    /// Starter pack: 800 gems plus 2000 gold. It also sets StarterPackB to 1, so CheckSpecialOffer
    /// hides the offer panel.
    /// </summary>
    public void OnPurchasedConsumable4(Product prodotto, bool real)
    {
        if (real)
        {
            Debug.Log("Purchased Consumable4");
            PlayerPrefs.SetInt("Gem", PlayerPrefs.GetInt("Gem") + 800);
            PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + 2000);
            PlayerPrefsElite.SetInt("StarterPackB", 1);
            PlayerPrefs.Save();
            CheckSpecialOffer();
            SaveShop();
            RegisterInappFunc(4);
            Analytics.CustomEvent("BuyStarterPack", new Dictionary<string, object>()
            {
                {"quantity", "1"}
            });
        }
    }
    /// <summary>
    /// The coroutine reads the product number from inappID rather than from a parameter.
    /// </summary>
    public void RegisterInappFunc(int inapp)
    {
        inappID = inapp;
        StartCoroutine("RegisterInapp");
    }
    IEnumerator RegisterInapp()
    {
        WWW www0 = new WWW("https://www.cardshop.example/game_php/crypt_key.php");
        yield return www0;
        if (www0.text != "-1")
        {
            string id_key = www0.text;
            // Sends the user id, product number and Application.platform, signed the same way as
            // the shop save, with the key, its GeneratePass value and a crypt of the whole call.
            string call = "https://www.cardshop.example/game_php/inapp.php?id_u=" + PlayerPrefsElite.GetInt("Id") + "&id_i=" + inappID + "&plat=" + Application.platform + "&id_key=" + id_key + "&key=" + Utils.GeneratePass(id_key);
            WWW www1 = new WWW(call + "&crypt=" + Utils.GeneratePass(call));
            yield return www1;
            Debug.Log("RegisterInapp " + www1.text);
            // A "-3" reply is only logged, and nothing else changes.
            if (www1.text == "-3")
            {
                Debug.Log("RegisterInapp Error");
            }
        }

    }

}
