/*
 * Switches between menu panels while keeping exactly one of them marked as active, starting from
 * LobbyScene. A switch plays the child of Menu that has the same name as the panel. The clips are
 * named panel name plus "Reduce" or "Open", for example "DeckSceneReduce". While buttonSaveDeck is
 * interactable, ChangeScene only records the target and shows panelConfirm, and ConfirmChangeScene
 * performs the switch later. GoToShop skips that check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneManagers : MonoBehaviour
{
	public GameObject Menu, LobbyScene, DeckScene, ForgeScene, ShopScene, CampaignScene;
	public GameObject panelConfirm, buttonSaveDeck;
	GameObject targetScene, activeScene;

	void Start(){
		activeScene = LobbyScene;
	}

	void OnEnable(){

	}

	public void ChangeScene(GameObject targetSceneInput){



		// Selecting the panel that is already active does nothing.
		if (activeScene != targetSceneInput) {

			if (!buttonSaveDeck.GetComponent<Button> ().interactable) {

				Menu.transform.FindChild (activeScene.name).GetComponent<Animation> ().Play (activeScene.name + "Reduce");
				Menu.transform.FindChild (targetSceneInput.name).GetComponent<Animation> ().Play (targetSceneInput.name + "Open");
				activeScene.SetActive (false);
				targetSceneInput.SetActive (true);
				activeScene = targetSceneInput;

			} else {
				// Stored for ConfirmChangeScene, which reads it when the player confirms.
				targetScene = targetSceneInput;
				panelConfirm.SetActive (true);
			}
		}
	}

	public void GoToShop(){
		Menu.transform.FindChild (activeScene.name).GetComponent<Animation> ().Play (activeScene.name + "Reduce");
		Menu.transform.FindChild (ShopScene.name).GetComponent<Animation> ().Play (ShopScene.name + "Open");
		activeScene.SetActive (false);
		ShopScene.SetActive (true);
		activeScene = ShopScene;
		StartCoroutine("ScrollBottom");
	}

	/// <summary>
	/// Waits half a second for the shop to open, then gives its ScrollRect an upward velocity of
	/// 3800.
	/// </summary>
	IEnumerator ScrollBottom(){
		yield return new WaitForSeconds (0.5f);
		ShopScene.GetComponentInChildren<ScrollRect> ().velocity = new Vector2 (0, 3800);
	}

	public void ConfirmChangeScene(){
		Menu.transform.FindChild (activeScene.name).GetComponent<Animation> ().Play (activeScene.name + "Reduce");
		Menu.transform.FindChild (targetScene.name).GetComponent<Animation> ().Play (targetScene.name + "Open");
		activeScene.SetActive (false);
		targetScene.SetActive (true);
		activeScene = targetScene;
	}

	public void ShowText(GameObject text){
		text.GetComponent<Animation> ().Play ();
	}
}
