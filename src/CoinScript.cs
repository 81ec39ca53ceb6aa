/*
 * Spins a coin around its Y axis while isFlipping is true, showing Back between 90° and 270° and
 * Front for the rest of the turn. StartFlip starts the spin and clears both stop requests.
 * StopFlip asks the spin to stop at its next pass through the front window (0°–20°) or the back
 * window (180°–200°), where the angle snaps to 0° or 180°.
 */
using UnityEngine;

public class CoinScript : MonoBehaviour {
    public GameObject Front, Back;
    private bool isFlipping, hasToStopFirst, hasToStopSecond;
    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        if (isFlipping) {
            // The coin turns 400° per second. At 60 fps that is about 6.7° per frame, so each 20°
            // stop window is hit on at least two frames.
            transform.Rotate(Vector3.up * (Time.deltaTime * 400));

            if (transform.rotation.eulerAngles.y > 90) { Front.SetActive(false); Back.SetActive(true); }
            if (transform.rotation.eulerAngles.y > 270) { Back.SetActive(false); Front.SetActive(true); }

            //First Flip
            if (transform.rotation.eulerAngles.y > 0) {
                // eulerAngles.y lies in 0..360, so this window is the start of a turn, where the
                // Front face was switched back on past 270°.
                if (transform.rotation.eulerAngles.y < 20 && hasToStopFirst) {
                    isFlipping = false;
                    transform.rotation = Quaternion.Euler(0,0,0);
                }
            }

            //Second Flip
            if (transform.rotation.eulerAngles.y > 180) {
                if (transform.rotation.eulerAngles.y < 200 && hasToStopSecond) {
                    isFlipping = false;
                    transform.rotation = Quaternion.Euler(0, 180, 0);
                }
            }
        }
    }

    public void StopFlip(bool isFirst) {
        // The request stays set until StartFlip clears it, so it ends the spin at the next
        // matching window.
        if (isFirst) { hasToStopFirst = true; } else { hasToStopSecond = true; }
    }

    public void StartFlip() {
        isFlipping = true;
        hasToStopFirst = false;
        hasToStopSecond = false;
    }
}
