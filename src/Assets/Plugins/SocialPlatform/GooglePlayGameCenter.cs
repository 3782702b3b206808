/*
 * Implements the Google Play social platform through Unity's Social API. Awake names the platform
 * before the base setup runs. Each override calls the base method first, then forwards to Social
 * and passes the base class's completion callback.
 */
using UnityEngine;

public class GooglePlayGameCenter : SocialPlatform 
{
	protected override void Awake()
	{
		// Set before base.Awake, so the base setup already sees the Google Play platform.
		m_activePlatform = Platform.GooglePlay;
		base.Awake();
	}
	
	public override bool IsAvailable { get { return true; } }
	
	public override bool Authenticated { get { return Social.localUser.authenticated; } }
	
	public override void Authenticate()
	{
		base.Authenticate();
		Social.localUser.Authenticate(OnAuthenticationCompleted);
	}
	
	public override void ShowAchievementsView()
	{
		base.ShowAchievementsView();
		
		// The base call still runs, but the native view opens only for a signed-in user.
		if(Authenticated)
			Social.ShowAchievementsUI();
	}
	
	public override void ShowLeaderboardsView()
	{
		base.ShowLeaderboardsView();
		
		if(Authenticated)
			Social.ShowLeaderboardUI();
	}
	
	public override void ResetAllAchievements()
	{
		base.ResetAllAchievements();
		// Reports success at once, without calling Social.
		OnResetAllAchievementsCompleted(true);
	}
	
	protected override void LoadAchievementData()
	{
		base.LoadAchievementData();
		Social.LoadAchievements(OnAchievementDataLoaded);
	}
	
	protected override void ReportScore(long score, string leaderboardId)
	{
		base.ReportScore(score, leaderboardId);
		Social.ReportScore(score, leaderboardId, OnLeaderboardScoreReported);
	}
	
	protected override void ReportProgress(string id, float progress)
	{
		base.ReportProgress(id, progress);
		Social.ReportProgress(id, progress, OnAchievementReportCompleted);
	}
}
