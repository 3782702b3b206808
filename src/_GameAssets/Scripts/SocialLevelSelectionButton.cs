/*
 * One button on the social level grid. Start finds its open and closed child sprites, then Setup
 * reads the level at m_levelIndex from Globals.SocialLevels. A level unlocks once the saved social
 * heart total reaches its limit. An unlocked level shows its costume sprite when completed and one
 * heart icon per collected heart. LoadLevel copies the level's id, index and timestamp into
 * Globals before asking LoaderManager to load it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SocialLevelSelectionButton : MonoBehaviour {

	#region Variables

	public int m_levelIndex;
	[SerializeField] private UI2DSprite m_costumeSprite;
	[SerializeField] private UILabel m_levelLabel;
	[SerializeField] private UILabel m_heartsLimitLabel;
	[SerializeField] private List<GameObject> m_hearts = new List<GameObject>(); 

	private int m_levelId;
	private int m_timestamp;
	
	private GameObject m_openSprite;
	private GameObject m_closedSprite;
	
	#endregion

	private void Start() {
		m_closedSprite = transform.FindChild("ClosedSprite").gameObject;
		m_openSprite = transform.FindChild("OpenSprite").gameObject;
		this.Setup();
	}
	
	private void Setup() {
		LevelDataSocial lds = Globals.SocialLevels[m_levelIndex];
		m_levelId = lds.id;
		m_timestamp = lds.timestamp;
		m_levelLabel.text = lds.levelNumber.ToString();
		m_heartsLimitLabel.text = lds.m_heartsLimit.ToString();
		
		// Locked while the total is below the limit: a limit of 10 with 7 hearts stays locked, and
		// 10 hearts unlocks it.
		bool locked = DataLoader.Instance.GetInt("TotalHeartsSocial", 0) < lds.m_heartsLimit;
		
		this.LockLevel(locked);
		
		// If level is locked we don't have to do anything else
		if (locked) return;
		
		// Setup the decoration
		if (!DataLoader.Instance.GetBool("World_" + lds.worldId + "_Level_" + m_levelIndex + "_Completed", false)) {
			m_costumeSprite.gameObject.SetActive(false);
		} else {
			DecorativeObject.SpriteObject so = DecorativeObject.Instance.m_sprites.Find(delegate(DecorativeObject.SpriteObject obj) {
				return obj.name.Equals(lds.costume);
			});
			
			m_costumeSprite.sprite2D = so.sprite;
			m_costumeSprite.transform.localPosition = so.positionUI;
			
			m_costumeSprite.gameObject.SetActive(true);
		}
			
		// Setup the hearts collected
		int heartsCollected = DataLoader.Instance.GetInt("World_" + lds.worldId + "_Level_" + m_levelIndex + "_Hearts", 0);
		// The saved keys use the grid index, not the displayed level number. With 2 hearts
		// collected, icons 0 and 1 show and the rest hide.
		for (int i = 0; i < m_hearts.Count; i++) {
			m_hearts[i].SetActive(i < heartsCollected);
		}
	}

	private void LockLevel(bool lockLevel) {
		m_closedSprite.SetActive(lockLevel);
		m_openSprite.SetActive(!lockLevel);
	}

	#region Callbacks

	public void LoadLevel() {
		Globals.s_levelID = m_levelId;
		Globals.s_levelWorldIndex = m_levelIndex;
		Globals.s_levelTimestamp = m_timestamp;
		LoaderManager.Instance.LoadLevel();
	}

	#endregion
	
}
