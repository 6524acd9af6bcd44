/*
 * Adapts the city generator to the train level: wider tiles, no roof or blank decorations, gaps of
 * 1 to 2, and a camera floor fixed at -2.
 */
using UnityEngine;
using System;

public class LevelCreatorTrain : LevelCreatorCity {
    protected void Start() {
        tileWidth = 3.41f;
        base.Start ();
    }

    protected override void setRoofElement() {
        //nothing to do in train level
    }
    protected override void changeLevelPresets() {
        // Saved across the base call so presets never change the height here.
        int tmpHeight = heightLevel;
        base.changeLevelPresets ();
        heightLevel = tmpHeight;
        blankSizeMin = 1;
        blankSizeMax = 2;
    }

    protected override void setBlankPattern(string tmpLastTile) {
        //nothing to do in train level
    }

    protected override void fillScene() {
        // Integer Random.Range excludes 3, so this is always 2.
        int tmpCount = UnityEngine.Random.Range (2, 3);
        gCurrentBuildingType = collectedTiles.transform.FindChild("Type1");
        for (int i = 0; i < tmpCount; i++) {
            setTile ("middle");
        }
        setTile ("right");
    }
    protected override void setMinFollowerLevel(float minValue)
    {
        cameraFollower.minY = -2f;
    }
}
