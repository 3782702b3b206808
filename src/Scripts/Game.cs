/*
 * Keeps the in-game controls matched to the gravity direction. While enabled, it subscribes to
 * PhysicsManager.onGravityChanged. On each change it plays a swoosh and then either turns the
 * alternative control arrows or shows just the pause buttons tagged with the new orientation. On
 * enable it resets to the LandscapeLeft pause buttons and shows the alternative controls only when
 * that mode is on.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game : MonoBehaviour
{
	[System.Serializable]
	private class PauseButton
	{
		public GameObject					m_pauseButton;
		public DeviceOrientation			m_orientation					= DeviceOrientation.LandscapeLeft;
	}


	[SerializeField]
	private GameObject						m_alternativeControls;

	[SerializeField]
	private Transform						m_leftControlArrow;

	[SerializeField]
	private Transform						m_rightControlArrow;

	[SerializeField]
	private AudioClip						m_swooshSFX;
	[SerializeField]
	private List<PauseButton>				m_pauseButtonList				= new List<PauseButton>();
	

	private void OnEnable()
	{
		PhysicsManager.onGravityChanged			+= OrientationChanged;

		ShowDefault();
	}
	
	private void OnDisable()
	{
		PhysicsManager.onGravityChanged			-= OrientationChanged;
	}
	
	private void OrientationChanged(DeviceOrientation newOrientation)
	{
		// Gravity changes are ignored while there is no LevelManager instance, so no sound plays
		// and no controls change.
		if (LevelManager.Instance == null)
		{
			return;
		}

		AudioManager.Instance.PlaySFX(m_swooshSFX);

		if (OrientationManager.Instance.UseAlternativeControls)
		{
			float angle			= 0.0f;

			// Both portrait orientations turn the arrows 90° and both landscape ones 0°. Any other
			// orientation, such as FaceUp, leaves angle at 0.
			switch (newOrientation)
			{
				case DeviceOrientation.Portrait:				{ angle = 90.0f; break; }
				case DeviceOrientation.LandscapeLeft:			{ angle = 0.0f; break; }
				case DeviceOrientation.PortraitUpsideDown:		{ angle = 90.0f; break; }
				case DeviceOrientation.LandscapeRight:			{ angle = 0.0f; break; }
			}

			m_leftControlArrow.rotation		= Quaternion.Euler(0.0f, 0.0f, angle);
			m_rightControlArrow.rotation	= Quaternion.Euler(0.0f, 0.0f, angle);
		}
		else
		{
			foreach (PauseButton pauseButton in m_pauseButtonList)
			{
				// Every entry whose orientation differs is hidden, and any number of entries may
				// match.
				pauseButton.m_pauseButton.SetActive(pauseButton.m_orientation == newOrientation);
			}
		}
	}

	private void ShowDefault()
	{
		foreach (PauseButton pauseButton in m_pauseButtonList)
		{
			pauseButton.m_pauseButton.SetActive(pauseButton.m_orientation == DeviceOrientation.LandscapeLeft);
		}

		m_alternativeControls.SetActive(OrientationManager.Instance.UseAlternativeControls);
	}
}
