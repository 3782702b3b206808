// Stands in for the Unity 4 engine's links to the outside: WWW (a real HTTP request; WWW_HOSTS, such as
// "appservice.example=127.0.0.1:8080", points a host name at this machine, and any other host fails as with
// no network), the Android device's Java locale, and the Social sign-in service (plain: it signs in, keeps
// what is reported and prints what it shows).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public class WWWForm
	{
		internal Dictionary<string, string> m_fields = new Dictionary<string, string>();

		public void AddField(string fieldName, string value) { m_fields[fieldName] = value; }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public readonly string text = "";
		public readonly string error;

		public WWW(string url, WWWForm form = null)
		{
			Uri uri = new Uri(url);
			string target = null;
			foreach (string pair in (Environment.GetEnvironmentVariable("WWW_HOSTS") ?? "").Split(','))
				if (pair.StartsWith(uri.Host + "="))
					target = pair.Substring(uri.Host.Length + 1);
			if (target == null)
			{
				error = "Could not resolve host: " + uri.Host;
				return;
			}
			try
			{
				string address = uri.Scheme + "://" + target + uri.PathAndQuery;
				HttpResponseMessage response = form == null ? s_client.GetAsync(address).Result : s_client.PostAsync(address, new FormUrlEncodedContent(form.m_fields)).Result;
				text = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}

		/// <summary>
		/// Always true, as the constructor waits for the reply; Unity's WWW starts the request and
		/// sets isDone later.
		/// </summary>
		public bool isDone { get { return true; } }
	}

	public class AndroidJavaObject
	{
		protected CultureInfo m_locale = CultureInfo.CurrentCulture;

		public T Call<T>(string methodName)
		{
			string country = m_locale.Name.Contains("-") ? new RegionInfo(m_locale.Name).TwoLetterISORegionName : "";
			// Any method name but getLanguage gives the country code; the real Java call runs the
			// named method.
			return (T)(object)(methodName == "getLanguage" ? m_locale.TwoLetterISOLanguageName : country);
		}
	}

	// java/util/Locale: getDefault() is the machine's current culture
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }

		public T CallStatic<T>(string methodName) where T : AndroidJavaObject { return (T)(AndroidJavaObject)this; }
	}

	public static class Social
	{
		public class LocalUser
		{
			public bool authenticated;

			public void Authenticate(Action<bool> callback)
			{
				// Always signs in and reports true; Unity's Social asks the platform service,
				// which can fail.
				authenticated = true;
				Host.Print("Social: signed in");
				callback(true);
			}
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
		}

		public static LocalUser localUser = new LocalUser();
		public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
		public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

		internal static void Reset()
		{
			localUser = new LocalUser();
			Achievements.Clear();
			Scores.Clear();
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Achievements[achievementID] = progress;
			callback(localUser.authenticated);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Scores[board] = score;
			callback(localUser.authenticated);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			List<IAchievement> list = new List<IAchievement>();
			foreach (KeyValuePair<string, double> pair in Achievements)
				list.Add(new Achievement { id = pair.Key, percentCompleted = pair.Value });
			callback(list.ToArray());
		}

		/// <summary>
		/// Prints the stored entries; Unity opens the platform's achievements screen.
		/// </summary>
		public static void ShowAchievementsUI() { Host.Print("Social: achievements " + string.Join(", ", Achievements)); }

		public static void ShowLeaderboardUI() { Host.Print("Social: leaderboards " + string.Join(", ", Scores)); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
	}
}
