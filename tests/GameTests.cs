/*
 * Tests that play the game by feeding lines to Program.Type, exactly as typed input, and check the
 * lines printed by the stub player loop or the positions of live objects. Each test starts from a
 * freshly loaded credits scene. Most tests press a key twice: the first loads GAME and the second
 * starts the countdown. FirstWalls then waits for the first wall pair and uses the printed door
 * lines to steer each player into or out of its gap.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Each test plays the start's own scenes from the credits, typing as a player would.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so Load wipes the previous test's objects and
    /// coroutines before credits are rebuilt.
    /// </summary>
    public GameTests() => Program.Start();

    // Returns what the start printed for the typed lines.
    static string Type(params string[] lines)
    {
        var printed = new StringWriter();
        // Output is redirected on every call, so the returned text holds only what these lines
        // printed.
        Console.SetOut(printed);
        foreach (var line in lines)
            Program.Type(line);
        return printed.ToString();
    }

    // Starts the game and, once the first walls show their gaps, takes one frame for each player
    // to move into its gap (dodge) or out of it.
    static string FirstWalls(bool redDodges, bool blueDodges)
    {
        // "wait 4.3" is 258 frames, which reaches past the first wall pair; test 485 shows the
        // pair appears about 4.27 seconds after the countdown key.
        var spawned = Type("x", "x", "wait 4.3");
        // The first match is taken as red's gap and the second as blue's, matching the created
        // order in test 519.
        var gaps = Regex.Matches(spawned, @"doors(\d) hidden");
        Type(Steer(gaps[0].Groups[1].Value, redDodges, "w", "s"), Steer(gaps[1].Groups[1].Value, blueDodges, "up", "down"));
        return spawned;
    }

    /// <summary>
    /// Door i sits at lane i of its half, and each player starts in lane 1. With dodge, gap 2 gives
    /// the up key, gap 0 gives down, and gap 1 gives one keyless frame, since 0.02 s rounds to 1
    /// frame. Without dodge, gap 1 gives down and the other gaps leave the player where it is.
    /// </summary>
    static string Steer(string gap, bool dodge, string up, string down) =>
        dodge && gap == "2" ? up : (dodge ? gap == "0" : gap == "1") ? down : "wait 0.02";

    [Fact]
    public void CreditsScrollLeftUntilAKeyLoadsTheGame()
    {
        Assert.Contains("credits at (-180.00, 0.00, 0.00)", Type("wait 1", "look"));
        Assert.Contains("scene GAME loaded", Type("x"));
        Assert.DoesNotContain("credits", Type("look"));
    }

    [Fact]
    public void TheFirstKeyCountsDownToMusicAndWalls()
    {
        Type("x");
        // With no key pressed, the countdown does not start, so nothing is printed.
        Assert.Equal("", Type("wait 5"));
        Assert.StartsWith(@"5.00 initialTexts0 hidden
5.00 initialTexts1 shown
6.50 initialTexts1 hidden
6.50 initialTexts2 shown
8.00 initialTexts2 hidden
8.00 initialTexts3 shown
8.75 initialTexts3 hidden
8.75 initialTexts4 shown
9.25 initialTexts4 hidden
9.25 REDplayerText hidden
9.25 BLUEplayerText hidden
9.25 music plays
9.27 redWallPrefab(Clone) created
9.27 blueWallPrefab(Clone) created
", Type("x", "wait 4.3"));
    }

    [Fact]
    public void ASecondManagerDestroysItselfAndTheFirstPlaysOn()
    {
        Type("x");
        var first = GameManager.instance;
        var second = new GameObject("second").AddComponent<GameManager>();
        Type("wait 0.1");
        Assert.Same(first, GameManager.instance);
        // Uses the overloaded ==, under which a destroyed object equals null; the reference itself
        // is not null.
        Assert.True(second == null);
        Assert.Contains("initialTexts1 shown", Type("x"));
    }

    [Fact]
    public void WallPairsComeSoonerAndTravelFaster()
    {
        FirstWalls(true, true);
        var second = Type("wait 3", "look");
        Assert.Contains("7.28 redWallPrefab(Clone) created\n7.28 blueWallPrefab(Clone) created", second);
        Assert.Contains("redWallPrefab(Clone) at (-2.60, 2.00, 0.00)", second);
        Assert.Contains("blueWallPrefab(Clone) at (24.53, -2.00, 0.00)", second);
        Assert.DoesNotContain("Prefab at", second);
        Assert.Contains("10.15 redWallPrefab(Clone) created", Type("wait 3"));
    }

    [Fact]
    public void EachWallHidesOneOfItsOwnDoors()
    {
        var shown = Type("x", "x", "wait 7.3", "look");
        Assert.Equal(4, Regex.Matches(shown, @"doors\d hidden").Count);
        Assert.Equal(8, Regex.Matches(shown, @"doors\d at").Count);
    }

    [Fact]
    public void TheDestroyerTakesWallsWithTheirDoors()
    {
        FirstWalls(true, true);
        var passed = Type("wait 4", "look");
        Assert.Contains("8.08 redWallPrefab(Clone) destroyed\n8.08 blueWallPrefab(Clone) destroyed", passed);
        Assert.DoesNotContain("DeadText", passed);
        Assert.Equal(4, Regex.Matches(passed, @"doors\d at").Count);
    }

    [Fact]
    public void PlayersMoveOneLaneAtATimeWithinTheEdges()
    {
        Type("x", "x");
        var top = GameManager.instance.topPlayer.transform;
        var bot = GameManager.instance.botPlayer.transform;
        Type("w", "s");
        Assert.Equal(3f, top.position.y);
        // An s in the frame right after w leaves red at 3. Then w at the top lane, followed by s,
        // brings red to 2, and down twice stops blue at the bottom edge of -3.
        Type("wait 0.2", "w", "s", "down", "wait 0.2", "down");
        Assert.Equal(2f, top.position.y);
        Assert.Equal(-3f, bot.position.y);
    }

    [Fact]
    public void ACrashShowsWhoLostAndStopsEveryWall()
    {
        FirstWalls(false, true);
        var crash = Type("wait 5", "look");
        Assert.Contains("7.55 topDeadText shown\n7.55 resetText shown\n", crash);
        Assert.DoesNotContain("bothDeadText", crash);
        Assert.Contains("redWallPrefab(Clone) at (-4.55, 2.00, 0.00)", crash);
    }

    [Fact]
    public void ASecondCrashShowsBothLostAndAnyKeyStartsAfresh()
    {
        var countdown = FirstWalls(false, false);
        Assert.Contains("7.55 topDeadText shown\n7.55 resetText shown\n7.55 topDeadText hidden\n7.55 bothDeadText shown\n", Type("wait 3.5"));
        var old = GameManager.instance;
        var again = Type("x", "x", "wait 4.3");
        Assert.True(old == null && GameManager.instance != null);
        Assert.Equal(2f, GameManager.instance.topPlayer.transform.position.y);
        // Door lines are dropped so that only the countdown and wall timing must repeat the first
        // run.
        Assert.Equal(Regex.Replace(countdown, ".*doors.*\n", ""), Regex.Replace(again, ".*doors.*\n", ""));
    }

    [Fact]
    public void TheFirstTextPulsesBetweenItsBounds()
    {
        Type("x");
        var scale = GameManager.instance.initialTexts[0].transform;
        Type("wait 0.3");
        Assert.Equal(1.196, scale.localScale.x, 3);
        Type("wait 0.7");
        Assert.Equal(0.792, scale.localScale.x, 3);
        Type("wait 0.05");
        Assert.Equal(0.808, scale.localScale.x, 3);
    }
}
