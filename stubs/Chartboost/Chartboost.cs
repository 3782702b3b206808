// Stands in for the Chartboost SDK (interstitial ads): caches an ad and prints that it is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		private string m_name;

		private CBLocation(string name)
		{
			m_name = name;
		}

		public override string ToString()
		{
			return m_name;
		}
	}

	public class Chartboost
	{
		private static HashSet<CBLocation> s_cached = new HashSet<CBLocation>();

		public static event Action<CBLocation> didCacheInterstitial;

		public static void cacheInterstitial(CBLocation location)
		{
			s_cached.Add(location);
			if (didCacheInterstitial != null) didCacheInterstitial(location);
		}

		public static bool hasInterstitial(CBLocation location)
		{
			return s_cached.Contains(location);
		}

		public static void showInterstitial(CBLocation location)
		{
			Debug.Log("Chartboost: interstitial ad shown at " + location);
		}
	}
}
