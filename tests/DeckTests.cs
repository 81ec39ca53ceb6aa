/*
 * MenuTest opens a Lobby menu screen the way the menu switch does: it reads the SceneManagers
 * field named after the screen and hands it to ChangeScene, then runs the host for ten seconds.
 * Its helpers read objects, TextMeshPro and UI texts, and card counts. DeckTests drags cards
 * between the deck bar and the collection page, then checks the deck count, the save, the pages,
 * the rarity filter and the stats panel.
 */
using System.Linq;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A menu screen of the Lobby scene, opened through the menu switch as the player does.</summary>
public abstract class MenuTest : SceneTest
{
	protected SceneManagers Sm;

	protected void OpenScreen(string screen)
	{
		Open("Lobby");
		Sm = Go("SceneManagers").GetComponent<SceneManagers>();
		// A screen name that is not a public field of SceneManagers makes GetField return null,
		// and the call throws.
		Sm.ChangeScene((GameObject)typeof(SceneManagers).GetField(screen).GetValue(Sm));
		Host.Run(10f);
	}

	protected static GameObject Go(string path) { return Host.Find(path); }

	protected static string Tmp(string path) { return Go(path).GetComponent<TextMeshProUGUI>().text; }

	protected static string Txt(string path) { return Go(path).GetComponent<Text>().text; }

	/// <summary>
	/// The collection string holds one count per card id, so entry 4 is the number of copies of id
	/// 4.
	/// </summary>
	protected static int[] Counts(string collection) { return collection.Split(',').Select(int.Parse).ToArray(); }
}

public class DeckTests : MenuTest
{
	const string Bar = "Canvas/Scroll View/Viewport/Content";
	const string Page = "Canvas/Collection/ContentCollection";

	static int[] Ids(string path)
	{
		// Only active children count, in sibling order.
		return Go(path).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
			.Select(t => t.GetComponent<CardScript>().card.id).ToArray();
	}

	[Fact]
	public void SwapSavedOnServer()
	{
		OpenScreen("DeckScene");
		Assert.True(Go("Canvas/PanelTutorial").activeSelf);
		Do("Canvas/PanelTutorial/ButtonClose.Press");
		Assert.False(Go("Canvas/PanelTutorial").activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialDeck"));

		Assert.Equal(new[] { 0, 3, 6, 9, 12, 15, 18, 21, 24, 27, 30, 33, 36, 39, 42 }, Ids(Bar));
		// Page child 2 is id 4, held three times and not in the deck, so it has no check mark;
		// child 1 is id 3, which is in the deck.
		Assert.Equal(new[] { 0, 3, 4, 6, 9, 12, 15, 18, 21 }, Ids(Page));
		Assert.Equal("3x", Txt(Page + "/2/Front/TextQuantity"));
		Assert.True(Go(Page + "/1/Front/Check").activeSelf);
		Assert.False(Go(Page + "/2/Front/Check").activeSelf);

		// Taking id 3 out leaves 14 of 15 and disables saving; adding id 4 brings the deck back to
		// 15.
		Do("drag=" + Bar + "/1>" + Page);
		Assert.Equal("14/15", Tmp("TextDeck"));
		Assert.False(Go("SaveButton").GetComponent<Button>().interactable);
		Do("drag=" + Page + "/2>" + Bar);
		Assert.Equal("15/15", Tmp("TextDeck"));
		Assert.True(Go(Page + "/2/Front/Check").activeSelf);
		Do("SaveButton.Press");

		// Sorted by rarity, level and id, from the top.
		Assert.Equal("42,39,36,4,33,30,27,24,21,18,15,12,9,6,0", Player.Deck0);
		Assert.Equal(Player.Deck0, PlayerPrefs.GetString("Deck0"));
		Assert.Contains("DECK SAVED", Show("Canvas"));
		Assert.False(Go("SaveButton").GetComponent<Button>().interactable);
	}

	[Fact]
	public void FullDeckAndSameNameRefused()
	{
		OpenScreen("DeckScene");
		// A drop on a full deck is refused.
		Do("drag=" + Page + "/2>" + Bar);
		Assert.Equal("15/15", Tmp("TextDeck"));
		Assert.DoesNotContain(4, Ids(Bar));

		// Id 6 out, then id 4 (the same name as id 3 in the deck) stays out.
		Do("drag=" + Bar + "/2>" + Page);
		Do("drag=" + Page + "/2>" + Bar);
		Assert.Equal("14/15", Tmp("TextDeck"));
		Assert.DoesNotContain(4, Ids(Bar));
		Assert.Equal("0,3,6,9,12,15,18,21,24,27,30,33,36,39,42", Player.Deck0);
	}

	[Fact]
	public void PagesAndRarityFilter()
	{
		OpenScreen("DeckScene");
		Assert.Equal("1/2", Tmp("TextPage"));
		Do("Canvas.NextPage");
		Assert.Equal("2/2", Tmp("TextPage"));
		// Nine cards fill a page, so page 2 holds the last seven.
		Assert.Equal(new[] { 24, 27, 30, 33, 36, 39, 42 }, Ids(Page));
		Do("Canvas.PrevPage");
		Assert.Equal("1/2", Tmp("TextPage"));

		Do("Canvas/PanelFilter/Panel/Rare.Filter=true");
		Do("Canvas/PanelFilter/Panel/ButtonApply.Press");
		Assert.Equal("1/1", Tmp("TextPage"));
		Assert.Equal(new[] { 36, 39, 42 }, Ids(Page));
	}

	[Fact]
	public void StatsSumTheSidesAndCountTheSkills()
	{
		OpenScreen("DeckScene");
		var stats = Show("Canvas/PanelStats");
		// Each line is matched with its leading slash and trailing newline, so it cannot match
		// part of a longer value.
		foreach (var line in new[] { "Top: 59", "Right: 57", "Bot: 52", "Left: 50", "Hearth/Text: 14", "Shield/Text: 3", "Sword/Text: 2", "Fire/Text: 2", "Water/Text: 2", "Grow/Text: 1", "Weak/Text: 0" })
			Assert.Contains("/" + line + "\n", stats);
	}
}
