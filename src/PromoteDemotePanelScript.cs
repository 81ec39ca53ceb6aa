/*
 * Shows a rank-change panel with a timed reveal. Promote and Demote set the old and new rank
 * number and badge, using toRank-1 or toRank+1 as the previous rank. They then start a coroutine
 * that shows the old badge, plays a particle, swaps to the new badge, enables the Button, and
 * shows prizes. The prizes come from the rank of the currently stored Elo, not from toRank: gold
 * is 50+5*rank and the bonus is rank*10+100 percent. For rank 3 that is 65 gold and 130%.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PromoteDemotePanelScript : MonoBehaviour
{
	public GameObject oldRank, newRank, promoteParticle, demoteParticle, prizesGO;
	public Text goldValue, percValue, titleText;

	public void Promote (int toRank)
	{
		gameObject.SetActive (true);
		titleText.text = I2.Loc.ScriptLocalization.Get ("YOU HAVE BEEN PROMOTED");
		oldRank.GetComponentInChildren<Text> ().text = (toRank - 1) + "";
		newRank.GetComponentInChildren<Text> ().text = toRank + "";
		Debug.Log ("from " + (toRank - 1) + " to " + toRank);
		oldRank.GetComponent<Image> ().sprite = Utils.GetBadgeFromRank (toRank - 1);
		newRank.GetComponent<Image> ().sprite = Utils.GetBadgeFromRank (toRank);
		StartCoroutine ("PromoteCoroutine");
	}

	IEnumerator PromoteCoroutine ()
	{
		yield return new WaitForSeconds (2f);
		oldRank.SetActive (true);
		yield return new WaitForSeconds (1f);
		promoteParticle.SetActive (true);
		oldRank.SetActive (false);
		newRank.SetActive (true);
		yield return new WaitForSeconds (0.5f);
		// The Button component is enabled only after the badge swap, so clicks are not handled by
		// it during the animation.
		GetComponent<Button> ().enabled = true;
		int goldGained = 50 + 5 * Utils.GetRankFromElo (PlayerPrefs.GetInt ("Elo"));
		goldValue.text = goldGained + "";
		// Computed as a float so the label prints the value followed by "%". Rank 4 gives "140%".
		float percPrizes = Utils.GetRankFromElo (PlayerPrefs.GetInt ("Elo"));
		percPrizes = percPrizes * 10 + 100;
		percValue.text = percPrizes + "%";
		prizesGO.SetActive (true);
	}

	public void Demote (int toRank)
	{
		gameObject.SetActive (true);
		titleText.text = I2.Loc.ScriptLocalization.Get ("YOU HAVE BEEN DEMOTED");
		oldRank.GetComponentInChildren<Text> ().text = (toRank + 1) + "";
		newRank.GetComponentInChildren<Text> ().text = toRank + "";
		oldRank.GetComponent<Image> ().sprite = Utils.GetBadgeFromRank (toRank + 1);
		newRank.GetComponent<Image> ().sprite = Utils.GetBadgeFromRank (toRank);
		StartCoroutine ("DemoteCoroutine");
	}

	IEnumerator DemoteCoroutine ()
	{
		yield return new WaitForSeconds (2f);
		oldRank.SetActive (true);
		yield return new WaitForSeconds (1f);
		demoteParticle.SetActive (true);
		// Unlike promotion, the demote particle plays for an extra 0.2 seconds before the badge
		// swap.
		yield return new WaitForSeconds (0.2f);
		oldRank.SetActive (false);
		newRank.SetActive (true);
		yield return new WaitForSeconds (0.5f);
		GetComponent<Button> ().enabled = true;
		int goldGained = 50 + 5 * Utils.GetRankFromElo (PlayerPrefs.GetInt ("Elo"));
		goldValue.text = goldGained + "";
		float percPrizes = Utils.GetRankFromElo (PlayerPrefs.GetInt ("Elo"));
		percPrizes = percPrizes * 10 + 100;
		percValue.text = percPrizes + "%";
		prizesGO.SetActive (true);

	}
}
