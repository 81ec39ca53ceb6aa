/*
 * Mutes or unmutes this object's AudioSource when it is enabled, using the "SFX" preference. A
 * missing key counts as 1, which means full volume.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class SFXCheckerScript : MonoBehaviour
{
	void OnEnable(){
		if (GetComponent<AudioSource> () != null) {
			if (PlayerPrefs.GetInt ("SFX", 1) == 0) {
				GetComponent<AudioSource> ().volume = 0;
			} else {
				GetComponent<AudioSource> ().volume = 1;
			}
		}
	}
}
