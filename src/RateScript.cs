/*
 * OK opens the market URL from Utils, and Later stores 2 under "Sessions".
 */
using UnityEngine;

public class RateScript : MonoBehaviour
{
	public void OkPressed(){
		Application.OpenURL (Utils.GetMarketURL ());
	}

	public void LaterPressed(){
		PlayerPrefs.SetInt ("Sessions", 2);
	}

}
