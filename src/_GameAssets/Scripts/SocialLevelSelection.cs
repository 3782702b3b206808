/*
 * Level selection scene for the social world. Start resumes time via TimeUtility.Run, plays menu
 * music, hides the level-complete and pause pages and shows the saved social heart total. Back
 * returns to the main level selection.
 */
using UnityEngine;

public class SocialLevelSelection : MonoBehaviour {

	#region Variables

	[SerializeField] private UILabel m_totalHeartsLabel;

	#endregion

	#region Mono
	
	// Use this for initialization
	private void Start() {
		TimeUtility.Run();
		
		AudioManager.Instance.PlayMenuMusic();
		
		UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.LevelComplete, false);
		UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.Pause, false);

		m_totalHeartsLabel.text = DataLoader.Instance.GetInt("TotalHeartsSocial", 0).ToString();
	}
	
	#endregion
	
	#region Callbacks
	
	public void BackButtonPressed() {
		LoaderManager.Instance.LoadLevelSelection(false);
	}

	#endregion
	
}
