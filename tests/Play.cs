using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Opens a scene through the start program's own builders and plays it with its typed commands.
/// </summary>
public abstract class Play
{
    private static readonly string[] directions = { "up", "left", "down", "right" };
    private static readonly string[][] keys =
    {
        new[] { "W", "A", "S", "D" },
        new[] { "UpArrow", "LeftArrow", "DownArrow", "RightArrow" },
    };

    /// <summary>
    /// What the stand-in wrote: scenes, sounds, triggers and analytics events.
    /// </summary>
    protected StringWriter log = new StringWriter();

    protected void Open(int scene)
    {
        Console.SetOut(log);
        Scenes.Open(scene);
    }

    protected static void Do(string command)
    {
        Assert.True(Program.Command(command), command);
    }

    protected static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static string Sprite(GameObject arrow)
    {
        return arrow.GetComponent<Image>().sprite.name;
    }

    /// <summary>
    /// The arrows of player 1 or 2, or of the single-player scene for player 0.
    /// </summary>
    protected static GameObject[] Arrows(int player)
    {
        return player == 1 ? Find<ButtonSequence1>("Sequence 1").sequenceP1
            : player == 2 ? Find<ButtonSequence2>("Sequence 2").sequenceP2
            : Find<ButtonSequence>("Image Generator").sequence;
    }

    /// <summary>
    /// The key for an arrow: W A S D for player 1 and the single player, arrow keys for player 2.
    /// </summary>
    protected static string Key(int player, GameObject arrow)
    {
        return keys[player == 2 ? 1 : 0][Array.IndexOf(directions, Sprite(arrow))];
    }

    protected static void Type(int player)
    {
        foreach (GameObject arrow in Arrows(player))
        {
            Do("press " + Key(player, arrow));
        }
    }

    /// <summary>
    /// Any key, then the countdown up to GO.
    /// </summary>
    protected static void StartRound()
    {
        Do("press LeftControl");
        Do("wait 3.1");
    }

    /// <summary>
    /// Waits for the sweeping handle to stand a frame's sweep inside the hit zone, then fires.
    /// </summary>
    protected static void FireInZone(string aimBar, string key)
    {
        Scrollbar bar = Find<Scrollbar>(aimBar);
        do
        {
            Engine.Frame();
        }
        while (bar.value < 0.46f || bar.value > 0.54f);
        Do("press " + key);
    }

    protected static void WinRound(int player)
    {
        StartRound();
        Type(player);
        FireInZone("Aim Bar " + player, player == 1 ? "Space" : "Return");
        Do("wait 3.6");
    }
}
