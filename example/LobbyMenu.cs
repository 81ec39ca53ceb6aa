// The Lobby screen (root LobbyScene): top bar, profile, daily prize, wheel, achievements, ladder,
// stats, mail, settings, tutorial and panels: what the scene file would hold.
using UnityEngine;

namespace Example
{
	public static class LobbyMenu
	{
		/// <summary>root: the LobbyScene root; screens: all five roots (for fields that point at them).</summary>
		public static void Build(GameObject root, GameObject[] screens)
		{
		}
	}
}
