/*
 * Drives one level button. Setup takes a LevelData, shows its level number, and uses progress
 * stored in DataLoader to decide whether the button is locked, whether its costume shows, and how
 * many heart icons light up. LoadLevel copies the level's id, in-world number and timestamp into
 * Globals and asks LoaderManager to load it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LevelSelectionButton : MonoBehaviour 
{
	// index in plist
	public int m_levelIndex;

	// index in world, not in plist
	int m_levelWorldIndex;

	[SerializeField]
	UI2DSprite m_costumeSprite;
	
	[SerializeField]
	UILabel m_levelLabel;

	// sprites are overwriting the UITexture sprite (costume), necessary to set parented gameobjects active/inactive
	GameObject m_openSprite;
	GameObject m_closedSprite;

	int m_timestamp;

	[SerializeField]
	List<GameObject> m_hearts = new List<GameObject>();
	
	void Awake()
	{
		// Both children must exist under these names, or reading .gameObject fails.
		m_closedSprite = transform.FindChild("ClosedSprite").gameObject;
		m_openSprite = transform.FindChild("OpenSprite").gameObject;
	}

	public void Setup(LevelData ld)
	{
		m_levelIndex = ld.id;
		m_levelWorldIndex = ld.levelNumber;
		m_timestamp = ld.timestamp;

		m_levelLabel.text = ld.levelNumber.ToString();

		// Locked when the level number exceeds the last opened level stored for its world (1 if
		// none), unless all levels are unlocked. With LastLevelOpenedWorld_3 at 4, level 5 is
		// locked and level 4 is open.
		bool locked = ((m_levelWorldIndex > DataLoader.Instance.GetInt("LastLevelOpenedWorld_" + ld.worldId, 1)) && !Globals.s_openAllLevels);
				
		// store in world and lvl number is not locked
		LockLevel(locked);
		// Locked buttons skip the costume and heart updates below.
		if(locked)
			return;

		bool completed = DataLoader.Instance.GetBool("World_" + ld.worldId + "_Level_" + m_levelWorldIndex + "_Completed", false);

		if(!completed)
		{
			m_costumeSprite.gameObject.SetActive(false);
		}
		else
		{
            // The costume is looked up by the level's costume name among DecorativeObject's
            // sprites.
            DecorativeObject.SpriteObject so = DecorativeObject.Instance.m_sprites.Find(s => s.name.Equals(ld.costume));

            m_costumeSprite.sprite2D = so.sprite;

            // position costume
            m_costumeSprite.transform.localPosition = so.positionUI;
            
            m_costumeSprite.gameObject.SetActive(true);
		}

		// Lights the first n icons for n stored hearts: 2 hearts with 3 icons turns on the first
		// two.
		int hearts = DataLoader.Instance.GetInt("World_" + ld.worldId + "_Level_" + m_levelWorldIndex + "_Hearts", 0);

		for(int i = 0; i < m_hearts.Count; i++)
		{
			m_hearts[i].SetActive((i < hearts));
		}
	}

	void LockLevel(bool lockLevel)
	{
		m_closedSprite.SetActive(lockLevel);
		m_openSprite.SetActive(!lockLevel);
	}

	public void LoadLevel()
	{
		Globals.s_levelID = m_levelIndex;
		Globals.s_levelWorldIndex = m_levelWorldIndex;
		Globals.s_levelTimestamp = m_timestamp;

		LoaderManager.Instance.LoadLevel();
	}
}
