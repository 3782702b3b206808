// The level selection (worlds, their levels, the popups and totals) and the level scenes: their managers and
// the prefabs FetchLevelDataRealtime copies into the level it builds.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Registers the level selection and both level scenes. "Level" and "SurvivalLevel" share one
	/// builder and differ only in the flag passed to Level, so the lambdas are needed to bind that
	/// flag.
	/// </summary>
	static void RegisterLevelScenes()
	{
		Host.RegisterScene("LevelSelection", LevelSelection);
		Host.RegisterScene("Level", () => Level(false));
		Host.RegisterScene("SurvivalLevel", () => Level(true));
	}

	// A world button: its art, labels, decoration (and the locked one), collider and "CostumeDecoration"
	static T WorldButton<T>(string name, GameObject grid, int number) where T : WorldSelectionButton
	{
		// The button's own art is named after the lowercased button name, so "World1" uses
		// "world1", and its decoration below uses "world1_decoration".
		GameObject button = Sprite2D(name, grid, name.ToLower()).gameObject;
		button.AddComponent<Collider>();
		Sprite2D("CostumeDecoration", button, "costume_decoration");
		UILabel toUnlock = Label("HeartsToUnlock", button);
		// The hearts-to-unlock label is created inactive, so it stays hidden until something
		// enables it.
		toUnlock.gameObject.SetActive(false);
		// The arguments after the object alternate between a field name and its value. T must
		// derive from WorldSelectionButton so every subclass gets the same fields, and
		// m_decorationLocked takes the shared "world_locked" art rather than a child object.
		return Add<T>(button, "m_worldNumber", number, "m_nameLabel", Label("Name", button), "m_collectedHeartsLabel", Label("Hearts", button), "m_totalHeartsLabel", Label("TotalHearts", button), "m_decoration", Sprite2D("Decoration", button, name.ToLower() + "_decoration"), "m_decorationLocked", Art("world_locked"), "m_heartsToUnlockLabel", toUnlock);
	}

	static IAPPopupMenu IAPPopup(string name, GameObject parent)
	{
		GameObject popup = Obj(name, parent, false);
		// The popup gets a BuyButton whose Price label shows "0.99"; the IAPPopupMenu is added
		// only after that child exists.
		Label("Price", Add<UIButton>(Obj("BuyButton", popup)).gameObject, "0.99");
		return popup.AddComponent<IAPPopupMenu>();
	}

	/// <summary>
	/// Builds the world menu, the level menu and the totals first, then wires them into the
	/// LevelSelection component.
	/// </summary>
	static void LevelSelection()
	{
		GameObject root = Obj("LevelSelection");
		UI2DSprite background = Sprite2D("Background", root, "level_selection_background");
		Decoration(root);
		GameObject worlds = Obj("WorldMenu", root);
		GameObject grid = Obj("WorldGrid", worlds);
		UIGrid worldGrid = grid.AddComponent<UIGrid>();
		grid.AddComponent<UICenterOnChild>();
		// Worlds 1 and 2 pass their numbers directly, the special worlds use the Globals IDs, and
		// the love cards world passes 104.
		WorldButton<WorldSelectionButton>("World1", grid, 1);
		WorldButton<WorldSelectionButton>("World2", grid, 2);
		HardcoreWorldSelectionButton hardcore = WorldButton<HardcoreWorldSelectionButton>("WorldHardcore", grid, Globals.HARDCORE_WORLD_ID);
		// Only the hardcore and survival buttons get the extra m_highscoreLabel, which is set
		// after WorldButton has returned.
		Set(hardcore, "m_highscoreLabel", Label("Highscore", hardcore.gameObject));
		SurvivalWorldSelectionButton survival = WorldButton<SurvivalWorldSelectionButton>("WorldSurvival", grid, Globals.SURVIVAL_WORLD_ID);
		Set(survival, "m_highscoreLabel", Label("Highscore", survival.gameObject));
		WorldButton<SocialWorldSelectionButton>("WorldSocial", grid, Globals.SOCIAL_WORLD_ID);
		WorldButton<ChristmasWorldSelectionButton>("WorldChristmas", grid, Globals.CHRISTMAS_WORLD_ID);
		WorldButton<TreasureWorldSelectionButton>("WorldTreasure", grid, Globals.TREASURE_WORLD_ID);
		WorldButton<LoveCardsWorldSelectionButton>("WorldLoveCards", grid, 104);
		Add<WorldMenu>(worlds, "m_grid", worldGrid);

		GameObject levels = Obj("LevelMenu", root);
		List<LevelSelectionButton> buttons = new List<LevelSelectionButton>();
		// Makes 18 buttons, Level1 to Level18. The loop counts from 1 but the list from 0, so
		// buttons[i - 1] is the button just added. Its number label goes under the OpenSprite
		// child that LevelButton creates.
		for (int i = 1; i <= 18; i++)
		{
			buttons.Add(LevelButton<LevelSelectionButton>("Level" + i, levels));
			Set(buttons[i - 1], "m_levelLabel", Label("Number", buttons[i - 1].transform.FindChild("OpenSprite").gameObject));
		}
		Add<LevelMenu>(levels, "m_levelSelectionButtons", buttons);
		Text("BackButton", root, "UI_BACK");

		GameObject totals = Obj("Totals", root);
		// The GetComponent calls for WorldMenu and LevelMenu rely on those components having been
		// added earlier in this method. The UIScrollView is added to the world grid here, inside
		// the call.
		Add<LevelSelection>(root, "m_scrollView", grid.AddComponent<UIScrollView>(), "m_worldGrid", worldGrid, "m_worldSelectionMenu", worlds.GetComponent<WorldMenu>(), "m_levelSelectionMenu", levels.GetComponent<LevelMenu>(), "m_backgroundSprite", background, "m_hardcorePopupMenu", IAPPopup("HardcorePopup", root), "m_survivalPopupMenu", IAPPopup("SurvivalPopup", root), "m_socialPopupMenu", Obj("SocialPopup", root, false).AddComponent<AnimatedMenu>(), "m_heartParticles", Obj("HeartParticles", root).AddComponent<ParticleSystem>(), "m_totalTimeLabel", Label("TotalTime", totals), "m_totalOpenLevelsLabel", Label("TotalOpenLevels", totals), "m_totalHeartsLabel", Label("TotalHearts", totals), "m_totalDeathsLabel", Label("TotalDeaths", totals), "m_originalBGColor", Color.white);
	}

	// A prefab (or, under a parent, a part of one) with its art: no messages until FetchLevelDataRealtime copies it
	static GameObject Prefab(string name, string art, GameObject parent = null)
	{
		GameObject go = Obj(name, parent);
		Add<SpriteRenderer>(go, "sprite", Art(art));
		// Only top-level objects become prefabs; a part built under a parent belongs to that
		// parent's prefab.
		if (parent == null)
			Host.MakePrefab(go);
		return go;
	}

	// A prefab with the collider the engine's touches come through, and the tag that tells it apart
	static GameObject Collidable(string name, string art, string tag = "Untagged", GameObject parent = null)
	{
		GameObject go = Prefab(name, art, parent);
		go.AddComponent<BoxCollider2D>();
		// The tag defaults to "Untagged"; the hearts, the exit, enemies and spikes pass their own
		// tags.
		go.tag = tag;
		return go;
	}

	/// <summary>
	/// Builds the LevelManager, then each prefab, then hands them all to FetchLevelDataRealtime.
	/// </summary>
	static void Level(bool survival)
	{
		Add<LevelManager>(Obj("LevelManager"), "m_levelCompleteSFX", Clip("level_complete"));
		GameObject heart = Collidable("Heart", "heart", "Heart");
		if (survival)
			Add<SurvivalLogic>(Obj("SurvivalLogic"), "m_heartPrefab", heart);

		GameObject staticBlock = Prefab("StaticBlock", "block_static");
		GameObject dynamicBlock = Collidable("DynamicBlock", "block_dynamic");
		// The chained assignment puts both block kinds on the Walkable layer.
		staticBlock.layer = dynamicBlock.layer = LayerMask.NameToLayer("Walkable");
		GameObject fall = Prefab("Fall", "fall");
		// The fall is tagged here rather than through Collidable because it needs its own 0.4 by
		// 0.8 collider instead of a default one.
		fall.tag = "Fall";
		// The balloon costume is a part of the fall prefab and starts inactive.
		Prefab("Balloon", "balloon_costume", fall).SetActive(false);
		Add<BoxCollider2D>(fall, "size", new Vector2(0.4f, 0.8f));
		fall.AddComponent<ColliderToGravityAdapter>();
		fall.AddComponent<Fall>();
		GameObject costume = Collidable("Costume", "costume");
		Add<DecorativeObject>(costume, "m_sprites", CostumeSprites());
		GameObject specialHeart = Collidable("SpecialHeart", "special_heart");
		specialHeart.AddComponent<SpecialHeartObject>();
		GameObject enemy = Obj("EnemySpawner");
		// The spawner becomes a prefab before its Enemy child is added. Because that child is
		// built under a parent, it is not made a separate prefab, so FetchLevelDataRealtime is
		// given the spawner.
		Host.MakePrefab(enemy);
		enemy.AddComponent<EnemySpawner>();
		Collidable("Enemy", "enemy", "Enemy", enemy).AddComponent<Enemy>();

		// Static blocks get no collider; dynamic blocks do. The two colors are passed in alongside
		// the prefabs.
		Add<FetchLevelDataRealtime>(Obj("FetchLevelDataRealtime"), "staticBlock", staticBlock, "dynamicBlock", dynamicBlock, "fall", fall, "heart", heart, "costume", costume, "specialHeart", specialHeart, "exit", Collidable("Exit", "exit", "Exit"), "enemy", enemy, "spikes", Collidable("Spike", "spikes", "Spikes"), "m_dynamicBlockColor", new Color(0.93f, 0.45f, 0.55f), "m_invertedBlockColor", new Color(0.45f, 0.55f, 0.93f));
	}
}
