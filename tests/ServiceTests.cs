/*
 * Drives ads, banners, Play Games sign-in, leaderboards, cloud saves, analytics, photo capture and
 * sharing through loaded scenes, with Host supplying frames, touches, ad results and the log. Most
 * cases start a City run with PlayCity and end it with EndRunAt, which holds the cat at a given x,
 * puts the killzone on it and returns the death menu carrying ADHandler. The scores field is
 * filled only by the cases that need the player's ScoreHandler. Photo prepares a 20 m run by a cat
 * named Tom for the two photo cases.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using GoogleMobileAds.Api;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : EngineTest
{
    ScoreHandler scores;

    /// <summary>
    /// Found again on each access, so it reads the analytics object of whichever scene is currently
    /// loaded.
    /// </summary>
    static GoogleAnalyticsV4 Analytics { get { return GameObject.Find("GAv4").GetComponent<GoogleAnalyticsV4>(); } }

    [Fact]
    public void TheDeathMenusVideoPaysAndSavesCoinsASkippedOrFailedOneIsLogged()
    {
        PlayCity();
        ADHandler ads = EndRunAt(10).GetComponent<ADHandler>();
        scores = GameObject.Find("Player").GetComponent<ScoreHandler>();
        // Clearing earlier hits leaves only this case's ad events for the checks at its end.
        Analytics.hits.Clear();
        ads.ShowRewardedAd();
        // Under the default finished result, the first video must pay 20 coins and write them to
        // PlayerPrefs at once.
        Assert.Equal(20, scores.Coins);
        Assert.Equal(20, PlayerPrefs.GetInt("coins"));
        Host.AdResult = ShowResult.Skipped;
        ads.ShowRewardedAd();
        Host.AdResult = ShowResult.Failed;
        ads.ShowRewardedAd();
        // With no ad ready, the fourth call must log neither a call nor a result. So three Called
        // events and three results are expected, and the coins stay at 20.
        Host.AdReady = false;
        Host.AdResult = ShowResult.Finished;
        ads.ShowRewardedAd();
        Assert.Equal(20, scores.Coins);
        // Splitting each result hit on '/' keeps its third segment, the result name, in the order
        // the calls were made.
        Assert.Equal(new[] { "Success shown", "Skipped", "Failed to show" }, Analytics.hits.Where(h => h.StartsWith("event ADHandler/Result/")).Select(h => h.Split('/')[2]));
        Assert.Equal(3, Analytics.hits.Count(h => h == "event ADHandler/Called/Rewarded Video/1"));
    }

    [Fact]
    public void AVideoRewardCanFlyInOnTheCarrierAndARetryVideoReloadsTheLevel()
    {
        GameObject carrier = null;
        PlayCity(() =>
        {
            // Built before the first frame and set as the death menu's rewardCarrier, aiming at
            // coinsImage with lerp off.
            carrier = Scenes.Make("reward", typeof(PrizeCarrier));
            Scenes.Under(carrier, "cost", typeof(Text));
            carrier.GetComponent<PrizeCarrier>().prizeType = PrizeType.Coins;
            carrier.GetComponent<PrizeCarrier>().bonusTarget = GameObject.Find("coinsImage");
            carrier.GetComponent<PrizeCarrier>().lerp = false;
            GameObject.FindGameObjectWithTag("ContinueRunQuestionPan").GetComponent<RespawnHandler>().deathMenu.GetComponent<ADHandler>().rewardCarrier = carrier;
        });
        ADHandler ads = EndRunAt(30).GetComponent<ADHandler>();
        scores = GameObject.Find("Player").GetComponent<ScoreHandler>();
        GameObject.Find("coinsImage").transform.position = new Vector3(0, 40, 0);
        ads.ShowRewardedAd();
        // The carrier shows the 20 coins first and adds them only after flying to its target. So
        // coins are still 0 here and 20 after five seconds.
        Assert.Equal("20", carrier.GetComponentInChildren<Text>().text);
        Assert.Equal(0, scores.Coins);
        Host.Seconds(5);
        Assert.Equal(20, scores.Coins);

        // Retrying must put the cat back at the start point (-1.5, 2.3) and alive.
        ads.RetryLockedLevel();
        Assert.Equal(new Vector3(-1.5f, 2.3f, 0), GameObject.Find("Player").transform.position);
        Assert.False(GameObject.Find("Player").GetComponent<PlayerHandler>().IsDead);
    }

    [Fact]
    public void TheMenuBannerLivesThroughTheLevelsItsButtonsLoadAndBack()
    {
        Load("MainMenuScene", () =>
        {
            // Opening pieces 5 to 8 before the first frame lets the Winter button load its level
            // in the loop below.
            for (int piece = 5; piece <= 8; piece++)
                LevelLocker.openPice(piece);
        });
        // The menu must own exactly one banner, shown at the bottom.
        BannerView view = Assert.Single(BannerView.all);
        Assert.Equal(AdPosition.Bottom, view.position);
        Assert.True(view.shown);
        // City is visited twice, to check that a return to the menu and a second visit still
        // behave the same.
        foreach (LevelType level in new[] { LevelType.City, LevelType.Winter, LevelType.City })
        {
            GameObject.Find(level + "Button").GetComponent<LevelLocker>().loadLevel();
            Host.Frames(3);
            // The Type6 tile and more than ten children under gameLayer show the level has
            // finished building before the banner is checked.
            Assert.NotNull(GameObject.Find("tiles").transform.FindChild("Type6"));
            Assert.True(GameObject.Find("gameLayer").transform.childCount > 10);
            view = BannerView.all.Last();
            Assert.Equal(AdPosition.Top, view.position);
            // Inside a level the newest banner sits at the top and stays hidden until the run
            // ends, when EndRunAt's death menu shows it.
            Assert.False(view.shown);
            Host.Touch(TouchPhase.Ended, Vector2.zero);
            Host.Frames(1);
            GameObject deathMenu = EndRunAt(10);
            Assert.True(view.shown);

            deathMenu.GetComponent<TransitionManager>().doExit2MainMenu();
            Host.Frames(3);
            Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
            view = BannerView.all.Last();
            Assert.Equal(AdPosition.Bottom, view.position);
            Assert.True(view.shown);
            // With the kept banner renamed, a null Find proves the menu load created no second
            // object named banner. The name is restored before the next pass.
            BannerHandler.instance.name = "kept";
            Assert.Null(GameObject.Find("banner"));
            BannerHandler.instance.name = "banner";
        }
        Assert.Contains("event ADHandler/Banner/Requested/1", Analytics.hits);
    }

    [Fact]
    public void PlayGamesSignsInAtTheMenuOnceLoadsTheCloudSaveAndPostsScoresAndAchievements()
    {
        Load("MainMenuScene");
        // The first menu load signs in and, with nothing saved yet, logs that the cloud holds no
        // data.
        Assert.True(Social.localUser.authenticated);
        Assert.Contains("No data saved to the cloud yet...", Host.Log);
        PlayGamesPlatform platform = PlayGamesPlatform.Instance;
        // A second menu load must reuse the same platform instead of activating another.
        Load("MainMenuScene");
        Assert.Same(platform, Social.Active);

        // Train posts to its own board and None goes to the City board. 1000 unlocks the 50, 100,
        // 250, 500 and 1000 distance achievements, and 60 then unlocks 50 again. Money 999 earns
        // nothing, while 1000 earns the rich man achievement once.
        PlayGamesActivator.postDistanceScore(1000, LevelType.Train);
        PlayGamesActivator.postDistanceScore(60, LevelType.None);
        PlayGamesActivator.postEnergyScore(12);
        PlayGamesActivator.postMoneyScore(999);
        PlayGamesActivator.postMoneyScore(1000);
        Assert.Equal(new[] { "LEADERBOARD_DISTANCE_TRAIN_ID:1000", "LEADERBOARD_DISTANCE_CITY_ID:60", "LEADERBOARD_ENERGY_ID:12", "LEADERBOARD_MONEY_ID:999", "LEADERBOARD_MONEY_ID:1000" },
            platform.scores.Select(s => s.Key + ":" + s.Value));
        // Splitting on '_' keeps the third segment, the distance in each achievement id.
        Assert.Equal(new[] { "50", "100", "250", "500", "1000", "50" }, platform.achievements.Where(a => a.StartsWith("ACHIEVEMENT_DISTANCE")).Select(a => a.Split('_')[2]));
        Assert.Single(platform.achievements, "ACHIEVEMENT_RICH_MAN_ID");
        var activator = GameObject.Find("playGames").GetComponent<PlayGamesActivator>();
        activator.showLeaderboard();
        activator.showAchivements();
        Assert.Equal(2, platform.screensShown);
    }

    [Fact]
    public void NothingIsSentWhileSignedOutButTheWinterAchievement()
    {
        // Activated but never authenticated, so the player is signed out. Scores and the train
        // unlock must be dropped, and only the winter achievement is recorded.
        PlayGamesPlatform platform = PlayGamesPlatform.Activate();
        PlayGamesActivator.postDistanceScore(500, LevelType.City);
        PlayGamesActivator.postMoneyScore(5000);
        PlayGamesActivator.unlockTrain();
        PlayGamesActivator.unlockWinterCity();
        Assert.Empty(platform.scores);
        Assert.Equal(new[] { "ACHIEVEMENT_WINTER_CITY_ID" }, platform.achievements);
    }

    [Fact]
    public void TheCloudSaveCarriesUnlocksAndBestsAndALoadOnlyAddsAndRaises()
    {
        Load("MainMenuScene");
        Opener.openAccessLevel(1);
        for (int piece = 9; piece <= 12; piece++)
            LevelLocker.openPice(piece);
        ScoreHandler.saveVal("score_1", 1234);
        ScoreHandler.saveVal("score_5", 7);
        // The expected save is 130 characters. The first 100 are '0'/'1' flags: level 1 at index 1
        // and pieces 9 to 12 at 59 to 62, five ones in all. Then come five six-digit bests:
        // score_1 1234 first, and score_5 7 last.
        PlayGamesCloudSaver.Instance.SaveToCloud();
        byte[] data = ((SavedGameClient)PlayGamesPlatform.Instance.SavedGame).saves["current_save_game"];
        string save = Encoding.UTF8.GetString(data);
        Assert.Equal(130, save.Length);
        Assert.Equal("01", save.Substring(0, 2));
        Assert.Equal("1111", save.Substring(59, 4));
        Assert.Equal(5, save.Substring(0, 100).Count(c => c == '1'));
        Assert.Equal("001234000000000000000000000007", save.Substring(100));

        // The plain reset clears the prefs. City's best is then set to 2000, above the saved 1234,
        // so the load can be seen to only raise bests.
        Host.Reset();
        Load("MainMenuScene");
        ScoreHandler.saveVal("score_1", 2000);
        var client = (SavedGameClient)PlayGamesPlatform.Instance.SavedGame;
        // The client holds no save yet, so loading logs that nothing is saved and opens neither
        // level 59 nor Train.
        PlayGamesCloudSaver.Instance.LoadFromCloud();
        Assert.Contains("No data saved to the cloud yet...", Host.Log);
        var train = GameObject.Find("TrainButton").GetComponent<LevelLocker>();
        Assert.False(Opener.isOpened(59) || train.LevelOpened);
        // Putting the bytes saved above back into the client makes the next load apply them.
        client.saves["current_save_game"] = data;
        PlayGamesCloudSaver.Instance.LoadFromCloud();
        Assert.True(Opener.isOpened(1) && train.LevelOpened);
        Assert.False(Opener.isOpened(2));
        Assert.All(train.lockPices, piece => Assert.False(piece.activeSelf));
        // City keeps 2000 because 1234 is lower, while Asteroids rises from 0 to the saved 7.
        Assert.Equal(2000, ScoreHandler.getHighScoreFromDB(LevelType.City));
        Assert.Equal(7, ScoreHandler.getHighScoreFromDB(LevelType.Asteroids));

        // The first best slot holds "00x234", which must log a corruption warning and leave City
        // at 2000. The second slot's 300 is still applied to Halloween.
        client.saves["current_save_game"] = Encoding.UTF8.GetBytes(save.Substring(0, 100) + "00x234" + "000300" + new string('0', 18));
        PlayGamesCloudSaver.Instance.LoadFromCloud();
        Assert.Contains("Warning: Corrupted save data", Host.Log);
        Assert.Equal(2000, ScoreHandler.getHighScoreFromDB(LevelType.City));
        Assert.Equal(300, ScoreHandler.getHighScoreFromDB(LevelType.Halloween));
        // Train, unlocked only by the loaded save, must now load its scene.
        train.loadLevel();
        Host.Frames(3);
        Assert.Equal("TrainScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AnalyticsStartsASessionAtTheMenuLogsEachScreenAndStopsOnQuit()
    {
        Load("MainMenuScene");
        // The menu starts a session and then logs its screen. A level logs only its screen, and
        // quitting stops the session.
        Assert.Equal(new[] { "session start", "screen Main Menu" }, Analytics.hits.Take(2));
        Load("CityScene");
        Assert.Equal("screen City Level", Analytics.hits[0]);
        Assert.DoesNotContain("session start", Analytics.hits);
        Application.Quit();
        Assert.Contains("session stop", Analytics.hits);
    }

    /// <summary>The City after a 20 m run by Tom, the cat held still there.</summary>
    GameObject Photo()
    {
        // The name is set before the first frame, so the caption uses Tom.
        PlayCity(() => PlayerPrefs.SetString("catsname", "Tom"));
        HoldCat().transform.position = new Vector3(20, 2.3f, 0);
        Host.Frames(1);
        return GameObject.Find("gameLayer");
    }

    [Fact]
    public void ThePhotoIsCaptionedFramedFromTheScreenSizeAndASquareOfItsHeight()
    {
        ScreenshotManager photos = Photo().GetComponent<ScreenshotManager>();
        // The text width is fixed at 300 before capture, so the panel and text layout below come
        // out at these exact values.
        GameObject.Find("CatRunnerText").GetComponent<RectTransform>().sizeDelta = new Vector2(300, 0);
        photos.MakeScreenshot();
        Assert.Equal("Tom runned 20 m", GameObject.Find("PhotoResultsText").GetComponent<Text>().text);
        Assert.Equal(new Vector2(237, 0), GameObject.Find("LeftPanel").GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal(new Vector2(474, 0), GameObject.Find("RightPanel").GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(new Vector2(0, 108), GameObject.Find("TopPanel").GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(new Vector2(0, 81), GameObject.Find("BottomPanel").GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal(new Vector2(624, -54), GameObject.Find("CatRunnerText").GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal(36, GameObject.Find("CatRunnerText").GetComponent<Text>().fontSize);
        Assert.Equal(54, GameObject.Find("PhotoResultsText").GetComponent<Text>().fontSize);
        // The texture exists only after the next frame. It is then 1080 square, the second
        // AudioSource plays, and the screenshot camera is switched off again.
        Assert.Null(photos.GetTexture2D());
        Host.Frames(1);
        Assert.Equal(1080, photos.GetTexture2D().width);
        Assert.Equal(1080, photos.GetTexture2D().height);
        Assert.True(photos.GetComponents<AudioSource>()[1].isPlaying);
        Assert.False(photos.screenshotCamera.gameObject.activeSelf);
    }

    [Fact]
    public void ShareWritesThePhotoAsAPngAndSendsTheIntentOnlyOnceAPhotoExists()
    {
        GameObject gameLayer = Photo();
        ShareScript share = gameLayer.GetComponent<ShareScript>();
        // Sharing before any photo exists must write no png and make no Android calls.
        share.share();
        Host.Frames(1);
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "*.png"));
        Assert.Empty(AndroidJavaObject.calls);

        // Moving photoZone onto the cat and running two frames takes the photo. Sharing then
        // writes one png, checked by its four-byte signature 137 80 78 71, and starts an
        // ACTION_SEND intent.
        GameObject.Find("photoZone").transform.position = GameObject.Find("Player").transform.position;
        Host.Frames(2);
        share.share();
        Host.Frames(1);
        string png = Assert.Single(Directory.GetFiles(Application.persistentDataPath, "*.png"));
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
        Assert.Contains("android.content.Intent.setAction(android.content.Intent.ACTION_SEND)", AndroidJavaObject.calls);
        Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)", AndroidJavaObject.calls);
    }
}
