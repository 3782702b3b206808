/*
 * A persistent singleton that loads each scene by name. After every load it raises the static
 * onLevelLoaded event with the loaded scene's name, so subscribers need no reference to the
 * instance.
 */
using UnityEngine;

public class LoaderManager : MonoBehaviour 
{
	public delegate void LevelLoaded(string levelName);
	public static event LevelLoaded onLevelLoaded;
	
	#region Singleton
	
	static LoaderManager _instance = null;
	public static LoaderManager Instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject lmGO = new GameObject("LoaderManager");
				_instance = lmGO.AddComponent<LoaderManager>();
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
	}
	
	#endregion
	
	/// <summary>
	/// Unity sends OnLevelWasLoaded after a scene load; the null check covers the case where nobody
	/// is subscribed.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		if(onLevelLoaded != null)
			onLevelLoaded(Application.loadedLevelName);
	}
	
	public void LoadMainMenu()
	{
		Application.LoadLevel("MainMenu");
	}
	
	public void LoadMainMenuFromSplashScreen()
	{
		Application.LoadLevel("MainMenu");
	}
	
	public void LoadCutscene()
	{
		Application.LoadLevel("Cutscene");
	}
	
	public void LoadLevelSelection(bool openLevels = false)
	{
		// The flag is stored in Globals before the load so the LevelSelection scene can read it
		// once it is built.
		Globals.s_openFromLevelSelection = openLevels;
		Application.LoadLevel("LevelSelection");
	}
	
	public void LoadSocialWorld()
	{
		Application.LoadLevel("SocialWorld");
	}
	
	public void LoadChristmasWorld()
	{
		Application.LoadLevel("ChristmasWorld");
	}
	
	public void LoadTreasureWorld()
	{
		Application.LoadLevel("TreasureWorld");
	}
	
	public void LoadLoveCardsWorld()
	{
		Application.LoadLevel("LoveCards");
	}
	
	public void LoadLevel()
	{
		Application.LoadLevel("Level");
	}
	
	public void LoadSurvivalLevel()
	{
		// Loads the same level builder as LoadLevel, but with the survival flag set.
		Application.LoadLevel("SurvivalLevel");
	}
}
