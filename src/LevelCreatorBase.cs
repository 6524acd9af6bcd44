/*
 * Builds an endless row of buildings for a side-scroller from pooled objects. Each piece is taken
 * from a group under the "tiles" object, moved under gameLayer and placed one width to the right
 * of the previous piece. FixedUpdate first returns pieces left of outofbounceX to their pools,
 * then spawns one more piece while gameLayer holds fewer than childrenCountToContinue children.
 * spawnTile cycles through a left edge, several decorated middles, a right edge and a gap of blank
 * tiles, re-rolling building type and height for each new building. Subclasses supply the
 * background and extra resets that reload calls.
 */
using System.Linq;
using UnityEngine;

public abstract class LevelCreatorBase : MonoBehaviour
{
	/// <summary>
	/// Vertical step per height level: setTile places tiles at startUpPosY + heightLevel *
	/// floorHeight.
	/// </summary>
	public float floorHeight = 1.28f;
    public float blankWidth = 1.28f;
    public string startTileName = "startTilePosition";
    protected float startUpPosY;
    protected int heightLevel;

    /// <summary>
    /// FixedUpdate spawns one piece per step while gameLayer has fewer children than this.
    /// </summary>
    public int childrenCountToContinue = 50;

    protected float tileWidth = 1.28f;

    /// <summary>
    /// These are integer Random.Range bounds with an exclusive upper end. So gaps hold
    /// blankSizeMin..blankSizeMax-1 blanks and buildings hold groundSizeMin..groundSizeMax-1
    /// middles.
    /// </summary>
    public int blankSizeMin = 2;
    public int blankSizeMax = 4;
    public int groundSizeMin = 3;
    public int groundSizeMax = 9;

    /// <summary>
    /// The last placed piece; every new piece is positioned relative to it.
    /// </summary>
    public GameObject tilePos;
    protected GameObject tmpTile;
    protected GameObject tmpPattern;
    protected GameObject tmpEnemy;
    
    protected GameObject collectedTiles;
    protected GameObject gameLayer;

    [HideInInspector]
    public float outofbounceX = -20;
    public float outofbounceXDepth = 10;
    protected Camera2DFollow cameraFollower;

    /// <summary>
    /// blankCounter and middleCounter count the pieces still to place. The other counters cap
    /// decorations at one per building or gap and are reset in changeLevelPresets.
    /// </summary>
    protected int blankCounter;
    protected int blankPatternCounter;
    protected int roofElementCounter;
    protected int enemyCounter;
    protected int middleCounter;
    int toSet;
    protected int buildingTypesCount;

    protected Transform gBlank;
    protected Transform gBlankPattern;
    protected Transform gCurrentBuildingType;
    protected Transform gCommonRoofElements;
    protected Transform gEnemies;
    protected int cnt;
    protected int childNum;

    protected Transform tmpgParentTransform;

    protected buildingColliderScript bcs;

    /// <summary>
    /// lastTile is the type of the last piece set by setTile; it drives the spawnTile cycle and the
    /// decoration rules.
    /// </summary>
    [HideInInspector]
    public string lastTile = "right";

    protected abstract void moveBackgroundsToStart();
    protected abstract void additionalReloadReset();

    protected void releaseObject(Transform trns, Transform parent)
    {
        trns.parent = parent;
    }

    /// <summary>
    /// Finds the pool as the child of the tiles root named exactly like the released object, then
    /// takes its child parentName.
    /// </summary>
    protected void releaseTypedObject(Transform trns, string typeName, string parentName)
    {
        releaseObject(trns, collectedTiles.transform.FindChild(typeName).transform.FindChild(parentName).transform);
    }

    /// limit frame rate, for battery save
    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    protected void Start()
    {
        Application.targetFrameRate = 60;
        gameLayer = GameObject.Find("gameLayer");
        collectedTiles = GameObject.Find("tiles");
        cameraFollower = this.GetComponent<Camera2DFollow>();
        gBlank = collectedTiles.transform.FindChild("gBlank").transform;
        gBlankPattern = collectedTiles.transform.FindChild("gBlankPattern").transform;
        gCommonRoofElements = collectedTiles.transform.FindChild("gCommonRoofElements").transform;
        gEnemies = collectedTiles.transform.FindChild("gEnemies").transform;
        // The count returned by LevelLoader.loadLevel is the upper bound used when picking a
        // building type.
        buildingTypesCount = this.GetComponent<LevelLoader>().loadLevel();
        // load needs all the pool references above, so it runs last.
        load();
    }

    protected virtual void FixedUpdate()
    {
        // Pieces more than outofbounceXDepth behind this object's x are recycled.
        outofbounceX = transform.position.x - outofbounceXDepth;
        recycler(outofbounceX);

        var childrenCount = gameLayer.transform.childCount;
        if (childrenCount < childrenCountToContinue)
        {
            spawnTile();
        }
    }

    protected virtual void fillScene()
    {
        // The opening building gets 3..7 middles.
        var middles = Random.Range(3, 8);

        // The opening building always uses the Type1 group.
        gCurrentBuildingType = collectedTiles.transform.FindChild("Type1");
        //spawnTile() - recalc collider; we'll recalc in fill - there for first tile we'll recalc as later tiles
        tilePos.GetComponent<buildingColliderScript>().RecalculateCollider(tileWidth, middles);
        for (var i = 0; i < middles; i++)
        {
            setTile("middle");
            setWindowPattern(0.5f);
            setWindowPattern(-1.25f);
        }
        setTile("right");
    }

    ///type left, right or middle
    public void setTile(string type)
    {
        // Example: startUpPosY 0, heightLevel 2 and floorHeight 1.28 put the tile at y 2.56.
        var offSetY = startUpPosY + heightLevel * floorHeight;
        float tmpWidth = tileWidth;
        switch (type)
        {
            case "left":
                tmpgParentTransform = gCurrentBuildingType.FindChild("gLeft").transform;
                break;
            case "right":
                tmpgParentTransform = gCurrentBuildingType.FindChild("gRight").transform;
                break;
            case "middle":
                tmpgParentTransform = gCurrentBuildingType.FindChild("gMiddle").transform;
                break;
            case "blank":
                tmpWidth = blankWidth;
                // Blanks always take the first child of the blank pool, so that pool must hold at
                // least one.
                tmpTile = gBlank.GetChild(0).gameObject;
                break;
            default:
                break;
        }
        if (!"blank".Equals(type))
        {
            cnt = tmpgParentTransform.childCount;
            // A random piece of the chosen group is used, so the group needs at least one child.
            childNum = Random.Range(0, cnt);
            tmpTile = tmpgParentTransform.GetChild(childNum).gameObject;

            if ("left".Equals(type))
            {
                // A left edge sizes its collider by middleCounter. spawnTile sets that counter
                // just before, so the collider spans the building that follows.
                bcs = tmpTile.GetComponent<buildingColliderScript>();

                if (bcs != null)
                {
                    bcs.RecalculateCollider(tileWidth, middleCounter);
                }
            }
        }
        //create
        tmpTile.transform.parent = gameLayer.transform;
        // x is the previous piece's x plus the width of this piece.
        tmpTile.transform.position = new Vector3(tilePos.transform.position.x + tmpWidth, offSetY, tmpTile.transform.position.z);
        tilePos = tmpTile;
        //save for place pattern if need
        lastTile = type;
    }

    virtual protected void setBlankPattern(string tmpLastTile)
    {
        // The integer range yields 0 or 1, so a pattern is tried half the time.
        var toSet = Random.Range(0, 2);
        if (toSet == 1)
        {
            cnt = gBlankPattern.childCount;
            childNum = Random.Range(0, cnt);
            tmpPattern = gBlankPattern.GetChild(childNum).gameObject;

            var patternName = tmpPattern.name;
            // A pattern whose name ends in "_l(Clone)" is skipped next to a left edge, and one
            // ending in "_r(Clone)" next to a right edge. A skipped pick places nothing and is not
            // counted.
            if ((patternName.EndsWith("_l(Clone)") && tmpLastTile == "left") ||
                (patternName.EndsWith("_r(Clone)") && tmpLastTile == "right"))
            {
                return;//do not use this pattern
            }
            //create
            tmpPattern.transform.parent = gameLayer.transform;
            // Gap patterns sit at a fixed y of -2 under the current blank.
            tmpPattern.transform.position = new Vector3(tilePos.transform.position.x, -2, tmpPattern.transform.position.z);
            blankPatternCounter++;
        }
    }

    protected void setWindowPattern(float padding)
    {
        // Buildings with no gWindowPattern group, or an empty one, get no windows.
        if (gCurrentBuildingType.FindChild("gWindowPattern") == null)
        {
            return;
        }
        cnt = gCurrentBuildingType.FindChild("gWindowPattern").transform.childCount;
        if (cnt == 0)
        {
            return;
        }
        childNum = Random.Range(0, cnt);
        tmpPattern = gCurrentBuildingType.FindChild("gWindowPattern").transform.GetChild(childNum).gameObject;
        //create
        tmpPattern.transform.parent = gameLayer.transform;
        // Windows go at z -1, shifted by padding above or below the tile.
        tmpPattern.transform.position = new Vector3(tilePos.transform.position.x, tilePos.transform.position.y + padding, -1);
    }

    virtual protected void setEnemy()
    {
        // Allows at most one enemy per building, and none while the last tile is a left edge.
        if ( enemyCounter == 0 && lastTile != "left" && middleCounter >= 1 && gEnemies != null)
        {
            // Values 0..2, so an enemy is placed in one case of three.
            toSet = Random.Range(0, 3);
            if (toSet == 1)
            {
                if (gEnemies.childCount > 0)
                {
                    tmpEnemy = gEnemies.GetChild(0).gameObject;
                    //create
                    tmpEnemy.transform.parent = gameLayer.transform;
                    tmpEnemy.transform.position = new Vector3(tilePos.transform.position.x, tilePos.transform.position.y + 2.5f, tmpEnemy.transform.position.z);
                    enemyCounter++;
                }
            }
        }
    }

    virtual protected void setRoofElement()
    {
        if (gCurrentBuildingType.FindChild("gRoofElements") == null)
        {
            return;
        }
        // Allows at most one roof element per building, and none once middleCounter is 1 or less.
        if (roofElementCounter == 0 && lastTile != "left" && middleCounter > 1)
        {
            // Each value has a one-in-three chance. A value of 1 takes a piece from the building's
            // own gRoofElements, 2 takes one from the shared gCommonRoofElements, and 0 places
            // nothing.
            toSet = Random.Range(0, 3);
            if (toSet == 1)
            {
                cnt = gCurrentBuildingType.FindChild("gRoofElements").transform.childCount;
                if (cnt == 0)
                {
                    return;
                }
                childNum = Random.Range(0, cnt);
                tmpPattern = gCurrentBuildingType.FindChild("gRoofElements").transform.GetChild(childNum).gameObject;

                tmpPattern.transform.parent = gameLayer.transform;
                tmpPattern.transform.position = new Vector3(tilePos.transform.position.x, tilePos.transform.position.y + 2.5f, tmpPattern.transform.position.z);
                roofElementCounter++;
            }
            if (toSet == 2)
            {
                cnt = gCommonRoofElements.childCount;
                if (cnt == 0)
                {
                    return;
                }
                childNum = Random.Range(0, cnt);
                tmpPattern = gCommonRoofElements.GetChild(childNum).gameObject;

                tmpPattern.transform.parent = gameLayer.transform;
                tmpPattern.transform.position = new Vector3(tilePos.transform.position.x, tilePos.transform.position.y + 2.5f, tmpPattern.transform.position.z);
                roofElementCounter++;
            }
        }
    }
    ///Level Creator part
    ///---------------------------------------------------
    protected void spawnTile()
    {
        // tmpLastTile is saved before setTile("blank") overwrites lastTile. So the first blank of
        // a gap sees "right" and the later ones see "blank".
        if (blankCounter > 0)
        {
            //for "last tile" determining logic
            var tmpLastTile = lastTile;
            //
            setTile("blank");
            blankCounter--;
            //
            if (blankPatternCounter == 0)
            {
                // On the last blank of a gap the next piece is a left edge, so patterns are
                // checked against "left". Example: in a gap of two, the first blank is checked
                // against "right" and the second against "left".
                if (blankCounter == 0)//to catch "next after" situation
                {
                    tmpLastTile = "left";
                }
                setBlankPattern(tmpLastTile);
            }
            return;
        }
        if (middleCounter > 0)
        {
            setTile("middle");
            setWindowPattern(0.5f);
            setWindowPattern(-1.25f);
            setRoofElement();
            setEnemy();
            middleCounter--;
            return;
        }
        //randomize heights of tiles
        if (lastTile == "blank")
        {
            // Starts a new building. Type and height are rolled and middleCounter is set before
            // the left tile, so its collider and height match this building.
            changeLevelPresets();
            middleCounter = Random.Range(groundSizeMin, groundSizeMax);
            setTile("left");
        }
        else if (lastTile == "right")
        {
            // After a right edge, this call only picks the gap size; the blanks start on the next
            // call.
            blankCounter = Random.Range(blankSizeMin, blankSizeMax);
        }
        else if (lastTile == "middle")
        {
            // With the middles used up, the building is closed with a right edge.
            setTile("right");
        }
    }

    virtual protected void changeLevelPresets()
    {
        // The integer range selects a group from Type1 to Type{buildingTypesCount - 1}.
        var tmpType = Random.Range(1, buildingTypesCount);

        var tmpTypeName = "Type" + tmpType.ToString();
        gCurrentBuildingType = collectedTiles.transform.FindChild(tmpTypeName);

        
        // chance is 0..7, and the level steps one toward it, so it stays within 0..7: at 0 it
        // cannot fall, and at 7 it cannot rise. Example: level 3 with chance 5 becomes 4.
        var chance = Random.Range(0, 8);
        if (chance < heightLevel)
        {
            heightLevel -= 1;
        }
        else if(chance > heightLevel)
        {
            heightLevel += 1;
        }
        
        // Clears the decoration caps for the new building.
        blankPatternCounter = 0;
        roofElementCounter = 0;
        enemyCounter = 0;
    }

    /// To reload level
    public void ReloadLevel()
    {
        reload();
    }

    /// To reload level
    virtual public void reload()
    {
        // Time stays frozen while the level is rebuilt; playerHandler.pauseGame is called at the
        // end.
        Time.timeScale = 0;
        // Recycles with thresholds from outofbounceX + 10 up to + 90, clearing pieces step by step
        // further to the right.
        for (int i = 1; i < 10; ++i)
            recycler(outofbounceX + i * 10);
        // Shifts the pool root, and everything parked under it, by (-60, -20).
        collectedTiles.transform.position += new Vector3(-60, -20, 0);

        GameObject player = GameObject.Find("Player");
        player.transform.position = new Vector2(-1.5f, 2.3f);
        transform.position = new Vector3(0, 0, -11);

        gameLayer.GetComponent<CrateManager>().FreeCrates();

        var allFlyLevelObjects = GameObject.FindGameObjectsWithTag("Bird");
        BirdFlyScript birdScript;
        foreach (var fly in allFlyLevelObjects)
        {
            birdScript = fly.GetComponent<BirdFlyScript>();
            if (birdScript != null)
            {
                birdScript.resetCoins();
            }
        }

        PlayerHandler playerHandler = player.GetComponent<PlayerHandler>();
        playerHandler.spawn();


        GameObject tmpNlo = GameObject.Find("NLO");
        tmpNlo.GetComponent<NLOHandler>().spawn();

        GameObject bestMarker = GameObject.Find("bestMarker");
        if (bestMarker != null)
        {
            bestMarker.GetComponent<BestMarkerScript>().resetBestMarker();
        }

        load();
        // Recomputed from the reset position so that the next FixedUpdate recycles against the new
        // x.
        outofbounceX = transform.position.x - outofbounceXDepth;

        moveBackgroundsToStart();
        additionalReloadReset();
        playerHandler.pauseGame();
    }

    virtual protected void setMinFollowerLevel(float minValue)
    {
        // minValue is the y of the highest visible ground edge. Half a floor is added and the
        // result is clamped at 0, so with no edge on screen, -100 ends as 0.
        cameraFollower.minY = minValue + floorHeight / 2.0f;
        if (cameraFollower.minY < 0)
        {
            cameraFollower.minY = 0;
        }
    }

    protected void load()
    {
        tilePos = GameObject.Find(this.startTileName);
        startUpPosY = tilePos.transform.position.y;
        heightLevel = 0;
        // Integer Random.Range(1, 2) returns 1, so one blank follows the opening building.
        blankCounter = Random.Range(1, 2);
        middleCounter = 0;
        // fillScene ends with a right tile, so spawnTile continues with that blank.
        fillScene();
    }

    protected void recycler(float outX)
    {
        // Baseline for the highest edge tile; it stays -100 if no edge tile remains.
        float minFollowerY = -100;
        // A copy of the children is walked, since sending one back to its pool moves it away.
        foreach (Transform child in gameLayer.transform.Cast<Transform>().ToArray())
        {
            if (child.position.x < outX)
            {
                var name = child.gameObject.name;
                switch (child.gameObject.tag)
                {
                    // Each pooled tag returns to its own pool. Typed pieces use their own name to
                    // find their building group.
                    case "GroundLeft":
                        {
                            releaseTypedObject(child, name, "gLeft");
                            break;
                        }
                    case "GroundRight":
                        {
                            releaseTypedObject(child, name, "gRight");
                            break;
                        }
                    case "GroundMiddle":
                        {
                            releaseTypedObject(child, name, "gMiddle");
                            break;
                        }
                    case "Blank":
                        {
                            releaseObject(child, gBlank);
                            break;
                        }
                    case "BlankPattern":
                        {
                            releaseObject(child, gBlankPattern);
                            break;
                        }
                    case "WindowPattern":
                        {
                            releaseTypedObject(child, name, "gWindowPattern");
                            break;
                        }
                    case "RoofElement":
                        {
                            releaseTypedObject(child, name, "gRoofElements");
                            break;
                        }
                    case "Enemy":
                        {
                            releaseObject(child, gEnemies);
                            break;
                        }
                    // Crates are only marked out of play and stay under gameLayer.
                    case "Crate":
                        {
                            var cst = child.gameObject.GetComponent<CrateScript>();
                            cst.inPlay = false;
                            break;
                        }
                    case "CommonRoofElement":
                        {
                            releaseObject(child, gCommonRoofElements);
                            break;
                        }
                    default:
                        {
                            // Objects with any other tag are destroyed rather than pooled.
                            Destroy(child.gameObject);
                            break;
                        }
                }
            }
            else
            {
                // Only edge tiles still in view count toward the camera's lower bound.
                if (child.tag == "GroundLeft" || child.tag == "GroundRight")
                {
                    if (child.position.y > minFollowerY)
                    {
                        minFollowerY = child.position.y;
                    }
                }
            }
        }
        // Runs on every recycle pass, including each pass made in reload.
        setMinFollowerLevel(minFollowerY);
    }
}
