/*
 * Builds the pool of level pieces by instantiating Resources prefabs under named containers below
 * the scene object "tiles". loadLevel must come first: it sets collectedTiles, requests a top
 * banner when BannerHandler.instance exists, then calls the virtual loadLevelInternal that each
 * level's loader overrides. addTileType creates the next "TypeN" container and stores its name in
 * lastType. The shorter loadTypedResource overloads therefore always fill the most recently added
 * type.
 */
using UnityEngine;
using System;

public class LevelLoader : MonoBehaviour {
    protected GameObject collectedTiles;

    string lastType;
    /// <summary>
    /// Next type number; after two addTileType calls it is 3.
    /// </summary>
    protected int typeCounter = 1;

    protected void loadTypedResource(string resourceName, string typeName, string parentName, string objectName) {
        loadResource (resourceName,collectedTiles.transform.FindChild (typeName).transform.FindChild(parentName).transform,objectName);
    }

    protected void loadTypedResource(string resourceName, string parentName, string objectName) {
        loadTypedResource(resourceName,lastType,  parentName, objectName);
    }

    protected void loadTypedResource(string resourceName, string parentName) {
        // Each piece is named after its type, e.g. "Type1".
        loadTypedResource(resourceName,lastType,  parentName, lastType);
    }

    protected void loadResource(string resourceName, Transform parent, string objectName) {
        // Failures are logged, not thrown, so one missing prefab does not stop the rest of the
        // load.
        try {
            GameObject loaded;
            loaded = Instantiate(Resources.Load(resourceName, typeof(GameObject))) as GameObject;
            loaded.transform.parent = parent;
            // With null, Unity's default clone name is kept.
            if (objectName != null) {
                loaded.name = objectName;
            }
        } catch (Exception e) {
            Debug.Log("Error when instantiating : "+resourceName+" : "+e.ToString());
        }
    }

    protected void loadResource(string resourceName, string parentName) {
        loadResource (resourceName, collectedTiles.transform.FindChild (parentName).transform ,null);
    }

    protected void addTileType(string type) {
        lastType = "Type" + typeCounter;
        string tmpGroundPath = type + "TileType";

        GameObject tileType = Instantiate (Resources.Load (tmpGroundPath, typeof(GameObject))) as GameObject;
        tileType.transform.parent = collectedTiles.transform;
        tileType.name = lastType;
        tileType.transform.position = new Vector2(0,0);
		typeCounter++;
    }

    public int loadLevel() {
        Debug.Log ("LevelLoader.loadLevel called");
        
        collectedTiles = GameObject.Find ("tiles");

        if (BannerHandler.instance != null) {
            BannerHandler.instance.RequestBanner(GoogleMobileAds.Api.AdPosition.Top);
        }

        return loadLevelInternal ();
    }

    protected virtual int loadLevelInternal() {
        // Number of types added so far: typeCounter 3 gives 2.
        return typeCounter - 1;
    }
}
