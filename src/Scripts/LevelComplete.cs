/*
 * Runs the level-complete screen. Play resets every widget and starts the Transitioner
 * in-transition. When that completes, the buttons appear, the scene block bounces in and the
 * hearts scale in one after another. The end of the scene block tween starts the FallLevelComplete
 * cutscene. The button handlers choose the next scene by world type, and the share button stays
 * disabled while a Facebook post is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelComplete : Transitioner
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
	private GameObject							m_retryLevelButton;

	[SerializeField]
	private FallLevelComplete					m_fall;

	[SerializeField]
	private AudioClip							m_levelCompleteIntroSFX;

	[SerializeField]
	private UILabel								m_quoteSourceLabel;

	[SerializeField]
	private UILabel								m_quoteLabel;

	[SerializeField]
	private List<UI2DSprite>					m_hearts						= new List<UI2DSprite>();

	[SerializeField]
	private UIButton							m_shareToFacebookButton;

	[SerializeField]
	private UILabel 							m_shareToFacebookLabel;
	

	/// <summary>
	/// Subscribes only when Facebook is available. OnDisable checks the same flag, so the two stay
	/// paired as long as the flag does not change in between.
	/// </summary>
	private void OnEnable()
	{
		if (FacebookManager.IsAvailable)
		{
			FacebookManager.onFacebookPostShared	+= FacebookPostShared;
		}
	}
	
	private void OnDisable()
	{
		if (FacebookManager.IsAvailable)
		{
			FacebookManager.onFacebookPostShared	-= FacebookPostShared;
		}
	}

	private void FacebookPostShared(bool success)
	{
		// On success, the button stays disabled and the label switches to the success text. On
		// failure, the button is re-enabled so the player can try again.
		if (success)
		{
			if (!m_shareToFacebookButton.isEnabled)
			{
				m_shareToFacebookLabel.text = LocalizationManager.Instance.GetLocalizedText("UI_SHARE_ON_FACEBOOK_SUCCESS");
			}
		}
		else
		{
			m_shareToFacebookButton.isEnabled = true;
		}
	}

	public void Play()
	{
		Reset();
		TransitionIn();
	}

	private void Reset()
	{
		// Sets the Transitioner speed before Play calls TransitionIn.
		m_transitionSpeed									= 0.5f;

		// Stops tweens on this object and its children, so a replay starts from the zero scales
		// set below instead of fighting leftover tweens.
		iTween.Stop(gameObject, true);

		m_background.SetActive(false);
		m_sceneBlock.transform.localScale					= Vector3.zero;

		foreach (UI2DSprite heart in m_hearts)
		{
			heart.transform.localScale						= Vector3.zero;
		}
        
		gameObject.SetActive(true);

		m_lsButton.SetActive(false);
		m_nextLevelButton.SetActive(false);
		m_retryLevelButton.SetActive(false);

		m_shareToFacebookButton.transform.parent.gameObject.SetActive(false);
		m_shareToFacebookButton.isEnabled					= true;
		m_shareToFacebookLabel.text							= LocalizationManager.Instance.GetLocalizedText("UI_SHARE_ON_FACEBOOK");

		m_fall.Reset();

		// Replaces typographic right single quotes with plain apostrophes before the quote is
		// displayed.
		m_quoteLabel.text									= LevelManager.Instance.m_quote.Replace('’', '\'');
		m_quoteSourceLabel.text								= LevelManager.Instance.m_quoteSource;
	}

	protected override void TransitionInComplete()
	{
		// Returns early if this already ran; the flag is set a few lines further down.
		if (m_transitionComplete)
		{
			return;
		}
		
		m_background.SetActive(true);
		AudioManager.Instance.PlaySFX(m_levelCompleteIntroSFX);

		m_transitionComplete								= true;

		m_lsButton.SetActive(true);

		// Only regular and hardcore worlds get a next-level button. Social, Christmas and treasure
		// worlds get retry instead, so exactly one of the two is shown.
		m_nextLevelButton.SetActive(!LevelManager.Instance.IsSocialWorld && 
									!LevelManager.Instance.IsChristmasWorld &&
									!LevelManager.Instance.IsTreasureWorld);

		m_retryLevelButton.SetActive(!m_nextLevelButton.activeSelf);

		Hashtable	ht										= new Hashtable();
	
		ht.Add("scale", Vector3.one);
		ht.Add("time", 0.5f);
		ht.Add("easetype", iTween.EaseType.easeOutBounce);
		ht.Add("oncomplete", "SceneBlockInCompleted");
		// The tween runs on m_sceneBlock, so oncompletetarget is needed to send
		// SceneBlockInCompleted to this object instead.
		ht.Add("oncompletetarget", gameObject);
		ht.Add("ignoretimescale", true);
		
		iTween.ScaleTo(m_sceneBlock, ht);

		for (int i = 0; i < m_hearts.Count; ++i)
		{
			Hashtable	htHearts								= new Hashtable();
			
			// Heart i waits (i+1)·0.3 s and scales over 1.5 + (i+1)·0.3 s. For example, the first
			// three hearts start at 0.3, 0.6 and 0.9 s and last 1.8, 2.1 and 2.4 s.
			htHearts.Add("time", 1.5f + (i + 1) * 0.3f);
			htHearts.Add("delay", (i + 1) * 0.3f);
			htHearts.Add("easetype", iTween.EaseType.easeOutElastic);
			htHearts.Add("includechildren", false);
			htHearts.Add("ignoretimescale", true);
			htHearts.Add("scale", Vector3.one);
			
			// Heart i turns pink when i+1 ≤ HeartsCollected and green otherwise, so two collected
			// hearts colour indices 0 and 1. Each heart needs a first child with a UI2DSprite,
			// which gets the darker shade.
			if (i + 1 <= LevelManager.Instance.HeartsCollected)
			{
				m_hearts[i].color						= new Color(0.86f, 0.58f, 0.80f, 1.0f);
				m_hearts[i].transform.GetChild(0).GetComponent<UI2DSprite>().color = new Color(0.66f, 0.38f, 0.60f, 1.0f); 
			}
			else
			{
				m_hearts[i].color						= new Color(0.341f, 0.396f, 0.172f);
				m_hearts[i].transform.GetChild(0).GetComponent<UI2DSprite>().color = new Color(0.14f, 0.18f, 0.0f, 1.0f); 
			}

			iTween.ScaleTo(m_hearts[i].gameObject, htHearts);
		}

		m_shareToFacebookButton.transform.parent.gameObject.SetActive(FacebookManager.IsAvailable);

		// The out-transition starts straight away, and TransitionOutComplete does nothing.
		TransitionOut();
	}

	protected override void TransitionOutComplete()
	{
	}

	private void SceneBlockInCompleted()
	{
		m_fall.PlayCutscene();
	}

	public void LoadLevelSelection()
	{
		if (LevelManager.Instance.IsSocialWorld)
		{
			LoaderManager.Instance.LoadSocialWorld();
		}
		else if (LevelManager.Instance.IsChristmasWorld)
		{
			LoaderManager.Instance.LoadChristmasWorld();
		}
		else if (LevelManager.Instance.IsTreasureWorld)
		{
			LoaderManager.Instance.LoadTreasureWorld();
		}
		else
		{
			LoaderManager.Instance.LoadLevelSelection(true);
		}
	}

	public void RetryLevel()
	{
		LevelManager.Instance.RestartLevel(0.0f);
	}

	public void LoadNextLevel()
	{
		// s_levelWorldIndex is read as the index of the level to load, then incremented once that
		// level's data is taken.
		int nextLevelIndex									= Globals.s_levelWorldIndex;
		
		// Worlds with ids below 100 hold 18 levels, so index 18 means the world is finished. Ids
		// of 100 and above have no bound here.
		bool isOutOfBounds									= Globals.CurrentWorld < 100 && nextLevelIndex == 18;
		
		if (!isOutOfBounds)
		{
			LevelData data									= null;

			if (Globals.CurrentWorld == Globals.HARDCORE_WORLD_ID)
			{
				data										= Globals.HardcoreLevels[nextLevelIndex];
			}
			else
			{
				// For example, world 2 with index 3 reads Levels[3 + 18] = Levels[21].
				data										= Globals.Levels[nextLevelIndex + (Globals.CurrentWorld - 1) * 18];
			}

			Globals.s_levelWorldIndex++;
			Globals.s_levelID								= data.id;
			Globals.s_levelTimestamp						= data.timestamp;
			
			LoaderManager.Instance.LoadLevel();
		}
		else
		{
			// A finished world advances CurrentWorld only while it is below 4, and then level
			// selection loads either way.
			if (Globals.CurrentWorld < 4)
			{
				Globals.CurrentWorld++;
			}
			
			LoaderManager.Instance.LoadLevelSelection(false);
		}
	}

	public void ShareToFacebook()
	{
		if (FacebookManager.IsAvailable)
		{
			// The button stays disabled until FacebookPostShared reports the result.
			m_shareToFacebookButton.isEnabled = false;
			FacebookManager.Instance.PostLoveCard(DecorativeObject.Instance.Sprite.name);
		}
	}
}
