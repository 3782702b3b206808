/*
 * Sets up the Christmas level menu: starts menu music, hides the level-complete and pause pages,
 * fills each button from the Christmas level list and shows a day countdown.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChristmasLevelSelection : MonoBehaviour 
{
	[SerializeField]
	private UILabel m_countdownLabel;

	//PRIVATE
	[SerializeField] 
	private List<ChristmasLevelSelectionButton> m_christmasLevelButtons = new List<ChristmasLevelSelectionButton>();

	// Use this for initialization
	void Start () 
	{
		TimeUtility.Run();

		AudioManager.Instance.PlayMenuMusic();

		UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.LevelComplete, false);
		UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.Pause, false);

		for(int i = 0; i < m_christmasLevelButtons.Count; ++i)
		{		
			// Buttons are paired with Globals.ChristmasLevels by index, so the list needs at least
			// as many entries as there are buttons.
			m_christmasLevelButtons[i].Setup(Globals.ChristmasLevels[i]);
		}

		// Example: ChristmasDay 20 shows -5 followed by the localized days word; from day 25 on,
		// the label's parent object is hidden instead.
		int timeUntilChristmas = 25 - TimeUtility.ChristmasDay;

		if(timeUntilChristmas > 0)
		{
			m_countdownLabel.text = "-" + timeUntilChristmas + " " + LocalizationManager.Instance.GetLocalizedText("UI_DAYS");
		}
		else
		{
			m_countdownLabel.transform.parent.gameObject.SetActive(false);
		}
	}

	//WORLD BUTTONS
	public void BackButtonPressed()
	{
		LoaderManager.Instance.LoadLevelSelection(false);
	}
}
