/*
 * Counts a Text label from one integer to another over a set time. StartRun divides the span into
 * steps, at most 100 by default, and the step and tick sizes are derived from it. A chain of
 * coroutines then updates the label once per tick.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RunningTextScript : MonoBehaviour
{
	private int  fromValue;
	private int toValue;
	private float secondsTotal, waitingTick;
	private int valuesTick;
	private float accumulatedTime;
	private int accumulatedValue;
	private int waitBeforeStart;
	private float iterations = 100f;

	public void TestStartRun(){
		StartRun (30, 70, 1, 1);
	}

	public void StartRun(int startValue, int endValue, int secondsDuration){
		StartRun (startValue, endValue, secondsDuration, 0);
	}

	public void StartRun(int startValue, int endValue, int secondsDuration, int secondsBeforeStart){
		GetComponent<Text> ().text = startValue + "";
		fromValue = startValue;
		toValue = endValue;
		secondsTotal = secondsDuration;
		// Small spans use one step per unit. For example, 30 to 70 gives 40 steps, a 0.025-second
		// tick and a step of 1. Larger spans keep 100 steps.
		if (toValue - fromValue < 100) {
			iterations = Mathf.Max(1, Mathf.Abs(toValue - fromValue));
		}
		waitingTick = secondsDuration / iterations;
		valuesTick = (int)((toValue - fromValue) / iterations);
		waitBeforeStart = secondsBeforeStart;
		accumulatedTime = 0f;
		accumulatedValue = fromValue;
		StartCoroutine ("WaitToStartRunning");
	}

	IEnumerator WaitToStartRunning(){
		yield return new WaitForSeconds (waitBeforeStart);
		StartCoroutine ("StartRunning");
	}

	/// <summary>
	/// Each tick writes the current value and then schedules itself again until the total duration
	/// has passed.
	/// </summary>
	IEnumerator StartRunning(){
		yield return new WaitForSeconds (waitingTick);
		accumulatedTime += waitingTick;
		GetComponent<Text> ().text = accumulatedValue + "";
		if (accumulatedTime < secondsTotal) {
			accumulatedValue += valuesTick;
			StartCoroutine ("StartRunning");
		} else {
			GetComponent<Text> ().text = toValue + "";
		}
	}

}
