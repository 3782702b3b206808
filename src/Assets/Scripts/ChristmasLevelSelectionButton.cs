/*
 * One Christmas level button: Setup decides from the current Christmas day whether the level is
 * open, then shows the costume earned on completion and the hearts collected, read from saved
 * data. LoadLevel hands the level to the loader through Globals.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChristmasLevelSelectionButton : MonoBehaviour 
{
	//PRIVATE
	public int m_levelIndex;
	private int m_levelWorldIndex;
	[SerializeField]
	private UI2DSprite m_costumeSprite;
	[SerializeField]
	private UILabel m_levelLabel;
	
	private GameObject m_openSprite;
	private GameObject m_closedSprite;

	private int m_timestamp;

	[SerializeField]
	private List<GameObject> m_hearts = new List<GameObject>();

	//INIT
	void Awake()
	{
		// LockLevel uses these children, so Awake must have run before Setup is called.
		m_closedSprite = transform.FindChild("ClosedSprite").gameObject;
		m_openSprite = transform.FindChild("OpenSprite").gameObject;
	}
	
	public void Setup(LevelData ld)
	{
		m_levelIndex = ld.id;
		m_levelWorldIndex = ld.levelNumber;
		m_timestamp = ld.timestamp;

		m_levelLabel.text = ld.levelNumber.ToString();

		int elapsedDays = TimeUtility.ChristmasDay;

		bool isLocked = true;
		
		// Unlock schedule by ChristmasDay: from 25 every level opens, 18 to 24 opens levels below
		// 10, 11 to 17 below 8, and earlier days below 5. Example: on day 12 level 7 is open and
		// level 8 locked.
		if(elapsedDays >= 25)
		{
			isLocked = false;
		}
		else if(elapsedDays < 25 && elapsedDays >= 18)
		{
			isLocked = ld.levelNumber >= 10;
		}
		else if(elapsedDays < 18 && elapsedDays >= 11)
		{
			isLocked = ld.levelNumber >= 8;
		}
		else
		{
			isLocked = ld.levelNumber >= 5;
		}

		LockLevel(isLocked);

		// Locked levels skip the costume and hearts, so those keep whatever state they had.
		if(isLocked) return;

		if(!DataLoader.Instance.GetBool("World_" + ld.worldId + "_Level_" + m_levelWorldIndex + "_Completed", false))
		{
			m_costumeSprite.gameObject.SetActive(false);
		}
		else
		{
			// The costume sprite is found by name in DecorativeObject's list and placed at its UI
			// position.
			DecorativeObject.SpriteObject so = DecorativeObject.Instance.m_sprites.Find(delegate(DecorativeObject.SpriteObject obj) { return obj.name.Equals(ld.costume); });
			m_costumeSprite.sprite2D = so.sprite;
			
			m_costumeSprite.transform.localPosition = so.positionUI;
			m_costumeSprite.gameObject.SetActive(true);
		}

		int heartsCollected = DataLoader.Instance.GetInt("World_" + ld.worldId + "_Level_" + m_levelWorldIndex + "_Hearts", 0);

		for(int i = 0; i < m_hearts.Count; ++i)
		{
			// Example: 2 hearts collected turns on the first two heart objects and hides the rest.
			m_hearts[i].SetActive(i < heartsCollected);
		}
	}

	void LockLevel(bool lockLevel)
	{
		m_closedSprite.SetActive(lockLevel);
		m_openSprite.SetActive(!lockLevel);
	}

	//PUBLIC
	public void LoadLevel()
	{
		Globals.s_levelID = m_levelIndex;
		Globals.s_levelWorldIndex = m_levelWorldIndex;
		Globals.s_levelTimestamp = m_timestamp;

		LoaderManager.Instance.LoadLevel();
	}
}
