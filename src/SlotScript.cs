/*
 * Places a dropped object into this slot only if the slot has no child yet; occupancy is read from
 * the transform's first child, so the hierarchy alone keeps one item per slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SlotScript : MonoBehaviour, IDropHandler
{
    public GameObject item
    {
        get
        {
            if (transform.childCount > 0)
            {
                return transform.GetChild(0).gameObject;
            }
            return null;
        }
    }


    #region IDropHandler implementation

    public void OnDrop(PointerEventData eventData)
    {
        if (!item)
        {
            if (DragHandler.itemBeingDropped != null)
            {
                DragHandler.itemBeingDropped.transform.SetParent(this.transform);
                // Keeps the world x and y of the dropped object and sets its z to 0.
                DragHandler.itemBeingDropped.transform.position = new Vector3(DragHandler.itemBeingDropped.transform.position.x, DragHandler.itemBeingDropped.transform.position.y, 0);
            }
        }
    }

    #endregion

}
