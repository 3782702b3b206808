/*
 * In a survival level, each collected heart spawns a new heart at a random position from
 * m_emptyBlocks. It also saves the highest heart count reached under "SurvivalModeHearts".
 */
using UnityEngine;
using System.Collections.Generic;

public class SurvivalLogic : MonoBehaviour 
{
	[SerializeField] GameObject m_heartPrefab;
	
	public List<Vector3> m_emptyBlocks = new List<Vector3>();
	
	static SurvivalLogic _instance = null;
	public static SurvivalLogic Instance
	{
		get { return _instance; }
	}
	
	void Awake()
	{
		// There is no duplicate check: the most recently woken SurvivalLogic becomes the instance.
		_instance = this;
	}
	
	void OnEnable()
	{
		// Subscribing in OnEnable and unsubscribing in OnDisable stops the static event from
		// calling this object once it is disabled or destroyed.
		LevelManager.onHeartCollected += HeartCollected;
	}
	
	void OnDisable()
	{
		LevelManager.onHeartCollected -= HeartCollected;
	}
	
	void HeartCollected()
	{
		GameObject heart = Instantiate(m_heartPrefab) as GameObject;
		GameObject world = GameObject.Find("World");
		
		// The new heart goes under the "World" object when one exists; otherwise it stays at the
		// scene root.
		if(world != null)
			heart.transform.parent = world.transform;
		
		// The integer Random.Range excludes its upper bound, so the index runs from 0 to Count -
		// 1.
		heart.transform.position = m_emptyBlocks[Random.Range(0, m_emptyBlocks.Count)];
		
		// The saved count is only ever raised, never lowered.
		if(LevelManager.Instance.HeartsCollected > DataLoader.Instance.GetInt("SurvivalModeHearts", 0))
			DataLoader.Instance.SetInt("SurvivalModeHearts", LevelManager.Instance.HeartsCollected);
	}
}
