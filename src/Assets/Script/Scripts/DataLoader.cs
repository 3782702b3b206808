/*
 * Keeps every setting and progress value as strings in one dictionary, read from an encrypted
 * GameData.dat at Awake and written back on quit. A backup copy is kept, and it is loaded when the
 * main file fails. The typed getters parse the stored strings, and the totals are built from keys
 * such as "World_1_Level_3_Hearts".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

public class DataLoader : MonoBehaviour 
{
	#region Singleton
	
	static DataLoader _instance = null;
	public static DataLoader Instance
	{
		get
		{
			// AddComponent runs Awake straight away, which sets _instance and loads the data
			// before this assignment.
			if(_instance == null)
			{
				GameObject dlGO = new GameObject("DataLoader");
				_instance = dlGO.AddComponent<DataLoader>();
			}
			
			return _instance;
		}
	}
	
	void Awake()
	{
		if(_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(gameObject);
		
		LoadData(false);
	}
	
	#endregion
	
	Dictionary<string, string> m_data = new Dictionary<string, string>();
	
	public static string DataPath
	{
		get { return Application.persistentDataPath; }
	}
	
	void OnApplicationQuit()
	{
		SaveData();
	}
	
	public string GetString(string key, string defaultValue)
	{
		string value;
		return m_data.TryGetValue(key, out value) ? value : defaultValue;
	}
	
	public int GetInt(string key, int defaultValue)
	{
		// A stored value that is not a whole number makes int.Parse throw.
		return int.Parse(GetString(key, defaultValue.ToString()));
	}
	
	public float GetFloat(string key, float defaultValue)
	{
		// Both the default and SetFloat use the invariant culture, so "0.5" reads back as 0.5
		// whatever the device locale.
		return float.Parse(GetString(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
	}
	
	public bool GetBool(string key, bool defaultValue = false)
	{
		// bool.Parse accepts the "True" and "False" that bool.ToString writes.
		return bool.Parse(GetString(key, defaultValue.ToString()));
	}
	
	public void SetString(string key, string value)
	{
		m_data[key] = value;
	}
	
	public void SetInt(string key, int value)
	{
		m_data[key] = value.ToString();
	}
	
	public void SetFloat(string key, float value)
	{
		m_data[key] = value.ToString(CultureInfo.InvariantCulture);
	}
	
	public void SetBool(string key, bool value)
	{
		m_data[key] = value.ToString();
	}
	
	/// <summary>
	/// The hardcore, Christmas and treasure worlds have their own lists; any other ID is filtered
	/// from Globals.Levels by worldId.
	/// </summary>
	List<LevelData> GetWorldLevels(int worldId)
	{
		switch(worldId)
		{
			case Globals.HARDCORE_WORLD_ID:		return Globals.HardcoreLevels;
			case Globals.CHRISTMAS_WORLD_ID:	return Globals.ChristmasLevels;
			case Globals.TREASURE_WORLD_ID:		return Globals.TreasureLevels;
			default:							return Globals.Levels.FindAll(ld => ld.worldId == worldId);
		}
	}
	
	public int GetCollectedHeartsForWorld(int worldId)
	{
		int hearts = 0;
		foreach(LevelData ld in GetWorldLevels(worldId))
		{
			// World 1 level 3 reads "World_1_Level_3_Hearts"; a level with no saved key counts as
			// 0.
			hearts += GetInt("World_" + worldId + "_Level_" + ld.levelNumber + "_Hearts", 0);
		}
		return hearts;
	}
	
	public int GetCollectedHeartsTotal()
	{
		int hearts = 0;
		// Sums only the levels listed in Globals.Levels.
		foreach(LevelData ld in Globals.Levels)
		{
			hearts += GetInt("World_" + ld.worldId + "_Level_" + ld.levelNumber + "_Hearts", 0);
		}
		return hearts;
	}
	
	public int GetTotalOpenLevels()
	{
		int open = 0;
		foreach(LevelData ld in Globals.Levels)
		{
			// A level is open when its number is no higher than its world's last opened level, or
			// when the open-all flag is set. The default of 1 keeps level 1 open. For example,
			// LastLevelOpenedWorld_2 = 4 counts levels 1 to 4 of world 2.
			if(ld.levelNumber <= GetInt("LastLevelOpenedWorld_" + ld.worldId, 1) || Globals.s_openAllLevels)
				open++;
		}
		return open;
	}
	
	public int GetTotalDeaths()
	{
		return GetInt("FallDeaths", 0);
	}
	
	public bool CheckForWorldCompleted(int worldId)
	{
		List<LevelData> levels = GetWorldLevels(worldId);
		
		// A world with no levels is never counted as completed.
		return levels.Count > 0 && levels.TrueForAll(ld => GetBool("World_" + worldId + "_Level_" + ld.levelNumber + "_Completed", false));
	}
	
	public void ClearData()
	{
		m_data.Clear();
		// Saving writes TotalPlayTime again, so the cleared file still holds that one key.
		SaveData();
	}
	
	public void SaveData()
	{
		SetInt("TotalPlayTime", (int)TimeUtility.PlayTime.TotalSeconds);
		
		string fileName = DataPath + "/GameData.dat";
		string backupName = DataPath + "/GameData_backup.dat";
		
		try
		{
			// The previous file is copied to the backup before the write, so a failed write still
			// leaves the last good data there. After a successful write, the backup is refreshed
			// with the new file.
			if(File.Exists(fileName))
				File.Copy(fileName, backupName, true);
			
			string text = string.Empty;
			foreach(KeyValuePair<string, string> pair in m_data)
			{
				// Each pair becomes a line of key=value. Since loading splits at the first '=',
				// keys must not contain '=' but values may.
				text += pair.Key + "=" + pair.Value + "\n";
			}
			
			File.WriteAllText(fileName, Encryptor.Encrypt(text));
			File.Copy(fileName, backupName, true);
			
			Debug.Log("Game data saved successfully!");
		}
		catch
		{
			// Errors are only logged; nothing is thrown to the caller.
			Debug.Log("Game data saving failed!");
		}
	}
	
	void LoadData(bool backup)
	{
		m_data.Clear();
		
		string fileName = DataPath + (backup ? "/GameData_backup.dat" : "/GameData.dat");
		
		Debug.Log("Loading game data: " + fileName);
		try
		{
			if(File.Exists(fileName))
			{
				foreach(string line in Encryptor.Decrypt(File.ReadAllText(fileName)).Split('\n'))
				{
					int separator = line.IndexOf('=');
					// Lines with no '=' or with an empty key are skipped, including the empty line
					// after the final newline.
					if(separator > 0)
						m_data[line.Substring(0, separator)] = line.Substring(separator + 1);
				}
				
				// A backup that loads is copied over the main file, so the next load reads it
				// directly.
				if(backup)
					File.Copy(fileName, DataPath + "/GameData.dat", true);
			}
		}
		catch
		{
			// Partial data is dropped. A failed main file retries once with the backup; a failed
			// backup does not recurse and leaves the store empty.
			m_data.Clear();
			
			if(backup)
			{
				Debug.Log("Backup corrupted, starting with new data.");
			}
			else
			{
				Debug.Log("File corrupted, trying to load backup.");
				LoadData(true);
			}
		}
	}
}
