using UnityEngine;

/// <summary>
/// Forwards a toggle change to the DeckEditScript above it. idFilter must be 0-12, matching that
/// script's slot layout.
/// </summary>
public class DeckFilterScript : MonoBehaviour {

    public int idFilter;

    public void Filter(bool isFiltered)
    {
        transform.GetComponentInParent<DeckEditScript>().AddFilter(isFiltered, idFilter);
    }

    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
