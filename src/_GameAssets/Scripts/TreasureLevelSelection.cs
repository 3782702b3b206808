/*
 * Treasure level selection scene. Start resumes time, plays menu music and hides the
 * level-complete and pause pages; back returns to level selection.
 */
using UnityEngine;

public class TreasureLevelSelection : MonoBehaviour {

	#region Mono
	
	// Use this for initialization
	private void Start() {
		TimeUtility.Run();
		AudioManager.Instance.PlayMenuMusic();
		
		UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.LevelComplete, false);
		UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.Pause, false);
	}
	
	#endregion
	
	#region Callbacks
	
	public void BackButtonPressed() {
		LoaderManager.Instance.LoadLevelSelection(false);
	}
	
	#endregion
}
