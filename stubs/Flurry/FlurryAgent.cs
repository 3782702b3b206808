// Stands in for the Flurry analytics plug-in: prints each logged event.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FlurryAgent
{
	public static readonly FlurryAgent Instance = new FlurryAgent();

	public void logEvent(string eventName)
	{
		Debug.Log("Flurry: " + eventName);
	}

	public void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		Debug.Log("Flurry: " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
	}
}
