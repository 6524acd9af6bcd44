/*
 * Loads a scene through a temporary object that survives scene changes: it can show LoadingScene
 * first, waits a frame, loads the target asynchronously, then destroys itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager: MonoBehaviour {
	
	
	public static void Load(string name)
	{
		Load (name, true);
	}

	public static void Load(string name, bool useLoadScreen)
	{
		GameObject go = new GameObject("levelManager");
		LevelManager lm = go.AddComponent<LevelManager>();
		lm.StartCoroutine(lm.InnerLoad(name, useLoadScreen));
	}

	IEnumerator InnerLoad(string name, bool useLoadScreen)
	{
		DontDestroyOnLoad (gameObject);
		if (useLoadScreen)
		{
			SceneManager.LoadScene ("LoadingScene");
		}
		// The one-frame wait lets the LoadingScene load take effect before the async load starts.
		yield return null;
		AsyncOperation async = SceneManager.LoadSceneAsync(name);
		yield return async;
		Destroy(gameObject);
	}
}
