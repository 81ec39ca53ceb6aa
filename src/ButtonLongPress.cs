/*
 * Button subclass that, only in the Deck scene, times a continuous press from its first pressed
 * frame and clears the timer once a second has passed or the press ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System;

public class ButtonLongPress : Button {

	DateTime timeStart;
	bool isStarted = false;

	public void Update(){
		if (IsPressed())
		{
			WhilePressed();
		}
		else 
		{
			isStarted = false;
		}
	}

	public void WhilePressed()
	{
		if (SceneManager.GetActiveScene ().name == "Deck") {
			if (!isStarted) {
				isStarted = true;
				timeStart = DateTime.Now;
			}

			if (DateTime.Now.Subtract (timeStart).TotalMilliseconds > 1000) {
				isStarted = false;
			}
		}
	}
}
