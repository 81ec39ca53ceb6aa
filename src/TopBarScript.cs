/*
 * Fills the top bar from PlayerPrefs whenever the object is enabled or RefreshBar is called: gem,
 * gold and Elo counts, plus the rank derived from Elo and that rank's badge sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TopBarScript : MonoBehaviour {

    public TextMeshProUGUI textGem;
    public TextMeshProUGUI textGold;
    public TextMeshProUGUI textElo;
    public Image spriteElo;
    public TextMeshProUGUI textRank;

    private void OnEnable()
    {
        RefreshBar();
    }

    public void RefreshBar() {
        textGem.text = PlayerPrefs.GetInt("Gem") + "";
        textGold.text = PlayerPrefs.GetInt("Gold") + "";
        int elo = PlayerPrefs.GetInt("Elo");
        textElo.text = elo + "";
        textRank.text = Utils.GetRankFromElo(elo) + "";
        spriteElo.sprite = Utils.GetBadgeFromRank(Utils.GetRankFromElo(elo));       
    }
}
