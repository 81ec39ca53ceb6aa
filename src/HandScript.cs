/*
 * Builds a card object from the CardPrefab resource for each added card and tints its front by
 * owner. It then parents the card under this hand, passes the card data to its CardScript and
 * plays the draw effect.
 */
using UnityEngine;

public class HandScript : MonoBehaviour {
	public bool isPlayer=true;
	
	public void addCard(Card card){
		GameObject newCard;
		if (isPlayer) {
			newCard= (GameObject)Instantiate (Resources.Load ("CardPrefab"), new Vector3 (0, 0, 0), Quaternion.identity);
			newCard.transform.FindChild ("Front").GetComponent<UnityEngine.UI.Image> ().color = Color.cyan;
			
		} else {
			newCard= (GameObject)Instantiate (Resources.Load ("CardPrefab"), new Vector3 (0, 0, 0), Quaternion.identity);
			
			newCard.transform.FindChild ("Front").GetComponent<UnityEngine.UI.Image> ().color = Color.yellow;
			// Opponent cards get their Back image alpha raised, while player cards keep the
			// prefab's value.
			Color col=newCard.transform.FindChild ("Back").GetComponent<UnityEngine.UI.Image> ().color;
			col.a = 255;
			newCard.transform.FindChild ("Back").GetComponent<UnityEngine.UI.Image> ().color = col;
		}
		
		
		newCard.transform.SetParent (this.transform);
		newCard.transform.localScale = new Vector3 (1, 1, 1);
		newCard.GetComponent<CardScript> ().setCard (card);
		newCard.GetComponent<CardScript> ().DrawEffect ();
	}
	
	
}
