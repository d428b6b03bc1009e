// Stand-in for the Flurry analytics plugin's FlurryAgent: sessions and events go to the log instead of the analytics service.
using System.Collections.Generic;
using UnityEngine;

public class FlurryAgent
{
	public void onStartSession(string apiKey) { Debug.Log("Flurry: session started"); }

	public void onEndSession() { Debug.Log("Flurry: session ended"); }

	public void logEvent(string eventId) { Debug.Log("Flurry event: " + eventId); }

	public void logEvent(string eventId, Dictionary<string, string> parameters)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> p in parameters) pairs.Add(p.Key + "=" + p.Value);
		Debug.Log("Flurry event: " + eventId + " {" + string.Join(", ", pairs) + "}");
	}
}
