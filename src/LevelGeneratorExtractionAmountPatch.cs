using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using HarmonyLib;
using UnityEngine;

namespace ExtractionRandomizerPlus;

/// <summary>
/// The host-written synced LevelGenerator.ExtractionAmount is the real authority for how many
/// baseline extractions spawn. Setting that field on the host during TileGeneration, before the
/// IsLevelShop check, makes host and clients spawn the same points.
/// The true total is Math.Max(1, ExtractionAmount + 1); truck always adds one.
/// </summary>
[HarmonyPatch]
[HarmonyPriority(Priority.Last)]
internal static class LevelGeneratorExtractionAmountPatch
{
    /// <summary>
    /// Resolved once per load; a rename of the field makes this null and every apply attempt ends
    /// in the logged error below.
    /// </summary>
    private static readonly FieldInfo ExtractionAmount = AccessTools.Field(typeof(LevelGenerator), "ExtractionAmount");

    // Target the stable prefix of the TileGeneration state machine so a compiler-specific
    // number change does not silently disable the patch.
    private static MethodBase TargetMethod()
    {
        // Returns null when no nested type matches, and Harmony then has no method to patch.
        Type machine = typeof(LevelGenerator).GetNestedTypes(BindingFlags.NonPublic)
            .FirstOrDefault(t => t.Name.StartsWith("<TileGeneration>d__", StringComparison.Ordinal));
        return machine != null ? AccessTools.Method(machine, "MoveNext") : null;
    }

    private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
    {
        List<CodeInstruction> code = instructions.ToList();
        MethodInfo helper = AccessTools.Method(typeof(LevelGeneratorExtractionAmountPatch), nameof(ApplyExtractionCount));

        // Insert before the SemiFunc.IsLevelShop call. Local 1 is the generator in this machine.
        int shopCall = code.FindIndex(instruction =>
            instruction.opcode == OpCodes.Call &&
            (instruction.operand as MethodInfo)?.Name == nameof(SemiFunc.IsLevelShop));
        if (shopCall >= 0)
        {
            // The generator is pushed and consumed by the helper, so the stack is back to its
            // prior depth when IsLevelShop's own arguments load.
            code.Insert(shopCall, new CodeInstruction(OpCodes.Ldloc_1));
            // Insert at shopCall, not after, so the field is written before the game reads it for
            // the shop branch.
            code.Insert(shopCall + 1, new CodeInstruction(OpCodes.Call, helper));
        }
        else
        {
            // The mod still loads; the count stays native while haul scaling still applies.
            Plugin.Log.LogWarning("[ExtractionRandomizerPlus] Could not find IsLevelShop in TileGeneration; ExtractionAmount will not be raised.");
        }
        return code;
    }

    /// <summary>The IL passes the actual LevelGenerator instead of depending on
    /// the generated machine's field name.</summary>
    private static void ApplyExtractionCount(LevelGenerator generator)
    {
        try
        {
            // Shop and other non-level generation keep their native path.
            if (generator == null || !SemiFunc.IsMasterClientOrSingleplayer() || !SemiFunc.RunIsLevel() || SemiFunc.IsLevelShop(generator.Level))
            {
                return;
            }
            int currentAmount = (int)ExtractionAmount.GetValue(generator);
            int desired = Plugin.EnsureTargetCount();
            // The truck point is not counted in the field, so a total of 3 stores 2 and a total of
            // 1 stores 0.
            int desiredAmount = Math.Max(0, desired - 1);
            if (currentAmount == desiredAmount)
            {
                Plugin.Log.LogInfo($"[ExtractionRandomizerPlus] ExtractionAmount already {desiredAmount} " +
                                   $"(total {desired} incl. truck extraction)");
                return;
            }
            // Any failure here is logged and generation continues with the native count.
            ExtractionAmount.SetValue(generator, desiredAmount);
            Plugin.Log.LogInfo($"[ExtractionRandomizerPlus] ExtractionAmount: {currentAmount} -> {desiredAmount} " +
                               $"(total {desired} incl. truck extraction)");
        }
        catch (Exception e)
        {
            Plugin.Log.LogError("[ExtractionRandomizerPlus] Could not set ExtractionAmount: " + e);
        }
    }
}
