/*
 * Recomputes deck totals each time the panel is enabled, reading the Card of every active child of
 * deckContainer and writing the sums to the four side labels and the skill counters.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeckStatsScript : MonoBehaviour {

    public GameObject deckContainer;
    public GameObject skillContainer;
    public Text top;
    public Text bot;
    public Text left;
    public Text right;

    private int totCards;
    private int topSum;
    private int botSum;
    private int leftSum;
    private int rightSum;
    private int totLife;
    private int totLifeNull;
    private int totArmor;
    private int countArmor;
    private int totPierce;
    private int totFire;
    private int countFire;
    private int totWater;
    private int countWater;
    private int totGrow;
    private int countGrow;
    private int totWeak;
    private int countWeak;

    void OnEnable () {
        // Every counter is reset first because OnEnable runs on each activation and the fields
        // would otherwise keep the previous totals.
        totCards = 0;
        topSum = 0;
        botSum = 0;
        leftSum = 0;
        rightSum = 0;
        totLife = 0;
        totLifeNull = 0;
        totArmor = 0;
        countArmor = 0;
        totPierce = 0;
        totFire = 0;
        countFire = 0;
        totWater = 0;
        countWater = 0;
        totGrow = 0;
        countGrow = 0;
        totWeak = 0;
        countWeak = 0;
        UnityEngine.Debug.Log("----- Start DECK INFO -----");
        totCards = deckContainer.transform.childCount;
        // An empty container deactivates the panel, but the rest of the method still runs with a
        // loop of zero passes.
        if (totCards == 0)
            gameObject.SetActive(false);
        for (int i = 0; i < totCards; i++)
        {
            if (deckContainer.transform.GetChild(i).gameObject.activeSelf)
            {
                Card tempCard = deckContainer.transform.GetChild(i).GetComponent<CardScript>().card;
                UnityEngine.Debug.Log(tempCard.name);
                // stats index order is top 0, right 1, bottom 2, left 3, matching the order
                // printed in the log line below.
                topSum += tempCard.stats[0];
                botSum += tempCard.stats[2];
                leftSum += tempCard.stats[3];
                rightSum += tempCard.stats[1];
                totLife += tempCard.life;
                // totLifeNull counts cards with life zero and is the value shown on the Hearth
                // label.
                if (tempCard.life == 0) totLifeNull++;
                totArmor += tempCard.GetSkillValue("ARMOR");
                // count fields count cards that have a skill at all, while tot fields sum its
                // values. Cards with FIRE 2 and 3 give totFire 5 and countFire 2.
                countArmor = tempCard.GetSkillValue("ARMOR")>0 ? countArmor+1 : countArmor;
                totPierce += tempCard.GetSkillValue("PIERCE");
                totFire += tempCard.GetSkillValue("FIRE");
                countFire = tempCard.GetSkillValue("FIRE") > 0 ? countFire + 1 : countFire;
                totWater += tempCard.GetSkillValue("WATER");
                countWater = tempCard.GetSkillValue("WATER") > 0 ? countWater + 1 : countWater;
                totGrow += tempCard.GetSkillValue("GROWTH");
                countGrow = tempCard.GetSkillValue("GROWTH") > 0 ? countGrow + 1 : countGrow;
                totWeak += tempCard.GetSkillValue("WEAKNESS");
                countWeak = tempCard.GetSkillValue("WEAKNESS") > 0 ? countWeak + 1 : countWeak;
            }
        }
        UnityEngine.Debug.Log("STATS: "+topSum+" "+rightSum+" "+botSum+" "+leftSum);
        top.text = topSum + "";
        bot.text = botSum + "";
        left.text = leftSum + "";
        right.text = rightSum + "";
        skillContainer.transform.FindChild("Hearth").GetComponentInChildren<Text>().text = totLifeNull + "";
        skillContainer.transform.FindChild("Shield").GetComponentInChildren<Text>().text = countArmor + "";
        // Pierce is the only skill shown as a summed value; the other labels show card counts.
        skillContainer.transform.FindChild("Sword").GetComponentInChildren<Text>().text = totPierce + "";
        skillContainer.transform.FindChild("Fire").GetComponentInChildren<Text>().text = countFire + "";
        skillContainer.transform.FindChild("Water").GetComponentInChildren<Text>().text = countWater + "";
        skillContainer.transform.FindChild("Grow").GetComponentInChildren<Text>().text = countGrow + "";
        skillContainer.transform.FindChild("Weak").GetComponentInChildren<Text>().text = countWeak + "";
        UnityEngine.Debug.Log("----- End DECK INFO -----");
    }
}
