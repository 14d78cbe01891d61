using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does and plays typed lines through it.
public abstract class Session
{
    protected static readonly Dictionary<string, string> PlayerOneKey = new Dictionary<string, string>
    {
        { "UpArrow", "W" }, { "DownArrow", "S" }, { "RightArrow", "D" }, { "LeftArrow", "A" }
    };

    private readonly StringWriter output = new StringWriter();

    protected Session()
    {
        Console.SetOut(output);
        Program.RegisterScenes();
        PlayerLoop.Start("MainMenu");
        PlayerLoop.Frame();
    }

    protected static List<string> Screen
    {
        get { return PlayerLoop.Screen(); }
    }

    protected static GameController Game
    {
        get { return Find("PlayerOneController").GetComponent<PlayerOneController>().GameController; }
    }

    protected static GameObject Find(string tag)
    {
        return GameObject.FindGameObjectWithTag(tag);
    }

    // What the lines printed, the screen aside.
    protected string Play(params string[] lines)
    {
        var start = output.ToString().Length;
        foreach (var line in lines)
        {
            Program.Play(line);
        }
        return output.ToString().Substring(start);
    }

    protected void StartGame()
    {
        Play("click NewGame", "");
    }

    // The tags of player one's arrows, in the order they are removed.
    protected static List<string> Arrows()
    {
        var player = Find("PlayerOne").transform;
        return Enumerable.Range(0, player.childCount).Select(i => player.GetChild(i).gameObject.tag).ToList();
    }

    protected void PlayRound()
    {
        var arrows = Arrows();
        arrows.ForEach(arrow => Play(PlayerOneKey[arrow]));
        Play("Space");
        Enumerable.Reverse(arrows).ToList().ForEach(arrow => Play(arrow));
        Play("Space");
    }
}
