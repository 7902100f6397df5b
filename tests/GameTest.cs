using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, with its own PlayerPrefs file: scenes and prefabs
/// registered, scene 0 loaded. Commands are the example's.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected GameTest()
    {
        Restart();
    }

    /// <summary>Starts the program again, keeping the PlayerPrefs file.</summary>
    protected void Restart()
    {
        EngineHost.Reset();
        EngineHost.PlayerPrefsPath = prefs;
        LevelManager.gamePaused = false;
        BaseCharacterAbilities.lightOn = false;
        Scenes.Register();
        EngineHost.LoadScene(0);
        Run("wait 0.1");
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(command);
        }
    }

    /// <summary>From the menu into Level 1, with the dial started.</summary>
    protected static void NewGame()
    {
        Run("click New game", "wait 1");
    }

    protected static string Show(string name = null) { return Program.Show(name); }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    protected static PlayerScript Player { get { return UnityEngine.Object.FindObjectOfType<PlayerScript>(); } }

    /// <summary>Puts an object where a test needs it, as the level designer would.</summary>
    protected static void Place(string name, float x, float y)
    {
        Find(name).transform.position = new Vector3(x, y, 0);
    }

    /// <summary>The screen x of a world x, with the camera where it is now.</summary>
    protected static float ScreenX(float worldX)
    {
        return Camera.main.WorldToScreenPoint(new Vector3(worldX, 0, 0)).x;
    }

    public void Dispose() { File.Delete(prefs); }
}
