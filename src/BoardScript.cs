/*
 * Receives cards on a board slot whose GameObject name is its integer position, marking each card
 * unclickable, storing that position and reporting the play to the GameScript on the "Game"
 * object.
 */
using UnityEngine;

public class BoardScript : MonoBehaviour {

	/*
	* Play a card by drag
	*/
	public void PlayCardDrag()
	{
		// A drag play expects the card to be parented to this slot already, as child 0.
		GameObject draggedCard = this.transform.GetChild(0).gameObject;
		draggedCard.GetComponent<CardScript>().isClickable = false;

		//Saving position of card played
		draggedCard.GetComponent<CardScript>().position = int.Parse(this.transform.name);
		// int.Parse throws if the slot's name is not an integer.
		GameObject.Find("Game").GetComponent<GameScript>().LastPlayedCard(draggedCard.GetComponent<CardScript>().card, int.Parse(this.transform.name));
		this.gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color32(0, 157, 255, 255); //Light Blue
		
	}
	/*
	* Check position and sum cards
	*/
	public void PlayCard(GameObject card)
	{
		card.GetComponent<CardScript>().isClickable = false;
		card.GetComponent<CardScript>().position = int.Parse(this.transform.name);
		// Reparenting and then copying the slot's position snaps the card onto the slot.
		card.transform.SetParent(this.transform);
		card.transform.position = this.transform.position;
		// Color is a struct, so the copy is edited and written back to hide the card's Back image
		// with alpha 0.
		Color c = card.transform.FindChild("Back").GetComponent<UnityEngine.UI.Image>().color;
		c.a = 0f;
		card.transform.FindChild("Back").GetComponent<UnityEngine.UI.Image>().color = c;
		GameObject.Find("Game").GetComponent<GameScript>().CheckPlayedCard(card.GetComponent<CardScript>().card, int.Parse(this.transform.name));
	}
}
