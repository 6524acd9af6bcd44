/*
 * Fills the pool for the standard city level. It loads blank pieces, blank patterns and shared
 * roof elements into fixed containers under "tiles". It then adds six building types one after
 * another, each followed by its ground, window and roof pieces. The order of the calls matters:
 * addTileType names containers from a counter, and each loadTypedResource call goes into the
 * container added last. Moving a block would put its prefabs under a different "TypeN" name.
 */
using UnityEngine;


public class LevelLoaderCity : LevelLoader {

    protected override int loadLevelInternal() {
        // The base value is ignored; this override returns the raw counter at the end.
        base.loadLevelInternal ();

        // 24 identical blank pieces go into the untyped gBlank container.
        for (int i = 0; i < 24; i++) {
            loadResource ("blank", "gBlank");
        }

        // Eleven blank pattern prefabs: five "bps" and six "bpm" variants, each loaded once.
        loadResource("Blank Patterns/Standard City/bps_light1_r", "gBlankPattern");
        loadResource("Blank Patterns/Standard City/bps_light2_l", "gBlankPattern");
        loadResource("Blank Patterns/Standard City/bps_light3_r", "gBlankPattern");
        loadResource("Blank Patterns/Standard City/bps_light4_l", "gBlankPattern");
        loadResource("Blank Patterns/Standard City/bps_support1", "gBlankPattern");
        loadResource("Blank Patterns/Standard City/bpm_tree1", "gBlankPattern");
        loadResource("Blank Patterns/Standard City/bpm_tree2", "gBlankPattern");
        loadResource("Blank Patterns/Standard City/bpm_tree3", "gBlankPattern");
        loadResource("Blank Patterns/Standard City/bpm_tree4", "gBlankPattern");
        loadResource("Blank Patterns/Standard City/bpm_tree5", "gBlankPattern");
        loadResource("Blank Patterns/Standard City/bpm_tree6", "gBlankPattern");

        // Common roof elements shared by all types. With the three tube2 copies and a second
        // Antenn3, the pool holds eight children.
        loadResource ("Common/Roof Elements/Antenn1", "gCommonRoofElements");
        loadResource ("Common/Roof Elements/Antenn2", "gCommonRoofElements");
        loadResource ("Common/Roof Elements/Antenn3", "gCommonRoofElements");
        loadResource ("Common/Roof Elements/tube1", "gCommonRoofElements");

        for (int i = 0; i < 3; i++) {
            loadResource ("Common/Roof Elements/tube2", "gCommonRoofElements");
        }
        loadResource ("Common/Roof Elements/Antenn3", "gCommonRoofElements");

        // First "full" type, so the "fullTileType" prefab becomes container Type1. The folder
        // "Type1" in the paths below matches it only because this is the first call.
        addTileType ("full");
        // 10 rounds of 4 give 10 left, 20 middle and 10 right pieces.
        for (int i = 0; i < 10; i++) {
            loadTypedResource ("Buildings/Type1/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type1/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type1/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type1/ground_right", "gRight");   
        }

        // One win6, then 3 rounds of 8, giving 25 window patterns; 12 of them are win1.
        loadTypedResource ("Buildings/Type1/Windows/win6", "gWindowPattern");


        for (int i = 0; i < 3; i++) {
            loadTypedResource ("Buildings/Type1/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win2", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win3", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win4", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win5", "gWindowPattern");
        }

        // Each of the first three types gets one Attic1 and one AtticEyes roof element.
        loadTypedResource ("Buildings/Type1/Roof Elements/Attic1", "gRoofElements");
        loadTypedResource ("Buildings/Type1/Roof Elements/AtticEyes", "gRoofElements");

        // Container Type2. Each round adds two left variants, four middles and two rights, so 5
        // rounds give 10, 20 and 10.
        addTileType ("full");
        for (int i = 0; i < 5; i++) {
            loadTypedResource ("Buildings/Type2/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type2/ground_left_1", "gLeft");
            loadTypedResource ("Buildings/Type2/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type2/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type2/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type2/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type2/ground_right", "gRight");   
            loadTypedResource ("Buildings/Type2/ground_right", "gRight");   
        }

        // Type2 reuses the Type1 window prefabs: 1 + 4 × 8 = 33 patterns.
        loadTypedResource ("Buildings/Type1/Windows/win6", "gWindowPattern");

        for (int i = 0; i < 4; i++) {
            loadTypedResource ("Buildings/Type1/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win2", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win3", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win4", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win5", "gWindowPattern");
        }

        loadTypedResource ("Buildings/Type1/Roof Elements/Attic1", "gRoofElements");
        loadTypedResource ("Buildings/Type1/Roof Elements/AtticEyes", "gRoofElements");

        // Container Type3 has the same counts as Type2 but uses a single left prefab.
        addTileType ("full");
        for (int i = 0; i < 5; i++) {
            loadTypedResource ("Buildings/Type3/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type3/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type3/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type3/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type3/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type3/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type3/ground_right", "gRight");   
            loadTypedResource ("Buildings/Type3/ground_right", "gRight");   
        }

        // Same 33 Type1 window patterns as Type2.
        loadTypedResource ("Buildings/Type1/Windows/win6", "gWindowPattern");

        for (int i = 0; i < 4; i++) {
            loadTypedResource ("Buildings/Type1/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win2", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win3", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win4", "gWindowPattern");
            loadTypedResource ("Buildings/Type1/Windows/win5", "gWindowPattern");
        }

        loadTypedResource ("Buildings/Type1/Roof Elements/Attic1", "gRoofElements");
        loadTypedResource ("Buildings/Type1/Roof Elements/AtticEyes", "gRoofElements");

        // Container Type4. Its right edges alternate ground_right and ground_right_1, and no roof
        // elements follow.
        addTileType ("full");
        for (int i = 0; i < 5; i++) {
            loadTypedResource ("Buildings/Type4/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type4/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type4/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type4/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type4/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type4/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type4/ground_right", "gRight");   
            loadTypedResource ("Buildings/Type4/ground_right_1", "gRight");   
        }

        // Window patterns from the Type4 folder: 4 rounds of 7 give 28, with no win6 or win5.
        for (int i = 0; i < 4; i++) {
            loadTypedResource ("Buildings/Type4/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type4/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type4/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type4/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type4/Windows/win2", "gWindowPattern");
            loadTypedResource ("Buildings/Type4/Windows/win3", "gWindowPattern");
            loadTypedResource ("Buildings/Type4/Windows/win4", "gWindowPattern");
        }

        // Container Type5 mirrors Type4's piece counts with Type5 ground prefabs.
        addTileType ("full");
        for (int i = 0; i < 5; i++) {
            loadTypedResource ("Buildings/Type5/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type5/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type5/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type5/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type5/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type5/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type5/ground_right", "gRight");   
            loadTypedResource ("Buildings/Type5/ground_right_1", "gRight");   
        }

        // Type5 reuses the 28 Type4 window patterns.
        for (int i = 0; i < 4; i++) {
            loadTypedResource ("Buildings/Type4/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type4/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type4/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type4/Windows/win1", "gWindowPattern");
            loadTypedResource ("Buildings/Type4/Windows/win2", "gWindowPattern");
            loadTypedResource ("Buildings/Type4/Windows/win3", "gWindowPattern");
            loadTypedResource ("Buildings/Type4/Windows/win4", "gWindowPattern");
        }

        // The "basic" tile type becomes container Type6 and gets no windows or roof elements here.
        addTileType ("basic");
        // 5 rounds give 5 left, 30 middle (20 plain, 5 of each variant) and 5 right pieces.
        for (int i = 0; i < 5; i++) {
            loadTypedResource ("Buildings/Type6/ground_left", "gLeft");
            loadTypedResource ("Buildings/Type6/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type6/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type6/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type6/ground_middle", "gMiddle");
            loadTypedResource ("Buildings/Type6/ground_middle_1", "gMiddle");
            loadTypedResource ("Buildings/Type6/ground_middle_2", "gMiddle");
            loadTypedResource ("Buildings/Type6/ground_right", "gRight");   
        }
            
        // Moves the whole pool, with every loaded child, by -60 in x and -20 in y.
        collectedTiles.transform.position += new Vector3 (-60, -20, 0);

        // After six addTileType calls this is 7, one more than the number of types, unlike the
        // base value.
        return typeCounter;
    }
}
