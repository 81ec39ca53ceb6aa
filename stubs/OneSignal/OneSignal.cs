// Stand-in for OneSignal push notifications: no push service here; notifications are recorded and
// answered as posted, with a local player id.
using System;
using System.Collections.Generic;

public static class OneSignal
{
	public delegate void IdsAvailableCallback(string playerID, string pushToken);
	public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
	public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

	public static void ClearOneSignalNotifications() { }
	public static void IdsAvailable(IdsAvailableCallback callback) { callback("local-player", string.Empty); }
	public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess success, OnPostNotificationFailure failure)
	{
		success(new Dictionary<string, object> { { "id", "local" } });
	}
}

namespace OneSignalPush.MiniJSON
{
	public static class Json
	{
		public static string Serialize(object o) { return System.Text.Json.JsonSerializer.Serialize(o); }
	}
}
