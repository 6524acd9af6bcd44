/*
 * Registers the Winter City resources after the base loader has run: blank tiles, blank patterns
 * and roof props, then six building tile types, then it shifts the collected tiles and returns the
 * type count. Each building's typed loads, and the window helper that follows them, are issued
 * after that building's addTileType call and before the next one. Repeated paths are loaded a
 * fixed number of times in loops.
 */
using UnityEngine;

public class LevelLoaderWinterCity: LevelLoader {
	/// <summary>
	/// base.loadLevelInternal runs first, so its loads come before all of these; its return value
	/// is discarded.
	/// </summary>
	protected override int loadLevelInternal ()
	{
		Debug.Log ("LevelLoaderWinterCity.loadLevel called");
		//load base blank 
		base.loadLevelInternal ();

		//fiil with blank tile
		for (int i = 0; i < 24; i++)
		{
			// The same blank resource is loaded 24 times into gBlank.
			loadResource("blank","gBlank");
		}

		// Five small and six medium blank patterns, all in gBlankPattern.
		loadResource ("Blank Patterns/Winter City/bps_light1_r","gBlankPattern");
		loadResource ("Blank Patterns/Winter City/bps_light2_l","gBlankPattern");
		loadResource ("Blank Patterns/Winter City/bps_light3_r","gBlankPattern");
		loadResource ("Blank Patterns/Winter City/bps_light4_l","gBlankPattern");
		loadResource ("Blank Patterns/Winter City/bps_support1","gBlankPattern");
		
		loadResource ("Blank Patterns/Winter City/bpm_tree1","gBlankPattern");
		loadResource ("Blank Patterns/Winter City/bpm_tree2","gBlankPattern");
		loadResource ("Blank Patterns/Winter City/bpm_tree3","gBlankPattern");
		loadResource ("Blank Patterns/Winter City/bpm_tree4","gBlankPattern");
		loadResource ("Blank Patterns/Winter City/bpm_tree5","gBlankPattern");
		loadResource ("Blank Patterns/Winter City/bpm_tree6","gBlankPattern");

		// Ten untyped roof prop loads into gCommonRoofElements: tube3 is loaded three times, and
		// Antenn3 twice, here and again after SnowHeap.
		loadResource("Common/Roof Elements/Antenn1", "gCommonRoofElements");
		loadResource("Common/Roof Elements/Antenn2", "gCommonRoofElements");
		loadResource("Common/Roof Elements/Antenn3", "gCommonRoofElements");
		loadResource("Common/Roof Elements/tube1", "gCommonRoofElements");
		for (int i=0; i<3; i++)
		{
			loadResource("Common/Roof Elements/tube3", "gCommonRoofElements");
		}
		loadResource("Common/Roof Elements/SnowMan", "gCommonRoofElements");
		loadResource("Common/Roof Elements/SnowHeap", "gCommonRoofElements");
		loadResource("Common/Roof Elements/Antenn3", "gCommonRoofElements");
		
		// Type7: ten passes of left, middle, middle, right give 40 typed loads, with 10 left, 20
		// middle and 10 right.
		addTileType("full");
		for (int i=0; i<10; i++)
		{
			loadTypedResource("Buildings/Type7/ground_left","gLeft");
			loadTypedResource("Buildings/Type7/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type7/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type7/ground_right","gRight");
		}
		grayHouseWindowsAndRoofs ();

		// Type8 adds ground_left_1, so each of its ten passes loads two left pieces: 20 left, 20
		// middle, 10 right.
		addTileType("full");
		for (int i=0; i<10; i++)
		{
			loadTypedResource("Buildings/Type8/ground_left","gLeft");
			loadTypedResource("Buildings/Type8/ground_left_1","gLeft");
			loadTypedResource("Buildings/Type8/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type8/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type8/ground_right","gRight");
		}
		grayHouseWindowsAndRoofs ();

		// Type9 has the same shape as Type7, 10 left, 20 middle, 10 right, and also uses the gray
		// window set.
		addTileType("full");
		for (int i=0; i<10; i++)
		{
			loadTypedResource("Buildings/Type9/ground_left","gLeft");
			loadTypedResource("Buildings/Type9/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type9/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type9/ground_right","gRight");
		}
		grayHouseWindowsAndRoofs ();

		// Type10 runs five passes of eight loads: 10 left, 20 middle and 10 right, with the right
		// pieces split between ground_right and ground_right_1.
		addTileType("full");
		for (int i=0; i<5; i++)
		{
			loadTypedResource("Buildings/Type10/ground_left","gLeft");
			loadTypedResource("Buildings/Type10/ground_left","gLeft");
			loadTypedResource("Buildings/Type10/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type10/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type10/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type10/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type10/ground_right","gRight");
			loadTypedResource("Buildings/Type10/ground_right_1","gRight");
		}
		yellowHouseWindowsAndRoofs ();

		// Type11 repeats Type10's pattern from its own folder but shares the Type10 windows
		// through yellowHouseWindowsAndRoofs.
		addTileType("full");
		for (int i=0; i<5; i++)
		{
			loadTypedResource("Buildings/Type11/ground_left","gLeft");
			loadTypedResource("Buildings/Type11/ground_left","gLeft");
			loadTypedResource("Buildings/Type11/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type11/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type11/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type11/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type11/ground_right","gRight");
			loadTypedResource("Buildings/Type11/ground_right_1","gRight");
		}
		yellowHouseWindowsAndRoofs ();

		// Type12 is the only "basic" type and the only one with no window helper after it. Five
		// passes give 5 left, 30 middle (20 ground_middle, 5 each of _1 and _2) and 5 right.
		addTileType("basic");
		for (int i=0; i<5; i++)
		{
			loadTypedResource("Buildings/Type12/ground_left","gLeft");
			loadTypedResource("Buildings/Type12/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type12/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type12/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type12/ground_middle","gMiddle");
			loadTypedResource("Buildings/Type12/ground_middle_1","gMiddle");
			loadTypedResource("Buildings/Type12/ground_middle_2","gMiddle");
			loadTypedResource("Buildings/Type12/ground_right","gRight");
		}

		// The shift is relative: the collected tiles move 60 left and 20 down from wherever they
		// currently stand.
		collectedTiles.transform.position = collectedTiles.transform.position + new Vector3 (-60, -20, 0);
		Debug.Log ("Loaded ground types count = " + typeCounter.ToString());

		//signs to playgames

		if (LevelLocker.checkLevel(LevelType.Winter))
		{
			// The Play Games unlock is requested only when LevelLocker reports the Winter level.
			PlayGamesActivator.unlockWinterCity();
		}

		// typeCounter is only read in this class, never written.
		return typeCounter;
	}

	/// <summary>
	/// Gray-house windows and attic pieces from the Type7 folder, used after Type7, Type8 and
	/// Type9. Two passes of 18 window loads give 36, with win2 and win7 three times per pass, and
	/// the four roof elements are loaded once.
	/// </summary>
	private void grayHouseWindowsAndRoofs()
	{
		for (int i=0; i<2; i++)
		{
			loadTypedResource("Buildings/Type7/Windows/win1","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win2","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win2","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win2","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win3","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win4","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win5","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win6","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win7","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win7","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win7","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win8","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win9","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win10","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win11","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win12","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win13","gWindowPattern");
			loadTypedResource("Buildings/Type7/Windows/win14","gWindowPattern");
		}
		
		loadTypedResource("Buildings/Type7/Roof Elements/Attic1", "gRoofElements");
		loadTypedResource("Buildings/Type7/Roof Elements/Attic2", "gRoofElements");
		loadTypedResource("Buildings/Type7/Roof Elements/Attic3", "gRoofElements");
		loadTypedResource("Buildings/Type7/Roof Elements/AtticEyes", "gRoofElements");
	}

	/// <summary>
	/// Yellow-house windows from the Type10 folder, used after Type10 and Type11: four passes of
	/// win1 to win7 give 28 loads, and no roof elements are added.
	/// </summary>
	private void yellowHouseWindowsAndRoofs()
	{
		for (int i=0; i<4; i++)
		{
			loadTypedResource("Buildings/Type10/Windows/win1","gWindowPattern");
			loadTypedResource("Buildings/Type10/Windows/win2","gWindowPattern");
			loadTypedResource("Buildings/Type10/Windows/win3","gWindowPattern");
			loadTypedResource("Buildings/Type10/Windows/win4","gWindowPattern");
			loadTypedResource("Buildings/Type10/Windows/win5","gWindowPattern");
			loadTypedResource("Buildings/Type10/Windows/win6","gWindowPattern");
			loadTypedResource("Buildings/Type10/Windows/win7","gWindowPattern");
		}
	}
}
