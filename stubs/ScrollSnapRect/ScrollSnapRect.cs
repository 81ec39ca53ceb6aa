// Stand-in for the ScrollSnapRect carousel: keeps the page that is shown (no scrolling here).
using UnityEngine;

public class ScrollSnapRect : MonoBehaviour
{
	public static int _currentPage;
	public void SetPage(int page) { _currentPage = page; }
	public void SetPageSelection(int page) { }
}
