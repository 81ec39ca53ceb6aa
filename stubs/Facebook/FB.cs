// Stand-in for the Facebook SDK: no sign-in or network here; a share answers its callback as completed.
using System;

namespace Facebook.Unity
{
	public interface IShareResult
	{
		bool Cancelled { get; }
		string Error { get; }
		string PostId { get; }
	}

	public delegate void FacebookDelegate<T>(T result);

	public static class FB
	{
		class ShareResult : IShareResult
		{
			public bool Cancelled { get { return false; } }
			public string Error { get { return null; } }
			public string PostId { get { return null; } }
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			// A share dialog completes without a post id (none is given without publish rights).
			callback(new ShareResult());
		}
	}
}
namespace Facebook { class FacebookPlaceholder { } }
