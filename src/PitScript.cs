/*
 * Lets the player destroy one card from the collection in exchange for gold, then syncs the result
 * with the game server. OnCardPlaced stores the chosen card in cardToSacrificeGlobal and writes
 * its gold value into cardValue, and OnSacrifice later reads both, so a card must be placed before
 * sacrificing. OnSacrifice changes the collection and gold in PlayerPrefs first, then
 * SavePitCoroutine runs a device check, a key fetch and an update request in that order. Any
 * failed step loads the Login scene. Only a fully successful save plays the effects and advances
 * the destroyed-card badge counter.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class PitScript : MonoBehaviour {

	public GameObject topBar, buttonCancel, buttonBack, buttonPit, prefabCard, sacrificeParticle;
	public Text cardValue;
	Card cardToSacrificeGlobal;

	void OnEnable(){
		gameObject.GetComponent<EnhancedScrollerDemos.SuperSimpleDemo.SimpleScrollerScript> ().LoadCollectionData ();
		CancelSacrifice ();
	}

	public void CancelSacrifice(){
		// Puts the card preview back under the Canvas at (-50,-50), which empties the pit slot.
		// The buttons are then set back to the default state, where only Back is shown.
		prefabCard.transform.SetParent (GameObject.Find ("Canvas").transform);
		prefabCard.transform.position = new Vector3 (-50, -50, 0);
		buttonPit.SetActive (false);
		buttonCancel.SetActive (false);
		buttonBack.SetActive (true);
	}

	public void OnCardPlaced(Card cardToSacrifice){
		Debug.Log ("Card " + cardToSacrifice.name + " placed in the pit");
		buttonBack.SetActive (false);
		buttonPit.SetActive (true);
		buttonCancel.SetActive (true);
		// Kept so that OnSacrifice knows which card to remove after the player confirms.
		cardToSacrificeGlobal = cardToSacrifice;
		// The gold value depends on rarity and level. Each rarity row is 20/60/200, 60/180/600 or
		// 200/600/2000 for levels 0 to 2. For example, a Rare card at level 1 shows "180".
		// OnSacrifice later parses this text as the gold to add.
		if (cardToSacrifice.rarity == Rarity.Common) {
			if (cardToSacrifice.level == 0) {
				cardValue.text = "20";
			}
			if (cardToSacrifice.level == 1) {
				cardValue.text = "60";
			}
			if (cardToSacrifice.level == 2) {
				cardValue.text = "200";
			}
		}
		if (cardToSacrifice.rarity == Rarity.Rare) {
			if (cardToSacrifice.level == 0) {
				cardValue.text = "60";
			}
			if (cardToSacrifice.level == 1) {
				cardValue.text = "180";
			}
			if (cardToSacrifice.level == 2) {
				cardValue.text = "600";
			}
		}
		if (cardToSacrifice.rarity == Rarity.Epic) {
			if (cardToSacrifice.level == 0) {
				cardValue.text = "200";
			}
			if (cardToSacrifice.level == 1) {
				cardValue.text = "600";
			}
			if (cardToSacrifice.level == 2) {
				cardValue.text = "2000";
			}
		}
	}

	public void OnSacrifice(){
			
		// The card is refused only when it is in Deck0 and it is the last copy. With two copies,
		// one can still be sacrificed while the other stays in the deck.
		if (Utils.isCardInDeck (cardToSacrificeGlobal.id, PlayerPrefs.GetString ("Deck0")) && Utils.getQuantityFromCollection(cardToSacrificeGlobal.id) == 1) {
			Debug.Log ("This card is in a deck!");
			Utils.ShowCustomAlert(I2.Loc.ScriptLocalization.Get("ERROR"),I2.Loc.ScriptLocalization.Get("You can't sacrifice a card inside your deck, you have to remove it first!"));
		} else {
			Utils.RemoveOneCopyFromCollection(cardToSacrificeGlobal.id);
			Analytics.CustomEvent ("Sacrifice", new Dictionary<string, object>
				{
					{ "user", "" + PlayerPrefs.GetInt("Id") },
					{ "rarity", cardToSacrificeGlobal.GetRarityString() },
					{ "level", cardToSacrificeGlobal.level}
				});

			// Gold is added locally from the displayed value before the server is contacted. For
			// example, an Epic card at level 2 adds 2000.
			PlayerPrefs.SetInt ("Gold", PlayerPrefs.GetInt ("Gold") + int.Parse (cardValue.text));
			PlayerPrefs.Save ();
			StartCoroutine ("SavePitCoroutine");
		}
		// This runs on both branches, so the pit is cleared and the list is reloaded even when the
		// sacrifice is refused.
		CancelSacrifice ();
		gameObject.GetComponent<EnhancedScrollerDemos.SuperSimpleDemo.SimpleScrollerScript> ().LoadCollectionData ();
	}

	IEnumerator SavePitCoroutine(){
		// The loading panel is hidden again only on the success path. Every failure path leaves it
		// up and switches to Login instead.
		GameObject.Find ("Canvas").transform.FindChild ("PanelLoading").gameObject.SetActive (true);
		WWW www = new WWW("https://www.game-server.example/game_php/check_device.php?id=" + PlayerPrefs.GetInt("Id"));
		yield return www;
		// The server's device reply must match the locally stored Id_Dev. Otherwise the player is
		// sent back to Login.
		if (www.text == PlayerPrefs.GetString ("Id_Dev")) {
			www = new WWW ("https://www.game-server.example/game_php/crypt_key.php");
			yield return www;
			if (www.text == "-1") {
				UnityEngine.SceneManagement.SceneManager.LoadScene ("Login");
			} else {
				string idKey = www.text;
				// The request carries the id, the full Collection string, the new gold total, the
				// key id, a key derived from it, and dest=1. The crypt value is computed from this
				// finished string, so any parameter added later has to be appended before that
				// computation.
				string call = "https://www.game-server.example/game_php/updateGeneric.php?id=" + PlayerPrefs.GetInt ("Id") + "&collection=" + PlayerPrefs.GetString ("Collection") + "&gold=" + PlayerPrefs.GetInt ("Gold") + "&id_key=" + idKey + "&key=" + Utils.GeneratePass (idKey) + "&dest=1";
				www = new WWW (call + "&crypt=" + Utils.GeneratePass (call));
				yield return www;
				Debug.Log ("SavePit " + www.text);
				if (www.text != "OK") {
					UnityEngine.SceneManagement.SceneManager.LoadScene ("Login");
				} else {
					GameObject.Find ("Canvas").transform.FindChild ("PanelLoading").gameObject.SetActive (false);
					sacrificeParticle.GetComponent<ParticleSystem> ().Play ();
					sacrificeParticle.GetComponent<AudioSource> ().Play ();
					topBar.GetComponent<TopBarScript> ().RefreshBar ();
					CancelSacrifice ();
					GetComponent<EnhancedScrollerDemos.SuperSimpleDemo.SimpleScrollerScript> ().LoadCollectionData ();
					//Bad Kid Badge
					PlayerPrefsElite.SetInt ("Dest", PlayerPrefsElite.GetInt ("Dest") + 1);
					if (PlayerPrefsElite.GetInt ("Dest") == 1) {
						Utils.ShowPopDown (I2.Loc.ScriptLocalization.Get ("Bad Kid"), I2.Loc.ScriptLocalization.Get ("Destroy a Card"));
					} else
					if (PlayerPrefsElite.GetInt ("Dest") == 50) {
						Utils.ShowPopDown (I2.Loc.ScriptLocalization.Get ("Vandal"), I2.Loc.ScriptLocalization.Get ("Destroy 50 Cards"));
					} else
					if (PlayerPrefsElite.GetInt ("Dest") == 200) {
						Utils.ShowPopDown (I2.Loc.ScriptLocalization.Get ("Necromancer"), I2.Loc.ScriptLocalization.Get ("Destroy 200 Cards"));
					}
				}
			}
		} else {
			UnityEngine.SceneManagement.SceneManager.LoadScene ("Login");
		}

	}

}
