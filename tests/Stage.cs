using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset engine, and fails if a script threw inside the loop.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Host.Reset();
    }

    public virtual void Dispose()
    {
        Assert.Empty(Host.Errors);
    }
}

/// <summary>
/// Small builders for the scene objects that many scripts look up.
/// </summary>
public static class Stage
{
    /// <summary>The object whose first child's name salts the saved values.</summary>
    public static GameObject Md5()
    {
        var md5 = new GameObject("xxmd5");
        new GameObject("salt").transform.parent = md5.transform;
        return md5;
    }

    public static GameObject Object(string name, params Type[] components)
    {
        var go = new GameObject(name);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = Object(name, components);
        go.transform.parent = parent.transform;
        return go;
    }
}
