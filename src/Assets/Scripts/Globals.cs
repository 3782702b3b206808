/*
 * Holds build constants and process-wide static state that outlives scenes: the target platform,
 * premium and version values, package ids for special worlds, the level to load next with its
 * timestamp, debug switches and loaded level lists. FetchLevelDataRealtime reads s_levelID and
 * s_levelTimestamp in Awake, so they must be set before that object wakes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Globals {
    public enum Platform {
        iOS,
        GooglePlay,
        Webplayer
    }

    // Runtime platform
    public const Platform RUNTIME_PLATFORM = Platform.GooglePlay;

    // Premium
    public const bool IS_FULL_PREMIUM = false;

    // Version number
    public const int VERSION_NUMBER = 13;

    // Server URL
    public const string SERVER_URL = @"http://appservice.example/fallinlove/";

    // Level packages
    public const int HARDCORE_WORLD_ID = 99;
    public const int SURVIVAL_WORLD_ID = 100;
    public const int SOCIAL_WORLD_ID = 101;
    public const int CHRISTMAS_WORLD_ID = 102;
    public const int TREASURE_WORLD_ID = 103;

    // Current level to load
    public static int s_levelID = 1;

    // Level indices for world
    public static int s_levelWorldIndex = 1;

    // Level timestamp
    public static int s_levelTimestamp = -1;

    // Debug
    public static bool s_openFromLevelSelection = false;
    public static bool s_openAllLevels = false;
    public static bool s_loadDevelopmentLevels = false;

    // World index
    public static int CurrentWorld = 0;

    // Loaded levels
    public static List<LevelData> Levels = new List<LevelData>();
    /// <summary>
    /// One list per package, matching the package ids above; social levels use the derived
    /// LevelDataSocial type.
    /// </summary>
    public static List<LevelData> HardcoreLevels = new List<LevelData>();
    public static List<LevelData> SurvivalLevels = new List<LevelData>();
    public static List<LevelData> ChristmasLevels = new List<LevelData>();
    public static List<LevelData> TreasureLevels = new List<LevelData>();

    // Social levels data
    public static List<LevelDataSocial> SocialLevels = new List<LevelDataSocial>();

    // Ads
    public static bool ADS_ENABLED = true;
}
