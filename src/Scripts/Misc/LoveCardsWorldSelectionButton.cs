/*
 * Controls the love cards world button. Setup shows a localized name and hides both heart
 * counters. A press records the drag start, and a release lets LevelSelection decide whether to
 * load the world.
 */
using UnityEngine;

public class LoveCardsWorldSelectionButton : WorldSelectionButton 
{
	public override void Setup()
	{
		m_nameLabel.text = LocalizationManager.Instance.GetLocalizedText("UI_LEVELSELECTION_LOVECARDSWORLD");

		m_collectedHeartsLabel.gameObject.SetActive(false);
		m_totalHeartsLabel.gameObject.SetActive(false);
	}

	protected override void OnPress(bool pressed)
	{
		if(!pressed)
		{
			LevelSelection.Instance.LoveCardsWorldButtonReleased(this);
			// A zero force leaves particle velocities unchanged.
			LevelSelection.Instance.ApplyForceToParticles(Vector3.zero);
		}
		else
		{
			LevelSelection.Instance.WorldButtonPressed(this);
		}
	}
}
