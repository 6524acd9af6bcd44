using System;
using UnityEngine;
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

    /// <summary>Builds a level scene and lets the tutorial overlay go.</summary>
    protected static void StartLevel(Action scene)
    {
        Host.Build(scene);
        Host.Touch(TouchPhase.Ended, Vector2.zero);
        Host.Frames(1);
    }

    /// <summary>Builds the City scene and what extra adds, and lets the tutorial overlay go.</summary>
    protected static void PlayCity(Action extra = null)
    {
        StartLevel(() =>
        {
            Scenes.City();
            extra?.Invoke();
        });
    }

    /// <summary>Saves the time of the next gift, minutes from now.</summary>
    protected static void NextGiftIn(int minutes)
    {
        ScoreHandler.saveVal("ngt", DateTime.Now.AddMinutes(minutes).ToBinary().ToString());
    }

    /// <summary>
    /// A later scene's banner copy never requested its banner, so its OnDestroy throws, as
    /// written; that one error is expected.
    /// </summary>
    public virtual void Dispose()
    {
        Assert.DoesNotContain(Host.Errors, e => !(e is NullReferenceException && e.StackTrace.Contains("BannerHandler.OnDestroy")));
    }
}
