using UnityEngine;

public class LevelLoaderHalloween : LevelLoader {

    protected override int loadLevelInternal() {
        Debug.Log ("LevelLoaderHalloween.loadLevel called");

        base.loadLevelInternal ();

        for (int i = 0; i < 24; i++) {
            loadResource ("blank", "gBlank");
        }
        loadResource("Blank Patterns/Standard City/bps_support1", "gBlankPattern");
        loadResource("Blank Patterns/Standard City/bps_support1", "gBlankPattern");
        loadResource("Blank Patterns/Standard City/bps_support1", "gBlankPattern");
        loadResource("Blank Patterns/Standard City/bps_support1", "gBlankPattern");
        loadResource("Common/Roof Elements/Halloween Patterns/H2_light1_r", "gCommonRoofElements");
        loadResource("Common/Roof Elements/Halloween Patterns/H2_light2_l", "gCommonRoofElements");
        loadResource("Common/Roof Elements/Halloween Patterns/H1_tree2", "gCommonRoofElements");
        loadResource("Common/Roof Elements/Halloween Patterns/H1_tree6", "gCommonRoofElements");
        addTileType ("basic");
        for (int i = 0; i < 6; i++) {
            loadTypedResource ("Buildings/Type13/ground_left_1", "gLeft");
            loadTypedResource ("Buildings/Type13/ground_left_2", "gLeft");
            loadTypedResource ("Buildings/Type13/ground_left_3", "gLeft");
            loadTypedResource ("Buildings/Type13/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type13/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type13/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type13/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type13/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type13/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type13/ground_right_1", "gRight");   
            loadTypedResource ("Buildings/Type13/ground_right_2", "gRight");   
            loadTypedResource ("Buildings/Type13/ground_right_3", "gRight");   
        }
        addTileType ("basic");
        for (int i = 0; i < 3; i++) {
            loadTypedResource ("Buildings/Type14/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type14/ground_left_1", "gLeft");
            loadTypedResource ("Buildings/Type14/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type14/ground_middle_1", "gMiddle");
            loadTypedResource ("Buildings/Type14/ground_middle_2", "gMiddle");
            loadTypedResource ("Buildings/Type14/ground_middle_3", "gMiddle");
            loadTypedResource ("Buildings/Type14/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type14/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type14/ground_right_1", "gRight");   
            loadTypedResource ("Buildings/Type14/ground_right_2", "gRight");   
            loadTypedResource ("Buildings/Type14/ground_right_3", "gRight");   
            loadTypedResource ("Buildings/Type14/ground_right_4", "gRight");   
        }

        collectedTiles.transform.position += new Vector3 (-60, -20, 0);
        Debug.Log ("Loaded ground types count = " + typeCounter);

        if (LevelLocker.checkLevel(LevelType.Halloween)) {
#if UNITY_ANDROID
    PlayGamesActivator.unlockHalloweenPark(); 
#endif
        }

        return typeCounter;
    }
}
