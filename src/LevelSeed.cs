using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

namespace ExtractionRandomizerPlus;

/// <summary>
/// The per-run identity key used to randomize "the same for everyone". Room name identifies a
/// lobby; level name and levels completed identify the position in the run. Steam user ID is
/// deliberately not part of the key, so every player derives the same value.
/// This is not security, only fairness.
/// </summary>
internal static class LevelSeed
{
    /// <summary>
    /// Two players in the same room, level and progress build identical strings, so they roll the
    /// same count.
    /// </summary>
    internal static string Describe() => $"{RoomName()}|{LevelName()}|{SemiFunc.RunGetLevelsCompleted()}";

    private static string LevelName()
    {
        RunManager run = RunManager.instance;
        // Falls back to a fixed name so the key is still built before a level exists.
        return run == null || run.levelCurrent == null ? "unknown-level" : run.levelCurrent.name;
    }

    private static string RoomName()
    {
        try
        {
            Room room = PhotonNetwork.CurrentRoom;
            if (room != null && !string.IsNullOrEmpty(room.Name)) return room.Name;
        }
        catch { }
        // A missing room or a throw from Photon both map to one shared name, so singleplayer stays
        // deterministic.
        return "offline";
    }
}
