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

    GameObject Build(params Type[] components)
    {
        GameObject go = null;
        Host.Build(() =>
        {
            Scenes.Salt();
            scores = Scenes.Make("Player", typeof(ScoreHandler)).GetComponent<ScoreHandler>();
            go = Scenes.Make("service", components);
        });
        Host.Frames(1);
        return go;
    }

    static GoogleAnalyticsV4 Analytics()
    {
        GameObject ga = null;
        Host.Build(() => ga = Scenes.Make("GAv4", typeof(GoogleAnalyticsV4)));
        return ga.GetComponent<GoogleAnalyticsV4>();
    }

    static void SignIn()
    {
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ok => { });
    }

    [Fact]
    public void AFinishedVideoPaysAndSavesCoinsASkippedOrFailedOneIsLogged()
    {
        ADHandler ads = Build(typeof(ADHandler)).GetComponent<ADHandler>();
        ads.ShowRewardedAd();
        Assert.Equal(20, scores.Coins);
        Assert.Equal(20, PlayerPrefs.GetInt("coins"));
        Host.AdResult = ShowResult.Skipped;
        ads.ShowRewardedAd();
        Host.AdResult = ShowResult.Failed;
        ads.ShowRewardedAd();
        Host.AdReady = false;
        Host.AdResult = ShowResult.Finished;
        ads.ShowRewardedAd();
        Assert.Equal(20, scores.Coins);
        Assert.Contains("The ad was skipped before reaching the end.", Host.Log);
        Assert.Contains("Error: The ad failed to be shown.", Host.Log);

        Host.AdReady = true;
        GoogleAnalyticsV4 analytics = Analytics();
        ads = Build(typeof(ADHandler)).GetComponent<ADHandler>();
        Host.AdResult = ShowResult.Skipped;
        ads.ShowRewardedAd();
        Assert.Equal(new[] { "event ADHandler/Called/Rewarded Video/1", "event ADHandler/Result/Skipped/1" }, analytics.hits);
    }

    [Fact]
    public void AVideoRewardCanFlyInOnTheCarrierAndARetryVideoReloadsTheLevel()
    {
        GameObject carrier = null;
        PlayCity(() =>
        {
            carrier = Scenes.Make("reward", typeof(PrizeCarrier));
            Scenes.Under(carrier, "cost", typeof(Text));
            carrier.GetComponent<PrizeCarrier>().prizeType = PrizeType.Coins;
            carrier.GetComponent<PrizeCarrier>().bonusTarget = GameObject.Find("coinsImage");
            carrier.GetComponent<PrizeCarrier>().lerp = false;
            Camera.main.gameObject.AddComponent<ADHandler>().rewardCarrier = carrier;
        });
        ADHandler ads = Camera.main.GetComponent<ADHandler>();
        scores = GameObject.Find("Player").GetComponent<ScoreHandler>();
        GameObject.Find("coinsImage").transform.position = new Vector3(0, 40, 0);
        ads.ShowRewardedAd();
        Assert.Equal("20", carrier.GetComponentInChildren<Text>().text);
        Assert.Equal(0, scores.Coins);
        Host.Seconds(5);
        Assert.Equal(20, scores.Coins);

        GameObject.Find("Player").transform.position = new Vector3(30, 5, 0);
        ads.RetryLockedLevel();
        Assert.Equal(new Vector3(-1.5f, 2.3f, 0), GameObject.Find("Player").transform.position);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void OneBannerIsKeptAcrossScenesRequestedShownAndHidden()
    {
        GoogleAnalyticsV4 analytics = Analytics();
        Host.Build(() => Scenes.Make("banner", typeof(BannerHandler)));
        BannerHandler banner = BannerHandler.instance;
        banner.RequestBanner(AdPosition.Bottom);
        BannerView view = Assert.Single(BannerView.all);
        Assert.Equal(AdPosition.Bottom, view.position);
        Assert.False(view.shown);
        banner.Show();
        Assert.True(view.shown);
        banner.Hide();
        Assert.False(view.shown);
        Assert.Equal(2, view.loads);
        Assert.Equal(2, analytics.hits.Count(h => h == "event ADHandler/Banner/Requested/1"));

        Host.Scene("Next", () => Scenes.Make("banner", typeof(BannerHandler)));
        SceneManager.LoadScene("Next");
        Host.Frames(1);
        Assert.Same(banner, BannerHandler.instance);
        BannerHandler.instance.Show();
        Assert.True(view.shown);
        Assert.Single(BannerView.all);
    }

    [Fact]
    public void PlayGamesSignsInOnceLoadsTheCloudSaveAndPostsScoresAndAchievements()
    {
        Build(typeof(PlayGamesActivator));
        Assert.True(Social.localUser.authenticated);
        Assert.Contains("No data saved to the cloud yet...", Host.Log);
        PlayGamesPlatform platform = PlayGamesPlatform.Instance;
        Build(typeof(PlayGamesActivator));
        Assert.Same(platform, Social.Active);

        PlayGamesActivator.postDistanceScore(1000, LevelType.Train);
        PlayGamesActivator.postDistanceScore(60, LevelType.None);
        PlayGamesActivator.postEnergyScore(12);
        PlayGamesActivator.postMoneyScore(999);
        PlayGamesActivator.postMoneyScore(1000);
        Assert.Equal(new[] { "LEADERBOARD_DISTANCE_TRAIN_ID:1000", "LEADERBOARD_DISTANCE_CITY_ID:60", "LEADERBOARD_ENERGY_ID:12", "LEADERBOARD_MONEY_ID:999", "LEADERBOARD_MONEY_ID:1000" },
            platform.scores.Select(s => s.Key + ":" + s.Value));
        Assert.Equal(new[] { "50", "100", "250", "500", "1000", "50" }, platform.achievements.Where(a => a.StartsWith("ACHIEVEMENT_DISTANCE")).Select(a => a.Split('_')[2]));
        Assert.Single(platform.achievements, "ACHIEVEMENT_RICH_MAN_ID");
        var activator = GameObject.Find("service").GetComponent<PlayGamesActivator>();
        activator.showLeaderboard();
        activator.showAchivements();
        Assert.Equal(2, platform.screensShown);
    }

    [Fact]
    public void NothingIsSentWhileSignedOutButTheWinterAchievement()
    {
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
        SignIn();
        Build();
        Opener.openAccessLevel(1);
        Opener.openAccessLevel(51);
        ScoreHandler.saveVal("score_1", 1234);
        ScoreHandler.saveVal("score_5", 7);
        PlayGamesCloudSaver.Instance.SaveToCloud();
        byte[] data = ((SavedGameClient)PlayGamesPlatform.Instance.SavedGame).saves["current_save_game"];
        string save = Encoding.UTF8.GetString(data);
        Assert.Equal(130, save.Length);
        Assert.Equal("01", save.Substring(0, 2));
        Assert.Equal('1', save[51]);
        Assert.Equal(2, save.Substring(0, 100).Count(c => c == '1'));
        Assert.Equal("001234000000000000000000000007", save.Substring(100));

        Host.Reset();
        SignIn();
        Build();
        ScoreHandler.saveVal("score_1", 2000);
        var client = (SavedGameClient)PlayGamesPlatform.Instance.SavedGame;
        PlayGamesCloudSaver.Instance.LoadFromCloud();
        Assert.Contains("No data saved to the cloud yet...", Host.Log);
        Assert.False(Opener.isOpened(51));
        client.saves["current_save_game"] = data;
        PlayGamesCloudSaver.Instance.LoadFromCloud();
        Assert.True(Opener.isOpened(1) && Opener.isOpened(51));
        Assert.False(Opener.isOpened(2));
        Assert.Equal(2000, ScoreHandler.getHighScoreFromDB(LevelType.City));
        Assert.Equal(7, ScoreHandler.getHighScoreFromDB(LevelType.Asteroids));

        client.saves["current_save_game"] = Encoding.UTF8.GetBytes(save.Substring(0, 100) + "00x234" + "000300" + new string('0', 18));
        PlayGamesCloudSaver.Instance.LoadFromCloud();
        Assert.Contains("Warning: Corrupted save data", Host.Log);
        Assert.Equal(2000, ScoreHandler.getHighScoreFromDB(LevelType.City));
        Assert.Equal(300, ScoreHandler.getHighScoreFromDB(LevelType.Halloween));
    }

    [Fact]
    public void AnalyticsStartsASessionWhenAskedLogsTheScreenAndStopsOnQuit()
    {
        GoogleAnalyticsV4 analytics = Analytics();
        Host.Build(() =>
        {
            foreach (bool session in new[] { true, false })
            {
                var activator = Scenes.Make("activator", typeof(GoogleAnalyticsActivator)).GetComponent<GoogleAnalyticsActivator>();
                activator.googleAnalytics = analytics;
                activator.message = session ? "Main Menu" : "Level";
                activator.needStartSession = session;
            }
        });
        Host.Frames(1);
        Assert.Equal(new[] { "session start", "screen Main Menu", "screen Level" }, analytics.hits);
        Application.Quit();
        Assert.Equal(2, analytics.hits.Count(h => h == "session stop"));
    }

    /// <summary>The City after a 20 m run by Tom, the cat held still there.</summary>
    GameObject Photo()
    {
        PlayCity(() => PlayerPrefs.SetString("catsname", "Tom"));
        HoldCat().transform.position = new Vector3(20, 2.3f, 0);
        Host.Frames(1);
        return GameObject.Find("gameLayer");
    }

    [Fact]
    public void ThePhotoIsCaptionedFramedFromTheScreenSizeAndASquareOfItsHeight()
    {
        ScreenshotManager photos = Photo().GetComponent<ScreenshotManager>();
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
        share.share();
        Host.Frames(1);
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "*.png"));
        Assert.Empty(AndroidJavaObject.calls);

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
