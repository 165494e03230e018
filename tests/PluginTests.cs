using System;
using System.IO;
using System.Linq;
using HarmonyLib;
using Xunit;

// The plug-in, its settings and the stand-in game are process-wide state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ExtractionRandomizerPlus.Tests;

public class PluginTests
{
    // Read right after the one load, as the start does it; Harmony patches must not be applied twice.
    private static readonly (int Min, int Max, float Multiplier) Defaults;

    static PluginTests()
    {
        Host.Load();
        Defaults = (Plugin.MinExtractionPoints.Value, Plugin.MaxExtractionPoints.Value, Plugin.HaulGoalMultiplier.Value);
    }

    /// <summary>
    /// xUnit builds a new instance for every test, and the settings are static, so each test starts
    /// again from the loaded defaults instead of the values the last test left behind.
    /// </summary>
    public PluginTests()
    {
        Plugin.MinExtractionPoints.Value = Defaults.Min;
        Plugin.MaxExtractionPoints.Value = Defaults.Max;
        Plugin.HaulGoalMultiplier.Value = Defaults.Multiplier;
    }

    [Fact]
    public void AwakeBindsTheSettingsWithTheirRangesAndAppliesEveryPatch()
    {
        Assert.Equal((1, 3, 0.33f), Defaults);
        // Values out of range are clamped to the ends: 0 becomes 1, 11 becomes 10 and 5 becomes 2.
        Plugin.MinExtractionPoints.Value = 0;
        Plugin.MaxExtractionPoints.Value = 11;
        Plugin.HaulGoalMultiplier.Value = 5f;
        Assert.Equal((1, 10, 2f), (Plugin.MinExtractionPoints.Value, Plugin.MaxExtractionPoints.Value, Plugin.HaulGoalMultiplier.Value));
        // Sorting the names makes the check independent of the order in which the patches were
        // applied.
        Assert.Equal(new[] { "HaulGoalSet", "MoveNext", "TileGeneration" },
            Harmony.GetAllPatchedMethods().Select(method => method.Name).OrderBy(name => name));
    }

    [Fact]
    public void HostRollsTheSameTotalForTheSameLevelAndRollsAgainForTheNext()
    {
        LevelGenerator generator = Host.Play("Lobby1", "Manor", 0, "");
        Assert.Equal((3, 2), (generator.ExtractionPoints.Count, generator.ExtractionAmount));
        Assert.Equal(3, Host.Play("Lobby1", "Manor", 0, "").ExtractionPoints.Count);
        // The same lobby, level and index give the same roll, while the next index rolls again and
        // gives 2 here.
        Assert.Equal(2, Host.Play("Lobby1", "Manor", 1, "").ExtractionPoints.Count);
    }

    [Fact]
    public void ClientsAndTheShopKeepTheNativeCount()
    {
        Plugin.MinExtractionPoints.Value = Plugin.MaxExtractionPoints.Value = 1;
        LevelGenerator client = Host.Play("Lobby1", "Manor", 0, "client");
        Assert.Equal((4, 3), (client.ExtractionPoints.Count, client.ExtractionAmount));
        Assert.Equal(3, Host.Play("Lobby1", "Manor", 0, "shop").ExtractionAmount);
    }

    [Fact]
    public void MinimumAboveMaximumRollsTheMaximum()
    {
        Plugin.MinExtractionPoints.Value = 5;
        Plugin.MaxExtractionPoints.Value = 2;
        Assert.Equal(2, Host.Play("Lobby1", "Manor", 0, "").ExtractionPoints.Count);
    }

    [Fact]
    public void ATotalEqualToTheNativeCountIsLeftAsItIs()
    {
        Plugin.MinExtractionPoints.Value = Plugin.MaxExtractionPoints.Value = 4;
        // The log stub writes to the console, so the output is captured here and then restored in
        // finally, so that a failed assertion cannot leave later tests writing into this buffer.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Assert.Equal(3, Host.Play("Lobby1", "Manor", 0, "").ExtractionAmount);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("ExtractionAmount already 3", log.ToString());
    }

    [Fact]
    public void HostScalesTheHaulGoalInALevelOnlyAndNeverBelowOne()
    {
        Host.Play("Lobby1", "Manor", 0, "");
        // 300 times 0.33 gives 99, while 2 times 0.33 gives 0.66, which is raised to the floor of
        // 1.
        Assert.Equal(99, HaulGoal(300));
        Assert.Equal(1, HaulGoal(2));
        Host.Play("Lobby1", "Manor", 0, "client");
        Assert.Equal(300, HaulGoal(300));
        Host.Play("Lobby1", "Manor", 0, "shop");
        Assert.Equal(300, HaulGoal(300));
    }

    [Fact]
    public void TheSeedKeyAndItsHashStayTheSameForEveryPlayer()
    {
        Host.Play("", "Manor", 0, "");
        // With no lobby the key starts with "offline", and its parts are joined by "|".
        Assert.Equal("offline|Manor|0", LevelSeed.Describe());
        // 5381, then hash * 33 ^ char over the UTF-16 chars in 32 bits, sign bit masked: worked out apart from the code.
        Assert.Equal(371052267, StableHash.Of("offline|Manor|0"));
    }

    private static int HaulGoal(int value)
    {
        var point = new ExtractionPoint();
        point.HaulGoalSet(value);
        return point.haulGoal;
    }
}
