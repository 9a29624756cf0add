// Stand-in for AppsFlyer's AFInAppEvents: the event-parameter names this game sends.
public static class AFInAppEvents
{
	public const string LEVEL = "af_level";
	public const string SCORE = "af_score";
}
