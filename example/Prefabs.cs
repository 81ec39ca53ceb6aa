// The prefabs that the scripts load with Resources.Load: what a prefab file would hold.
using UnityEngine;

namespace Example
{
	public static class Prefabs
	{
		public static void Register()
		{
		}
	}
}
