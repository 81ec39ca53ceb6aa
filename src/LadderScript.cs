/*
 * Downloads the ladder each time this object is enabled or the application regains focus, and
 * fills a fixed set of row objects with it. While the request runs, a loading indicator shows and
 * both row containers are hidden. The player's own row is found by the stored Id, saved as
 * LadderPos, highlighted in the list and shown again in containerMe.
 */
using UnityEngine;
using System.Collections;
using System;

public class LadderScript : MonoBehaviour {

	public GameObject container;
	public GameObject containerMe;
	public GameObject particleLoading;


	private const string URL = "https://www.game-ladder.example/api/ladder.php";


	[Serializable]
	public class LadderObject
	{
		public LadderItem[] items;
		public static LadderObject CreateFromJSON(string jsonString)
		{
			return JsonUtility.FromJson<LadderObject>(jsonString);
		}
	}
	[Serializable]
	public class LadderItem{
		public string rank2;
		public string Elo;
		public string Name;
		public string ID;
		public string dummy;
		public static LadderItem CreateFromJSON(string jsonString)
		{
			return JsonUtility.FromJson<LadderItem>(jsonString);
		}

		public override string ToString()
		{
			return "Name: " + Name + " Pos:" + rank2 + " Elo:" + Elo ;
		}
	}

	void Start () {
		
	}
	void OnApplicationFocus(bool hasFocus)
	{
		if (hasFocus) {
			StartCoroutine ("getLadderData");
		}
	}
	void OnEnable(){
		StartCoroutine ("getLadderData");
	}

	IEnumerator getLadderData(){
		particleLoading.SetActive (true);
		container.SetActive(false);
		containerMe.SetActive(false);
		WWW w = new WWW(URL);
		yield return w;
		// A reply of -1 or a network error only hides the loading indicator, so both containers
		// stay hidden.
		if (w.text == "-1" || !String.IsNullOrEmpty(w.error)) {
			Debug.Log ("Loading scene login cause UPDATE_ELO_ERROR");
			particleLoading.SetActive (false);
		}else {
			Debug.Log ("LadderData OK");
			container.SetActive(true);
			containerMe.SetActive(true);
			string json = w.text;
			// The server sends a bare JSON array, which JsonUtility cannot parse at top level, so
			// it is wrapped as LadderObject's items field.
			json = "{\"items\": " + json + "}";
			LadderObject ladder = LadderObject.CreateFromJSON (json);
			LadderItem myRow=FindMyRow(ladder);
			// FindMyRow returns null when the player's Id is absent: no row is marked as the player's.
			if(myRow != null){
				PlayerPrefsElite.SetInt("LadderPos", int.Parse(myRow.rank2));
			}
			// Rows come from existing children. With 10 children and 7 items, children 0 to 6 are
			// filled and 7 to 9 are hidden, and items beyond the child count are never shown.
			for(int i=0; i<container.transform.childCount; i++){
				if(i < ladder.items.Length){
					container.transform.GetChild(i).gameObject.SetActive(true);
					container.transform.GetChild(i).GetComponent<LadderItemScript>().setInfo(ladder.items[i].rank2,ladder.items[i].Elo,ladder.items[i].Name,false);
					if(myRow != null && ladder.items[i].ID == myRow.ID){
						container.transform.GetChild(i).GetComponent<LadderItemScript>().setMe();
					}
				}
				else{
					container.transform.GetChild(i).gameObject.SetActive(false);
				}

			}
			if(myRow != null){
				containerMe.GetComponent<LadderItemScript>().setInfo(myRow.rank2,myRow.Elo,myRow.Name,true);
			}else{
				containerMe.SetActive(false);
			}
			particleLoading.SetActive (false);
		}
	}

	LadderItem FindMyRow(LadderObject json){
		for (int i = 0; i < json.items.Length; i++) {
			
			// Every ID must be an integer string, or int.Parse throws, and the first match wins.
			if(int.Parse(json.items [i].ID)==PlayerPrefs.GetInt("Id")){
				return json.items [i];
			}
		}
		return null;
	}

}
