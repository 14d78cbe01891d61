/*
 * Plays rounds of the game scene through typed lines and checks the resulting text screen. Each
 * test begins in the main menu, set up by Session's constructor, and this class's constructor then
 * clicks New Game and runs one more frame so the game scene's scripts have started. Player one
 * presses W, A, S or D, found from an arrow's tag through PlayerOneKey. Player two presses the
 * arrow keys whose names equal those tags. Play returns what was printed, so sounds are checked in
 * its result.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameTests : Session
{
    public GameTests()
    {
        StartGame();
    }

    private static string Type
    {
        // The current object type as the game controller reports it, spelled as in the sprite and
        // prefab names.
        get { return GameController.CurrentAssembleObjectType.ToString(); }
    }

    private static string Sprite(string tag)
    {
        return Find(tag).GetComponent<SpriteRenderer>().sprite.name;
    }

    [Fact]
    public void ARoundStartsWithAHiddenPieceArrowsAndFadedClones()
    {
        var pieces = Find("PlayerOneController").transform;
        Assert.Equal(Type + " missing piece(Clone)", pieces.GetChild(0).gameObject.name);
        Assert.False(pieces.GetChild(0).gameObject.activeInHierarchy);
        var arrows = Arrows();
        Assert.InRange(arrows.Count, 1, 3);
        Assert.DoesNotContain(Screen, line => line.EndsWith("alpha 0.4"));
        Play("wait 20");
        // Each clone stands where its arrow does, moved from player one (-9, 0) to player two (9, 0).
        var clones = Screen.Where(line => line.EndsWith("alpha 0.4")).Select(line => Regex.Replace(line.Replace("(Clone)", ""), @"at \((\S+),", m => "at (" + (float.Parse(m.Groups[1].Value) - 18) + ","));
        Assert.Equal(Screen.Where(line => line.Contains("arrow(Clone) at (-")).Select(line => line.Replace("(Clone)", "") + ", alpha 0.4"), clones);
        Assert.Contains("PlayerTwo at (9, 0): " + Type + " 0", Screen);
        Assert.Contains("PlayerOnePanel: active True", Screen);
        Assert.Contains("PlayerTwoPanel: active False", Screen);
    }

    [Fact]
    public void PlayerOneTakesApartThenPlayerTwoRebuildsInReverse()
    {
        while (Arrows().Count < 3)
        {
            // A Space on each of two frames ends the game, Return starts a new one and the empty
            // line lets it start. New puzzles are therefore drawn until one has three arrows.
            Play("Space", "Space", "Return", "");
        }
        var arrows = Arrows();
        Play("wait 20");
        var playerOne = Find("PlayerOne").GetComponent<SpriteRenderer>();
        for (var i = 1; i <= 3; i++)
        {
            // Player one presses the letter for each arrow in child order, and the sprite is
            // expected to step from 'taken apart 1' to 'taken apart 3'.
            Play(PlayerOneKey[arrows[i - 1]]);
            Assert.Equal("taken apart " + i, playerOne.sprite.name);
        }
        Assert.Equal(Type + " missing piece(Clone) at (-9, 0): " + Type + " missing piece", Screen.Last(line => line.Contains("piece")));
        Assert.DoesNotContain(Screen, line => line.StartsWith("PlayerOne at"));
        Assert.Contains("PlayerOneSpaceReady: Press Space", Screen);
        Play("Space");
        Assert.Contains("PlayerTwoPanel: active True", Screen);
        Assert.DoesNotContain("PlayerOneSpaceReady: Press Space", Screen);
        for (var i = 1; i <= 3; i++)
        {
            // Player two presses the arrow keys in reverse order, and one faded clone is expected
            // to vanish with each key: 2 left, then 1, then 0.
            Play(arrows[3 - i]);
            Assert.Equal(Type + " " + i, Sprite("PlayerTwo"));
            Assert.Equal(3 - i, Screen.Count(line => line.EndsWith("alpha 0.4")));
        }
        Assert.Contains("PlayerTwoSpaceReady: Press Space", Screen);
        Assert.Contains("sound: round end", Play("Space"));
        Assert.Contains("PlayerOnePanel: active True", Screen);
    }

    [Theory]
    [InlineData("missing direction", "Player One Lost!")]
    [InlineData("Space Space", "Player One Lost!")]
    [InlineData("wrong key", "Player Two Lost!")]
    [InlineData("key after the last", "Player Two Lost!")]
    public void AWrongMoveEndsTheGame(string move, string message)
    {
        var arrows = Arrows();
        if (move == "missing direction")
        {
            // A letter whose direction is not among the arrows.
            Play(PlayerOneKey[PlayerOneKey.Keys.First(tag => !arrows.Contains(tag))]);
        }
        else if (move == "Space Space")
        {
            Play("Space", "Space");
        }
        else
        {
            arrows.ForEach(arrow => Play(PlayerOneKey[arrow]));
            Play("Space");
            if (move == "wrong key")
            {
                // Player two has to begin with the last arrow, so any other arrow key is wrong.
                Play(PlayerOneKey.Keys.First(tag => tag != arrows.Last()));
            }
            else
            {
                Enumerable.Reverse(arrows).ToList().ForEach(arrow => Play(arrow));
                // Every piece is already back, so an extra arrow key before Space loses.
                Play("UpArrow");
            }
        }
        Assert.Contains("LostPlayer: " + message, Screen);
        // No round was completed in any case, so the score stays 0.
        Assert.Contains("Score: You repaired 0 objects.", Screen);
    }

    [Fact]
    public void RoundsCountRepairsResetTheTimerAndRaiseTheDifficultyAfterFive()
    {
        for (var round = 1; round <= 5; round++)
        {
            Assert.Equal(1, Game.Difficulty);
            PlayRound();
            Play("");
            Assert.DoesNotContain(Screen, line => line.StartsWith("LostPlayer"));
            // The slider is expected back at 100, with at most 0.2 gone since then.
            Assert.InRange(Game.TimeSlider.value, 99.8f, 100f);
            Assert.Equal(Type + " missing piece(Clone)", Find("PlayerOneController").transform.GetChild(0).gameObject.name);
        }
        Assert.Equal(2, Game.Difficulty);
        // Difficulty 2 is expected to give 2 to 4 arrows, one more than the 1 to 3 checked at
        // difficulty 1.
        Assert.InRange(Arrows().Count, 2, 4);
        Play("Space", "Space");
        Assert.Contains("Score: You repaired 5 objects.", Screen);
    }

    [Fact]
    public void TheTimerFallsFasterEachStepUntilItRunsOut()
    {
        var first = Game.TimeSlider.value;
        Play("");
        var second = Game.TimeSlider.value;
        Play("");
        // Each step is expected to take more off the slider than the step before.
        Assert.True(first - second < second - Game.TimeSlider.value);
        // Counting the update in the constructor's frame, time must not have run out after 743
        // updates but must have by 763. At 0.02 s a frame, that is between 14.86 and 15.26 s.
        Play("wait 740");
        Assert.DoesNotContain("LostPlayer: Time run out!", Screen);
        Play("wait 20");
        Assert.Contains("LostPlayer: Time run out!", Screen);
        // A Slider line prints whatever its value, so a missing 'Time:' line means the Time object
        // is hidden.
        Assert.DoesNotContain(Screen, line => line.StartsWith("Time:"));
    }

    [Fact]
    public void ReturnAfterGameOverStartsANewGame()
    {
        PlayRound();
        Play("Space", "Space");
        Assert.Contains("Score: You repaired 1 objects.", Screen);
        Play("Return", "");
        Assert.DoesNotContain(Screen, line => line.StartsWith("LostPlayer"));
        // One update into the new game, the slider shows 99.98 and player one is whole again at
        // (-9, 0).
        Assert.Contains("Time: 99.98", Screen);
        Assert.Contains("PlayerOne at (-9, 0): taken apart 0", Screen);
    }
}
