/*
 * Runs the game end to end through Program.Run. Each test builds a map text around one level and
 * feeds the program a script of input commands. It then captures what the program prints and
 * checks status lines, look grids, sound, ad and scene lines, and the saved PlayerPrefs. Map
 * stacks a surface, the level under test, two plain levels and the final level, so each saved
 * layer number points at a known level. Walk and Then build the command scripts, Capture redirects
 * the console, and Statuses keeps only the bracketed status lines that most assertions index into.
 */
using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time, each on a fresh scene with PlayerPrefs cleared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // A surface, the level under test (Layer 0, its top row at y -3), two plain levels and the
    // final level; the plain levels are 5 wide with the start point at x 2.
    const string Surface = "#####\n##O##\n##E##\n\n";
    /// <summary>
    /// D sits directly under P, so walking down from the start picks the diamond up first. With the
    /// level's only diamond taken, the door O below can be passed.
    /// </summary>
    const string Plain = "##P##\n#.D.#\n##O##\n##E##\n\n";
    /// <summary>
    /// Final has no D, so a layer built from it reports diamonds 0/0.
    /// </summary>
    const string Final = "#####\n##P##\n#####\n";
    const string Diamonds = "#DPD#\n##.##\n##O##\n##E##";
    const string Mine = "#MP.#\n##O##\n##E##";

    public GameTests()
    {
        // Every test starts from empty prefs. IsTutorialOf 1 keeps the tutorial from holding the
        // game off; the tutorial test clears it again and then sees the tutorial panel open.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("IsTutorialOf", 1);
    }

    /// <summary>
    /// Surface and Plain already end in a blank line; the added one follows the level under test,
    /// which may not end in one.
    /// </summary>
    static string Map(string layer0) => Surface + layer0 + "\n\n" + Plain + Plain + Final;

    /// <summary>
    /// The console is restored in finally even if the run throws. Empty entries are dropped, so
    /// blank output lines do not shift the indexes the tests use.
    /// </summary>
    static string[] Capture(Action run)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { run(); }
        finally { Console.SetOut(console); }
        return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// The commands become the program's input, one per line.
    /// </summary>
    static string[] Play(string layer0, params string[] commands) => Capture(() => Program.Run(Map(layer0), new StringReader(string.Join("\n", commands))));

    /// <summary>
    /// Indexes into this array count only status lines, not sound, ad, scene or grid lines.
    /// </summary>
    static string[] Statuses(string[] lines) => lines.Where(l => l.StartsWith("[")).ToArray();

    /// <summary>
    /// Walk("down", 30) gives "hold down", "wait 30", "release", "wait 300"; the long settle lets
    /// the digger come to rest on a cell before the next command.
    /// </summary>
    static string[] Walk(string key, int frames, int settle = 300) => new[] { "hold " + key, $"wait {frames}", "release", $"wait {settle}" };

    /// <summary>
    /// Flattens single commands and Walk arrays in order, so Then(Walk("left", 30), "look") yields
    /// five commands; any part that is neither a string nor a string array throws.
    /// </summary>
    static string[] Then(params object[] parts) => parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();

    [Fact]
    public void StartBuildsTheWindowAroundTheSavedLayer()
    {
        // With no LastLevel saved, the game starts on layer 0 with the digger at the Plain start
        // point.
        Assert.Contains("] Layer 0 | diamonds 1/1 | dynamite 0 | digger (2.00, -3.00)", Play(Plain)[3]);

        // Layer 3 is the Final level, hence 0/0 diamonds, and the saved DynamiteSay value of 4 is
        // shown.
        PlayerPrefs.SetInt("LastLevel", 3);
        PlayerPrefs.SetInt("DynamiteSay", 4);
        Assert.Contains("] Layer 3 | diamonds 0/0 | dynamite 4 | digger (2.00, -16.00)", Statuses(Play(Plain))[0]);
    }

    [Fact]
    public void PrepareStartScene_NextToTheEndPutsTheFinalLevelBelow()
    {
        // Layer 2 is the last plain level, so the Final level lies right below it.
        PlayerPrefs.SetInt("LastLevel", 2);
        var lines = Play(Plain, "look");
        Assert.Contains("] Layer 2 | diamonds 1/1 | dynamite 0 | digger (2.00, -11.00)", lines[3]);
        // Rows are 11 wide, with the 5-wide level padded by dots. The bottom row is the Final
        // level's top wall, right under layer 2's door and E row.
        Assert.Equal(new[] { "...##.##...", "...#...#...", "...##O##...", "...##.##...", "...##P##...", "...#.D.#...", "...##O##...", "...##E##...", "...#####..." }, lines.Skip(5).Take(9));
    }

    [Fact]
    public void TutorialWaitsUntilStartHereAndTheChoiceIsKept()
    {
        PlayerPrefs.DeleteAll();
        // The digger has not moved after walking down, since the game stays off while the tutorial
        // is open. After StartHere and a restart, the game comes up on with no panel.
        var lines = Statuses(Play(Plain, Then(Walk("down", 30), "toggle on", "tap StartHere", "tap RestartGame", "wait 2")));
        Assert.Contains("digger (2.00, -3.00) | game off | open: tutorial", lines[4]);
        Assert.Contains("game on | open: none", lines[6]);
        Assert.Contains("game on | open: none", lines[8]);
    }

    [Fact]
    public void KeysAndDragsMoveAlongTheDominantAxisAndSettleOnACell()
    {
        // Walking right from x 1 stops at x 4 against the wall at x 5. The drag with equal x and y
        // leaves the digger there, and the leftward drag brings it back to x 1.
        var lines = Statuses(Play("#P...#\n##O##\n##E##", Then(Walk("right", 40), "drag 150 150", "wait 40", "release", "wait 100", "drag -300 0", "wait 30", "release", "wait 300")));
        Assert.Contains("digger (4.00, -3.00)", lines[4]);
        Assert.Contains("digger (4.00, -3.00)", lines[8]);
        Assert.Contains("digger (1.00, -3.00)", lines[12]);
    }

    [Fact]
    public void PushingIntoSoilDigsIt()
    {
        var lines = Play("#.PSS#\n##O##\n##E##", Then(Walk("right", 60), "look"));
        // Each of the two soil cells to the right gives one dig sound; the look row shows both
        // cleared and the digger at the far end.
        Assert.Equal(2, lines.Count(l => l == "sound: play dig"));
        Assert.Contains(".#...P#....", lines);
    }

    [Fact]
    public void DiamondsCountDownAndTheLastOpensTheDoor()
    {
        // Walking left takes the diamond at x 1, so 1/2 is left. Walking right takes the other
        // one, which opens the door text; after the extra 60 frames that text has closed again.
        var lines = Statuses(Play(Diamonds, Then(Walk("left", 30, 200), Walk("right", 50, 30), "wait 60")));
        Assert.Contains("diamonds 1/2 | dynamite 0 | digger (1.00, -3.00) | game on | open: none", lines[4]);
        Assert.Contains("diamonds 0/2", lines[8]);
        Assert.Contains("open: door text", lines[7]);
        Assert.Contains("open: none", lines[9]);
    }

    [Fact]
    public void TheOpenDoorLeadsToTheNextLayerAndTheShutOneBlocks()
    {
        // With both diamonds still in place, walking down stops at y -4, one cell above the shut
        // door.
        var shut = Play(Diamonds, Then(Walk("down", 120)));
        Assert.Contains("Layer 0 | diamonds 2/2 | dynamite 0 | digger (2.00, -4.00)", shut.Last());

        // Both diamonds are taken and the digger returns to the middle cell before walking down
        // through the open door. The new layer is saved as LastLevel.
        var lines = Play(Diamonds, Then(Walk("left", 30, 200), Walk("right", 30, 300), Walk("left", 20), Walk("down", 50), "look"));
        Assert.Contains("Layer 1 | diamonds 1/1", lines.Last());
        Assert.Contains("camera y -6.0", lines);
        Assert.Equal(1, PlayerPrefs.GetInt("LastLevel"));
    }

    [Fact]
    public void ChangeLevel_IntoTheFinalLevelShowsTheEnd()
    {
        PlayerPrefs.SetInt("LastLevel", 2);
        // Walking down takes layer 2's diamond just below the start and then drops through the
        // door into the Final level, which is saved as layer 3.
        Assert.Contains("The End | diamonds 0/0", Play(Plain, Walk("down", 60)).Last());
        Assert.Equal(3, PlayerPrefs.GetInt("LastLevel"));
    }

    [Fact]
    public void ABoxAddsItsCountOnce()
    {
        // Walking back over the box's cell after picking it up adds nothing more, and the look row
        // shows the box gone.
        var lines = Play("#9P.#\n##O##\n##E##", Then(Walk("left", 30, 200), Walk("right", 10, 0), Walk("left", 30, 100), "look"));
        Assert.Contains("dynamite 9", lines.Last());
        Assert.Contains("...#.P.#...", lines);
    }

    [Fact]
    public void DynamiteCountsDownAndBlastsSoilMinesAndTheDigger()
    {
        // With no dynamite held, tapping PutDynamite leaves the count at 0.
        Assert.Contains("dynamite 0", Play(Plain, "tap PutDynamite", "wait 400").Last());

        PlayerPrefs.SetInt("DynamiteSay", 2);
        // The digger stands over a mine with soil on both sides. The charge's blast sets off that
        // mine, giving two explosions, clears the soil in reach except the left column, and the
        // blast kills the digger.
        var lines = Play("#S.PS#\n#S.MS#\n#SSSS#\n##O##\n##E##", "tap PutDynamite", "wait 100", "look", "wait 250", "look");
        Assert.Contains(lines, l => l.EndsWith(", dynamite 3"));
        Assert.Equal(2, lines.Count(l => l == "sound: play explosion"));
        Assert.Equal(new[] { "...#S...#..", "...#S...#..", "...#SP..#.." }, lines.Skip(36).Take(3));
        Assert.Contains("game off", lines.Last());
    }

    [Fact]
    public void AMineAtASpotKills()
    {
        // The first look shows the mine beside the digger; stepping onto it ends the game.
        var lines = Play(Mine, Then("look", Walk("left", 30)));
        Assert.Contains("...#MP.#...", lines);
        Assert.Contains("game off", lines.Last());
    }

    [Fact]
    public void Exp_ABlastSetsOffAMineInReach()
    {
        // Setting off the nearer mine also sets off the one beside it, so two explosions sound and
        // the look row shows both cells empty.
        var lines = Play("#MMP#\n##O##\n##E##", Then(Walk("left", 30), "look"));
        Assert.Equal(2, lines.Count(l => l == "sound: play explosion"));
        Assert.Contains("....#P..#..", lines);
    }

    [Fact]
    public void FireKills()
    {
        Assert.Contains("game off", Play("#FP.#\n##O##\n##E##", Walk("left", 30)).Last());
    }

    [Fact]
    public void AFastBlockKillsAndASlowOneIsHeld()
    {
        // A block falling three rows onto the digger kills it.
        Assert.Contains("game off", Play("##X##\n##.##\n##.##\n##P##\n##O##\n##E##", "wait 60").Last());

        // A block resting right above the digger stays held. Once the digger steps right, the
        // block drops beside it without ending the game.
        var lines = Play("##X##\n#.P.#\n#####\n##O##\n##E##", Then("wait 120", "look", Walk("right", 20), "look"));
        Assert.Contains("game on", lines.Last());
        Assert.Equal(new[] { "...##X##...", "...#.P.#..." }, lines.Skip(9).Take(2));
        Assert.Contains("..#.XP#....", lines);
    }

    [Fact]
    public void WaterStopsTheDigger()
    {
        // The same drag ends one cell shorter over water than over open floor.
        Assert.Contains("digger (5.00, -3.00)", Play("##PWWWW##\n##O##\n##E##", "drag 400 0", "wait 40", "release", "wait 300").Last());
        Assert.Contains("digger (6.00, -3.00)", Play("##P....##\n##O##\n##E##", "drag 400 0", "wait 40", "release", "wait 300").Last());
    }

    [Fact]
    public void DeathEndsTheGameWithMusicPanelAndInterstitial()
    {
        // Both ads load at start-up. Death plays the game-end music and opens the game-end panel.
        // The interstitial is shown after that panel appears and is loaded again on the very next
        // line.
        var lines = Play(Mine, Then(Walk("left", 30, 60), "wait 120", "wait 200", "tap RestartGame", "wait 2"));
        Assert.Contains("ad: banner ca-app-pub-3940256099942544/6300978111 loaded, smart banner at bottom", lines);
        Assert.Contains("ad: interstitial ca-app-pub-3940256099942544/1033173712 loaded", lines.Take(3));
        Assert.Contains("sound: play game end music", lines);
        var statuses = Statuses(lines);
        Assert.Contains("game off | open: none", statuses[4]);
        Assert.Contains("open: game end", statuses[5]);
        var shown = Array.IndexOf(lines, "ad: interstitial ca-app-pub-3940256099942544/1033173712 shown, then closed");
        Assert.True(shown > Array.IndexOf(lines, statuses[5]));
        Assert.Equal("ad: interstitial ca-app-pub-3940256099942544/1033173712 loaded", lines[shown + 1]);
        // A reload destroys the banner before the new scene makes its own.
        Assert.Equal("ad: banner ca-app-pub-3940256099942544/6300978111 destroyed", lines[Array.IndexOf(lines, "scene: load Game") + 1]);
    }

    [Fact]
    public void RestartResumesAtTheSavedLayerWithTheSavedDynamite()
    {
        PlayerPrefs.SetInt("LastLevel", 1);
        PlayerPrefs.SetInt("DynamiteSay", 2);
        // Placing the charge spends one of the two, but the restart reads the saved count of 2
        // again.
        var lines = Play(Plain, "tap PutDynamite", "tap RestartGame", "wait 2");
        Assert.Contains("dynamite 1", lines[4]);
        Assert.Contains("scene: load Game", lines);
        Assert.Contains("Layer 1 | diamonds 1/1 | dynamite 2", lines.Last());
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        PlayerPrefs.SetInt("DynamiteSay", 1);
        // The dynamite is ticking when escape pauses the game. The first seven characters of the
        // two statuses around the 600 paused frames match. After resuming, the countdown line
        // appears and the charge explodes.
        var lines = Play("#.P.#\n#####\n##O##\n##E##", "tap PutDynamite", "wait 60", "esc", "wait 600", "look", "esc", "wait 400");
        var statuses = Statuses(lines);
        Assert.Contains("open: pause", statuses[3]);
        Assert.Equal(statuses[3].Substring(0, 7), statuses[4].Substring(0, 7));
        Assert.Contains("sound: play pause music", lines);
        Assert.Contains(lines, l => l.EndsWith(", dynamite 3"));
        Assert.Contains("open: none", statuses[6]);
        Assert.Contains("sound: play explosion", lines);
    }

    [Fact]
    public void PressBack_EscapeActsOnTheTopmostPanel()
    {
        // Escape opens pause, TryExit puts exit on top of it, and each further escape closes only
        // the topmost panel. After the mine kills the digger, escape opens exit over the game-end
        // panel.
        var lines = Statuses(Play(Mine, Then("esc", "tap TryExit", "esc", "esc", Walk("left", 30, 200), "esc")));
        Assert.Contains("open: pause, exit", lines[2]);
        Assert.Contains("open: pause |", lines[3]);
        Assert.Contains("open: none", lines[4]);
        Assert.Contains("open: exit, game end", lines[9]);
    }

    [Fact]
    public void TryExitTogglesAndRealExitQuits()
    {
        // Three taps open, close and reopen the exit panel; RealExit then prints the quit line,
        // which is followed by one more line.
        var lines = Play(Plain, "tap TryExit", "tap TryExit", "tap TryExit", "tap RealExit", "wait 1");
        Assert.Contains("open: exit", Statuses(lines)[1]);
        Assert.Contains("open: none", Statuses(lines)[2]);
        Assert.Equal("application: quit", lines[^2]);
    }

    [Fact]
    public void MusicSwitchIsSavedAndKeptAfterRestart()
    {
        // Music switched off stays off after the restart. Tapping SetMusic again turns it back on.
        var lines = Play(Plain, "tap SetMusic", "tap RestartGame", "wait 2", "tap SetMusic");
        Assert.Contains("music off", lines[5]);
        Assert.Contains("music off", Statuses(lines)[3]);
        Assert.Contains("music on", lines.Last());
        Assert.Equal(0, PlayerPrefs.GetInt("IsMusic"));
    }

    [Fact]
    public void LeaderBoardOpensAndCloses()
    {
        // A second tap on the same button closes the leaderboard.
        var lines = Statuses(Play(Plain, "tap SetLeaderBoard", "tap SetLeaderBoard"));
        Assert.Contains("open: leaderboard", lines[1]);
        Assert.Contains("open: none", lines[2]);
    }

    [Fact]
    public void InitializeReachesTheClientOfTheFactory()
    {
        // Initialize is called directly, without Program.Run; its output is captured the same way.
        Assert.Contains("ad: initialized for some app id", Capture(() => MobileAds.Initialize("some app id")));
    }
}
