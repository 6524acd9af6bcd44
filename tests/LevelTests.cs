/*
 * Runs the level generator in five scenes with the cat sprinting at a fixed speed and checks the
 * layout it builds ahead. It also checks that passed objects return to their pools, and covers gap
 * widening, camera floors, roof and gap patterns, enemy limits and building colliders. Play starts
 * a scene and returns the LevelCreatorBase on the main camera. InPlay lists the direct children of
 * gameLayer with given tags, sorted by x, and feeds the layout checks in AssertChain and
 * AssertPooled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class LevelTests : EngineTest
{
    /// <summary>
    /// The start tile's position. Ground heights are counted in 1.28-unit floors above its y.
    /// </summary>
    static readonly Vector3 Start = new Vector3(-1.28f, 1.4f, 0);

    /// <summary>Loads the level scene, lets the tutorial overlay go and returns the creator.</summary>
    static LevelCreatorBase Play(string scene, Action extra = null)
    {
        StartLevel(scene, extra);
        return Camera.main.GetComponent<LevelCreatorBase>();
    }

    static GameObject Player { get { return GameObject.Find("Player"); } }

    static Transform Tiles { get { return GameObject.Find("tiles").transform; } }

    /// <summary>The cat runs at a steady speed, untouched by gravity and by what it passes.</summary>
    static void Sprint(float speed)
    {
        // With no collider the cat passes through everything, and kinematic means gravity does not
        // pull it down.
        Player.GetComponent<BoxCollider2D>().enabled = false;
        var body = Player.GetComponent<Rigidbody2D>();
        body.isKinematic = true;
        body.velocity = new Vector2(speed, 0);
    }

    static List<Transform> InPlay(params string[] tags)
    {
        // Only direct children of gameLayer count as in play; pooled objects sit elsewhere.
        return GameObject.Find("gameLayer").transform.Cast<Transform>().Where(t => tags.Contains(t.tag)).OrderBy(t => t.position.x).ToList();
    }

    static List<Transform> Chain() { return InPlay("GroundLeft", "GroundMiddle", "GroundRight", "Blank"); }

    /// <summary>Tiles one width apart, gaps of blanks between buildings, ground at whole floors above the start tile.</summary>
    static void AssertChain(float width, float blankWidth)
    {
        List<Transform> chain = Chain();
        Assert.True(chain.Count > 4);
        for (int i = 1; i < chain.Count; i++)
        {
            // Each step is one tile width, or the blank width when the right-hand item is a blank,
            // to three decimals.
            Assert.Equal(chain[i].tag == "Blank" ? blankWidth : width, chain[i].position.x - chain[i - 1].position.x, 3);
            // A building's right edge is always followed by a blank, and its left edge always
            // comes after one.
            if (chain[i - 1].tag == "GroundRight")
                Assert.Equal("Blank", chain[i].tag);
            if (chain[i].tag == "GroundLeft")
                Assert.Equal("Blank", chain[i - 1].tag);
        }
        foreach (Transform t in chain.Where(t => t.tag != "Blank"))
        {
            // A ground tile at y 3.96 is (3.96 - 1.4) / 1.28 = 2 floors up, which is a whole
            // number, as required.
            float floors = (t.position.y - Start.y) / 1.28f;
            Assert.Equal(Math.Round(floors), floors, 3);
        }
    }

    /// <summary>Every pooled object is in play or back in its own pool, found by tag and name.</summary>
    static void AssertPooled()
    {
        // Tile-type objects are either in gameLayer or back under tiles/<their name>/<group>. The
        // other tags below need only their pool's name.
        foreach (var (tag, group) in new[] { ("GroundLeft", "gLeft"), ("GroundMiddle", "gMiddle"), ("GroundRight", "gRight"), ("WindowPattern", "gWindowPattern"), ("RoofElement", "gRoofElements") })
            foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag))
            {
                Transform parent = go.transform.parent;
                Assert.True(parent.name == "gameLayer" || parent == Tiles.FindChild(go.name).FindChild(group), go.name + " " + tag + " under " + parent.name);
            }
        foreach (var (tag, pool) in new[] { ("Blank", "gBlank"), ("BlankPattern", "gBlankPattern"), ("CommonRoofElement", "gCommonRoofElements") })
            foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag))
                Assert.Contains(go.transform.parent.name, new[] { "gameLayer", pool });
    }

    static float HighestEdge()
    {
        return InPlay("GroundLeft", "GroundRight").Max(t => t.position.y);
    }

    /// <summary>Lets the recycler set the camera floor once more without spawning.</summary>
    static float CameraFloor(LevelCreatorBase creator)
    {
        // Setting the spawn threshold to 0 lets one frame update the camera floor without adding
        // tiles.
        creator.childrenCountToContinue = 0;
        Host.Frames(1);
        return creator.GetComponent<Camera2DFollow>().minY;
    }

    [Fact]
    public void CityBuildsAheadSendsPassedTilesBackWidensGapsAndReloads()
    {
        LevelCreatorBase creator = Play("CityScene");
        // City has tile types up to Type6 and no Type7.
        Assert.NotNull(Tiles.FindChild("Type6"));
        Assert.Null(Tiles.FindChild("Type7"));
        Assert.Equal(0f, Chain()[0].position.x, 3);
        AssertChain(1.28f, 1.28f);

        Sprint(25);
        Host.Seconds(13);
        // Thirteen seconds at speed 25 is about 325 units, read as 300 to 370 points.
        Assert.InRange(Player.GetComponent<ScoreHandler>().Points, 300, 370);
        AssertChain(1.28f, 1.28f);
        AssertPooled();
        // Nothing in play is left behind the recycler's bound.
        Assert.All(Chain(), t => Assert.True(t.position.x >= creator.outofbounceX));
        // Far into the run the gap range has widened to 5 to 6.
        Assert.Equal(5, creator.blankSizeMin);
        Assert.Equal(6, creator.blankSizeMax);
        float floor = CameraFloor(creator);
        // The floor sits half a tile above the highest building edge and never below 0. An edge at
        // 3.96 gives 4.6.
        Assert.Equal(Math.Max(0, HighestEdge() + 0.64f), floor, 3);

        Transform far = GameObject.Find("far1").transform;
        // A background layer is moved off its place; the reload must put it back at (10, 2, 0).
        far.localPosition = new Vector3(99, 2, 0);
        creator.ReloadLevel();
        // The reload resets the cat, the camera, the chain start and the gap minimum of 1, and
        // leaves the game paused.
        Assert.Equal(new Vector3(-1.5f, 2.3f, 0), Player.transform.position);
        Assert.Equal(new Vector3(0, 0, -11), creator.transform.position);
        Assert.Equal(new Vector3(10, 2, 0), far.localPosition);
        Assert.Equal(0f, Chain()[0].position.x, 3);
        AssertChain(1.28f, 1.28f);
        AssertPooled();
        Assert.Equal(1, creator.blankSizeMin);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Player.GetComponent<PlayerHandler>().GamePaused);
    }

    [Fact]
    public void WinterCityLoadsItsSixTypesAndReportsTheOpenLevel()
    {
        PlayGamesPlatform.Activate();
        Play("WinterCityScene", () =>
        {
            // Opening pieces 5 to 8 unlocks the winter level, and loading it reports the winter
            // achievement.
            for (int piece = 5; piece <= 8; piece++)
                LevelLocker.openPice(piece);
        });
        Assert.NotNull(Tiles.FindChild("Type6"));
        Assert.Null(Tiles.FindChild("Type7"));
        Assert.Contains("ACHIEVEMENT_WINTER_CITY_ID", PlayGamesPlatform.Instance.achievements);
        Sprint(20);
        Host.Seconds(4);
        AssertChain(1.28f, 1.28f);
        AssertPooled();
    }

    [Fact]
    public void HalloweenRaisesRoofPatternsAndCountsTheUfoSkipOnce()
    {
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ok => { });
        LevelCreatorBase creator = Play("HalloweenScene");
        Sprint(15);
        Host.Seconds(6);
        List<Transform> patterns = InPlay("CommonRoofElement");
        Assert.NotEmpty(patterns);
        foreach (Transform pattern in patterns)
        {
            Transform tile = Chain().Single(t => Math.Abs(t.position.x - pattern.position.x) < 0.01f);
            // A roof pattern stands 4 above its tile, 0.5 higher if its name starts with "H1" and
            // 1.3 higher on a Type2 tile. An H1 pattern on Type2 is 5.8 up.
            float shift = 4 + (pattern.name.StartsWith("H1") ? 0.5f : 0) + (tile.name == "Type2" ? 1.3f : 0);
            Assert.Equal(shift, pattern.position.y - tile.position.y, 3);
        }

        Transform nlo = GameObject.Find("NLO").transform;
        // The UFO is put ahead of the cat twice, but the skip achievement is recorded once.
        nlo.position = Player.transform.position + new Vector3(5, 0, 0);
        Host.Frames(3);
        nlo.position = Player.transform.position + new Vector3(5, 0, 0);
        Host.Frames(3);
        Assert.Single(PlayGamesPlatform.Instance.achievements, "ACHIEVEMENT_SKIP_NLO_ID");
    }

    [Fact]
    public void TrainKeepsOneTrackHeightAndAFixedCameraFloor()
    {
        LevelCreatorBase creator = Play("TrainScene");
        Sprint(20);
        Host.Seconds(8);
        // Train tiles and gaps are 3.41 wide, all track lies at the start height and the camera
        // floor stays at -2.
        AssertChain(3.41f, 3.41f);
        Assert.All(InPlay("GroundLeft", "GroundMiddle", "GroundRight"), t => Assert.Equal(Start.y, t.position.y, 3));
        Assert.Equal(-2f, CameraFloor(creator));
    }

    [Fact]
    public void AsteroidsPlacesNoGapPatternsAndDropsTheCameraFloorHalfAFloor()
    {
        LevelCreatorBase creator = Play("SpaceAsteroidsScene");
        Sprint(20);
        Host.Seconds(8);
        AssertChain(1.28f, 1.28f);
        Assert.Empty(InPlay("BlankPattern"));
        // Asteroids places no gap patterns, and its floor is half a tile below the highest edge.
        Assert.Equal(HighestEdge() - 0.64f, CameraFloor(creator), 3);
    }

    [Fact]
    public void GapPatternsEndingInLOrRAreSkippedBesideThatEdge()
    {
        Play("CityScene");
        Sprint(20);
        int checkedPatterns = 0;
        for (int round = 0; round < 20; round++)
        {
            Host.Seconds(1);
            List<Transform> chain = Chain();
            foreach (Transform pattern in InPlay("BlankPattern"))
            {
                int i = chain.FindIndex(t => Math.Abs(t.position.x - pattern.position.x) < 0.01f);
                // Patterns at either end of the chain are skipped because a neighbour is missing.
                if (i <= 0 || i >= chain.Count - 1)
                    continue;
                checkedPatterns++;
                if (chain[i + 1].tag == "GroundLeft")
                    Assert.False(pattern.name.EndsWith("_l(Clone)"), pattern.name + " before a left edge");
                else if (chain[i - 1].tag == "GroundRight")
                    Assert.False(pattern.name.EndsWith("_r(Clone)"), pattern.name + " after a right edge");
            }
        }
        // Twenty one-second rounds must have checked more than 20 patterns.
        Assert.True(checkedPatterns > 20);
    }

    [Fact]
    public void EachBuildingGetsOneEnemyAndOneRoofElementAtMost()
    {
        Play("CityScene", () =>
        {
            // Thirty extra enemies in the enemy pool make sure the limit is tested, not the
            // supply.
            for (int i = 0; i < 30; i++)
                Scenes.Under(GameObject.Find("gEnemies"), "enemy").tag = "Enemy";
        });
        Sprint(20);
        int enemies = 0;
        for (int round = 0; round < 10; round++)
        {
            Host.Seconds(1);
            List<Transform> chain = Chain();
            // Each GroundLeft is paired with the next GroundRight. A building cut off at the end
            // of the chain stops the walk.
            for (int left = chain.FindIndex(t => t.tag == "GroundLeft"); left >= 0 && left < chain.Count; left = chain.FindIndex(left + 1, t => t.tag == "GroundLeft"))
            {
                int right = chain.FindIndex(left, t => t.tag == "GroundRight");
                if (right < 0)
                    break;
                // The 0.01 margin counts objects standing right on the edge tiles.
                float from = chain[left].position.x - 0.01f, to = chain[right].position.x + 0.01f;
                int onIt = InPlay("Enemy").Count(t => t.position.x > from && t.position.x < to);
                Assert.InRange(onIt, 0, 1);
                enemies += onIt;
                Assert.InRange(InPlay("RoofElement", "CommonRoofElement").Count(t => t.position.x > from && t.position.x < to), 0, 1);
            }
        }
        Assert.True(enemies > 0);
    }

    [Fact]
    public void TheRecyclerDestroysUntaggedObjectsFreesCratesAndSendsNeighboursBackInOnePass()
    {
        Play("CityScene");
        // The first tile and its two windows stand side by side in gameLayer.
        List<Transform> building = InPlay("GroundMiddle", "WindowPattern").Where(t => t.position.x == 0).ToList();
        Assert.Equal(3, building.Count);
        foreach (Transform t in building)
            t.position = new Vector3(-50, t.position.y, 0);
        GameObject stray = Scenes.Under(GameObject.Find("gameLayer"), "stray");
        stray.transform.position = new Vector3(-50, 0, 0);
        CrateScript crate = GameObject.Find("crate").GetComponent<CrateScript>();
        crate.inPlay = true;
        crate.transform.position = new Vector3(-50, 0, 0);
        Host.Frames(1);
        // After one frame the stray has been destroyed and compares equal to null, the crate is
        // out of play, and the whole building has left gameLayer.
        Assert.True(stray == null);
        Assert.False(crate.inPlay);
        Assert.All(building, t => Assert.NotEqual("gameLayer", t.parent.name));
    }

    [Fact]
    public void BuildingCollidersCoverTheMiddlesWithOrWithoutTheBaseTile()
    {
        GameObject withBase = null, withoutBase = null;
        Host.Build(() =>
        {
            withBase = Scenes.Make("withBase", typeof(BoxCollider2D), typeof(buildingColliderScript));
            withoutBase = Scenes.Make("withoutBase", typeof(BoxCollider2D), typeof(buildingColliderScript));
            foreach (GameObject go in new[] { withBase, withoutBase })
            {
                var script = go.GetComponent<buildingColliderScript>();
                // Both colliders get height 2 and offset (0.1, 0.2); only one counts the base
                // tile.
                script.height = 2;
                script.offset = new Vector2(0.1f, 0.2f);
                script.includeBaseTile = go == withBase;
            }
        });
        Host.Frames(1);
        withBase.GetComponent<buildingColliderScript>().RecalculateCollider(1.28f, 3);
        withoutBase.GetComponent<buildingColliderScript>().RecalculateCollider(1.28f, 3);
        var box = withBase.GetComponent<BoxCollider2D>();
        // For a tile width of 1.28 and three middles, counting the base tile adds one tile to the
        // width (5.02 to 6.3) and shifts x half a tile left (3.3 to 2.66). The height and y offset
        // are taken as given.
        Assert.Equal(new Vector2(6.3f, 2), box.size);
        Assert.Equal(new Vector2(2.66f, 0.2f), box.offset);
        box = withoutBase.GetComponent<BoxCollider2D>();
        Assert.Equal(new Vector2(5.02f, 2), box.size);
        Assert.Equal(new Vector2(3.3f, 0.2f), box.offset);
    }
}
