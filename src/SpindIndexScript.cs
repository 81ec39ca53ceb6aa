/*
 * Remembers the name of the most recent collider entering this trigger; it stays null until the
 * first entry.
 */
using UnityEngine;

public class SpindIndexScript : MonoBehaviour {
    
    string lastSliceName;

    private void OnTriggerEnter2D(Collider2D other)
    {
        lastSliceName = other.name;        
    }

    public string GetLastSliceName()
    {
        return lastSliceName;
    }

}
