/*
 * Fills the player stats panel each time it is enabled. It requests the recent matches and then
 * the ladder one after the other inside a single coroutine. The match rows go into the children of
 * "Matches", and the player's ladder position goes into rank and LadderPos. The loading particle
 * stays active until both requests have finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerStatScript : MonoBehaviour
{
	public Sprite win, lose;
	public Text rank;
	public Image spriteElo;
	public GameObject particleLoading;

	/// <summary>
	/// JsonUtility cannot parse a top-level JSON array, so the ladder array is wrapped in this
	/// object under an "items" field.
	/// </summary>
	[Serializable]
	public class LadderObject{
		public LadderItem[] items;
		public static LadderObject CreateFromJSON (string jsonString)
		{
			return JsonUtility.FromJson<LadderObject> (jsonString);
		}
	}

	[Serializable]
	public class LadderItem
	{
		public string rank2;
		public string Elo;
		public string Name;
		public string ID;
		public string dummy;
		public static LadderItem CreateFromJSON (string jsonString)
		{
			return JsonUtility.FromJson<LadderItem> (jsonString);
		}

		public override string ToString(){
			return "Name: "+Name+" Pos:"+rank2+" Elo:"+Elo;
		}
	}

	void OnEnable(){
		StartCoroutine ("getLastMatchesData");
	}

	IEnumerator getLastMatchesData(){
		particleLoading.SetActive (true);
		WWW www = new WWW("https://www.game-server.example/game_php/lastMatches.php?id=" + PlayerPrefs.GetInt("Id"));
		yield return www;
		Debug.Log ("getLastMatchesData RESP "+www.text);
		if (www.text == "-1" || www.text == String.Empty) {
			Debug.Log ("getLastMatchesData ERROR");
		} else {
			Debug.Log ("getLastMatchesData OK");
			// The last character of the response is dropped before the split. For example,
			// "1;A;1200/0;B;1100/" gives two entries. In each entry, field 0 is "0" for a loss,
			// field 1 is the name and field 2 is the Elo. Each entry fills the child of Matches at
			// the same index.
			string leftOver = www.text.Remove(www.text.Length-1);
			string[] matches = leftOver.Split('/');
			for (int i = 0; i < matches.Length; i++) {
				transform.FindChild ("Matches").GetChild(i).gameObject.SetActive (true);
				if (matches [i].Split (';') [0] == "0") {
					transform.FindChild ("Matches").GetChild (i).GetComponent<Image> ().sprite = lose;
				} else {
					transform.FindChild ("Matches").GetChild (i).GetComponent<Image> ().sprite = win;
				}
				transform.FindChild ("Matches").GetChild (i).FindChild ("TextName").GetComponent<Text> ().text = matches [i].Split (';') [1];
				transform.FindChild ("Matches").GetChild (i).FindChild ("TextElo").GetComponent<Text> ().text = matches [i].Split (';') [2];
			}

		}
		www = new WWW("https://www.game-server.example/game_php/ladder.php");
		yield return www;
		Debug.Log ("getLadderData RESP "+www.text);
		// On an error the rank text and LadderPos are left unchanged. The panel only logs the
		// problem.
		if (www.text == "-1" || !String.IsNullOrEmpty(www.error)) {
			Debug.Log ("Loading scene login cause UPDATE_ELO_ERROR");
		}else {
			Debug.Log ("LadderData OK");
			string json = www.text;
			// Wraps the raw array so that it matches the items field of LadderObject.
			json = "{\"items\": "+json+"}";
			LadderObject ladder = LadderObject.CreateFromJSON (json);
			LadderItem myRow = FindMyRow (ladder);
			if (myRow != null) {
				PlayerPrefsElite.SetInt ("LadderPos", int.Parse(myRow.rank2));
				rank.text = "#" + myRow.rank2;
			}
		}
		particleLoading.SetActive (false);


	}

	/// <summary>
	/// Walks the ladder in order and returns the first row whose ID equals the stored player Id. It
	/// returns null when the player is not listed.
	/// </summary>
	private LadderItem FindMyRow (LadderObject json)
	{
		for (int i = 0; i < json.items.Length; i++) {
			if (int.Parse (json.items [i].ID) == PlayerPrefs.GetInt ("Id")) {
				return json.items [i];
			}
		}
		return null;
	}


}
