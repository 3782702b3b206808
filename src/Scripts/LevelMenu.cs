/*
 * A page of level buttons laid out in a grid. Setup shows one button per level, up to the number
 * of buttons, and collapses the page and buttons to zero scale. LayoutLevelSelectionButtons places
 * them in rows of six. ShowLevels and HideLevels tween the page and buttons in and out with random
 * timings. Awake keeps the Inspector scale so ShowLevels can restore it after Setup has zeroed it,
 * so Setup comes before ShowLevels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelMenu : MonoBehaviour
{
	[SerializeField]
	private List<LevelSelectionButton>		m_levelSelectionButtons					= new List<LevelSelectionButton>();


	private Vector3							m_originalScale;


	public void Setup(List<LevelData> levels)
	{
		for (int i = 0; i < m_levelSelectionButtons.Count; ++i)
		{
			// Buttons past the end of levels are deactivated, and levels beyond the button count
			// are never shown.
			bool isLevelAvailable			= i < levels.Count;

			m_levelSelectionButtons[i].gameObject.SetActive(isLevelAvailable);
			m_levelSelectionButtons[i].transform.localScale = Vector3.zero;

			if (isLevelAvailable)
			{
				m_levelSelectionButtons[i].Setup(levels[i]);
			}
		}

		transform.localScale					= Vector3.zero;
	}
	
	public void LayoutLevelSelectionButtons()
	{
		// Horizontal spacing scales with the aspect ratio relative to 4:3 (1.333). At 16:9 (1.778)
		// the factor is about 1.334, giving a start x near -467 and columns about 187 apart.
		Vector3 initialPosition					= new Vector3(-350 * Camera.main.aspect / 1.333f, 230, 0.0f);

		for (int i = 0; i < m_levelSelectionButtons.Count; ++i)
		{
			Transform t							= m_levelSelectionButtons[i].transform;

			// i % 6 is the column and integer i / 6 is the row, with rows 190 below each other
			// starting at y 230. For example, button 7 lands in column 1, row 1.
			t.localPosition						= new Vector3(initialPosition.x + (i % 6) * 140 * Camera.main.aspect / 1.333f, initialPosition.y - (i / 6) * 190, 0.0f);
		}
	}

	private void Awake()
	{
		m_originalScale							= transform.localScale;

		if (rigidbody)
		{
			Destroy(rigidbody);
		}
	}

	public void ShowLevels()
	{
		StartCoroutine(ShowButtonLevels());

		Hashtable ht							= new Hashtable();
		
		ht.Add("time", 0.3f);
		ht.Add("scale", m_originalScale);
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("ignoretimescale", true);

		iTween.ScaleTo(gameObject, ht);
	}

	public void HideLevels()
	{
		Hashtable ht							= new Hashtable();
		
		ht.Add("time", Random.Range(0.03f, 0.4f));
		ht.Add("scale", Vector3.zero);
		ht.Add("easetype", iTween.EaseType.easeInBack);
		ht.Add("ignoretimescale", true);

		for (int i = 0; i < m_levelSelectionButtons.Count; ++i)
		{
			// Each button gets its own random duration from 0.03 to 0.4 s so they shrink out of
			// step. The page itself then shrinks linearly over 0.6 s.
			ht["time"]							= Random.Range(0.03f, 0.4f);
			iTween.ScaleTo(m_levelSelectionButtons[i].gameObject, ht);
		}
		
		ht["time"]								= 0.6f;
		ht["scale"]								= Vector3.zero;
		ht["easetype"]							= iTween.EaseType.linear;
		
		iTween.ScaleTo(gameObject, ht);
	}

	private IEnumerator ShowButtonLevels()
	{
		// Waits 0.3 s of real time, the length of the page scale-in, before popping the buttons
		// in.
		yield return StartCoroutine(TimeUtility.WaitForSecondsRealtime(0.3f));

		Hashtable htButton						= new Hashtable();
		
		htButton.Add("time", Random.Range(0.03f, 1.0f));
		htButton.Add("scale", Vector3.one);
		htButton.Add("easetype", iTween.EaseType.easeOutBack);
		htButton.Add("ignoretimescale", true);
		
		for (int i = 0; i < m_levelSelectionButtons.Count; ++i)
		{
			// The duration set above is replaced for each button by a random value from 0.3 to 1.0
			// s.
			htButton["time"]					= Random.Range(0.3f, 1.0f);
			iTween.ScaleTo(m_levelSelectionButtons[i].gameObject, htButton);
		}
	}
}
