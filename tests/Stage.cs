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

    public virtual void Dispose()
    {
        Assert.Empty(Host.Errors);
    }
}
