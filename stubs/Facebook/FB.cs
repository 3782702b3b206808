// Stands in for the Facebook SDK for Unity: initialises, and records and prints each post.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FB
{
	public static List<string> Posts = new List<string>();

	public static bool IsInitialized { get; private set; }

	public static void Init(Action onInitComplete)
	{
		IsInitialized = true;
		onInitComplete();
	}

	public static void Feed(string linkName, string linkDescription, Action<bool> callback)
	{
		string post = linkName + ": " + linkDescription;
		Posts.Add(post);
		Debug.Log("Facebook post: " + post);
		callback(true);
	}
}
