/*
 * A MonoBehaviour with empty Start and Update callbacks.
 */
using UnityEngine;

public class LadderObject : MonoBehaviour {
	void Start () {
		
	}
	
	void Update () {
		
	}
}
