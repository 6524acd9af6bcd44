/*
 * Hides itself on Start when LevelLocker.checkLevel returns true for its level type. OpenIt
 * unlocks a fixed block of four level ids for the Halloween or Winter type, refreshes the level
 * lockers and hides itself.
 */
using UnityEngine;

public class GiftLevel : MonoBehaviour {

    public LevelType levelType;

	// Use this for initialization
    void Start()
    {
        Debug.Log(" Gift Level called : " + levelType.ToString());
        if (LevelLocker.checkLevel(this.levelType))
        {
            Debug.Log(" Gift Level called :  Disable This!");
            this.gameObject.SetActive(false);
        }
    }
	
    /// <summary>
    /// For any other level type, only an error is logged, yet the lockers are still refreshed and
    /// the object is still hidden.
    /// </summary>
    public void OpenIt()
    {
        if (this.levelType == LevelType.Halloween)
        {
            Opener.openAccessLevel(51);
            Opener.openAccessLevel(52);
            Opener.openAccessLevel(53);
            Opener.openAccessLevel(54);
        }
        else if (this.levelType == LevelType.Winter)
        {
            Opener.openAccessLevel(55);
            Opener.openAccessLevel(56);
            Opener.openAccessLevel(57);
            Opener.openAccessLevel(58);
        }
        else
        {
            Debug.LogError("Error level type for gift!");
        }
        LevelLocker.RefreshLevelLockers();
        gameObject.SetActive(false);
    }
}
