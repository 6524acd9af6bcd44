using UnityEngine;

public class LevelLoaderTrain : LevelLoader {
    protected override int loadLevelInternal() {
        Debug.Log ("LevelLoaderTrain.loadLevel called");

        base.loadLevelInternal ();

        for (int i = 0; i < 50; i++) {
            loadResource ("blank_link", "gBlank");
        }

        for (int i = 0; i < 10; i++) {
            loadResource ("Blank Patterns/Standard City/bps_support1", "gBlankPattern");
        }

        addTileType ("basic");
        for (int i = 0; i < 5; i++) {
            loadTypedResource ("Buildings/Type22/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type22/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type22/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type22/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type22/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type22/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type22/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type22/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type22/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type22/ground_right", "gRight");   
            loadTypedResource ("Buildings/Type22/ground_right", "gRight");   
            loadTypedResource ("Buildings/Type22/ground_right", "gRight");   
        }

        addTileType ("basic");
        for (int i = 0; i < 5; i++) {
            loadTypedResource ("Buildings/Type20/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type20/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type20/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type20/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type20/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type20/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type20/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type20/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type20/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type20/ground_right", "gRight");   
            loadTypedResource ("Buildings/Type20/ground_right", "gRight");   
            loadTypedResource ("Buildings/Type20/ground_right", "gRight");   
        }

        addTileType ("basic");
        for (int i = 0; i < 5; i++) {
            loadTypedResource ("Buildings/Type21/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type21/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type21/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type21/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type21/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type21/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type21/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type21/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type21/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type21/ground_right", "gRight");   
            loadTypedResource ("Buildings/Type21/ground_right", "gRight");   
            loadTypedResource ("Buildings/Type21/ground_right", "gRight");   
        }

        addTileType ("basic");
        for (int i = 0; i < 5; i++) {
            loadTypedResource ("Buildings/Type23/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type23/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type23/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type23/ground_middle_1", "gMiddle");
            loadTypedResource ("Buildings/Type23/ground_middle_2", "gMiddle");
            loadTypedResource ("Buildings/Type23/ground_middle_3", "gMiddle");
            loadTypedResource ("Buildings/Type23/ground_middle_4", "gMiddle");
            loadTypedResource ("Buildings/Type23/ground_middle_4", "gMiddle");
            loadTypedResource ("Buildings/Type23/ground_middle_1", "gMiddle");
            loadTypedResource ("Buildings/Type23/ground_right", "gRight");   
            loadTypedResource ("Buildings/Type23/ground_right", "gRight");   
            loadTypedResource ("Buildings/Type23/ground_right", "gRight");   
        }

        addTileType ("basic");
        for (int i = 0; i < 5; i++) {
            loadTypedResource ("Buildings/Type22/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type22/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type22/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type24/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type24/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type24/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type24/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type24/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type24/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type24/ground_right", "gRight");   
            loadTypedResource ("Buildings/Type24/ground_right", "gRight");   
            loadTypedResource ("Buildings/Type24/ground_right", "gRight");   
        }
            
        collectedTiles.transform.position += new Vector3 (-60, -20, 0);
        Debug.Log ("Loaded ground types count = " + typeCounter);

        if (LevelLocker.checkLevel(LevelType.Train)) {
#if UNITY_ANDROID
    PlayGamesActivator.unlockTrain();
#endif
        }
        
        return typeCounter;
    }
}
