/*
 * Two button handlers: one opens a web page, the other stores Sessions as 7.
 */
using UnityEngine;

public class FBPanelScript : MonoBehaviour
{
    public void OkPressed()
    {
        Application.OpenURL("https://www.facebook.com/examplecardgame/");
    }

    public void LaterPressed()
    {
        PlayerPrefs.SetInt("Sessions", 7);
    }
}
