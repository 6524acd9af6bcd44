using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset engine with the example's prefabs and one sequence of random
/// numbers, and fails if a script threw inside the loop.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Host.Reset();
        UnityEngine.Random.InitState(1);
        Host.PrefabMaker = Scenes.Prefab;
    }

    /// <summary>Loads a scene of the example's scene list, with what extra adds to it, and runs its first frame.</summary>
    protected static void Load(string scene, Action extra = null)
    {
        Scenes.Register();
        Host.Scene(scene, () =>
        {
            Scenes.List[scene]();
            extra?.Invoke();
        });
        SceneManager.LoadScene(scene);
        Host.Frames(1);
    }

    /// <summary>Makes each of the registered scenes note its name in visited as it loads.</summary>
    protected static void NoteVisits(List<string> visited, params string[] scenes)
    {
        foreach (string scene in scenes)
        {
            string name = scene;
            Host.Scene(name, () =>
            {
                visited.Add(name);
                Scenes.List[name]();
            });
        }
    }

    /// <summary>Loads a level scene and lets the tutorial overlay go.</summary>
    protected static void StartLevel(string scene, Action extra = null)
    {
        Load(scene, extra);
        Host.Touch(TouchPhase.Ended, Vector2.zero);
        Host.Frames(1);
    }

    protected static void PlayCity(Action extra = null)
    {
        StartLevel("CityScene", extra);
    }

    /// <summary>Holds the cat still where it stands: nothing but what a case moves moves it.</summary>
    protected static GameObject HoldCat()
    {
        GameObject cat = GameObject.Find("Player");
        cat.GetComponent<Rigidbody2D>().isKinematic = true;
        cat.GetComponent<PlayerHandler>().minXVelocity = 0;
        cat.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        return cat;
    }

    /// <summary>Puts the zone on the cat; the next physics step finds them overlapping.</summary>
    protected static void OnCat(GameObject zone)
    {
        zone.transform.position = GameObject.Find("Player").transform.position;
        Host.Frames(1);
    }

    /// <summary>Ends the run in the killzone with the cat held at x, and returns the death menu that this shows.</summary>
    protected static GameObject EndRunAt(float x)
    {
        GameObject cat = HoldCat();
        cat.transform.position = new Vector3(x, 2.3f, 0);
        Host.Frames(1);
        OnCat(GameObject.Find("killzone"));
        return GameObject.FindGameObjectWithTag("ContinueRunQuestionPan").GetComponent<RespawnHandler>().deathMenu;
    }

    /// <summary>Saves the time of the next gift, minutes from now.</summary>
    protected static void NextGiftIn(int minutes)
    {
        ScoreHandler.saveVal("ngt", DateTime.Now.AddMinutes(minutes).ToBinary().ToString());
    }

    public virtual void Dispose()
    {
        Assert.Empty(Host.Errors);
    }
}
