// Stand-in for the Google Analytics plug-in's GoogleAnalyticsV4, an outside analytics service: events and screens are logged.
using UnityEngine;

public class GoogleAnalyticsV4
{
	static readonly GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

	public static GoogleAnalyticsV4 getInstance()
	{
		return instance;
	}

	public void LogEvent(string category, string action, string label, long value)
	{
		Debug.Log("[analytics] event " + category + "/" + action + "/" + label + " " + value);
	}

	public void LogScreen(string title)
	{
		Debug.Log("[analytics] screen " + title);
	}
}
