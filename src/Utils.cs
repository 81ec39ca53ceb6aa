using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Shared helpers: collection and deck strings in PlayerPrefs, Elo and ranks, server passwords
/// and the alert dialogs.
/// </summary>
public static class Utils {

	// The menu shown last ("Lobby", "Deck", "Forge", "Shop", "Campaign"); the app starts in the Lobby.
	public static string SCENE = "Lobby";
	public static int SERVER_VERSION = 1;

	private const int ELO_K = 32;

	public static void CheckConnection() {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log("No connection");
			SceneManager.LoadScene("Login");
		}
	}

	/* 
	* Comma-separated values
	*/
	public static string[] SplitCsvLine(string line) {
		return FromStringToArray(line);
	}

	public static string[] FromStringToArray(string text) {
		if (string.IsNullOrEmpty(text)) {
			return new string[0];
		}
		string[] values = text.Split(',');
		for (int i = 0; i < values.Length; i++) {
			values[i] = values[i].Trim();
		}
		return values;
	}

	/* 
	* Deck (card ids) and Collection (a count per card id)
	*/
	public static bool isCardInDeck(int id, string deck) {
		string[] ids = FromStringToArray(deck);
		for (int i = 0; i < ids.Length; i++) {
			if (ids[i] == id + "") {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the deck with every oldId replaced by newId.
	/// </summary>
	public static string replaceCardInDeck(int oldId, int newId, string deck) {
		string[] ids = FromStringToArray(deck);
		for (int i = 0; i < ids.Length; i++) {
			if (ids[i] == oldId + "") {
				ids[i] = newId + "";
			}
		}
		return string.Join(",", ids);
	}

	public static int getQuantityFromCollection(int id) {
		string[] counts = FromStringToArray(PlayerPrefs.GetString("Collection"));
		if (id < 0 || id >= counts.Length) {
			return 0;
		}
		int quantity;
		if (!int.TryParse(counts[id], out quantity)) {
			return 0;
		}
		return quantity;
	}

	/// <summary>
	/// Adds delta copies of card id to the Collection; a count never goes below 0.
	/// </summary>
	public static void ModifyCollection(int id, int delta) {
		string[] counts = FromStringToArray(PlayerPrefs.GetString("Collection"));
		int quantity = int.Parse(counts[id]) + delta;
		if (quantity < 0) {
			quantity = 0;
		}
		counts[id] = quantity + "";
		PlayerPrefs.SetString("Collection", string.Join(",", counts));
		Debug.Log("Collection: card " + id + " now " + quantity);
	}

	public static void RemoveOneCopyFromCollection(int id) {
		ModifyCollection(id, -1);
	}

	/// <summary>
	/// Deck0 must hold 15 distinct card ids, each owned in the Collection.
	/// </summary>
	public static bool isDeckValid() {
		string[] ids = FromStringToArray(PlayerPrefs.GetString("Deck0"));
		if (ids.Length != 15) {
			Debug.Log("Deck not valid: " + ids.Length + " cards");
			return false;
		}
		List<int> seen = new List<int>();
		for (int i = 0; i < ids.Length; i++) {
			int id = int.Parse(ids[i]);
			if (seen.Contains(id)) {
				Debug.Log("Deck not valid: card " + id + " twice");
				return false;
			}
			if (getQuantityFromCollection(id) <= 0) {
				Debug.Log("Deck not valid: card " + id + " not owned");
				return false;
			}
			seen.Add(id);
		}
		return true;
	}

	/* 
	* Elo and ranks
	*/
	public static int GetRankFromElo(int elo) {
		int rank = (elo - 1000) / 100;
		if (rank < 0) {
			rank = 0;
		}
		if (rank > 10) {
			rank = 10;
		}
		return rank;
	}

	/// <summary>
	/// "1100 - 1200" for the rank of elo, "2000+" for the top rank.
	/// </summary>
	public static string GetEloRangeFromElo(int elo) {
		int rank = GetRankFromElo(elo);
		if (rank >= 10) {
			return "2000+";
		}
		int min = 1000 + rank * 100;
		return min + " - " + (min + 100);
	}

	public static Sprite GetBadgeFromRank(int rank) {
		if (rank <= 2) {
			return Resources.Load<Sprite>("star_yellow");
		}
		if (rank <= 5) {
			return Resources.Load<Sprite>("star_blue");
		}
		if (rank <= 8) {
			return Resources.Load<Sprite>("star_pink");
		}
		return Resources.Load<Sprite>("star_black");
	}

	public static bool checkEloRankChanged(int oldElo, int newElo) {
		return GetRankFromElo(oldElo) != GetRankFromElo(newElo);
	}

	// Points the winner gains, and the loser loses: K * (1 - winner's expected score), rounded once.
	private static int GetEloGain(int winnerElo, int loserElo) {
		double expected = 1.0 / (1.0 + System.Math.Pow(10.0, (loserElo - winnerElo) / 400.0));
		return (int)System.Math.Round(ELO_K * (1.0 - expected));
	}

	/// <summary>
	/// The winner's new elo.
	/// </summary>
	public static int GetEloAfterVictory(int winnerElo, int loserElo) {
		return winnerElo + GetEloGain(winnerElo, loserElo);
	}

	/// <summary>
	/// The loser's new elo.
	/// </summary>
	public static int GetEloAfterLose(int winnerElo, int loserElo) {
		return loserElo - GetEloGain(winnerElo, loserElo);
	}

	/* 
	* Server
	*/
	public static string GeneratePass(string text) {
		byte[] hash;
		using (MD5 md5 = MD5.Create()) {
			hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
		}
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++) {
			sb.Append(hash[i].ToString("x2"));
		}
		return sb.ToString();
	}

	public static string GetMarketURL() {
		return "market://details?id=com.example.cardgame";
	}

	/* 
	* Dialogs
	*/
	public static void ShowCustomAlert(string title, string content) {
		ShowDialog("GenericAlert", title, content);
	}

	public static void ShowPopDown(string title, string content) {
		ShowDialog("PopDown", title, content);
	}

	private static void ShowDialog(string prefabName, string title, string content) {
		Debug.Log(prefabName + ": " + title + " - " + content);
		GameObject dialog = UnityEngine.Object.Instantiate(Resources.Load(prefabName) as GameObject);
		dialog.transform.SetParent(GameObject.Find("Canvas").transform, false);
		dialog.GetComponent<GenericAlertScript>().CreateAlert(title, content);
	}
}
