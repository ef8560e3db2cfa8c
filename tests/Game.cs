using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the game on the example's scene and host, as a new run of the program would: its own PlayerPrefs file,
// and no event handlers left over from an earlier game.
public static class Game
{
    /// <summary>
    /// Host runs wire before the game reads PlayerPrefs, so prefs set there count as saved by an
    /// earlier run.
    /// </summary>
    public static Host Start(Action<GameManager> wire = null)
    {
        // Clearing the private static instance makes the next game build a new EventManager, so
        // handlers added by an earlier test never fire here.
        typeof(EventManager).GetProperty("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // A fresh temporary file per game, so scores and modes saved by one test are not read by
        // the next.
        PlayerPrefs.FilePath = Path.GetTempFileName();
        return new Host(wire);
    }

    // Every floor gets this component, at every level.
    public static Action<GameManager> Weigh(ComponentType type)
    {
        return game => game.floorManager.floorInfo.ForEach(info => info.ComponentWeights = new List<ComponentWeight>() { new ComponentWeight() { type = type, weight = 1 } });
    }

    public static void Electrify(GameManager game) => Weigh(ComponentType.Electricity)(game);
}
