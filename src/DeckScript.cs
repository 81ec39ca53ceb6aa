/*
 * Fills a Deck with cards looked up by comma-separated ids, taken from the argument itself or from
 * the PlayerPrefs entry it names, and passes draws through to Deck with a log line.
 */
using UnityEngine;

public class DeckScript : MonoBehaviour {

    public Deck deck;

    public void loadDeckFromCSV(string deckName)
    {
        deck = new Deck(deckName);
        // Splits with Utils.SplitCsvLine instead of a plain comma split; the deck is named by the
        // whole id string.
        string[] cardName = Utils.SplitCsvLine(deckName);
        
        for (int j = 0; j < cardName.Length; j++)
        {
            deck.addCard(XmlReaderScript.getCardFromID(cardName[j]));
        }
    }

    public void loadDeckFromString(string deckName)
    {
        deck = new Deck(deckName);
        string[] cardName = deckName.Split(new char[] { ',' });
        for (int j = 0; j < cardName.Length; j++)
        {
            deck.addCard(XmlReaderScript.getCardFromID(cardName[j]));
        }
    }

    public void loadDeckFromPref(string deckName)
    {
        deck = new Deck(deckName);
        // Here deckName is the preference key, not the id list.
        string temp = PlayerPrefs.GetString(deckName);
        string[] cardName = temp.Split(new char[] { ',' });
        for (int j = 0; j < cardName.Length; j++)
        {
            deck.addCard(XmlReaderScript.getCardFromID(cardName[j]));
        }
    }

    public Card drawCard()
    {
        Card c= deck.drawCard();
        UnityEngine.Debug.Log("Draw card: " + c.PrintCard());
        return c;
    }
}
