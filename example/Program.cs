using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays the engine's part for one launch of the game on the saved data in the folder
/// given as the argument. It builds the splash scene, runs frames until the splash has routed, then
/// plays the scene it chose and prints what happened.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.WriteLine("usage: dotnet run --project example -- <folder for saved data>");
            return 2;
        }
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        Host.Reset(Path.GetFullPath(args[0]));
        Host.Quiet = true;
        Scenes.Register();
        SceneManager.LoadScene("SplashScene");
        Host.Frames(1);
        while (SceneManager.GetActiveScene().name == "SplashScene")
            Host.Frames(1);
        Host.Frames(2);
        string scene = SceneManager.GetActiveScene().name;
        Console.WriteLine("The splash chose " + scene);
        if (scene == "CityScene")
            PlayCity();
        else if (scene == "MainMenuScene")
            Console.WriteLine("Gift button shown: " + GameObject.Find("menu").GetComponent<MainMenuHandler>().giftButton.activeSelf
                + "; sound " + (AudioListener.volume == 1 ? "on" : "off"));
        else if (scene == "GiftScene")
            Console.WriteLine("Gift button shown: " + GameObject.Find("giftButton").activeSelf
                + "; next gift button shown: " + GameObject.Find("gameLayer").GetComponent<GiftHandler>().nextGiftButton.activeSelf);
        Application.Quit();
        foreach (Exception e in Host.Errors)
            Console.WriteLine("Script error: " + e.Message);
        return Host.Errors.Count == 0 ? 0 : 1;
    }

    /// <summary>Up to 20 seconds of game time with a tap held 0.4 s every 1.5 seconds, until the cat dies by itself.</summary>
    static void PlayCity()
    {
        GameObject player = GameObject.Find("Player");
        ScoreHandler score = player.GetComponent<ScoreHandler>();
        PlayerHandler handler = player.GetComponent<PlayerHandler>();
        int frames = 0;
        while (Time.time < 20f && !handler.IsDead)
        {
            if (frames % 75 == 0)
                Host.Touch(TouchPhase.Began, new Vector2(100, 100));
            if (frames % 75 == 20)
                Host.Touch(TouchPhase.Ended, new Vector2(100, 100));
            if (frames % 25 == 0)
                Console.WriteLine(string.Format("{0,5:0.0} s: the cat at x {1:0.00}, y {2:0.00}, speed {3:0.00}",
                    Time.time, player.transform.position.x, player.transform.position.y, player.GetComponent<Rigidbody2D>().velocity.x));
            Host.Frames(1);
            frames++;
        }
        Transform tiles = GameObject.Find("tiles").transform;
        int types = 0;
        while (tiles.FindChild("Type" + (types + 1)) != null)
            types++;
        Console.WriteLine("Building types loaded: " + types);
        Console.WriteLine("Objects in gameLayer: " + GameObject.Find("gameLayer").transform.childCount);
        // How the run ended, as the game knows it: an enemy's kill leaves the cat in its death
        // animation, the UFO and the smoke leave it catatonic, a fall leaves neither.
        Console.WriteLine(!handler.IsDead ? "20 seconds passed"
            : player.transform.GetChild(0).GetComponent<Animator>().GetInteger("animState") == 4 ? "An enemy caught the cat"
            : !handler.isCatotonic ? "The cat fell into the killzone"
            : GameObject.Find("smokes") != null ? "The cat ran into the smoke" : "The UFO carried the cat off");
        Console.WriteLine("Distance: " + score.Points + " m, coins: " + score.Coins + ", energy: " + score.Energy);
        Host.Frames(2);
        Console.WriteLine("Best distance saved for the City: " + ScoreHandler.getHighScoreFromDB(LevelType.City) + " m");
        Transform deathMenu = GameObject.Find("continuePanel").GetComponent<RespawnHandler>().deathMenu.transform;
        if (deathMenu.gameObject.activeSelf)
            foreach (string offer in new[] { "giftButton", "prizeButton", "coinsButton", "tryButton", "nextGiftAfter" })
                if (deathMenu.FindChild(offer).gameObject.activeSelf)
                    Console.WriteLine("The death menu shows " + deathMenu.FindChild("result").GetComponent<UnityEngine.UI.Text>().text + " and offers " + offer);
    }
}
