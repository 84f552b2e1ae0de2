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
    // A surface, the level under test (Layer 0), two plain levels and the final level; every level
    // is 5 wide with its start point at x 2, under the entrance of the level above.
    const string Surface = "#####\n##O##\n##E##\n\n";
    const string Plain = "##P##\n#.D.#\n##O##\n##E##\n\n";
    const string Final = "#####\n##P##\n#####\n";

    public GameTests() => PlayerPrefs.DeleteAll();

    static string Map(string layer0) => Surface + layer0 + "\n\n" + Plain + Plain + Final;

    static string[] Capture(Action run)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { run(); }
        finally { Console.SetOut(console); }
        return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    static string[] Play(string map, params string[] commands) => Capture(() => Program.Run(map, new StringReader(string.Join("\n", commands))));

    static string[] Statuses(string[] lines) => lines.Where(l => l.StartsWith("[")).ToArray();

    [Fact]
    public void J1_StartBuildsTheWindowAroundTheSavedLayer()
    {
        var fresh = Statuses(Play(Map(Plain)))[0];
        Assert.Contains("] Layer 0 | diamonds 1/1 | dynamite 0 | digger (2.00, -3.00)", fresh);

        PlayerPrefs.SetInt("LastLevel", 3);
        PlayerPrefs.SetInt("DynamiteSay", 4);
        var resumed = Statuses(Play(Map(Plain)))[0];
        Assert.Contains("] Layer 3 | diamonds 0/0 | dynamite 4 | digger (2.00, -16.00)", resumed);
    }

    [Fact]
    public void J20_InitializeReachesTheClientOfTheFactory()
    {
        Assert.Contains("ad: initialized for some app id", Capture(() => MobileAds.Initialize("some app id")));
    }
}
