/*
 * Checks the main menu through typed clicks and its prop display. Each test starts in the menu,
 * because Session's constructor loads it and runs one frame, and nothing here leaves the menu
 * first.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests : Session
{
    [Fact]
    public void NewGamePlaysTheClickAndLoadsTheGameScene()
    {
        Assert.Contains("sound: click", Play("click NewGame"));
        Play("");
        Assert.Contains("PlayerOne at (-9, 0): taken apart 0", Screen);
        Assert.DoesNotContain(Screen, line => line.StartsWith("chair"));
    }

    [Fact]
    public void CreditsOpenAndClose()
    {
        Assert.Contains("sound: click", Play("click Credits"));
        Assert.Contains("Credits: Made by the developers of this game.", Screen);
        Assert.Contains("sound: click", Play("click Back"));
        Assert.DoesNotContain(Screen, line => line.StartsWith("Credits"));
    }

    [Fact]
    public void ExitQuits()
    {
        Assert.Contains("sound: click", Play("click Exit"));
        Assert.True(PlayerLoop.HasQuit);
    }

    [Fact]
    public void EachPropSpawnsOnceAtAWholeSpotAndDrifts()
    {
        // Captures each clone's name and coordinates. In the menu, only the prop clones carry
        // '(Clone)' on screen.
        var spots = Screen.Select(line => Regex.Match(line, @"^(\w+)\(Clone\) at \((\S+), (\S+)\)")).Where(m => m.Success).ToList();
        Assert.Equal(new[] { "chair", "car", "vase" }, spots.Select(m => m.Groups[1].Value));
        foreach (var spot in spots)
        {
            var (x, y) = (float.Parse(spot.Groups[2].Value), float.Parse(spot.Groups[3].Value));
            // Allows whole spots from -10 to 9 and from -5 to 4, with 0.02 of slack for drift in
            // the first frame, which the rounding check below also tolerates.
            Assert.InRange(x, -10.02f, 9.02f);
            Assert.InRange(y, -5.02f, 4.02f);
            Assert.True(System.Math.Abs(x - System.Math.Round(x)) < 0.025f && System.Math.Abs(y - System.Math.Round(y)) < 0.025f);
        }
        var before = string.Join("\n", Screen);
        Play("wait 50");
        Assert.NotEqual(before, string.Join("\n", Screen));
    }

    [Fact]
    public void MusicIsKeptWhenTheGameLoadsAndRestarts()
    {
        var music = Find("Music");
        StartGame();
        // 800 frames run the timer out, Return restarts the game and the empty frame starts the
        // new game's scripts. Music must still be the same object after both loads.
        Play("wait 800", "Return", "");
        Assert.Contains("PlayerOne at (-9, 0): taken apart 0", Screen);
        Assert.Same(music, Find("Music"));
        Assert.True(music.GetComponent<MusicController>() != null);
    }
}
