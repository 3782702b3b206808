/*
 * Christmas variant of the world button: it labels itself with the Christmas world name and the
 * hearts collected out of three per level in this world, and routes a release to the Christmas
 * handler.
 */
using UnityEngine;

public class ChristmasWorldSelectionButton : WorldSelectionButton 
{
	public override void Setup()
	{
		int levelsInWorld = Globals.ChristmasLevels.FindAll(delegate(LevelData ld) { return ld.worldId == this.m_worldNumber; }).Count;
		
		m_nameLabel.text = LocalizationManager.Instance.GetLocalizedText("UI_LEVELSELECTION_CHRISTMASWORLD");
		m_collectedHeartsLabel.text = DataLoader.Instance.GetCollectedHeartsForWorld(m_worldNumber).ToString();
		// Example: 12 levels in this world shows /36.
		m_totalHeartsLabel.text = "/" + (3 * levelsInWorld).ToString();
		
		this.gameObject.SetActive(true);
	}
	
	protected override void OnPress(bool pressed)
	{
		if(!pressed)
		{
			// On release the particle force is also reset to zero.
			LevelSelection.Instance.ChristmasWorldButtonReleased(this);
			LevelSelection.Instance.ApplyForceToParticles(Vector3.zero);
		}
		else
		{
			LevelSelection.Instance.WorldButtonPressed(this);
		}
	}
}
