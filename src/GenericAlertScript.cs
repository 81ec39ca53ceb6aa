/*
 * Fills an alert panel's title and content text and lets the panel destroy itself.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GenericAlertScript : MonoBehaviour {
	public TextMeshProUGUI Title;
	public TextMeshProUGUI Content;

	public void CreateAlert(string title, string content){
		Title.text = title;
		Content.text = content;

	}

	public void DestroyMe(){
		Destroy(this.gameObject);
	}
}
