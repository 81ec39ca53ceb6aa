/*
 * Drives one card on the UI canvas. setCard copies a Card's four side stats, life, image, skill
 * icons and rarity border onto child objects found by name, mostly under "Front". The gameplay
 * methods then change that same card field (stats, life, owner) and rewrite the text they affect.
 * Particle methods switch named child effects on. OnClickCard opens an enlarged preview copy that
 * LerpOpen moves toward the origin. Ownership flips through eatedCard, which recolors the parent
 * slot's Image after a short delay, while eatedCardSim flips isPlayerSim with no visual change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class CardScript : MonoBehaviour {
    public GameObject CardName;
    public bool isClickable = true;
    public Card card;
    public int handPosition;
    /// <summary>
    /// isPlayer decides the slot color in changeColor and is reset to true by every setCard call;
    /// isPlayerSim is changed only by eatedCardSim.
    /// </summary>
    public bool isPlayer, isPlayerSim;
    /// <summary>
    /// True for a card in play or in the hand; the preview copy made in OnClickCard has this set to
    /// false, so clicking the copy removes it instead of opening another preview.
    /// </summary>
    public bool isSmall = true;
    public int position;

    /// <summary>
    /// Holds the latest preview copy so the LerpOpen coroutine can move and scale it after
    /// OnClickCard returns.
    /// </summary>
    private GameObject clone;
    private Vector3 lerpPosition;
    /// <summary>
    /// LerpOpen advances by lerpSmoothness / lerpDuration = 0.01 / 0.1 = 0.1 per step and waits
    /// 0.01 s between steps, so the preview opens in about ten steps.
    /// </summary>
    private float lerpDuration = 0.1f,
                  lerpSmoothness = 0.01f;

    public void Appear() {
        // The appear particle is switched on and then switched off again one second later by
        // appearEffect.
        StartCoroutine("appearEffect");
    }

    IEnumerator appearEffect() {
        transform.FindChild("Particle_appear").gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        transform.FindChild("Particle_appear").gameObject.SetActive(false);
    }

    public void Disappear() {
        // Copies the disappear particle at its current world position and rotation, so the effect
        // can outlive the card itself, which RemoveOneLife destroys right after calling this.
        GameObject DisappearEffect = Instantiate(transform.FindChild("Particle_disappear").gameObject, transform.FindChild("Particle_disappear").position, transform.FindChild("Particle_disappear").rotation);
        DisappearEffect.transform.localScale = new Vector3(1, 1, 1);
        DisappearEffect.SetActive(true);
        // Moving the copy under Canvas keeps it alive when this card is destroyed; the copy
        // removes itself one second later.
        DisappearEffect.transform.SetParent(GameObject.Find("Canvas").transform);
        Destroy(DisappearEffect, 1f);
    }

    public void BuffParticle() {
        // Switching the object off before switching it on means a buff that is already showing
        // plays again on a repeated call instead of being left unchanged.
        transform.FindChild("Particle_buff").gameObject.SetActive(false);
        transform.FindChild("Particle_buff").gameObject.SetActive(true);
    }

    public void DebuffParticle() {
        transform.FindChild("Particle_debuff").gameObject.SetActive(false);
        transform.FindChild("Particle_debuff").gameObject.SetActive(true);
    }

    /// <summary>
    /// Unlike buff and debuff, these effects are only switched on here; nothing in this class
    /// switches them off.
    /// </summary>
    public void PlayParticle() {
        transform.FindChild("Particle_play").gameObject.SetActive(true);
    }

    public void FireParticle() {
        transform.FindChild("Particle_fire").gameObject.SetActive(true);
    }

    public void WaterParticle() {
        transform.FindChild("Particle_water").gameObject.SetActive(true);
    }

    public void ArmorParticle() {
        transform.FindChild("Particle_shield").gameObject.SetActive(true);
    }

    public void PierceParticle() {
        transform.FindChild("Particle_pierce").gameObject.SetActive(true);
    }

    public void EpicParticle() {
        transform.FindChild("Particle_epic").gameObject.SetActive(true);
    }

    public void ShowCheck(bool show) {
        // Showing the check also turns off dragging, and hiding it turns dragging back on, so a
        // checked card cannot be dragged.
        if (show) {
            transform.FindChild("Front").FindChild("Check").gameObject.SetActive(true);
            GetComponent<DragHandler>().enabled = false;
        } else {
            transform.FindChild("Front").FindChild("Check").gameObject.SetActive(false);
            GetComponent<DragHandler>().enabled = true;
        }
    }

    public void OnClickCard() {
        Debug.Log("OnClickCard");
        // A small card opens a preview, and the preview (isSmall false) is removed when it is
        // clicked.
        if (isSmall) {
            // When the click ends a drag, wasDragged is true and the click only clears it, so the
            // next plain click opens the preview.
            if (gameObject.GetComponent<DragHandler>().wasDragged == false) {
                // Builds the preview from the scene object named CardPrefab, then setCard
                // overwrites its face with this card's data.
                clone = Instantiate(GameObject.Find("CardPrefab"));
                clone.GetComponent<CardScript>().setCard(GetComponent<CardScript>().card);
                clone.transform.SetParent(GameObject.Find("Canvas").transform);
                // The preview cannot be dragged, and overrideSorting on its Front canvas lets it
                // draw above the other cards.
                clone.GetComponent<DragHandler>().enabled = false;
                clone.transform.FindChild("PanelBig").gameObject.SetActive(true);
                clone.transform.FindChild("Front").GetComponent<Canvas>().overrideSorting = true;
                clone.GetComponent<CardScript>().isSmall = false;
                clone.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 300);
                StartCoroutine("LerpOpen");
            } else {
                gameObject.GetComponent<DragHandler>().wasDragged = false;
            }
        } else {

            // Moves the preview off screen at once, while the object itself is destroyed one
            // second later.
            transform.position = new Vector3(-500, -500, 0);
            Destroy(gameObject, 1f);
        }
    }

    IEnumerator LerpOpen() {
        float progress = 0; //This float will serve as the 3rd parameter of the lerp function.
        // progress runs 0, 0.1, 0.2 … and each step places the clone between this card's position
        // and the world origin, with its scale between this card's x scale and 3.
        float increment = lerpSmoothness / lerpDuration; //The amount of change to apply.
        while (progress < 1) {
            clone.transform.position = Vector3.Lerp(transform.position, new Vector3(0, 0, 0), progress);
            float tempScale = Mathf.Lerp(transform.localScale.x, 3f, progress);
            // The same value is used for x and y, and z is set to 0.
            clone.transform.localScale = new Vector3(tempScale, tempScale, 0);
            progress += increment;
            yield return new WaitForSeconds(lerpSmoothness);
        }
        clone.transform.FindChild("PanelName").gameObject.SetActive(true);
        // Once the preview is open, the name panel shows stars by level: level 0 shows none, level
        // 1 shows Stars1, and any other level shows only Stars2.
        if (clone.GetComponent<CardScript>().card.level == 0) {
            clone.transform.FindChild("PanelName").FindChild("Stars1").gameObject.SetActive(false);
            clone.transform.FindChild("PanelName").FindChild("Stars2").gameObject.SetActive(false);
        } else if (clone.GetComponent<CardScript>().card.level == 1) {
            clone.transform.FindChild("PanelName").FindChild("Stars1").gameObject.SetActive(true);
            clone.transform.FindChild("PanelName").FindChild("Stars2").gameObject.SetActive(false);
        } else {
            clone.transform.FindChild("PanelName").FindChild("Stars1").gameObject.SetActive(false);
            clone.transform.FindChild("PanelName").FindChild("Stars2").gameObject.SetActive(true);
        }
    }

    public void setCard(Card input) {
        if (gameObject.GetComponent<DragHandler>() != null) {
            // The null check lets setCard work on objects without a DragHandler; setCardEnemy
            // turns dragging off again after this call.
            gameObject.GetComponent<DragHandler>().enabled = true;
        }

        gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
        // Every card starts as the player's; setCardEnemy changes this to false after setCard
        // returns.
        isPlayer = true;
        card = input;
        CardName.GetComponent<Text>().text = input.name;
        // stats must hold at least four values, shown in this order: index 0 on top, 1 right, 2
        // bottom, 3 left.
        transform.FindChild("Front").FindChild("Top").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = input.stats[0] + "";
        transform.FindChild("Front").FindChild("Right").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = input.stats[1] + "";
        transform.FindChild("Front").FindChild("Bot").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = input.stats[2] + "";
        transform.FindChild("Front").FindChild("Left").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = input.stats[3] + "";


        // A life of 0 hides the number and shows the "dead" sprite; any other value is written as
        // text next to the "hearth" sprite.
        if (input.life == 0) {
            transform.FindChild("Front").FindChild("Life").FindChild("TextLife").GetComponent<TMPro.TextMeshProUGUI>().enabled = false;
            transform.FindChild("Front").FindChild("Life").GetComponent<Image>().sprite = Resources.Load<Sprite>("dead");
        } else {
            transform.FindChild("Front").FindChild("Life").FindChild("TextLife").GetComponent<TMPro.TextMeshProUGUI>().enabled = true;
            transform.FindChild("Front").FindChild("Life").FindChild("TextLife").GetComponent<TMPro.TextMeshProUGUI>().text = input.life + "";
            transform.FindChild("Front").FindChild("Life").GetComponent<Image>().sprite = Resources.Load<Sprite>("hearth");
        }

        transform.FindChild("Front").FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(input.image);

        //disable habilitys
        transform.FindChild("Front").FindChild("Grow").gameObject.SetActive(false);
        transform.FindChild("Front").FindChild("Weakness").gameObject.SetActive(false);
        transform.FindChild("Front").FindChild("Pierce").gameObject.SetActive(false);
        transform.FindChild("Front").FindChild("Armor").gameObject.SetActive(false);
        transform.FindChild("Front").FindChild("Fire").gameObject.SetActive(false);
        transform.FindChild("Front").FindChild("Water").gameObject.SetActive(false);

        // All six skill icons are hidden first, so an object that is reused for a new card does
        // not keep the icons of the card it showed before.
        if (card.skills.Length > 0) {
            for (int i = 0; i < card.skills.Length; i++) {
                // Names are compared in upper case, so "growth" and "Growth" both match. A card
                // with two entries of the same skill shows the stat of the later one.
                if (card.skills[i].name.ToUpper() == "GROWTH") {
                    transform.FindChild("Front").FindChild("Grow").gameObject.SetActive(true);
                    transform.FindChild("Front").FindChild("Grow").FindChild("TextGrow").GetComponent<TMPro.TextMeshProUGUI>().text = card.skills[i].stat + "";
                }
                if (card.skills[i].name.ToUpper() == "WEAKNESS") {
                    transform.FindChild("Front").FindChild("Weakness").gameObject.SetActive(true);
                    transform.FindChild("Front").FindChild("Weakness").FindChild("TextWeakness").GetComponent<TMPro.TextMeshProUGUI>().text = card.skills[i].stat + "";
                }
                if (card.skills[i].name.ToUpper() == "PIERCE") {
                    // Unlike the other skills, Pierce and Armor also write their stat into the
                    // Card itself, so setCard changes the data it is given. Pierce shows an icon
                    // with no number.
                    card.pierce = card.skills[i].stat;
                    transform.FindChild("Front").FindChild("Pierce").gameObject.SetActive(true);
                }
                if (card.skills[i].name.ToUpper() == "ARMOR") {
                    card.armor = card.skills[i].stat;
                    transform.FindChild("Front").FindChild("Armor").gameObject.SetActive(true);
                    transform.FindChild("Front").FindChild("Armor").FindChild("TextArmor").GetComponent<TMPro.TextMeshProUGUI>().text = card.skills[i].stat + "";
                }
                if (card.skills[i].name.ToUpper() == "FIRE") {
                    transform.FindChild("Front").FindChild("Fire").gameObject.SetActive(true);
                    // Fire and Water both write their number into a child named TextLeader under
                    // their own icon.
                    transform.FindChild("Front").FindChild("Fire").FindChild("TextLeader").GetComponent<TMPro.TextMeshProUGUI>().text = card.skills[i].stat + "";
                }
                if (card.skills[i].name.ToUpper() == "WATER") {
                    transform.FindChild("Front").FindChild("Water").gameObject.SetActive(true);
                    transform.FindChild("Front").FindChild("Water").FindChild("TextLeader").GetComponent<TMPro.TextMeshProUGUI>().text = card.skills[i].stat + "";
                }
            }
        }

        // Both star rows are hidden first. Each rarity block then sets its border sprite and shows
        // Stars1 for level above 0, plus Stars2 for level above 1, so a level 2 card shows both
        // rows.
        transform.FindChild("Front").FindChild("Stars1").gameObject.SetActive(false);
        transform.FindChild("Front").FindChild("Stars2").gameObject.SetActive(false);

        // A rarity other than these three leaves the border sprite as it was and the stars hidden.
        if (card.rarity == Rarity.Common) {
            transform.FindChild("Front").FindChild("Border").GetComponent<Image>().sprite = Resources.Load<Sprite>("border_comm");
            if (card.level > 0) {
                // Every star image in the row gets the sprite for the card's rarity.
                for (int i = 0; i < transform.FindChild("Front").FindChild("Stars1").childCount; i++) {
                    transform.FindChild("Front").FindChild("Stars1").GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("border_stars_comm_1_sep");
                }
                transform.FindChild("Front").FindChild("Stars1").gameObject.SetActive(true);

                if (card.level > 1) {
                    for (int i = 0; i < transform.FindChild("Front").FindChild("Stars2").childCount; i++) {
                        transform.FindChild("Front").FindChild("Stars2").GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("border_stars_comm_1_sep");
                    }
                    transform.FindChild("Front").FindChild("Stars2").gameObject.SetActive(true);
                }
            }
        }

        if (card.rarity == Rarity.Rare) {
            transform.FindChild("Front").FindChild("Border").GetComponent<Image>().sprite = Resources.Load<Sprite>("border_rare");
            if (card.level > 0) {
                for (int i = 0; i < transform.FindChild("Front").FindChild("Stars1").childCount; i++) {
                    transform.FindChild("Front").FindChild("Stars1").GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("border_stars_rare_1_sep");
                }
                transform.FindChild("Front").FindChild("Stars1").gameObject.SetActive(true);
                if (card.level > 1) {
                    for (int i = 0; i < transform.FindChild("Front").FindChild("Stars2").childCount; i++) {
                        transform.FindChild("Front").FindChild("Stars2").GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("border_stars_rare_1_sep");
                    }
                    transform.FindChild("Front").FindChild("Stars2").gameObject.SetActive(true);
                }
            }
        }

        if (card.rarity == Rarity.Epic) {
            transform.FindChild("Front").FindChild("Border").GetComponent<Image>().sprite = Resources.Load<Sprite>("border_epic");
            if (card.level > 0) {
                for (int i = 0; i < transform.FindChild("Front").FindChild("Stars1").childCount; i++) {
                    transform.FindChild("Front").FindChild("Stars1").GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("border_stars_epic_1_sep");
                }
                transform.FindChild("Front").FindChild("Stars1").gameObject.SetActive(true);
                if (card.level > 1) {
                    for (int i = 0; i < transform.FindChild("Front").FindChild("Stars2").childCount; i++) {
                        transform.FindChild("Front").FindChild("Stars2").GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("border_stars_epic_1_sep");
                    }
                    transform.FindChild("Front").FindChild("Stars2").gameObject.SetActive(true);
                }
            }
        }
    }

    public void setCardEnemy(Card input) {
        // setCard must run first because it sets isPlayer to true and enables dragging; the two
        // lines after it undo both for an enemy card.
        setCard(input);
        isPlayer = false;
        GetComponent<DragHandler>().enabled = false;
    }

    public void RemoveOneLife() {
        // Life that is already 0 is left alone. From life 1, one call drops it to 0 and removes
        // the card.
        if (card.life > 0) {
            card.life--;
            transform.FindChild("Front").FindChild("Life").FindChild("TextLife").GetComponent<TMPro.TextMeshProUGUI>().text = card.life + "";
            if (card.life == 0) {
                Disappear();
                // The parent slot's Image is set back to opaque white, so it no longer shows the
                // owner color.
                transform.parent.gameObject.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                // Destroy only takes effect at the end of the frame, so the card is moved under
                // Canvas first to leave the slot's children at once.
                transform.parent = GameObject.Find("Canvas").transform;
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Growth raises all four sides by its stat and Weakness lowers them by its stat, each with its
    /// particle; both run if a card has both skills.
    /// </summary>
    public void EotAbilities() {
        if (card.skills.Length > 0) {
            for (int i = 0; i < card.skills.Length; i++) {
                if (card.skills[i].name.ToUpper() == "GROWTH") {
                    BuffParticle();
                    AddRemoveAttPoints(card.skills[i].stat);
                }
                if (card.skills[i].name.ToUpper() == "WEAKNESS") {
                    DebuffParticle();
                    AddRemoveAttPoints(-card.skills[i].stat);
                }
            }
        }
    }

    /// <summary>
    /// On this call a Fire card gains its Fire stat on every side and a Water card loses its Water
    /// stat; WaterAbility does the reverse.
    /// </summary>
    public void FireAbility() {
        Debug.Log("Checking Fire");
        if (card.skills.Length > 0) {
            for (int i = 0; i < card.skills.Length; i++) {
                if (card.skills[i].name.ToUpper() == "FIRE") {
                    AddRemoveAttPoints(card.skills[i].stat);
                }
                if (card.skills[i].name.ToUpper() == "WATER") {
                    AddRemoveAttPoints(-card.skills[i].stat);
                }
            }
        }
    }

    public void WaterAbility() {
        Debug.Log("Checking Water");
        if (card.skills.Length > 0) {
            for (int i = 0; i < card.skills.Length; i++) {
                if (card.skills[i].name.ToUpper() == "WATER") {
                    AddRemoveAttPoints(card.skills[i].stat);
                }
                if (card.skills[i].name.ToUpper() == "FIRE") {
                    AddRemoveAttPoints(-card.skills[i].stat);
                }
            }
        }
    }

    /// <summary>
    /// Each Leader skill on the card adds its stat to all four sides.
    /// </summary>
    public void LeaderAbility() {
        Debug.Log("Checking Leader");
        if (card.skills.Length > 0) {
            for (int i = 0; i < card.skills.Length; i++) {
                if (card.skills[i].name.ToUpper() == "LEADER") {
                    AddRemoveAttPoints(card.skills[i].stat);
                }
            }
        }
    }

    //Adds or Remove Attack Points to a card, when needed
    public void AddRemoveAttPoints(int points) {
        // Each side is shifted and then clamped to 0..9. With stats {8,2,5,0}, +3 gives {9,5,8,3}
        // and -3 gives {5,0,2,0}.
        for (int i = 0; i < card.stats.Length; i++) {
            card.stats[i] += points;
            //Can't go over max
            if (card.stats[i] > 9) {
                card.stats[i] = 9;
            }
            //Can't go under 0
            if (card.stats[i] < 0) {
                card.stats[i] = 0;
            }
        }

        // The text is rewritten from the clamped values, using the same side order as setCard.
        transform.FindChild("Front").FindChild("Top").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = card.stats[0] + "";
        transform.FindChild("Front").FindChild("Right").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = card.stats[1] + "";
        transform.FindChild("Front").FindChild("Bot").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = card.stats[2] + "";
        transform.FindChild("Front").FindChild("Left").GetComponentInChildren<TMPro.TextMeshProUGUI>().text = card.stats[3] + "";
    }

    public void eatedCard() {
        // The owner flag flips at once, so game logic sees the new owner before the color tween
        // starts.
        changeOwner();
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -17500f);
        // Restarts every DOTweenAnimation on this object from its start.
        for (int i = 0; i < GetComponents<DOTweenAnimation>().Length; i++) {
            GetComponents<DOTweenAnimation>()[i].DORestart();
        }

        // The slot recolors 0.3 seconds later, after the restarted tweens have begun.
        StartCoroutine(WaitAndCallback(0.3f));
    }

    public void eatedCardSim() {
        // Only the simulation owner flag flips; there are no tweens or color change.
        changeOwnerSim();
    }

    IEnumerator WaitAndCallback(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        changeColor();
    }

    private void changeOwner() {
        if (isPlayer) {
            isPlayer = false;
        } else {
            isPlayer = true;
        }
    }

    private void changeOwnerSim() {
        if (isPlayerSim) {
            isPlayerSim = false;
        } else {
            isPlayerSim = true;
        }
    }

    public void changeColor() {
        // Over one second, the parent slot's Image fades to (230,36,0) for an opponent card and to
        // (0,157,255) for a player card.
        if (!isPlayer) {
            transform.parent.gameObject.GetComponent<Image>().DOColor(new Color32(230, 36, 0, 255), 1f);
        } else {
            transform.parent.gameObject.GetComponent<Image>().DOColor(new Color32(0, 157, 255, 255), 1f);
        }
    }

    public void DrawEffect() {
        // Plays the default clip of the Animation component on Front.
        transform.FindChild("Front").GetComponent<Animation>().Play();
    }
}
