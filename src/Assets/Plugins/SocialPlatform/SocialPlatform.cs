/*
 * Keeps achievement progress and leaderboard ids for a game-services backend behind one singleton,
 * with the platform calls left to virtual methods that derived classes override. On Awake it maps
 * game-side achievement and leaderboard keys to platform ids from the SocialPlatformData XML
 * resource, then restores saved progress from an encrypted file, falling back to a backup.
 * ReportAchievementProgress records progress locally, queues the entry as pending, sends it
 * through ReportProgress and saves. The OnAchievementReportCompleted callback then marks the last
 * pending entry synced, and entries left unsynced are resent when authentication succeeds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class SocialPlatform : MonoBehaviour 
{
	/// <summary>
	/// Raised from OnAuthenticationCompleted with both true and false results, not only on success.
	/// </summary>
	public delegate void AuthenticationSucceeded(bool success);
	public static event AuthenticationSucceeded onAuthenticationSucceeded;

	public enum Platform
	{
		Unknown,
		GameCenter,
		GooglePlay,
		GameCircle
	};

	/// <summary>
	/// Local record of one achievement; progress is a percentage where 100 or more counts as
	/// complete, and synced says whether the platform has acknowledged that value.
	/// </summary>
	protected class AchievementDataHolder
	{
		public string id;
		public float progress;
		public bool synced;
	}
	
	public class SocialDataHolder
	{
		public Platform platform;
		public string platformId;
	};
	/// <summary>
	/// Decides which child ids LoadSocialPlatformData keeps; it is read during Awake, so a derived
	/// class must have set it by then or only children mapped to Unknown match.
	/// </summary>
	protected Platform m_activePlatform;

	// Singleton Instance
	private static SocialPlatform _instance = null;
	public static SocialPlatform Instance
	{
		get
		{
			// With no instance, a GameObject is created and a GooglePlayGameCenter component
			// added; its Awake stores itself in _instance, so the getter returns that same
			// component.
			if( null == _instance )
			{
				GameObject socialPlatformManager = new GameObject("GooglePlayGames");
				_instance = socialPlatformManager.AddComponent<GooglePlayGameCenter>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Keyed by the game-side id from the XML id attribute; each value holds the id for the active
	/// platform only.
	/// </summary>
	protected Dictionary<string, SocialDataHolder> m_socialAchievementDataDictionary = new Dictionary<string, SocialDataHolder>();
	protected Dictionary<string, SocialDataHolder> m_socialLeaderboardDataDictionary = new Dictionary<string, SocialDataHolder>();
	protected List<AchievementDataHolder> m_achievementData = new List<AchievementDataHolder>();
	/// <summary>
	/// Entries reported but not yet acknowledged, in report order; the last element is the one
	/// OnAchievementReportCompleted treats as just answered.
	/// </summary>
	protected List<AchievementDataHolder> m_achievementPendingList = new List<AchievementDataHolder>();
	
	public virtual bool IsAvailable { get { return false; } }
	
	public virtual bool Authenticated { get { return false; } }
	
	public virtual void Authenticate()
	{
		Debug.Log("SocialPlatform::Authenticate()");
	}
	
	public virtual void ShowAchievementsView()
	{
		Debug.Log("SocialPlatform::ShowAchievementsView()");
	}
	
	public virtual void ShowLeaderboardsView()
	{
		Debug.Log("SocialPlatform::ShowLeaderboardsView()");
		
		if(!Authenticated)
		{
			return;
		}
	}
	
	/// <summary>
	/// The id must be a key in m_socialAchievementDataDictionary or the indexer throws. A report is
	/// skipped only when the achievement is both at 100 or more and synced, so a completed but
	/// unacknowledged one is sent again.
	/// </summary>
	public void ReportAchievementProgress(string id, float progress)
	{
		string platformId = m_socialAchievementDataDictionary[id].platformId;
		Debug.Log("SocialPlatform::ReportAchievementProgress(" + platformId + ", " + progress + "), Achieved: " + IsAchieved(id));

		if(IsAchieved(id))
		{
			return;
		}
		
		AchievementDataHolder achievement_data = m_achievementData.Find(delegate(AchievementDataHolder achi) { return achi.id.Equals(id); });
			
		if(achievement_data == null)
		{
			achievement_data = new AchievementDataHolder();
			achievement_data.id = id;
			m_achievementData.Add(achievement_data);
		}
		
		achievement_data.progress = progress;
		achievement_data.synced = false;
		// Removing before adding moves an existing entry to the end, so it is never queued twice
		// and becomes the last pending element that the completion callback pairs with this
		// report.
		m_achievementPendingList.Remove(achievement_data);
		m_achievementPendingList.Add(achievement_data);

		ReportProgress(platformId, progress);
		
		// Saving after every report keeps the unsynced state on disk so it can be resent after a
		// restart.
		SaveData();
	}
	
	public void ReportLeaderboardScore(long score, string leaderboardId)
	{
		// leaderboardId is the game-side key; it is translated to the platform id before
		// ReportScore, and an unknown key makes the indexer throw.
		string platformId = m_socialLeaderboardDataDictionary[leaderboardId].platformId;

		Debug.Log("SocialPlatform::ReportScore(" + platformId + ", " + score + ")");
		ReportScore(score, platformId);
	}
	
	protected void ReportOutOfSyncAchievements()
	{
		Debug.Log("SocialPlatform::ReportOutOfSyncAchievements()");
		
		// Iterates over a copy because ReportAchievementProgress removes and re-adds each entry in
		// m_achievementPendingList, which would invalidate an enumerator over the live list.
		List<AchievementDataHolder> achievements = new List<AchievementDataHolder>(m_achievementPendingList);
		
		foreach(var achievement in achievements)
		{
			ReportAchievementProgress(achievement.id, achievement.progress);
		}
	}
	
	public virtual void ResetAllAchievements()
	{
		Debug.Log("SocialPlatform::ResetAllAchievements()");
		
		// Only local progress is cleared here; the pending list is cleared by
		// OnResetAllAchievementsCompleted.
		m_achievementData.Clear();
		
		SaveData();
	}
	
	protected bool IsAchieved(string id)
	{
		AchievementDataHolder achievement_data = m_achievementData.Find(delegate(AchievementDataHolder achi) { return achi.id.Equals(id); });

		if(achievement_data == null)
		{
			return false;
		}

		// Example: progress 100 with synced false returns false, so that value is still reported.
		return achievement_data.progress >= 100 && achievement_data.synced;
	}
	
	protected virtual void LoadAchievementData()
	{
		Debug.Log("SocialPlatform::LoadAchievementData()");
	}

	/// <summary>
	/// Overridable hook; the base version only logs, and the id it receives is already the platform
	/// id.
	/// </summary>
	protected virtual void ReportScore(long score, string leaderboardId)
	{
		Debug.Log("SocialPlatform::ReportScore(" + leaderboardId + ", " + score + ")");
	}
	
	protected virtual void ReportProgress(string id, float progress)
	{
		Debug.Log("SocialPlatform::ReportProgress(" + id + ", " + progress + ")");
	}
	
	protected virtual void Awake()
	{
		// Keeps the first instance; any later one destroys its own GameObject and returns before
		// loading, so the data is loaded once.
		if(_instance == null)
		{
			_instance = this;
		}
		else
		{
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);

		// Both loads run here, so any report after Awake finds the id mapping and the restored
		// progress.
		LoadSocialPlatformData();
		LoadSavedData(false);
	}

	protected virtual void OnApplicationFocus(bool focus)
	{
	}

	protected virtual void OnApplicationPause(bool paused)
	{
	}
	
	protected void OnAuthenticationCompleted(bool success)
	{
		// Only a successful sign-in resends the pending entries.
		if(success)
		{
			ReportOutOfSyncAchievements();
		}

		if(onAuthenticationSucceeded != null)
		{
			onAuthenticationSucceeded(success);
		}

		Debug.Log("SocialPlatform::OnAuthenticationCompleted(" + success + ")");
	}
	
	protected void OnResetAllAchievementsCompleted(bool success)
	{
		m_achievementData.Clear();
		m_achievementPendingList.Clear();
		
		SaveData();

		Debug.Log("SocialPlatform::OnResetAllAchievementsCompleted(" + success + ")");
	}
	
	protected void OnAchievementReportCompleted(bool success)
	{
		// Assumes the answered report is the last pending entry, so the list must not be empty
		// here. On failure the entry stays pending and is resent after the next successful
		// authentication.
		AchievementDataHolder ad = m_achievementPendingList[m_achievementPendingList.Count - 1];
		
		if(ad == null)
		{
			return;
		}
		
		if(success)
		{
			AchievementDataHolder achievement_data = m_achievementData.Find(delegate(AchievementDataHolder achi) { return achi.id.Equals(ad.id); });
			
			if(achievement_data != null)
			{
				achievement_data.synced = true;
			}
			
			m_achievementPendingList.RemoveAt(m_achievementPendingList.Count - 1);
		}
		
		Debug.Log("SocialPlatform::OnAchievementReportCompleted(" + ad.id + ", " + ad.progress + ", " + success  + ")");
		
		SaveData();

		// The achievement UI notice is raised only when a report at 100 or more succeeds.
		if(ad.progress >= 100 && success)
		{
			UIManager.Instance.AchievementUIShown();
		}
	}
	
	protected void OnAchievementDataLoaded(UnityEngine.SocialPlatforms.IAchievement[] achievements)
	{
		// Replaces local progress with the platform's values, all marked synced; the pending list
		// is left as it was.
		m_achievementData.Clear();

		foreach(UnityEngine.SocialPlatforms.IAchievement achievement in achievements)
		{
			AchievementDataHolder dataHolder = new AchievementDataHolder();
			
			dataHolder.id = achievement.id;
			dataHolder.progress = (float)achievement.percentCompleted;
			dataHolder.synced = true;
			
			m_achievementData.Add(dataHolder);
		}
		
		Debug.Log("SocialPlatform::OnAchievementDataLoaded()");
	}

	protected void OnLeaderboardScoreReported(bool success)
	{
		Debug.Log("SocialPlatform::OnLeaderboardScoreReported: " + success);
	}

	protected void LoadSocialPlatformData()
	{
		// For each achievement and leaderboard element, only the child whose tag maps to
		// m_activePlatform is kept; tags other than game_center, google_play and game_circle map
		// to Unknown. If several children match the last one wins, and if none match the holder
		// keeps a null platformId.
		TextAsset metaDataFile = Resources.Load("SocialPlatformData", typeof(TextAsset)) as TextAsset;
		
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(metaDataFile.text);
		
		XmlNodeList achievementNodes = xmlDocument.GetElementsByTagName("achievement");
		XmlNodeList leaderboardNodes = xmlDocument.GetElementsByTagName("leaderboard");
		
		m_socialAchievementDataDictionary.Clear();
		m_socialLeaderboardDataDictionary.Clear();
		
		foreach(XmlNode achievementNode in achievementNodes)
		{ 
			var newAchievement = new SocialDataHolder();
			
			foreach(XmlNode platform in achievementNode.ChildNodes)
			{						
				Platform platformType;
				
				switch(platform.Name)
				{
					case "game_center":
						platformType = Platform.GameCenter;
						break;
						
					case "google_play":
						platformType = Platform.GooglePlay;
						break;
						
					case "game_circle":
						platformType = Platform.GameCircle;
						break;

					default:
						platformType = Platform.Unknown;
						break;						
				}
				
				if(platformType != m_activePlatform)
					continue;
				
				newAchievement.platformId = platform.InnerText;
				newAchievement.platform = platformType;
			}

			// A repeated id attribute makes Add throw.
			m_socialAchievementDataDictionary.Add(achievementNode.Attributes["id"].Value, newAchievement);
		}
		
		foreach(XmlNode leaderboardNode in leaderboardNodes)
		{ 
			var newLeaderboard = new SocialDataHolder();
			
			foreach(XmlNode platform in leaderboardNode.ChildNodes)
			{						
				Platform platformType;
				
				switch(platform.Name)
				{
					case "game_center":
						platformType = Platform.GameCenter;
						break;
						
					case "google_play":
						platformType = Platform.GooglePlay;
						break;
						
					case "game_circle":
						platformType = Platform.GameCircle;
						break;

					default:
						platformType = Platform.Unknown;
						break;						
				}
				
				if(platformType != m_activePlatform)
					continue;
				
				newLeaderboard.platformId = platform.InnerText;
				newLeaderboard.platform = platformType;
			}

			m_socialLeaderboardDataDictionary.Add(leaderboardNode.Attributes["id"].Value, newLeaderboard);
		}
	}
	
	protected void SaveData()
	{
		// Copies the current file to the backup, rewrites the file, then copies again. If writing
		// fails the method returns after the first copy, so the backup still holds the previous
		// save that LoadSavedData can fall back to.
		try
		{
			File.Copy (DataLoader.DataPath + "/AchievementData.xml", DataLoader.DataPath + "/AchievementData_backup.xml", true);
		}
		catch 
		{
			Debug.Log ("Failed to create a backup copy of the achievements.");
		}

		try
		{
			using(StreamWriter outfile = new StreamWriter(DataLoader.DataPath + "/AchievementData.xml"))
			{
				string text = "<achievements>\n";
				
				foreach(var achievement in m_achievementData)
				{
					// Each entry becomes one element with id, progress and synced attributes, the
					// form LoadSavedData parses back with float.Parse and bool.Parse.
					text += "\t<achievement id = \"" + achievement.id + "\" progress = \"" + achievement.progress + "\" synced = \"" + achievement.synced + "\"></achievement>\n";
				}
				
				text += "</achievements>";

				// The whole XML text goes through Encryptor.Encrypt and is written as one line;
				// LoadSavedData reverses it with Encryptor.Decrypt.
				outfile.WriteLine(Encryptor.Encrypt(text));
				
				Debug.Log ("Achievement data saved successfully!");
			}
		}
		catch 
		{
			Debug.Log ("Achievement data saving failed!");
			return;
		} 

		try
		{
			File.Copy (DataLoader.DataPath + "/AchievementData.xml", DataLoader.DataPath + "/AchievementData_backup.xml", true);
		}
		catch 
		{
			Debug.Log ("Failed to create a backup copy of the achievements.");
		}
	}

	protected void LoadSavedData(bool backup = false)
	{
		// Starts from empty lists; a missing file leaves them empty without an error.
		m_achievementData.Clear();
		m_achievementPendingList.Clear();
		
		string fileName = backup ? "AchievementData_backup.xml" : "AchievementData.xml";

		Debug.Log("Loading achievement data: " + fileName + " (" + backup + ")");
		try
		{
			if(File.Exists(DataLoader.DataPath + "/" + fileName))
			{
				using(StreamReader sr = new StreamReader(DataLoader.DataPath + "/" + fileName))
				{
					XmlDocument xmldoc = new XmlDocument();
					string text = Encryptor.Decrypt(sr.ReadToEnd());
					
					xmldoc.LoadXml(text);
					
					XmlNodeList nodes = xmldoc.SelectSingleNode("/achievements").ChildNodes;
					
					foreach(XmlNode node in nodes)
					{
						AchievementDataHolder data = new AchievementDataHolder();
						
						data.id = node.Attributes["id"].InnerText;
						data.progress = float.Parse(node.Attributes["progress"].InnerText);
						data.synced = bool.Parse(node.Attributes["synced"].InnerText);
						
						m_achievementData.Add(data);

						Debug.Log("Loading achievement: " + data.id + ", " + data.progress + ",  " + data.synced);

						// Entries saved as unsynced go back into the pending list to be resent.
						if(!data.synced)
						{
							m_achievementPendingList.Add(data);
						}
					}

					// A backup that loaded cleanly is copied over the main file.
					if(backup)
					{
						File.Copy (DataLoader.DataPath + "/AchievementData_backup.xml", DataLoader.DataPath + "/AchievementData.xml", true);
					}
				}
			}
		}
		catch
		{
			// Any exception while reading the main file retries with the backup, which clears the
			// lists again; if the backup also fails, LoadAchievementData is called, whose base
			// version only logs.
			if(backup)
			{
				LoadAchievementData();
				Debug.Log("Backup corrupted, generating new data.");
			}
			else
			{
				LoadSavedData(true);
				Debug.Log("File corrupted, trying to load backup.");
			}
		}
	}
}
