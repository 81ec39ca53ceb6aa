// The shop (root ShopScene): items, confirm panel, new-card panel, daily deal and its timer: what the
// scene file would hold.
using UnityEngine;

namespace Example
{
	public static class ShopMenu
	{
		public static void Build(GameObject root)
		{
		}
	}
}
