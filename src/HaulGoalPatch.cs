using HarmonyLib;
using UnityEngine;

namespace ExtractionRandomizerPlus;

/// <summary>
/// Scales the extraction haul quota when it is set.
/// With several extraction points, requiring the full quota for every point turns extra extraction
/// points into a raw multiplier. The default 0.33 makes three points roughly equal vanilla's
/// total objective size. Keep it configurable for users comparing other tunings.
/// </summary>
[HarmonyPatch(typeof(ExtractionPoint), nameof(ExtractionPoint.HaulGoalSet))]
internal static class HaulGoalPatch
{
    /// <summary>
    /// The value stays unchanged on clients and outside levels.
    /// </summary>
    private static void Prefix(ref int value)
    {
        // Scale only the host's authoritative assignment.
        if (!SemiFunc.IsMasterClientOrSingleplayer() || !SemiFunc.RunIsLevel())
            return;

        // The Prefix receives value by ref, so the original method uses the reduced haul goal.
        float multiplier = Plugin.HaulGoalMultiplier.Value;
        // Keep the haul a live objective using C# float-to-int truncation.
        int scaled = Mathf.Max(1, (int)(value * multiplier));
        Plugin.Log.LogInfo($"[ExtractionRandomizerPlus] HaulGoal scaled on host: {value} * {multiplier} -> {scaled}");
        value = scaled;
    }
}
