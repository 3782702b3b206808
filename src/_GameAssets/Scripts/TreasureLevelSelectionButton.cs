/*
 * One button on the treasure level grid. Awake finds the open and closed child sprites before any
 * Setup call, and Start passes the entry of Globals.TreasureLevels at m_levelIndex. A level
 * unlocks once the special heart matching its number has been collected. An unlocked level shows
 * its costume when completed and one icon per collected heart. LoadLevel hands the stored id,
 * number and timestamp to Globals.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureLevelSelectionButton : MonoBehaviour {

	#region Variables
	
	public int m_levelIndex;
	private int m_levelWorldIndex;

	[SerializeField] private UI2DSprite m_costumeSprite;
	[SerializeField] private UI2DSprite m_decoration;

	private GameObject m_openSprite;
	private GameObject m_closedSprite;

	[SerializeField] private List<GameObject> m_hearts = new List<GameObject>();
	[SerializeField] private List<Sprite> m_sprites = new List<Sprite>();

	private int m_timestamp;

	#endregion
	
	private void Awake() {
		m_closedSprite = transform.FindChild("ClosedSprite").gameObject;
		m_openSprite = transform.FindChild("OpenSprite").gameObject;
	}
	
	private void Start() {
		this.Setup(Globals.TreasureLevels[m_levelIndex]);
	}

	public void Setup(LevelData ld) {
		// m_levelIndex is overwritten with the level id, which LoadLevel then passes as s_levelID.
		m_levelIndex = ld.id;
		m_levelWorldIndex = ld.levelNumber;
		m_timestamp = ld.timestamp;
		
		// Level numbers start at 1, so level 1 uses sprite 0 and the special heart type with value
		// 0.
		m_decoration.sprite2D = m_sprites[m_levelWorldIndex - 1];

		bool locked = !DataLoader.Instance.GetBool("SpecialHeartCollected_" + (SpecialHeartObject.Type)(m_levelWorldIndex - 1), false);
		this.LockLevel(locked);
		
		// If level is locked we don't have to do anything else
		if (locked) return;
		
		// Setup the decoration
		if (!DataLoader.Instance.GetBool("World_" + ld.worldId + "_Level_" + m_levelWorldIndex + "_Completed", false)) {
			m_costumeSprite.gameObject.SetActive(false);
		} else {
			DecorativeObject.SpriteObject so = DecorativeObject.Instance.m_sprites.Find(delegate(DecorativeObject.SpriteObject obj) {
				return obj.name.Equals(ld.costume);
			});
			
			m_costumeSprite.sprite2D = so.sprite;
			m_costumeSprite.transform.localPosition = so.positionUI;
			
			m_costumeSprite.gameObject.SetActive(true);
		}
		
		// Setup the hearts collected
		int heartsCollected = DataLoader.Instance.GetInt("World_" + ld.worldId + "_Level_" + m_levelWorldIndex + "_Hearts", 0);
		// The saved keys here use the level number, not the grid index.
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
		Globals.s_levelID = m_levelIndex;
		Globals.s_levelWorldIndex = m_levelWorldIndex;
		Globals.s_levelTimestamp = m_timestamp;
		LoaderManager.Instance.LoadLevel();
	}
	
	#endregion
	
}
