// Stand-in for the EnhancedScroller plug-in: ReloadData asks its delegate for every cell and keeps the
// cells as children of the scroller's object (no virtualised scrolling here).
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI
{
	public class SmallList<T> : List<T> { }
}

namespace EnhancedUI.EnhancedScroller
{
	public interface IEnhancedScrollerDelegate
	{
		int GetNumberOfCells(EnhancedScroller scroller);
		float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
		EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
	}

	public class EnhancedScrollerCellView : MonoBehaviour { }

	public class EnhancedScroller : MonoBehaviour
	{
		public IEnhancedScrollerDelegate Delegate;
		public float ScrollPosition;
		/// <summary>Where the cells go: the scroller's own object unless set.</summary>
		public Transform container;

		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView prefab)
		{
			var cell = Instantiate(prefab.gameObject).GetComponent<EnhancedScrollerCellView>();
			cell.gameObject.SetActive(true);
			return cell;
		}

		public void ReloadData()
		{
			var parent = container != null ? container : transform;
			foreach (Transform c in parent) { c.gameObject.SetActive(false); c.SetParent(null); Destroy(c.gameObject); }
			int n = Delegate.GetNumberOfCells(this);
			for (int i = 0; i < n; i++)
			{
				var cell = Delegate.GetCellView(this, i, i);
				cell.transform.SetParent(parent, false);
			}
		}
	}
}
