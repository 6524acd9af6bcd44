/*
 * Checks the menu's level locks, gifts, purchase panels, scene transitions and store purchases.
 * Menu loads MainMenuScene and, through NoteVisits, makes each scene its buttons can reach append
 * its name to visited as it loads. This lets a case assert which scenes were entered and in what
 * order. Locker finds a level's LevelLocker through the button named after the level, and
 * LockShown tells whether one of its lock pieces is still shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShopTests : EngineTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every case starts with an empty list.
    /// </summary>
    readonly List<string> visited = new List<string>();

    /// <summary>Loads the menu; the scenes its buttons lead to note that they were visited.</summary>
    void Menu(Action extra = null)
    {
        Load("MainMenuScene", extra);
        NoteVisits(visited, "LoadingScene", "CityScene", "HalloweenScene", "WinterCityScene", "TrainScene", "SpaceAsteroidsScene", "WheelOfFourtune", "GiftScene");
    }

    static LevelLocker Locker(LevelType level)
    {
        return GameObject.Find(level + "Button").GetComponent<LevelLocker>();
    }

    static bool LockShown(LevelType level, int piece)
    {
        return Locker(level).lockPices[piece].activeSelf;
    }

    [Fact]
    public void ALevelOpensWithItsFourPiecesAndAnOpenLevelLoadsThroughTheLoadingScreen()
    {
        Menu(() =>
        {
            // Pieces 1 and 2, opened before the first frame, hide Halloween's first two locks,
            // while City is open with no pieces at all.
            LevelLocker.openPice(1);
            LevelLocker.openPice(2);
        });
        Assert.True(Locker(LevelType.City).LevelOpened);
        Assert.False(Locker(LevelType.Halloween).LevelOpened);
        Assert.False(LockShown(LevelType.Halloween, 0) || LockShown(LevelType.Halloween, 1));
        Assert.True(LockShown(LevelType.Halloween, 2) && LockShown(LevelType.Halloween, 3));
        LevelLocker.openPice(3);
        LevelLocker.openPice(4);
        // Pieces opened after the menu is up show on the lockers only once RefreshLevelLockers
        // runs.
        LevelLocker.RefreshLevelLockers();
        Assert.True(Locker(LevelType.Halloween).LevelOpened);
        Assert.False(LockShown(LevelType.Halloween, 3));
        // None of Winter's pieces are open, so it stays locked.
        Assert.False(LevelLocker.checkLevel(LevelType.Winter));
        Locker(LevelType.Halloween).loadLevel();
        Host.Frames(3);
        // An open level passes through LoadingScene before its own scene.
        Assert.Equal(new[] { "LoadingScene", "HalloweenScene" }, visited);
    }

    [Fact]
    public void ALockedLevelOpensItsGiftOrThePurchasePanel()
    {
        Menu();
        GameObject gift = GameObject.Find("HalloweenButton").transform.FindChild("gift").gameObject;
        Assert.True(gift.activeSelf);
        // Locked Halloween still has its gift, so loadLevel opens the level, hides the gift and
        // lock 2, and loads no scene.
        Locker(LevelType.Halloween).loadLevel();
        Assert.True(Locker(LevelType.Halloween).LevelOpened);
        Assert.False(gift.activeSelf);
        Assert.False(LockShown(LevelType.Halloween, 2));
        Assert.Empty(visited);

        // Train has no gift, so loadLevel shows the purchase panel with only the money button and
        // loads nothing.
        Locker(LevelType.Train).loadLevel();
        IAPPanelHandler shop = GameObject.Find("MainPanel").GetComponent<IAPPanelHandler>();
        Assert.True(shop.IAPPanel.activeSelf);
        Assert.True(shop.BuyButton.gameObject.activeSelf);
        Assert.False(shop.BuyCoinsButton.gameObject.activeSelf);
        Assert.Empty(visited);
    }

    [Fact]
    public void TheTransitionButtonsAndTryLevel()
    {
        Menu();
        var transitions = GameObject.Find("menu").GetComponent<TransitionManager>();
        var analytics = transitions.googleAnalytics = GameObject.Find("GAv4").GetComponent<GoogleAnalyticsV4>();
        // Time is frozen before goToPrize and before the exit, and each must restore timeScale to
        // 1.
        Time.timeScale = 0;
        transitions.goToPrize();
        Assert.Equal(1f, Time.timeScale);
        Host.Frames(3);
        transitions.goToGift();
        Host.Frames(3);
        transitions.tryAsteroids();
        Host.Frames(3);
        Assert.Equal(new[] { "LoadingScene", "WheelOfFourtune", "LoadingScene", "GiftScene", "LoadingScene", "SpaceAsteroidsScene" }, visited);
        Time.timeScale = 0;
        transitions.doExit2MainMenu();
        Host.Frames(3);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
        Assert.Contains("event TransitionManager/Pressed/Prize Button/1", analytics.hits);

        // With pieces 1 to 12 open, tryLevel always lands on SpaceAsteroidsScene.
        for (int piece = 1; piece <= 12; piece++)
            LevelLocker.openPice(piece);
        visited.Clear();
        transitions.tryLevel();
        Host.Frames(3);
        Assert.Equal(new[] { "LoadingScene", "SpaceAsteroidsScene" }, visited);
        for (int piece = 13; piece <= 16; piece++)
            LevelLocker.openPice(piece);
        var seen = new HashSet<string>();
        // After pieces 13 to 16 open, forty tries are expected to reach five different level
        // scenes. visited[1] is the scene loaded after LoadingScene.
        for (int i = 0; i < 40; i++)
        {
            visited.Clear();
            transitions.tryLevel();
            Host.Frames(3);
            seen.Add(visited[1]);
        }
        Assert.Equal(5, seen.Count);
    }

    [Fact]
    public void RealMoneyAsksTheStoreWhichAnswersUnpaidHereAndCoinsBuyWinter()
    {
        Menu();
        // The store must be initialised with 11 products.
        Assert.Equal(11, UnityPurchasing.products.allProducts.Length);
        Purchaser purchaser = GameObject.FindGameObjectWithTag("Purchaser").GetComponent<Purchaser>();
        IAPPanelHandler shop = GameObject.Find("MainPanel").GetComponent<IAPPanelHandler>();
        shop.showIAPPanel(LevelType.Halloween);
        // No paid answer is queued, so both this purchase and BuyCat fail. That logs two
        // OnPurchaseFailed lines, hides the panel and opens neither Halloween nor costume level 6.
        shop.CallPurchasing();
        purchaser.BuyCat(Purchaser.kProductIDCatWitch);
        Assert.False(shop.IAPPanel.activeSelf);
        Assert.False(LevelLocker.checkLevel(LevelType.Halloween));
        Assert.False(Opener.isOpened(6));
        Assert.Equal(2, Host.Log.FindAll(l => l.StartsWith("OnPurchaseFailed")).Count);

        ScoreHandler scores = GameObject.Find("Player").GetComponent<ScoreHandler>();
        // 900 coins is below the 1000 price, so the coin button is disabled and its alpha drops to
        // 128/255. At 1500 it is enabled, and buying leaves 500 and opens Winter.
        scores.Coins = 900;
        shop.showIAPPanel(LevelType.Winter, 1000);
        Assert.False(shop.BuyCoinsButton.enabled);
        Assert.Equal(128 / 255f, shop.BuyCoinsButton.GetComponent<Image>().color.a, 3);
        scores.Coins = 1500;
        shop.showIAPPanel(LevelType.Winter, 1000);
        Assert.True(shop.BuyCoinsButton.enabled);
        Assert.Equal("1000", shop.amountText.text);
        shop.CallPurchasing();
        Assert.Equal(500, scores.Coins);
        Assert.True(Locker(LevelType.Winter).LevelOpened);
    }

    [Fact]
    public void APaidAnswerOpensTheBoughtLevelOrCostumeEachFromItsOwnPanel()
    {
        Menu();
        Purchaser purchaser = GameObject.FindGameObjectWithTag("Purchaser").GetComponent<Purchaser>();
        // A paid answer covers one purchase only, so each paid buy queues its own. The Asteroids
        // buy at the end has none and stays locked.
        Host.AnswerNextPurchasePaid();
        purchaser.BuyLevel(LevelType.Train);
        Assert.True(Locker(LevelType.Train).LevelOpened);

        // Winter is locked, so loadLevel opens the main panel; it is hidden before the settings
        // panel's own IAPPanelHandler is used.
        Locker(LevelType.Winter).loadLevel();
        GameObject.Find("MainPanel").GetComponent<IAPPanelHandler>().hideIAPPanel();
        GameObject settings = GameObject.Find("Canvas").transform.FindChild("settings").gameObject;
        settings.GetComponent<SettingsMenuHandler>().showSettings();
        Host.Frames(1);
        IAPPanelHandler shop = settings.GetComponent<IAPPanelHandler>();
        shop.showIAPPanel(Purchaser.kProductIDCatWitch);
        Assert.True(shop.IAPPanel.activeSelf && shop.BuyButton.gameObject.activeInHierarchy);
        Host.AnswerNextPurchasePaid();
        shop.CallPurchasing();
        // The witch costume opens as Opener level 6, becomes the current costume, and one frame
        // later is the player's first child.
        Assert.True(Opener.isOpened(6));
        Host.Frames(1);
        Assert.Equal(6, CostumeSelector.getCurrentCostumeIndex());
        Assert.Equal("Witch(Clone)", GameObject.Find("Player").transform.GetChild(0).name);
        purchaser.BuyLevel(LevelType.Asteroids);
        Assert.False(LevelLocker.checkLevel(LevelType.Asteroids));
    }
}
