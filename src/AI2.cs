/*
 * Chooses the bot's move on a 3x3 board whose slots are children named "1" to "9", numbered row by
 * row from the top left. GetAIMove copies the board into static fields, estimates the moves
 * remaining with GetTurnLeft, then GetTheBestMove scores every hand card on every free slot with
 * GetCardScoreOnSlot. Scoring resets each board card's isPlayerSim from isPlayer and replays
 * captures through checkPosition and the four check methods, which recurse from each captured card
 * and add to the shared cardTaken field. All state is static, so GetAIMove must fill it before any
 * scoring method runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class AI2 : MonoBehaviour
{
    /// <summary>
    /// Set to false when an even number of moves remain, which is the only case where the CARDSLIFE
    /// bonus in GetCardScoreOnSlot can apply.
    /// </summary>
    static bool isLastMoveBot = true;

    /// <summary>
    /// Incremented once per GetAIMove call and used only in the log heading.
    /// </summary>
    static int moves = 0;
    static int movesLeft = 0;
    static int playerCardsCount = 0;
    static int botCardsCount = 0;

    /// <summary>
    /// Slot numbers supplied by the caller: the element bonus treats indices 0 and 1 as fire slots
    /// and indices 2 and 3 as water slots.
    /// </summary>
    static int[] elements;

    /// <summary>
    /// Empty slot numbers in ascending order, rebuilt on each GetAIMove call; its count also
    /// decides whether the rarity penalty applies.
    /// </summary>
    static List<int> boardFreeSlots;
    static GameObject Board;//board
    /// <summary>
    /// Reset for each candidate in GetCardScoreOnSlot and incremented by every capture, including
    /// captures made further along a chain.
    /// </summary>
    static int cardTaken = 0; //how many cards have been taken by the simulated AI move

    //turnleft
    static bool isDisap = true; //true if a disap card has been found

    /// <summary>
    /// Element bonus of the card being scored, added to its attacking side in the check methods;
    /// any chained check sets it to 0, and it stays 0 for the rest of that candidate's checks,
    /// including the placed card's remaining directions.
    /// </summary>
    static int elementStat = 0;


    /// <summary>
    /// Returns two values: the index of the chosen card among Hand's children and the slot number
    /// from 1 to 9; elementsFB supplies the fire and water slot numbers.
    /// </summary>
    public static int[] GetAIMove(GameObject Hand, GameObject BoardInput, int[] elementsFB) {

        #region INPUTS
        Board = BoardInput;
        elements = elementsFB;
        #endregion

        playerCardsCount = 0;
        botCardsCount = 0;


        //GET BOT CARDS
        List<CardScript> botCards = new List<CardScript>();
        // Marks every hand card as the bot's, for both real and simulated ownership, so the
        // capture checks treat it as opposing the player's cards.
        for (int i = 0; i < Hand.transform.childCount; i++) {
            Hand.transform.GetChild(i).GetComponent<CardScript>().isPlayer = false;
            Hand.transform.GetChild(i).GetComponent<CardScript>().isPlayerSim = false;
            botCards.Add(Hand.transform.GetChild(i).GetComponent<CardScript>());
        }

        //GET FREE SLOTS
        boardFreeSlots = new List<int>();
        // Each slot is found by its child name; an occupied slot is counted under its card's real
        // owner, and those counts feed the scoring conditions.
        for (int i = 1; i < 10; i++) {
            if (Board.transform.FindChild(i + "").childCount == 0) boardFreeSlots.Add(i);
            else {
                if (Board.transform.FindChild(i + "").GetComponentInChildren<CardScript>().isPlayer) playerCardsCount++;
                else botCardsCount++;
            }
        }

        //MOVES COUNT
        moves++;
        Debug.Log("----------------- BOT MOVE #" + moves + " -----------------");
        // movesLeft is the number of free slots plus the number of cards expected to vanish; see
        // GetTurnLeft.
        movesLeft = GetTurnLeft();
        isLastMoveBot = true;
        // With 5 moves left isLastMoveBot stays true; with 4 it becomes false.
        if (movesLeft % 2 == 0) { //EVEN MOVES LEFT -----> TRY TO TAKE LAST MOVE!!!
            isLastMoveBot = false;
            Debug.Log("EVEN MOVES LEFT ---> TRY TO TAKE LAST MOVE");
        }


        //one move simulation
        int[] cardToPlace = GetTheBestMove(botCards, boardFreeSlots);
        //--------------

        Debug.Log("-------------------------------------------------");

        return cardToPlace;
    }


    /// <summary>
    /// Tries every card in carte on every free slot; a pair replaces the current best only with a
    /// strictly higher score, so ties keep the earliest card and then the earliest slot. The result
    /// is {card index, slot number}, starting from {10, 10} with a floor score of -1000.
    /// </summary>
    static int[] GetTheBestMove(List<CardScript> carte, List<int> boardFreeSlots) {
        float bestScore = -1000;
        int[] moveGo = new int[2];
        moveGo[0] = 10;
        moveGo[1] = 10;

        for (int i = 0; i < carte.Count; i++) {
            for (int j = 0; j < boardFreeSlots.Count; j++) {
                float s = GetCardScoreOnSlot(carte[i], boardFreeSlots[j]);
                if (s > bestScore) {
                    bestScore = s;
                    moveGo[0] = i;
                    moveGo[1] = boardFreeSlots[j];
                }
            }
        }

        Debug.Log("BEST MOVE ---> " + carte[moveGo[0]].card.name + " on " + moveGo[1] + " ---> " + bestScore);

        return moveGo;
    }


    /// <summary>
    /// Scores placing cardInput on position as the mean of its stats toward empty neighbours plus
    /// the element bonus, then adds capture and last-move bonuses and skill weights and subtracts
    /// penalties for rarity and low life. The value is only compared against other candidates.
    /// </summary>
    static float GetCardScoreOnSlot(CardScript cardInput, int position) {
        Card card = cardInput.card;
        float score = 0;
        cardTaken = 0;
        // The indices are directions toward empty neighbours: 0 top, 1 right, 2 bottom, 3 left;
        // see FindFreeAdiacentPos.
        int nFreeAd = FindFreeAdiacentPos(position).Count;


        #region ELEMENTS
        // bElement is the positive skill value on a matching element slot and the negative value
        // on the opposite one; the water check runs second, so a card with both skills on an
        // element slot ends up with the water result.
        float bElement = 0;
        string bElementMex = string.Empty;
        // fire
        if (card.GetSkillValue("FIRE") > 0) {
            // on fire
            if (position == elements[0] || position == elements[1]) {
                bElementMex = " (FIRE ON FIRE)";
                bElement = card.GetSkillValue("FIRE");
            }
            else if (position == elements[2] || position == elements[3]) {
                bElementMex = " (FIRE ON WATER)";
                bElement = -card.GetSkillValue("FIRE");
            }
        }
        // water
        if (card.GetSkillValue("WATER") > 0) {
            //on fire
            if (position == elements[0] || position == elements[1]) {
                bElementMex = " (WATER ON FIRE)";
                bElement = -card.GetSkillValue("WATER");
            }
            else if (position == elements[2] || position == elements[3]) {
                bElementMex = " (WATER ON WATER)";
                bElement = card.GetSkillValue("WATER");
            }
        }
        // Truncated to int for use in the check methods.
        elementStat = (int)bElement;
        #endregion


        #region CARDSPUSHED
        // Restores each board card's simulated owner from its real owner, so every candidate
        // starts from real ownership whatever the previous candidate's eatedCardSim calls left
        // behind.
        for (int i = 1; i < 10; i++)
            if (Board.transform.FindChild(i+"").childCount > 0)
                Board.transform.FindChild(i + "").GetComponentInChildren<CardScript>().isPlayerSim = Board.transform.FindChild(i + "").GetComponentInChildren<CardScript>().isPlayer;
        // Simulates the placement without adding the card to the board; every capture is counted
        // into cardTaken.
        checkPosition(position, cardInput);

        float bCards = 0;
        string bCardsMex = string.Empty;
        // One or more captures earn a flat 1; in the late or losing cases below this becomes 30
        // per card, so 2 captures with 1 move left give 60.
        if (cardTaken > 0) {
            bCardsMex = " TAKEN: " + cardTaken;
            bCards = 1f;
            // if there are less turns than card taken
            if ((playerCardsCount > botCardsCount && movesLeft < 7) ||
                 (movesLeft < 3 && nFreeAd < 1) ||
                 movesLeft < 2) {
                bCards = cardTaken * 30;
                bCardsMex += " LOS";
            }
        }
        #endregion


        #region CARDSLIFE
        float bLast = 0;
        string bLastMex = string.Empty;
        // Applies only when nothing is captured and an even number of moves remain: a card whose
        // life is under movesLeft earns 1, or 5 when the player has at least as many board cards
        // and fewer than 3 moves remain.
        if (cardTaken == 0 && !isLastMoveBot) {
            if (card.life < movesLeft) {
                bLast = 1;
                bLastMex = " LASTT: " + bLast;
                if (playerCardsCount >= botCardsCount && movesLeft < 3) {
                    bLast *= 5;
                    bLastMex += " CRIT";
                }
            }
        }
        #endregion


        // For example, empty top and right neighbours with stats[0] = 5, stats[1] = 3 and bElement
        // = 2 give (7 + 5) / 2 = 6. With no empty neighbour the score stays 0 and bElement is not
        // added.
        for (int i = 0; i < nFreeAd; i++)
            score += card.stats[FindFreeAdiacentPos(position)[i]] + bElement;
        if (nFreeAd > 0)
            score /= FindFreeAdiacentPos(position).Count;


        score += bCards;
        score += bLast;

        // Each point of these skills moves the score by 4.
        score += card.GetSkillValue("ARMOR") * 4;
        score += card.GetSkillValue("GROWTH") * 4;
        score -= card.GetSkillValue("WEAKNESS") * 4;
        score -= card.GetSkillValue("PIERCE") * 4;

        // Se ci sono più di 2 caselle libere considera la rarita della carta 
        if (boardFreeSlots.Count > 2) {
            score -= card.rarity * 2;
        }

        // Life 1 costs 9 and life 3 costs 3; life 0 and life 4 or more cost nothing.
        if (card.life < 4 && card.life > 0) {
            score -= (4 - card.life) * 3;
        }

        Debug.Log(card.name + " on " + position + " ---> " + score + bElementMex + bCardsMex + bLastMex);
        return score;
    }

    /// <summary>
    /// Counts the moves left as free slots plus board cards expected to run out of life first. For
    /// example, with 4 free slots and lives 3, 5 and 0, the threshold 4 takes the 3 and rises to 5;
    /// 5 is not below 5 and 0 is never counted, so the result is 5.
    /// </summary>
    static int GetTurnLeft() {
        int turnLeft = 0;
        int disapCards = 0;
        List<int> cardsLife = new List<int>();
        List<int> cardsToDis = new List<int>();

        isDisap = true;
        // Base threshold; the loop below passes this value plus the number of cards counted so
        // far.
        turnLeft = boardFreeSlots.Count;

        for (int j = 1; j < 10; j++)
            if (Board.transform.FindChild(j + "").childCount > 0)
                cardsLife.Add(Board.transform.FindChild(j + "").GetComponentInChildren<CardScript>().card.life);

        // Each pass counts at most one card, and each counted card raises the threshold by 1,
        // which may let another card qualify; the loop ends on the first pass that counts nothing.
        while (isDisap)
            CountDisapCards(cardsLife, cardsToDis, turnLeft + cardsToDis.Count);

        Debug.Log("Turn Left: " + (boardFreeSlots.Count + cardsToDis.Count));

        return boardFreeSlots.Count + cardsToDis.Count;
    }


    //per ogni life in input controlla se + piccola di turnLeft
    static void CountDisapCards(List<int> cardsLife, List<int> cardsToDis, int turnLeft) {
        // Counts and removes the first life between 1 and turnLeft - 1, returning at once so the
        // list is not scanned again after a removal; isDisap tells the caller whether to call
        // again.
        isDisap = false;
        for (int i = 0; i < cardsLife.Count; i++) {
            if (cardsLife[i] < turnLeft && cardsLife[i] > 0) { //if disap add to turnleft and remove from cardsLife
                cardsToDis.Add(1); cardsLife.RemoveAt(i);
                isDisap = true;
                return;
            }
        }
    }


    /// <summary>
    /// Runs the capture check toward each neighbour that exists on the grid: slots above 3 have one
    /// above, slots below 7 have one below, and the right and left columns lack a neighbour on
    /// their outer side. card is null when the check starts from a card that was just captured.
    /// </summary>
    static void checkPosition(int position, CardScript card) {

        if (position > 3) {
            checkTop(position, card);
        }

        if (position < 7) {
            checkBot(position, card);
        }

        if (position != 3 && position != 6 && position != 9) {
            checkRight(position, card);
        }

        if (position != 1 && position != 4 && position != 7) {
            checkLeft(position, card);
        }
    }


    /// <summary>
    /// Captures the card above (position - 3) when the owners differ and the attacker's top stat
    /// plus elementStat beats the defender's bottom stat plus armor * (1 - pierce). For example,
    /// top 6 against bottom 4 with armor 2 fails as 6 &gt; 6 when pierce is 0 and succeeds when
    /// pierce is 1. A capture is counted, and the captured card's own neighbours are then checked
    /// with that card as attacker.
    /// </summary>
    static void checkTop(int position, CardScript card) {
        CardScript cardScript;

        //SE CARD NULL AGISCI COME CARTA SIA COME PLAYER SIA ANIM, PER ARRIVARE ALLA LAST CARTA IN UN GIRO E CAPIRE CHE VINCE
        if (card == null) {
            // The board is looked up by the name GamingBoard on every access, not through the
            // Board field.
            cardScript = GameObject.Find("GamingBoard").transform.FindChild(position + "").GetChild(0).GetComponent<CardScript>();
            elementStat = 0;
        }
        else cardScript = card;
        //------

        CardScript otherCardScript;
        int movePiece = position - 3;
        if (GameObject.Find("GamingBoard").transform.FindChild(movePiece + "").childCount > 0) {
            otherCardScript = GameObject.Find("GamingBoard").transform.FindChild(movePiece + "").GetChild(0).GetComponent<CardScript>();

            if ((cardScript.isPlayerSim != otherCardScript.isPlayerSim) &&
               (cardScript.card.stats[0] + elementStat > (otherCardScript.card.stats[2] + (otherCardScript.card.armor * (1 - cardScript.card.pierce))))
                ) {
                cardTaken++;
                otherCardScript.eatedCardSim();
                checkPosition(otherCardScript.position, null);

            }

        }
    }

    /// <summary>
    /// Same rule as checkTop toward position + 3, comparing the attacker's bottom stat with the
    /// defender's top stat.
    /// </summary>
    static void checkBot(int position, CardScript card) {
        CardScript cardScript;

        //SE CARD NULL AGISCI COME CARTA SIA COME PLAYER SIA ANIM, PER ARRIVARE ALLA LAST CARTA IN UN GIRO E CAPIRE CHE VINCE
        if (card == null) {
            cardScript = GameObject.Find("GamingBoard").transform.FindChild(position + "").GetChild(0).GetComponent<CardScript>();
            elementStat = 0;
        }
        else cardScript = card;
        //------
        CardScript otherCardScript;
        int movePiece = position + 3;
        if (GameObject.Find("GamingBoard").transform.FindChild(movePiece + "").childCount > 0) {
            otherCardScript = GameObject.Find("GamingBoard").transform.FindChild(movePiece + "").GetChild(0).GetComponent<CardScript>();

            if ((cardScript.isPlayerSim != otherCardScript.isPlayerSim) &&
               (cardScript.card.stats[2] + elementStat > (otherCardScript.card.stats[0] + (otherCardScript.card.armor * (1 - cardScript.card.pierce))))
                ) {
                cardTaken++;
                otherCardScript.eatedCardSim();
                checkPosition(otherCardScript.position, null);

            }
        }
    }

    /// <summary>
    /// Same rule toward position + 1, comparing the attacker's right stat with the defender's left
    /// stat.
    /// </summary>
    static void checkRight(int position, CardScript card) {
        CardScript cardScript;

        //SE CARD NULL AGISCI COME CARTA SIA COME PLAYER SIA ANIM, PER ARRIVARE ALLA LAST CARTA IN UN GIRO E CAPIRE CHE VINCE
        if (card == null) {
            cardScript = GameObject.Find("GamingBoard").transform.FindChild(position + "").GetChild(0).GetComponent<CardScript>();
            elementStat = 0;
        }
        else cardScript = card;
        //------
        CardScript otherCardScript;
        int movePiece = position + 1;
        if (GameObject.Find("GamingBoard").transform.FindChild(movePiece + "").childCount > 0) {
            otherCardScript = GameObject.Find("GamingBoard").transform.FindChild(movePiece + "").GetChild(0).GetComponent<CardScript>();

            if ((cardScript.isPlayerSim != otherCardScript.isPlayerSim) &&
               (cardScript.card.stats[1] + elementStat > (otherCardScript.card.stats[3] + (otherCardScript.card.armor * (1 - cardScript.card.pierce))))
                ) {
                cardTaken++;
                otherCardScript.eatedCardSim();
                checkPosition(otherCardScript.position, null);

            }
        }
    }

    /// <summary>
    /// Same rule toward position - 1, comparing the attacker's left stat with the defender's right
    /// stat.
    /// </summary>
    static void checkLeft(int position, CardScript card) {
        CardScript cardScript;

        //SE CARD NULL AGISCI COME CARTA SIA COME PLAYER SIA ANIM, PER ARRIVARE ALLA LAST CARTA IN UN GIRO E CAPIRE CHE VINCE
        if (card == null) {
            cardScript = GameObject.Find("GamingBoard").transform.FindChild(position + "").GetChild(0).GetComponent<CardScript>();
            elementStat = 0;
        }
        else cardScript = card;
        //------
        CardScript otherCardScript;
        int movePiece = position - 1;
        if (GameObject.Find("GamingBoard").transform.FindChild(movePiece + "").childCount > 0) {
            otherCardScript = GameObject.Find("GamingBoard").transform.FindChild(movePiece + "").GetChild(0).GetComponent<CardScript>();

            if ((cardScript.isPlayerSim != otherCardScript.isPlayerSim) &&
               (cardScript.card.stats[3] + elementStat > (otherCardScript.card.stats[1] + (otherCardScript.card.armor * (1 - cardScript.card.pierce))))
                ) {
                cardTaken++;
                otherCardScript.eatedCardSim();
                checkPosition(otherCardScript.position, null);

            }

        }
    }


    /// <summary>
    /// Lists the direction indices of empty neighbours in the order top 0, bottom 2, right 1, left
    /// 3; these values index card.stats in GetCardScoreOnSlot. Slot 5 on an empty board gives {0,
    /// 2, 1, 3}.
    /// </summary>
    static List<int> FindFreeAdiacentPos(int position) {
        List<int> adp = new List<int>();
        if (position > 3 && GameObject.Find("GamingBoard").transform.FindChild(position - 3 + "").childCount == 0) adp.Add(0);
        if (position < 7 && GameObject.Find("GamingBoard").transform.FindChild(position + 3 + "").childCount == 0) adp.Add(2);
        if (position != 3 && position != 6 && position != 9 && GameObject.Find("GamingBoard").transform.FindChild(position + 1 + "").childCount == 0) adp.Add(1);
        if (position != 1 && position != 4 && position != 7 && GameObject.Find("GamingBoard").transform.FindChild(position - 1 + "").childCount == 0) adp.Add(3);
        return adp;
    }
}
