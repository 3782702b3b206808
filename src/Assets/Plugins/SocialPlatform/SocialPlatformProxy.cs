/*
 * Static entry points that turn game counters into achievement percentages and scores and forward
 * them to SocialPlatform.Instance under fixed game-side ids.
 */
using UnityEngine;

public class SocialPlatformProxy : Object
{
	public static void CheckForHeartsAchievement(int hearts)
	{
		// Each tier's progress is hearts divided by its threshold times 100, unclamped: 60 hearts
		// gives 120, 60 and 30 for the 50, 100 and 200 tiers.
		SocialPlatform.Instance.ReportAchievementProgress("HEARTS_COLLECTED_1", hearts / 50.0f * 100.0f );
		SocialPlatform.Instance.ReportAchievementProgress("HEARTS_COLLECTED_2", hearts / 100.0f * 100.0f );
		SocialPlatform.Instance.ReportAchievementProgress("HEARTS_COLLECTED_3", hearts / 200.0f * 100.0f );
	}

	public static void ReportWorldComplete(int world)
	{
		// The id is built from the world number, so world 2 gives WORLD_COMPLETED_2, which must
		// exist in the social platform data.
		SocialPlatform.Instance.ReportAchievementProgress("WORLD_COMPLETED_" + world, 100.0f );
	}

	public static void CheckForHeartsAchievementSurvival(int hearts)
	{
		SocialPlatform.Instance.ReportAchievementProgress("HEARTS_COLLECTED_SURVIVAL_1", hearts / 10.0f * 100.0f );
		SocialPlatform.Instance.ReportAchievementProgress("HEARTS_COLLECTED_SURVIVAL_2", hearts / 20.0f * 100.0f );
		SocialPlatform.Instance.ReportAchievementProgress("HEARTS_COLLECTED_SURVIVAL_3", hearts / 50.0f * 100.0f );
	}

	public static void CheckForEnemiesKilledAchievement(int enemies)
	{
		SocialPlatform.Instance.ReportAchievementProgress("ENEMIES_KILLED_1", enemies / 20.0f * 100.0f );
		SocialPlatform.Instance.ReportAchievementProgress("ENEMIES_KILLED_2", enemies / 50.0f * 100.0f );
		SocialPlatform.Instance.ReportAchievementProgress("ENEMIES_KILLED_3", enemies / 100.0f * 100.0f );
	}

	public static void CheckLevelCompletedWithoutMoving()
	{
		// Reports only when no movement was recorded for the session.
		if(Fall.Instance.DidMoveInSession)
		{
			return;
		}

		SocialPlatform.Instance.ReportAchievementProgress("LEVEL_COMPLETED_GRAVITY_ONLY", 100.0f);
	}

	public static void ReportChestnutSupporter()
	{
		SocialPlatform.Instance.ReportAchievementProgress("CHESTNUT_SUPPORTER", 100.0f);
	}

	//LEADERBOARD
	public static void ReportTopHeartsLeaderboardScore(int hearts)
	{
		// The int count is widened to the long score; TOP_HEARTS is the game-side key mapped to a
		// platform leaderboard id.
		SocialPlatform.Instance.ReportLeaderboardScore(hearts, "TOP_HEARTS");
	}

	public static void ReportTopHeartsSurvivalLeaderboardScore(int hearts)
	{
		SocialPlatform.Instance.ReportLeaderboardScore(hearts, "TOP_HEARTS_SURVIVAL");
	}
}
