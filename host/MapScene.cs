// The galaxy map scene "GalaxySelectScreen", built in code as the editor held it (blank art):
// three galaxies with their stars (planets), the travelling ship, the map's buttons and the
// level select screen that a planet opens.
//
// Home Galaxy (open from a fresh save): Planet1 (LevelA, LevelB, LevelC with their inferno
// variants, bonus level Bonus0). North of it the North Galaxy, behind a scrap threshold, with
// Planet2 (LevelD, LevelD_Hell) behind a higher one. South of it the Outer Rim, behind the
// Outer Rim pack (PurchaseManager.GameChunk.eOuterRimPack), with Planet3 (LevelE).
//
// Buttons to tap: North / NorthLocked, South / SouthLocked (travel), Planet1 / Planet1Locked...
// (planets), Totals (scrap totals), Pause, Dashboard, Shop, SpaceBucks; on the level select:
// Level1..Level3 (their captions are the level titles, e.g. "1 - 1"), Inferno1..Inferno3,
// Bonus (the fourth button: the bonus level), Back.
using UnityEngine;
using B = Host.Build;

namespace Host
{
	public static class MapScene
	{
		// Scrap (PlayerPrefs "TotalValueOfCollectablesSecured") that opens the North Galaxy and its planet.
		public const int NorthGalaxyScrap = 10;
		public const int Planet2Scrap = 20;

		public static void Build()
		{
			// The positions are whole numbers and the stars do not sit under a spinning galaxy, so
			// that the ship's glides (Vector3.Lerp to t = 1) end exactly on their targets.
			GameObject space = B.Obj("Space", null);

			GameObject cameraObj = B.MenuScene(new Vector3(0.0f, 0.0f, -20.0f));
			cameraObj.AddComponent<LevelSelectCamera>();

			GameObject ui = B.Obj("UI", null);

			// Galaxies and stars first: their Start (Star.Start registers with the screen) runs before the screen's.
			Galaxy home = MakeGalaxy("Home Galaxy", space, new Vector3(0.0f, 0.0f, 0.0f), 0, PurchaseManager.GameChunk.eNormalPack);
			Galaxy north = MakeGalaxy("North Galaxy", space, new Vector3(0.0f, 40.0f, 0.0f), NorthGalaxyScrap, PurchaseManager.GameChunk.eNormalPack);
			Galaxy rim = MakeGalaxy("Outer Rim", space, new Vector3(0.0f, -40.0f, 0.0f), 0, PurchaseManager.GameChunk.eOuterRimPack);
			home.m_galaxyToNorth = north;
			home.m_galaxyToSouth = rim;
			north.m_galaxyToSouth = home;
			rim.m_galaxyToNorth = home;

			Star planet1 = MakeStar("Planet1", "Cinder", 1, space, new Vector3(-4.0f, 3.0f, 0.0f), 0, ui,
				new[] { "LevelA", "LevelB", "LevelC" }, new[] { "LevelA_Hell", "LevelB_Hell", "LevelC_Hell" }, "Bonus0");
			Star planet2 = MakeStar("Planet2", "Glacier", 2, space, new Vector3(4.0f, 43.0f, 0.0f), Planet2Scrap, ui,
				new[] { "LevelD" }, new[] { "LevelD_Hell" }, "");
			Star planet3 = MakeStar("Planet3", "Rimstone", 3, space, new Vector3(-4.0f, -37.0f, 0.0f), 0, ui,
				new[] { "LevelE" }, new[] { "" }, "");
			home.m_stars = new[] { planet1 };
			north.m_stars = new[] { planet2 };
			rim.m_stars = new[] { planet3 };
			// sends the best-time and least-deaths totals to the global leaderboards once every level is beaten
			B.Child<GlobalLeaderboardUpdater>("GlobalLeaderboardUpdater", null).m_allPlanetsInGame = new[] { planet1, planet2, planet3 };

			LevelSelectScreen levelSelect = MakeLevelSelect(ui);

			Spaceship ship = B.Child<Spaceship>("Spaceship", space);
			ship.m_defaultRotation = Vector3.zero;

			MakeGalaxySelection(ui, home, levelSelect, ship);
		}

		static Galaxy MakeGalaxy(string name, GameObject space, Vector3 position, int scrapToUnlock, PurchaseManager.GameChunk chunk)
		{
			// The galaxy object spins (Galaxy.UpdateRotation); only its art is under it.
			Galaxy galaxy = B.Obj(name, space, position).AddComponent<Galaxy>();
			B.Sprite(name + " Art", galaxy.gameObject);
			galaxy.m_cameraAnchor = B.Obj(name + " CameraAnchor", space, position + new Vector3(0.0f, 0.0f, -20.0f));
			galaxy.m_shipAnchor = B.Obj(name + " ShipAnchor", space, position + new Vector3(0.0f, -3.0f, 0.0f));
			galaxy.m_numJunkToUnlock = scrapToUnlock;
			galaxy.m_requiresFlamingJunkToUnlock = false;
			galaxy.m_gameChunk = chunk;
			galaxy.m_stars = new Star[0];
			return galaxy;
		}

		static Star MakeStar(string name, string starName, int worldNumber, GameObject space, Vector3 position, int scrapToUnlock,
			GameObject ui, string[] levels, string[] hellLevels, string bonusLevel)
		{
			Star star = B.Obj(name, space, position).AddComponent<Star>();
			B.Sprite(name + " Art", star.gameObject);
			star.m_cameraAnchor = B.Obj(name + " CameraAnchor", space, position + new Vector3(0.0f, 0.0f, -10.0f));
			star.m_starName = starName;
			star.m_worldNumber = worldNumber;
			star.m_numJunkToUnlock = scrapToUnlock;
			star.m_requiresFlamingJunkToUnlock = false;
			star.m_isMasteryStar = false;
			star.m_bonusLevelName = bonusLevel;
			star.m_levelData = new Star.LevelData[levels.Length];
			for (int i = 0; i < levels.Length; ++i)
			{
				star.m_levelData[i] = new Star.LevelData();
				star.m_levelData[i].m_levelToLoad = levels[i];
				star.m_levelData[i].m_hellLevelToLoad = hellLevels[i];
			}
			star.m_starButton = MakeStarButton(name, ui, new Vector3(2.0f * worldNumber, -2.0f, 0.0f));
			return star;
		}

		// The planet's button on the map: title, unlocked and locked buttons, lock and progress meter.
		static StarSelectButton MakeStarButton(string name, GameObject ui, Vector3 position)
		{
			GameObject obj = B.Obj(name + "Button", ui, position);
			StarSelectButton button = obj.AddComponent<StarSelectButton>();
			button.m_title = B.Text(name + " Title", obj, "");
			button.m_unlockedButton = B.Button(name, obj, button, "OnUnlockedButtonHit");
			button.m_lockedButton = B.Button(name + "Locked", obj, button, "OnLockedButtonHit");
			button.m_lockIcon = MakeLock(name, obj);
			button.m_meter = MakeMeter(name, obj);
			return button;
		}

		// A travel button (north or south): unlocked and locked buttons with their titles, lock and meter.
		static GalaxySelectButton MakeTravelButton(string name, GameObject ui, Vector3 position, GalaxySelection screen, string unlockedMethod, string lockedMethod)
		{
			GameObject obj = B.Obj(name + "Button", ui, position);
			GalaxySelectButton button = new GalaxySelectButton();
			button.m_parentObj = obj.AddComponent<EZScreenPlacement>();
			button.m_unlockedButton = B.Button(name, obj, screen, unlockedMethod);
			button.m_unlockedTitle = B.Text(name + " Title", obj, "");
			button.m_lockedButton = B.Button(name + "Locked", obj, screen, lockedMethod);
			button.m_lockedTitle = B.Text(name + "Locked Title", obj, "");
			button.m_lockIcon = MakeLock(name, obj);
			button.m_lockMeter = MakeMeter(name, obj);
			return button;
		}

		static ShatterLock MakeLock(string name, GameObject parent)
		{
			ShatterLock shatterLock = new ShatterLock();
			shatterLock.m_lockIcon = Sprite(name + " Lock", parent, 0.5f, 0.5f);
			shatterLock.m_shatterPieces = new ShatterLock.ShatterPiece[4];
			for (int i = 0; i < shatterLock.m_shatterPieces.Length; ++i)
			{
				shatterLock.m_shatterPieces[i] = new ShatterLock.ShatterPiece();
				shatterLock.m_shatterPieces[i].m_sprite = Sprite(name + " Lock Piece" + (i + 1), parent, 0.25f, 0.25f);
			}
			return shatterLock;
		}

		static UIMeter MakeMeter(string name, GameObject parent)
		{
			UIMeter meter = new UIMeter();
			meter.m_bracketSprite = Sprite(name + " Meter Bracket", parent, 2.0f, 0.25f);
			meter.m_meterSprite = Sprite(name + " Meter", parent, 2.0f, 0.25f);
			meter.m_startColor = Color.blue;
			meter.m_endColor = Color.cyan;
			meter.m_colorBehavior = UIMeter.ColorBehavior.LerpColorToFull;
			meter.m_fullFillTime = 0.2f;
			meter.m_fadeInTime = 0.15f;
			meter.m_fadeOutTime = 0.15f;
			return meter;
		}

		static SimpleSprite Sprite(string name, GameObject parent, float width, float height)
		{
			SimpleSprite sprite = B.Sprite(name, parent);
			sprite.width = width;
			sprite.height = height;
			return sprite;
		}

		// The screen the planet pushes: a button per level (with its inferno button) and Back.
		static LevelSelectScreen MakeLevelSelect(GameObject ui)
		{
			GameObject obj = B.Obj("LevelSelectScreen", ui);
			LevelSelectScreen screen = obj.AddComponent<LevelSelectScreen>();
			screen.m_screenAppearSound = B.Clip();
			screen.m_screenGoBackSound = B.Clip();
			screen.m_normalLevelButtonPressedSound = B.Clip();
			screen.m_infernoLevelButtonPressedSound = B.Clip();

			// The layout has room for four buttons: three levels in slots 0-2 and a fourth
			// (the bonus level after a planet's three levels) in slot 4; slot 3 is used only by
			// layouts of six, which no planet here has.
			string[] slotNames = { "Level1", "Level2", "Level3", "Level4", "Bonus" };
			screen.m_levelSelectButtons = new LevelSelectButton[slotNames.Length];
			for (int i = 0; i < slotNames.Length; ++i)
			{
				screen.m_levelSelectButtons[i] = MakeLevelButton(slotNames[i], "Inferno" + (i + 1), obj, new Vector3(-3.0f + 3.0f * (i % 3), i < 3 ? 1.0f : -2.0f, 0.0f));
			}

			GameObject backObj = B.Obj("BackButton", obj, new Vector3(-5.0f, -4.0f, 0.0f));
			LevelSelectScreen.BackButton back = new LevelSelectScreen.BackButton();
			back.m_button = B.Button("Back", backObj, screen, "OnBackButtonHit");
			back.m_button.gameObject.AddComponent<EZScreenPlacement>();
			back.m_text = B.Text("Back Caption", back.m_button.gameObject, "Back");
			back.m_button.spriteText = back.m_text;
			screen.m_backButton = back;
			return screen;
		}

		static LevelSelectButton MakeLevelButton(string name, string infernoName, GameObject parent, Vector3 position)
		{
			GameObject obj = B.Obj(name + "Slot", parent, position);
			LevelSelectButton button = obj.AddComponent<LevelSelectButton>();

			LevelSelectButton.NormalLevelButton normal = new LevelSelectButton.NormalLevelButton();
			normal.m_invisibleButton = B.Button(name, obj, null, "");
			normal.m_dialogBox = Sprite(name + " Box", obj, 2.5f, 1.0f);
			normal.m_dialogBoxSelected = Sprite(name + " Box Selected", obj, 2.5f, 1.0f);
			normal.m_levelTitle = B.Text(name + " Title", obj, "");
			// The title is the button's caption, so `tap 1 - 1` works too.
			normal.m_invisibleButton.spriteText = normal.m_levelTitle;
			normal.m_levelCompleteStars = MakeStarSet(name + " CompletedStar", obj);
			normal.m_scrapStars = MakeStarSet(name + " ScrapStar", obj);
			normal.m_timeStars = MakeStarSet(name + " TimeStar", obj);
			normal.m_scrapTotals = MakeScrapTotals(name + " Scrap", obj);
			button.m_normalLevelButton = normal;

			GameObject infernoObj = B.Obj(infernoName + "Box", obj, new Vector3(0.0f, -1.0f, 0.0f));
			LevelSelectButton.InfernoLevelButton inferno = new LevelSelectButton.InfernoLevelButton();
			inferno.m_parentObj = infernoObj.transform;
			inferno.m_invisibleButton = B.Button(infernoName, infernoObj, null, "");
			inferno.m_dialogBox = Sprite(infernoName + " Box", infernoObj, 2.5f, 0.5f);
			inferno.m_dialogBoxSelected = Sprite(infernoName + " Box Selected", infernoObj, 2.5f, 0.5f);
			inferno.m_scrapTotals = MakeScrapTotals(infernoName + " Scrap", infernoObj);
			button.m_infernoLevelButton = inferno;
			return button;
		}

		static LevelSelectButton.StarSet MakeStarSet(string name, GameObject parent)
		{
			LevelSelectButton.StarSet set = new LevelSelectButton.StarSet();
			set.m_filledStar = Sprite(name + " Filled", parent, 0.3f, 0.3f);
			set.m_emptyStar = Sprite(name + " Empty", parent, 0.3f, 0.3f);
			return set;
		}

		static LevelSelectButton.ScrapTotalsSet MakeScrapTotals(string name, GameObject parent)
		{
			LevelSelectButton.ScrapTotalsSet set = new LevelSelectButton.ScrapTotalsSet();
			set.m_scrapIcon = Sprite(name + " Icon", parent, 0.3f, 0.3f);
			set.m_totalsText = B.Text(name, parent, "");
			return set;
		}

		static GalaxySelectScrapTotals MakeScrapTotals(GameObject ui)
		{
			GameObject obj = B.Obj("ScrapTotals", ui, new Vector3(5.0f, 4.0f, 0.0f));
			GalaxySelectScrapTotals totals = obj.AddComponent<GalaxySelectScrapTotals>();
			totals.m_parentObj = obj.AddComponent<EZScreenPlacement>();
			totals.m_backdrop = Sprite("ScrapTotals Backdrop", obj, 2.0f, 1.0f);
			totals.m_normalIcon = Sprite("ScrapTotals Scrap Icon", obj, 0.5f, 0.5f);
			totals.m_normalText = B.Text("ScrapTotals Scrap", obj, "");
			totals.m_infernoIcon = Sprite("ScrapTotals Inferno Icon", obj, 0.5f, 0.5f);
			totals.m_infernoText = B.Text("ScrapTotals Inferno", obj, "");
			totals.m_invisibleButton = B.Button("Totals", obj, totals, "OnScrapTotalButtonHit");
			return totals;
		}

		static void MakeGalaxySelection(GameObject ui, Galaxy defaultGalaxy, LevelSelectScreen levelSelect, Spaceship ship)
		{
			// Star.Start and LevelSelectScreen.Start find this object by its name.
			GameObject obj = B.Obj("GalaxySelectScreen", ui);
			GalaxySelection screen = obj.AddComponent<GalaxySelection>();
			screen.m_defaultGalaxy = defaultGalaxy;
			screen.m_levelSelectScreen = levelSelect;
			screen.m_travelingSpaceship = ship;
			screen.m_nextGalaxyButton = MakeTravelButton("North", ui, new Vector3(0.0f, 4.0f, 0.0f), screen, "NorthButtonUnlockedHit", "NorthButtonLockedHit");
			screen.m_prevGalaxyButton = MakeTravelButton("South", ui, new Vector3(0.0f, -4.0f, 0.0f), screen, "SouthButtonUnlockedHit", "SouthButtonLockedHit");
			screen.m_scrapTotals = MakeScrapTotals(ui);

			GameObject panel = B.Obj("PauseCrystalPanel", ui, new Vector3(-5.0f, 4.0f, 0.0f));
			screen.m_pauseCrystalPanelPlacement = panel.AddComponent<EZScreenPlacement>();
			screen.m_pauseButton = B.Button("Pause", panel, screen, "OnPauseButtonHit");
			screen.m_crystalButton = B.Button("Dashboard", panel, screen, "OnCrystalButtonHit");

			screen.m_shopButton = B.Button("Shop", ui, screen, "OnShopButtonHit");
			screen.m_shopButton.transform.localPosition = new Vector3(5.0f, -4.0f, 0.0f);
			screen.m_shopOffscreenPos = B.Obj("ShopOffscreen", ui, new Vector3(5.0f, -8.0f, 0.0f)).transform;

			screen.m_spaceBucksReadout = B.Button("SpaceBucks", ui, screen, "OnSpacebucksButtonHit");
			screen.m_spaceBucksReadout.transform.localPosition = new Vector3(3.0f, -4.0f, 0.0f);
			screen.m_spaceBucksText = B.Text("SpaceBucks Caption", screen.m_spaceBucksReadout.gameObject, "0");
			screen.m_spaceBucksReadout.spriteText = screen.m_spaceBucksText;
			screen.m_spaceBucksOffscreenPos = B.Obj("SpaceBucksOffscreen", ui, new Vector3(3.0f, -8.0f, 0.0f)).transform;
		}
	}
}
