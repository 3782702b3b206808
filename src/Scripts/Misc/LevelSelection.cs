/*
 * Drives the world and level selection screen. On start it fetches the main and social level
 * lists, parses their XML into the shared Globals level lists, and only then reveals the world
 * menu. World buttons report press and release here, and a release counts as a tap only if the
 * world grid has moved less than 5 units since the press. A tap opens the world's levels, shows a
 * purchase popup, or hands off to LoaderManager to load a special world or a level. Shared state
 * flows through Globals (current world, chosen level, level lists) and through keys stored in
 * DataLoader. The Escape key and the back button step back from popup to level list to world list
 * to the main menu.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

public class LevelSelection : MonoBehaviour 
{
	/// <summary>
	/// Size of the buffer used to read and write heart particles; particles beyond this count are
	/// not pushed by ApplyForceToParticles.
	/// </summary>
	const int MAX_PARTICLES = 50;
	/// <summary>
	/// Scales the horizontal force in ApplyForceToParticles: a force.x of 100 adds 0.03 to each
	/// particle's x velocity.
	/// </summary>
	const float PARTICLE_ACCELERATION = 0.0003f;

	/// <summary>
	/// World ids given to levels of the special worlds in the level list; ShowLevels treats 99 as
	/// the hardcore world.
	/// </summary>
	const int HARDCORE_WORLD_NO = 99;
	const int SURVIVAL_WORLD_NO = 100;
	const int SOCIAL_WORLD_NO = 101;
	const int CHRISTMAS_WORLD_NO = 102;
	const int TREASURE_WORLD_NO = 103;

	/// <summary>
	/// Set by the first instance's Awake; any later instance destroys itself.
	/// </summary>
	static LevelSelection _instance;
	
	[SerializeField]
	UIScrollView m_scrollView;
	
	[SerializeField]
	UIGrid m_worldGrid;
	
	[SerializeField]
	WorldMenu m_worldSelectionMenu;

	[SerializeField]
	LevelMenu m_levelSelectionMenu;
	
	[SerializeField]
	UI2DSprite m_backgroundSprite;

	[SerializeField]
	IAPPopupMenu m_hardcorePopupMenu;

	[SerializeField]
	IAPPopupMenu m_survivalPopupMenu;

	[SerializeField]
	AnimatedMenu m_socialPopupMenu;

	[SerializeField]
	ParticleSystem m_heartParticles;

	[SerializeField]
	UILabel m_totalTimeLabel;

	[SerializeField]
	UILabel m_totalOpenLevelsLabel;

	[SerializeField]
	UILabel m_totalHeartsLabel;

	[SerializeField]
	UILabel m_totalDeathsLabel;

	/// <summary>
	/// Grid position recorded by WorldButtonPressed; the release handlers compare against it to
	/// tell a drag from a tap.
	/// </summary>
	Vector3 m_startDragPosition;

	/// <summary>
	/// Restored by ShowWorlds after EnterWorldCompleted has tinted the background.
	/// </summary>
	[SerializeField]
	Color m_originalBGColor;

	int m_worldCount;

	ParticleSystem.Particle[] m_heartParticlesArray;

	/// <summary>
	/// Set by LevelListLoaded. Setup waits on it, and it keeps the world menu from being set up
	/// again on later list loads.
	/// </summary>
	bool m_levelsLoaded = false;
	/// <summary>
	/// Stays false until the social list arrives with open equal to 1, so the social button shows
	/// its popup until then.
	/// </summary>
	bool m_socialLevelsUnlocked = false;

	public static LevelSelection Instance
	{
		get {return _instance;}
	}

	public int WorldCount
	{
		get {return m_worldCount;}
	}

	void OnEnable()
	{
		HardwareKeyManager.onKeyPressed += OnHardwareKeyPressed;
	}

	void OnDisable()
	{
		HardwareKeyManager.onKeyPressed -= OnHardwareKeyPressed;
	}

	/// <summary>
	/// Escape closes the innermost open layer first: the hardcore popup, then the survival popup,
	/// then the level list. Only when none of these is open does it go to the main menu.
	/// </summary>
	void OnHardwareKeyPressed(KeyCode key)
	{
		if(key == KeyCode.Escape)
		{
			if(m_hardcorePopupMenu.gameObject.activeSelf)
			{
				m_hardcorePopupMenu.Hide();
				// The popups hid the world grid when shown, so it is turned back on here.
				HideIAPPopup();
			}
			else if(m_survivalPopupMenu.gameObject.activeSelf)
			{
				m_survivalPopupMenu.Hide();
				HideIAPPopup();
			}
			else if(m_levelSelectionMenu.gameObject.activeSelf)
			{
				ShowWorlds();
			}
			else
			{
				LoaderManager.Instance.LoadMainMenu();
			}
		}
	}

	void Awake()
	{
		// A second instance removes its own game object and returns before it touches labels or
		// globals.
		if(_instance != null)
		{ 
			Destroy(gameObject);
			return;
		}

		_instance = this;

		UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.LevelComplete, false);
		UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.LevelCompleteSurvival, false);

		m_heartParticlesArray = new ParticleSystem.Particle[MAX_PARTICLES];
		
		// Both flags are read here, before Start fetches the level list, so LevelListLoaded and
		// the level buttons see the stored purchase and development settings.
		Globals.s_openAllLevels = DataLoader.Instance.GetBool("IAP_UnlockAllLevels", false);
		Globals.s_loadDevelopmentLevels = DataLoader.Instance.GetBool("LoadDevelopmentLevels", false);

		TimeUtility.Run();

		m_totalOpenLevelsLabel.text = DataLoader.Instance.GetTotalOpenLevels().ToString();
		m_totalHeartsLabel.text = DataLoader.Instance.GetCollectedHeartsTotal().ToString();
		m_totalDeathsLabel.text = DataLoader.Instance.GetTotalDeaths().ToString();
	}

	void Start()
	{	
		AudioManager.Instance.PlayMenuMusic();
		// The two fetches run side by side. Setup polls until LevelListLoaded has run, while the
		// social list can arrive before or after that.
		StartCoroutine(NetworkLoader.FetchLevelList(LevelListLoaded));
		StartCoroutine(NetworkLoader.FetchSocialLevelList(SocialLevelsLoaded));
		StartCoroutine(Setup());
	}

	void Update()
	{
		// Refreshed every frame from the play time that TimeUtility.Run started in Awake.
		m_totalTimeLabel.text = TimeUtility.PlayTimeString;
	}

	IEnumerator Setup()
	{
		// Both menus stay hidden until the level list has been parsed, so no world button can be
		// used while the level lists are still empty.
		m_worldSelectionMenu.gameObject.SetActive(false);
		m_levelSelectionMenu.gameObject.SetActive(false);
		
		while(!m_levelsLoaded)
			yield return null;

		m_worldSelectionMenu.gameObject.SetActive(true);
		m_levelSelectionMenu.gameObject.SetActive(false);

		// Buttons are laid out only once the level lists are filled.
		m_levelSelectionMenu.LayoutLevelSelectionButtons();

		// When Globals.s_openFromLevelSelection is set, the levels of Globals.CurrentWorld open
		// straight away instead of the world overview.
		if(Globals.s_openFromLevelSelection)
		{
            ShowLevels(Globals.CurrentWorld);
		}
	}

	/// <summary>
	/// Starts the exit of the current world and shows the world menu at once. The level menu stays
	/// active until ExitWorldCompleted deactivates it.
	/// </summary>
	public void ShowWorlds()
	{
		m_worldSelectionMenu.ExitWorld(Globals.CurrentWorld);
		m_levelSelectionMenu.HideLevels();
		m_worldSelectionMenu.gameObject.SetActive(true);
		m_backgroundSprite.color = m_originalBGColor;
	}
	
	/// <summary>
	/// Hardcore levels come from their own list, which is sorted in place. Every other world gets a
	/// new list filtered from Globals.Levels. Both are ordered by levelNumber before being handed
	/// to the level menu.
	/// </summary>
	void ShowLevels(int worldNumber)
	{
		Globals.CurrentWorld = worldNumber;
		m_worldSelectionMenu.EnterWorld(worldNumber);

		List<LevelData> levels = null;

		if(worldNumber == HARDCORE_WORLD_NO)
		{
			levels = Globals.HardcoreLevels;
		}
		else
		{
			levels = Globals.Levels.FindAll(ld => ld.worldId == worldNumber);
		}

		levels.Sort((left, right) => left.levelNumber.CompareTo(right.levelNumber));
		
		m_levelSelectionMenu.gameObject.SetActive(true);
		m_levelSelectionMenu.Setup(levels);
		m_levelSelectionMenu.ShowLevels();
	}

	/// <summary>
	/// Reads up to MAX_PARTICLES live particles and adds only the x part of the force, scaled by
	/// PARTICLE_ACCELERATION, to each one. It then writes the same count back; the y and z parts of
	/// the force are ignored.
	/// </summary>
	public void ApplyForceToParticles(Vector3 force)
	{
		int particlesAlive = m_heartParticles.GetParticles(m_heartParticlesArray);

		for(int i = 0; i < particlesAlive; i++)
		{
			m_heartParticlesArray[i].velocity += Vector3.right * force.x * PARTICLE_ACCELERATION;
		}

		m_heartParticles.SetParticles(m_heartParticlesArray, particlesAlive);
	}
	
	public void WorldButtonReleased(WorldSelectionButton wsb)
	{
		// A tap means the grid moved less than 5 units since WorldButtonPressed: a move from x 0
		// to x 3 is a tap, a move to x 6 is a drag.
		bool hasBeenDragged = (m_worldGrid.transform.localPosition - m_startDragPosition).magnitude >= 5f;

		if(!hasBeenDragged)
		{
			ShowLevels(wsb.WorldNumber);
		}
	}

	/// <summary>
	/// A tap on the unpurchased hardcore world opens the purchase popup. Every other case,
	/// including a drag, goes to WorldButtonReleased, which checks the drag again and opens levels
	/// only on a tap.
	/// </summary>
	public void HardcoreWorldButtonReleased(WorldSelectionButton wsb)
	{
		bool hasBeenDragged = (m_worldGrid.transform.localPosition - m_startDragPosition).magnitude >= 5f;
		bool locked = (DataLoader.Instance.GetBool("IAP_HardcoreWorld", false) == false);

		if(!hasBeenDragged && locked)
		{
			Instance.ShowHardcoreIAPPopup();
		}
		else
		{
			WorldButtonReleased(wsb);
		}
	}

	public void ChristmasWorldButtonReleased(WorldSelectionButton wsb)
	{
		bool hasBeenDragged = (m_worldGrid.transform.localPosition - m_startDragPosition).magnitude >= 5f;

        // CurrentWorld is set even on a drag; only the scene load waits for a tap.
        Globals.CurrentWorld = wsb.WorldNumber;

        if(!hasBeenDragged)
        {
            LoaderManager.Instance.LoadChristmasWorld();
        }
	}

	public void LoveCardsWorldButtonReleased(WorldSelectionButton wsb)
	{
		bool hasBeenDragged = (m_worldGrid.transform.localPosition - m_startDragPosition).magnitude >= 5f;

        Globals.CurrentWorld = wsb.WorldNumber;

        if(!hasBeenDragged)
        {
            LoaderManager.Instance.LoadLoveCardsWorld();
        }
	}

	public void TreasureWorldButtonReleased(WorldSelectionButton wsb)
	{
		bool hasBeenDragged = (m_worldGrid.transform.localPosition - m_startDragPosition).magnitude >= 5f;

        Globals.CurrentWorld = wsb.WorldNumber;

        if(!hasBeenDragged)
        {
            LoaderManager.Instance.LoadTreasureWorld();
        }
	}

	public void WorldButtonPressed(WorldSelectionButton wsb)
	{
		m_startDragPosition = m_worldGrid.transform.localPosition;
	}

    /// <summary>
    /// Tints the background with the entered world's color and hides the world menu behind the
    /// level list.
    /// </summary>
    public void EnterWorldCompleted(int worldNumber)
    {
        Debug.Log("EnterWorldCompleted: " + worldNumber);
        m_backgroundSprite.color = m_worldSelectionMenu.CurrentWorldColor(worldNumber);

        m_worldSelectionMenu.gameObject.SetActive(false);
    }

    public void ExitWorldCompleted()
    {
        m_levelSelectionMenu.gameObject.SetActive(false);
    }

	public void BackButtonPressed()
	{
		// if levels are active show world selection first

		if(m_levelSelectionMenu.gameObject.activeSelf)
		{
			ShowWorlds();
		}
		else
		{
            // Records the focused world in Globals.CurrentWorld before leaving for the main menu.
            Globals.CurrentWorld = m_worldSelectionMenu.CurrentWorldFocus;
            LoaderManager.Instance.LoadMainMenu();
		}
	}

	/// <summary>
	/// Does nothing when the survival list is empty or on a drag. The first tap ever only shows the
	/// purchase popup and stores SurvivalPopupShown; later taps start a random survival level.
	/// </summary>
	public void SurvivalWorldButtonReleased(WorldSelectionButton wsb)
	{
		bool hasBeenDragged = (m_worldGrid.transform.localPosition - m_startDragPosition).magnitude >= 5f;

        if(Globals.SurvivalLevels.Count == 0 || hasBeenDragged)
            return;

        bool shown = DataLoader.Instance.GetBool("SurvivalPopupShown", false);

        if(!shown)
        {
			ShowSurvivalIAPPopup();
			DataLoader.Instance.SetBool("SurvivalPopupShown", true);
        }
        else
        {
            // Random.Range with int bounds excludes the maximum, so with 4 levels the index is 0
            // to 3.
            LevelData ld = Globals.SurvivalLevels[UnityEngine.Random.Range(0, Globals.SurvivalLevels.Count)];
            
            // The chosen level's id, world and timestamp are passed on through Globals, the same
            // fields that LevelSelectionButton.LoadLevel fills.
            Globals.s_levelID = ld.id;
            Globals.s_levelWorldIndex = ld.worldId;
            Globals.s_levelTimestamp = ld.timestamp;

            Globals.CurrentWorld = wsb.WorldNumber;

            LoaderManager.Instance.LoadSurvivalLevel();
        }
	}

	/// <summary>
	/// The popup shows on the first tap and on every tap while the social levels are not unlocked.
	/// The stored flag is set either way, so loading the social world needs both the flag and the
	/// unlock.
	/// </summary>
	public void SocialWorldButtonReleased(WorldSelectionButton wsb)
	{
		bool hasBeenDragged = (m_worldGrid.transform.localPosition - m_startDragPosition).magnitude >= 5f;

        if(hasBeenDragged)
            return;

		bool popupShown = DataLoader.Instance.GetBool("SocialPopupShown", false);

		if(!popupShown || !m_socialLevelsUnlocked)
		{
			m_socialPopupMenu.Show();
			DataLoader.Instance.SetBool("SocialPopupShown", true);
		}
		else
		{
            Globals.CurrentWorld = wsb.WorldNumber;
			LoaderManager.Instance.LoadSocialWorld();
		}			
	}

	/// <summary>
	/// The world grid is hidden while a popup is open, so its buttons can't be used; HideIAPPopup
	/// turns it back on.
	/// </summary>
	public void ShowHardcoreIAPPopup()
	{
		m_hardcorePopupMenu.Show();
		m_worldGrid.gameObject.SetActive(false);
	}

	public void ShowSurvivalIAPPopup()
	{
		m_survivalPopupMenu.Show();
		m_worldGrid.gameObject.SetActive(false);
	}

	public void HideIAPPopup()
	{
		m_worldGrid.gameObject.SetActive(true);
	}

	/// <summary>
	/// Rebuilds the main, hardcore, survival, Christmas and treasure level lists from the level
	/// list XML.
	/// </summary>
	void LevelListLoaded(bool success, string levelList)
	{
		XmlDocument xmlDoc = new XmlDocument();
		// With no resolver, LoadXml does not fetch external DTDs or entities.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(levelList);

		XmlNodeList worlds = xmlDoc.GetElementsByTagName("world");
		XmlNodeList specialWorlds = xmlDoc.GetElementsByTagName("specialworld");

		// The root levelselection element must carry a numeric worlds attribute; otherwise this
		// line throws.
		m_worldCount = int.Parse(xmlDoc.SelectSingleNode("/levelselection").Attributes["worlds"].InnerText);

		// Clearing first lets a repeated call replace the lists rather than append to them.
		Globals.Levels.Clear();
		Globals.HardcoreLevels.Clear();
		Globals.SurvivalLevels.Clear();
		Globals.ChristmasLevels.Clear();
		Globals.TreasureLevels.Clear();

		foreach(XmlNode node in worlds)
		{
			int worldNumber = int.Parse(node.Attributes["number"].InnerText);

			// Level numbers count only the levels that are kept. For example, with publish states
			// non-development, development, non-development and development loading off, the two
			// kept levels become 1 and 2.
			int levelNumber = 1;
			
			foreach(XmlNode levelNode in node.ChildNodes)
			{
				LevelData.PublishState state = (LevelData.PublishState)int.Parse(levelNode.SelectSingleNode("publish").InnerText);
				
				if(state == LevelData.PublishState.Development && !Globals.s_loadDevelopmentLevels)
					continue;

				LevelData levelData = new LevelData();
				
				levelData.id = int.Parse(levelNode.SelectSingleNode("id").InnerText);
				levelData.worldId = worldNumber;
				levelData.levelNumber = levelNumber;
				levelData.costume = levelNode.SelectSingleNode("costume").InnerText;
				levelData.timestamp = int.Parse(levelNode.SelectSingleNode("modified").InnerText);
				levelData.state = state;

				Globals.Levels.Add(levelData);

				levelNumber++;
			}
		}

		// hardcore, survival & christmas
		
		foreach(XmlNode node in specialWorlds)
		{
			// Special worlds are identified by a letter in their number attribute; names other
			// than H, S, C and T are skipped.
			string name = node.Attributes["number"].InnerText;
			int worldNumber = -1;

			// switch needs a string in this case and I don't want to type .ToString() all the time xD
			switch(name)
			{
				// Each branch repeats the world loop for one special world, numbering its kept
				// levels from 1 into its own list.
				case "H":	worldNumber = HARDCORE_WORLD_NO; 
							int hCount = 1;

							foreach(XmlNode levelNode in node.ChildNodes)
							{
								LevelData.PublishState state = (LevelData.PublishState)int.Parse(levelNode.SelectSingleNode("publish").InnerText);
								if(state == LevelData.PublishState.Development && !Globals.s_loadDevelopmentLevels)
									continue;

								LevelData levelData = new LevelData();
								
								levelData.id = int.Parse(levelNode.SelectSingleNode("id").InnerText);
								levelData.worldId = worldNumber;
								levelData.levelNumber = hCount;
								levelData.costume = levelNode.SelectSingleNode("costume").InnerText;
								levelData.timestamp = int.Parse(levelNode.SelectSingleNode("modified").InnerText);
								levelData.state = state;
								
								Globals.HardcoreLevels.Add(levelData);
								
								hCount++;
							}
							break;

				case "S":	worldNumber = SURVIVAL_WORLD_NO; 
							int sCount = 1;
							
							foreach(XmlNode levelNode in node.ChildNodes)
							{
								LevelData.PublishState state = (LevelData.PublishState)int.Parse(levelNode.SelectSingleNode("publish").InnerText);
								if(state == LevelData.PublishState.Development && !Globals.s_loadDevelopmentLevels)
									continue;

								LevelData levelData = new LevelData();
								
								levelData.id = int.Parse(levelNode.SelectSingleNode("id").InnerText);
								levelData.worldId = worldNumber;
								levelData.levelNumber = sCount;
								levelData.costume = levelNode.SelectSingleNode("costume").InnerText;
								levelData.timestamp = int.Parse(levelNode.SelectSingleNode("modified").InnerText);
								levelData.state = state;
								
								Globals.SurvivalLevels.Add(levelData);
								
								sCount++;
							}
							break;

				case "C":	worldNumber = CHRISTMAS_WORLD_NO;
							int cCount = 1;

							foreach(XmlNode levelNode in node.ChildNodes)
							{
								LevelData.PublishState state = (LevelData.PublishState)int.Parse(levelNode.SelectSingleNode("publish").InnerText);
								if(state == LevelData.PublishState.Development && !Globals.s_loadDevelopmentLevels)
									continue;
								
								LevelData levelData = new LevelData();
								
								levelData.id = int.Parse(levelNode.SelectSingleNode("id").InnerText);
								levelData.worldId = worldNumber;
								levelData.levelNumber = cCount;
								levelData.costume = levelNode.SelectSingleNode("costume").InnerText;
								levelData.timestamp = int.Parse(levelNode.SelectSingleNode("modified").InnerText);
								levelData.state = state;
								
								Globals.ChristmasLevels.Add(levelData);
								
								cCount++;
							}
							break;

				case "T":	worldNumber = TREASURE_WORLD_NO;
							int tCount = 1;

							foreach(XmlNode levelNode in node.ChildNodes)
							{
								LevelData.PublishState state = (LevelData.PublishState)int.Parse(levelNode.SelectSingleNode("publish").InnerText);
								if(state == LevelData.PublishState.Development && !Globals.s_loadDevelopmentLevels)
									continue;
								
								LevelData levelData = new LevelData();
								
								levelData.id = int.Parse(levelNode.SelectSingleNode("id").InnerText);
								levelData.worldId = worldNumber;
								levelData.levelNumber = tCount;
								levelData.costume = levelNode.SelectSingleNode("costume").InnerText;
								levelData.timestamp = int.Parse(levelNode.SelectSingleNode("modified").InnerText);
								levelData.state = state;
								
								Globals.TreasureLevels.Add(levelData);
								
								tCount++;
							}
							break;
			}
		}

		// store last modified to see if data can be loaded locally
		int lastModified = int.Parse(xmlDoc.SelectSingleNode("/levelselection").Attributes["lastmodified"].InnerText);
		DataLoader.Instance.SetInt("LevelListTimestamp", lastModified);
		
		// Only the first load sets up the world menu, focused on the current world.
		if(!m_levelsLoaded)
		{
			m_worldSelectionMenu.Setup(Globals.CurrentWorld);
		}

		// Setting this releases the wait in Setup.
		m_levelsLoaded = true;
	}
	
	// custom level data
	void SocialLevelsLoaded(bool success, string levelList)
	{
		// On failure the previous social list and flags stay as they were.
		if(!success)
			return;
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(levelList);

		// download ads flag
		if(xmlDoc.SelectSingleNode("/levelselection").Attributes["adsenabled"] != null && xmlDoc.SelectSingleNode("/levelselection").Attributes["adsenabled"].InnerText.Equals("false"))
		{
			DataLoader.Instance.SetBool("AdsEnabled", false);
			Globals.ADS_ENABLED = false;
		}

		int totalHearts = int.Parse(xmlDoc.SelectSingleNode("/levelselection").Attributes["totalhearts"].InnerText);
		DataLoader.Instance.SetInt("TotalHeartsSocial", totalHearts);

		int socialLevelsState = int.Parse(xmlDoc.SelectSingleNode("/levelselection").Attributes["open"].InnerText);
		// The social world counts as unlocked only when open is 1.
		m_socialLevelsUnlocked = (socialLevelsState == 1);
		
		XmlNodeList levels = xmlDoc.GetElementsByTagName("level");
		
		Globals.SocialLevels.Clear();
		
		// Every level element is added whatever its publish state. Its level number is read from
		// lvlnr rather than counted, and its hearts limit is read as well.
		foreach(XmlNode levelNode in levels)
		{
			LevelData.PublishState state = (LevelData.PublishState)int.Parse(levelNode.SelectSingleNode("publish").InnerText);
			
			LevelDataSocial levelData = new LevelDataSocial();
			
			levelData.id = int.Parse(levelNode.SelectSingleNode("id").InnerText);
			levelData.worldId = SOCIAL_WORLD_NO;
			levelData.levelNumber = int.Parse(levelNode.SelectSingleNode("lvlnr").InnerText);
			levelData.costume = levelNode.SelectSingleNode("costume").InnerText;
			levelData.timestamp = int.Parse(levelNode.SelectSingleNode("modified").InnerText);
			levelData.m_heartsLimit = int.Parse(levelNode.SelectSingleNode("heartslimit").InnerText);			
			levelData.state = state;
			
			Globals.SocialLevels.Add(levelData);
		}
	}
}
