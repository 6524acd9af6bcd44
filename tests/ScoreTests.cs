/*
 * Exercises score keeping, tamper checks on saved values, and level codes. Scores loads the City
 * scene and returns the player's ScoreHandler, so each call gives a fresh handler that reads
 * whatever PlayerPrefs currently hold. The first case checks that a best is only ever raised, is
 * posted to Play Games, and survives a reset that keeps persistent data. The others check that
 * values edited without their hashes read as zero, and that Opener and the unlock screen open,
 * check, reset and wipe level codes.
 */
using System;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScoreTests : EngineTest
{
    static ScoreHandler Scores()
    {
        Load("CityScene");
        return GameObject.Find("Player").GetComponent<ScoreHandler>();
    }

    [Fact]
    public void ABestIsSavedAndPostedOnlyWhenBeatenAndCoinsAndEnergyAreReadBack()
    {
        ScoreHandler scores = Scores();
        // Activating and authenticating before the first send lets it reach the platform's score
        // and achievement lists, which are asserted below.
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ok => { });
        scores.Points = 120;
        scores.Coins = 7;
        scores.Energy = 3;
        scores.sendToHighScore(LevelType.Halloween);
        // 80 is below the saved 120, so this second send must leave the Halloween best at 120 and
        // post nothing more, which Assert.Single checks.
        scores.Points = 80;
        scores.sendToHighScore(LevelType.Halloween);
        Assert.Equal(120, ScoreHandler.getHighScoreFromDB(LevelType.Halloween));
        Assert.Equal(0, ScoreHandler.getHighScoreFromDB(LevelType.City));
        var platform = PlayGamesPlatform.Instance;
        Assert.Single(platform.scores, s => s.Key == "LEADERBOARD_DISTANCE_HALLOWEEN_ID" && s.Value == 120);
        Assert.Contains("ACHIEVEMENT_DISTANCE_100_ID", platform.achievements);
        Assert.DoesNotContain("ACHIEVEMENT_DISTANCE_250_ID", platform.achievements);
        Assert.Contains(platform.scores, s => s.Key == "LEADERBOARD_MONEY_ID" && s.Value == 7);

        PlayerPrefs.Save();
        // The reset keeps the persistent data path, so the handler reloaded from the scene must
        // read back the 7 coins and 3 energy saved before it.
        Host.Reset(Application.persistentDataPath);
        scores = Scores();
        Assert.Equal(7, scores.Coins);
        Assert.Equal(3, scores.Energy);
    }

    [Fact]
    public void AValueEditedBehindItsHashReadsAsZero()
    {
        ScoreHandler scores = Scores();
        scores.Coins = 50;
        scores.sendToHighScore(LevelType.None);
        // Raw writes that skip the hashes must make the next handler read coins as zero and also
        // store zero back into the prefs.
        PlayerPrefs.SetInt("coins", 5000);
        PlayerPrefs.SetString("energy", "x");
        Assert.Equal(0, Scores().Coins);
        Assert.Equal(0, PlayerPrefs.GetInt("coins"));
        Opener.writeCustomValue(50, "abc");
        // Replacing the string stored under level 50's code must make the custom value read as
        // empty rather than fall back to the "NONE" default.
        PlayerPrefs.SetString(Opener.codeByLevel(50), "abd");
        Assert.Equal("", Opener.getCustomValue(50, "NONE"));
    }

    [Fact]
    public void TheOpenerOpensChecksAndResetsLevels()
    {
        Scores();
        Assert.False(Opener.isOpened(51));
        // Opening 51 must open only 51. Level 100 stays closed, and its code comes back as "NONE".
        Opener.openAccessLevel(51);
        Assert.True(Opener.isOpened(51));
        Assert.False(Opener.isOpened(52));
        Assert.False(Opener.isOpened(100));
        Opener.reinit();
        Assert.False(Opener.isOpened(51));
        Assert.Equal(7, Opener.levelByCode(Opener.codeByLevel(7)));
        Assert.Equal(-1, Opener.levelByCode("nope"));
        Assert.Equal("NONE", Opener.codeByLevel(100));
        Assert.Equal("x", Opener.getCustomValue(100, "x"));
    }

    [Fact]
    public void TheUnlockScreenUnlocksChecksCleansAndWipes()
    {
        Load("MainMenuScene");
        GameObject opener = GameObject.Find("Canvas").transform.FindChild("opener").gameObject;
        opener.SetActive(true);
        Host.Frames(1);
        OpenerHandler screen = opener.GetComponent<OpenerHandler>();
        var field = GameObject.Find("InputField").GetComponent<InputField>();
        var result = GameObject.Find("ResultText").GetComponent<Text>();
        field.text = "12";
        screen.check();
        Assert.Equal("Closed", result.text);
        // The field holds "12", so unlock and cleanup work on level 12. Check writes Opened or
        // Closed into the result text after each step.
        screen.unlock();
        screen.check();
        Assert.Equal("Opened", result.text);
        screen.cleanup();
        screen.check();
        Assert.Equal("Closed", result.text);
        screen.RemoveAllPreferences();
        Assert.False(PlayerPrefs.HasKey(Opener.codeByLevel(12)));
        field.text = "";
        // With the field empty, unlock must throw FormatException instead of opening anything.
        Assert.Throws<FormatException>(() => screen.unlock());
    }
}
