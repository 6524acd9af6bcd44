using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests : EngineTest
{
    /// <summary>Builds one object with the given components, set up by the inspector's hand, and starts it.</summary>
    static GameObject One(Type[] components, Action<GameObject> inspector = null, Action more = null)
    {
        GameObject go = null;
        Host.Build(() =>
        {
            more?.Invoke();
            go = Scenes.Make("thing", components);
            inspector?.Invoke(go);
        });
        Host.Frames(1);
        return go;
    }

    static T[] Of<T>(params T[] items) { return items; }

    static GameObject MainCamera(float y = 0)
    {
        GameObject camera = Scenes.Make("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, y, -10);
        return camera;
    }

    static GameObject Ground(Vector3 at, Vector2 size)
    {
        GameObject ground = Scenes.Make("ground", typeof(BoxCollider2D));
        ground.layer = Scenes.GroundLayer;
        ground.transform.position = at;
        ground.GetComponent<BoxCollider2D>().size = size;
        return ground;
    }

    [Fact]
    public void ABackgroundPieceMovesAheadOnceItFallsBehindTheCreatorsBound()
    {
        GameObject creator = null;
        GameObject piece = One(Of(typeof(BackgroundScript)), go => go.GetComponent<BackgroundScript>().target = creator.transform, () =>
        {
            creator = Scenes.Make("creator", typeof(LevelCreatorAsteroids));
            creator.GetComponent<LevelCreatorBase>().enabled = false;
        });
        creator.GetComponent<LevelCreatorBase>().outofbounceX = 10;
        Host.Frames(1);
        Assert.Equal(0f, piece.transform.position.x);
        creator.GetComponent<LevelCreatorBase>().outofbounceX = 11;
        Host.Frames(3);
        Assert.Equal(40.96f, piece.transform.position.x, 3);
    }

    [Fact]
    public void TheRailwayBackgroundPutsItsBonusBackOrRaisesIt()
    {
        GameObject creator = null, bonus = null;
        One(Of(typeof(RailwayBackgroundScript)), go =>
        {
            go.GetComponent<RailwayBackgroundScript>().target = creator.transform;
            bonus = Scenes.Under(go, "bonus");
            bonus.transform.localPosition = new Vector3(1, 2, 0);
            go.GetComponent<RailwayBackgroundScript>().bonus = bonus;
        }, () =>
        {
            creator = Scenes.Make("creator", typeof(LevelCreatorAsteroids));
            creator.GetComponent<LevelCreatorBase>().enabled = false;
        });
        creator.GetComponent<LevelCreatorBase>().outofbounceX = 100000;
        int raised = 0;
        for (int i = 0; i < 100; i++)
        {
            Host.Frames(1);
            Vector3 at = bonus.transform.localPosition;
            Assert.True(at == new Vector3(1, 2, 0) || at == new Vector3(1, 202, 0));
            raised += at.y > 100 ? 1 : 0;
        }
        Assert.InRange(raised, 10, 40);
    }

    [Fact]
    public void AnAsteroidMovesWithinTheCameraBandAndTurnsAtGround()
    {
        GameObject asteroid = One(Of(typeof(AsteroidHandler)), go =>
        {
            go.transform.position = new Vector3(0, 4.9f, 0);
            go.GetComponent<AsteroidHandler>().groundLayer = 1 << Scenes.GroundLayer;
        }, () =>
        {
            MainCamera();
            Ground(new Vector3(0, -3, 0), new Vector2(1, 1));
            Ground(new Vector3(0.2f, -3, 0), new Vector2(1, 1));
        });
        float top = asteroid.transform.position.y;
        for (int i = 0; i < 300; i++)
        {
            Host.Frames(1);
            top = Math.Max(top, asteroid.transform.position.y);
        }
        Assert.InRange(top, 5f, 5.05f);
        float bottom = asteroid.transform.position.y;
        for (int i = 0; i < 300; i++)
        {
            Host.Frames(1);
            bottom = Math.Min(bottom, asteroid.transform.position.y);
        }
        Assert.InRange(bottom, -2.6f, -2.05f);
    }

    [Fact]
    public void SmokeFadesInWhileVisibleThenOutAndDrifts()
    {
        GameObject smoke = One(Of(typeof(SpriteRenderer), typeof(SmokeScript)));
        Vector3 at = smoke.transform.position;
        Host.Seconds(1);
        Assert.Equal(at.y + 5, smoke.transform.position.y, 1);
        Assert.Equal(0f, smoke.GetComponent<SmokeScript>().alphaLevel);
        smoke.SendMessage("OnBecameVisible");
        Host.Seconds(1);
        Assert.Equal(0.1f, smoke.GetComponent<SpriteRenderer>().color.a, 2);
        Host.Seconds(9.1f);
        Host.Seconds(1);
        Assert.InRange(smoke.GetComponent<SpriteRenderer>().color.a, 0.985f, 0.995f);
        smoke.transform.position -= new Vector3(0, 100, 0);
        Host.Frames(1);
        Assert.InRange(smoke.GetComponent<SmokeScript>().alphaLevel, 0, 0.01f);
    }

    [Fact]
    public void TheSmokeTubeRaisesItsPooledFogInTurn()
    {
        GameObject tube = One(Of(typeof(SmokeTubeScript)), go => go.transform.position = new Vector3(5, 1, 0));
        Assert.Equal(10, tube.transform.childCount);
        Func<int> raised = () => tube.transform.Cast<Transform>().Count(f => Math.Abs(f.position.y - 1.35f) < 0.01f && Math.Abs(f.position.x - 5) <= 0.07f);
        Assert.Equal(1, raised());
        Assert.Equal(1.35f, tube.transform.GetChild(1).position.y, 3);
        Host.Seconds(2.1f);
        Assert.InRange(raised(), 5, 10);
        Assert.Equal(10, raised() + tube.transform.Cast<Transform>().Count(f => f.position.y == 100));
    }

    [Fact]
    public void AHoveringThingMovesWhileVisibleAndTurnsPastItsBounds()
    {
        GameObject hover = One(Of(typeof(HoveringScript)), go => go.GetComponent<HoveringScript>().maxY = 0.1f);
        Host.Frames(10);
        Assert.Equal(0f, hover.transform.position.y);
        hover.SendMessage("OnBecameVisible");
        Host.Frames(10);
        Assert.Equal(0.05f, hover.transform.position.y, 3);
        Host.Frames(30);
        Assert.InRange(hover.transform.position.y, -0.001f, 0.011f);
    }

    [Fact]
    public void AHorizontalMoverStepsAHundredthOfItsSpeed()
    {
        GameObject mover = One(Of(typeof(HorizontalMover)), go => go.GetComponent<HorizontalMover>().xSpeed = 2);
        Host.Frames(9);
        Assert.Equal(0.2f, mover.transform.position.x, 3);
    }

    [Fact]
    public void AFollowerMovesByItsParallaxShareOfTheMainCamerasMove()
    {
        GameObject camera = null;
        GameObject follower = One(Of(typeof(TargetFollowScript)), go => go.GetComponent<TargetFollowScript>().parallaxKoeff = new Vector3(0.5f, 0.25f, 0), () => camera = MainCamera());
        camera.transform.position += new Vector3(4, 4, 0);
        Host.Frames(10);
        Assert.Equal(2f, follower.transform.position.x, 3);
        Assert.Equal(1f, follower.transform.position.y, 3);
    }

    [Fact]
    public void AnAntennaSwingsOnlyWhileVisible()
    {
        GameObject antenna = One(Of(typeof(Rigidbody2D), typeof(HingeJoint2D), typeof(AntennScript)), go => go.GetComponent<AntennScript>().needReset = true);
        antenna.SendMessage("OnBecameVisible");
        Assert.False(antenna.GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(antenna.GetComponent<HingeJoint2D>().enabled);
        antenna.SendMessage("OnBecameInvisible");
        Assert.True(antenna.GetComponent<Rigidbody2D>().isKinematic);
        Assert.False(antenna.GetComponent<HingeJoint2D>().enabled);
    }

    [Fact]
    public void AnAnimationRunsOnlyWhileVisible()
    {
        GameObject animated = One(Of(typeof(Animator), typeof(AnimationDisablerScript)));
        Assert.False(animated.GetComponent<Animator>().enabled);
        animated.SendMessage("OnBecameVisible");
        Assert.True(animated.GetComponent<Animator>().enabled);
        animated.SendMessage("OnBecameInvisible");
        Assert.False(animated.GetComponent<Animator>().enabled);
    }

    GameObject cat, stranger;

    /// <summary>A trigger zone, and the cat and a stranger that the host says entered it.</summary>
    GameObject Zone(Type[] components, Action<GameObject> inspector = null)
    {
        GameObject zone = One(components, inspector, () =>
        {
            cat = Scenes.Make("Player", typeof(Rigidbody2D), typeof(BoxCollider2D));
            cat.tag = "Player";
            cat.GetComponent<Rigidbody2D>().gravityScale = 0;
            stranger = Scenes.Make("stranger", typeof(BoxCollider2D));
        });
        zone.SendMessage("OnTriggerEnter2D", stranger.GetComponent<Collider2D>());
        zone.SendMessage("OnTriggerEnter2D", cat.GetComponent<Collider2D>());
        return zone;
    }

    [Fact]
    public void AnExplosionFiresOnTheCatAndParksItselfAfterThreeSeconds()
    {
        GameObject explosion = Zone(Of(typeof(Animator), typeof(ExplosionHandler)), go => go.transform.position = new Vector3(3, 3, 7));
        Assert.Single(explosion.GetComponent<Animator>().triggers);
        Host.Seconds(2.9f);
        Assert.Equal(new Vector3(3, 3, 7), explosion.transform.position);
        Host.Seconds(0.2f);
        Assert.Equal(new Vector3(-20, -60, 7), explosion.transform.position);
    }

    [Fact]
    public void TheWindPushesTheCatOnce()
    {
        Zone(Of(typeof(WindZoneScript)), go => go.GetComponent<WindZoneScript>().force = new Vector2(50, 0));
        Host.Frames(1);
        Assert.Equal(1f, cat.GetComponent<Rigidbody2D>().velocity.x, 3);
        Host.Frames(5);
        Assert.Equal(1f, cat.GetComponent<Rigidbody2D>().velocity.x, 3);
    }

    [Fact]
    public void ATriggerSoundPlaysOncePerEntryOfTheCat()
    {
        GameObject sound = Zone(Of(typeof(AudioSource), typeof(OnCollisionSoundHandler)));
        AudioSource audio = sound.GetComponent<AudioSource>();
        Assert.Equal(1, audio.plays);
        sound.SendMessage("OnTriggerEnter2D", cat.GetComponent<Collider2D>());
        Assert.Equal(1, audio.plays);
        audio.Stop();
        sound.SendMessage("OnTriggerEnter2D", cat.GetComponent<Collider2D>());
        Assert.Equal(2, audio.plays);
    }

    [Fact]
    public void ACrateFallsUntilItTouchesGround()
    {
        GameObject crate = One(Of(typeof(CrateSimplePhysics)), go =>
        {
            go.transform.position = new Vector3(0, 2, 0);
            go.GetComponent<CrateSimplePhysics>().groundLayer = 1 << Scenes.GroundLayer;
        }, () => Ground(new Vector3(0, 0, 0), new Vector2(4, 2)));
        Host.Seconds(1);
        Assert.Equal(1.5f, crate.transform.position.y, 1);
        Host.Seconds(5);
        Assert.Equal(1.2f, crate.transform.position.y, 1);
    }

    [Fact]
    public void SupportCablesAreRedrawnThroughTheirEndsAfterStartAndWhenMovedAway()
    {
        GameObject building = null, start = null, end = null, remover = null;
        GameObject cables = One(Of(typeof(SupportCablesRefresher)), go =>
        {
            go.transform.parent = building.transform;
            start = Scenes.Under(go, "start");
            end = Scenes.Under(go, "end");
            end.transform.localPosition = new Vector3(4, 2, 0);
            GameObject cable = Scenes.Under(go, "cable", typeof(LineRenderer), typeof(CruvedLineScript));
            cable.GetComponent<CruvedLineScript>().startPoint = start.transform;
            cable.GetComponent<CruvedLineScript>().endPoint = end.transform;
            remover = Scenes.Under(go, "remover", typeof(SupportCablesRemover));
        }, () => building = Scenes.Make("building"));
        LineRenderer line = GameObject.Find("cable").GetComponent<LineRenderer>();
        Assert.Equal(0, line.positionCount);
        Host.Seconds(1.1f);
        Assert.Equal(11, line.positionCount);
        Assert.Equal(start.transform.position, line.GetPosition(0));
        Assert.Equal(end.transform.position, line.GetPosition(10));
        Assert.Equal(new Vector3(2, 1 - 0.3f, 0), line.GetPosition(5));
        remover.SendMessage("OnBecameInvisible");
        Assert.Equal(new Vector3(-60, -20, 0), building.transform.position);
        Assert.Equal(new Vector3(-56, -18, 0), line.GetPosition(10));
    }

    [Fact]
    public void RandomSoundsPlayAtRandomIntervalsNearTheCameraAndStopOnceTheCatIsDead()
    {
        GameObject player = null, camera = null;
        Action scene = () =>
        {
            camera = MainCamera();
            Scenes.Salt();
            Scenes.Make("gameLayer");
            player = Scenes.Player(typeof(PlayerHandler));
        };
        GameObject near = One(Of(typeof(AudioSource), typeof(AudioSource), typeof(RandomSoundPlayScript)), go =>
        {
            var random = go.GetComponent<RandomSoundPlayScript>();
            random.minInterval = 1;
            random.maxInterval = 2;
            random.playNearCamera = true;
            random.playOnlyPlayerAlive = true;
            random.mainCamera = camera.GetComponent<Camera>();
        }, scene);
        Func<int> plays = () => near.GetComponents<AudioSource>().Sum(a => a.plays);
        Host.Seconds(0.9f);
        Assert.Equal(0, plays());
        Host.Seconds(10);
        Assert.InRange(plays(), 5, 10);
        Assert.True(near.GetComponents<AudioSource>().All(a => a.plays > 0));
        near.transform.position = new Vector3(20, 0, 0);
        int before = plays();
        Host.Seconds(10);
        Assert.Equal(before, plays());
        near.transform.position = Vector3.zero;
        player.GetComponent<PlayerHandler>().die();
        Host.Seconds(4);
        Assert.Equal(before, plays());
        player.GetComponent<PlayerHandler>().spawn();
        Host.Seconds(10);
        Assert.Equal(before, plays());
    }

    [Fact]
    public void TheFrameTimeShowsInADebugBuildOnly()
    {
        GameObject fps = One(Of(typeof(FPSDisplay)));
        Host.Seconds(1);
        Assert.Empty(GUI.labels);
        Host.DebugBuild = true;
        Host.Seconds(2);
        Assert.Equal("20.0 ms (50 fps)", Assert.Single(GUI.labels));
    }

    [Fact]
    public void TheScreenFadesCleanDownToItsTargetAndToBlack()
    {
        GameObject fade = One(Of(typeof(FadeScreenScript)), go => go.GetComponent<FadeScreenScript>().targetFaded = 0.5f);
        var script = fade.GetComponent<FadeScreenScript>();
        script.FadeToClean();
        Host.Seconds(1);
        Assert.Equal(0.8f, script.alpha, 2);
        Assert.Equal(0.8f, Assert.Single(GUI.drawnTextures).a, 2);
        Host.Seconds(2);
        Assert.Equal(0.5f, script.alpha, 2);
        Host.Seconds(1);
        Assert.Equal(0.5f, script.alpha, 2);
        script.FadeToBlack();
        Host.Seconds(3);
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
        Assert.Equal(1f, logo.color.a);
        splash.SendMessage("flashOff");
        Assert.Equal(0f, logo.color.a);
        Assert.Equal(new[] { 0, 1, 1, 0, 0 }, sounds.Select(s => s.plays));
        foreach (AudioSource s in sounds)
            s.Stop();
        for (int i = 0; i < 4; i++)
            splash.SendMessage(i % 2 == 0 ? "flashOn" : "flashOff");
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, sounds.Select(s => s.plays > 0 ? 1 : 0));
    }
}
