// The Game scene (the board and the match): what the scene file would hold.
using UnityEngine;

namespace Example
{
	public static class GameScene
	{
		public static void Build()
		{
		}
	}
}
