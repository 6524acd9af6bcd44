/*
 * Drives the Halloween level generator on top of LevelCreatorCity. Start caches the "NLO" and
 * "Player" objects and remembers where the NLO starts, so reload can restore it. Each physics step
 * compares the NLO's x with the player's: first to unlock an achievement once, then to respawn the
 * NLO. Between presets, changeLevelPresets switches between "TypeN" containers and sets an extra
 * lift that setRoofElement adds to roof patterns.
 */
using UnityEngine;
using System;

public class LevelCreatorHalloween : LevelCreatorCity
{
    Transform _nlo, _player;
    Vector3 nloPos;
    /// <summary>
    /// Set once the NLO has passed the player; it gates both the one-time unlock and the respawn
    /// check.
    /// </summary>
    bool nloSkipped = false;

    protected void Start()
    {
        base.Start ();
        _nlo = GameObject.Find ("NLO").transform;
        if (_nlo != null) {
            nloPos = _nlo.position;
        }
        _player = GameObject.Find ("Player").transform;
    }

    float patternShift = 3.5f;
    /// <summary>
    /// Number of the "TypeN" container in use; it starts at 1, the first container addTileType
    /// creates.
    /// </summary>
    int prevBuildingType = 1;
    float prevPatternX = 0;
    string tmpPatternName;
    float additionalPatternShift = 0;

    protected override void FixedUpdate() {
        base.FixedUpdate ();

        // The NLO must be more than one unit ahead of a living player; nloSkipped then stops this
        // from firing again.
        if ( _nlo.position.x > _player.position.x + 1 && !nloSkipped && !_player.gameObject.GetComponent<PlayerHandler>().IsDead ) {
            PlayGamesActivator.unlockSkipNLO();
            nloSkipped = true;
        }

        // Runs on every physics step after the unlock, so spawn is called on each step the NLO
        // stays more than 10 units ahead.
        if (_nlo.position.x > _player.position.x + 10 && nloSkipped) {
            _nlo.GetComponent<NLOHandler> ().spawn ();
        }
    }

    protected override void setRoofElement() {
        // Keeps roof elements more than 4 units apart: with the previous one at x 5, a tile at 9.5
        // gets one and a tile at 9 does not.
        if (tilePos.transform.position.x - prevPatternX > 4) {
            cnt = gCommonRoofElements.childCount;
            if (cnt == 0) {
                return;
            }
            childNum = UnityEngine.Random.Range (0, cnt);

            tmpPattern = gCommonRoofElements.GetChild (childNum).gameObject;
            tmpPatternName = tmpPattern.name;
            if (tmpPatternName.StartsWith ("H1")) {
                patternShift = 4.5f + additionalPatternShift;
            } else {
                patternShift = 4 + additionalPatternShift;
            }

            // Reparenting takes the element out of gCommonRoofElements, so childCount shrinks with
            // each use until the early return is hit.
            tmpPattern.transform.parent = gameLayer.transform;
            // Example: an "H1" pattern under Type2 (extra 1.3) sits 4.5 + 1.3 = 5.8 above the
            // tile.
            tmpPattern.transform.position = new Vector3 (tilePos.transform.position.x, tilePos.transform.position.y + patternShift, tmpPattern.transform.position.z);
            prevPatternX = tilePos.transform.position.x;
        }
    }

    protected override void changeLevelPresets() {
        base.changeLevelPresets ();
        // After the reset, the first tile of the new preset gets a roof element once its x exceeds
        // 4.
        prevPatternX = 0;
         
        //if buiding type is 1, then will change buidling pattern
        if (prevBuildingType == 1) {
            // The integer Random.Range excludes its max, so with buildingTypesCount 3 this picks
            // Type1 or Type2. Picking 1 again keeps this branch next time.
            prevBuildingType = UnityEngine.Random.Range (1, buildingTypesCount);
            gCurrentBuildingType = collectedTiles.transform.FindChild ("Type" + prevBuildingType);
        } else {
            prevBuildingType = 1;
            gCurrentBuildingType = collectedTiles.transform.FindChild ("Type" + 1);
            additionalPatternShift = 0;
        }

        // Only Type2 lifts roof patterns, by 1.3.
        switch (prevBuildingType) {
            case 2:
                additionalPatternShift = 1.3f;
                break;
            default:
                additionalPatternShift = 0;
                break;
        }
    }

    public override void reload() {
        base.reload ();
        _player.position = new Vector2 (-2.5f, 7.6f);
        transform.position = new Vector3 (0, 6, -11);
        if (_nlo != null) {
            _nlo.position = nloPos;
        }
    }

    protected override void setMinFollowerLevel(float minValue)
    {
        cameraFollower.minY = minValue + floorHeight/2;
    }
}
