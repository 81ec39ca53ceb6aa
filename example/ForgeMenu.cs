// The forge and pit (root ForgeScene): FirstScreen, UpgradeScreen and DestroyScreen with their
// scrollers and slots: what the scene file would hold.
using UnityEngine;

namespace Example
{
	public static class ForgeMenu
	{
		public static void Build(GameObject root)
		{
		}
	}
}
