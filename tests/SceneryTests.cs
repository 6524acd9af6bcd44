/*
 * Checks level scenery scripts one at a time. Level starts a scene and holds the cat where it
 * stands, so only what a case moves changes. InView sets an object to the main camera's x and y at
 * z 0, letting visibility-driven scripts find it in view on the next frame. Cases move objects or
 * the cat, advance time, and assert positions, alpha, play counts, animator and physics state. The
 * debug frame-time label, the screen fade and the splash logo are checked the same way.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests : EngineTest
{
    GameObject cat;

    /// <summary>Loads the level with the cat held where it stands, so that only what a case moves moves.</summary>
    void Level(string scene = "CityScene", Action extra = null)
    {
        StartLevel(scene, extra);
        cat = HoldCat();
    }

    /// <summary>Puts go where the main camera looks; the frame after finds it in view.</summary>
    static void InView(GameObject go)
    {
        Vector3 c = Camera.main.transform.position;
        go.transform.position = new Vector3(c.x, c.y, 0);
    }

    [Fact]
    public void ABackgroundPieceMovesAheadOnceItFallsBehindTheCreatorsBound()
    {
        Level();
        GameObject piece = GameObject.Find("background");
        Host.Seconds(1);
        // With the cat held, the piece stays at x 0; once the cat is at x 40 it is moved ahead to
        // 40.96.
        Assert.Equal(0f, piece.transform.position.x);
        cat.transform.position = new Vector3(40, 2.3f, 0);
        Host.Seconds(3);
        Assert.Equal(40.96f, piece.transform.position.x, 3);
    }

    [Fact]
    public void TheRailwayBackgroundPutsItsBonusBackOrRaisesIt()
    {
        Level("TrainScene");
        GameObject piece = GameObject.Find("background");
        Transform bonus = piece.transform.FindChild("bonus");
        // With moveValue 0 the piece does not shift, so only the bonus changes.
        piece.GetComponent<BackgroundScript>().moveValue = 0;
        cat.transform.position = new Vector3(40, 2.3f, 0);
        Host.Seconds(3);
        int raised = 0;
        for (int i = 0; i < 100; i++)
        {
            Host.Frames(1);
            // The bonus is either at its origin or raised to y 200 on every frame; 10 to 40 raised
            // frames out of 100 shows both cases occur.
            Assert.True(bonus.localPosition == Vector3.zero || bonus.localPosition == new Vector3(0, 200, 0));
            raised += bonus.localPosition.y > 100 ? 1 : 0;
        }
        Assert.InRange(raised, 10, 40);
    }

    [Fact]
    public void AnAsteroidMovesWithinTheCameraBandTurnsAtGroundAndHeadsBackIntoItFromBelow()
    {
        Level("SpaceAsteroidsScene");
        GameObject asteroid = GameObject.Find("asteroid");
        asteroid.transform.position = new Vector3(0, 3, 0);
        float top = 0, bottom = 100;
        for (int i = 0; i < 1500; i++)
        {
            Host.Frames(1);
            // Over 1500 frames the asteroid's peak is 5 to 5.05 above the camera, and its lowest
            // point is near the ground height of 2.04, within 0.4.
            top = Math.Max(top, asteroid.transform.position.y - Camera.main.transform.position.y);
            bottom = Math.Min(bottom, asteroid.transform.position.y);
        }
        Assert.InRange(top, 5f, 5.05f);
        Assert.InRange(bottom, 2.04f - 0.4f, 2.04f + 0.4f);

        // Placed 8 below the camera, the asteroid must rise on every one of 100 frames.
        asteroid.transform.position = Camera.main.transform.position + new Vector3(0, -8, 11);
        float y = asteroid.transform.position.y;
        for (int i = 0; i < 100; i++)
        {
            Host.Frames(1);
            Assert.True(asteroid.transform.position.y > y);
            y = asteroid.transform.position.y;
        }
    }

    [Fact]
    public void SmokeFadesInWhileVisibleThenOutAndDrifts()
    {
        Level();
        var smoke = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Common/fog", typeof(GameObject)));
        // At x -100 the fog is out of view; in one second it rises 5 while its alphaLevel stays 0.
        smoke.transform.position = new Vector3(-100, 0, 0);
        Host.Frames(1);
        Vector3 at = smoke.transform.position;
        Host.Seconds(1);
        Assert.Equal(at.y + 5, smoke.transform.position.y, 1);
        Assert.Equal(0f, smoke.GetComponent<SmokeScript>().alphaLevel);
        smoke.GetComponent<SmokeScript>().speed = Vector2.zero;
        // With its drift stopped and in view, it reaches 0.1 alpha after one second and close to
        // full alpha after about 11 s.
        InView(smoke);
        Host.Seconds(1);
        Assert.Equal(0.1f, smoke.GetComponent<SpriteRenderer>().color.a, 2);
        Host.Seconds(10.1f);
        Assert.InRange(smoke.GetComponent<SpriteRenderer>().color.a, 0.985f, 0.995f);
        // A half-unit drop brings alphaLevel to at most 0.01 on the very next frame.
        smoke.transform.position -= new Vector3(0, 0.5f, 0);
        Host.Frames(1);
        Assert.InRange(smoke.GetComponent<SmokeScript>().alphaLevel, 0, 0.01f);
    }

    [Fact]
    public void TheSmokeTubeRaisesItsPooledFogInTurn()
    {
        Level();
        Transform tube = GameObject.Find("tube1(Clone)").transform;
        // The tube holds a pool of ten fog pieces, each with a SmokeScript.
        Assert.Equal(10, tube.childCount);
        Assert.All(tube.Cast<Transform>(), fog => Assert.NotNull(fog.GetComponent<SmokeScript>()));
        var raised = new System.Collections.Generic.HashSet<Transform>();
        for (int i = 0; i < 105; i++)
        {
            Host.Frames(1);
            foreach (Transform fog in tube)
                if (fog.position.y - tube.position.y - 0.35f is >= 0 and < 0.11f && Math.Abs(fog.position.x - tube.position.x) <= 0.08f)
                    raised.Add(fog);
        }
        Assert.InRange(raised.Count, 5, 10);
    }

    [Fact]
    public void AHoveringThingMovesWhileVisibleAndTurnsPastItsBounds()
    {
        Level();
        GameObject hover = GameObject.Find("hovering");
        Host.Frames(10);
        // Out of view for 10 frames, the thing stays at y 4.
        Assert.Equal(4f, hover.transform.position.y);
        InView(hover);
        Host.Frames(1);
        float y = hover.transform.position.y;
        hover.GetComponent<HoveringScript>().maxY = y + 0.1f;
        Host.Frames(10);
        // 10 frames give +0.05, that is 0.005 a frame; 20 frames reach maxY at +0.1, and after 30
        // more it is back near its start, so it turned at the bound.
        Assert.Equal(y + 0.05f, hover.transform.position.y, 3);
        Host.Frames(30);
        Assert.InRange(hover.transform.position.y - y, -0.001f, 0.011f);
    }

    [Fact]
    public void AHorizontalMoverStepsAHundredthOfItsSpeed()
    {
        Level();
        Transform mover = GameObject.Find("mover").transform;
        float x = mover.position.x;
        Host.Frames(9);
        // Nine frames move it 0.09, 0.01 per frame.
        Assert.Equal(x + 0.09f, mover.position.x, 3);
    }

    [Fact]
    public void AFollowerMovesByItsParallaxShareOfTheMainCamerasMove()
    {
        Level();
        Transform layer = GameObject.Find("farBackLayer").transform, camera = Camera.main.transform;
        Vector3 layerAt = layer.position, cameraAt = camera.position;
        cat.transform.position += new Vector3(10, 4, 0);
        Host.Seconds(6);
        // The layer moves 0.8 of the camera's move on both axes, to one decimal.
        Assert.Equal(0.8f * (camera.position.x - cameraAt.x), layer.position.x - layerAt.x, 1);
        Assert.Equal(0.8f * (camera.position.y - cameraAt.y), layer.position.y - layerAt.y, 1);
    }

    [Fact]
    public void AnAntennaSwingsOnlyWhileVisibleAndItsHingeHoldsItOnItsRoof()
    {
        Level();
        GameObject antenna = GameObject.Find("Antenn1(Clone)").transform.FindChild("body").gameObject;
        // needReset is set before the antenna comes into view; the next frame must show it
        // non-kinematic with its hinge enabled.
        antenna.GetComponent<AntennScript>().needReset = true;
        InView(antenna.transform.parent.gameObject);
        Host.Frames(1);
        Assert.False(antenna.GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(antenna.GetComponent<HingeJoint2D>().enabled);
        Vector3 at = antenna.transform.position;
        Host.Seconds(1);
        // Over the following second the hinge holds the body exactly in place.
        Assert.Equal(at, antenna.transform.position);
        antenna.transform.position = new Vector3(-100, 0, 0);
        Host.Frames(1);
        // Taken far out of view, it turns kinematic and its hinge is switched off.
        Assert.True(antenna.GetComponent<Rigidbody2D>().isKinematic);
        Assert.False(antenna.GetComponent<HingeJoint2D>().enabled);
    }

    [Fact]
    public void AnAnimationRunsOnlyWhileVisible()
    {
        Level();
        GameObject animated = GameObject.Find("animated");
        // The animator stays off until the object is in view and goes off again once it leaves.
        Assert.False(animated.GetComponent<Animator>().enabled);
        InView(animated);
        Host.Frames(1);
        Assert.True(animated.GetComponent<Animator>().enabled);
        animated.transform.position = new Vector3(-100, 0, 0);
        Host.Frames(1);
        Assert.False(animated.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void AnExplosionFiresOnTheCatAndParksItselfAfterThreeSeconds()
    {
        Level();
        GameObject explosion = GameObject.Find("explosion");
        OnCat(explosion);
        // Touching the cat sets exactly one animator trigger.
        Assert.Single(explosion.GetComponent<Animator>().triggers);
        Vector3 at = explosion.transform.position;
        Host.Seconds(2.9f);
        Assert.Equal(at, explosion.transform.position);
        Host.Seconds(0.2f);
        // It stays put for 2.9 s and by 3.1 s is parked at (-20, -60, 0).
        Assert.Equal(new Vector3(-20, -60, 0), explosion.transform.position);
    }

    [Fact]
    public void TheWindPushesTheCatOnce()
    {
        Level();
        OnCat(GameObject.Find("wind"));
        Host.Frames(1);
        Assert.Equal(0.4f, cat.GetComponent<Rigidbody2D>().velocity.x, 3);
        Host.Frames(5);
        // The x speed of 0.4 is still 0.4 five frames later, so the push is not added again.
        Assert.Equal(0.4f, cat.GetComponent<Rigidbody2D>().velocity.x, 3);
    }

    [Fact]
    public void ATriggerSoundPlaysOncePerEntryOfTheCat()
    {
        Level();
        GameObject bell = GameObject.Find("bell");
        AudioSource audio = bell.GetComponent<AudioSource>();
        // Moves the bell away and back onto the cat, making a fresh entry.
        Action reenter = () =>
        {
            bell.transform.position += new Vector3(10, 0, 0);
            Host.Frames(1);
            OnCat(bell);
        };
        OnCat(bell);
        Assert.Equal(1, audio.plays);
        reenter();
        // While the first play has not been stopped a new entry adds no play; after Stop the next
        // entry plays again.
        Assert.Equal(1, audio.plays);
        audio.Stop();
        reenter();
        Assert.Equal(2, audio.plays);
    }

    [Fact]
    public void ACrateFallsUntilItTouchesGround()
    {
        Level();
        Transform box = GameObject.Find("fallingBox").transform;
        box.position = new Vector3(0, 4, 0);
        Host.Seconds(1);
        // From y 4 the crate is near 3.5 after one second and comes to rest at 2.04 + 0.2.
        Assert.Equal(3.5f, box.position.y, 1);
        Host.Seconds(5);
        Assert.Equal(2.04f + 0.2f, box.position.y, 1);
    }

    [Fact]
    public void SupportCablesAreRedrawnThroughTheirEndsWhereTheLevelPutsThemAndWhenMovedAway()
    {
        Level("HalloweenScene");
        Host.Seconds(1.5f);
        Transform gameLayer = GameObject.Find("gameLayer").transform, support = null;
        // Supports present after 1.5 s are recorded so that only one placed later is picked.
        var placedBefore = gameLayer.Cast<Transform>().ToList();
        cat.GetComponent<BoxCollider2D>().enabled = false;
        // With its collider off and a speed of 10, the cat moves on unhindered while the level
        // places new pieces.
        cat.GetComponent<Rigidbody2D>().velocity = new Vector2(10, 0);
        for (int i = 0; i < 1000 && support == null; i++)
        {
            Host.Frames(1);
            support = gameLayer.Cast<Transform>().FirstOrDefault(t => t.name == "bps_support1(Clone)" && !placedBefore.Contains(t));
        }
        Host.Frames(1);
        Transform cables = support.FindChild("support");
        LineRenderer line = cables.FindChild("cable").GetComponent<LineRenderer>();
        // The cable is drawn with 11 points from "start" to "end", and its middle point sags 0.3
        // below the straight line between them.
        Assert.Equal(11, line.positionCount);
        Assert.Equal(cables.FindChild("start").position, line.GetPosition(0));
        Assert.Equal(cables.FindChild("end").position, line.GetPosition(10));
        Vector3 middle = Vector3.Lerp(line.GetPosition(0), line.GetPosition(10), 0.5f);
        Assert.Equal(middle.y - 0.3f, line.GetPosition(5).y, 3);

        // Halloween's gaps lie below its view: the remover is brought into view, then out of it.
        Transform remover = cables.FindChild("remover");
        InView(remover.gameObject);
        Host.Frames(1);
        // Moving the remover 30 units on, out of view, parks the support at (-60, -20, 0), and the
        // cable's end is redrawn to match.
        remover.position += new Vector3(30, 0, 0);
        Host.Frames(1);
        Assert.Equal(new Vector3(-60, -20, 0), support.position);
        Assert.Equal(cables.FindChild("end").position, line.GetPosition(10));
    }

    [Fact]
    public void RandomSoundsPlayAtRandomIntervalsNearTheCameraAndStopOnceTheCatIsDead()
    {
        Level(extra: () =>
        {
            // Intervals of 1 to 2 s are set in extra, before the level runs.
            GameObject.Find("sounds").GetComponent<RandomSoundPlayScript>().minInterval = 1;
            GameObject.Find("sounds").GetComponent<RandomSoundPlayScript>().maxInterval = 2;
        });
        GameObject near = GameObject.Find("sounds");
        Func<int> plays = () => near.GetComponents<AudioSource>().Sum(a => a.plays);
        Host.Seconds(0.85f);
        Assert.Equal(0, plays());
        Host.Seconds(10);
        // None play in the first 0.85 s; over the next 10 s, with gaps of 1 to 2 s, that gives 10
        // / 2 = 5 to 10 / 1 = 10 plays, with every source used.
        Assert.InRange(plays(), 5, 10);
        Assert.True(near.GetComponents<AudioSource>().All(a => a.plays > 0));
        // Twenty units from the camera nothing plays; back near it, a dead cat stops all play, and
        // respawning does not start it again.
        near.transform.position = Camera.main.transform.position + new Vector3(20, 0, 0);
        int before = plays();
        Host.Seconds(10);
        Assert.Equal(before, plays());
        near.transform.position = Camera.main.transform.position;
        cat.GetComponent<PlayerHandler>().die();
        Host.Seconds(4);
        Assert.Equal(before, plays());
        cat.GetComponent<PlayerHandler>().spawn();
        Host.Seconds(10);
        Assert.Equal(before, plays());
    }

    [Fact]
    public void TheFrameTimeShowsInADebugBuildOnly()
    {
        Level();
        Host.Seconds(1);
        Assert.Empty(GUI.labels);
        Host.DebugBuild = true;
        Host.Seconds(2);
        // After 2 s with DebugBuild on there is one label; a 20 ms frame gives 1000 / 20 = 50 fps.
        Assert.Equal("20.0 ms (50 fps)", Assert.Single(GUI.labels));
    }

    [Fact]
    public void TheScreenFadesCleanDownToItsTargetAndToBlack()
    {
        FadeScreenScript script = null;
        Host.Build(() => script = Scenes.Make("fade", typeof(FadeScreenScript)).GetComponent<FadeScreenScript>());
        // The target is set before the first frame, so FadeToClean fades toward 0.5.
        script.targetFaded = 0.5f;
        Host.Frames(1);
        script.FadeToClean();
        Host.Seconds(1);
        Assert.Equal(0.8f, script.alpha, 2);
        // The drawn texture's alpha follows the script's alpha, 0.8 after one second.
        Assert.Equal(0.8f, Assert.Single(GUI.drawnTextures).a, 2);
        Host.Seconds(2);
        Assert.Equal(0.5f, script.alpha, 2);
        Host.Seconds(1);
        // At 0.5 the fade stops, and a further second leaves it there.
        Assert.Equal(0.5f, script.alpha, 2);
        script.FadeToBlack();
        Host.Seconds(3);
        Assert.Equal(1f, script.alpha);
        // From below the clean target, a fade to black still goes all the way.
        script.alpha = 0.1f;
        script.FadeToBlack();
        Host.Seconds(5);
        Assert.Equal(1f, script.alpha);
    }

    [Fact]
    public void TheSplashLogoFlashesAndPlaysItsFiveSoundsInTurn()
    {
        Host.Scene("CityScene", () => { });
        Host.Build(Scenes.Splash);
        Host.Frames(1);
        GameObject splash = GameObject.Find("splash");
        SpriteRenderer logo = GameObject.Find("TalteVanLogo").GetComponent<SpriteRenderer>();
        AudioSource[] sounds = splash.GetComponents<AudioSource>();
        splash.SendMessage("flashOn");
        // flashOn sets the logo alpha to 1 and flashOff sets it to 0.
        Assert.Equal(1f, logo.color.a);
        splash.SendMessage("flashOff");
        Assert.Equal(0f, logo.color.a);
        // After that one on/off pair only sources 1 and 2 have played.
        Assert.Equal(new[] { 0, 1, 1, 0, 0 }, sounds.Select(s => s.plays));
        foreach (AudioSource s in sounds)
            s.Stop();
        for (int i = 0; i < 4; i++)
            splash.SendMessage(i % 2 == 0 ? "flashOn" : "flashOff");
        // With all stopped, four more flashes leave every one of the five sources played at least
        // once.
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, sounds.Select(s => s.plays > 0 ? 1 : 0));
    }
}
