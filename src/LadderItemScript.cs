/*
 * Shows one ladder row: position, Elo and name, plus a rank and badge both derived from the Elo,
 * with a highlight colour for the player's own row.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LadderItemScript : MonoBehaviour {
	public TextMeshProUGUI pos;
	public TextMeshProUGUI elo;
	public TextMeshProUGUI nameL;
	public TextMeshProUGUI rank;
	public Image rankImage;
	
	public void setInfo(string posx,string elox,string namex,bool isMe){
		pos.text=posx;
		elo.text= elox;
		nameL.text=namex;
		// Elo must be an integer string, or int.Parse throws.
		rank.text= Utils.GetRankFromElo(int.Parse(elox))+"";
		if (isMe) {
			this.GetComponent<Image> ().color = new Color32 (255,120,255,255);
		} else {
			this.GetComponent<Image> ().color = new Color32 (120,255,220,255);
		}
		rankImage.sprite=	Utils.GetBadgeFromRank(Utils.GetRankFromElo(int.Parse(elox)));
	}

	public void setMe(){
		Debug.Log ("LadderSetMe");
		this.GetComponent<Image> ().color = new Color32 (255,120,255,255);
	}
}
