/*
 * Checks the gift screen: opening and claiming a gift, how long the next one takes, the local
 * notifications, the rate panel and the trip back to the menu. GiftScene loads the scene and keeps
 * the GiftHandler and the player's ScoreHandler. Saved data carries over from one GiftScene call
 * to the next within a test, so later loads see earlier gifts.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GiftTests : EngineTest
{
    GiftHandler gifts;
    ScoreHandler scores;

    void GiftScene(Action extra = null)
    {
        Load("GiftScene", extra);
        gifts = GameObject.Find("gameLayer").GetComponent<GiftHandler>();
        scores = GameObject.Find("Player").GetComponent<ScoreHandler>();
    }

    [Fact]
    public void AnOpenedGiftIsRecordedSchedulesTheNextAndPaysOnArrival()
    {
        GiftScene();
        Assert.True(gifts.giftButton.gameObject.activeSelf);
        Assert.False(gifts.nextGiftButton.activeSelf);
        gifts.openGift();
        int amount = gifts.giftCarrier.GetComponent<PrizeCarrier>().PrizeCost;
        // A gift is worth 20 to 1500 coins, and the carrier's label shows the amount.
        Assert.InRange(amount, 20, 1500);
        Assert.Equal(amount.ToString(), gifts.giftCarrier.GetComponentInChildren<Text>().text);
        Assert.True(gifts.getButton.activeSelf && gifts.giftWheel.activeSelf && !gifts.giftButton.gameObject.activeSelf);
        Assert.False(GiftHandler.isGiftReady());
        // nextGiftAfter reads hours:minutes, so "0:30" is a 30-minute wait. The notification is
        // scheduled 1799 or 1800 seconds ahead, and the flag records that it was sent.
        Assert.Matches("^0:(29|30)$", GiftHandler.nextGiftAfter());
        Assert.Matches("after (1799|1800)s: Cat Runner: Gift already here!$", Assert.Single(LocalNotification.sent));
        Assert.Equal("NOTIFIED", PlayerPrefs.GetString("giftnotificationactivated"));

        // Claiming pays the amount within two frames and shows the countdown button with the same
        // wait.
        gifts.getGift();
        Host.Frames(2);
        Assert.Equal(amount, scores.Coins);
        Assert.True(gifts.nextGiftButton.activeSelf);
        Assert.Matches("^Next Gift after 0:(29|30)$", gifts.nextGiftButton.GetComponentInChildren<Text>().text);

        // Each further gift lengthens the wait: 60, 90, 120, and so on up to 480 minutes. The last
        // two entries show the wait stays at 480. The hours are turned back into minutes, allowing
        // one minute of lag.
        foreach (int minutes in new[] { 60, 90, 120, 180, 240, 300, 360, 420, 480, 480 })
        {
            GiftScene();
            gifts.openGift();
            string[] wait = GiftHandler.nextGiftAfter().Split(':');
            Assert.InRange(int.Parse(wait[0]) * 60 + int.Parse(wait[1]), minutes - 1, minutes);
        }
    }

    [Fact]
    public void TheRatePanelReplacesTheNextGiftFromTheFifthGiftAndRemembersTheAnswer()
    {
        GiftScene();
        // Four opens in one scene and a fifth after a reload. Only after the fifth does the rate
        // panel take the countdown button's place.
        for (int claim = 1; claim <= 4; claim++)
            gifts.openGift();
        gifts.getGift();
        Assert.False(gifts.rateUsPanel.activeSelf);
        GiftScene();
        gifts.openGift();
        gifts.getGift();
        Assert.True(gifts.rateUsPanel.activeSelf);
        Assert.False(gifts.nextGiftButton.activeSelf);

        RateUsHandler rate = gifts.rateUsPanel.GetComponent<RateUsHandler>();
        // "Later" stops rating until the saved reminder time has passed. Moving that time a minute
        // into the past allows rating again.
        rate.RemindLater();
        Assert.False(gifts.rateUsPanel.activeSelf);
        Assert.True(gifts.nextGiftButton.activeSelf);
        Assert.False(RateUsHandler.canRate());
        PlayerPrefs.SetString("remindmindate", DateTime.Now.AddMinutes(-1).ToBinary().ToString());
        Assert.True(RateUsHandler.canRate());
        rate.Decline();
        Assert.False(RateUsHandler.canRate());
        // After saved data is cleared, rating itself switches the panel off for good and opens
        // exactly one store link.
        PlayerPrefs.DeleteAll();
        rate.RateUs();
        Assert.False(RateUsHandler.canRate());
        Assert.Equal("market://details?id=ru.taltevan.catrunner", Assert.Single(Application.openedUrls));
    }

    [Fact]
    public void TheRefresherShowsTheCountdownThenGoesBackToTheMenu()
    {
        // The next gift is set 90 minutes away before loading, so the countdown shows. Thirty
        // seconds later the scene returns to the main menu.
        GiftScene(() => NextGiftIn(90));
        Assert.False(gifts.giftButton.gameObject.activeSelf);
        Assert.True(gifts.nextGiftButton.activeSelf);
        Host.Seconds(30.1f);
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheTestReminderIsScheduledInFiveMinutes()
    {
        GiftScene();
        GameObject.Find("gameLayer").GetComponent<NotificationHandler>().sendTestRemindNotification();
        // The test reminder is scheduled 300 seconds ahead.
        Assert.EndsWith("after 300s: Cat Runner: This is test remind", Assert.Single(LocalNotification.sent));
    }
}
