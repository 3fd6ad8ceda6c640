using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh save folder, root objects that are destroyed afterwards, and frames
/// stepped as Unity would.
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly List<GameObject> m_roots = new List<GameObject>();

    protected SceneTest()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
    }

    /// <summary>
    /// An inactive root: add components, wire them, then SetActive(true).
    /// </summary>
    protected GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        m_roots.Add(go);
        return go;
    }

    protected static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    protected static void Frames(int count, float deltaTime = 0.1f)
    {
        for (int i = 0; i < count; i++)
            PlayerLoop.Tick(deltaTime);
    }

    protected GameProgress StartGameProgress()
    {
        GameObject go = Root("GameProgress");
        GameProgress progress = go.AddComponent<GameProgress>();
        go.SetActive(true);
        return progress;
    }

    public void Dispose()
    {
        foreach (GameObject go in m_roots)
            UnityEngine.Object.Destroy(go);
    }
}
