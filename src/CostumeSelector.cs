/*
 * Swaps the player's costume prefab under this object, choosing it from the saved costume index,
 * and then lets the new costume's character apply its gameplay setup. The path table is static, so
 * it is shared by all instances and persists across scene loads. Start rewrites entry 1 for the
 * current scene before the first selection.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class CostumeSelector : MonoBehaviour
{
	private GameObject costume;
	public static Dictionary<int, string> costumeList = new Dictionary<int,string>() {
		{1, "Characters/Standard"},
		{2, "Characters/BlueCollar"},
		{3, "Characters/PinkBow"},
		{4, "Characters/MoneyMaker"},
		{5, "Characters/Vampire"},
		{6, "Characters/Witch"},
		{7, "Characters/Ghost1"},
        {8, "Characters/Ghost2"},
    };

	void Start (){
        // Remove comes before Add because Dictionary.Add throws on an existing key.
        costumeList.Remove(1);
        if ("WinterCityScene".Equals(SceneManager.GetActiveScene().name))
        {
            costumeList.Add(1, "Characters/Santa");
        }
        else {
            costumeList.Add(1, "Characters/Standard");
        }
		reselectCostume ();
	}
	
	public void reselectCostume(){
		costume = transform.GetChild (0).gameObject;
		string costumePath;
		// An index with no table entry falls back to the standard costume path.
		if (!costumeList.TryGetValue (getCurrentCostumeIndex (), out costumePath)) {
		    costumePath = "Characters/Standard";
		}		
		selectCostume (costumePath);
		AbstractCharacter character = GetComponentInChildren<AbstractCharacter>();
		if (character != null) {
			character.initCharacter();
		} else {
			Debug.Log("Some shit with character initialization");
		}
	}
	
	public void selectCostume(string costumeName){
		// Destroy only takes effect at the end of the frame, so detaching first keeps the old
		// costume from being found by the GetComponentInChildren call that follows in
		// reselectCostume.
		transform.DetachChildren ();
		Destroy (costume);
		costume = Instantiate(Resources.Load(costumeName, typeof(GameObject))) as GameObject;
		costume.transform.parent = transform;
		costume.transform.localScale = new Vector3 (1, 1, 1);
		costume.transform.localPosition = new Vector3 (0, 0, 1);
		
		GameObject.Find("Player").GetComponent<PlayerHandler>().reanimator();
		MenuPlayerHandler menuHandler = GameObject.Find("Player").GetComponent<MenuPlayerHandler>();
		if (menuHandler != null) {
			menuHandler.reanimator();
		}
	}
	
	public static int getCurrentCostumeIndex(){
		string cCode = Opener.getCustomValue(50, "NONE");
		int cIndex = Opener.levelByCode(cCode);
		// If the saved code maps to a level that isn't opened, level 1 is opened and costume 1 is
		// used instead.
		if (!Opener.isOpened(cIndex)) {
			Opener.openAccessLevel(1);
			return 1;
		}
		return cIndex;
	}

	public static void setCurrentCostumeIndex (int index)
	{
		Opener.writeCustomValue (50, Opener.codeByLevel (index));
	}
	
	public static bool isAllOpened(){
		bool result = true;
		foreach (KeyValuePair<int, string> entry in costumeList) {
			if (!Opener.isOpened(entry.Key)) {
				result = false;
			}
		}
		return result;
	}
}
