using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, with its own PlayerPrefs file: scenes and prefabs
/// registered, scene 0 loaded.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected GameTest()
    {
        EngineHost.Reset();
        EngineHost.PlayerPrefsPath = prefs;
        LevelManager.gamePaused = false;
        BaseCharacterAbilities.lightOn = false;
        Scenes.Register();
        EngineHost.LoadScene(0);
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(command);
        }
    }

    protected static string Show(string name = null) { return Program.Show(name); }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    public void Dispose() { File.Delete(prefs); }
}
