/*
 * Selection button for the hardcore world. Setup fills the name, collected-hearts and total-hearts
 * labels and shows the button. OnPress forwards presses and releases to LevelSelection.
 */
using UnityEngine;

public class HardcoreWorldSelectionButton : WorldSelectionButton
{
    [SerializeField]
    private UILabel                     m_highscoreLabel;


    public override void Setup()
    {
        int totalLevels                 = Globals.HardcoreLevels.FindAll(ld => ld.worldId == m_worldNumber).Count;

        m_nameLabel.text                = LocalizationManager.Instance.GetLocalizedText("UI_LEVELSELECTION_HARDCOREWORLD");
        m_collectedHeartsLabel.text     = DataLoader.Instance.GetCollectedHeartsForWorld(m_worldNumber).ToString();
        // The total allows three hearts per hardcore level with this world id; for example, 12
        // such levels give "/36".
        m_totalHeartsLabel.text         = "/" + (3 * totalLevels).ToString();

		gameObject.SetActive(true);
    }

	protected override void OnPress(bool pressed)
	{
		if (!pressed)
		{	
			// On release, the particle force is also cleared back to zero.
			LevelSelection.Instance.HardcoreWorldButtonReleased(this);
			LevelSelection.Instance.ApplyForceToParticles(Vector3.zero);
		}
		else
		{
			LevelSelection.Instance.WorldButtonPressed(this);
		}
	}
}
