/*
 * World-selection button for the social world. It shows the saved social heart total and forwards
 * presses to LevelSelection.
 */
using System.Collections;
using UnityEngine;

public class SocialWorldSelectionButton : WorldSelectionButton {


	public override void Setup() {
		m_nameLabel.text = LocalizationManager.Instance.GetLocalizedText("UI_LEVELSELECTION_SOCIALWORLD");
		m_totalHeartsLabel.text = DataLoader.Instance.GetInt("TotalHeartsSocial", 0).ToString();

		this.gameObject.SetActive(true);
	}
	
	private void OnEnable() {
		StartCoroutine(this.WaitForHeartsData());
	}

	private IEnumerator WaitForHeartsData() {
		// Polls once per real-time second while the total is still zero, then updates the label
		// set in Setup. The coroutine stops when the object is deactivated.
		while (DataLoader.Instance.GetInt("TotalHeartsSocial", 0) == 0) {
			yield return StartCoroutine(TimeUtility.WaitForSecondsRealtime(1.0F));
		}
		
		m_totalHeartsLabel.text = DataLoader.Instance.GetInt("TotalHeartsSocial", 0).ToString();
	}
	
	protected override void OnPress(bool pressed) {
		if (!pressed) {
			LevelSelection.Instance.SocialWorldButtonReleased(this);
			LevelSelection.Instance.ApplyForceToParticles(Vector3.zero);
		} else {
			LevelSelection.Instance.WorldButtonPressed(this);
		}
	}
}
