using System;
using System.IO;
using UnityEngine;
using Xunit;

// Level selection, the special worlds, playing a level, deaths, level complete, survival,
// gravity, achievements; then the rules they rest on
public class LevelTests : GameTest
{
	static readonly string[] Tutorials = { "TutorialIntro", "TutorialNormalBlock", "TutorialInvertedBlock", "TutorialGlueBlock", "TutorialEnemy" };

	static DataLoader Save { get { return DataLoader.Instance; } }

	static string Achievements { get { return Path.Combine(Application.persistentDataPath, "AchievementData.xml"); } }

	// The cutscene seen, and the tutorials too unless the test shows them, from the main menu to level selection
	static void ToLevelSelection(bool tutorialsSeen = true)
	{
		Save.SetBool("CutsceneViewed", true);
		foreach (string tutorial in Tutorials)
			Save.SetBool(tutorial, tutorialsSeen);
		Run("wait 3", "call MainMenu.Play", "wait 2");
	}

	static void Play(int level)
	{
		Run("press World1", "release World1", "wait 1", "call Level" + level + ".LoadLevel", "wait 2");
	}

	static bool Open(string level) { return GameObject.Find(level).transform.FindChild("OpenSprite").gameObject.activeSelf; }

	static int Active<T>() { return UnityEngine.Object.FindObjectsOfType(typeof(T)).Length; }

	[Fact]
	public void LevelSelectionShowsTheWorldsAndOpensTheLevelsOfOne()
	{
		ToLevelSelection();
		Assert.True(Shows("Name \"World 1\"") && Shows("TotalHearts \"/54\"") && Shows("HeartsToUnlock \"20\"") && Shows("TotalDeaths \"0\""));
		Assert.Matches("TotalTime \"\\d\\d:\\d\\d:\\d\\d\"", Screen);
		Run("key K");
		Assert.Equal(2, Find<WorldMenu>("WorldMenu").CurrentWorldFocus);
		Run("press World1", "release World1", "wait 1");
		Assert.Equal(18, Active<LevelSelectionButton>());
		Assert.True(Open("Level1") && !Open("Level2") && Shows("Number \"1\""));
		Run("call LevelSelection.BackButtonPressed", "wait 1");
		Assert.Equal(0, Active<LevelSelectionButton>());
		Run("call LevelSelection.BackButtonPressed");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void SpecialWorldsOpenTheirPopupsOrTheirScenes()
	{
		ToLevelSelection();
		Run("press WorldHardcore", "release WorldHardcore", "wait 1");
		Assert.True(Shows("HardcorePopup") && !Shows("WorldGrid"));
		Save.SetBool("IAP_HardcoreWorld", true);
		Run("key Escape", "wait 1", "press WorldHardcore", "release WorldHardcore", "wait 1");
		Assert.Equal(18, Active<LevelSelectionButton>());
		Assert.Equal(Globals.HARDCORE_WORLD_ID, Globals.CurrentWorld);
		Run("key Escape", "wait 1", "press WorldSocial", "release WorldSocial", "wait 1");
		Assert.True(Shows("SocialPopup"));
		Run("call SocialPopup.Hide", "press WorldSurvival", "release WorldSurvival", "wait 1");
		Assert.True(Shows("SurvivalPopup"));
		Run("key Escape", "wait 1", "press WorldSurvival", "release WorldSurvival");
		Assert.Equal("SurvivalLevel", Application.loadedLevelName);
		Assert.Contains(Globals.s_levelID, new[] { 7, 8, 9 });
		foreach (string world in new[] { "Christmas", "Treasure", "LoveCards" })
		{
			Run("call LoaderManager.LoadLevelSelection", "wait 2", "press World" + world, "release World" + world);
			Assert.Equal(world == "LoveCards" ? world : world + "World", Application.loadedLevelName);
		}
	}

	[Fact]
	public void ALevelIsBuiltFromItsDataAndItsCompletionIsSaved()
	{
		Save.SetInt("LastLevelOpenedWorld_1", 6);
		ToLevelSelection();
		Play(6);
		foreach (string part in new[] { "StaticBlock(Clone)", "DynamicBlockGroup", "InvertedBlockGroup", "GlueBlockGroup", "Heart(Clone)", "Costume(Clone) sprite=Pirate", "Exit(Clone)", "Spike(Clone)", "Enemy sprite=enemy", "SpecialHeart(Clone)", "Fall(Clone)" })
			Assert.Contains(part, Screen);
		Run("call Fall.OnTriggerEnter2D Exit(Clone)");
		Assert.True(Shows("Balloon sprite=balloon_costume"));
		Run("call Fall.OnTriggerExit2D Exit(Clone)");
		Assert.False(Shows("Balloon sprite=balloon_costume"));
		Complete(2);
		Assert.Single(Array.FindAll(Screen.Split('\n'), line => line.Trim() == "Heart(Clone) sprite=heart"));
		Transform costume = Find<DecorativeObject>("Costume(Clone)").transform;
		Assert.True(costume.parent == Fall.Instance.transform && costume.localPosition == new Vector3(0.1f, 0.3f, 0));
		Assert.True(Save.GetBool("World_1_Level_6_Completed") && Shows("LevelComplete"));
		Assert.Equal(2, Save.GetInt("World_1_Level_6_Hearts", 0));
		Assert.Equal(7, Save.GetInt("LastLevelOpenedWorld_1", 1));
		Assert.Equal("Pirate", Save.GetString("CostumeCollected_1_6", null));
		Assert.True(Printed("OnAchievementReportCompleted(HEARTS_COLLECTED_1, 4, True)") && Printed("OnLeaderboardScoreReported: True"));
		Assert.True(Printed("Flurry: Level Complete {World=1, Level=6, Hearts=2}") && Printed("Game data saved successfully!"));
	}

	// On a phone whose numbers take a decimal comma: the level's fractions (respawn 2.5 s, costume at 0.1,0.3) still read right
	[Fact]
	public void FallDiesOnSpikesAndAnEnemyADynamicBlockLandsOnComesBack()
	{
		OnAnItalianPhone(() =>
		{
			Save.SetInt("LastLevelOpenedWorld_1", 6);
			ToLevelSelection();
			Play(6);
			Assert.Equal(new Vector3(0.1f, 0.3f, 0), Find<DecorativeObject>("Costume(Clone)").m_localPosition);
			GameObject enemy = GameObject.Find("Enemy");
			Run("call Enemy.OnTriggerEnter2D DynamicBlock(Clone)");
			Assert.False(enemy.activeSelf);
			Assert.Equal(1, Save.GetInt("EnemiesKilled", 0));
			Assert.True(Printed("OnAchievementReportCompleted(ENEMIES_KILLED_1, 5, True)"));
			Run("wait 2.6");
			Assert.True(enemy.activeSelf);
			Assert.True((enemy.transform.parent.position - enemy.transform.position).magnitude < 0.2f);
			Run("call Fall.OnTriggerEnter2D Spike(Clone)", "wait 1.1");
			Assert.Equal(1, Save.GetTotalDeaths());
			Assert.Equal(2, Host.Output.FindAll(line => line == "Scene loaded: Level").Count);
		});
	}

	[Fact]
	public void FallTouchingAnEnemyDiesAndTheEnemyStays()
	{
		Save.SetInt("LastLevelOpenedWorld_1", 6);
		ToLevelSelection();
		Play(6);
		Run("call Enemy.OnTriggerEnter2D Fall(Clone)", "call Fall.OnTriggerEnter2D Enemy");
		Assert.True(Shows("Enemy sprite=enemy") && !Shows("Fall(Clone) sprite=fall"));
		Assert.Equal(0, Save.GetInt("EnemiesKilled", 0));
		Assert.Equal(1, Save.GetTotalDeaths());
	}

	[Fact]
	public void TheLevelCompleteScreenShowsHeartsAndQuoteAndLeadsOn()
	{
		ToLevelSelection();
		Play(1);
		Complete(2);
		Assert.Equal(0.86f, Find<UI2DSprite>("Heart2").color.r);
		Assert.Equal(0.341f, Find<UI2DSprite>("Heart3").color.r);
		string quote = Find<UILabel>("Quote").text;
		Assert.True(quote.Length > 0 && quote == LevelManager.Instance.m_quote);
		Assert.True(Shows("NextLevelButton") && !Shows("RetryLevelButton"));
		Run("call LevelComplete.ShareToFacebook");
		Assert.Contains(FB.Posts, post => post.StartsWith("Fall in Love: " + quote));
		Run("call LevelComplete.LoadNextLevel", "wait 2");
		Assert.Equal(2, Globals.s_levelWorldIndex);
		Assert.True(Printed("Loading Level_2 from Resources"));
		Run("key Escape", "key Escape", "wait 2");
		Assert.Equal(18, Active<LevelSelectionButton>());
		Assert.True(Open("Level2") && !Open("Level3") && !Shows("Game"));
	}

	[Fact]
	public void SurvivalPutsEachNewHeartOnAnEmptyBlockAndShowsTheResults()
	{
		Save.SetBool("SurvivalPopupShown", true);
		ToLevelSelection();
		Run("press WorldSurvival", "release WorldSurvival", "wait 2", "call Fall.OnTriggerEnter2D Heart(Clone)", "call Fall.OnTriggerEnter2D Heart(Clone)");
		Assert.Equal(10, SurvivalLogic.Instance.m_emptyBlocks.Count);
		foreach (Transform t in GameObject.Find("World").transform)
			if (t.name == "Heart(Clone)")
				Assert.Contains(t.position, SurvivalLogic.Instance.m_emptyBlocks);
		Assert.Single(Array.FindAll(Screen.Split('\n'), line => line == "  Heart(Clone) sprite=heart"));
		LevelManager.Instance.Kill(Fall.Instance.gameObject);
		Run("wait 3");
		Assert.True(Shows("Score \"2\"") && Shows("Record \"2\"") && Shows("RetryButton") && Shows("LevelSelectionButton"));
		Assert.True(Find<ParticleSystem>("HeartParticles").isPlaying);
		Assert.True(Social.Scores.ContainsValue(2));
		Run("call LevelCompleteSurvival.RetryLevel", "wait 2", "call Fall.OnTriggerEnter2D Heart(Clone)");
		LevelManager.Instance.Kill(Fall.Instance.gameObject);
		Run("wait 3");
		Assert.True(Shows("Score \"1\"") && Shows("Record \"2\""));
	}

	[Fact]
	public void TiltingTurnsGravityTheHudAndFallsCollider()
	{
		ToLevelSelection();
		Play(1);
		Run("tilt LandscapeRight", "wait 0.5");
		Assert.Equal(new Vector2(-1, 0), PhysicsManager.Instance.GravityDirectionVector);
		Assert.Equal(new Vector2(-9.81f, 0), Physics2D.gravity);
		Assert.True(Shows("PauseButtonLandscapeRight") && !Shows("PauseButtonLandscapeLeft"));
		Assert.Equal(new Vector2(0.36f, 0.8f), Find<BoxCollider2D>("Fall(Clone)").size);
		Run("tilt Portrait", "wait 0.5");
		Assert.Equal(new Vector2(0.4f, 0.72f), Find<BoxCollider2D>("Fall(Clone)").size);
	}

	[Fact]
	public void AchievementsAreReportedSavedEncryptedShownAndReset()
	{
		ToLevelSelection();
		Assert.True(SocialPlatform.Instance.Authenticated);
		Play(1);
		Complete(2);
		Assert.True(File.Exists(Achievements) && File.Exists(Achievements.Replace(".xml", "_backup.xml")));
		Assert.DoesNotContain("HEARTS_COLLECTED_1", File.ReadAllText(Achievements));
		Assert.Contains("id = \"HEARTS_COLLECTED_1\" progress = \"4\" synced = \"True\"", Encryptor.Decrypt(File.ReadAllText(Achievements)));
		Run("call LoaderManager.LoadMainMenu", "wait 1", "call MainMenu.Achievements", "call MainMenu.Leaderboards");
		Assert.True(Printed("Social: achievements [") && Printed("Social: leaderboards ["));
		Run("call Settings.ResetGameProgresses");
		Assert.DoesNotContain("HEARTS_COLLECTED_1", Encryptor.Decrypt(File.ReadAllText(Achievements)));
	}

	[Fact]
	public void AReportThatFailsStaysPendingUntilTheNextSignIn()
	{
		ToLevelSelection();
		Social.localUser.authenticated = false;
		Play(1);
		Complete(2);
		Assert.True(Printed("OnAchievementReportCompleted(HEARTS_COLLECTED_1, 4, False)"));
		Assert.Contains("id = \"HEARTS_COLLECTED_1\" progress = \"4\" synced = \"False\"", Encryptor.Decrypt(File.ReadAllText(Achievements)));
		Run("call LoaderManager.LoadMainMenu", "wait 1");
		Assert.True(Printed("OnAchievementReportCompleted(HEARTS_COLLECTED_1, 4, True)"));
		Assert.Contains("id = \"HEARTS_COLLECTED_1\" progress = \"4\" synced = \"True\"", Encryptor.Decrypt(File.ReadAllText(Achievements)));
	}

	[Fact]
	public void ASecondWorldIsLockedUntilTwentyHeartsOpenIt()
	{
		for (int i = 1; i <= 6; i++)
			Save.SetInt("World_1_Level_" + i + "_Hearts", 3);
		ToLevelSelection();
		Assert.True(Shows("HeartsToUnlock \"2\"") && !Shows("Name \"World 2\""));
		Run("press World2", "release World2", "wait 1");
		Assert.Equal(0, Active<LevelSelectionButton>());
		Save.SetInt("World_1_Level_7_Hearts", 2);
		Run("call LevelSelection.BackButtonPressed", "wait 1", "call MainMenu.Play", "wait 2");
		Assert.True(Shows("Name \"World 2\""));
		Run("press World2", "release World2", "wait 1");
		Assert.Equal(2, Globals.CurrentWorld);
		Assert.Equal(18, Active<LevelSelectionButton>());
	}

	[Fact]
	public void ReplayingKeepsTheLastOpenedLevelAndTheBestHearts()
	{
		ToLevelSelection();
		Play(1);
		Complete(2);
		foreach (int[] play in new[] { new[] { 2, 1 }, new[] { 1, 1 } })
		{
			Run("call LevelComplete.LoadLevelSelection", "wait 2", "call Level" + play[0] + ".LoadLevel", "wait 2");
			Complete(play[1]);
		}
		Assert.Equal(3, Save.GetInt("LastLevelOpenedWorld_1", 1));
		Assert.Equal(2, Save.GetInt("World_1_Level_1_Hearts", 0));
		Run("call LevelComplete.LoadLevelSelection", "wait 2", "call Level1.LoadLevel", "wait 2");
		Complete(3);
		Run("call LevelComplete.LoadLevelSelection", "wait 2");
		Assert.Equal(3, Save.GetInt("World_1_Level_1_Hearts", 0));
		Assert.Equal(4, Save.GetInt("TotalHeartsCollected", 0));
		Assert.True(Open("Level3") && !Open("Level4") && Shows("TotalHearts \"4\"") && Shows("Heart3 sprite=heart"));
	}

	[Fact]
	public void CompletingTheLastLevelLeftCompletesTheWorld()
	{
		for (int i = 1; i <= 17; i++)
			Save.SetBool("World_1_Level_" + i + "_Completed", true);
		Save.SetInt("LastLevelOpenedWorld_1", 18);
		ToLevelSelection();
		Play(18);
		Assert.False(Save.GetBool("World_Completed_1"));
		Complete(0);
		Assert.True(Save.GetBool("World_Completed_1") && Save.CheckForWorldCompleted(1) && !Save.CheckForWorldCompleted(2));
		Assert.True(Printed("OnAchievementReportCompleted(WORLD_COMPLETED_1, 100, True)"));
	}

	[Fact]
	public void TutorialsShowOnceInOrder()
	{
		Save.SetInt("LastLevelOpenedWorld_1", 6);
		ToLevelSelection(false);
		Play(6);
		foreach (string tutorial in Tutorials)
		{
			Assert.Equal(new[] { tutorial }, Array.ConvertAll(Array.FindAll(Screen.Split('\n'), line => line.Contains("Tutorial")), line => line.Trim()));
			Assert.True(LevelManager.Instance.IsPaused);
			Run("call " + tutorial + ".Hide", "wait 1");
		}
		Run("wait 1");
		Assert.False(LevelManager.Instance.IsPaused);
		Run("key Escape", "key Escape", "wait 2", "call Level6.LoadLevel", "wait 2");
		Assert.DoesNotContain("Tutorial", Screen);
		Assert.False(LevelManager.Instance.IsPaused);
	}

	[Fact]
	public void PlayIsHeldUntilTheDeviceIsInLandscape()
	{
		ToLevelSelection();
		Run("tilt Portrait");
		Play(1);
		Assert.True(Shows("ResetOrientation") && !Shows("Game") && LevelManager.Instance.IsPaused);
		Run("tilt LandscapeLeft", "wait 1.5");
		Assert.True(!Shows("ResetOrientation") && Shows("Game") && !LevelManager.Instance.IsPaused);
	}

	[Fact]
	public void GravityTurnsOnlyWhenTheWorldIsIdleAndNotPaused()
	{
		Save.SetInt("LastLevelOpenedWorld_1", 2);
		ToLevelSelection();
		Play(2);
		Rigidbody2D block = Find<Rigidbody2D>("DynamicBlockGroup");
		block.velocity = new Vector2(0, -3);
		Run("tilt LandscapeRight", "wait 0.5");
		Assert.Equal(new Vector2(0, -1), PhysicsManager.Instance.GravityDirectionVector);
		block.velocity = Vector2.zero;
		Run("wait 0.1");
		Assert.Equal(new Vector2(-1, 0), PhysicsManager.Instance.GravityDirectionVector);
		Run("key Menu", "tilt PortraitUpsideDown", "wait 0.5");
		Assert.Equal(new Vector2(-1, 0), PhysicsManager.Instance.GravityDirectionVector);
		Run("key Menu", "wait 0.1");
		Assert.Equal(new Vector2(0, 1), PhysicsManager.Instance.GravityDirectionVector);
	}

	[Fact]
	public void EscapeInLevelSelectionClosesThePopupThenTheLevelsThenLeaves()
	{
		ToLevelSelection();
		Run("press WorldHardcore", "release WorldHardcore", "wait 1", "key Escape", "wait 1");
		Assert.True(!Shows("HardcorePopup") && Shows("WorldGrid"));
		Run("press World1", "release World1", "wait 1", "key Escape", "wait 1");
		Assert.True(Shows("WorldGrid") && Active<LevelSelectionButton>() == 0);
		Run("key Escape");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void ACorruptAchievementsFileIsReadFromItsBackup()
	{
		ToLevelSelection();
		Play(1);
		Complete(2);
		File.WriteAllText(Achievements, "corrupt");
		Assert.Empty(Host.Errors);
		Host.Reset();
		Program.Start();
		Run("wait 3");
		Assert.True(Printed("File corrupted, trying to load backup.") && Printed("Loading achievement: HEARTS_COLLECTED_1, 4,  True"));
		Assert.Contains("HEARTS_COLLECTED_1", Encryptor.Decrypt(File.ReadAllText(Achievements)));
	}
}
