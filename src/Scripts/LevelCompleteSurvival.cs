/*
 * Survival-mode result screen. Reset reads the stored record, passes it to the hearts achievement
 * check when the social platform is available, hides the widgets and starts counting the score up.
 * The in-transition completion shows both buttons and bounces the scene block in. The end of that
 * tween flips the balloon in and starts heart particles. Play runs Reset and then TransitionIn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelCompleteSurvival : Transitioner
{
	[SerializeField]
	private GameObject							m_background;

	[SerializeField]
	private GameObject							m_sceneBlock;

	[SerializeField]
	private GameObject							m_lsButton;

	[SerializeField]
	private GameObject							m_nextLevelButton;

	[SerializeField]
	private UILabel								m_scoreLabel;

	[SerializeField]
	private UILabel								m_recordLabel;

	[SerializeField]
	private GameObject							m_fallBalloon;

	[SerializeField]
	private ParticleSystem						m_hearthParticles;

	[SerializeField]
	private AudioClip							m_levelCompleteIntroSFX;
	

	public void Play()
	{
		Reset();
		TransitionIn();
	}

	private void Reset()
	{
		// This is the saved record under "SurvivalModeHearts", with 0 as the default, and not this
		// run's hearts.
		int recordScore										= DataLoader.Instance.GetInt("SurvivalModeHearts", 0);

		if (SocialPlatform.Instance.IsAvailable)
		{
			SocialPlatformProxy.CheckForHeartsAchievementSurvival(recordScore);
		}

		m_transitionSpeed									= 0.5f;

		iTween.Stop(gameObject, true);

		m_background.SetActive(false);
		m_sceneBlock.transform.localScale					= Vector3.zero;
        
		gameObject.SetActive(true);

		m_lsButton.SetActive(false);
		m_nextLevelButton.SetActive(false);

		m_recordLabel.text									= recordScore.ToString();

		// The count-up starts here, so it runs alongside the in-transition.
		StartCoroutine(AnimateScore());

		m_fallBalloon.transform.localScale					= Vector3.zero;
	}

	private IEnumerator AnimateScore()
	{
		yield return StartCoroutine(TimeUtility.WaitForSecondsRealtime(1.0f));
	
		int collectedHearts									= LevelManager.Instance.HeartsCollected;

		// After 1 s, the label counts from 0 through HeartsCollected inclusive, one step each 0.2
		// s of real time. For example, 5 hearts show 0 to 5 over about 2.2 s.
		for (int h = 0; h <= collectedHearts; ++h)
		{
			m_scoreLabel.text									= h.ToString();
			yield return StartCoroutine(TimeUtility.WaitForSecondsRealtime(0.2f));
		}
	}

	protected override void TransitionInComplete()
	{
		if (m_transitionComplete)
		{
			return;
		}

		m_background.SetActive(true);
		AudioManager.Instance.PlaySFX(m_levelCompleteIntroSFX);

		m_transitionComplete								= true;

		m_lsButton.SetActive(true);
		m_nextLevelButton.SetActive(true);

		Hashtable	ht										= new Hashtable();
		
		ht.Add("scale", Vector3.one);
		ht.Add("time", 0.5f);
		ht.Add("easetype", iTween.EaseType.easeOutBounce);
		ht.Add("oncomplete", "SceneBlockInCompleted");
		// The tween runs on m_sceneBlock, so this target routes SceneBlockInCompleted back to this
		// object.
		ht.Add("oncompletetarget", gameObject);
		ht.Add("ignoretimescale", true);
		
		iTween.ScaleTo(m_sceneBlock, ht);

		TransitionOut();
	}

	protected override void TransitionOutComplete()
	{
	}

	private void SceneBlockInCompleted()
	{
		StartCoroutine(PlayEnemySequence());
	}

	private IEnumerator PlayEnemySequence()
	{
		Hashtable ht										= new Hashtable();
		
		// The balloon grows from zero scale to a mirrored full size, and the negative x flips it.
		ht.Add("scale", new Vector3(-1.0f, 1.0f, 1.0f));
		ht.Add("time", 0.5f);
		ht.Add("ignoretimescale", true);
		ht.Add("easetype", iTween.EaseType.easeOutBack);
		
		iTween.ScaleTo(m_fallBalloon, ht);

		yield return StartCoroutine(TimeUtility.WaitForSecondsRealtime(0.25f));

		// Emission is twice the hearts collected, but at least 1. For example, 0 hearts give a
		// rate of 1 and 4 hearts give 8.
		m_hearthParticles.emissionRate						= Mathf.Max(1, LevelManager.Instance.HeartsCollected * 2);
		m_hearthParticles.Play();
	}
	
	public void LoadLevelSelection()
	{
		LoaderManager.Instance.LoadLevelSelection(false);
	}
	
	public void RetryLevel()
	{
		LoaderManager.Instance.LoadSurvivalLevel();
	}
}
