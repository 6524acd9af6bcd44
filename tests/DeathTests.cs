/*
 * Covers how a City run ends. Deaths come from the killzone, an enemy, the smoke zone or the UFO,
 * and a continue may then be offered for energy. The file checks that offer's cost, its
 * seven-second timeout and the Escape key, then the death menu and restart on every level. Level
 * holds the cat at x on the start roof height with the given energy, and stores its components and
 * the RespawnHandler found by tag. Offered reads whether the question panel is showing. As in the
 * other engine tests, Host.Frames and Host.Seconds are the only clock, so their placement sets
 * what each assertion sees.
 */
using System;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DeathTests : EngineTest
{
    GameObject player;
    ScoreHandler scores;
    PlayerHandler handler;
    RespawnHandler respawn;

    /// <summary>The City scene with the cat held still at x, energy to spend and the tutorial gone.</summary>
    void Level(float x, int energy)
    {
        PlayCity();
        player = HoldCat();
        scores = player.GetComponent<ScoreHandler>();
        handler = player.GetComponent<PlayerHandler>();
        respawn = GameObject.FindGameObjectWithTag("ContinueRunQuestionPan").GetComponent<RespawnHandler>();
        player.transform.position = new Vector3(x, 2.3f, 0);
        scores.Energy = energy;
        // Two frames let the score and the components settle on the new position.
        Host.Frames(2);
    }

    bool Offered { get { return respawn.questionPanel.activeSelf; } }

    [Fact]
    public void TheKillzoneEndsARunWithoutEnergyAndSavesTheBest()
    {
        Level(30, 0);
        // The score counts distance, so a cat held at x 30 has 30 points.
        Assert.Equal(30, scores.Points);
        // With no energy, the killzone kills at once with no offer. The cat is parked at y -60,
        // the game pauses and 30 is saved as the best.
        OnCat(GameObject.Find("killzone"));
        Assert.False(Offered);
        Assert.True(handler.IsDead);
        Assert.Equal(-60f, player.transform.position.y);
        Assert.True(handler.GamePaused);
        Assert.True(respawn.deathMenu.activeSelf);
        Assert.Equal(30, ScoreHandler.getHighScoreFromDB(LevelType.City));
    }

    [Fact]
    public void ACatAtTheSpeedCratesSpeedThatFallsPastEveryRoofEndsItsRunInTheKillzone()
    {
        Level(0, 0);
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        body.velocity = new Vector2(5, 0);
        OnCat(GameObject.Find("speedUp"));
        // A speed crate hit at 5 leaves the cat at about 25, the same +20 the bonus crate gives.
        Assert.Equal(25, body.velocity.x, 0.5f);
        // Held above the roofs at that speed, until the killzone trails the cat as far as it will.
        player.transform.position += Vector3.up * 10;
        Host.Seconds(4);
        // Physics returns only after the four seconds at height, so the fall starts with the
        // killzone trailing.
        body.isKinematic = false;
        // No roof, wall or enemy stops the fall.
        for (int frame = 0; frame < 500 && !respawn.deathMenu.activeSelf; frame++)
        {
            // Colliders are switched off again every frame so that tiles placed during the fall
            // cannot catch the cat either. The loop stops once the death menu shows, or after 500
            // frames.
            foreach (string holder in new[] { "gameLayer", "startTilePosition" })
                foreach (BoxCollider2D box in GameObject.Find(holder).GetComponentsInChildren<BoxCollider2D>())
                    box.enabled = false;
            Host.Frames(1);
        }
        Assert.True(respawn.deathMenu.activeSelf);
    }

    [Fact]
    public void AnEnemyKillLeadsToTheOfferWhichYesPaysForThenEscapeRefusesTheDoubledOne()
    {
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ok => { });
        Level(10, 200);
        GameObject enemy = GameObject.Find("enemy");
        // A moved enemy stays put for a frame and starts moving within two seconds.
        enemy.transform.position = new Vector3(12, 2.5f, 0);
        Host.Frames(1);
        Assert.Equal(12f, enemy.transform.position.x);
        Host.Seconds(2);
        Assert.NotEqual(12f, enemy.transform.position.x);
        OnCat(GameObject.Find("enemy"));
        // The enemy's kill sets animState 3 and makes the cat catatonic; the offer comes later.
        Assert.Equal(3, enemy.GetComponent<Animator>().GetInteger("animState"));
        Assert.True(handler.isCatotonic);
        // The held cat leaves the enemy's trigger and enters it again: it is still killed once.
        player.transform.position += Vector3.up * 2;
        Host.Frames(1);
        player.transform.position -= Vector3.up * 2;
        // The offer appears between 1.38 and 1.58 seconds after the kill, and the first continue
        // costs 50.
        Host.Seconds(1.38f);
        Assert.False(Offered);
        Host.Seconds(0.2f);
        Assert.True(Offered);
        Assert.False(respawn.gamePanel.activeSelf);
        Assert.Equal("50", respawn.respawnEnergyText.text);
        // The game is paused with timeScale 0, yet the progress bar keeps counting toward its
        // limit of 7.
        Assert.Equal(0f, Time.timeScale);
        Host.Seconds(3);
        Assert.Equal(7f, respawn.progressBar.maxValue);
        Assert.InRange(respawn.progressBar.value, 2.9f, 3.1f);

        Vector3 nloAt = GameObject.Find("NLO").transform.position;
        float x = enemy.transform.position.x;
        // Saying yes takes 50 energy (200 to 150) and pushes the enemy back 20 and the UFO back
        // 10.
        respawn.positiveAnswer();
        Assert.Equal(150, scores.Energy);
        Assert.Equal(x - 20, enemy.transform.position.x, 3);
        Assert.Equal(nloAt.x - 10, GameObject.Find("NLO").transform.position.x, 3);
        // Escape while the cat is carried forward refuses nothing: the offer is already taken.
        Host.Key(KeyCode.Escape);
        Host.Seconds(1);
        Assert.False(Offered);
        Assert.True(respawn.gamePanel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(handler.IsDead || handler.isCatotonic);
        Assert.Single(PlayGamesPlatform.Instance.achievements, id => id == "ACHIEVEMENT_ENEMY_WINS_ID");
        // After the continue, the cat stands on ground within two units below it.
        Assert.NotNull(Physics2D.Raycast(player.transform.position, Vector2.down, 2, 1 << Scenes.GroundLayer).collider);

        OnCat(GameObject.Find("killzone"));
        // The second offer costs 100, double the first. Escape refuses it, so the cat dies and the
        // energy stays at 150.
        Assert.Equal("100", respawn.respawnEnergyText.text);
        Host.Key(KeyCode.Escape);
        Host.Frames(1);
        Assert.False(Offered);
        Assert.True(handler.IsDead);
        Assert.Equal(150, scores.Energy);
    }

    [Fact]
    public void TheSmokeLetsAnEnemyPassHidesTheCatAndAnUnansweredOfferEndsTheRunAfterSevenSeconds()
    {
        Level(10, 100);
        GameObject zone = GameObject.Find("smokeZone"), smokes = zone.GetComponent<SmokeKillZoneScript>().smokes;
        // An enemy moved into the smoke zone sets off nothing.
        GameObject.Find("enemy").transform.position = zone.transform.position;
        Host.Seconds(1);
        Assert.False(Offered || handler.IsDead || handler.isCatotonic);
        Assert.True(player.activeSelf);
        OnCat(GameObject.Find("smokeZone"));
        Assert.True(smokes.activeSelf);
        // The smoke shows 0.5 above the zone, and the cat is hidden while it is inside.
        Assert.Equal(zone.transform.position + new Vector3(0, 0.5f, 0), smokes.transform.position);
        Assert.False(player.activeSelf);
        Host.Seconds(0.7f);
        Assert.False(Offered);
        Host.Seconds(0.1f);
        Assert.True(Offered);
        // Once the offer is shown, the zone is parked out of play at (-20, -60).
        Assert.Equal(new Vector3(-20, -60, 0), zone.transform.position);
        // The offer is still up 6.8 seconds after it appeared and gone 0.3 seconds later. The cat
        // then shows again, dead, with 10 saved as the best.
        Host.Seconds(6.8f);
        Assert.True(Offered);
        Host.Seconds(0.3f);
        Assert.False(Offered);
        Assert.True(player.activeSelf);
        Assert.True(handler.IsDead);
        Assert.Equal(10, ScoreHandler.getHighScoreFromDB(LevelType.City));
    }

    [Fact]
    public void NoContinueForAShortRunBelowTheBestAndTheCostDoublesUntilASpawn()
    {
        Level(50, 1000);
        // A best of 60 beats this run's 50, so no continue is offered even with 1000 energy.
        ScoreHandler.saveVal("score_1", 60);
        OnCat(GameObject.Find("killzone"));
        Assert.False(Offered);
        Assert.True(handler.IsDead);
        handler.spawn();
        // Each read of RespawnContinueEnergy doubles the next value (50, 100, 200), and spawn sets
        // it back to 50.
        Assert.Equal(new[] { 50, 100, 200 }, new[] { handler.RespawnContinueEnergy, handler.RespawnContinueEnergy, handler.RespawnContinueEnergy });
        handler.spawn();
        Assert.Equal(50, handler.RespawnContinueEnergy);
    }

    [Fact]
    public void TheUfoFollowsClimbsBeforeGroundCatchesACatAtItsLeastSpeedAndCarriesItOutOfSight()
    {
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ok => { });
        Level(-1.5f, 100);
        Transform nlo = GameObject.Find("NLO").transform;
        Vector3 from = nlo.position;
        Host.Seconds(1);
        // Left alone, the UFO follows to the right and sinks toward the cat.
        Assert.True(nlo.position.x > from.x + 0.4f);
        Assert.True(nlo.position.y < from.y);

        // Placed low, the UFO climbs more than 0.15 within 0.2 seconds.
        nlo.position = new Vector3(-6, 1.5f, 0);
        Host.Seconds(0.2f);
        Assert.True(nlo.position.y > 1.5f + 0.15f);

        // Over the roofs, where the UFO sees no ground, the cat goes on at its least speed, 1.5.
        nlo.GetComponent<NLOHandler>().spawn();
        player.transform.position = new Vector3(-1.5f, 12, 0);
        Camera.main.transform.position = new Vector3(-1.5f, 12, -11);
        player.GetComponent<Rigidbody2D>().velocity = new Vector2(1.5f, 0);
        for (int frame = 0; frame < 3000 && !handler.isCatotonic; frame++)
            Host.Frames(1);
        Assert.True(handler.isCatotonic);
        Assert.InRange(player.transform.position.x, 60, 90);
        Assert.Contains("ACHIEVEMENT_GONE_WITH_UFO_ID", PlayGamesPlatform.Instance.achievements);
        float y = player.transform.position.y;
        Host.Frames(10);
        // The carried cat rises 0.7 in ten frames, and the offer follows within 0.8 seconds.
        Assert.Equal(y + 0.7f, player.transform.position.y, 2);
        Host.Seconds(0.8f);
        Assert.True(Offered);
    }

    [Fact]
    public void EachLevelFromTheMenuRunsOnItsRoofsUntilDeathOffersAContinueThenItsDeathMenuAndRestarts()
    {
        // Exactly one of these death-menu buttons must show after each run.
        string[] offers = { "giftButton", "prizeButton", "coinsButton", "tryButton", "nextGiftAfter" };
        foreach (LevelType level in new[] { LevelType.City, LevelType.Halloween, LevelType.Winter, LevelType.Train, LevelType.Asteroids })
        {
            Load("MainMenuScene", () =>
            {
                // Opening pieces 1 to 16 unlocks all five level buttons in the menu.
                for (int piece = 1; piece <= 16; piece++)
                    LevelLocker.openPice(piece);
            });
            GameObject.Find(level + "Button").GetComponent<LevelLocker>().loadLevel();
            Host.Frames(3);
            Assert.NotNull(GameObject.Find("tiles").transform.FindChild("Type1"));
            player = GameObject.Find("Player");
            scores = player.GetComponent<ScoreHandler>();
            respawn = GameObject.FindGameObjectWithTag("ContinueRunQuestionPan").GetComponent<RespawnHandler>();
            scores.Energy = 100;
            // A released touch starts the run. Half a second later the cat must stand within 0.01
            // of the start roof, 0.89 above the start tile.
            Host.Touch(TouchPhase.Ended, Vector2.zero);
            Host.Seconds(0.5f);
            float roof = GameObject.Find("startTilePosition").transform.position.y + 0.89f;
            Assert.True(Math.Abs(player.transform.position.y - roof) < 0.01f, level + " " + player.transform.position);
            for (int frame = 0; frame < 3000 && !Offered; frame++)
            {
                // The finger goes down every 75 frames and up 10 frames later, so the cat keeps
                // jumping until it dies and is offered a continue.
                if (frame % 75 == 0 || frame % 75 == 10)
                    Host.Touch(frame % 75 == 0 ? TouchPhase.Began : TouchPhase.Ended, Vector2.zero);
                Host.Frames(1);
            }
            Assert.True(Offered);
            // An unanswered offer ends the run within 7.1 seconds. The menu then shows the points
            // followed by " m".
            Host.Seconds(7.1f);
            Assert.True(player.GetComponent<PlayerHandler>().IsDead);
            Assert.True(respawn.deathMenu.activeSelf);
            Assert.Equal(scores.Points + " m", respawn.deathMenu.transform.FindChild("result").GetComponent<Text>().text);
            Assert.Single(offers, o => respawn.deathMenu.transform.FindChild(o).gameObject.activeSelf);

            // The death menu is hidden before the reload. The restarted run is alive, unpaused and
            // behind x 0.
            respawn.deathMenu.SetActive(false);
            Camera.main.GetComponent<LevelCreatorBase>().ReloadLevel();
            Host.Frames(1);
            Assert.False(player.GetComponent<PlayerHandler>().IsDead);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(player.transform.position.x < 0);
        }
    }
}
