/*
 * Plays the City level's bonus objects and checks the coins, energy, speed and positions they
 * produce. The bonus objects covered are the crates placed by the crate manager, the chicken and
 * bird that follow a restart, the balloon, and the best-distance marker. Level builds the scene,
 * stores the player and its ScoreHandler and PlayerHandler in fields, and freezes the cat's
 * physics so that only the code under test moves it. Enter fakes a trigger contact by sending
 * OnTriggerEnter2D to a zone. Time moves only through Host.Frames and Host.Seconds, so where those
 * calls sit decides what each assertion sees.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class BonusTests : EngineTest
{
    /// <summary>
    /// Filled in by Level, so a test must call Level before it reads these. The balloon test fills
    /// player in itself.
    /// </summary>
    GameObject player;
    ScoreHandler scores;
    PlayerHandler handler;

    /// <summary>The City scene with the cat held still and the tutorial gone.</summary>
    void Level(Action extra = null)
    {
        // The extra action is passed to PlayCity so that a test can adjust scene objects while the
        // level loads, as the crate and costume tests do.
        PlayCity(extra);
        player = GameObject.Find("Player");
        scores = player.GetComponent<ScoreHandler>();
        handler = player.GetComponent<PlayerHandler>();
        // Kinematic with zero gravity keeps the cat where it is put, while a velocity set later
        // still moves it.
        player.GetComponent<Rigidbody2D>().isKinematic = true;
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
    }

    void Enter(GameObject zone, string tag = "Player")
    {
        // Only the "Player" tag reuses the real cat. Any other tag gets a newly made object
        // carrying that tag, so a zone can be shown a foreign trigger.
        GameObject other = tag == "Player" ? player : Scenes.Make("other");
        other.tag = tag;
        // A BoxCollider2D is added when the object has none, so the message always carries a
        // collider.
        zone.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>() ?? other.AddComponent<BoxCollider2D>());
    }

    [Fact]
    public void TheManagerPlacesOneCrateAtATimeAboveTheLastTileAndNeverTwice()
    {
        // A reload time of 3 means a crate is due three seconds after the crates are freed.
        Level(() => GameObject.Find("gameLayer").GetComponent<CrateManager>().reloadTime = 3);
        CrateScript[] crates = GameObject.FindGameObjectsWithTag("Crate").Select(c => c.GetComponent<CrateScript>()).ToArray();
        // All crates are taken out of play first, so the timing below counts from this call.
        GameObject.Find("gameLayer").GetComponent<CrateManager>().FreeCrates();
        Host.Seconds(3.1f);
        Vector3 tile = Camera.main.GetComponent<LevelCreatorBase>().tilePos.transform.position;
        CrateScript placed = Assert.Single(crates, c => c.inPlay);
        // The crate lands within -1.3 to 1 in x of the last tile, and between -0.1 (2.5 - 2.6) and
        // 6.6 (4 + 2.6) above it in y.
        Assert.InRange(placed.transform.position.x - tile.x, -1.3f, 1);
        Assert.InRange(placed.transform.position.y - tile.y, 2.5f - 1.3f * 2, 4 + 1.3f * 2);
        Vector3 at = placed.transform.position;
        // At 5.6 seconds the second reload has not run yet, so there is still one crate.
        Host.Seconds(2.5f);
        Assert.Single(crates, c => c.inPlay);
        Host.Seconds(1);
        // At 6.6 seconds the second reload, due at 6, has placed a second crate.
        Assert.Equal(2, crates.Count(c => c.inPlay));
        // The first crate keeps its x and moves less than 0.11 in y, so it was not placed a second
        // time.
        Assert.Equal(at.x, placed.transform.position.x);
        Assert.Equal(at.y, placed.transform.position.y, 0.11f);
    }

    [Fact]
    public void ATakenCrateCreditsTimesTheCostumeFactorsSpeedsUpAndItsCarriersFlyToTheCounters()
    {
        Level(() =>
        {
            foreach (string carrier in new[] { "Crates/energyCarrier", "Crates/coinCarrier" })
            {
                // Each carrier prefab is tagged with its own path, so the carriers it spawns can
                // be counted by tag.
                GameObject prefab = Scenes.Make(carrier, typeof(BonusCarrier));
                prefab.tag = carrier;
                Host.Prefab(carrier, prefab);
            }
            Opener.openAccessLevel(4);
            CostumeSelector.setCurrentCostumeIndex(4);
            // The crate's bonusSpeed of 2 shows up below as the +2 on maxVelocity.
            GameObject.Find("crate").GetComponent<CrateScript>().bonusSpeed = 2;
        });
        GameObject crate = GameObject.Find("crate");
        // One unit ahead at speed 5, the cat reaches the crate within a few frames but not in the
        // first.
        crate.transform.position = player.transform.position + new Vector3(1, 0, 0);
        Assert.Equal(2, scores.CoinKoeff);
        float min = handler.minXVelocity, max = handler.maxVelocity.x, speed = 5;
        player.GetComponent<Rigidbody2D>().velocity = new Vector2(speed, 0);
        Host.Frames(1);
        Assert.Equal(0, scores.Coins);
        Host.Frames(4);
        // Six coins are three coin carriers, each counted twice by CoinKoeff 2. Energy 2 matches
        // the two energy carriers.
        Assert.Equal(6, scores.Coins);
        Assert.Equal(2, scores.Energy);
        // The pickup raises minXVelocity by 1, raises maxVelocity.x by bonusSpeed, and adds 20 to
        // the current speed.
        Assert.Equal(min + 1, handler.minXVelocity);
        Assert.Equal(max + 2, handler.maxVelocity.x);
        Assert.Equal(speed + 20, player.GetComponent<Rigidbody2D>().velocity.x, 3);
        Assert.False(crate.GetComponent<CrateScript>().inPlay);
        // A taken crate leaves play and is moved 30 units above the cat.
        Assert.Equal(30f, crate.transform.position.y - player.transform.position.y, 1);
        Assert.True(GameObject.Find("fastAffector(Clone)").activeSelf);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Crates/energyCarrier").Length);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Crates/coinCarrier").Length);
        // Within 60 frames every carrier has reached its counter and is gone.
        Host.Frames(60);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Crates/coinCarrier"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Crates/energyCarrier"));

        // Back on the start roof, friction takes the crate's speed off again.
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        // With physics back on the start roof, five frames of friction take 0.1 to 0.25 off the
        // boosted speed.
        body.isKinematic = false;
        body.gravityScale = 0.5f;
        player.transform.position = new Vector3(-1, 2.3f, 0);
        Host.Frames(5);
        Assert.InRange(speed + 20 - body.velocity.x, 0.1f, 0.25f);
    }

    [Fact]
    public void ADeadOrCarriedOffCatTakesNothing()
    {
        Level();
        GameObject crate = GameObject.Find("crate");
        // The catatonic flag alone must block the pickup; it is cleared again before the dead
        // case.
        handler.isCatotonic = true;
        Enter(crate);
        handler.isCatotonic = false;
        handler.die();
        Enter(crate);
        Assert.Equal(0, scores.Coins);
        Assert.Equal(0, scores.Energy);
    }

    [Fact]
    public void AfterARestartTheChickenMultipliesTheBirdsCoinsFliesUpAndComesBackAfterTenSeconds()
    {
        Level();
        // The chicken appears only after a restart, so the run is ended and the level reloaded.
        EndRunAt(10).SetActive(false);
        Camera.main.GetComponent<LevelCreatorBase>().ReloadLevel();
        Host.Frames(1);
        GameObject breeder = GameObject.Find("breeder"), bird = GameObject.Find("bird");
        Assert.NotNull(breeder);
        float cameraY = Camera.main.transform.position.y;
        // The chicken stands at x 50, level with the camera.
        Assert.Equal(new Vector3(50, cameraY, 0), breeder.transform.position);
        Enter(bird);
        // One coin for the bird on its own. After the chicken is taken, the same bird pays 3 (1 to
        // 4).
        Assert.Equal(1, scores.Coins);
        Enter(breeder);
        // The level's own enemy enters the chicken's trigger during the climb; the climb goes on.
        Host.Frames(2);
        // The enemy is put inside the chicken two frames into the climb. The climb must still
        // reach 30 above the camera's height.
        GameObject.Find("enemy").transform.position = breeder.transform.position;
        Host.Seconds(3);
        Assert.Equal(cameraY + 30, breeder.transform.position.y, 1);
        Enter(bird);
        Assert.Equal(4, scores.Coins);
        Assert.True(bird.GetComponents<AudioSource>()[1].isPlaying);
        // About ten seconds after it was taken, the chicken is back at x 50 and in play again.
        Host.Seconds(7.1f);
        Assert.Equal(50f, breeder.transform.position.x);
        Assert.True(breeder.GetComponent<BreederCrateScript>().inPlay);

        // In view, the bird flies by its speed and keeps its depth.
        bird.transform.position = new Vector3(Camera.main.transform.position.x, cameraY, 1);
        Host.Frames(3);
        Assert.True(bird.transform.position.x < Camera.main.transform.position.x);
        Assert.Equal(1f, bird.transform.position.z);
    }

    [Fact]
    public void TheBalloonCarriesTheCatUpAndForwardZoomsOutHidesTheFogUntilATapOrAForeignTrigger()
    {
        // Activating the platform and signing in lets the achievement list below record the
        // unlock.
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ok => { });
        // PlayCity is used here instead of Level, so the cat keeps normal physics and really runs.
        PlayCity();
        player = GameObject.Find("Player");
        GameObject balloon = GameObject.Find("ballons0");
        Transform fog = GameObject.Find("fogLayer").transform;
        Host.Seconds(0.5f);
        Vector3 from = player.transform.position;
        OnCat(GameObject.Find("ballonCrate"));
        Assert.True(balloon.GetComponent<BalloonScript>().isConnected);
        // A fog z of 100 is its hidden position; 0 is where it shows.
        Assert.Equal(100f, fog.position.z);
        Assert.Contains("ACHIEVEMENT_FLEW_OVER_ID", PlayGamesPlatform.Instance.achievements);
        float x = balloon.transform.position.x;
        Host.Seconds(1);
        // After one second the camera has zoomed out to a size between 3.33 and 3.38, and the
        // balloon has moved 2 units forward.
        Assert.InRange(Camera.main.orthographicSize, 3.33f, 3.38f);
        Assert.Equal(x + 2, balloon.transform.position.x, 1);
        Host.Seconds(2);
        Assert.True(player.transform.position.y > from.y + 0.5f);
        Assert.True(player.transform.position.x > from.x + 5);
        // The cat hangs 0.4 to 0.51 units from the balloon while carried.
        Assert.InRange(Vector3.Distance(player.transform.position, balloon.transform.position), 0.4f, 0.51f);
        // A crate's or bird's trigger does not unhook the balloon.
        Enter(balloon, "Crate");
        Enter(balloon, "Bird");
        Assert.True(balloon.GetComponent<BalloonScript>().isConnected);

        // A tap unhooks the balloon within a frame. The fog is still hidden at that point and only
        // returns within the next second, along with the zoom back to 2.9 to 3.0.
        Host.Touch(TouchPhase.Began, Vector2.zero);
        Host.Frames(1);
        Assert.False(balloon.GetComponent<BalloonScript>().isConnected);
        Assert.Equal(100f, fog.position.z);
        float y = player.transform.position.y;
        Host.Seconds(1);
        Assert.True(player.transform.position.y < y - 0.5f);
        Assert.InRange(Camera.main.orthographicSize, 2.9f, 3.0f);
        Assert.Equal(0f, fog.position.z);

        OnCat(GameObject.Find("ballonCrate"));
        // The balloon crate rehooks after 2.1 seconds. The bell's trigger is a foreign one and
        // unhooks it.
        Host.Seconds(2.1f);
        Assert.True(balloon.GetComponent<BalloonScript>().isConnected);
        OnCat(GameObject.Find("bell"));
        Assert.False(balloon.GetComponent<BalloonScript>().isConnected);

        // A long flight tops out and comes down, as the balloon's gravity grows while it is hooked.
        OnCat(GameObject.Find("ballonCrate"));
        float top = player.transform.position.y;
        // 750 frames is long enough for the height to peak and then drop more than one unit below
        // that peak.
        for (int i = 0; i < 750; i++)
        {
            Host.Frames(1);
            top = Math.Max(top, player.transform.position.y);
        }
        Assert.True(player.transform.position.y < top - 1);
    }

    [Fact]
    public void TheBestMarkerStandsAtTheSavedBestDistance()
    {
        // The saved best distance is written before loading, and the marker's x equals it (120).
        Level(() => ScoreHandler.saveVal("score_1", 120));
        GameObject marker = GameObject.Find("bestMarker");
        Assert.Equal(120f, marker.transform.position.x);
        ScoreHandler.saveVal("score_1", 150);
        // A reload moves the marker to the newly saved best of 150.
        Camera.main.GetComponent<LevelCreatorBase>().ReloadLevel();
        Assert.Equal(150f, marker.transform.position.x);
    }
}
