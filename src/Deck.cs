/*
 * Holds a named list of Card objects. drawCard removes and returns a random card, and a deck
 * counts as ready only when it holds exactly DECK_SIZE cards and none of them are null.
 */
using UnityEngine;
using System.Collections.Generic;

public class Deck {
    public List<Card> deck;
    public string d_Name;
    int DECK_SIZE = 10;

    public Deck(string deckName) {
        deck = new List<Card>();
        d_Name = deckName;
    }

    //Draws a card from the deck
    public Card drawCard() {
        // The int form of Random.Range excludes its maximum, so the index is 0..Count-1. The deck
        // must not be empty, or deck[0] fails.
        int rnd = Random.Range(0, deck.Count);
        Card temp = deck[rnd];
        deck.RemoveAt(rnd);

        return temp;
    }

    //Add a card to the deck
    public void addCard(Card card) {
        deck.Add(card);
    }

    public void newDeck() {
        for (int i = 0; i < DECK_SIZE; i++) {
        }
    }

    public int getCardsInDeck() {
        int haveCard = 0;
        // Only the first DECK_SIZE entries are counted, so a list of 12 cards reports 10, and null
        // entries are skipped.
        for (int i = 0; i < DECK_SIZE && i < deck.Count; i++) {
            if (deck[i] != null) { haveCard++; }
        }

        return haveCard;
    }
    public bool isDeckReady() {
        // Exactly ten cards are needed; a deck with nine or eleven cards is not ready.
        if (deck.Count == DECK_SIZE) {
            for (int i = 0; i < deck.Count; i++) {
                if (deck[i] == null) {
                    return false;
                }
             }
                return true;
        } else {
            return false;
        }
    }
}
