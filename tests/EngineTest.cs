/*
 * Sets up and clears the process-wide state that every test touches. The constructor runs before a
 * test and Dispose after it, and both reset Host. Because persistentDataPath, Device, Host and
 * Console output are statics, the assembly attribute turns off parallel runs.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world, its own data folder, online, and reads the log.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter stdout = Console.Out;

    protected EngineTest()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Device.folder = null;
        Device.packages = "";
        Host.Reset();
        FightGameData.Instance.mGameData = new GameInitD.GameInitData();
        Console.SetOut(log);
    }

    public virtual void Dispose()
    {
        Console.SetOut(stdout);
        Host.Reset();
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
    }

    protected static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        // Every GameObject already has its Transform, so that type returns go.transform rather
        // than adding a second one.
        return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
    }
}
