/*
 * Routes pointer drags on card objects according to the current scene. In Game, the card follows
 * the pointer and, on release, either snaps back or is played on the board it was dropped under.
 * In Forge and Deck, each gesture is classified once in OnBeginDrag by comparing horizontal and
 * vertical pointer movement since the press: mostly horizontal gestures go to a ScrollRect, the
 * rest act on a card. In Forge, list cards never move themselves; they pass begin, drag and end to
 * the shared CardPrefabToDrag object. The scrollOther flag set at the start decides how OnDrag and
 * OnEndDrag handle the rest of the same gesture.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using I2.Loc;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Advertisements;

public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	/// <summary>
	/// Static, so one value is shared by every DragHandler: the object currently being dragged as a
	/// card, or null once a card drag has ended.
	/// </summary>
	public static GameObject itemBeingDropped;
    /// <summary>
    /// Position and parent recorded at drag start; in Game they are restored when the card is
    /// released without being reparented.
    /// </summary>
    private Vector3 startPos = new Vector3(0, 0, 0);
    private Transform startParent;
    /// <summary>
    /// True while the current gesture has been handed to a ScrollRect; it is reset to false only in
    /// the scroll branches of OnEndDrag.
    /// </summary>
    private bool scrollOther = false;
    /// <summary>
    /// Set on every drag start and never reset in this class.
    /// </summary>
    public bool wasDragged = false;

//OnBeginDrag is called when the click/drag begins.
	public void OnBeginDrag(PointerEventData eventData) {
		// Game checks the active scene's name, while Forge and Deck check Utils.SCENE, so the
		// branches depend on two different sources.
		wasDragged = true;

        if (SceneManager.GetActiveScene().name == "Game")
        {
            itemBeingDropped = gameObject;

            startPos = transform.position;
            startParent = transform.parent;
            // With raycasts off, the pointer raycast passes through the dragged card and reaches
            // whatever lies under it instead of the card itself.
            GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        if (Utils.SCENE == "Forge")
        {
            // Option 0 is the forge mode, whose drops go to ForgeScript on UpgradeScreen; Option 1
            // below is the pit mode, whose drops go to PitScript.
            if (transform.GetComponentInParent<ForgeSceneScript>().Option == 0)
            {
                if (gameObject.name != "CardPrefabToDrag")
                {
                    // Example: press at (100,200), current (130,210) gives diffX 30 and diffY 10,
                    // so the gesture counts as horizontal and scrolls the list.
                    float diffX = Mathf.Abs(eventData.position.x - eventData.pressPosition.x);
                    float diffY = Mathf.Abs(eventData.position.y - eventData.pressPosition.y);
                    if (diffX > diffY)
                    {
                        Debug.Log("Horizontal Drag");
                        scrollOther = true;
                        // Starts the ScrollRect's own drag with this event, so the list scrolls as
                        // if it had been dragged directly.
                        GameObject.Find("Canvas").GetComponentInChildren<ScrollRect>().OnBeginDrag(eventData);
                    }
                    else
                    {
                        // A vertical pull clears the forge first, then starts a drag on the proxy
                        // with the same event and copies this card's data onto it.
                        GameObject.Find("UpgradeScreen").GetComponent<ForgeScript>().CancelForge();
                        // The proxy runs this same method under its own name, so it takes the
                        // branch that records its start and moves it under Canvas.
                        GameObject.Find("CardPrefabToDrag").GetComponent<DragHandler>().OnBeginDrag(eventData);
                        GameObject.Find("CardPrefabToDrag").GetComponent<CardScript>().setCard(gameObject.GetComponent<CardScript>().card);
                    }
                }
                else
                {
                    itemBeingDropped = gameObject;
                    startPos = transform.position;
                    startParent = transform.parent;
                    // Moving the proxy under Canvas lets it be positioned freely over the UI; its
                    // raycast blocking is turned off later, on its first OnDrag.
                    transform.SetParent(GameObject.Find("Canvas").transform);
                }
            }
            if (transform.GetComponentInParent<ForgeSceneScript>().Option == 1)
            {
                if (gameObject.name != "CardPrefabToDrag")
                {
                    float diffX = Mathf.Abs(eventData.position.x - eventData.pressPosition.x);
                    float diffY = Mathf.Abs(eventData.position.y - eventData.pressPosition.y);
                    if (diffX > diffY)
                    {
                        Debug.Log("Horizontal Drag");
                        scrollOther = true;
                        GameObject.Find("Canvas").GetComponentInChildren<ScrollRect>().OnBeginDrag(eventData);
                    }
                    else
                    {
                        transform.GetComponentInParent<PitScript>().CancelSacrifice();
                        GameObject.Find("CardPrefabToDrag").GetComponent<DragHandler>().OnBeginDrag(eventData);
                        GameObject.Find("CardPrefabToDrag").GetComponent<CardScript>().setCard(gameObject.GetComponent<CardScript>().card);
                    }
                }
                else
                {
                    itemBeingDropped = gameObject;
                    startPos = transform.position;
                    startParent = transform.parent;
                    transform.SetParent(GameObject.Find("Canvas").transform);
                }
            }
        }

        if (Utils.SCENE == "Deck")
        {
            float diffX = Mathf.Abs(eventData.position.x - eventData.pressPosition.x);
            float diffY = Mathf.Abs(eventData.position.y - eventData.pressPosition.y);
            Debug.Log("H: "+diffX+" V: "+diffY);
            if (transform.parent.name == "Content")
            {
                // A small vertical movement also counts as scrolling: diffX 4 and diffY 10 scroll
                // because 10 < 15; only diffY of at least 15 that is not smaller than diffX picks
                // up the card.
                if (diffX > diffY || diffY < 15)
                {
                    Debug.Log("Horizontal Drag");
                    scrollOther = true;
                    GameObject.Find("Scroll View").GetComponent<ScrollRect>().OnBeginDrag(eventData);
                }
                else
                {
                    itemBeingDropped = gameObject;
                    startPos = transform.position;
                    startParent = transform.parent;
                    // Raycasts are off only in this deck-list branch; the collection branch below
                    // leaves them on.
                    GetComponent<CanvasGroup>().blocksRaycasts = false;
                    transform.GetComponentInParent<DeckEditScript>().AddOrRemove(gameObject);
                }
            }
            if (transform.parent.name == "ContentCollection")
            {
                if(diffX > diffY)
                {
                    // A rightward swipe (pointer x grew since the press) goes to the previous
                    // page, a leftward one to the next page.
                    if (eventData.position.x > eventData.pressPosition.x)
                    {
                        Debug.Log("Horizontal Drag, Right Swipe");
                        transform.GetComponentInParent<DeckEditScript>().PrevPage();
                    }
                    else
                    {
                        Debug.Log("Horizontal Drag, Left Swipe");
                        transform.GetComponentInParent<DeckEditScript>().NextPage();
                    }
                    scrollOther = true;
                    // The swipe also starts the Canvas ScrollRect, but OnDrag forwards only for
                    // cards under Content, and OnEndDrag ends the ScrollRect named Scroll View.
                    GameObject.Find("Canvas").GetComponentInChildren<ScrollRect>().OnBeginDrag(eventData);
                }
                else
                {
                    // scrollOther is set here too, so OnDrag does not move this card and OnEndDrag
                    // takes the scroll branch; AddOrRemove already did the work at the start.
                    scrollOther = true;
                    itemBeingDropped = gameObject;

                    startPos = transform.position;
                    startParent = transform.parent;
                    
                    transform.GetComponentInParent<DeckEditScript>().AddOrRemove(gameObject);
                }

            }
            // The Collection object itself never picks up a card: any gesture sets scrollOther,
            // and only horizontal ones turn the page.
            if (name == "Collection")
            {
                scrollOther = true;
                if (diffX > diffY)
                {
                    if (eventData.position.x > eventData.pressPosition.x)
                    {
                        Debug.Log("Horizontal Drag, Right Swipe");
                        transform.GetComponentInParent<DeckEditScript>().PrevPage();
                    }
                    else
                    {
                        Debug.Log("Horizontal Drag, Left Swipe");
                        transform.GetComponentInParent<DeckEditScript>().NextPage();
                    }
                    GameObject.Find("Canvas").GetComponentInChildren<ScrollRect>().OnBeginDrag(eventData);
                }
            }
        }
    }

	public void OnDrag(PointerEventData eventData) {
        if (SceneManager.GetActiveScene().name == "Game")
        {
            // The pointer is converted to world space at the camera's near clip plane so the card
            // sits under it; this uses Input.mousePosition, not eventData.position.
            Vector3 worldPoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));

            transform.position = new Vector3(worldPoint.x, worldPoint.y, worldPoint.z);
        }

        if (Utils.SCENE == "Forge")
        {
            if (scrollOther)
            {
                GameObject.Find("Canvas").GetComponentInChildren<ScrollRect>().OnDrag(eventData);
            }
            else
            {
                if (gameObject.name != "CardPrefabToDrag")
                {
                    // A list card in Forge is not moved itself; each drag step goes to the proxy.
                    GameObject.Find("CardPrefabToDrag").GetComponent<DragHandler>().OnDrag(eventData);
                }
                else
                {
                    // The proxy's own OnBeginDrag branch leaves raycast blocking on, so it is
                    // turned off on the first drag step and stays off.
                    if (GetComponent<CanvasGroup>().blocksRaycasts)
                    {
                        GetComponent<CanvasGroup>().blocksRaycasts = false;
                    }
                    Vector3 worldPoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));

                    transform.position = new Vector3(worldPoint.x, worldPoint.y, worldPoint.z);
                }
            }
        }

        if (Utils.SCENE == "Deck")
        {
            if (scrollOther)
            {
                // Scroll steps are forwarded only for cards in the deck list; collection gestures
                // get no drag steps after their start.
                if (transform.parent.name == "Content")
                {
                    GameObject.Find("Scroll View").GetComponent<ScrollRect>().OnDrag(eventData);
                }
            }
            else
            {
                Vector3 worldPoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));

                transform.position = new Vector3(worldPoint.x, worldPoint.y, worldPoint.z);
            }
        }

    }

	public void OnEndDrag(PointerEventData eventData) {
        if (SceneManager.GetActiveScene().name == "Game")
        {
            // A null event only restores raycasts and clears the static, skipping the drop check
            // and leaving the card where it is.
            if (eventData == null)
            {
                GetComponent<CanvasGroup>().blocksRaycasts = true;
                itemBeingDropped = null;
            }
            else
            {
                GetComponent<CanvasGroup>().blocksRaycasts = true;
                itemBeingDropped = null;

                // The parent changes only if something reparented the card during the drag; an
                // unchanged parent, or an ended timer, returns the card to where it started.
                if (transform.parent == startParent || GameObject.Find("Game").GetComponent<GameScript>().isTimerEnded)
                {
                    transform.parent = startParent;
                    transform.position = startPos;
                }
                else
                {
                    // The new parent must carry a BoardScript; disabling the handler keeps the
                    // played card from being dragged again.
                    transform.parent.gameObject.GetComponent<BoardScript>().PlayCardDrag();
                    GetComponent<DragHandler>().enabled = false;
                }
            }
        }

        if (Utils.SCENE == "Forge")
        {
            if (transform.GetComponentInParent<ForgeSceneScript>().Option == 0)
            {
                if (scrollOther)
                {
                    GameObject.Find("Canvas").GetComponentInChildren<ScrollRect>().OnEndDrag(eventData);
                    // Clearing the flag means the next gesture is classified afresh in
                    // OnBeginDrag.
                    scrollOther = false;
                }
                else
                {
                    // Cleared before forwarding; the proxy's own call clears it again.
                    itemBeingDropped = null;


                    if (gameObject.name != "CardPrefabToDrag")
                    {
                        GameObject.Find("CardPrefabToDrag").GetComponent<DragHandler>().OnEndDrag(eventData);
                    }
                    else
                    {

                        Debug.Log("-----" + gameObject.name);
                        // A parent named Slot means the proxy was reparented onto a forge slot
                        // during the drag; anywhere else, it is parked at (-100,-100,0) with
                        // raycasts back on.
                        if (transform.parent.name == "Slot")
                        {
                            Debug.Log("Placed in the forge");
                            // The card data copied onto the proxy at drag start is what the forge
                            // receives.
                            GameObject.Find("UpgradeScreen").GetComponent<ForgeScript>().OnCardPlaced(GetComponent<CardScript>().card);
                        }
                        else
                        {
                            Debug.Log("Out of camera");
                            GetComponent<CanvasGroup>().blocksRaycasts = true;
                            transform.position = new Vector3(-100, -100, 0);
                        }
                    }
                }
            }
            if (transform.GetComponentInParent<ForgeSceneScript>().Option == 1)
            {
                if (scrollOther)
                {
                    GameObject.Find("Canvas").GetComponentInChildren<ScrollRect>().OnEndDrag(eventData);
                    scrollOther = false;
                }
                else
                {
                    itemBeingDropped = null;


                    if (gameObject.name != "CardPrefabToDrag")
                    {
                        GameObject.Find("CardPrefabToDrag").GetComponent<DragHandler>().OnEndDrag(eventData);
                    }
                    else
                    {

                        Debug.Log("-----" + gameObject.name);
                        if (transform.parent.name == "Slot")
                        {
                            Debug.Log("Placed in the pit");
                            GameObject.Find("DestroyScreen").GetComponent<PitScript>().OnCardPlaced(GetComponent<CardScript>().card);
                        }
                        else
                        {
                            Debug.Log("Out of camera");
                            GetComponent<CanvasGroup>().blocksRaycasts = true;
                            // Here the object is looked up by name, which is this same object in
                            // this branch because its name already matched.
                            GameObject.Find("CardPrefabToDrag").transform.position = new Vector3(-100, -100, 0);
                        }
                    }
                }
            }
        }

        if (Utils.SCENE == "Deck")
        {
            if (scrollOther)
            {
                GameObject.Find("Scroll View").GetComponent<ScrollRect>().OnEndDrag(eventData);
                scrollOther = false;
            }
            else
            {
                itemBeingDropped = null;
                // A picked-up deck card is always put back under Content, whatever it was released
                // over.
                transform.parent = GameObject.Find("Canvas").transform.FindChild("Scroll View").FindChild("Viewport").FindChild("Content");
                GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
        }
    }

}
