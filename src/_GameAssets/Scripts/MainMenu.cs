/*
 * Drives the title screen. On Start it plays menu music, starts social sign-in and may show an
 * interstitial ad. OnEnable and OnDisable subscribe and unsubscribe the same handlers for hardware
 * keys, authentication results and ad caching, so the handlers are removed when the menu is
 * disabled. Button callbacks either load another scene through LoaderManager, open an external
 * page, or slide the main buttons away and show one submenu. BackButton reverses that by sliding
 * the buttons back and hiding whichever submenu is active, and Escape goes through the same path
 * before it falls back to quitting.
 */
using System.Collections;
using UnityEngine;

public class MainMenu : MonoBehaviour {

	#region Variables

	[SerializeField] private GameObject m_playButton;
	[SerializeField] private GameObject m_buttonsBox;
	[SerializeField] private GameObject m_backButton;
	[SerializeField] private UIButton m_loveStoreButton;
	[SerializeField] private GameObject m_zalreliaButton;
	[SerializeField] private Settings m_settings;
	[SerializeField] private LoveStore m_loveStore;
	[SerializeField] private WebStore m_webStore;
	[SerializeField] private Credits m_credits;
	[SerializeField] private UIButton m_achievementsButton;
	[SerializeField] private UIButton m_leaderboardsButton;
	[SerializeField] private GameObject m_heartFiller;

	#endregion

	#region Mono

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	private void Start() {
		AudioManager.Instance.PlayMenuMusic();

		// Authenticate on the Social environment.
		if (SocialPlatform.Instance.IsAvailable) {
			SocialPlatform.Instance.Authenticate();
		}
		// The heart filler replaces the achievement and leaderboard buttons when no social
		// platform is available, so exactly one of the two is visible.
		m_heartFiller.SetActive(!SocialPlatform.Instance.IsAvailable);
		m_achievementsButton.gameObject.SetActive(SocialPlatform.Instance.IsAvailable);
		m_leaderboardsButton.gameObject.SetActive(SocialPlatform.Instance.IsAvailable);
		// Buttons start grey until sign-in succeeds. Authenticate reports its result through an
		// event, and OnAuthenticationSucceeded recolours them then.
		m_achievementsButton.defaultColor = SocialPlatform.Instance.Authenticated ? Color.white : Color.grey;
		m_leaderboardsButton.defaultColor = SocialPlatform.Instance.Authenticated ? Color.white : Color.grey;

		m_loveStoreButton.isEnabled = true;
		
		if (FacebookManager.IsAvailable) {
			FacebookManager.Instance.Init();
		}

		if (Globals.ADS_ENABLED) {
			// Advertisement Chartboost
			if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default) && !ChartboostHelper.mainMenuAdShown) {
				ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
			}
			ChartboostHelper.mainMenuAdShown = true;
		}
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	private void Update() {
 		// Enable Level Selection PRODUCTION by pressing I
		if ((Input.touchCount == 3 && Input.touches[0].position.x < Screen.width * 0.5f) || Input.GetKeyDown(KeyCode.I)) {
			Globals.s_loadDevelopmentLevels = false;
			DataLoader.Instance.SetBool("LoadDevelopmentLevels", false);
		}
 		// Enable Level Selection DEVELOPMENT by pressing O
		if ((Input.touchCount == 3 && Input.touches[0].position.x > Screen.width * 0.5f) || Input.GetKeyDown(KeyCode.O)) {
			Globals.s_loadDevelopmentLevels = true;
			DataLoader.Instance.SetBool("LoadDevelopmentLevels", true);
		}
	}

	private void OnEnable() {
		HardwareKeyManager.onKeyPressed += OnHardwareKeyPressed;
		SocialPlatform.onAuthenticationSucceeded += this.OnAuthenticationSucceeded;
		if (Globals.ADS_ENABLED) {
			ChartboostSDK.Chartboost.didCacheInterstitial += this.InterstitialCached;
		}
	}

	private void OnDisable() {
		HardwareKeyManager.onKeyPressed -= OnHardwareKeyPressed;
		SocialPlatform.onAuthenticationSucceeded -= this.OnAuthenticationSucceeded;

		if (Globals.ADS_ENABLED) {
			ChartboostSDK.Chartboost.didCacheInterstitial -= this.InterstitialCached;
		}
	}

	/// <summary>
	/// Shows an interstitial as soon as one is cached while the menu is enabled. This pairs with
	/// the splash screen, which requests caching on some boots.
	/// </summary>
	private void InterstitialCached(ChartboostSDK.CBLocation obj) {
		ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
	}

	private void OnAuthenticationSucceeded(bool success) {
		// The flag sets the colour, so a failed result greys the buttons again.
		m_achievementsButton.defaultColor = success ? Color.white : Color.grey;
		m_leaderboardsButton.defaultColor = success ? Color.white : Color.grey;
	}

	#endregion

	private void OnHardwareKeyPressed(KeyCode key) {
		if (key == KeyCode.Escape) {
			// The popup is tweened between scale zero and one, so a width above 0.1 means it is
			// visible or still animating. It is closed before any submenu is.
			if (m_settings.m_confirmationPopup.transform.localScale.x > 0.1f) {
				m_settings.HideConfirmationPopup();
			} else if (m_settings.gameObject.activeSelf || m_loveStore.gameObject.activeSelf || m_webStore.gameObject.activeSelf || m_credits.gameObject.activeSelf) {
				BackButton();
			} else {
				// Escape on the bare menu quits the application.
				Application.Quit();
			}
		}
	}

	#region Callbacks

	public void Play() {
		// A missing key counts as not viewed, so a fresh install or cleared data starts with the
		// cutscene.
		if (!DataLoader.Instance.GetBool("CutsceneViewed", false)) {
			LoaderManager.Instance.LoadCutscene();
		} else {
			LoaderManager.Instance.LoadLevelSelection(false);
		}
	}

	public void Settings() {
		HideButtons();
		m_settings.Show();
	}

	public void Credits() {
		HideButtons();
		m_credits.Show();
	}

	public void IAPs() {
		HideButtons();
		m_loveStore.Show();
	}

	public void Achievements() {
		if (SocialPlatform.Instance.Authenticated) {
			SocialPlatform.Instance.ShowAchievementsView();
		} else {
			SocialPlatform.Instance.Authenticate();
		}
	}

	public void Leaderboards() {
		if (SocialPlatform.Instance.Authenticated) {
			SocialPlatform.Instance.ShowLeaderboardsView();
		} else {
			SocialPlatform.Instance.Authenticate();
		}
	}

	public void Facebook() {
		Application.OpenURL(URLRedirector.FacebookURL);
		FlurryAgent.Instance.logEvent("Facebook Shown");
	}

	public void Twitter() {
		Application.OpenURL(URLRedirector.TwitterURL);
		FlurryAgent.Instance.logEvent("Twitter Shown");
	}

	public void Youtube() {
		Application.OpenURL(URLRedirector.YoutubeURL);
		FlurryAgent.Instance.logEvent("Youtube Shown");
	}
	
	public void Zalrelia() {
		Application.OpenURL(URLRedirector.ZalreliaURL);
		
		FlurryAgent.Instance.logEvent("Zalrelia Shown");
	}

	public void Missili() {
		Application.OpenURL(URLRedirector.MissiliURL);
		
		FlurryAgent.Instance.logEvent("Missili Shown");
	}

	/// <summary>
	/// Hides every active submenu instead of tracking which one was opened. With none open, it only
	/// slides the buttons back.
	/// </summary>
	public void BackButton() {
		ShowButtons();
		if (m_settings.gameObject.activeSelf) m_settings.Hide();
		if (m_loveStore.gameObject.activeSelf) m_loveStore.Hide();
		if (m_webStore.gameObject.activeSelf) m_webStore.Hide();
		if (m_credits.gameObject.activeSelf) m_credits.Hide();
	}

	#endregion

	#region Buttons Animation

	private void HideButtons() {
		// Stopping running tweens first keeps a half-finished show or hide from fighting this
		// move. ignoretimescale lets the slide play even when the game is paused.
		iTween.Stop(m_playButton);
		iTween.Stop(m_buttonsBox);
		
		Hashtable args = new Hashtable();
		args.Add("time", 0.5f);
		// Local y 700 here and -450 below are the hidden positions; ShowButtons returns the two
		// objects to 0 and -270.
		args.Add("y", 700);
		args.Add("islocal", true);
		args.Add("ignoretimescale", true);
		iTween.MoveTo(m_playButton, args);
		
		// The same table is reused for the second tween with only y changed.
		args["y"] = -450;
		iTween.MoveTo(m_buttonsBox, args);
		
		m_zalreliaButton.SetActive(false);
		
		m_backButton.SetActive(true);
	}

	private void ShowButtons() {
		iTween.Stop(m_playButton);
		iTween.Stop(m_buttonsBox);
		
		Hashtable args = new Hashtable();
		args.Add("time", 0.5f);
		args.Add("y", 0);
		args.Add("islocal", true);
		args.Add("ignoretimescale", true);
		iTween.MoveTo(m_playButton, args);
		
		args["y"] = -270;
		iTween.MoveTo(m_buttonsBox, args);
		
		m_zalreliaButton.SetActive(true);
		
		m_backButton.SetActive(false);
	}

	#endregion

}
