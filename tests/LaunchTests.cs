/*
 * Starts the game from the splash scene on the saved data in a given folder and reports which of
 * the watched scenes it loaded. Scene names are joined by commas in order, and the splash must be
 * gone within five frames. The same folder is reused across launches, so each launch sees what the
 * last one saved.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests : EngineTest
{
    /// <summary>Starts the game on the saved data in dir and tells which scenes it went through.</summary>
    static string Launch(string dir, bool notified = false)
    {
        Host.Reset(dir);
        Scenes.Register();
        var visited = new List<string>();
        NoteVisits(visited, "LoadingScene", "CityScene", "MainMenuScene", "GiftScene");
        // The notified flag is set before the splash loads, as a gift notification already sent
        // would have left it.
        if (notified)
            PlayerPrefs.SetString("giftnotificationactivated", "NOTIFIED");
        SceneManager.LoadScene("SplashScene");
        Host.Frames(5);
        Assert.Null(GameObject.Find("splash"));
        return string.Join(",", visited);
    }

    [Fact]
    public void FirstLaunchGoesToTheCityLaterOnesToTheMenuOrAReadyGift()
    {
        // A new temporary folder per run means the first launch starts with no saved data.
        string dir = Path.Combine(Path.GetTempPath(), "launch-" + System.Guid.NewGuid().ToString("N"));
        Assert.Equal("CityScene", Launch(dir));
        Assert.Equal("MainMenuScene", Launch(dir));
        // With the notification flag set, the launch goes to the gift scene and stays there.
        Assert.Equal("GiftScene", Launch(dir, notified: true));
        Assert.Equal("GiftScene", SceneManager.GetActiveScene().name);
    }
}
