/*
 * Static time helpers: total play time built from a stored total, its clock-style text, a realtime
 * wait, pausing via timeScale, and a day count.
 */
using UnityEngine;
using System.Collections;

public class TimeUtility : MonoBehaviour 
{
	static System.DateTime m_playTime = new System.DateTime();
	static int m_playedSeconds = 0;
	
	public static System.TimeSpan PlayTime
	{
		get
		{
			// A default DateTime has Second 0, so the first read records the start and loads the
			// stored total.
			if (m_playTime.Second == 0)
			{
				m_playTime = System.DateTime.Now;
				m_playedSeconds = DataLoader.Instance.GetInt("TotalPlayTime", 0);
			}

			// A stored 3600 seconds plus 90 elapsed gives 1:01:30.
			return System.DateTime.Now - m_playTime + System.TimeSpan.FromSeconds(m_playedSeconds);
		}
	}
	
	public static string PlayTimeString
	{
		get
		{
			System.TimeSpan playTime = PlayTime;
			
			// TimeSpan.Hours excludes whole days, so 25 hours shows as 01:00:00.
			string hours = playTime.Hours < 10 ? "0" + playTime.Hours : playTime.Hours.ToString();
			string minutes = playTime.Minutes < 10 ? "0" + playTime.Minutes : playTime.Minutes.ToString();
			string seconds = playTime.Seconds < 10 ? "0" + playTime.Seconds : playTime.Seconds.ToString();
			
			return hours + ":" + minutes + ":" + seconds;
		}
	}
	
	public static IEnumerator WaitForSecondsRealtime(float time)
	{
		// Real time keeps advancing while Stop has set timeScale to 0, so this wait still ends.
		float timer = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - timer < time)
		{
			yield return null;
		}
	}
	
	public static void Run()
	{
		Time.timeScale = 1.0F;
	}
	
	public static void Stop()
	{
		Time.timeScale = 0.0F;
	}
	
	public static int ChristmasDay
	{
		get
		{
			System.DateTime christmasDate = new System.DateTime(2014, 11, 30);
			return (System.DateTime.Now - christmasDate).Days;
		}
	}
}
