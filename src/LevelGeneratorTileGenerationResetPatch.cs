using HarmonyLib;

namespace ExtractionRandomizerPlus;

/// <summary>
/// Each new level generation clears the cached target count so the next level rolls its own.
/// </summary>
[HarmonyPatch(typeof(LevelGenerator), "TileGeneration")]
internal static class LevelGeneratorTileGenerationResetPatch
{
    private static void Prefix()
    {
        // -1 marks the count as unrolled, and TileGeneration runs before the transpiled helper
        // rolls it.
        Plugin.TargetCount = -1;
        Plugin.Log.LogInfo("[ExtractionRandomizerPlus] New level - target count reset");
    }
}
