using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static state (PlayerPrefs, counters, timeScale): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example host does, with nothing saved, and keeps what it prints.
public abstract class GameTest
{
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        Console.SetOut(output);
        Host.Start();
    }

    protected static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Host.Run(command);
    }

    // Opens the level from a new menu, unlocking it first if need be, and presses OK once the game has slowed.
    protected static gamemanager Play(int level)
    {
        PlayerPrefs.SetInt("LevelsCompleted", Math.Max(level, PlayerPrefs.GetInt("LevelsCompleted")));
        Host.Start();
        Run("click Play", "click Level" + (level + 1), "wait 5", "click OK");
        return gamemanager.inctance;
    }

    protected static void WaitFor(Func<bool> done, float seconds = 60)
    {
        for (float t = 0; t < seconds && !done(); t += 0.02f)
            Engine.Frame(0.02f);
        Assert.True(done());
    }

    protected static GameObject Find(string name) => GameObject.Find(name);
}
