/*
 * Runs one level's lifecycle as a single scene object. It starts paused and waits for level data.
 * It then shows each pending tutorial and waits for landscape-left orientation before unpausing
 * and raising onLevelStarted. Hearts, the costume, the exit and kills are reported to it;
 * completing a level writes progress and heart totals through DataLoader, reports to the social
 * platform, saves and shows the level-complete page. Pause drives TimeUtility and raises
 * onGamePaused, while the m_levelStarted, m_levelCompleted and m_isFallDead flags gate hardware
 * keys, repeat completion and repeat deaths.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour {

	#region Delegates
	public delegate void GamePaused(bool paused);
	public delegate void LevelStarted();
	#endregion
	
	#region Events
	/// <summary>
	/// Raised by every Pause call with the new state, including the initial pause made in Awake.
	/// </summary>
	public static event GamePaused onGamePaused;
	public static event System.Action onHeartCollected;
	/// <summary>
	/// Raised at the end of WaitForDefaultOrientation, after the game is unpaused and another half
	/// second of real time has passed.
	/// </summary>
	public static event LevelStarted onLevelStarted;
	#endregion
	
	#region Properties
	public static LevelManager Instance {
		get { return _instance; }
	}

	public bool IsFallDead {
		get { return m_isFallDead; }
	}

	public bool IsChristmasWorld {
		get { return Globals.CurrentWorld == Globals.CHRISTMAS_WORLD_ID; }
	}
	
	public bool IsTreasureWorld {
		get { return Globals.CurrentWorld == Globals.TREASURE_WORLD_ID; }
	}
	
	public bool IsSocialWorld {
		get { return Globals.CurrentWorld == Globals.SOCIAL_WORLD_ID; }
	}

	public bool IsSurvivalMode {
		get { return Globals.CurrentWorld == Globals.SURVIVAL_WORLD_ID; }
	}

	public bool IsPaused {
		get { return m_paused; }
	}

	public int HeartsCollected {
		get { return m_heartsCollected; }
	}
	
	/// <summary>
	/// True when every cached gravity body moves slower than 1 unit per second; destroyed bodies
	/// compare equal to null and are skipped, and an empty list counts as idle. Example: speeds 0.3
	/// and 1.2 give false.
	/// </summary>
	public bool IsWorldIdle {
		get {
			bool isIdle = true;
			foreach(Rigidbody2D body in m_gravityObjects) {
				if(body == null)
					continue;
				isIdle &= body.velocity.magnitude < 1;
			}
			return isIdle;
		}
	}
	
	/// <summary>
	/// Matches the GameObject name exactly; the cache is filled only once level data has loaded, so
	/// before that this and the two checks below return false.
	/// </summary>
	public bool HasNormalBlocks {
		get { 
			bool hasIt = false;
			foreach (Rigidbody2D body in m_gravityObjects) {
				if(body.name.Equals("DynamicBlockGroup")) {
					hasIt = true;
					break;
				}
			}
			return hasIt;
		}
	}

	public bool HasInvertedBlocks {
		get { 
			bool hasIt = false;
			foreach (Rigidbody2D body in m_gravityObjects) {
				if(body.name.Equals("InvertedBlockGroup")) {
					hasIt = true;
					break;
				}
			}
			return hasIt;
		}
	}

	public bool HasGlueBlocks {
		get { 
			bool hasIt = false;
			foreach (Rigidbody2D body in m_gravityObjects) {
				if(body.name.Equals("GlueBlockGroup")) {
					hasIt = true;
					break;
				}
			}
			return hasIt;
		}
	}

	/// <summary>
	/// Unlike the block checks, this searches the whole scene by name on each call instead of using
	/// the cached bodies.
	/// </summary>
	public bool HasEnemies {
		get { 
			GameObject enemies = GameObject.Find("EnemyGroup");
			return enemies != null;
		}
	}
	
	public int WalkableLayerMask {
		get { return m_walkableLayerMask; }
	}

	#endregion

	#region Public Members

	public string m_quote;
	public string m_quoteSource;
	#endregion

	#region Private Members
	static LevelManager _instance = null;
	
	private bool m_isFallDead;
	private bool m_costumeCollected;
	private int m_heartsCollected;
	/// <summary>
	/// Empty means no special heart was taken; ExitReached records the id only when it is
	/// non-empty.
	/// </summary>
	private string m_specialHeartCollected = string.Empty;
	private bool m_paused;
	private bool m_levelStarted;
	private bool m_tutorialDismissed;
	private bool m_levelCompleted;
	/// <summary>
	/// Captured on each pause and handed back to OrientationManager on resume.
	/// </summary>
	private DeviceOrientation m_lastOrientation;
	private int m_walkableLayerMask;
	/// <summary>
	/// Rigidbodies of the GravityObjects found by LoadGravityObjects; the tutorial checks and
	/// IsWorldIdle read this cache.
	/// </summary>
	private List<Rigidbody2D> m_gravityObjects = new List<Rigidbody2D>();
	#endregion

	#region ManagedAudioClip
	[SerializeField]
	private AudioClip m_levelCompleteSFX;
	#endregion
	#region MonoBehaviour

	/// <summary>
	/// A second LevelManager destroys its own GameObject, so the first one keeps the static
	/// instance. Time is stopped at once; the level only runs after WaitForDefaultOrientation calls
	/// Pause(false).
	/// </summary>
	void Awake() {
		if(_instance != null) {
			Destroy(gameObject);
			return;
		}

		_instance = this;
		m_costumeCollected = false;
		m_isFallDead = false;
		
		// Mask with only the Walkable layer's bit set; for example, layer 8 gives 256.
		m_walkableLayerMask = 1 << LayerMask.NameToLayer("Walkable");
		
		Pause(true);
	}
	
	private void LoadGravityObjects() {
		GravityObject[] objects = FindObjectsOfType(typeof(GravityObject)) as GravityObject[];
		// Cleared first so a repeated load does not keep bodies from an earlier scan.
		m_gravityObjects.Clear();
		foreach(GravityObject obj in objects) {
			m_gravityObjects.Add(obj.rigidbody2D);
		}
	}
	
	/// <summary>
	/// Each subscription here is removed in OnDisable, so a disabled manager gets no callbacks.
	/// </summary>
	void OnEnable() {
		LoaderManager.onLevelLoaded += LevelLoaded;
		FetchLevelDataRealtime.onLevelDataLoadingComplete += LevelDataLoadingComplete;
		HardwareKeyManager.onKeyPressed += OnHardwareKeyPressed;
		TutorialMenu.onTutorialDismissed += TutorialDismissed;
	}
	
	void OnDisable() {
		LoaderManager.onLevelLoaded -= LevelLoaded;
		FetchLevelDataRealtime.onLevelDataLoadingComplete -= LevelDataLoadingComplete;
		HardwareKeyManager.onKeyPressed -= OnHardwareKeyPressed;
		TutorialMenu.onTutorialDismissed -= TutorialDismissed;
	}
	
	void TutorialDismissed() {
		m_tutorialDismissed = true;
	}

	/// <summary>
	/// On failure, the player goes back to the social world or level selection and the start
	/// sequence never runs. On success, the gravity cache is filled before the coroutine, because
	/// the tutorial checks read it.
	/// </summary>
	void LevelDataLoadingComplete (bool success)
	{
		if(!success) {
			if(IsSocialWorld)
				LoaderManager.Instance.LoadSocialWorld();
			else
				LoaderManager.Instance.LoadLevelSelection();
			return;
		}

		LoadGravityObjects();
		StartCoroutine(WaitForDefaultOrientation());
	}
	
	/// <summary>
	/// Hides both level-complete pages in case they are still visible. The ad flag is cleared
	/// before the ad is shown, so each request gives one interstitial.
	/// </summary>
	private void LevelLoaded(string levelName) {
		AudioManager.Instance.PlayGameMusic();

		UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.LevelComplete, false);
		UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.LevelCompleteSurvival, false);
		
		if(Globals.ADS_ENABLED && ChartboostHelper.showLevelAd) {
			ChartboostHelper.showLevelAd = false;
			ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
		}
	}
	
	/// <summary>
	/// Ignored until the start sequence finishes. Escape pauses, or leaves to level selection when
	/// already paused; Menu toggles between pause and resume.
	/// </summary>
	void OnHardwareKeyPressed(KeyCode key) {
		if(!m_levelStarted)
			return;
		
		if(key == KeyCode.Escape) {
			if(IsPaused)
				UIManager.Instance.GotoLevelSelection();
			else
				UIManager.Instance.Pause();
		} else if(key == KeyCode.Menu) {
			if(IsPaused) {
				UIManager.Instance.Resume();
			} else {
				UIManager.Instance.Pause();
			}
		}
	}
	
	private IEnumerator WaitForDefaultOrientation() {
		// Each pass shows at most one tutorial and waits for its dismissal event, so several
		// tutorials appear one after another until none is pending.
		while(ShowTutorialIfAny()) {
			while(!m_tutorialDismissed) {
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
		}
		
		// The reset prompt appears only when the device is not already landscape-left; the loop
		// below holds until it is.
		if(OrientationManager.Instance.CurrentOrientation != DeviceOrientation.LandscapeLeft)
			UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.ResetOrientation, true);
		
		if(OrientationManager.Instance.UseAlternativeControls)
			OrientationManager.Instance.ResetOrientationToDefault();
		
		while(OrientationManager.Instance.CurrentOrientation != DeviceOrientation.LandscapeLeft) {
			yield return new WaitForEndOfFrame();
		}
		
		UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.ResetOrientation, false);
		UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.Game, true);
		
		// These waits use real time because the level is still paused at this point.
		yield return StartCoroutine(TimeUtility.WaitForSecondsRealtime(0.5f));	
		Pause(false);
		yield return StartCoroutine(TimeUtility.WaitForSecondsRealtime(0.5f));	
		
		m_levelStarted = true;
		if(onLevelStarted != null) {
			onLevelStarted();
		}
	}
	
	/// <summary>
	/// Checks tutorials in a fixed order: intro, normal blocks, inverted blocks, glue blocks,
	/// enemies. The flag is marked as seen before the method returns, so no page is shown twice.
	/// m_tutorialDismissed is reset so the caller waits for the new page. Returns false when
	/// nothing is pending.
	/// </summary>
	bool ShowTutorialIfAny() {
		if(DataLoader.Instance.GetBool("TutorialIntro", false) == false) {
			UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.TutorialIntro, true);
			DataLoader.Instance.SetBool("TutorialIntro", true);
			m_tutorialDismissed = false;
			return true;
		}
		
		if(HasNormalBlocks && DataLoader.Instance.GetBool("TutorialNormalBlock", false) == false) {
			UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.TutorialNormalBlock, true);
			DataLoader.Instance.SetBool("TutorialNormalBlock", true);
			m_tutorialDismissed = false;
			return true;
		}
		
		if(HasInvertedBlocks && DataLoader.Instance.GetBool("TutorialInvertedBlock", false) == false) {
			UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.TutorialInvertedBlock, true);
			DataLoader.Instance.SetBool("TutorialInvertedBlock", true);
			m_tutorialDismissed = false;
			return true;
		}
		
		if(HasGlueBlocks && DataLoader.Instance.GetBool("TutorialGlueBlock", false) == false) {
			UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.TutorialGlueBlock, true);
			DataLoader.Instance.SetBool("TutorialGlueBlock", true);
			m_tutorialDismissed = false;
			return true;
		}
		
		if(HasEnemies && DataLoader.Instance.GetBool("TutorialEnemy", false) == false) {
			UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.TutorialEnemy, true);
			DataLoader.Instance.SetBool("TutorialEnemy", true);
			m_tutorialDismissed = false;
			return true;
		}
		
		return false;
	}
	
	#endregion
	#region Public Methods
	
	public void RestartLevel(float delay = 0) {
		StartCoroutine(RestartLevelRoutine(delay));
	}
	
	/// <summary>
	/// Uses scaled-time WaitForSeconds, then reloads through the survival loader or the normal
	/// loader.
	/// </summary>
	private IEnumerator RestartLevelRoutine(float delay) {
		yield return new WaitForSeconds(delay); 
		
		if(IsSurvivalMode) 
			LoaderManager.Instance.LoadSurvivalLevel();
		else
			LoaderManager.Instance.LoadLevel();
	}
	
	/// <summary>
	/// Only sets the flag; the costume name stored at completion is read from
	/// DecorativeObject.Instance.
	/// </summary>
	public void CostumeCollected(DecorativeObject costume) {
		m_costumeCollected = true;
	}
	
	public void HeartCollected() {
		// Counts hearts for this attempt only; the saved per-level best is updated in ExitReached.
		m_heartsCollected += 1;
		if(onHeartCollected != null)
			onHeartCollected();
	}
	
	public void SpecialHeartCollected(string id) {
		m_specialHeartCollected = id;
	}
	
	/// <summary>
	/// Completion runs once and only when the costume has been collected. Without the costume, the
	/// balloon hint is shown instead.
	/// </summary>
	public void ExitReached() {
		if(m_costumeCollected && !m_levelCompleted) {
			m_levelCompleted = true;

			Fall.Instance.DisableInput(true);
			Pause(true);
			DataLoader.Instance.SetBool("World_"+Globals.CurrentWorld+"_Level_"+Globals.s_levelWorldIndex+"_Completed", true);
			
			// Unlocks the next level only when the furthest open level is finished. Example: with
			// last opened 3, finishing level 3 stores 4, while finishing level 2 stores nothing.
			if(Globals.s_levelWorldIndex >= DataLoader.Instance.GetInt("LastLevelOpenedWorld_"+Globals.CurrentWorld, 1)) {
				DataLoader.Instance.SetInt("LastLevelOpenedWorld_"+Globals.CurrentWorld, Globals.s_levelWorldIndex+1);
			}
			// The total grows only by the gain over the saved best. Example: best 2, now 5 adds 3
			// to the total and stores 5 as the best; collecting 1 changes nothing.
			int bestHearts = DataLoader.Instance.GetInt("World_"+Globals.CurrentWorld+"_Level_"+Globals.s_levelWorldIndex+"_Hearts", 0);
			if(HeartsCollected > bestHearts) {
				DataLoader.Instance.SetInt("World_"+Globals.CurrentWorld+"_Level_"+Globals.s_levelWorldIndex+"_Hearts", HeartsCollected);

				int totalHearts = DataLoader.Instance.GetInt("TotalHeartsCollected", 0);
				totalHearts += HeartsCollected - bestHearts;
				DataLoader.Instance.SetInt("TotalHeartsCollected", totalHearts);
				
				if(SocialPlatform.Instance.IsAvailable)
					SocialPlatformProxy.CheckForHeartsAchievement(totalHearts);
			}
			if(DataLoader.Instance.CheckForWorldCompleted(Globals.CurrentWorld))
			{
				DataLoader.Instance.SetBool("World_Completed_" + Globals.CurrentWorld, true);
			} 
			DataLoader.Instance.SetString("CostumeCollected_"+Globals.CurrentWorld+"_"+Globals.s_levelWorldIndex, DecorativeObject.Instance.m_name);
			
			//update leaderboard score
			int totalHeartsCollected = DataLoader.Instance.GetInt("TotalHeartsCollectedCumulative", 0);
			// Unlike the best-based total, this counter adds every completion's hearts and feeds
			// the leaderboard.
			totalHeartsCollected += HeartsCollected;
			DataLoader.Instance.SetInt("TotalHeartsCollectedCumulative", totalHeartsCollected);

			if(SocialPlatform.Instance.IsAvailable) {
				SocialPlatformProxy.CheckLevelCompletedWithoutMoving();
				SocialPlatformProxy.ReportTopHeartsLeaderboardScore(totalHeartsCollected);
				if(DataLoader.Instance.GetBool("World_Completed_"+Globals.CurrentWorld, false)) {
					SocialPlatformProxy.ReportWorldComplete(Globals.CurrentWorld);
				}
			}
			
			if(!string.IsNullOrEmpty(m_specialHeartCollected))
				DataLoader.Instance.SetBool("SpecialHeartCollected_"+m_specialHeartCollected, true);

			Dictionary<string, string> flurryParams = new Dictionary<string, string>();
			flurryParams.Add("World", Globals.CurrentWorld.ToString());
			flurryParams.Add("Level", Globals.s_levelWorldIndex.ToString());
			flurryParams.Add("Hearts", HeartsCollected.ToString());
			FlurryAgent.Instance.logEvent("Level Complete", flurryParams);
						
			NetworkLoader.SubmitHeartsToServer(HeartsCollected);
			
			// Saved after all writes above and before the level-complete page appears.
			DataLoader.Instance.SaveData();
			
			StartCoroutine(LevelComplete());
		} else {
			if(!m_costumeCollected)
				Fall.Instance.ShowBalloonCostume(true);
		}
	}
	
	public void ExitLeft() {
		Fall.Instance.ShowBalloonCostume(false);
	}
	
	/// <summary>
	/// Hides the game page and plays the sound. It then waits one real second while paused before
	/// showing the level-complete page.
	/// </summary>
	private IEnumerator LevelComplete() {
		UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.Game, false);
		
		AudioManager.Instance.PlaySFX(m_levelCompleteSFX);
		
		Pause(true);
		yield return StartCoroutine(TimeUtility.WaitForSecondsRealtime(1f));
		
		UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.LevelComplete, true);
	}
	
	/// <summary>
	/// Pausing records the current orientation, so resuming can pass it to OrientationManager.
	/// Listeners are notified even when the state does not change.
	/// </summary>
	public void Pause(bool pause) {
		m_paused = pause;
		
		if(m_paused)
			TimeUtility.Stop();
		else
			TimeUtility.Run();

		if(pause)  {
			m_lastOrientation = OrientationManager.Instance.CurrentOrientation;
		} else {
			OrientationManager.Instance.HasOrientationChanged(m_lastOrientation);
		}
		
		if(onGamePaused != null)
			onGamePaused(pause);
	}
	
	/// <summary>
	/// Dispatches on tag; targets with other tags are ignored.
	/// </summary>
	public void Kill(GameObject target) {
		if(target.tag.Equals("Fall")) {
			KillFall();
		} else if(target.tag.Equals("Enemy")) {
			KillEnemy(target);
		}
	}
	
	/// <summary>
	/// The enemy handles its own Kill message. The lifetime counter is then incremented, and the
	/// achievement check receives the new count.
	/// </summary>
	private void KillEnemy(GameObject enemy) {
		enemy.SendMessage("Kill");
		
		int enemiesKilled = DataLoader.Instance.GetInt("EnemiesKilled", 0);
		enemiesKilled++;
		DataLoader.Instance.SetInt("EnemiesKilled", enemiesKilled);
		
		Dictionary<string, string> flurryParams = new Dictionary<string, string>();
		flurryParams.Add("World", Globals.CurrentWorld.ToString());
		flurryParams.Add("Level", Globals.s_levelWorldIndex.ToString());
		FlurryAgent.Instance.logEvent("Enemy Killed", flurryParams);
		
		if(SocialPlatform.Instance.IsAvailable)
			SocialPlatformProxy.CheckForEnemiesKilledAchievement(enemiesKilled);
	}
	
	/// <summary>
	/// Returns early after a death or completion, so each attempt counts only one death. Survival
	/// mode shows the results and reports hearts without restarting; otherwise the level restarts
	/// after one second.
	/// </summary>
	private void KillFall() {
		if(m_isFallDead || m_levelCompleted)
			return;
		
		m_isFallDead = true;
		Fall.Instance.Kill();
		
		UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.Game, false);

		// Read through GetTotalDeaths, incremented, and written under the FallDeaths key.
		int deaths = DataLoader.Instance.GetTotalDeaths();
		deaths += 1;
		DataLoader.Instance.SetInt("FallDeaths", deaths);

		Dictionary<string, string> flurryParams = new Dictionary<string, string>();
		flurryParams.Add("World", Globals.CurrentWorld.ToString());
		flurryParams.Add("Level", Globals.s_levelWorldIndex.ToString());
		FlurryAgent.Instance.logEvent("Fall Killed", flurryParams);
		
		if(IsSurvivalMode) {
			UIManager.Instance.ShowMenuPage(UIManager.MenuPageType.LevelCompleteSurvival, true);
			SocialPlatformProxy.ReportTopHeartsSurvivalLeaderboardScore(HeartsCollected);
		}
		else
			RestartLevel(1);
	}
	#endregion

}
