using UnityEngine;

/// <summary>
/// This component has no behaviour, because both Unity callbacks are empty.
/// </summary>
public class TouchDebugScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

}
