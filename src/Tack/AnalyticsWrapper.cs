using Firebase.Analytics;

namespace Tack.GoogleFirebase
{
	/// <summary>Sends an analytics event (category) with its action and, where given, a value.</summary>
	public static class AnalyticsWrapper
	{
		public static void sendEvent(string category, string action)
		{
			FirebaseAnalytics.LogEvent(category, new Parameter("action", action));
		}

		public static void sendEvent(string category, string action, int value)
		{
			FirebaseAnalytics.LogEvent(category, new Parameter("action", action), new Parameter("value", value));
		}
	}
}
