/*
 * Holds the plugin's settings and the per-level extraction target that the Harmony patches share.
 * Awake binds the three settings, stores the instance behind Log, then applies every patch in the
 * assembly. EnsureTargetCount rolls the total once per level from a seed built from room, level
 * and levels completed, so every machine gets the same count; the TileGeneration prefix resets
 * TargetCount to -1 to force a new roll.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using System;
using UnityEngine;

namespace ExtractionRandomizerPlus;

[BepInPlugin(PluginGuid, "Extraction Randomizer Plus", PluginVersion)]
public class Plugin : BaseUnityPlugin
{
    public const string PluginGuid = "zaltavex.extractionrandomizerplus";
    public const string PluginVersion = "1.0.1";

    public static ConfigEntry<int> MinExtractionPoints;
    public static ConfigEntry<int> MaxExtractionPoints;
    public static ConfigEntry<float> HaulGoalMultiplier;

    /// <summary>
    /// -1 means not yet rolled for this level; any other value is reused until reset.
    /// </summary>
    internal static int TargetCount = -1;

    /// <summary>Deterministic across game restarts, unlike string.GetHashCode.</summary>
    internal static int EnsureTargetCount()
    {
        int min = MinExtractionPoints.Value;
        int max = MaxExtractionPoints.Value;
        // Clamping min rather than swapping keeps Random.Next from throwing; with min 4 and max 2
        // the result is always 2.
        if (min > max) min = max;   // misconfigured - don't throw

        if (TargetCount == -1)
        {
            string key = LevelSeed.Describe();
            int seed = StableHash.Of(key);
            // Next excludes its upper bound, hence max + 1: with the defaults 1 and 3 the result
            // is 1, 2 or 3.
            TargetCount = new System.Random(seed).Next(min, max + 1);   // max inclusive
            Log.LogInfo($"[ExtractionRandomizerPlus] Level: {key}, Seed: {seed}, " +
                        $"Target: {TargetCount} total extraction points (range {min}-{max})");
        }
        return TargetCount;
    }

    internal static Plugin Instance { get; private set; }
    internal static ManualLogSource Log => Instance.Logger;

    private void Awake()
    {
        // Must precede any Log use, since Log reads Instance.
        Instance = this;

        MinExtractionPoints = Config.Bind("Extraction Points", "Minimum", 1,
            new ConfigDescription("Minimum total extraction points per level (the truck extraction counts toward this)",
                new AcceptableValueRange<int>(1, 10)));
        MaxExtractionPoints = Config.Bind("Extraction Points", "Maximum", 3,
            new ConfigDescription("Maximum total extraction points per level (the truck extraction counts toward this)",
                new AcceptableValueRange<int>(1, 10)));
        HaulGoalMultiplier = Config.Bind("Rewards", "Haul Goal Multiplier", 0.33f,
            new ConfigDescription("Host-side haul goal multiplier. 0.33 is one third of vanilla.",
                new AcceptableValueRange<float>(0.1f, 2.0f)));

        new Harmony(PluginGuid).PatchAll();
        Log.LogInfo($"ExtractionRandomizerPlus {PluginVersion} loaded! Min={MinExtractionPoints.Value}, " +
                    $"Max={MaxExtractionPoints.Value}, HaulGoalMultiplier={HaulGoalMultiplier.Value}. " +
                    $"The host decides extraction count by setting LevelGenerator.ExtractionAmount.");
    }
}
