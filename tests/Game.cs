using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine is global state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scene on a fresh data folder and plays it as a player would.
/// </summary>
static class Game
{
    public static string NewFolder() { return Path.Combine(Path.GetTempPath(), "ninja-tests", Guid.NewGuid().ToString("N")); }

    /// <summary>Stores the given PlayerPrefs in the folder, then launches to the menu.</summary>
    public static string Launch(string data = null, params (string key, int value)[] prefs)
    {
        data = data ?? NewFolder();
        Application.persistentDataPath = data;
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        Engine.Log.Clear();
        GameScene.Load(data);
        Wait(5);
        return data;
    }

    public static void Wait(float seconds) { Engine.Run(seconds); }

    public static void Click(string name) { Assert.Equal("", Program.Click(name)); }

    public static void Press(params KeyCode[] keys) { Input.Press(keys); Wait(0.02f); }

    public static bool Logged(string text) { return Engine.Log.Any(l => l != null && l.Contains(text)); }

    public static int Count(string text) { return Engine.Log.Count(l => l != null && l.Contains(text)); }

    public static GameManager Manager { get { return GameManager.Instance; } }

    public static T Find<T>() where T : Component
    {
        return Engine.Objects.Select(g => g.GetComponent<T>()).First(c => c != null);
    }

    public static GameObject Named(string name) { return Engine.Objects.First(g => g.name == name); }

    /// <summary>Play, and on the session's first game sit through the intro.</summary>
    public static void StartRun()
    {
        Click("Play");
        for (int i = 0; i < 100 && Manager.gameState != GameManager.GameState.preGame; i++) Wait(0.1f);
        Assert.Equal(GameManager.GameState.preGame, Manager.gameState);
        // the player is frozen 0.1 s into the tutorial, which would stop a dash started before
        Wait(0.5f);
    }

    /// <summary>Strikes the next enemy with its colour: the gate with both.</summary>
    public static void Strike()
    {
        for (int i = 0; i < 100 && SpawnManager.Instance.GetNextEnemy() == null; i++) Wait(0.1f);
        AttackColor color = SpawnManager.Instance.GetNextEnemy().attackColor;
        if (color == AttackColor.Both) Press(KeyCode.LeftArrow, KeyCode.RightArrow);
        else Press(color == AttackColor.Blue ? KeyCode.LeftArrow : KeyCode.RightArrow);
        Wait(0.8f);
    }

    /// <summary>Stands still until the floor catches the player and the run's end shows.</summary>
    public static void Lose()
    {
        for (int i = 0; i < 60 && Manager.gameState != GameManager.GameState.gameOver; i++) Wait(1);
        Assert.Equal(GameManager.GameState.gameOver, Manager.gameState);
        Wait(2);
    }

    public static string Screen() { return Program.Screen(); }
}
