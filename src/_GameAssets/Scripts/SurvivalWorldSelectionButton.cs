/*
 * World-selection button for survival mode that shows the saved survival heart count. A press
 * notifies LevelSelection, and a release also resets the particle force to zero.
 */
using UnityEngine;

public class SurvivalWorldSelectionButton : WorldSelectionButton {

	[SerializeField] private UILabel m_highscoreLabel;

	public override void Setup() {
		m_nameLabel.text = LocalizationManager.Instance.GetLocalizedText("UI_LEVELSELECTION_SURVIVALMODE");
		m_totalHeartsLabel.text = DataLoader.Instance.GetInt("SurvivalModeHearts", 0).ToString();
		this.gameObject.SetActive(true);
	}
	
	protected override void OnPress(bool pressed) {
		if (!pressed) {
			LevelSelection.Instance.SurvivalWorldButtonReleased(this);
			LevelSelection.Instance.ApplyForceToParticles(Vector3.zero);
		} else {
			LevelSelection.Instance.WorldButtonPressed(this);
		}
	}
	
}
