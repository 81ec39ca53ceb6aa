/*
 * Pages through child panels named Panel0, Panel1 and so on under a child named Panels, showing
 * one at a time. Enabling the object resets it to Panel0 and hides the rest; NextTutorial and
 * PrevTurorial step the index and set the buttons' interactable state at either end.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialScript : MonoBehaviour {

    GameObject panelActive;
    int panelNumber;
    int panelCount;


    public Button buttonNext;
    public Button buttonPrev;



	// Use this for initialization
	void OnEnable () {
        // The panel count comes from the child count, so the panels must be named Panel0 up to the
        // count minus one.
        panelCount = transform.FindChild("Panels").childCount;

        panelNumber = 0;

        buttonPrev.interactable = false;
        buttonNext.interactable = true;



        panelActive = transform.FindChild("Panels").FindChild("Panel" + panelNumber).gameObject;

        for (int i=0; i < panelCount; i++)
        {
            transform.FindChild("Panels").FindChild("Panel" + i).gameObject.SetActive(false);
        }
        panelActive.SetActive(true);
	}
    
    public void NextTutorial() {
        panelActive.SetActive(false);
        panelNumber++;

        panelActive = transform.FindChild("Panels").FindChild("Panel" + panelNumber).gameObject;
        panelActive.SetActive(true);

        buttonPrev.interactable = true;
        

        // With three panels, Next becomes non-interactable on reaching index 2.
        if (panelNumber == panelCount-1) {
            buttonNext.interactable = false;                     
        }

    }

    public void PrevTurorial()
    {
        panelActive.SetActive(false);
        panelNumber--;

        panelActive = transform.FindChild("Panels").FindChild("Panel" + panelNumber).gameObject;
        panelActive.SetActive(true);

        buttonNext.interactable = true;

        
        if (panelNumber == 0)
        {           
            buttonPrev.interactable = false;
        }

    }
}
