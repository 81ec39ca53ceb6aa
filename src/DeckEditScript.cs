/*
 * Drives a deck editing screen. The owned-card collection comes from a CSV of per-card counts in
 * PlayerPrefs and is shown nine cards per page, while the saved deck is laid out in the child
 * objects of DeckHolder. Tapping a card calls AddOrRemove, which moves it between the two areas,
 * keeps deckCards in step and enables the save button when deckCards reaches fifteen. Filter
 * toggles write into the filters array through AddFilter, and LoadCollectionWithFilters rebuilds
 * the visible list from it. SaveDeck turns the deck into a comma string, and SaveDeckCoroutine
 * sends it to the server and stores it locally only after an OK reply.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using TMPro;
using I2.Loc;

public class DeckEditScript : MonoBehaviour
{
    public Transform CardPrefab;
    public GameObject CollectionHolder;
    public GameObject panelTutorial;
    public GameObject DeckHolder;
    public TextMeshProUGUI TextPage;
    /// <summary>
    /// Comma-separated ids built by SaveDeck and read by SaveDeckCoroutine, so SaveDeck must set it
    /// before the coroutine starts.
    /// </summary>
    private string deckToSave = string.Empty;

    /// <summary>
    /// Set by every add or remove and cleared after a successful save.
    /// </summary>
    public bool isModified = false;

    /// <summary>
    /// Number of nine-card pages in foundCollectionSplit, rounded up; zero when no card is listed.
    /// </summary>
    int pagNumTotal;
    /// <summary>
    /// Zero-based page index; the page label shows it plus one.
    /// </summary>
    int currentPage;
    int numFound;
    /// <summary>
    /// Number of cards in the deck, and also the DeckHolder child index that AddOrRemove reuses for
    /// the next added card.
    /// </summary>
    int deckCards;

    /// <summary>
    /// Owned count per card, indexed by card id, kept as strings from the Collection preference.
    /// </summary>
    string[] collectionSplit;
    string[] deckSplit;
    /// <summary>
    /// Ids of listed cards after sorting by OrderCardList; GetPage indexes into it nine at a time.
    /// </summary>
    int[] foundCollectionSplit;

    /// <summary>
    /// Thirteen flags: 0–2 match rarity, 3–5 match level plus three, and 6–12 match abilities as
    /// read in isCardToShow.
    /// </summary>
    bool[] filters;
    bool isLevelFilterActive = false;
    bool isRarityFilterActive = false;
    bool isAbilityFilterActive = false;

    void OnEnable()
    {
        Utils.SCENE = "Deck";
        Utils.CheckConnection();

        // filters must exist before LoadCollection runs and before any toggle calls AddFilter.
        filters = new bool[13];
        for (int i = 0; i < 13; i++)
        {
            filters[i] = false;
        }

        // The deck is loaded before the collection so that GetPage can mark collection cards that
        // are already in the deck.
        LoadDeck();
        LoadCollection();
        if (PlayerPrefs.GetInt("TutorialDeck", 0) == 0)
        {
            panelTutorial.SetActive(true);
        }
        GameObject.Find("TextDeck").GetComponent<TextMeshProUGUI>().text = DeckHolder.transform.childCount + "/15";
    }

    public void CloseTutorial()
    {
        PlayerPrefs.SetInt("TutorialDeck", 1);
    }

    public void LoadCollection()
    {
        currentPage = 0;
        numFound = 0;

        isLevelFilterActive = false;
        isRarityFilterActive = false;
        isAbilityFilterActive = false;
        // Unchecks every toggle under PanelFilter/Panel so the panel shows no active filter,
        // matching the cleared flags above.
        foreach(Toggle t in GameObject.Find("Canvas").transform.FindChild("PanelFilter").FindChild("Panel").GetComponentsInChildren<Toggle>())
        {
            t.isOn = false;
        }
        UnityEngine.Debug.Log("----- Collection Loading -----");
        string collectionCSV = PlayerPrefs.GetString("Collection");
        // Each field goes through int.Parse, so an empty or non-numeric field throws; an empty
        // preference splits into one empty field.
        collectionSplit = collectionCSV.Split(new char[] { ',' });
        // First pass only counts owned ids to size the array. For "0,2,0,1", numFound is 2 and the
        // second pass fills {1,3}.
        for (int i = 0; i < collectionSplit.Length; i++)
        {
            int tempCardOwned = int.Parse(collectionSplit[i]);
            if (tempCardOwned > 0)
            {
                numFound++;
            }
        }
        foundCollectionSplit = new int[numFound];
        int ix = 0;
        for (int i = 0; i < collectionSplit.Length; i++)
        {
            int tempCardOwned = int.Parse(collectionSplit[i]);
            if (tempCardOwned > 0)
            {
                foundCollectionSplit[ix] = i;
                ix++;
            }
        }
        UnityEngine.Debug.Log("Card Owned # " + foundCollectionSplit.Length);
        // Ceiling division by nine: 19 cards give 2 + 1 = 3 pages, and 18 cards give exactly 2.
        pagNumTotal = foundCollectionSplit.Length / 9;
        if (foundCollectionSplit.Length % 9 > 0) { pagNumTotal++; }
        UnityEngine.Debug.Log("Page Numbers # " + pagNumTotal);
        TextPage.text = "1/" + pagNumTotal;
        // With no cards the label reads 0/0 instead of 1/0.
        if (pagNumTotal == 0)
            TextPage.text = "0/" + pagNumTotal;
        foundCollectionSplit = OrderCardList(foundCollectionSplit);
        GetPage(currentPage);

        UnityEngine.Debug.Log("----- Collection Loading END-----");
    }
    /// <summary>
    /// Only records the flag, and filterID must be 0–12. The list changes only when
    /// LoadCollectionWithFilters runs.
    /// </summary>
    public void AddFilter(bool filterActive, int filterID)
    {
        filters[filterID] = filterActive;
    }

    public void LoadCollectionWithFilters()
    {
        currentPage = 0;
        numFound = 0;

        isLevelFilterActive = false;
        isRarityFilterActive = false;
        isAbilityFilterActive = false;

        //SETTING FILTERS STATE
        if (filters[0] || filters[1] || filters[2])
            isRarityFilterActive = true;
        // A group is active when any of its flags is set. Within a group the flags combine as OR,
        // and across groups isCardToShow requires all active groups to match.
        if (filters[3] || filters[4] || filters[5])
            isLevelFilterActive = true;
        if (filters[6] || filters[7] || filters[8] || filters[9] || filters[10] || filters[11] || filters[12])
            isAbilityFilterActive = true;


        UnityEngine.Debug.Log("----- Collection Loading -----");
        string collectionCSV = PlayerPrefs.GetString("Collection");
        collectionSplit = collectionCSV.Split(new char[] { ',' });
        for (int i = 0; i < collectionSplit.Length; i++)
        {
            int tempCardOwned = int.Parse(collectionSplit[i]);
            // Same two-pass build as LoadCollection with isCardToShow added; both passes must
            // apply the same test so the fill matches the counted size.
            if (tempCardOwned > 0 && isCardToShow(i))
            {
                numFound++;
            }
        }
        foundCollectionSplit = new int[numFound];
        int ix = 0;
        for (int i = 0; i < collectionSplit.Length; i++)
        {
            int tempCardOwned = int.Parse(collectionSplit[i]);
            if (tempCardOwned > 0 && isCardToShow(i))
            {
                foundCollectionSplit[ix] = i;
                ix++;
            }
        }
        UnityEngine.Debug.Log("Card Owned # " + foundCollectionSplit.Length);
        pagNumTotal = foundCollectionSplit.Length / 9;
        if (foundCollectionSplit.Length % 9 > 0) { pagNumTotal++; }
        UnityEngine.Debug.Log("Page Numbers # " + pagNumTotal);
        TextPage.text = "1/" + pagNumTotal;
        if (pagNumTotal == 0)
            TextPage.text = "0/" + pagNumTotal;
        foundCollectionSplit = OrderCardList(foundCollectionSplit);
        GetPage(currentPage);

        UnityEngine.Debug.Log("----- Collection Loading END-----");
    }

    /// <summary>
    /// Sorts the given ids in place by rarity, then id, both ascending, and returns the same array.
    /// Ids 4 (rarity 2), 7 (rarity 0) and 5 (rarity 2) become 7, 4, 5.
    /// </summary>
    int[] OrderCardList(int[] lista)
    {
        Card[] cl = new Card[lista.Length];
        for (int i = 0; i < lista.Length; i++)
        {
            cl[i] = XmlReaderScript.getCardFromID(lista[i]);
        }
        var query = from s in cl
                    orderby s.rarity, s.id
                    select s.id;
        int ix = 0;
        foreach (int t in query)
        {
            lista[ix] = t;
            ix++;
        }

        return lista;
    }

    /// <summary>
    /// Rarity indexes filters directly and level is offset by three. With the level group active, a
    /// level-1 card shows only if filters[4] is set.
    /// </summary>
    public bool isCardToShow(int id)
    {
        Card card = XmlReaderScript.getCardFromID(id);
        if (!filters[card.rarity] && isRarityFilterActive)
            return false;
        if (!filters[card.level + 3] && isLevelFilterActive)
            return false;
        if(isAbilityFilterActive)
        {
            // Having any one selected ability is enough; flag 12 matches cards whose life is zero
            // rather than a skill.
            bool isCorrectAbility = false;
            if (filters[6] && card.GetSkillValue("FIRE") > 0) isCorrectAbility = true;
            if (filters[11] && card.GetSkillValue("WATER") > 0) isCorrectAbility = true;
            if (filters[7] && card.GetSkillValue("ARMOR") > 0) isCorrectAbility = true;
            if (filters[8] && card.GetSkillValue("PIERCE") > 0) isCorrectAbility = true;
            if (filters[9] && card.GetSkillValue("GROWTH") > 0) isCorrectAbility = true;
            if (filters[10] && card.GetSkillValue("WEAKNESS") > 0) isCorrectAbility = true;
            if (filters[12] && card.life == 0) isCorrectAbility = true;
            if (!isCorrectAbility)
                return false;
        }
        return true;
    }

    public void LoadDeck()
    {
        // The saved deck is treated as full, so adding is blocked until a card is removed.
        deckCards = 15;
        GameObject.Find("TextDeck").GetComponent<TextMeshProUGUI>().text = DeckHolder.transform.childCount + "/15";
        // Save stays disabled until an edit brings the count back to fifteen.
        GameObject.Find("SaveButton").GetComponent<Button>().interactable = false;
        UnityEngine.Debug.Log("----- Deck Loading -----");
        string deckCSV = PlayerPrefs.GetString("Deck0");
        deckSplit = deckCSV.Split(new char[] { ',' });
        // Reuses DeckHolder's existing children in order, one per id in Deck0, and reactivates
        // them, so the holder needs at least as many children as ids.
        for (int i = 0; i < deckSplit.Length; i++)
        {
            GameObject cardObj = DeckHolder.transform.GetChild(i).gameObject;
            cardObj.SetActive(true);
            cardObj.transform.SetParent(DeckHolder.transform);
            cardObj.transform.localScale = new Vector3(1f, 1f, 1f);
            int cardId = int.Parse(deckSplit[i]);
            cardObj.GetComponent<CardScript>().setCard(XmlReaderScript.getCardFromID("" + cardId));
        }
        // Scrolls the deck bar back to its start after a short delay.
        StartCoroutine("BegOfBar");
        UnityEngine.Debug.Log("----- Deck Loading END-----");
    }

    /// <summary>
    /// Hides all nine slots, then fills them from index 9*page, clamped to the list end. With 20
    /// ids, page 2 fills only slots 0 and 1, using indexes 18 and 19.
    /// </summary>
    public void GetPage(int page)
    {
        for (int i = 0; i < 9; i++)
        {
            GameObject cardObj = CollectionHolder.transform.GetChild(i).gameObject;
            cardObj.SetActive(false);
        }
        int first = 9 * page;
        int last = first + 9;
        if (last > foundCollectionSplit.Length)
        {
            last = foundCollectionSplit.Length;
        }
        int slot = 0;
        for (int i = first; i < last; i++)
        {
            GameObject cardObj = CollectionHolder.transform.GetChild(slot).gameObject;
            cardObj.SetActive(true);
            slot++;
            Card cardTemp = XmlReaderScript.getCardFromID("" + foundCollectionSplit[i]);
            cardObj.GetComponent<CardScript>().setCard(cardTemp);
            // The quantity comes from collectionSplit indexed by the card id, not by its position
            // in the list.
            cardObj.transform.Find("Front").Find("TextQuantity").GetComponent<Text>().text = collectionSplit[foundCollectionSplit[i]] + "x";
            cardObj.transform.Find("Front").Find("TextQuantity").gameObject.SetActive(true);
            bool cardInDeck = false;
            for (int j = 0; j < DeckHolder.transform.childCount; j++)
            {
                // Inactive deck children are skipped, so removed cards no longer show a check
                // mark.
                if (DeckHolder.transform.GetChild(j).gameObject.activeSelf && cardTemp.id == DeckHolder.transform.GetChild(j).GetComponent<CardScript>().card.id)
                {
                    cardInDeck = true;
                }
            }
            if (cardInDeck)
            {
                cardObj.GetComponent<CardScript>().ShowCheck(true);
            }
            else
            {
                cardObj.GetComponent<CardScript>().ShowCheck(false);
            }
        }
    }

    /// <summary>
    /// Redraws the current page after deck changes so that the check marks follow the deck.
    /// </summary>
    public void ReloadPage()
    {
        GetPage(currentPage);
        TextPage.text = (currentPage + 1) + "/" + pagNumTotal;
    }


    public void NextPage()
    {
        // With pagNumTotal at zero the test is 0 < -1, so nothing happens.
        if (currentPage < pagNumTotal - 1)
        {
            currentPage++;
            GetPage(currentPage);
            TextPage.text = (currentPage + 1) + "/" + pagNumTotal;
        }
    }

    public void PrevPage()
    {
        if (currentPage > 0)
        {
            currentPage--;
            GetPage(currentPage);
            TextPage.text = (currentPage + 1) + "/" + pagNumTotal;
        }
    }

    public void OnCollectionMoved(Vector2 dir)
    {
        UnityEngine.Debug.Log("dirx- " + dir.x + " diry- " + dir.y);
        // Any x other than exactly 1, including a zero vector, goes to the previous page.
        if (dir.x == 1) //right
        {
            NextPage();
        }
        else //left
        {
            PrevPage();
        }
    }

    public void AddOrRemove(GameObject card)
    {
        isModified = true;
        // Direction is chosen by parent name: a card under the collection holder is added, and any
        // other card is treated as a deck card and removed.
        if (card.transform.parent.name == CollectionHolder.transform.name)  //Aggiunta carta al mazzo
        {

            if (CanAdd(card))
            {
                UnityEngine.Debug.Log("Card " + card.GetComponent<CardScript>().name + " added to deck");
                // Removing moves a card to a high sibling index, so the inactive slot sits after
                // the active ones and is the child reused here at index deckCards.
                GameObject cardToInsert = DeckHolder.transform.GetChild(deckCards).gameObject;
                cardToInsert.SetActive(true);
                cardToInsert.GetComponent<CardScript>().setCard(card.GetComponent<CardScript>().card);


                cardToInsert.transform.Find("Front").Find("TextQuantity").GetComponent<Text>().enabled = false;
                // The new deck card starts at the tapped card's position before Appear runs.
                cardToInsert.transform.position = card.transform.position;

                cardToInsert.GetComponent<CardScript>().Appear();
                
                // Scrolls the deck bar to its end after 0.2 s, where the added card sits.
                StartCoroutine(EndOfBar());
                cardToInsert.SetActive(true);
                deckCards++;
                if(deckCards == 15)
                {
                    GameObject.Find("SaveButton").GetComponent<Button>().interactable = true;
                }
            }
        }
        else //Rimozione carta dal mazzo
        {
            // Removal always leaves fewer than fifteen cards, so Save is disabled here.
            deckCards--;
            card.GetComponent<CardScript>().Disappear();
            card.transform.SetSiblingIndex(20);
            card.gameObject.SetActive(false);
            GameObject.Find("SaveButton").GetComponent<Button>().interactable = false;
        }
        GameObject.Find("TextDeck").GetComponent<TextMeshProUGUI>().text = deckCards + "/15";
        ReloadPage();
    }

    IEnumerator EndOfBar()
    {
        yield return new WaitForSeconds(0.2f);
        GameObject.Find("Scroll View").GetComponent<ScrollRect>().horizontalNormalizedPosition = 1f;
    }

    IEnumerator BegOfBar()
    {
        yield return new WaitForSeconds(0.2f);
        GameObject.Find("Scroll View").GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
    }

    /// <summary>
    /// Refuses when deckCards is fifteen, or when any active deck card has the same id or the same
    /// name, so two cards sharing a name never both enter the deck.
    /// </summary>
    public bool CanAdd(GameObject card)
    {
        if (deckCards == 15)
        {
            UnityEngine.Debug.Log("Deck altready full");
            return false;
        }
        {
            for (int i = 0; i < DeckHolder.transform.childCount; i++)   //controllo presenza in mazzo
            {
                if (DeckHolder.transform.GetChild(i).gameObject.activeSelf)
                {
                    if (DeckHolder.transform.GetChild(i).GetComponent<CardScript>().card.id == card.GetComponent<CardScript>().card.id ||
                        DeckHolder.transform.GetChild(i).GetComponent<CardScript>().card.name == card.GetComponent<CardScript>().card.name)
                    {
                        UnityEngine.Debug.Log("Card already in deck");
                        return false;
                    }
                }
            }
        }
         return true;
    }

    GameObject CreateCardObjectFromId(int id)
    {
        // Instantiates the Resources asset named CardPrefab at the origin and assigns the card for
        // the given id.
        GameObject cardGo = (GameObject)Instantiate(Resources.Load("CardPrefab"), new Vector3(0, 0, 0), Quaternion.identity);
        Card c = XmlReaderScript.getCardFromID("" + id);
        cardGo.GetComponent<CardScript>().setCard(c);
        return cardGo;
    }

    public void SaveDeck()
    {
        // Runs only with exactly fifteen holder children. Ids are ordered by rarity, level and id,
        // all descending, and joined with commas; the trailing comma is then removed, so ids 9 and
        // 3 with equal rarity and level give "9,3".
        if (DeckHolder.transform.childCount == 15)
        {
            string result = string.Empty;
            Card[] cardsInDeck = new Card[15];
            for (int i = 0; i < DeckHolder.transform.childCount; i++)
            {
                cardsInDeck[i] = DeckHolder.transform.GetChild(i).GetComponent<CardScript>().card;
            }
            var query = from s in cardsInDeck
                        orderby s.rarity descending, s.level descending, s.id descending
                        select s.id;
            foreach (int c in query)
            {
                result += c + ",";
            }
            deckToSave = result.Remove(result.Length - 1);
            UnityEngine.Debug.Log("New Deck " + deckToSave);
            StartCoroutine("SaveDeckCoroutine");
        }
    }

    /// <summary>
    /// Runs three requests in order: a device check against the stored Id_Dev, a key request, and
    /// the update carrying the deck. A mismatch, a key reply of "-1" or a non-OK update reply loads
    /// the Login scene. Deck0 is written only after OK, and then LoadDeck redraws from it.
    /// </summary>
    IEnumerator SaveDeckCoroutine()
    {
        GameObject.Find("Canvas").transform.FindChild("PanelLoading").gameObject.SetActive(true);

        WWW www = new WWW("https://www.cardgame.example/php/check_device.php?id=" + PlayerPrefs.GetInt("Id"));
        yield return www;


        UnityEngine.Debug.Log("SaveDeck " + www.text);
        if (www.text == PlayerPrefs.GetString("Id_Dev"))
        {
            //CRYPT_KEY
            www = new WWW("https://www.cardgame.example/php/crypt_key.php");
            yield return www;
            if (www.text == "-1") //Key errata!!!
            {
                SceneManager.LoadScene("Login");
            }
            else //Key OK!!!
            {
                string id_key = www.text;
                string toCall = "https://www.cardgame.example/php/updateGeneric.php?id=" + PlayerPrefs.GetInt("Id") + "&deck0=" + deckToSave + "&id_key=" + id_key + "&key=" + Utils.GeneratePass(id_key);
                // crypt is computed over the whole query built so far, so it has to be appended
                // last.
                www = new WWW(toCall + "&crypt=" + Utils.GeneratePass(toCall));
                yield return www;
                UnityEngine.Debug.Log("SaveDeck " + www.text);
                if (www.text != "OK")
                {
                    SceneManager.LoadScene("Login");
                }
                else
                {
                    GameObject.Find("Canvas").transform.FindChild("PanelLoading").gameObject.SetActive(false);
                    Utils.ShowCustomAlert(ScriptLocalization.Get("INFORMATION"), ScriptLocalization.Get("DECK SAVED"));
                    PlayerPrefs.SetString("Deck0", deckToSave);
                    PlayerPrefs.Save();
                    isModified = false;
                    LoadDeck();
                }
            }
        }
        else
        {
            //AUTH_DEVICE
            SceneManager.LoadScene("Login");
        }
    }
}
