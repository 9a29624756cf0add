// Stand-in for the Google Analytics plug-in (only the event call this game makes): prints each event.
public static class GoogleAnalytics
{
	public static void LogEvent(string category, string action, string label, long value)
	{
		UnityEngine.Engine.Log("analytics", "GA " + category + " / " + action + " / " + label + " / " + value);
	}
}
