using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class ButtonWheelScript : MonoBehaviour {

	/// <summary>
	/// Initialize Wheel Panel
	/// </summary>
	public Image star1;
	public Image star2;
	public Image star3;
	public Sprite starYellow;
	public GameObject info;
	public GameObject panelWheel;
	/// <summary>
	/// Check wheel and Check Number of stars in PanelStore
	/// </summary>
	/// <param name="wins">Wins.</param>
	public void CheckStars(int wins)
	{
		// Stars are only ever set to yellow and never reset here, so a smaller count does not
		// clear stars already shown; zero or negative changes nothing.
		if (wins == 1) 
		{
			star1.sprite = starYellow;
		}
		if (wins == 2) 
		{
			star1.sprite = starYellow;
			star2.sprite = starYellow;
		}
		if (wins > 2) 
		{
			star1.sprite = starYellow;
			star2.sprite = starYellow;
			star3.sprite = starYellow;
		}
	}
	/// <summary>
	/// Check if wheel is open or locked
	/// </summary>
	public void CheckClick()
	{
		int wins = PlayerPrefsElite.GetInt ("WheelWins");
		if (wins < 3)
		{
			Debug.Log ("You have to win 3 times");
			// Remaining wins shown to the player, e.g. 1 stored win gives 3 - 1 = 2 more.
			wins = 3 - wins;
			info.GetComponent<Text>().text = string.Format(ScriptLocalization.Get("You have to win {0} more battles to get your chest!"), wins);
			info.GetComponent<Animation>().Play();
		}
		else 
		{
			panelWheel.SetActive (true);
			// Opening the wheel spends the wins, so the counter goes back to 0.
			PlayerPrefsElite.SetInt ("WheelWins", 0);
		}
	}

}
