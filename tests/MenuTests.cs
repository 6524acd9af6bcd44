using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using SelveRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using Xunit;

public class MenuTests : EngineTest
{
    /// <summary>
    /// Filled in load order with the names passed to NoteVisits; the credits case compares it
    /// exactly, so every load of those two scenes after Menu counts.
    /// </summary>
    readonly List<string> visited = new List<string>();

    /// <summary>Loads the menu; the loading screen and the credits note that they were visited.</summary>
    void Menu(Action extra = null)
    {
        // extra is handed to Load, so cases use it to put saved state such as opened costumes or
        // the cat's name in place.
        Load("MainMenuScene", extra);
        // Only the two named scenes are tracked, so the return to MainMenuScene adds no entry, as
        // the credits case expects.
        NoteVisits(visited, "LoadingScene", "CreditsScene");
    }

    [Fact]
    public void TheMenuSkyMovesAndTheGiftButtonFollowsTheGiftEveryThirtySeconds()
    {
        Menu();
        Transform moon = GameObject.Find("menu_moon").transform, voyager = GameObject.Find("menu_star_voyadger").transform;
        GameObject gift = GameObject.Find("menu").GetComponent<MainMenuHandler>().giftButton;
        Assert.True(gift.activeSelf);
        Vector3 moonAt = moon.position, voyagerAt = voyager.position;
        Host.Seconds(1);
        // One second of drift moves the moon 0.1 right and 0.02 up, and the voyager 1 left;
        // positions are compared to 4 decimals.
        Assert.Equal(moonAt.x + 0.1f, moon.position.x, 4);
        Assert.Equal(moonAt.y + 0.02f, moon.position.y, 4);
        Assert.Equal(voyagerAt.x - 1, voyager.position.x, 4);
        // The two star layers cross-fade: one second in, layer 2 is near 0.1 alpha and layer 1
        // near 0.9.
        Assert.InRange(GameObject.Find("menu_stars_2").GetComponent<SpriteRenderer>().color.a, 0.09f, 0.11f);
        Assert.InRange(GameObject.Find("menu_stars_1").GetComponent<SpriteRenderer>().color.a, 0.89f, 0.91f);
        Host.Seconds(14);
        Assert.InRange(voyager.position.x, 19, 50);

        // Timeline since load: 1 + 14 = 15 s here, 29 s after the next wait with the button still
        // up, then 30.1 s, when the thirty-second check sees the gift 30 s away and hides the
        // button.
        NextGiftIn(30);
        Host.Seconds(14);
        Assert.True(gift.activeSelf);
        Host.Seconds(1.1f);
        Assert.False(gift.activeSelf);
    }

    [Fact]
    public void CreditsThroughTheLoadingScreenWithItsTipBackAndExit()
    {
        Menu();
        MainMenuHandler menu = GameObject.Find("menu").GetComponent<MainMenuHandler>();
        // Exactly one banner view exists and shows on the menu; it must be hidden once the loading
        // screen is active.
        BannerView view = Assert.Single(BannerView.all);
        Assert.True(view.shown);
        menu.LoadCreditsLevel();
        // One frame after LoadCreditsLevel the loading scene is active; two more frames reach the
        // credits.
        Host.Frames(1);
        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
        // Of the children under "tips", exactly one is active.
        Assert.Equal(1, GameObject.Find("tips").transform.Cast<Transform>().Count(tip => tip.gameObject.activeSelf));
        Assert.False(view.shown);
        Host.Frames(2);
        Assert.Equal("CreditsScene", SceneManager.GetActiveScene().name);
        GameObject.Find("credits").GetComponent<TransitionManager>().doExit2MainMenu();
        // Leaving the credits goes back through the loading scene, which is the third visited
        // entry, and reaches the menu within three frames.
        Host.Frames(3);
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { "LoadingScene", "CreditsScene", "LoadingScene" }, visited);
        GameObject.Find("menu").GetComponent<MainMenuHandler>().doExit();
        Assert.True(Host.Quitted);
    }

    [Fact]
    public void AllCostumesOpenUnlockTheAchievement()
    {
        Menu(() =>
        {
            // Access levels 1 to 8 are opened before the menu loads, so the achievement must be
            // reported during the load itself.
            for (int i = 1; i <= 8; i++)
                Opener.openAccessLevel(i);
        });
        Assert.Contains("ACHIEVEMENT_ALL_STAFF_ID", PlayGamesPlatform.Instance.achievements);
    }

    [Fact]
    public void TheMenuSoundsPlayInTurn()
    {
        Menu();
        AudioSource[] sounds = GameObject.Find("menuSounds").GetComponents<AudioSource>();
        // At 5.1 s source 1 has played once; at 10.2 s there are two plays in all but source 1
        // still has one, so the second play came from another source.
        Host.Seconds(5.1f);
        Assert.Equal(1, sounds[1].plays);
        Host.Seconds(5.1f);
        Assert.Equal(2, sounds.Sum(s => s.plays));
        Assert.Equal(1, sounds[1].plays);
    }

    [Fact]
    public void TheMenuCatStandsStillAtAStopThenTurnsOrWalksOn()
    {
        Menu();
        GameObject cat = GameObject.Find("Player");
        MenuPlayerHandler walker = cat.GetComponent<MenuPlayerHandler>();
        Rigidbody2D body = cat.GetComponent<Rigidbody2D>();
        Animator animator = cat.transform.GetChild(0).GetComponent<Animator>();
        // The menu cat starts walking right at speed 1.
        Assert.Equal(1f, body.velocity.x);
        // The right stop turns the cat, the left one lets it walk on, the left end turns it again.
        foreach (float speed in new[] { -1f, -1f, 1f })
        {
            // Waits up to 500 frames for the next stop; the loop ends as soon as isRunPaused is
            // set, and the assert below fails if it never is.
            for (int i = 0; i < 500 && !walker.isRunPaused; i++)
                Host.Frames(1);
            Assert.True(walker.isRunPaused);
            // animState is 3 while stopped and 0 once walking again.
            Assert.Equal(3, animator.GetInteger("animState"));
            float x = cat.transform.position.x, stopped = Time.time;
            // While the x velocity is zero the cat must not shift at all, and the pause must last
            // between 1 and 3.05 s.
            while (body.velocity.x == 0)
            {
                Host.Frames(1);
                Assert.Equal(x, cat.transform.position.x);
            }
            Assert.InRange(Time.time - stopped, 1, 3.05f);
            Assert.Equal(speed, body.velocity.x);
            // localScale.x takes the sign of the new speed, so the sprite faces the way it walks.
            Assert.Equal(speed, cat.transform.localScale.x);
            Assert.Equal(0, animator.GetInteger("animState"));
            Host.Seconds(1.1f);
            // isRunPaused is cleared within 1.1 s of moving off, so the next loop round waits for
            // a new stop.
            Assert.False(walker.isRunPaused);
        }
        Host.Seconds(90);
        // After 90 s more of walking the cat is still between its turning points, x from -4.6 to
        // 3.1.
        Assert.InRange(cat.transform.position.x, -4.6f, 3.1f);
    }

    [Fact]
    public void SoundStartsOffWithNoSavedVolumeTogglesAndIsKept()
    {
        Menu();
        Transform sound = GameObject.Find("sound").transform;
        // With no saved volume the listener starts at 0, with the on-button offered and the
        // off-button hidden.
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(sound.FindChild("soundOnButton").gameObject.activeSelf);
        Assert.False(sound.FindChild("soundOffButton").gameObject.activeSelf);
        sound.GetComponent<SoundManager>().soundEnable(true);
        Assert.Equal(1f, AudioListener.volume);
        Assert.False(sound.FindChild("soundOnButton").gameObject.activeSelf);
        // A fresh load of the menu keeps volume 1 and shows the off-button, so the choice outlives
        // the scene.
        SceneManager.LoadScene("MainMenuScene");
        Host.Frames(1);
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(GameObject.Find("soundOffButton").activeSelf);
    }

    [Fact]
    public void TheCatsNameIsShownAndSavedOnReturnOrEscapeAndTheCostumeReselected()
    {
        // The name is saved before load so the settings field can be checked for it.
        Menu(() => PlayerPrefs.SetString("catsname", "Tom"));
        GameObject settings = GameObject.Find("Canvas").transform.FindChild("settings").gameObject, parent = GameObject.Find("MainPanel");
        var handler = settings.GetComponent<SettingsMenuHandler>();
        handler.showSettings();
        InputField field = GameObject.Find("CatsName").GetComponent<InputField>();
        Assert.Equal("Tom", field.text);
        Assert.False(parent.activeSelf);
        field.text = "Felix";
        // Costume 4 is opened and selected while settings are up; returnToParent must rebuild the
        // menu cat, whose first child then is "MoneyMaker(Clone)".
        Opener.openAccessLevel(4);
        CostumeSelector.setCurrentCostumeIndex(4);
        // Returning saves the field text as catsname and swaps the settings panel back for
        // MainPanel.
        handler.returnToParent();
        Host.Frames(1);
        Assert.Equal("Felix", PlayerPrefs.GetString("catsname"));
        Assert.True(parent.activeSelf && !settings.activeSelf);
        Assert.Equal("MoneyMaker(Clone)", GameObject.Find("Player").transform.GetChild(0).name);

        handler.showSettings();
        Host.Frames(1);
        field.text = "Tim";
        // Escape saves the name and closes settings just as returnToParent does.
        Host.Key(KeyCode.Escape);
        Host.Frames(1);
        Assert.Equal("Tim", PlayerPrefs.GetString("catsname"));
        Assert.False(settings.activeSelf);
    }

    /// <summary>
    /// Loads the menu afresh on each call so the current Host.Language is applied to the label.
    /// </summary>
    static string MenuLabel()
    {
        Load("MainMenuScene");
        return GameObject.Find("label").GetComponent<Text>().text;
    }

    [Fact]
    public void LabelsAreTranslatedForTheSystemLanguage()
    {
        Assert.Equal("Gift already here!", MenuLabel());
        Host.Language = SystemLanguage.Russian;
        Assert.Equal("Подарок уже здесь!", MenuLabel());
        Host.Language = SystemLanguage.German;
        // German has no entry of its own here, so the English text is expected.
        Assert.Equal("Gift already here!", MenuLabel());
        Host.Language = SystemLanguage.English;
        PlayCity();
        Transform label = EndRunAt(10).transform.FindChild("nextGiftAfterPre");
        Assert.Equal("Next Gift after", label.GetComponent<Text>().text);
        // After switching to a key with no phrase, UpdateTranslation leaves an empty string rather
        // than the earlier text.
        label.GetComponent<SYLARIATextLocalization>().phraseKey = "nosuchkey";
        label.GetComponent<SYLARIATextLocalization>().UpdateTranslation();
        Assert.Equal("", label.GetComponent<Text>().text);
    }
}
