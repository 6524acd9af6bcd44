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
    static readonly string[] Offers = { "gift", "prize", "video", "try", "countdown" };

    /// <summary>The death menu over a run of 42 m, on the given level, with some coins.</summary>
    void DeathMenu(LevelType level, int coins)
    {
        Host.Build(() =>
        {
            Scenes.Salt();
            scores = Scenes.Make("Player", typeof(ScoreHandler)).GetComponent<ScoreHandler>();
            menu = Scenes.Make("deathMenu", typeof(LevelLocker), typeof(AfterLiveBonusSelector));
            menu.GetComponent<LevelLocker>().levelType = level;
            var offers = menu.GetComponent<AfterLiveBonusSelector>();
            offers.giftButton = Scenes.Under(menu, "gift");
            offers.prizeButton = Scenes.Under(menu, "prize");
            offers.coinsButton = Scenes.Under(menu, "video");
            offers.tryButton = Scenes.Under(menu, "try");
            offers.nextGiftAfterText = Scenes.Under(menu, "countdown", typeof(Text));
            offers.nextGiftAfterText.SetActive(false);
            offers.nextGiftAfterPreText = Scenes.Under(menu, "pre", typeof(Text));
            offers.nextGiftAfterPreText.GetComponent<Text>().text = "Next Gift after";
            offers.resultText = Scenes.Under(menu, "result", typeof(Text));
            offers.restartButton = Scenes.Under(menu, "restart");
            offers.returnMMButton = Scenes.Under(menu, "menu");
            offers.restart4VideoButton = Scenes.Under(menu, "restart4Video");
            menu.SetActive(false);
        });
        Host.Frames(1);
        scores.Points = 42;
        scores.Coins = coins;
    }

    /// <summary>Opens the death menu and tells which offers it shows.</summary>
    string Open()
    {
        menu.SetActive(false);
        menu.SetActive(true);
        Host.Frames(1);
        Assert.Equal("42 m", menu.transform.FindChild("result").GetComponent<Text>().text);
        string[] shown = Offers.Where(o => menu.transform.FindChild(o).gameObject.activeSelf).ToArray();
        Assert.Single(shown);
        return shown[0];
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
        DeathMenu(LevelType.City, 0);
        Assert.Equal(new[] { "gift" }, Draws(5));
        NextGiftIn(65);
        Assert.Equal(new[] { "countdown", "try", "video" }, Draws(60).OrderBy(o => o));
        Assert.Matches("^Next Gift after 1:0(4|5)$", menu.transform.FindChild("countdown").GetComponent<Text>().text);
        scores.Coins = 100;
        Assert.Contains("prize", Draws(20));
        for (int piece = 1; piece <= 16; piece++)
            LevelLocker.openPice(piece);
        Assert.DoesNotContain("try", Draws(60));
    }

    [Fact]
    public void ALockedLevelOffersARestartForAVideoThreeTimesThenOnlyTheMenu()
    {
        DeathMenu(LevelType.Halloween, 0);
        NextGiftIn(65);
        var restarts = new List<bool>();
        for (int i = 0; i < 4; i++)
        {
            Assert.NotEqual("try", Open());
            restarts.Add(menu.transform.FindChild("restart4Video").gameObject.activeSelf);
            Assert.False(menu.transform.FindChild("restart").gameObject.activeSelf);
            Assert.Equal(!restarts[i], menu.transform.FindChild("menu").gameObject.activeSelf);
        }
        Assert.Equal(new[] { true, true, true, false }, restarts);
    }

    [Fact]
    public void AfterTheVideoTheOffersAreDrawnAgainWithoutTheVideoDraw()
    {
        DeathMenu(LevelType.City, 100);
        NextGiftIn(65);
        GameObject analytics = null;
        Host.Build(() => analytics = Scenes.Make("GAv4", typeof(GoogleAnalyticsV4)));
        Open();
        var offers = menu.GetComponent<AfterLiveBonusSelector>();
        var seen = new HashSet<string>();
        for (int i = 0; i < 40; i++)
        {
            offers.coinsButtonCalled();
            seen.Add(Offers.Single(o => menu.transform.FindChild(o).gameObject.activeSelf));
        }
        Assert.Contains("event DeadMenu/Pressed/Video Button/1", analytics.GetComponent<GoogleAnalyticsV4>().hits);
        Assert.Equal(new[] { "countdown", "prize", "try", "video" }, seen.OrderBy(o => o));
    }
}
