// Stand-in for the Chartboost ads SDK: no ad network here, so no rewarded video is ready unless a test
// says so; a shown video then completes with its reward.
using System;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation GameOver = new CBLocation();
	}

	public static class Chartboost
	{
		public static bool TestReady;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static void cacheRewardedVideo(CBLocation location) { }
		public static bool hasRewardedVideo(CBLocation location) { return TestReady; }
		public static void showRewardedVideo(CBLocation location)
		{
			if (TestReady) didCompleteRewardedVideo?.Invoke(location, 1);
		}
	}
}
