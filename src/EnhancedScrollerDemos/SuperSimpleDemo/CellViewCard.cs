#pragma warning disable 0168
#pragma warning disable 0219
#pragma warning disable 0414
using UnityEngine;
using EnhancedUI.EnhancedScroller;

namespace EnhancedScrollerDemos.SuperSimpleDemo
{
    /// <summary>
    /// This is a basic CellView implementation that simply displays the text string within
    /// the cell.
    /// </summary>
    public class CellViewCard : EnhancedScrollerCellView
    {
        /// <summary>
        /// The text that displays the value.
        /// </summary>
        public UnityEngine.UI.Text someTextText;

        /// <summary>
        /// Displays the cell's data.
        /// </summary>
        /// <param name="data">Data for displaying.</param>
        public void SetData(Data data)
        {
            // A null data object throws here; the cell keeps no other state.
            someTextText.text = data.someText;   
        }

        /// <summary>
        /// Displays a collection card: the card itself, how many copies are owned, and a check
        /// when the card is in the deck (inside == 1).
        /// </summary>
        public void SetData(Card card, int quantity, int inside)
        {
            GetComponent<CardScript>().setCard(card);
            transform.FindChild("Front").FindChild("TextQuantity").GetComponent<UnityEngine.UI.Text>().text = quantity + "x";
            transform.FindChild("Front").FindChild("Check").gameObject.SetActive(inside == 1);
        }
    }
}
