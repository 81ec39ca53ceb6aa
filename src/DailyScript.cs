/*
 * Shows the daily prize panel from two static values in LobbyScript. ShowOnClick stores nDaily in
 * prize, checks the children Price0 up to Price(prize-1) as collected, and enables and brightens
 * Price(prize) only when isDailyAviable is true, dimming it otherwise. ShowEffectDaily then marks
 * Price(prize) as collected and plays the effect there, so it relies on ShowOnClick having set
 * prize first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
public class DailyScript : MonoBehaviour {
    int prize;
    public Sprite buttonSprite;
    public Sprite nobuttonSprite;
    // Use this for initialization
    void Start () {
	}

    //Show prize
    public void ShowOnClick() {
        // With nDaily 3, Price0 to Price2 get their checks and Price3 is the prize that can be
        // claimed today.
        prize = LobbyScript.nDaily;
        Debug.Log("Prize: "+prize);
        // A child named Price plus a number must exist for each value up to prize.
        for (int i=0; i < prize;i++) {
            transform.FindChild("PanelPrizes").FindChild("Price" + i).FindChild("Check").gameObject.SetActive(true);
        }

        if (LobbyScript.isDailyAviable) {
            transform.FindChild("PanelPrizes").FindChild("Price" + prize).GetComponent<Button>().interactable = true;
            transform.FindChild("PanelPrizes").FindChild("Price" + prize).FindChild("Back").GetComponent<Image>().sprite = buttonSprite;
            transform.FindChild("PanelPrizes").FindChild("Price" + prize).FindChild("Back").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        } else {
            // When today's prize is not available, the button is disabled and gets the same dim
            // sprite and color (69,80,142) used once a prize is claimed.
            transform.FindChild("PanelPrizes").FindChild("Price" + prize).GetComponent<Button>().interactable = false;
            transform.FindChild("PanelPrizes").FindChild("Price" + prize).FindChild("Back").GetComponent<Image>().sprite = nobuttonSprite;
            transform.FindChild("PanelPrizes").FindChild("Price" + prize).FindChild("Back").GetComponent<Image>().color = new Color32(69, 80, 142, 255);

        }
     }

    public void ShowEffectDaily() {
        StartCoroutine("CheckAnimation");
    }

    IEnumerator CheckAnimation() {
        // Sets the same dim state that ShowOnClick uses for a prize that cannot be claimed, now
        // with its check shown.
        transform.FindChild("PanelPrizes").FindChild("Price" + prize).FindChild("Check").gameObject.SetActive(true);
        transform.FindChild("PanelPrizes").FindChild("Price" + prize).GetComponent<Button>().interactable = false;
        transform.FindChild("PanelPrizes").FindChild("Price" + prize).FindChild("Back").GetComponent<Image>().sprite = nobuttonSprite;
        transform.FindChild("PanelPrizes").FindChild("Price" + prize).FindChild("Back").GetComponent<Image>().color = new Color32(69, 80, 142, 255);

        // Stops the animation on the lobby's ButtonDaily and disables it, so the button stops
        // drawing attention after the claim.
        GameObject.Find("Canvas").transform.FindChild("ButtonDaily").GetComponentInChildren<Animation>().Stop();
        GameObject.Find("Canvas").transform.FindChild("ButtonDaily").GetComponentInChildren<Animation>().enabled = false;
        // The Effect child is moved onto the claimed prize before it is switched on.
        transform.FindChild("Effect").position = transform.FindChild("PanelPrizes").FindChild("Price" + prize).position;
        transform.FindChild("Effect").gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
    }

    // Update is called once per frame
    void Update () {
	}
}
