using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules that a match rests on, played on the Game scene's board through BoardScript.PlayCard.</summary>
public class RulesTests : SceneTest
{
	/// <summary>A card played on a slot, the player's or (as GameScript.CreateEnemyCardFromId makes it) the opponent's.</summary>
	static CardScript Play(int id, bool player, int slot)
	{
		var card = ((GameObject)Object.Instantiate(Resources.Load("CardPrefab"))).GetComponent<CardScript>();
		if (player) card.setCard(XmlReaderScript.getCardFromID(id));
		else { card.setCardEnemy(XmlReaderScript.getCardFromID(id)); card.isPlayer = false; }
		Host.Find("GamingBoard/" + slot).GetComponent<BoardScript>().PlayCard(card.gameObject);
		return card;
	}

	static string Stats(CardScript c) { return string.Join("/", c.card.stats); }

	[Fact]
	public void ACardCapturesASideThatItBeatsUnlessArmorHoldsAndPierceGoesThroughArmor()
	{
		Engine.LoadSceneNow("Game");    // the board as loaded, before its first frame

		var golem = Play(6, false, 2);   // Stone Golem 2/3/5/3, armor 1
		Assert.False(golem.GetComponent<DragHandler>().enabled);
		Play(34, true, 3);               // Wandering Monk, left 4 against right 3 + armor 1
		Assert.False(golem.isPlayer);
		Play(15, true, 1);               // Bandit Archer, right 4 with pierce against left 3
		Assert.True(golem.isPlayer);
		Assert.Equal(Host.Find("GamingBoard/2").transform.position.y, golem.transform.position.y);   // the captured card stays on its slot

		var toad = Play(24, false, 8);   // Marsh Toad 3/5/4/3
		Play(0, true, 9);                // Goblin Scout, left 5 against right 5: a tie takes nothing
		Assert.False(toad.isPlayer);
		Play(3, true, 7);                // Forest Wolf, right 4 against left 3
		Assert.True(toad.isPlayer);
	}

	[Fact]
	public void ZonesChangeElementalCardsAndEachTurnGrowsWeakensAndWearsLivesOut()
	{
		Open("Lobby");
		GameModeScript.isMultiplayer = false;
		GameModeScript.cpuName = "ENEMY";
		GameModeScript.cpuDeck = "24,27,30,33,0,3,6,9,12,15";
		Open("Game");
		Host.Run(2f);                    // the player's turn, whoever won the toss

		var board = Host.Find("GamingBoard").transform;
		System.Func<string, Transform> zone = name => board.Cast<Transform>()
			.First(s => s.position == GameObject.Find(name).transform.position);
		var fire = new[] { "FireSlot", "FireSlot1" }.Select(zone).First(s => s.childCount == 0);
		var water = new[] { "WaterSlot", "WaterSlot1" }.Select(zone).First(s => s.childCount == 0);
		var zones = new[] { "FireSlot", "FireSlot1", "WaterSlot", "WaterSlot1" }.Select(zone).ToList();
		var plain = board.Cast<Transform>().Where(s => s.childCount == 0 && !zones.Contains(s)).Select(s => int.Parse(s.name)).ToList();

		Assert.Equal("5/3/4/4", Stats(Play(9, true, int.Parse(fire.name))));    // Fire Imp 4/2/3/3, fire 1
		Assert.Equal("3/1/2/2", Stats(Play(9, true, int.Parse(water.name))));   // on water
		var treant = Play(18, true, plain[0]);     // Young Treant 2/3/3/2, growth 1
		var rat = Play(45, true, plain[1]);        // Plague Rat King 8/7/7/8, weakness 1
		var skeleton = Play(21, true, plain[2]);   // Skeleton Warrior, life 3
		Host.Run(2.5f);                            // the next turn begins
		Assert.Equal("3/4/4/3", Stats(treant));
		Assert.Equal("7/6/6/7", Stats(rat));
		Assert.Equal("2", skeleton.transform.Find("Front/Life/TextLife").GetComponent<TMPro.TextMeshProUGUI>().text);

		Host.Run(80f);                             // two turns more: its life runs out
		Assert.True(skeleton == null);
		var cards = board.Cast<Transform>().Where(s => s.childCount > 0).Select(s => s.GetChild(0).GetComponent<CardScript>()).ToList();
		int mine = cards.Count(c => c.isPlayer);
		Assert.Equal(mine.ToString(), Host.Find("Canvas/Point_Player/Text").GetComponent<Text>().text);
		Assert.Equal((cards.Count - mine).ToString(), Host.Find("Canvas/Point_CPU/Text").GetComponent<Text>().text);
		var bar = Host.Find("ScorePanel").GetComponentsInChildren<Image>().Where(i => i.gameObject.name.StartsWith("Score")).ToList();
		Assert.Equal(mine, bar.Count(i => i.sprite.name == "score_blue"));
		Assert.Equal(cards.Count - mine, bar.Count(i => i.sprite.name == "score_red"));
	}

	[Fact]
	public void TheCpuValuesGrowthAndTakesTheMoveThatCaptures()
	{
		Engine.LoadSceneNow("Game");
		var hand = Host.Find("Canvas/Hand_Enemy");
		hand.GetComponent<HandScript>().addCard(XmlReaderScript.getCardFromID(33));   // Wandering Monk 4/4/4/3
		hand.GetComponent<HandScript>().addCard(XmlReaderScript.getCardFromID(19));   // Young Treant 3/4/4/3, growth 1
		var empty = new[] { 0, 0, 0, 0 };
		Assert.Equal(1, AI2.GetAIMove(hand, Host.Find("GamingBoard"), empty)[0]);

		foreach (var slot in new[] { 1, 2, 3 }) Play(47, true, slot);   // Plague Rat King 9/9/9/9
		Play(25, true, 4);                                              // Marsh Toad 4/6/5/4
		hand.GetComponent<HandScript>().addCard(XmlReaderScript.getCardFromID(4));    // Forest Wolf 6/5/4/3: top 6 beats 5 from slot 7
		Assert.Equal(new[] { 2, 7 }, AI2.GetAIMove(hand, Host.Find("GamingBoard"), empty));
	}
}
