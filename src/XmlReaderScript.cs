/*
 * Parses the cards text asset on first use into a static list and keeps it for the rest of the
 * run, since every lookup loads first. Cards are found by id, and the string overload parses then
 * delegates. Random draws pick a level-0 card of one rarity. Every result passes through CopyCard,
 * so callers never get the cached instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Reads Resources/cards.xml once and hands out a new Card for each request, since a match
/// changes a card's stats and life.
/// </summary>
public static class XmlReaderScript {

	private static List<Card> cards;

	private static void LoadCards() {
		// cards is assigned before parsing. If a node throws, the partial list stays and later
		// calls do not parse again.
		if (cards != null) {
			return;
		}
		cards = new List<Card>();
		TextAsset cardsXml = Resources.Load("cards") as TextAsset;
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(cardsXml.text);
		foreach (XmlNode node in doc.DocumentElement.SelectNodes("card")) {
			// Index order is top, right, bottom, left, the same order as the card front's sides.
			int[] stats = new int[4];
			stats[0] = int.Parse(node.Attributes["top"].Value);
			stats[1] = int.Parse(node.Attributes["right"].Value);
			stats[2] = int.Parse(node.Attributes["bottom"].Value);
			stats[3] = int.Parse(node.Attributes["left"].Value);

			// A card with no skill children gets an empty array.
			XmlNodeList skillNodes = node.SelectNodes("skill");
			Skill[] skills = new Skill[skillNodes.Count];
			for (int i = 0; i < skillNodes.Count; i++) {
				skills[i] = new Skill(skillNodes[i].Attributes["name"].Value, int.Parse(skillNodes[i].Attributes["value"].Value));
			}

			// A missing attribute or a non-integer value throws here.
			cards.Add(new Card(int.Parse(node.Attributes["id"].Value),
				node.Attributes["name"].Value,
				node.Attributes["image"].Value,
				int.Parse(node.Attributes["life"].Value),
				int.Parse(node.Attributes["level"].Value),
				int.Parse(node.Attributes["rarity"].Value),
				stats,
				skills));
		}
		Debug.Log("Cards loaded: " + cards.Count);
	}

	// A fresh copy: own stats array and own skills, so nothing is shared between copies.
	private static Card CopyCard(Card c) {
		int[] stats = new int[c.stats.Length];
		for (int i = 0; i < c.stats.Length; i++) {
			stats[i] = c.stats[i];
		}
		Skill[] skills = new Skill[c.skills.Length];
		for (int i = 0; i < c.skills.Length; i++) {
			skills[i] = new Skill(c.skills[i].name, c.skills[i].stat);
		}
		return new Card(c.id, c.name, c.image, c.life, c.level, c.rarity, stats, skills);
	}

	public static Card getCardFromID(int id) {
		LoadCards();
		// Linear search: the first card with a matching id wins, and null comes back when none
		// matches.
		for (int i = 0; i < cards.Count; i++) {
			if (cards[i].id == id) {
				return CopyCard(cards[i]);
			}
		}
		Debug.Log("Card not found: " + id);
		return null;
	}

	public static Card getCardFromID(string id) {
		int cardId;
		// Trimmed first, so " 12" finds card 12. Non-numeric text returns null without loading.
		if (!int.TryParse(id.Trim(), out cardId)) {
			Debug.Log("Card not found: " + id);
			return null;
		}
		return getCardFromID(cardId);
	}

	private static Card pickRandom(int rarity) {
		LoadCards();
		List<Card> found = new List<Card>();
		for (int i = 0; i < cards.Count; i++) {
			// Only level-0 cards are drawn.
			if (cards[i].rarity == rarity && cards[i].level == 0) {
				found.Add(cards[i]);
			}
		}
		// The integer Random.Range excludes its upper bound. With no matching card the index is 0
		// and the list access throws.
		return CopyCard(found[Random.Range(0, found.Count)]);
	}

	public static Card pickRandomCommon() {
		return pickRandom(Rarity.Common);
	}

	public static Card pickRandomRare() {
		return pickRandom(Rarity.Rare);
	}

	public static Card pickRandomEpic() {
		return pickRandom(Rarity.Epic);
	}
}
