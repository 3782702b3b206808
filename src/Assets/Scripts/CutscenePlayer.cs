/*
 * Plays a four-frame cutscene: after a one-second pause each frame fades in over about a second
 * and its sound plays, and one second after the last frame the scene counts as complete. A touch
 * after completion records the cutscene as viewed and loads level selection; before completion, a
 * touch skips ahead only if it was viewed earlier.
 */
using UnityEngine;
using System.Collections;

public class CutscenePlayer : MonoBehaviour 
{
	[SerializeField]
	private UIWidget m_frame_1;
	
	[SerializeField]
	private UIWidget m_frame_2;
	
	[SerializeField]
	private UIWidget m_frame_3;
	
	[SerializeField]
	private UIWidget m_frame_4;

	[SerializeField]
	private AudioClip m_sfx_1;
	
	[SerializeField]
	private AudioClip m_sfx_2;
	
	[SerializeField]
	private AudioClip m_sfx_3;
	
	[SerializeField]
	private AudioClip m_sfx_4;

	/// <summary>
	/// Set at the end of Play or by FastComplete; it gates the touch that leaves the scene.
	/// </summary>
	private bool m_completed;
	
	private void OnEnable()
	{
		EasyTouch.On_TouchStart += TouchDown;
	}
	
	private void OnDisable()
	{
		EasyTouch.On_TouchStart -= TouchDown;
	}

	private void TouchDown(Gesture gesture)
	{
		if(m_completed)
		{
			DataLoader.Instance.SetBool("CutsceneViewed", true);
			LoaderManager.Instance.LoadLevelSelection(false);
		}
		else if(DataLoader.Instance.GetBool("CutsceneViewed", false))
		{
			FastComplete();
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		AudioManager.Instance.PlayMenuMusic();

		PrepareForPlaying();
		StartCoroutine("Play");
	}

	private void FastComplete()
	{
		// Stops the running Play coroutine so it cannot keep raising alpha or playing sounds after
		// all frames are shown; skipped frames play no sound.
		StopAllCoroutines();

		m_frame_1.alpha = 1.0f;
		m_frame_2.alpha = 1.0f;
		m_frame_3.alpha = 1.0f;
		m_frame_4.alpha = 1.0f;
		
		m_completed = true;
	}

	private void PrepareForPlaying()
	{
		m_frame_1.alpha = 0.0f;
		m_frame_2.alpha = 0.0f;
		m_frame_3.alpha = 0.0f;
		m_frame_4.alpha = 0.0f;
	}
	
	private IEnumerator Play()
	{
		yield return new WaitForSeconds(1.0f);
		yield return StartCoroutine(PlayFrame(m_frame_1, m_sfx_1));
		
		yield return new WaitForSeconds(1.0f);
		yield return StartCoroutine(PlayFrame(m_frame_2, m_sfx_2));

		yield return new WaitForSeconds(1.0f);
		yield return StartCoroutine(PlayFrame(m_frame_3, m_sfx_3));
	
		yield return new WaitForSeconds(1.0f);
		yield return StartCoroutine(PlayFrame(m_frame_4, m_sfx_4));

		yield return new WaitForSeconds(1.0f);

		m_completed = true;
	}
	
	private IEnumerator PlayFrame(UIWidget frame, AudioClip sfx)
	{
		while(frame.alpha < 1.0f)
		{
			// Alpha rises by elapsed seconds, so a fade from 0 takes about one second whatever the
			// frame rate.
			frame.alpha += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		AudioManager.Instance.PlaySFX(sfx, 1.0f, false);
	}
}
