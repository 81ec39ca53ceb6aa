using UnityEngine;
using System;

/// <summary>
/// The shop's daily deal: a random common, rare and epic card on the three slots, renewed at
/// midnight by the TimerShop.
/// </summary>
public class ShopCardRotationScript : MonoBehaviour {

	public CardScript Slot1Card, Slot2Card, Slot3Card;
	public TimerShop timer;

	private bool dealShown = false;
	private DateTime dealDay;

	// The first time the shop is shown; the slots then keep their cards for ShopScript to sell.
	void Start () {
		RefreshDailyDeal();
	}

	// Coming back to the shop: a new deal if the day changed meanwhile, else the countdown
	// restarts from the clock (its text coroutine stopped while the shop was hidden).
	void OnEnable () {
		if (!dealShown) {
			return;
		}
		if (DateTime.Today != dealDay) {
			RefreshDailyDeal();
		} else {
			timer.startTimer(SecondsToMidnight());
		}
	}

	public void RefreshDailyDeal () {
		Slot1Card.setCard(XmlReaderScript.pickRandomCommon());
		Slot2Card.setCard(XmlReaderScript.pickRandomRare());
		Slot3Card.setCard(XmlReaderScript.pickRandomEpic());
		Debug.Log("Daily deal: " + Slot1Card.card.name + ", " + Slot2Card.card.name + ", " + Slot3Card.card.name);
		dealShown = true;
		dealDay = DateTime.Today;
		timer.startTimer(SecondsToMidnight());
	}

	private double SecondsToMidnight () {
		double seconds = (DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
		// Right at midnight the clock may still read the day before: count to the next one then.
		if (seconds < 1) {
			seconds += 24 * 60 * 60;
		}
		return seconds;
	}
}
