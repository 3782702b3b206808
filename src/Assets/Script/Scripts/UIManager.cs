/*
 * A persistent singleton that maps each page type to a GameObject from the m_pages list and shows
 * or hides it. The level-complete pages play their own components, pages with an AnimatedMenu
 * animate, and the rest are simply switched on or off. Pause and Resume pair the pause page with
 * LevelManager.Pause.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIManager : MonoBehaviour 
{
	public enum MenuPageType
	{
		Game,
		Pause,
		PleaseWait,
		ResetOrientation,
		LevelComplete,
		LevelCompleteSurvival,
		TutorialIntro,
		TutorialNormalBlock,
		TutorialInvertedBlock,
		TutorialGlueBlock,
		TutorialEnemy
	}
	
	[System.Serializable]
	public class MenuPage
	{
		public MenuPageType m_type;
		public GameObject m_page;
	}
	
	[SerializeField] List<MenuPage> m_pages = new List<MenuPage>();
	
	#region Singleton
	
	static UIManager _instance = null;
	public static UIManager Instance
	{
		get { return _instance; }
	}
	
	void Awake()
	{
		if (_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	#endregion
	
	GameObject GetPage(MenuPageType type)
	{
		// Every page type used must appear in m_pages, since a missing type makes Find return
		// null.
		return m_pages.Find(p => p.m_type == type).m_page;
	}
	
	public void ShowMenuPage(MenuPageType type, bool show = true)
	{
		GameObject page = GetPage(type);
		AnimatedMenu menu = page.GetComponent<AnimatedMenu>();
		
		// Showing a level-complete page always plays its component. Hiding one falls through to
		// AnimatedMenu or SetActive like any other page.
		if (show && type == MenuPageType.LevelComplete)
			page.GetComponent<LevelComplete>().Play();
		else if (show && type == MenuPageType.LevelCompleteSurvival)
			page.GetComponent<LevelCompleteSurvival>().Play();
		else if (menu != null && show)
			menu.Show();
		else if (menu != null)
			menu.Hide();
		else
			page.SetActive(show);
	}
	
	public void Pause()
	{
		// The game is paused before the menu appears, and on resume the menu is hidden before the
		// game runs again.
		LevelManager.Instance.Pause(true);
		ShowMenuPage(MenuPageType.Pause, true);
	}
	
	public void Resume()
	{
		ShowMenuPage(MenuPageType.Pause, false);
		LevelManager.Instance.Pause(false);
	}
	
	public void GotoLevelSelection()
	{
		ShowMenuPage(MenuPageType.Pause, false);
		ShowMenuPage(MenuPageType.Game, false);
		// Hides the pause and game pages, then uses the LevelComplete page's component to load the
		// level selection, even though that page is not shown.
		GetPage(MenuPageType.LevelComplete).GetComponent<LevelComplete>().LoadLevelSelection();
	}
	
	public void AchievementUIShown()
	{
		Debug.Log("UIManager::AchievementUIShown()");
	}
}
