/*
 * Draws a nine-slot score bar from the points of the two sides. The slots are filled left to
 * right: player slots in blue, then empty slots in white, then enemy slots in red. For example, 3
 * player points and 2 enemy points give blue at slots 0-2, white at 3-6 and red at 7-8.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreScript : MonoBehaviour
{
	public Sprite blueImage, redImage, whiteImage;
	int playerCounter, enemyCounter, voidCounter;

	public void UpdateScoreBar(int playerPoints,int enemyPoints){
		playerCounter = playerPoints;
		enemyCounter = enemyPoints;
		voidCounter = 9 - (playerCounter + enemyCounter);

		for (int i = 0; i < 9; i++) {
			if (playerCounter > 0) {
				playerGained (i);
				playerCounter--;
			} else if (voidCounter > 0) {
				nooneGained (i);
				voidCounter--;
			} else {
				enemyGained (i);
				enemyCounter--;
			}
		}
	}

	public void playerGained(int id){
		// The particle on child 1 plays only when the slot turns blue, so repeated updates do not
		// replay it.
		if (transform.GetChild (id).GetComponent<Image> ().sprite != blueImage) {
			transform.GetChild (id).GetComponent<Image> ().sprite = blueImage;
			transform.GetChild (id).GetChild (1).GetComponent<ParticleSystem> ().Play ();
		}
	}

	public void enemyGained(int id){
		// The enemy particle sits on child 0 and plays only when the slot turns red.
		if (transform.GetChild (id).GetComponent<Image> ().sprite != redImage) {
			transform.GetChild (id).GetComponent<Image> ().sprite = redImage;
			transform.GetChild (id).GetChild (0).GetComponent<ParticleSystem> ().Play ();
		}

	}

	public void nooneGained(int id){
		// Empty slots are reset to white without any particle.
		transform.GetChild (id).GetComponent<Image> ().sprite = whiteImage;

	}
}
