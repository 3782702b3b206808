/*
 * Coroutine helpers that deliver level text to a NetworkDataLoaded callback as a success flag plus
 * the text. The level list and each level are read from encrypted TextAssets under Resources and
 * decrypted. A level with no local text is fetched over HTTP, and the social list always comes
 * from HTTP. Each method first waits for end of frame, so it must run through StartCoroutine, and
 * any callback may be null.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;

public class NetworkLoader : UnityEngine.Object
{
	
	public const bool ENABLE_NETWORK_LOADING = false;
	public const bool USE_ONLY_LOCAL_DATA = true;
	
	
	public delegate void NetworkDataLoaded(bool success, string response);
	
	public static IEnumerator FetchLevelList(NetworkDataLoaded callback)
	{
		yield return new WaitForEndOfFrame();

		string levelList = string.Empty;
		
		if (string.IsNullOrEmpty(levelList))
		{
			Debug.LogWarning("Loading LevelList from Resources");
    		
			// A missing asset yields an empty list, and the callback still reports success.
			TextAsset levelListTA = Resources.Load("LevelList", typeof(TextAsset)) as TextAsset;
    		if (levelListTA != null)
    			levelList = Encryptor.Decrypt(levelListTA.text);
    		else
    			levelList = string.Empty;
		}
		else
		{
			Debug.LogWarning("Loading LevelList from Documents");
		}
		
		
		
		if (callback != null)
			callback(true, levelList);
		
		yield break;
	}
	
	public static IEnumerator FetchSocialLevelList(NetworkDataLoaded callback)
	{
		yield return new WaitForEndOfFrame();
		
		WWW request = new WWW("http://appservice.example/fallinlove/fall_sociallevels.php");
		yield return request;
		
		// On a request error the callback gets false and null, and the coroutine ends.
		if (!string.IsNullOrEmpty(request.error))
		{
			if (callback != null)
				callback(false, null);
			yield break;
		}
		
		Debug.LogWarning("Loading SocialList from Network");
		string levelList = request.text;
		
		if (callback != null)
			callback(true, levelList);
	}

	public static IEnumerator FetchLevel(int levelId, int levelTimestamp, NetworkDataLoaded callback)
	{
		yield return new WaitForEndOfFrame();
		
		string levelData = string.Empty;
		
		if (string.IsNullOrEmpty(levelData))
		{
			Debug.LogWarning("Loading Level_" + levelId + " from Resources");
    		
			TextAsset levelTA = Resources.Load("Levels/Level_" + levelId, typeof(TextAsset)) as TextAsset;
    		if (levelTA != null)
    			levelData = Encryptor.Decrypt(levelTA.text);
    		else
    			levelData = string.Empty;
		}
		else
		{
			Debug.LogWarning("Loading Level_" + levelId + " from Documents");
		}
		
		// Only levels with no local text reach this branch.
		if (string.IsNullOrEmpty(levelData))
		{
			//check if there's a more recent level variation in network
			int localLevelTimestamp = -1;
			if (!string.IsNullOrEmpty(levelData))
			{
				XmlDocument xmlLevelData = new XmlDocument();
				xmlLevelData.LoadXml (levelData);
				localLevelTimestamp = int.Parse(xmlLevelData.SelectSingleNode("/level/modified").InnerText);
			}
			
			Debug.Log(localLevelTimestamp + ", " + levelTimestamp);

			if (localLevelTimestamp < levelTimestamp)
			{
				Debug.LogWarning("Loading Level_" + levelId + " from Network");
				WWW request = new WWW("http://appservice.example/fallinlove/fall_explvl.php?id=" + levelId);
				yield return request;
				
				if (string.IsNullOrEmpty(request.error))
				{
					levelData = request.text;
				}
				else
				{
					if (callback != null)
						callback(false, null);
					yield break;
				}

			}
		}
		
		// Also reached with empty text when no download was needed, still reporting success.
		if (callback != null)
			callback(true, levelData);
	}

	/// <summary>
	/// Posts the hearts count as a form field; nothing waits on or reads the response.
	/// </summary>
	public static void SubmitHeartsToServer(int hearts)
	{
		WWWForm postForm = new WWWForm();
		postForm.AddField("hearts", hearts);
		WWW request = new WWW("http://appservice.example/fallinlove/fall_addhearts.php", postForm);
	}
	
}
