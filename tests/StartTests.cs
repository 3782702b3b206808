/*
 * Drives the game through the scripted runner and checks the splash screen, the main menu and its
 * menus, the cutscene and the texts. Each test may first store values through DataLoader before
 * Run boots the game. Run then takes commands such as wait, call, key, tap and touch. The checks
 * read the loaded scene, the Screen text, printed output and saved values. Most tests begin with a
 * 2.5 second wait: the first test shows the splash still up after 1 second and the main menu
 * loaded by 2.1.
 */
using UnityEngine;
using Xunit;

// The splash screen, the main menu and its menus, the cutscene, the texts
public class StartTests : GameTest
{
	/// <summary>
	/// The getter reads Instance on every use, so no reference outlives the Host.Reset and
	/// Program.Start restart in SettingsApplyAndAreSaved.
	/// </summary>
	static DataLoader Save { get { return DataLoader.Instance; } }

	[Fact]
	public void SplashScreenColoursTheCameraCountsBootsWithAdsAndOpensTheMainMenu()
	{
		Save.SetBool("AdsEnabled", true);
		Run("wait 1");
		// Both colours are compared as strings, which round each component, so small float
		// differences in the camera colour do not fail the check.
		Assert.Equal(new Color(0, 0.3019608f, 0.4784314f).ToString(), Camera.main.backgroundColor.ToString());
		Assert.Equal("SplashScreen", Application.loadedLevelName);
		Run("wait 1.1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// The read defaults to 1, so a result of 2 shows that a BootCount was stored.
		Assert.Equal(2, Save.GetInt("BootCount", 1));
	}

	[Fact]
	public void PlayOpensTheCutsceneUntilItIsViewedThenLevelSelection()
	{
		Run("wait 2.5", "call MainMenu.Play");
		Assert.Equal("Cutscene", Application.loadedLevelName);
		Save.SetBool("CutsceneViewed", true);
		// Going back to the main menu makes the second Play read the CutsceneViewed flag stored
		// just before it.
		Run("call LoaderManager.LoadMainMenu", "call MainMenu.Play");
		Assert.Equal("LevelSelection", Application.loadedLevelName);
	}

	[Fact]
	public void MenusOpenAndBackClosesThem()
	{
		Run("wait 2.5");
		foreach (string menu in new[] { "Settings", "Credits", "IAPs" })
		{
			Run("call MainMenu." + menu, "wait 1");
			// The IAPs menu's panel object is named LoveStore, so the ternary maps each menu to
			// the name it shows.
			Assert.True(Shows("BackButton") && Shows(menu == "IAPs" ? "LoveStore" : menu));
			Run("call MainMenu.BackButton", "wait 1");
			Assert.False(Shows("BackButton") || Shows(menu == "IAPs" ? "LoveStore" : menu));
		}
	}

	[Fact]
	public void EscapeClosesThePopupThenTheMenuThenQuits()
	{
		Run("wait 2.5", "call MainMenu.Settings", "call Settings.ShowConfirmationPopup", "wait 1", "key Escape", "wait 1");
		// The first Escape closes only the popup, which stays in the scene scaled to zero instead
		// of being removed.
		Assert.Contains("ConfirmationPopup (scale 0)", Screen);
		Run("key Escape", "wait 1");
		Assert.False(Shows("Settings"));
		Run("call MainMenu.Credits", "wait 1", "key Escape", "wait 1");
		Assert.False(Shows("Credits") || Shows("BackButton"));
		// Quit is checked false first to show that the earlier Escapes, which each had a popup or
		// menu to close, did not quit.
		Assert.False(Host.QuitRequested);
		Run("key Escape");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void LinksAndStoresOpenTheirAddresses()
	{
		Run("wait 2.5");
		foreach (string link in new[] { "Facebook", "Twitter", "Youtube", "Zalrelia", "Missili" })
		{
			Run("call MainMenu." + link);
			// Each link passes its lower-cased button name as the t parameter, so Youtube gives
			// t=youtube.
			Assert.True(Printed("OpenURL: http://www.redirect.example/kredirect.php?t=" + link.ToLower() + "&app=fallinlove&platform=google"));
		}
		Run("call WebStore.AppStore", "call WebStore.GooglePlay", "call WebStore.AmazonAppStore");
		Assert.True(Printed("OpenURL: https://itunes.apple.com/us/app/fallin-love-the-game-of-love/id887809246?mt=8"));
		Assert.True(Printed("OpenURL: https://play.google.com/store/apps/details?id=com.melvifen.fallinlove"));
		Assert.True(Printed("OpenURL: http://www.amazon.it/dp/B00M0NVKU4"));
	}

	[Fact]
	public void DevelopmentLevelsAreListedAfterKeyOOrThreeFingersOnTheRightUntilKeyI()
	{
		Save.SetBool("CutsceneViewed", true);
		Save.SetBool("IAP_UnlockAllLevels", true);
		Run("wait 2.5", "key O", "call MainMenu.Play", "wait 1");
		Assert.Contains("TotalHearts \"/57\"", Screen);
		Run("key Escape", "wait 0.5", "key I", "call MainMenu.Play", "wait 1");
		Assert.DoesNotContain("TotalHearts \"/57\"", Screen);
		// The read defaults to true, so this passes only if a false was stored.
		Assert.False(Save.GetBool("LoadDevelopmentLevels", true));
		// Three touches on the right side of the screen switch the development levels back on,
		// like key O.
		Run("key Escape", "wait 0.5", "touch right 3", "call MainMenu.Play", "wait 1");
		Assert.Contains("TotalHearts \"/57\"", Screen);
	}

	[Fact]
	public void SettingsApplyAndAreSaved()
	{
		Run("wait 2.5", "call MainMenu.Settings", "wait 1", "tap SoundOff", "tap Swipe", "tap LowSensitivity");
		Assert.True(Find<AudioSource>("AudioManager").mute);
		Assert.True(OrientationManager.Instance.UseAlternativeControls);
		Run("call MainMenu.BackButton", "wait 1", "quit");
		// Quitting, resetting the host and starting again make the checks below read only what was
		// saved.
		Host.Reset();
		Program.Start();
		Assert.False(Save.GetBool("Settings_AudioEnabled", true));
		Assert.True(Save.GetBool("Settings_AlternativeControls", false));
		// LowSensitivity stores 0.7 and HighSensitivity 0.3; the default of 0.5 in the read cannot
		// match either.
		Assert.Equal(0.7f, Save.GetFloat("Settings_AccelerometerSensitivity", 0.5f));
		Run("wait 2.5", "call MainMenu.Settings", "wait 1", "tap HighSensitivity", "call MainMenu.BackButton", "wait 1");
		Assert.Equal(0.3f, Save.GetFloat("Settings_AccelerometerSensitivity", 0.5f));
	}

	[Fact]
	public void ResetProgressClearsTheSavePurchasesAndAchievements()
	{
		Save.SetBool("CutsceneViewed", true);
		Save.SetBool("IAP_Casanova", true);
		Run("wait 2.5");
		SocialPlatform.Instance.ReportAchievementProgress("HEARTS_COLLECTED_1", 100);
		Run("call MainMenu.Settings", "wait 1", "call Settings.ShowConfirmationPopup", "call Settings.ResetGameProgresses");
		Assert.False(Save.GetBool("CutsceneViewed", false));
		Assert.False(Save.GetBool("IAP_Casanova", false));
		// The achievement file is encrypted, so it is decrypted before the search for the reported
		// achievement.
		Assert.DoesNotContain("HEARTS_COLLECTED_1", Encryptor.Decrypt(System.IO.File.ReadAllText(DataLoader.DataPath + "/AchievementData.xml")));
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void CasanovaStaysUnpaidUntilTheStorePays()
	{
		Run("wait 2.5", "call MainMenu.IAPs", "wait 1", "call LoveStore.BuyCasanova", "call LoveStore.RestoreIAPs");
		// With no purchase granted by the billing service, buying and restoring set neither flag
		// and disable no button.
		Assert.False(Save.GetBool("IAP_Casanova", false) || Save.GetBool("IAP_HardcoreWorld", false));
		Assert.DoesNotContain("[disabled]", Screen);
		Billing.BillingService.GrantForTest("casanova");
		Run("call LoveStore.RestoreIAPs");
		Assert.Contains("CasanovaButton [disabled]", Screen);
		Assert.Contains("Price \"" + LocalizationManager.Instance.GetLocalizedText("UI_IAPPURCHASED") + "\"", Screen);
		// One granted casanova purchase also sets the hardcore world flag during the restore.
		Assert.True(Save.GetBool("IAP_HardcoreWorld", false));
	}

	[Fact]
	public void CutsceneFadesInItsFramesAndATouchAtTheEndOpensLevelSelection()
	{
		Run("wait 2.5", "call MainMenu.Play", "wait 2");
		// Two seconds in, the fourth frame is present but still at alpha 0.00, so frames fade in
		// one after another.
		Assert.Contains("Frame4 sprite=cutscene_4 alpha=0.00", Screen);
		// A touch and eight seconds later the cutscene is still loaded, no frame shows a partial
		// alpha, and the last frame's audio has played. Only the next touch stores CutsceneViewed
		// and opens level selection.
		Run("touch", "wait 8");
		Assert.Equal("Cutscene", Application.loadedLevelName);
		Assert.DoesNotContain("alpha=", Screen);
		Assert.True(Printed("Audio: cutscene_4"));
		Run("touch");
		Assert.True(Save.GetBool("CutsceneViewed", false));
		Assert.Equal("LevelSelection", Application.loadedLevelName);
	}

	[Fact]
	public void ATouchSkipsTheCutsceneOnceViewed()
	{
		Save.SetBool("CutsceneViewed", true);
		Run("wait 2.5", "call LoaderManager.LoadCutscene", "wait 0.5", "touch");
		Assert.DoesNotContain("alpha=", Screen);
		// Once viewed, a touch half a second in completes the frames at once, and the first
		// frame's audio is never played.
		Assert.False(Printed("Audio: cutscene_1"));
	}

	[Fact]
	public void TextsFollowTheSystemLanguageAndFallBackToEnglish()
	{
		OnAnItalianPhone(() =>
		{
			Run("wait 2.5");
			Assert.Contains("PlayLabel \"Gioca\"", Screen);
			string quote, author, english;
			LocalizationManager.Instance.GetLocalizedQuote("COSTUME_PIRATE_QUOTE", out quote, out author);
			Run("key L");
			// Key L switches the texts to English, so the same quote key now yields a different
			// text.
			Assert.Equal("Play", LocalizationManager.Instance.GetLocalizedText("UI_PLAY"));
			LocalizationManager.Instance.GetLocalizedQuote("COSTUME_PIRATE_QUOTE", out english, out author);
			Assert.NotEqual(quote, english);
		});
	}

	[Fact]
	public void MainMenuHasARandomBackgroundBlinkingEyesAndTheParticlesRenderQueue()
	{
		Run("wait 2.5");
		// The regex accepts background_1 to background_5, so any random pick passes.
		Assert.Matches("Background sprite=background_[1-5]\n", Screen);
		Assert.Equal(3000, Find<Renderer>("HeartParticles").material.renderQueue);
		bool blinked = false;
		// Polls for at most 200 × 0.05 = 10 seconds and stops at the first frame where the left
		// eye's y scale is below 1.
		for (int i = 0; i < 200 && !blinked; i++)
		{
			Run("wait 0.05");
			blinked = Find<Transform>("LeftEye").localScale.y < 1;
		}
		Assert.True(blinked);
	}
}
