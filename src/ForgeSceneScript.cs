/*
 * On enable, marks the scene as Forge, checks the connection and shows only FirstScreen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using I2.Loc;
using UnityEngine.Analytics;

public class ForgeSceneScript : MonoBehaviour
{
    /// <summary>
    /// DragHandler reads this value: 0 routes drops to the forge, 1 to the pit.
    /// </summary>
    public int Option = 1;
    private void OnEnable()
    {
        Utils.CheckConnection();
        Utils.SCENE = "Forge";
        GameObject.Find("Canvas").transform.FindChild("FirstScreen").gameObject.SetActive(true);
        GameObject.Find("Canvas").transform.FindChild("UpgradeScreen").gameObject.SetActive(false);
        GameObject.Find("Canvas").transform.FindChild("DestroyScreen").gameObject.SetActive(false);
    }
    public void SetOption(int option)
    {
        Option = option;
    }
}
