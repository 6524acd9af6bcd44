/*
 * Checks which single offer the death menu shows. DeathMenu starts a level, sets the coin count
 * and ends the run at 42 m, storing the menu and ScoreHandler in fields that Open and the cases
 * rely on, so it must run first. Open hides and reshows the menu, waits a frame and returns the
 * one active offer. Draws repeats this, so random choices are judged by the set of offers seen
 * rather than their order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OfferTests : EngineTest
{
    GameObject menu;
    ScoreHandler scores;
    /// <summary>
    /// Open asserts that exactly one of these five objects is active.
    /// </summary>
    static readonly string[] Offers = { "giftButton", "prizeButton", "coinsButton", "tryButton", "nextGiftAfter" };

    /// <summary>The level's death menu, shown as the run ends in the killzone at 42 m, and some coins.</summary>
    void DeathMenu(string scene, int coins)
    {
        StartLevel(scene);
        scores = GameObject.Find("Player").GetComponent<ScoreHandler>();
        scores.Coins = coins;
        menu = EndRunAt(42);
        Assert.True(menu.activeSelf);
    }

    /// <summary>Opens the death menu again and tells which offer it shows.</summary>
    string Open()
    {
        // Hiding and then showing the menu makes it pick an offer again; the frame lets that take
        // effect.
        menu.SetActive(false);
        menu.SetActive(true);
        Host.Frames(1);
        Assert.Equal("42 m", menu.transform.FindChild("result").GetComponent<Text>().text);
        // Assert.Single fails when no offer or more than one offer is active.
        return Assert.Single(Offers, o => menu.transform.FindChild(o).gameObject.activeSelf);
    }

    HashSet<string> Draws(int times)
    {
        var seen = new HashSet<string>();
        for (int i = 0; i < times; i++)
            seen.Add(Open());
        return seen;
    }

    [Fact]
    public void TheDeathMenuShowsOneOfferByItsRules()
    {
        DeathMenu("CityScene", 0);
        // The gift is ready from the start, so five reopenings show nothing but the gift button.
        Assert.Equal(new[] { "giftButton" }, Draws(5));
        NextGiftIn(65);
        // With the gift 65 s off and no coins, 60 draws must show exactly these three offers and
        // never the prize.
        Assert.Equal(new[] { "coinsButton", "nextGiftAfter", "tryButton" }, Draws(60).OrderBy(o => o));
        for (int i = 0; i < 60 && Open() != "nextGiftAfter"; i++) { }
        // 65 s reads as 1:05, or 1:04 if a second has passed during the draws.
        Assert.Matches("^Next Gift after 1:0(4|5)$", menu.transform.FindChild("nextGiftAfter").GetComponent<Text>().text);
        // An overdue gift brings the gift button back at once.
        NextGiftIn(-1);
        Assert.Equal("giftButton", Open());
        NextGiftIn(65);
        scores.Coins = 100;
        // With 100 coins the prize button becomes one of the draws.
        Assert.Contains("prizeButton", Draws(20));
        for (int piece = 1; piece <= 16; piece++)
            LevelLocker.openPice(piece);
        Assert.DoesNotContain("tryButton", Draws(60));
    }

    [Fact]
    public void ALockedLevelOffersARestartForAVideoThreeTimesThenOnlyTheMenuAndTheVideoRestartsOnTheStartRoof()
    {
        DeathMenu("HalloweenScene", 0);
        NextGiftIn(65);
        // The first entry is the menu as first shown; each later entry follows one reopening,
        // giving four in all.
        var restarts = new List<bool> { menu.transform.FindChild("restart4VideoButton").gameObject.activeSelf };
        for (int i = 0; i < 3; i++)
        {
            Assert.NotEqual("tryButton", Open());
            restarts.Add(menu.transform.FindChild("restart4VideoButton").gameObject.activeSelf);
            Assert.False(menu.transform.FindChild("restartButton").gameObject.activeSelf);
            // restartButton stays hidden; returnMMButton shows exactly when the video restart does
            // not.
            Assert.Equal(!restarts[i + 1], menu.transform.FindChild("returnMMButton").gameObject.activeSelf);
        }
        Assert.Equal(new[] { true, true, true, false }, restarts);

        menu.GetComponent<ADHandler>().RetryLockedLevel();
        GameObject cat = GameObject.Find("Player");
        // The body is made non-kinematic again so physics can move the cat after the restart.
        cat.GetComponent<Rigidbody2D>().isKinematic = false;
        Host.Seconds(2);
        Assert.False(cat.GetComponent<PlayerHandler>().IsDead);
        // After 2 s the cat is alive, about 7.59 high (within 0.02) and past x -1.5, that is, on
        // the start roof.
        Assert.Equal(7.59f, cat.transform.position.y, 0.02f);
        Assert.True(cat.transform.position.x > -1.5f);
    }

    [Fact]
    public void AfterTheVideoTheOffersAreDrawnAgainWithoutTheVideoDraw()
    {
        DeathMenu("CityScene", 100);
        NextGiftIn(65);
        Open();
        var offers = menu.GetComponent<AfterLiveBonusSelector>();
        var seen = new HashSet<string>();
        for (int i = 0; i < 40; i++)
        {
            offers.coinsButtonCalled();
            seen.Add(Offers.Single(o => menu.transform.FindChild(o).gameObject.activeSelf));
        }
        Assert.Contains("event DeadMenu/Pressed/Video Button/1", GameObject.Find("GAv4").GetComponent<GoogleAnalyticsV4>().hits);
        Assert.Equal(new[] { "coinsButton", "nextGiftAfter", "prizeButton", "tryButton" }, seen.OrderBy(o => o));
    }
}
