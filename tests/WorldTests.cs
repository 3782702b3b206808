/*
 * Plays the love cards, Christmas, treasure and social worlds through the same scripted runner and
 * checks what each level button shows. Serve starts a local game server on a free loopback port
 * and routes the game's web host to it through WWW_HOSTS. Dispose clears that routing and closes
 * the server before the base cleanup. Enter boots to level selection with the cutscene marked as
 * seen and presses a world button. Shown reduces a level button to a string: "closed", an empty
 * string for an open button with nothing shown, or the costume sprite name followed by the active
 * heart names.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The love cards and the Christmas, treasure and social worlds (the last with the server stand-in
// on a free loopback port); then the rules they rest on
public class WorldTests : GameTest, IDisposable
{
	/// <summary>
	/// Stays null unless a test calls Serve; Dispose checks for this.
	/// </summary>
	HttpListener m_server;

	static DataLoader Save { get { return DataLoader.Instance; } }

	// The game server stand-in on a free loopback port, which WWW reaches through WWW_HOSTS; its data, or that folder's
	void Serve(string data = null)
	{
		// Binding port 0 lets the system pick a free port, which is read and released so
		// GameServer can bind it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		// Without a data folder, the server reads the data folder beside the test assembly.
		m_server = GameServer.Start(port, data ?? Path.Combine(AppContext.BaseDirectory, "data"));
		Environment.SetEnvironmentVariable("WWW_HOSTS", "appservice.example=127.0.0.1:" + port);
	}

	/// <summary>
	/// This hides the base Dispose, so it must call base.Dispose itself. Clearing WWW_HOSTS keeps
	/// later tests from routing to this closed port.
	/// </summary>
	public new void Dispose()
	{
		Environment.SetEnvironmentVariable("WWW_HOSTS", null);
		if (m_server != null)
			m_server.Close();
		base.Dispose();
	}

	// From the start (the cutscene seen) to level selection, then a press on that world's button
	static void Enter(string world)
	{
		Save.SetBool("CutsceneViewed", true);
		// A world opens on a press followed by a release, not on the press alone.
		Run("wait 3", "call MainMenu.Play", "wait 2", "press World" + world, "release World" + world, "wait 1");
	}

	// The level played to its exit with the costume and that many hearts, then back to its selection
	static void CompleteToLevelSelection(int hearts)
	{
		Complete(hearts);
		// Runs after Complete(hearts), then returns to the world's level selection after a one
		// second wait.
		Run("call LevelComplete.LoadLevelSelection", "wait 1");
	}

	// What a level button shows when open: the costume's sprite and the hearts; else "closed"
	static string Shown(string level)
	{
		Transform open = GameObject.Find(level).transform.FindChild("OpenSprite");
		// An inactive OpenSprite child marks the level as closed, whatever its other children
		// show.
		if (!open.gameObject.activeSelf)
			return "closed";
		string shown = "";
		// Each active child adds its name, except Costume, which adds its sprite's name; for
		// example "Chef Heart1 Heart2 Heart3".
		foreach (Transform part in open)
			if (part.gameObject.activeSelf)
				shown += " " + (part.name == "Costume" ? part.GetComponent<UI2DSprite>().sprite2D.name : part.name);
		return shown.Trim();
	}

	[Fact]
	public void LoveCardsShowACostumeWithItsQuoteShareItAndGoBack()
	{
		Enter("LoveCards");
		Assert.True(Shows("Costume sprite=Pirate"));
		// The cards start at Pirate, and Next moves to Cowboy.
		Run("call LoveCardGenerator.Next");
		string quote, author;
		LocalizationManager.Instance.GetLocalizedQuote("COSTUME_COWBOY_QUOTE", out quote, out author);
		Assert.True(Shows("Costume sprite=Cowboy") && Shows("QuoteLabel \"" + quote + "\"") && Shows("AuthorLabel \"" + author + "\""));
		Run("call LoveCardGenerator.ShareToFacebook");
		Assert.True(Printed("Facebook post: Fall in Love: " + quote + " - " + author));
		Run("call LoveCardGenerator.BackButtonPressed", "wait 1");
		Assert.Equal("LevelSelection", Application.loadedLevelName);
	}

	[Fact]
	public void ChristmasWorldOpensItsTenLevelsAfterTheCountdownAndPlaysOne()
	{
		Enter("Christmas");
		Assert.Equal(10, UnityEngine.Object.FindObjectsOfType(typeof(ChristmasLevelSelectionButton)).Length);
		for (int i = 1; i <= 10; i++)
			Assert.True(Shown("Level" + i) == "" && Shows("LevelLabel \"" + i + "\""));
		Assert.False(Shows("Countdown sprite=countdown"));
		Run("call Level3.LoadLevel", "wait 2");
		Assert.Equal(Globals.CHRISTMAS_WORLD_ID, Globals.CurrentWorld);
		// The third Christmas button loads the resource named Level_2 and dresses the player as
		// Santa.
		Assert.True(Printed("Loading Level_2 from Resources") && Shows("Costume(Clone) sprite=Santa"));
	}

	[Fact]
	public void TreasureWorldOpensTheLevelsWhoseSpecialHeartIsCollectedAndPlaysOne()
	{
		Save.SetBool("SpecialHeartCollected_Emerald", true);
		Enter("Treasure");
		Assert.True(Shows("Decoration sprite=treasure_ruby") && Shows("Decoration sprite=treasure_emerald") && Shows("Decoration sprite=treasure_sapphire"));
		// Only the emerald heart is collected, so only the second of the three treasure levels is
		// open.
		Assert.Equal(new[] { "closed", "", "closed" }, new[] { Shown("Level1"), Shown("Level2"), Shown("Level3") });
		Run("call Level2.LoadLevel", "wait 2");
		Assert.Equal(Globals.TREASURE_WORLD_ID, Globals.CurrentWorld);
		Assert.True(Printed("Loading Level_11 from Resources") && Shows("Costume(Clone) sprite=Cowboy"));
	}

	[Fact]
	public void ASpecialHeartCollectedInALevelOpensItsTreasureLevel()
	{
		// Opening level 4 of world 1 in the save lets the test load it directly.
		Save.SetInt("LastLevelOpenedWorld_1", 4);
		Enter("1");
		Run("call Level4.LoadLevel", "wait 2");
		// Calling the trigger with the special heart collects it, and the heart leaves the screen.
		Run("call Fall.OnTriggerEnter2D SpecialHeart(Clone)");
		Assert.False(Shows("SpecialHeart(Clone) sprite=special_heart"));
		CompleteToLevelSelection(0);
		Assert.True(Save.GetBool("SpecialHeartCollected_Ruby"));
		Run("call LevelSelection.BackButtonPressed", "wait 1", "press WorldTreasure", "release WorldTreasure", "wait 1");
		// The ruby heart saved on completion opens the first treasure level.
		Assert.Equal(new[] { "", "closed" }, new[] { Shown("Level1"), Shown("Level2") });
	}

	[Fact]
	public void ACompletedLevelShowsItsHeartsAndCostume()
	{
		// Save keys have the form World_<id>_Level_<n>_Completed and _Hearts. Here 102 drives the
		// Christmas button and 103 the treasure button. The treasure level also needs its sapphire
		// heart to be open. Its stored heart count of 3 shows three heart sprites.
		Save.SetBool("World_102_Level_3_Completed", true);
		Save.SetInt("World_102_Level_3_Hearts", 2);
		Save.SetBool("SpecialHeartCollected_Sapphire", true);
		Save.SetBool("World_103_Level_3_Completed", true);
		Save.SetInt("World_103_Level_3_Hearts", 3);
		Enter("Christmas");
		Assert.Equal(new[] { "Santa Heart1 Heart2", "" }, new[] { Shown("Level3"), Shown("Level4") });
		Run("call ChristmasLevelSelection.BackButtonPressed", "wait 2", "press WorldTreasure", "release WorldTreasure", "wait 1");
		Assert.Equal("Chef Heart1 Heart2 Heart3", Shown("Level3"));
	}

	[Fact]
	public void TheCardIndexWrapsBothWays()
	{
		// Previous from the first card wraps to the last card, Astronaut, and Next wraps back to
		// Pirate.
		Run("wait 3", "call LoaderManager.LoadLoveCardsWorld", "wait 1", "call LoveCardGenerator.Previous");
		Assert.True(Shows("Costume sprite=Astronaut"));
		Run("call LoveCardGenerator.Next");
		Assert.True(Shows("Costume sprite=Pirate"));
	}

	[Fact]
	public void SocialWorldShowsTheServersTotalLocksLevelsByTheirLimitAndPlaysOneFromTheServer()
	{
		Serve();
		Enter("Social");
		Assert.True(Shows("SocialPopup"));
		Run("call SocialPopup.Hide", "wait 1", "press WorldSocial", "release WorldSocial", "wait 1");
		// The totals of 25 and 60 come from the server data; the third level stays closed at that
		// total.
		Assert.True(Shows("TotalHeartsLabel \"25\"") && Shows("HeartsLimitLabel \"60\""));
		Assert.Equal(new[] { "", "", "closed" }, new[] { Shown("Level1"), Shown("Level2"), Shown("Level3") });
		Run("call Level1.LoadLevel", "wait 2");
		Assert.True(Printed("Loading Level_1001 from Network") && Shows("Costume(Clone) sprite=Pirate"));
	}

	[Fact]
	public void HeartsSentToTheServerRaiseTheSocialTotal()
	{
		Serve();
		// Storing SocialPopupShown skips the popup that the first visit would show.
		Save.SetBool("SocialPopupShown", true);
		Enter("Social");
		Run("call Level2.LoadLevel", "wait 2");
		CompleteToLevelSelection(3);
		Assert.True(Shows("TotalHeartsLabel \"25\"") && Shown("Level2") == "Chef Heart1 Heart2 Heart3");
		Run("call SocialLevelSelection.BackButtonPressed", "wait 2");
		// The world's own label still shows 25; the main level selection shows 28, which is 25
		// plus the 3 hearts sent, and re-entering the world shows 28 too.
		Assert.True(Shows("TotalHearts \"28\""));
		Run("press WorldSocial", "release WorldSocial", "wait 1");
		Assert.True(Shows("TotalHeartsLabel \"28\"") && Shown("Level3") == "closed");
	}

	[Fact]
	public void AFetchedLevelWithoutACostumeIsStillBuilt()
	{
		// Copies the server data into its own folder and removes the costume element from
		// level_1001.xml, so the fetched level has no costume.
		string data = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "server")).FullName;
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data")))
			File.Copy(file, Path.Combine(data, Path.GetFileName(file)));
		string level = Path.Combine(data, "level_1001.xml");
		File.WriteAllText(level, Regex.Replace(File.ReadAllText(level), "<costume.*</costume>", ""));
		Serve(data);
		Save.SetBool("SocialPopupShown", true);
		Enter("Social");
		Run("call Level1.LoadLevel", "wait 2");
		Assert.True(Shows("Fall(Clone) sprite=fall") && !Screen.Contains("Costume(Clone)"));
	}

	[Fact]
	public void WithNoServerAnsweringALevelLeadsBackAndTheSocialWorldStaysClosed()
	{
		Serve();
		Save.SetBool("SocialPopupShown", true);
		Enter("Social");
		// The server is closed after the world has loaded, so only the level fetch goes
		// unanswered.
		m_server.Close();
		Run("call Level1.LoadLevel", "wait 2");
		Assert.True(Printed("Loading Level_1001 from Network"));
		// The failed fetch leaves the game in the social world instead of starting the level.
		Assert.Equal("SocialWorld", Application.loadedLevelName);
		Run("call SocialLevelSelection.BackButtonPressed", "wait 2", "press WorldSocial", "release WorldSocial", "wait 1");
		// With no answer, pressing the social world shows the popup again and the game stays on
		// level selection.
		Assert.True(Shows("SocialPopup"));
		Assert.Equal("LevelSelection", Application.loadedLevelName);
	}
}
