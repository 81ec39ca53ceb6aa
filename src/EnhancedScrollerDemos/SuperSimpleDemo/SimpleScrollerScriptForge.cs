/*
 * Lists the owned cards that qualify for the forge in an EnhancedScroller, acting as the
 * scroller's delegate. It also tells ForgeScript on the same object whether to show its tip.
 * LoadCollectionData remembers the scroll offset and starts a coroutine that rebuilds three
 * parallel lists from the saved "Collection" counts, keeping only cards with enough copies for
 * their level. After a one-frame wait the coroutine reloads the scroller and restores the offset,
 * and the scroller then reads the lists through the count and cell-view callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System;

namespace EnhancedScrollerDemos.SuperSimpleDemo
{
    public class SimpleScrollerScriptForge : MonoBehaviour, IEnhancedScrollerDelegate
    {
        /// <summary>
        /// Index k of _data, _quantity and _inside always describes the same row, so the three
        /// lists grow together.
        /// </summary>
        private SmallList<Card> _data;
        private SmallList<int> _quantity;
        private SmallList<int> _inside;

        public EnhancedScroller scroller;

        public EnhancedScrollerCellView cellViewPrefab;

        private float pos;
        

        private void Start()
        {
           
            scroller.Delegate = this;

        }
        void OnEnable()
        {
            scroller.Delegate = this;      
        }

        public void SavePosition()
        {

            pos = scroller.ScrollPosition;

        }
        public void LoadPosition()
        {

            scroller.ScrollPosition = pos;

        }

        public void LoadCollectionData()
        {
            SavePosition();
            StartCoroutine("LoadCollectionDataIE");
            
        }
        IEnumerator LoadCollectionDataIE()
        {
            string coll = PlayerPrefs.GetString("Collection");
            string[] collArr = Utils.FromStringToArray(coll);

            _data = new SmallList<Card> { };
            _quantity = new SmallList<int> { };
            _inside = new SmallList<int> { };

            // Position i is the card id and its value is the owned count; ids with a count of zero
            // are skipped before the card is looked up.
            for (int i = 0; i < collArr.Length; i++)
            {
                if (int.Parse(collArr[i]) > 0)
                {
                    Card c=XmlReaderScript.getCardFromID(i);
                    // Level 0 cards need at least 2 copies and level 1 cards at least 3; any other
                    // level never qualifies. For example, a level 0 card with 2 copies is listed,
                    // but a level 1 card with 2 copies is not.
                    if ((c.level == 0 && int.Parse(collArr[i]) > 1) || (c.level == 1 && int.Parse(collArr[i]) > 2))
                    {
                        _data.Add(c);
                        _quantity.Add(int.Parse(collArr[i]));
                        if (Utils.isCardInDeck(i, PlayerPrefs.GetString("Deck0")))
                        {
                            _inside.Add(1);
                        }
                        else
                        {
                            _inside.Add(0);
                        }
                    }
                }
            }

            // The tip is shown only when no card qualified. GetComponent expects ForgeScript on
            // this same GameObject.
            if (_data.Count > 0)
            {
                GetComponent<ForgeScript>().ShowTip(false);
            }
            else
            {
                GetComponent<ForgeScript>().ShowTip(true);
            }

            yield return null;
            scroller.ReloadData();
            LoadPosition();
            
  
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            // Returns 0 until the first load has built the lists.
            if(_data==null){
                return 0;
            }
            return _data.Count;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return 300f;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            CellViewCard cellView = scroller.GetCellView(cellViewPrefab) as CellViewCard;
            cellView.name = "Cell " + dataIndex.ToString();

            cellView.SetData(_data[dataIndex], _quantity[dataIndex], _inside[dataIndex]);

            return cellView;
        }

    }
}
