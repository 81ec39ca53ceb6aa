// The campaign screen (root CampaignScene): carousel of worlds, requirement and world panels with
// their stages: what the scene file would hold.
using UnityEngine;

namespace Example
{
	public static class CampaignMenu
	{
		public static void Build(GameObject root)
		{
		}
	}
}
