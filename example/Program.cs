// Plays the loader's and the game's part on the stand-ins: loads the plug-in, generates one level
// and sets each extraction point's haul goal.
using System;
using System.Reflection;
using ExtractionRandomizerPlus;
using Photon.Pun;
using Photon.Realtime;

public static class Host
{
    private static int Main(string[] args)
    {
        if (args.Length < 4)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- ROOM LEVEL LEVELS_COMPLETED HAUL_GOAL [client|shop]");
            return 2;
        }
        Load();
        LevelGenerator generator = Play(args[0], args[1], int.Parse(args[2]), args.Length > 4 ? args[4] : "");
        int haulGoal = int.Parse(args[3]);
        foreach (ExtractionPoint point in generator.ExtractionPoints)
            point.HaulGoalSet(haulGoal);

        Console.WriteLine($"Extraction points spawned: {generator.ExtractionPoints.Count}");
        Console.WriteLine($"ExtractionAmount: {generator.ExtractionAmount}");
        for (int i = 0; i < generator.ExtractionPoints.Count; i++)
            Console.WriteLine($"Point {i + 1} haul goal: {generator.ExtractionPoints[i].haulGoal}");
        return 0;
    }

    /// <summary>The loader's part: creates the plug-in and calls its Awake as Unity would.</summary>
    public static void Load()
    {
        var plugin = new Plugin();
        typeof(Plugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);
    }

    /// <summary>The game's part: sets the room and the run, then generates the level to its end.
    /// An empty room is singleplayer; mode "client" is not the master, "shop" is the shop level.</summary>
    public static LevelGenerator Play(string room, string level, int levelsCompleted, string mode)
    {
        PhotonNetwork.CurrentRoom = room == "" ? null : new Room(room);
        PhotonNetwork.IsMasterClient = mode != "client";
        var current = new Level { name = level };
        RunManager.instance.levelCurrent = current;
        RunManager.instance.levelShop = mode == "shop" ? current : null;
        RunManager.instance.levelsCompleted = levelsCompleted;

        var generator = new LevelGenerator { Level = current };
        generator.Generate();
        return generator;
    }
}
