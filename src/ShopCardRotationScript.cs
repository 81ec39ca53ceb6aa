using UnityEngine;
using System;

/// <summary>
/// The shop's daily deal: a random common, rare and epic card on the three slots, renewed at
/// midnight by the TimerShop.
/// </summary>
public class ShopCardRotationScript : MonoBehaviour {

	public CardScript Slot1Card, Slot2Card, Slot3Card;
	public TimerShop timer;

	// The first time the shop is shown; the slots then keep their cards for ShopScript to sell.
	void Start () {
		RefreshDailyDeal();
	}

	public void RefreshDailyDeal () {
		Slot1Card.setCard(XmlReaderScript.pickRandomCommon());
		Slot2Card.setCard(XmlReaderScript.pickRandomRare());
		Slot3Card.setCard(XmlReaderScript.pickRandomEpic());
		Debug.Log("Daily deal: " + Slot1Card.card.name + ", " + Slot2Card.card.name + ", " + Slot3Card.card.name);
		timer.startTimer(SecondsToMidnight());
	}

	private double SecondsToMidnight () {
		return (DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
	}
}
