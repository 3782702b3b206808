// Runs the game from the start as the program does, in a temporary save folder, one test at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Host.Reset();
		Host.Echo = false;
		Application.persistentDataPath = Directory.CreateTempSubdirectory("fallinlove").FullName;
		Globals.s_levelID = 1;
		Globals.s_levelWorldIndex = 1;
		Globals.s_levelTimestamp = -1;
		Globals.s_openFromLevelSelection = Globals.s_openAllLevels = Globals.s_loadDevelopmentLevels = false;
		Globals.CurrentWorld = 0;
		Globals.ADS_ENABLED = true;
		foreach (List<LevelData> levels in new[] { Globals.Levels, Globals.HardcoreLevels, Globals.SurvivalLevels, Globals.ChristmasLevels, Globals.TreasureLevels })
			levels.Clear();
		Globals.SocialLevels.Clear();
		Billing.BillingService.Reset();
		Program.Start();
	}

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands)
			Program.Execute(command);
	}

	// The level played through Fall's touches: that many hearts, the costume, then the exit
	protected static void Complete(int hearts)
	{
		for (int i = 0; i < hearts; i++)
			Run("call Fall.OnTriggerEnter2D Heart(Clone)");
		Run("call Fall.OnTriggerEnter2D Costume(Clone)", "call Fall.OnTriggerEnter2D Exit(Clone)", "wait 2");
	}

	// That part of a test on a phone set to Italian: its texts, and numbers written with a decimal comma
	protected static void OnAnItalianPhone(Action part)
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("it-IT");
		try
		{
			part();
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	protected static string Screen { get { return Program.Show(); } }

	// Whether the screen has that line, indentation aside
	protected static bool Shows(string line) { return System.Array.Exists(Screen.Split('\n'), l => l.Trim() == line); }

	protected static bool Printed(string text) { return Host.Output.Exists(line => line.Contains(text)); }

	protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	public void Dispose()
	{
		List<string> errors = new List<string>(Host.Errors);
		Host.Reset();
		Directory.Delete(Application.persistentDataPath, true);
		Assert.Empty(errors);
	}
}
