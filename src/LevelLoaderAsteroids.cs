using UnityEngine;

public class LevelLoaderAsteroids : LevelLoader {
    protected override int loadLevelInternal() {
        Debug.Log ("LevelLoaderAsteroids.loadLevel called");

        base.loadLevelInternal ();

        for (int i = 0; i < 24; i++) {
            loadResource ("blank", "gBlank");
        }

        loadResource ("Common/Roof Elements/Plant1", "gCommonRoofElements");
        addTileType ("full");
        for (int i = 0; i < 25; i++) {
            loadTypedResource ("Buildings/Type30/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type30/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type30/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type30/ground_right", "gRight");   
        }
        loadTypedResource ("Buildings/Type30/Roof Elements/ZenColumn", "gRoofElements");
        loadTypedResource ("Buildings/Type30/Roof Elements/ZenColumn", "gRoofElements");
        loadTypedResource ("Buildings/Type30/Roof Elements/ZenColumn", "gRoofElements");

        collectedTiles.transform.position += new Vector3 (-60, -20, 0);
        Debug.Log ("Loaded ground types count = " + typeCounter);

        if (LevelLocker.checkLevel(LevelType.Asteroids)) {
            #if UNITY_ANDROID
            PlayGamesActivator.unlockSpaceAsteroids();
            #endif
        }
        return typeCounter;
    }
}
