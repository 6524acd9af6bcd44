using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset engine with the example's prefabs, and fails if a script threw
/// inside the loop.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Host.Reset();
        Host.PrefabMaker = Scenes.Prefab;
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
