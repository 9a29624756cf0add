// Stand-in for the AppsFlyer plug-in's AppsFlyer class (only the member this game calls): prints each rich event.
using System.Collections.Generic;
using System.Text;

public static class AppsFlyer
{
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		StringBuilder text = new StringBuilder("AppsFlyer " + eventName);
		if (eventValues != null)
		{
			foreach (KeyValuePair<string, string> pair in eventValues)
			{
				text.Append(" " + pair.Key + "=" + pair.Value);
			}
		}
		UnityEngine.Engine.Log("analytics", text.ToString());
	}
}
