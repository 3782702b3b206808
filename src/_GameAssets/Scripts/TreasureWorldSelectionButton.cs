/// <summary>
/// World-selection button for treasure levels. Setup counts the treasure levels in m_worldNumber
/// and shows collected hearts out of three per level, so 4 levels gives "/12". Presses and releases
/// go to LevelSelection.
/// </summary>
public class TreasureWorldSelectionButton : WorldSelectionButton {

	public override void Setup() {
		int treasureLevelCount = Globals.TreasureLevels.FindAll(delegate(LevelData ld) {
			return ld.worldId == m_worldNumber;
		}).Count;

		m_nameLabel.text = LocalizationManager.Instance.GetLocalizedText("UI_LEVELSELECTION_TREASUREWORLD");
		m_collectedHeartsLabel.text = DataLoader.Instance.GetCollectedHeartsForWorld(m_worldNumber).ToString();
		m_totalHeartsLabel.text = "/" + (3 * treasureLevelCount);
	}
	
	protected override void OnPress(bool pressed) {
		if (!pressed) {
			LevelSelection.Instance.TreasureWorldButtonReleased(this);
			LevelSelection.Instance.ApplyForceToParticles(UnityEngine.Vector3.zero);
		} else {
			LevelSelection.Instance.WorldButtonPressed(this);
		}
	}

}
