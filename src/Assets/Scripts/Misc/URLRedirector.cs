/*
 * Builds outbound links by appending a target, the app id and the platform as query parameters to
 * one base redirect address. Platform is fixed, so every link carries the same platform value and
 * differs only in its target.
 */
using UnityEngine;

public class URLRedirector
{
	const string BASE_URL = "http://www.redirect.example/kredirect.php?";
	const string APP_ID = "fallinlove";

	static string Platform 
	{
		get
		{
			return "google";
		}
	}


	public static string FacebookURL
	{
		// The parameters are t, app and platform, in that order; the values go in unescaped.
		get { return BASE_URL + "t=facebook&app=" + APP_ID + "&platform=" + Platform; }
	}
	
	public static string TwitterURL
	{
		get { return BASE_URL + "t=twitter&app=" + APP_ID + "&platform=" + Platform; }
	}
	
	public static string YoutubeURL
	{
		get { return BASE_URL + "t=youtube&app=" + APP_ID + "&platform=" + Platform; }
	}
	
	public static string KyuboURL
	{
		get { return BASE_URL + "t=kyubo&app=" + APP_ID + "&platform=" + Platform; }
	}
	
	public static string FallInLoveURL
	{
		get { return BASE_URL + "t=fallinlove&app=" + APP_ID + "&platform=" + Platform; }
	}
	
	public static string MissiliURL
	{
		get { return BASE_URL + "t=missili&app=" + APP_ID + "&platform=" + Platform; }
	}
	
	public static string ZalreliaURL
	{
		get { return BASE_URL + "t=zalrelia&app=" + APP_ID + "&platform=" + Platform; }
	}
}
