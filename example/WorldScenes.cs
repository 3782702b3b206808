// The special worlds' scenes: the Christmas, treasure and social level selections and the love cards.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterWorldScenes()
	{
		// The scene names here match the names LoaderManager passes to Application.LoadLevel.
		Host.RegisterScene("SocialWorld", SocialWorld);
		Host.RegisterScene("ChristmasWorld", ChristmasWorld);
		Host.RegisterScene("TreasureWorld", TreasureWorld);
		Host.RegisterScene("LoveCards", LoveCards);
	}

	// The costume whose sprites the buttons and cards show
	static DecorativeObject Decoration(GameObject parent)
	{
		// Returns the DecorativeObject so callers such as LoveCards can wire it into their own
		// component.
		return Add<DecorativeObject>(Obj("DecorativeObject", parent), "m_sprites", CostumeSprites());
	}

	// A level button: "ClosedSprite", and "OpenSprite" with the completed level's costume and hearts
	static T LevelButton<T>(string name, GameObject parent) where T : Component
	{
		// OpenSprite holds a Costume sprite with no art and three hearts, Heart1 to Heart3. T is
		// constrained only to Component, so each button type used here must have m_costumeSprite
		// and m_hearts fields.
		GameObject button = Obj(name, parent);
		Sprite2D("ClosedSprite", button, "level_closed");
		GameObject open = Sprite2D("OpenSprite", button, "level_open").gameObject;
		UI2DSprite costume = Sprite2D("Costume", open);
		List<GameObject> hearts = new List<GameObject>();
		for (int i = 1; i <= 3; i++)
			hearts.Add(Sprite2D("Heart" + i, open, "heart").gameObject);
		return Add<T>(button, "m_costumeSprite", costume, "m_hearts", hearts);
	}

	static void ChristmasWorld()
	{
		GameObject root = Obj("ChristmasLevelSelection");
		Decoration(root);
		UILabel countdown = Label("CountdownLabel", Sprite2D("Countdown", root, "countdown").gameObject);
		GameObject levels = Obj("Levels", root);
		List<ChristmasLevelSelectionButton> buttons = new List<ChristmasLevelSelectionButton>();
		for (int i = 1; i <= 10; i++)
		{
			buttons.Add(LevelButton<ChristmasLevelSelectionButton>("Level" + i, levels));
			// The Christmas level label sits directly on the button, whereas the main selection
			// puts its label under OpenSprite.
			Set(buttons[i - 1], "m_levelLabel", Label("LevelLabel", buttons[i - 1].gameObject));
		}
		Text("BackButton", root, "UI_BACK");
		Add<ChristmasLevelSelection>(root, "m_countdownLabel", countdown, "m_christmasLevelButtons", buttons);
	}

	// One button per special heart, each with that treasure's decoration
	static void TreasureWorld()
	{
		GameObject root = Obj("TreasureLevelSelection");
		Decoration(root);
		List<Sprite> treasures = new List<Sprite>();
		// Takes one treasure sprite per name in SpecialHeartObject.Type, lowercased and prefixed
		// with "treasure_". The enum's member count therefore sets the number of buttons.
		foreach (string type in Enum.GetNames(typeof(SpecialHeartObject.Type)))
			treasures.Add(Art("treasure_" + type.ToLower()));
		GameObject levels = Obj("Levels", root);
		for (int i = 0; i < treasures.Count; i++)
		{
			TreasureLevelSelectionButton button = LevelButton<TreasureLevelSelectionButton>("Level" + (i + 1), levels);
			// Every button gets the whole sprite list plus its own index. The index is 0-based
			// while the object names are 1-based: index 0 is "Level1".
			Set(button, "m_levelIndex", i, "m_decoration", Sprite2D("Decoration", button.gameObject), "m_sprites", treasures);
		}
		Text("BackButton", root, "UI_BACK");
		root.AddComponent<TreasureLevelSelection>();
	}

	// One button per social level that level selection fetched from the server
	static void SocialWorld()
	{
		GameObject root = Obj("SocialLevelSelection");
		Decoration(root);
		UILabel total = Label("TotalHeartsLabel", Sprite2D("TotalHearts", root, "heart").gameObject);
		GameObject levels = Obj("Levels", root);
		// The button count is read from Globals.SocialLevels when the scene is built; an empty
		// list gives no buttons.
		for (int i = 0; i < Globals.SocialLevels.Count; i++)
		{
			SocialLevelSelectionButton button = LevelButton<SocialLevelSelectionButton>("Level" + (i + 1), levels);
			// The hearts-limit label goes on ClosedSprite, next to the locked art.
			Set(button, "m_levelIndex", i, "m_levelLabel", Label("LevelLabel", button.gameObject), "m_heartsLimitLabel", Label("HeartsLimitLabel", button.transform.FindChild("ClosedSprite").gameObject));
		}
		Text("BackButton", root, "UI_BACK");
		Add<SocialLevelSelection>(root, "m_totalHeartsLabel", total);
	}

	static void LoveCards()
	{
		GameObject root = Obj("LoveCardGenerator");
		GameObject card = Sprite2D("Card", root, "love_card").gameObject;
		// The card's costume and its quote and author labels are children of Card, while the
		// decoration hangs from the root.
		Add<LoveCardGenerator>(root, "m_decoObject", Decoration(root), "m_costume", Sprite2D("Costume", card), "m_quoteLabel", Label("QuoteLabel", card), "m_authorLabel", Label("AuthorLabel", card));
		// The previous and next arrows are plain sprites with no component of their own.
		Sprite2D("PreviousButton", root, "arrow_left");
		Sprite2D("NextButton", root, "arrow_right");
		Text("ShareButton", root, "UI_SHARE_ON_FACEBOOK");
		Text("BackButton", root, "UI_BACK");
	}
}
