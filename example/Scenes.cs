/*
 * Builds the object graph that the game's scripts look up, one builder per scene name plus a
 * prefab factory for paths. Register hands every builder to Host under its scene name and makes
 * Prefab the answer to path loads, so it must run before the first scene load. Level is shared by
 * the five level scenes; their builders pass a creator type, a loader type, a level type and a
 * start position, and some then adjust what Level made. Builders link objects through inspector
 * fields, tags, names and the shared GroundLayer and RoofOffset, and some steps find earlier
 * objects by name, so their order matters.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using SelveRio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes as the editor would hold them: the objects, names, tags, components and inspector
/// fields that the scripts look up, for every scene the scripts load by name. Art is left out; the
/// prefabs that the scripts load by path are made here.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Layer index given to the start tile and to ground tiles; every handler's groundLayer mask is
    /// built as 1 &lt;&lt; GroundLayer, so 8 gives a mask of 256 and both sides change together.
    /// </summary>
    public const int GroundLayer = 8;
    /// <summary>Puts the top of a building's 2-high box on the roof, half a 1.28 tile above the tile's centre.</summary>
    static readonly Vector2 RoofOffset = new Vector2(0, -0.36f);

    /// <summary>
    /// Adds the components in the order given; a type listed twice gets two components, which is
    /// how objects here get more than one AudioSource.
    /// </summary>
    public static GameObject Make(string name, params Type[] components)
    {
        var go = new GameObject(name);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Parents the new object after making it; callers that place a child set its localPosition
    /// afterwards.
    /// </summary>
    public static GameObject Under(GameObject parent, string name, params Type[] components)
    {
        GameObject go = Make(name, components);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>A trigger box of the given size on go.</summary>
    static GameObject Trigger(GameObject go, float width, float height)
    {
        // Adds a new box even when go already has one, so an object can carry a solid box and a
        // trigger box side by side, as the enemy does.
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(width, height);
        return go;
    }

    static Text Label(GameObject parent, string name)
    {
        return Under(parent, name, typeof(Text)).GetComponent<Text>();
    }

    /// <summary>A label whose text is the translation of key in the gift table.</summary>
    static void Translated(GameObject parent, string name, string key)
    {
        // Adds the localizer beside a Text on the same child and points it at the "gift" table.
        var translation = Under(parent, name, typeof(Text), typeof(SYLARIATextLocalization)).GetComponent<SYLARIATextLocalization>();
        translation.fileName = "gift";
        translation.phraseKey = key;
    }

    /// <summary>The editor's scene list: every scene the scripts load by name, and what builds it.</summary>
    public static readonly Dictionary<string, Action> List = new Dictionary<string, Action>
    {
        { "SplashScene", Splash }, { "LoadingScene", Loading }, { "MainMenuScene", MainMenu }, { "CreditsScene", Credits },
        { "GiftScene", Gift }, { "WheelOfFourtune", Wheel }, { "CityScene", City }, { "HalloweenScene", Halloween },
        { "WinterCityScene", WinterCity }, { "TrainScene", Train }, { "SpaceAsteroidsScene", SpaceAsteroids },
    };

    /// <summary>
    /// Scene names here are the ones passed to SceneManager.LoadScene, so a renamed key breaks the
    /// lookup for that scene.
    /// </summary>
    public static void Register()
    {
        foreach (var scene in List)
            Host.Scene(scene.Key, scene.Value);
        // After this, prefab loads by path are answered by Prefab, which returns null for paths it
        // does not recognize.
        Host.PrefabMaker = Prefab;
    }

    public static void Splash()
    {
        // Five AudioSources are added one by one on the same object as the splash scripts.
        GameObject splash = Make("splash", typeof(FadeScreenScript), typeof(SplashHandler));
        for (int i = 0; i < 5; i++)
            splash.AddComponent<AudioSource>();
        Make("TalteVanLogo", typeof(SpriteRenderer));
        // The splash builds the salt object too, as do Level, MainMenu, Gift and Wheel; Loading
        // and Credits do not.
        Salt();
    }

    /// <summary>The loading screen: the tip of the day.</summary>
    public static void Loading()
    {
        // Three tip labels, tip0 to tip2, sit under the selector's object.
        GameObject tips = Make("tips", typeof(TipOfDaySelector));
        for (int i = 0; i < 3; i++)
            Under(tips, "tip" + i, typeof(Text));
    }

    public static void Credits()
    {
        Make("credits", typeof(TransitionManager));
    }

    /// <summary>The object whose first child's name salts the saved values.</summary>
    public static void Salt()
    {
        // Only the child's name is read, per the summary, so renaming "a1" changes the salt for
        // every scene that builds it.
        Under(Make("xxmd5"), "a1");
    }

    /// <summary>The analytics object and the activator that logs this screen.</summary>
    static GoogleAnalyticsV4 Analytics(string screen, bool startSession)
    {
        // Returns the GoogleAnalyticsV4 so that Level and MainMenu can hand it to their
        // TransitionManager too.
        var analytics = Make("GAv4", typeof(GoogleAnalyticsV4)).GetComponent<GoogleAnalyticsV4>();
        var activator = Make("analytics", typeof(GoogleAnalyticsActivator)).GetComponent<GoogleAnalyticsActivator>();
        activator.googleAnalytics = analytics;
        activator.message = screen;
        // True only for the main menu; each level passes false.
        activator.needStartSession = startSession;
        return analytics;
    }

    static GameObject MainCamera(Vector3 at)
    {
        // The MainCamera tag is what lets Camera.main find it, which Halloween and Train rely on
        // after Level returns.
        GameObject camera = Make("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        // An orthographic size of 3 shows 6 world units from bottom to top.
        camera.GetComponent<Camera>().orthographicSize = 3;
        camera.transform.position = at;
        return camera;
    }

    public static GameObject Player(Type handler)
    {
        // Box of 0.5 by 0.5; the costume child is the first child, which Program reads through
        // GetChild(0) for the Animator's animState.
        GameObject player = Make("Player", handler, typeof(ScoreHandler), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(CostumeSelector));
        player.tag = "Player";
        player.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        Under(player, "costume", typeof(Animator));
        return player;
    }

    /// <summary>
    /// The level scene: the pools, the player, the camera with the creator and loader, the crates,
    /// the enemy, the UFO, the killzone, the continue panel, the death and pause menus, the photo
    /// zone and the scenery.
    /// </summary>
    public static void Level(Type creator, Type loader, LevelType levelType, Vector3 start)
    {
        Salt();
        GoogleAnalyticsV4 analytics = Analytics(levelType + " Level", false);
        GameObject tiles = Make("tiles");
        // Four empty pools under tiles; the enemy is later placed under gEnemies by a FindChild on
        // this name.
        foreach (string pool in new[] { "gBlank", "gBlankPattern", "gCommonRoofElements", "gEnemies" })
            Under(tiles, pool);
        // Start building's roof: on the ground layer, with a collider script that builds on the
        // start tile itself.
        GameObject startTile = Make("startTilePosition", typeof(BoxCollider2D), typeof(buildingColliderScript));
        startTile.transform.position = start;
        startTile.layer = GroundLayer;
        startTile.GetComponent<buildingColliderScript>().height = 2;
        startTile.GetComponent<buildingColliderScript>().includeBaseTile = true;
        // If the box is 2 high, as RoofOffset's summary says, its top is 1.4 − 0.36 + 1 = 2.04 for
        // a start at y 1.4, that is 0.64 above the tile centre.
        startTile.GetComponent<buildingColliderScript>().offset = RoofOffset;

        // The level's scripts start before the cat's, so that its costume finds what they build.
        GameObject camera = MainCamera(new Vector3(0, 0, -11));
        var follow = camera.AddComponent<Camera2DFollow>();
        camera.AddComponent(loader);
        // The creator type must derive from LevelCreatorBase, otherwise the cast throws.
        var levelCreator = (LevelCreatorBase)camera.AddComponent(creator);
        levelCreator.tilePos = startTile;
        // WinterCity also uses LevelCreatorCity, so it gets these layers as well.
        if (levelCreator is LevelCreatorCity city)
        {
            city.farBackLayer = Make("farBackLayer", typeof(TargetFollowScript)).transform;
            city.nearBackLayer = Make("nearBackLayer", typeof(TargetFollowScript)).transform;
            city.fogLayer = Make("fogLayer").transform;
            // The far layer holds one child, far1, at (10, 2) in its own space.
            Under(city.farBackLayer.gameObject, "far1").transform.localPosition = new Vector3(10, 2, 0);
            // The far layer follows with 0.8 of the camera's motion and the near layer with 0.5.
            city.farBackLayer.GetComponent<TargetFollowScript>().parallaxKoeff = new Vector3(0.8f, 0.8f, 0);
            city.nearBackLayer.GetComponent<TargetFollowScript>().parallaxKoeff = new Vector3(0.5f, 0.5f, 0);
        }

        GameObject player = Player(typeof(PlayerHandler));
        follow.target = player.transform;
        // Places the cat 0.2 left and 0.9 above the start: for the City start (−1.28, 1.4) that is
        // (−1.48, 2.3), above the roof top of 2.04, so it drops onto the roof.
        player.transform.position = start + new Vector3(-0.2f, 0.9f, 0);
        player.GetComponent<PlayerHandler>().groundLayer = 1 << GroundLayer;
        // Half gravity: a held jump then climbs on its 0.2 a step and reaches the roof bonuses.
        player.GetComponent<Rigidbody2D>().gravityScale = 0.5f;
        // gameLayer gets two AudioSources beside its crate, screenshot and share scripts.
        GameObject gameLayer = Make("gameLayer", typeof(CrateManager), typeof(ScreenshotManager), typeof(ShareScript));
        gameLayer.GetComponent<CrateManager>().reloadTime = 3;
        gameLayer.AddComponent<AudioSource>();
        gameLayer.AddComponent<AudioSource>();
        Make("energyImage");
        Make("coinsImage");
        // Controls must run before Crates: Crates finds ballons0 and ballons1 with
        // GameObject.Find, and without them the balloon and broom crates would get null.
        Controls(player);
        Crates(gameLayer, levelType);
        // Enemy under gEnemies: kinematic, with a solid 0.5 box plus the 1 by 1 trigger box that
        // Trigger adds.
        GameObject enemy = Under(tiles.transform.FindChild("gEnemies").gameObject, "enemy", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), typeof(SpriteRenderer), typeof(EnemyHandler));
        enemy.tag = "Enemy";
        enemy.GetComponent<Rigidbody2D>().isKinematic = true;
        enemy.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        Trigger(enemy, 1, 1);
        enemy.GetComponent<EnemyHandler>().groundLayer = 1 << GroundLayer;

        GameObject screenshotCamera = Make("screenshotCamera", typeof(Camera));
        gameLayer.GetComponent<ScreenshotManager>().screenshotCamera = screenshotCamera.GetComponent<Camera>();
        gameLayer.GetComponent<ScreenshotManager>().player = player;
        foreach (string name in new[] { "PhotoResultsText", "scoreText", "CatRunnerText" })
            Make(name, typeof(Text), typeof(RectTransform));
        foreach (string name in new[] { "LeftPanel", "RightPanel", "TopPanel", "BottomPanel" })
            Make(name, typeof(RectTransform));
        // A 1 by 20 trigger at x 60, tall enough to catch the cat at any height.
        Trigger(Make("photoZone", typeof(ScreenshotZoneScript)), 1, 20).transform.position = new Vector3(60, 0, 0);

        GameObject nlo = Make("NLO", typeof(NLOHandler), typeof(AudioSource), typeof(SpriteRenderer));
        // The UFO starts 12 units behind and 3 above the start: (−13.28, 4.4) for the City.
        Trigger(nlo, 1, 1).transform.position = start + new Vector3(-12, 3, 0);
        nlo.GetComponent<NLOHandler>().groundLayer = 1 << GroundLayer;
        // Rides a few units above the UFO, which stands still while it lifts the cat: a carried-off
        // cat ends its run there within a second, a jumping one never reaches it.
        Trigger(Under(nlo, "ceiling", typeof(KillzoneScript)), 2, 1).transform.localPosition = new Vector3(0, 3, 0);

        GameObject panel = Make("continuePanel", typeof(RespawnHandler));
        // The tag lets scripts find the panel by tag.
        panel.tag = "ContinueRunQuestionPan";
        var respawn = panel.GetComponent<RespawnHandler>();
        respawn.levelType = levelType;
        respawn.groundLayer = 1 << GroundLayer;
        respawn.questionPanel = Under(panel, "question");
        respawn.gamePanel = Make("gamePanel");
        respawn.respawnEnergyText = Label(respawn.questionPanel, "energy");
        respawn.progressBar = Under(respawn.questionPanel, "progress", typeof(Slider)).GetComponent<Slider>();
        // The death menu comes back inactive; Program reads its activeSelf to tell whether the run
        // ended through it.
        respawn.deathMenu = DeathMenu(levelType, analytics);
        GameObject killzone = Make("killzone", typeof(KillzoneScript), typeof(KillzoneFollow));
        // Wider than twice the 22 units by which it trails a cat at the speed crate's speed.
        Trigger(killzone, 60, 2);
        killzone.GetComponent<KillzoneFollow>().target = player.transform;
        // Keeps the killzone 6 units under the cat it follows.
        killzone.GetComponent<KillzoneFollow>().shifting = new Vector3(0, -6, 0);
        // The pause menu sits under a Canvas and starts inactive.
        Under(Make("Canvas"), "pauseMenu", typeof(TransitionManager)).SetActive(false);
        Scenery(camera, levelType);
    }

    /// <summary>The crates under gameLayer, each with its trigger box and renderer, the bird and the best-distance marker.</summary>
    static void Crates(GameObject gameLayer, LevelType levelType)
    {
        // Each crate is a child of gameLayer, tagged Crate, parked at (−40, 30) out of view, with
        // a 1 by 1 trigger.
        Func<string, CrateScript> crate = name =>
        {
            GameObject go = Under(gameLayer, name, typeof(SpriteRenderer), typeof(CrateScript));
            go.tag = "Crate";
            go.transform.position = new Vector3(-40, 30, 0);
            return Trigger(go, 1, 1).GetComponent<CrateScript>();
        };
        CrateScript bonus = crate("crate");
        // The plain crate gives 3 coins and 2 energy; the speed crates change speed by +2 and −2.
        bonus.bonusCoins = 3;
        bonus.bonusEnergy = 2;
        crate("speedUp").bonusSpeed = 2;
        crate("speedDown").bonusSpeed = -2;
        CrateScript balloon = crate("ballonCrate");
        balloon.bonusBallons = true;
        // Finds the balloon that Controls built by name; GameObject.Find skips inactive objects,
        // so it must be active here.
        balloon.ballons = GameObject.Find("ballons0");
        CrateScript broom = crate("broomCrate");
        broom.bonusBallons = true;
        broom.ballons = GameObject.Find("ballons1");

        GameObject bird = Make("bird", typeof(AudioSource), typeof(AudioSource), typeof(SpriteRenderer), typeof(BirdFlyScript));
        bird.tag = "Bird";
        // The bird is parked at (−50, 60) and moves left at 1 unit a second.
        Trigger(bird, 1, 1).transform.position = new Vector3(-50, 60, 0);
        bird.GetComponent<BirdFlyScript>().birdSpeed = new Vector2(-1, 0);
        CrateScript birdCrate = crate("birdCrate");
        birdCrate.bonusBird = true;
        birdCrate.flyingBird = bird;
        // The chicken, like the best marker, lives outside gameLayer, whose recycler destroys what it does not pool.
        GameObject breeder = Make("breeder", typeof(SpriteRenderer), typeof(BreederCrateScript));
        breeder.tag = "Breeder";
        // The chicken's trigger is 1 by 1 and its breederXX is set to 3.
        Trigger(breeder, 1, 1).GetComponent<BreederCrateScript>().breederXX = 3;
        Make("bestMarker", typeof(SpriteRenderer), typeof(BestMarkerScript)).GetComponent<BestMarkerScript>().levelType = levelType;
    }

    /// <summary>The death menu, inactive until the run ends: its offers, the distance and the next-gift countdown.</summary>
    static GameObject DeathMenu(LevelType levelType, GoogleAnalyticsV4 analytics)
    {
        // One object holds the locker, transitions, ads and offer selector.
        GameObject menu = Make("deathMenu", typeof(LevelLocker), typeof(TransitionManager), typeof(ADHandler), typeof(AfterLiveBonusSelector));
        menu.GetComponent<LevelLocker>().levelType = levelType;
        menu.GetComponent<TransitionManager>().googleAnalytics = analytics;
        var offers = menu.GetComponent<AfterLiveBonusSelector>();
        // Each button is a child named like the public field it fills; a field name that
        // AfterLiveBonusSelector lacks makes GetField return null and SetValue throw. Program
        // finds the same children by these names.
        foreach (string button in new[] { "giftButton", "prizeButton", "coinsButton", "tryButton", "restartButton", "returnMMButton", "restart4VideoButton" })
            typeof(AfterLiveBonusSelector).GetField(button).SetValue(offers, Under(menu, button, typeof(Button)));
        offers.resultText = Label(menu, "result").gameObject;
        offers.nextGiftAfterText = Label(menu, "nextGiftAfter").gameObject;
        Translated(menu, "nextGiftAfterPre", "nextgiftafter");
        // Translated returns nothing, so the child is fetched back by name.
        offers.nextGiftAfterPreText = menu.transform.FindChild("nextGiftAfterPre").gameObject;
        // The video restart button starts hidden while the others start shown, and the whole menu
        // then goes inactive.
        offers.restart4VideoButton.SetActive(false);
        menu.SetActive(false);
        return menu;
    }

    /// <summary>The scenery scripts a level holds, each with what it waits for.</summary>
    static void Scenery(GameObject camera, LevelType levelType)
    {
        Make("fps", typeof(FPSDisplay));
        // The Train gets the railway background; every other level type gets the plain one.
        GameObject piece = Make("background", levelType == LevelType.Train ? typeof(RailwayBackgroundScript) : typeof(BackgroundScript));
        piece.GetComponent<BackgroundScript>().target = camera.transform;
        if (piece.GetComponent<RailwayBackgroundScript>() != null)
            piece.GetComponent<RailwayBackgroundScript>().bonus = Under(piece, "bonus");
        // Scenery pieces sit ahead of the start at x 20 to 30, where the cat reaches them running
        // right.
        Make("hovering", typeof(SpriteRenderer), typeof(HoveringScript)).transform.position = new Vector3(30, 4, 0);
        Make("mover", typeof(SpriteRenderer), typeof(HorizontalMover)).transform.position = new Vector3(20, 5, 0);
        Make("animated", typeof(Animator), typeof(SpriteRenderer), typeof(AnimationDisablerScript)).transform.position = new Vector3(25, 3, 0);
        // The explosion has a 1 by 4 trigger at x 80.
        Trigger(Make("explosion", typeof(Animator), typeof(ExplosionHandler)), 1, 4).transform.position = new Vector3(80, 3, 0);
        GameObject wind = Trigger(Make("wind", typeof(WindZoneScript)), 2, 20);
        wind.transform.position = new Vector3(45, 0, 0);
        // The wind zone is a 2 by 20 trigger at x 45 that pushes with a force of (20, 0).
        wind.GetComponent<WindZoneScript>().force = new Vector2(20, 0);
        var sounds = Make("sounds", typeof(AudioSource), typeof(AudioSource), typeof(RandomSoundPlayScript)).GetComponent<RandomSoundPlayScript>();
        sounds.mainCamera = camera.GetComponent<Camera>();
        sounds.playNearCamera = true;
        // Sounds play only near the camera and only while the cat lives.
        sounds.playOnlyPlayerAlive = true;
        Trigger(Make("bell", typeof(AudioSource), typeof(OnCollisionSoundHandler)), 1, 20).transform.position = new Vector3(35, 0, 0);
        GameObject box = Make("fallingBox", typeof(SpriteRenderer), typeof(CrateSimplePhysics));
        box.transform.position = new Vector3(15, 8, 0);
        // The box starts at (15, 8) and lands on anything on the ground layer.
        box.GetComponent<CrateSimplePhysics>().groundLayer = 1 << GroundLayer;
        if (levelType == LevelType.City || levelType == LevelType.Winter)
        {
            // Smoke over the roofs, high enough that only a jump reaches it.
            GameObject zone = Trigger(Make("smokeZone", typeof(SmokeKillZoneScript)), 1, 1);
            zone.transform.position = new Vector3(30, 4.5f, 0);
            zone.GetComponent<SmokeKillZoneScript>().smokes = Make("smokes");
            // GameObject.Find skips inactive objects, so smokes is found only once something
            // activates it; Program uses that to tell the smoke from the UFO.
            zone.GetComponent<SmokeKillZoneScript>().smokes.SetActive(false);
            zone.GetComponent<SmokeKillZoneScript>().offset = new Vector3(0, 0.5f, 0);
        }
        // Only the Asteroids level gets an asteroid, at (12, 3).
        if (levelType == LevelType.Asteroids)
        {
            GameObject asteroid = Make("asteroid", typeof(SpriteRenderer), typeof(AsteroidHandler));
            asteroid.transform.position = new Vector3(12, 3, 0);
            asteroid.GetComponent<AsteroidHandler>().groundLayer = 1 << GroundLayer;
        }
    }

    /// <summary>
    /// The tap handler, the two balloons it drops and the tutorial overlay with its pause button.
    /// A balloon lifts (its gravity is below zero until its script raises it), its two joints,
    /// off until it is activated, hang the cat half a unit below it (where the crate puts it), and
    /// its trigger box is off until two seconds into the flight.
    /// </summary>
    public static void Controls(GameObject player)
    {
        Make("input", typeof(InputController));
        for (int i = 0; i < 2; i++)
        {
            // Named ballons0 and ballons1, the names Crates looks up; two joints each.
            GameObject balloon = Make("ballons" + i, typeof(Rigidbody2D), typeof(DistanceJoint2D), typeof(DistanceJoint2D), typeof(SpriteRenderer), typeof(BalloonScript));
            balloon.tag = "Ballons";
            // Parked at (−50, 50), kinematic so it stays there until its script frees it.
            balloon.transform.position = new Vector3(-50, 50, 0);
            balloon.GetComponent<Rigidbody2D>().isKinematic = true;
            balloon.GetComponent<Rigidbody2D>().gravityScale = -0.03f;
            foreach (DistanceJoint2D joint in balloon.GetComponents<DistanceJoint2D>())
            {
                joint.connectedBody = player.GetComponent<Rigidbody2D>();
                // Each joint holds the cat's Rigidbody2D at 0.5 units.
                joint.distance = 0.5f;
                joint.enabled = false;
            }
            // Trigger adds the box and the very next step turns it off.
            Trigger(balloon, 1, 1).GetComponent<BoxCollider2D>().enabled = false;
        }
        // The tutorial gets a separate pauseButton object.
        Make("learning", typeof(LearningHandler)).GetComponent<LearningHandler>().pauseButton = Make("pauseButton");
    }

    public static void City()
    {
        // Starts one 1.28 tile to the left of the origin at y 1.4.
        Level(typeof(LevelCreatorCity), typeof(LevelLoaderCity), LevelType.City, new Vector3(-1.28f, 1.4f, 0));
    }

    /// <summary>Halloween: its start building, cat and camera stand where its reload puts them.</summary>
    public static void Halloween()
    {
        Level(typeof(LevelCreatorHalloween), typeof(LevelLoaderHalloween), LevelType.Halloween, new Vector3(-2.3f, 6.7f, 0));
        // Runs after Level, which placed the camera at (0, 0, −11); Camera.main finds it through
        // its tag.
        Camera.main.transform.position = new Vector3(0, 6, -11);
    }

    public static void WinterCity()
    {
        // Same creator and start as the City, with its own loader and level type.
        Level(typeof(LevelCreatorCity), typeof(LevelLoaderWinterCity), LevelType.Winter, new Vector3(-1.28f, 1.4f, 0));
    }

    /// <summary>The train: its carriages are 3.41 wide, the start one too, and so are the gaps between them.</summary>
    public static void Train()
    {
        Level(typeof(LevelCreatorTrain), typeof(LevelLoaderTrain), LevelType.Train, new Vector3(-1.28f, 1.4f, 0));
        // These steps run after Level because Level builds the start tile and the creator they
        // change.
        Camera.main.GetComponent<LevelCreatorBase>().blankWidth = 3.41f;
        GameObject.Find("startTilePosition").GetComponent<BoxCollider2D>().size = new Vector2(3.41f, 2);
        // The offset goes on the box directly here, where Level set it on the collider script.
        GameObject.Find("startTilePosition").GetComponent<BoxCollider2D>().offset = RoofOffset;
    }

    public static void SpaceAsteroids()
    {
        // Same start as the City.
        Level(typeof(LevelCreatorAsteroids), typeof(LevelLoaderAsteroids), LevelType.Asteroids, new Vector3(-1.28f, 1.4f, 0));
    }

    public static void MainMenu()
    {
        Salt();
        // The main menu is the one screen that starts an analytics session.
        GoogleAnalyticsV4 analytics = Analytics("Main Menu", true);
        Make("playGames", typeof(PlayGamesActivator));
        MainCamera(new Vector3(0, 0, -10));
        Make("banner", typeof(BannerHandler));
        Make("menu_moon").transform.position = new Vector3(-4, 2, 0);
        Make("menu_stars_1", typeof(SpriteRenderer));
        Make("menu_stars_2", typeof(SpriteRenderer));
        Make("menu_star_voyadger").transform.position = new Vector3(5, 1, 0);
        // Program finds this object as "menu" and reads its giftButton.
        GameObject menu = Make("menu", typeof(MainMenuHandler), typeof(TransitionManager));
        menu.GetComponent<TransitionManager>().googleAnalytics = analytics;
        menu.GetComponent<MainMenuHandler>().moonBorderPoint = new Vector2(4, 3);
        menu.GetComponent<MainMenuHandler>().giftButton = Make("giftButton", typeof(Button));
        // The gift button's label is translated from the key "giftalreadyhere".
        Translated(menu.GetComponent<MainMenuHandler>().giftButton, "label", "giftalreadyhere");
        GameObject sound = Make("sound", typeof(SoundManager));
        // The sound manager's two buttons are its children.
        Under(sound, "soundOnButton", typeof(Button));
        Under(sound, "soundOffButton", typeof(Button));
        GameObject music = Make("menuSounds", typeof(MainMenuSoundsHandler));
        // Five AudioSources on the menu sounds object.
        for (int i = 0; i < 5; i++)
            music.AddComponent<AudioSource>();
        GameObject player = Player(typeof(MenuPlayerHandler));
        // The menu cat also carries a disabled PlayerHandler; gravity 0 keeps it from falling, as
        // the menu has no ground.
        player.AddComponent<PlayerHandler>().enabled = false;
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        player.transform.position = new Vector3(0, -2, 0);
        // Stops at x 3 and −3 on the cat's line at y −2; only the left one keeps isChangeDirection
        // false.
        Trigger(Make("rightStop", typeof(MainMenuColliderHandler)), 0.2f, 2).transform.position = new Vector3(3, -2, 0);
        Trigger(Make("leftStop", typeof(MainMenuColliderHandler)), 0.2f, 2).transform.position = new Vector3(-3, -2, 0);
        GameObject.Find("leftStop").GetComponent<MainMenuColliderHandler>().isChangeDirection = false;
        // The walk-on stop has a turning one beyond it, still in view.
        Trigger(Make("leftEnd", typeof(MainMenuColliderHandler)), 0.2f, 2).transform.position = new Vector3(-4.5f, -2, 0);
        // The tag lets scripts find the purchaser by tag.
        Make("purchaser", typeof(Purchaser)).tag = "Purchaser";
        GameObject mainPanel = Make("MainPanel", typeof(IAPPanelHandler));
        var iap = mainPanel.GetComponent<IAPPanelHandler>();
        iap.IAPPanel = Make("IAPPanel");
        iap.BuyButton = Under(iap.IAPPanel, "buy", typeof(Button)).GetComponent<Button>();
        // The coins button also carries an Image.
        iap.BuyCoinsButton = Under(iap.IAPPanel, "buyCoins", typeof(Button), typeof(Image)).GetComponent<Button>();
        iap.amountText = Label(iap.IAPPanel, "amount");
        // The purchase panel starts inactive.
        iap.IAPPanel.SetActive(false);
        foreach (LevelType level in new[] { LevelType.City, LevelType.Halloween, LevelType.Winter, LevelType.Train, LevelType.Asteroids })
        {
            // Button names come from the level type, e.g. WinterButton for LevelType.Winter, which
            // later lines find by name.
            GameObject button = Under(mainPanel, level + "Button", typeof(LevelLocker));
            var locker = button.GetComponent<LevelLocker>();
            locker.levelType = level;
            locker.mainMenuPanel = mainPanel;
            // Writes lockPices slots 0 to 3, so the array LevelLocker holds must have at least
            // four slots.
            for (int i = 0; i < 4; i++)
                locker.lockPices[i] = Under(button, "lock" + i);
        }
        Under(GameObject.Find("HalloweenButton"), "gift", typeof(GiftLevel)).GetComponent<GiftLevel>().levelType = LevelType.Halloween;
        // Sets a coin cost of 1000 on the Winter button alone.
        GameObject.Find("WinterButton").GetComponent<LevelLocker>().coinsCost = 1000;
        Pages();
        GameObject canvas = Make("Canvas");
        Settings(canvas, mainPanel);
        // The code entry panel gets its ResultText label and InputField, then goes inactive.
        GameObject opener = Under(canvas, "opener", typeof(OpenerHandler));
        Label(opener, "ResultText");
        Under(opener, "InputField", typeof(InputField));
        opener.SetActive(false);
    }

    /// <summary>The paged panel: three pages, a dot with its "Full" mark for each, and the arrows.</summary>
    static void Pages()
    {
        GameObject pages = Make("pages", typeof(ScrollRect));
        GameObject list = Under(pages, "pageList");
        GameObject dots = Make("dots");
        for (int i = 0; i < 3; i++)
        {
            // Pages sit 10 units apart, at x 0, 10 and 20.
            Under(list, "page" + i).transform.localPosition = new Vector3(i * 10, 0, 0);
            Under(Under(dots, "dot" + i), "Full");
        }
        // The snap handler sits on the page list and takes the dots and both arrows.
        var snap = list.AddComponent<SnapNavSelectorHandler>();
        snap.snapNavPanel = dots;
        snap.prevButton = Make("prev", typeof(Button));
        snap.nextButton = Make("next", typeof(Button));
    }

    /// <summary>
    /// The settings panel, inactive until opened: the cat's name, the costume carousel, one item
    /// per costume, and the costumes' own purchase panel with its Buy button.
    /// </summary>
    static void Settings(GameObject canvas, GameObject parent)
    {
        // The settings object holds its own IAPPanelHandler, separate from the main panel's.
        GameObject settings = Under(canvas, "settings", typeof(SettingsMenuHandler), typeof(IAPPanelHandler));
        settings.GetComponent<SettingsMenuHandler>().parentPanel = parent;
        var shop = settings.GetComponent<IAPPanelHandler>();
        shop.IAPPanel = Under(settings, "IAPPanel");
        shop.BuyButton = Under(shop.IAPPanel, "buy", typeof(Button)).GetComponent<Button>();
        shop.IAPPanel.SetActive(false);
        Under(settings, "CatsName", typeof(InputField));
        GameObject list = Under(Under(settings, "costumes", typeof(ScrollRect)), "costumeList");
        // One item per entry in CostumeSelector.costumeList.
        foreach (var costume in CostumeSelector.costumeList)
        {
            // Names the item after the text following the first '/' of the costume's value; with
            // no '/', IndexOf gives −1 and the whole value is used.
            GameObject item = Under(list, costume.Value.Substring(costume.Value.IndexOf('/') + 1), typeof(Button), typeof(ElementHandler));
            // Items are 2 units apart from key 1: key 1 at x 0, key 3 at x 4.
            item.transform.localPosition = new Vector3((costume.Key - 1) * 2, 0, 0);
            item.GetComponent<ElementHandler>().costumeIndex = costume.Key;
            Under(item, "Lock");
            Under(item, "UnlockButton", typeof(Button));
        }
        list.AddComponent<CostumeSelectorHandler>();
        settings.SetActive(false);
    }

    public static void Gift()
    {
        Salt();
        // This cat has only a ScoreHandler.
        GameObject player = Make("Player", typeof(ScoreHandler));
        GameObject coins = Make("coinsImage");
        // Program finds gameLayer and giftButton by name and reads nextGiftButton from the
        // GiftHandler.
        GameObject gameLayer = Make("gameLayer", typeof(GiftHandler), typeof(GiftUIRefresher), typeof(TransitionManager), typeof(NotificationHandler));
        var gift = gameLayer.GetComponent<GiftHandler>();
        gameLayer.GetComponent<GiftUIRefresher>().gameLayer = gameLayer;
        gift.giftButton = Make("giftButton", typeof(Button)).GetComponent<Button>();
        gift.giftWheel = Make("giftWheel");
        gift.giftCarrier = Make("giftCarrier", typeof(PrizeCarrier));
        gift.giftCarrier.GetComponent<PrizeCarrier>().prizeType = PrizeType.Coins;
        gift.giftCarrier.GetComponent<PrizeCarrier>().bonusTarget = coins;
        // The coin carrier flies to the coins image.
        gift.giftCarrier.GetComponent<PrizeCarrier>().lerp = false;
        Label(gift.giftCarrier, "amount");
        gift.getButton = Make("getButton", typeof(Button));
        gift.nextGiftButton = Make("nextGiftButton", typeof(Button));
        Label(gift.nextGiftButton, "label");
        gift.rateUsPanel = Make("rateUsPanel", typeof(RateUsHandler));
        // The rate-us panel shares the next-gift button with GiftHandler.
        gift.rateUsPanel.GetComponent<RateUsHandler>().nextGiftButton = gift.nextGiftButton;
        // The rate-us panel, get button and wheel start inactive.
        gift.rateUsPanel.SetActive(false);
        gift.getButton.SetActive(false);
        gift.giftWheel.SetActive(false);
    }

    /// <summary>
    /// The prize wheel: the wheel under the pointer ray with its joint, video and buttons, its
    /// twelve sectors, the pointer, one carrier per prize type and the way back.
    /// </summary>
    public static void Wheel()
    {
        Salt();
        Make("Player", typeof(ScoreHandler));
        MainCamera(new Vector3(0, 0, -10));
        GameObject coins = Make("coinsImage"), energy = Make("energyImage");
        // The wheel's click area is a 3D BoxCollider, 6 by 6 by 1.
        GameObject wheel = Make("wheel", typeof(WheelJoint2D), typeof(BoxCollider), typeof(ADHandler), typeof(TrackWheel), typeof(TransitionManager));
        wheel.GetComponent<BoxCollider>().size = new Vector3(6, 6, 1);
        var track = wheel.GetComponent<TrackWheel>();
        // The wheel's friction is set to 400.
        track.friction = 400;
        foreach (string button in new[] { "prizeCase", "prizeButton", "settingsButton", "wheelShadow", "retryButton", "retry4videoButton", "notEnoughCoinsButton" })
        {
            GameObject go = Make(button, typeof(Button));
            // Fills the TrackWheel field with the same name by reflection; a name it lacks makes
            // GetField return null and SetValue throw. Each button starts inactive.
            typeof(TrackWheel).GetField(button).SetValue(track, go);
            go.SetActive(false);
        }
        track.retryCostText = Make("retryCost", typeof(Text));
        track.costingText = Make("costing", typeof(Text), typeof(AudioSource));
        // Indexed by (int)type, so the four prize types must map to 0 to 3.
        track.carriers = new GameObject[4];
        foreach (PrizeType type in new[] { PrizeType.Energy, PrizeType.Coins, PrizeType.Character, PrizeType.Puzzle })
        {
            GameObject carrier = Make(type + "Carrier", typeof(PrizeCarrier));
            Label(carrier, "cost");
            var prize = carrier.GetComponent<PrizeCarrier>();
            prize.prizeType = type;
            // The energy carrier flies to the energy image, all others to the coins image.
            prize.bonusTarget = type == PrizeType.Energy ? energy : coins;
            // Only the Character and Puzzle carriers get a dynamic child.
            prize.dynamicChild = type == PrizeType.Character || type == PrizeType.Puzzle;
            prize.lerp = false;
            // Every carrier waits at (0, −3) under the wheel.
            carrier.transform.position = new Vector3(0, -3, 0);
            track.carriers[(int)type] = carrier;
        }
        // Sectors are numbered 1 to 12 and each knows its wheel.
        for (int id = 1; id <= 12; id++)
        {
            var sector = Under(wheel, "sector" + id, typeof(SectorHandler)).GetComponent<SectorHandler>();
            sector.wheel = wheel;
            sector.SectorId = id;
        }
        // The pointer's box is tagged Player.
        Make("pointer", typeof(BoxCollider2D)).tag = "Player";
    }

    /// <summary>
    /// The prefabs that the scripts load by path: tile type templates with their groups; tiles,
    /// blanks, patterns, windows and roof elements tagged as the recycler expects, the support
    /// patterns with their cables, the smoke tubes and the antennas; the fog; costumes and carriers.
    /// Null for a path that holds no prefab.
    /// </summary>
    public static GameObject Prefab(string path)
    {
        // Takes the part after the last '/'; a path with no '/' gives LastIndexOf −1 and the whole
        // path.
        string name = path.Substring(path.LastIndexOf('/') + 1);
        if (path == "fullTileType" || path == "basicTileType")
        {
            GameObject type = Make(path);
            foreach (string group in new[] { "gLeft", "gMiddle", "gRight" })
                Under(type, group);
            // Only the full type gets the window and roof-element groups.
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
            // The costume's character script is chosen by name; names not listed get
            // BaseCharacter.
            costume.AddComponent(name == "MoneyMaker" ? typeof(MoneyBagCharacter) : name == "Vampire" ? typeof(EnergyCharacter)
                : name == "Witch" ? typeof(BroomCharacter) : name.StartsWith("Ghost") ? typeof(GhostCharacter) : typeof(BaseCharacter));
            return costume;
        }
        if (path.StartsWith("Crates/"))
            return Make(name, path.EndsWith("Carrier") ? typeof(BonusCarrier) : typeof(Animator));
        if (path == "Common/fog")
            return Make(name, typeof(SpriteRenderer), typeof(SmokeScript));
        // The first test that matches wins: a name starting with blank is tagged Blank even under
        // Blank Patterns/, and ground_left and ground_right are tested before ground_.
        string tag = name.StartsWith("blank") ? "Blank" : path.StartsWith("Blank Patterns/") ? "BlankPattern"
            : path.StartsWith("Common/Roof Elements/") ? "CommonRoofElement" : path.Contains("/Windows/") ? "WindowPattern"
            : path.Contains("/Roof Elements/") ? "RoofElement" : name.StartsWith("ground_left") ? "GroundLeft"
            : name.StartsWith("ground_right") ? "GroundRight" : name.StartsWith("ground_") ? "GroundMiddle" : null;
        // Any other path yields null, so a load of it finds no prefab.
        if (tag == null)
            return null;
        GameObject tile = Make(name);
        tile.tag = tag;
        if (name.StartsWith("ground_"))
        {
            tile.layer = GroundLayer;
            // The train's carriages (Type20 to Type24) are 3.41 wide, the buildings' tiles 1.28.
            tile.AddComponent<BoxCollider2D>().size = new Vector2(path.StartsWith("Buildings/Type2") && path[15] != '/' ? 3.41f : 1.28f, 1.28f);
            if (tag == "GroundLeft")
            {
                // A left ground tile gets the same collider settings as the start tile: height 2
                // and RoofOffset.
                tile.AddComponent<buildingColliderScript>().height = 2;
                tile.GetComponent<buildingColliderScript>().offset = RoofOffset;
            }
        }
        else if (name.StartsWith("bps_support"))
            Support(tile);
        else if (name.StartsWith("tube"))
            tile.AddComponent<SmokeTubeScript>();
        else if (name.StartsWith("Antenn"))
        {
            GameObject body = Under(tile, "body", typeof(Rigidbody2D), typeof(HingeJoint2D), typeof(EdgeCollider2D), typeof(SpriteRenderer), typeof(AntennScript));
            body.tag = "AntennBody";
            // Tagged AntennBody and kinematic.
            body.GetComponent<Rigidbody2D>().isKinematic = true;
        }
        return tile;
    }

    /// <summary>A support over a gap, its cable drawn between two ends, and the remover that takes it away once out of sight.</summary>
    static void Support(GameObject pattern)
    {
        // Builds everything under a support child of the pattern.
        GameObject support = Under(pattern, "support", typeof(SupportCablesRefresher));
        GameObject start = Under(support, "start"), end = Under(support, "end");
        // The cable runs from start at the support's origin to end at (4, 2) in its space.
        end.transform.localPosition = new Vector3(4, 2, 0);
        var cable = Under(support, "cable", typeof(LineRenderer), typeof(CruvedLineScript)).GetComponent<CruvedLineScript>();
        cable.startPoint = start.transform;
        cable.endPoint = end.transform;
        // The remover sits 6 units above the support.
        Under(support, "remover", typeof(SpriteRenderer), typeof(SupportCablesRemover)).transform.localPosition = new Vector3(0, 6, 0);
    }
}
