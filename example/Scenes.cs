using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes as the editor would hold them: the objects, names, tags, components and inspector
/// fields that the scripts look up. Art is left out; the City loader's prefabs are made here.
/// </summary>
public static class Scenes
{
    public const int GroundLayer = 8;
    /// <summary>Puts the top of a building's 2-high box on the roof, half a 1.28 tile above the tile's centre.</summary>
    static readonly Vector2 RoofOffset = new Vector2(0, -0.36f);

    public static GameObject Make(string name, params Type[] components)
    {
        var go = new GameObject(name);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    public static GameObject Under(GameObject parent, string name, params Type[] components)
    {
        GameObject go = Make(name, components);
        go.transform.parent = parent.transform;
        return go;
    }

    public static void Register()
    {
        Host.Scene("SplashScene", Splash);
        Host.Scene("CityScene", City);
        Host.Scene("MainMenuScene", MainMenu);
        Host.Scene("GiftScene", Gift);
        Host.PrefabMaker = Prefab;
    }

    public static void Splash()
    {
        GameObject splash = Make("splash", typeof(FadeScreenScript), typeof(SplashHandler));
        for (int i = 0; i < 5; i++)
            splash.AddComponent<AudioSource>();
        Make("TalteVanLogo", typeof(SpriteRenderer));
        Salt();
    }

    /// <summary>The object whose first child's name salts the saved values.</summary>
    public static void Salt()
    {
        Under(Make("xxmd5"), "a1");
    }

    public static GameObject Player(Type handler)
    {
        GameObject player = Make("Player", handler, typeof(ScoreHandler), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(CostumeSelector));
        player.tag = "Player";
        player.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        Under(player, "costume", typeof(Animator));
        return player;
    }

    /// <summary>The level scene: the pools, the player, the camera with the creator and loader, the crate, the UFO, the killzone and the continue panel.</summary>
    public static void Level(Type creator, Type loader, LevelType levelType, Vector3 start)
    {
        Salt();
        GameObject tiles = Make("tiles");
        foreach (string pool in new[] { "gBlank", "gBlankPattern", "gCommonRoofElements", "gEnemies" })
            Under(tiles, pool);
        GameObject startTile = Make("startTilePosition", typeof(BoxCollider2D), typeof(buildingColliderScript));
        startTile.transform.position = start;
        startTile.layer = GroundLayer;
        startTile.GetComponent<buildingColliderScript>().height = 2;
        startTile.GetComponent<buildingColliderScript>().includeBaseTile = true;
        startTile.GetComponent<buildingColliderScript>().offset = RoofOffset;

        GameObject player = Player(typeof(PlayerHandler));
        player.transform.position = start + new Vector3(-0.2f, 0.9f, 0);
        player.GetComponent<PlayerHandler>().groundLayer = 1 << GroundLayer;
        GameObject gameLayer = Make("gameLayer", typeof(CrateManager), typeof(ScreenshotManager));
        gameLayer.AddComponent<AudioSource>();
        gameLayer.AddComponent<AudioSource>();
        GameObject crate = Under(gameLayer, "crate", typeof(CrateScript));
        crate.tag = "Crate";
        crate.AddComponent<BoxCollider2D>().isTrigger = true;
        crate.AddComponent<SpriteRenderer>();
        crate.GetComponent<CrateScript>().bonusCoins = 3;
        crate.GetComponent<CrateScript>().bonusEnergy = 2;
        Make("energyImage");
        Make("coinsImage");

        GameObject camera = Make("Main Camera", typeof(Camera), typeof(Camera2DFollow), loader, creator);
        camera.tag = "MainCamera";
        camera.GetComponent<Camera>().orthographicSize = 3;
        camera.transform.position = new Vector3(0, 0, -11);
        camera.GetComponent<Camera2DFollow>().target = player.transform;
        var levelCreator = (LevelCreatorBase)camera.GetComponent(creator);
        levelCreator.tilePos = startTile;
        if (levelCreator is LevelCreatorCity city)
        {
            city.farBackLayer = Make("farBackLayer").transform;
            city.nearBackLayer = Make("nearBackLayer").transform;
            city.fogLayer = Make("fogLayer").transform;
            Under(city.farBackLayer.gameObject, "far1").transform.localPosition = new Vector3(10, 2, 0);
        }
        GameObject screenshotCamera = Make("screenshotCamera", typeof(Camera));
        gameLayer.GetComponent<ScreenshotManager>().screenshotCamera = screenshotCamera.GetComponent<Camera>();
        gameLayer.GetComponent<ScreenshotManager>().player = player;
        foreach (string name in new[] { "PhotoResultsText", "scoreText", "CatRunnerText" })
            Make(name, typeof(Text), typeof(RectTransform));
        foreach (string name in new[] { "LeftPanel", "RightPanel", "TopPanel", "BottomPanel" })
            Make(name, typeof(RectTransform));

        GameObject nlo = Make("NLO", typeof(NLOHandler), typeof(AudioSource));
        nlo.transform.position = start + new Vector3(-12, 3, 0);
        nlo.GetComponent<NLOHandler>().groundLayer = 1 << GroundLayer;

        GameObject panel = Make("continuePanel", typeof(RespawnHandler));
        panel.tag = "ContinueRunQuestionPan";
        var respawn = panel.GetComponent<RespawnHandler>();
        respawn.levelType = levelType;
        respawn.groundLayer = 1 << GroundLayer;
        respawn.questionPanel = Under(panel, "question");
        respawn.gamePanel = Make("gamePanel");
        respawn.respawnEnergyText = Under(respawn.questionPanel, "energy", typeof(Text)).GetComponent<Text>();
        respawn.progressBar = Under(respawn.questionPanel, "progress", typeof(Slider)).GetComponent<Slider>();
        GameObject killzone = Make("killzone", typeof(KillzoneScript), typeof(KillzoneFollow), typeof(BoxCollider2D));
        killzone.GetComponent<BoxCollider2D>().isTrigger = true;
        killzone.GetComponent<BoxCollider2D>().size = new Vector2(40, 2);
        killzone.GetComponent<KillzoneFollow>().target = player.transform;
        killzone.GetComponent<KillzoneFollow>().shifting = new Vector3(0, -6, 0);

        Controls();
    }

    /// <summary>The tap handler, the two balloons it drops and the tutorial overlay with its pause button.</summary>
    public static void Controls()
    {
        Make("input", typeof(InputController));
        for (int i = 0; i < 2; i++)
        {
            GameObject balloon = Make("ballons" + i, typeof(Rigidbody2D), typeof(DistanceJoint2D), typeof(DistanceJoint2D), typeof(BoxCollider2D), typeof(BalloonScript));
            balloon.tag = "Ballons";
            balloon.transform.position = new Vector3(-50, 50, 0);
            balloon.GetComponent<Rigidbody2D>().isKinematic = true;
        }
        Make("learning", typeof(LearningHandler)).GetComponent<LearningHandler>().pauseButton = Make("pauseButton");
    }

    public static void City()
    {
        Level(typeof(LevelCreatorCity), typeof(LevelLoaderCity), LevelType.City, new Vector3(-1.28f, 1.4f, 0));
    }

    public static void MainMenu()
    {
        Salt();
        Make("GAv4", typeof(GoogleAnalyticsV4));
        Make("banner", typeof(BannerHandler));
        Make("menu_moon").transform.position = new Vector3(-4, 2, 0);
        Make("menu_stars_1", typeof(SpriteRenderer));
        Make("menu_stars_2", typeof(SpriteRenderer));
        Make("menu_star_voyadger").transform.position = new Vector3(5, 1, 0);
        GameObject menu = Make("menu", typeof(MainMenuHandler), typeof(TransitionManager));
        menu.GetComponent<MainMenuHandler>().moonBorderPoint = new Vector2(4, 3);
        menu.GetComponent<MainMenuHandler>().giftButton = Make("giftButton", typeof(Button));
        GameObject sound = Make("sound", typeof(SoundManager));
        Under(sound, "soundOnButton", typeof(Button));
        Under(sound, "soundOffButton", typeof(Button));
        GameObject music = Make("menuSounds", typeof(MainMenuSoundsHandler));
        for (int i = 0; i < 5; i++)
            music.AddComponent<AudioSource>();
        GameObject player = Player(typeof(MenuPlayerHandler));
        player.AddComponent<PlayerHandler>().enabled = false;
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        GameObject tips = Make("tips", typeof(TipOfDaySelector));
        for (int i = 0; i < 3; i++)
            Under(tips, "tip" + i);
        Make("purchaser", typeof(Purchaser)).tag = "Purchaser";
        GameObject mainPanel = Make("MainPanel", typeof(IAPPanelHandler));
        var iap = mainPanel.GetComponent<IAPPanelHandler>();
        iap.IAPPanel = Make("IAPPanel");
        iap.BuyButton = Under(iap.IAPPanel, "buy", typeof(Button)).GetComponent<Button>();
        iap.BuyCoinsButton = Under(iap.IAPPanel, "buyCoins", typeof(Button), typeof(Image)).GetComponent<Button>();
        iap.amountText = Under(iap.IAPPanel, "amount", typeof(Text)).GetComponent<Text>();
        iap.IAPPanel.SetActive(false);
        foreach (LevelType level in new[] { LevelType.City, LevelType.Halloween, LevelType.Winter, LevelType.Train, LevelType.Asteroids })
        {
            GameObject button = Under(mainPanel, level + "Button", typeof(LevelLocker));
            var locker = button.GetComponent<LevelLocker>();
            locker.levelType = level;
            locker.mainMenuPanel = mainPanel;
            for (int i = 0; i < 4; i++)
                locker.lockPices[i] = Under(button, "lock" + i);
        }
    }

    public static void Gift()
    {
        Salt();
        GameObject player = Make("Player", typeof(ScoreHandler));
        GameObject coins = Make("coinsImage");
        GameObject gameLayer = Make("gameLayer", typeof(GiftHandler), typeof(GiftUIRefresher));
        var gift = gameLayer.GetComponent<GiftHandler>();
        gameLayer.GetComponent<GiftUIRefresher>().gameLayer = gameLayer;
        gift.giftButton = Make("giftButton", typeof(Button)).GetComponent<Button>();
        gift.giftWheel = Make("giftWheel");
        gift.giftCarrier = Make("giftCarrier", typeof(PrizeCarrier));
        gift.giftCarrier.GetComponent<PrizeCarrier>().prizeType = PrizeType.Coins;
        gift.giftCarrier.GetComponent<PrizeCarrier>().bonusTarget = coins;
        gift.giftCarrier.GetComponent<PrizeCarrier>().lerp = false;
        Under(gift.giftCarrier, "amount", typeof(Text));
        gift.getButton = Make("getButton", typeof(Button));
        gift.nextGiftButton = Make("nextGiftButton", typeof(Button));
        Under(gift.nextGiftButton, "label", typeof(Text));
        gift.rateUsPanel = Make("rateUsPanel", typeof(RateUsHandler));
        gift.rateUsPanel.GetComponent<RateUsHandler>().nextGiftButton = gift.nextGiftButton;
        gift.rateUsPanel.SetActive(false);
        gift.getButton.SetActive(false);
        gift.giftWheel.SetActive(false);
    }

    /// <summary>
    /// The City loader's prefabs: tile type templates with their groups, and tiles, blanks,
    /// patterns, windows and roof elements tagged as the recycler expects; costumes and carriers.
    /// </summary>
    public static GameObject Prefab(string path)
    {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        if (path == "fullTileType" || path == "basicTileType")
        {
            GameObject type = Make(path);
            foreach (string group in new[] { "gLeft", "gMiddle", "gRight" })
                Under(type, group);
            if (path == "fullTileType")
            {
                Under(type, "gWindowPattern");
                Under(type, "gRoofElements");
            }
            return type;
        }
        if (path.StartsWith("Characters/"))
        {
            GameObject costume = Make(name, typeof(Animator), typeof(SpriteRenderer));
            costume.AddComponent(name == "MoneyMaker" ? typeof(MoneyBagCharacter) : name == "Vampire" ? typeof(EnergyCharacter)
                : name == "Witch" ? typeof(BroomCharacter) : name.StartsWith("Ghost") ? typeof(GhostCharacter) : typeof(BaseCharacter));
            return costume;
        }
        if (path.StartsWith("Crates/"))
            return Make(name, path.EndsWith("Carrier") ? typeof(BonusCarrier) : typeof(Animator));
        GameObject tile = Make(name);
        if (name.StartsWith("blank"))
            tile.tag = "Blank";
        else if (path.StartsWith("Blank Patterns/"))
            tile.tag = "BlankPattern";
        else if (path.StartsWith("Common/Roof Elements/"))
            tile.tag = "CommonRoofElement";
        else if (path.Contains("/Windows/"))
            tile.tag = "WindowPattern";
        else if (path.Contains("/Roof Elements/"))
            tile.tag = "RoofElement";
        else if (name.StartsWith("ground_"))
        {
            tile.tag = name.StartsWith("ground_left") ? "GroundLeft" : name.StartsWith("ground_right") ? "GroundRight" : "GroundMiddle";
            tile.layer = GroundLayer;
            tile.AddComponent<BoxCollider2D>().size = new Vector2(1.28f, 1.28f);
            if (name.StartsWith("ground_left"))
            {
                tile.AddComponent<buildingColliderScript>().height = 2;
                tile.GetComponent<buildingColliderScript>().offset = RoofOffset;
            }
        }
        else
            return null;
        return tile;
    }
}
