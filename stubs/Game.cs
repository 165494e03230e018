// Stand-in for the game: its levels, run state, helper functions, extraction points and level
// generator, reduced to what the plug-in patches and reads. Nothing is rendered or networked.
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;

public class Level
{
    public string name;
}

public class RunManager
{
    public static RunManager instance = new RunManager();

    public Level levelCurrent;
    public Level levelShop;
    public int levelsCompleted;
}

public static class SemiFunc
{
    public static bool IsMasterClientOrSingleplayer() => PhotonNetwork.CurrentRoom == null || PhotonNetwork.IsMasterClient;

    public static bool RunIsLevel() => RunManager.instance.levelCurrent != null && !IsLevelShop(RunManager.instance.levelCurrent);

    public static bool IsLevelShop(Level level) => level != null && level == RunManager.instance.levelShop;

    public static int RunGetLevelsCompleted() => RunManager.instance.levelsCompleted;
}

public class ExtractionPoint
{
    public int haulGoal;

    public void HaulGoalSet(int value) => haulGoal = value;
}

public class LevelGenerator
{
    public Level Level;
    /// <summary>Extraction points besides the truck's; the native count is 3 (4 points in all).</summary>
    public int ExtractionAmount = 3;
    public readonly List<ExtractionPoint> ExtractionPoints = new();

    /// <summary>Runs the generation to its end, as the game's coroutine runner would.</summary>
    public void Generate()
    {
        IEnumerator steps = TileGeneration();
        while (steps.MoveNext()) { }
    }

    private IEnumerator TileGeneration()
    {
        yield return null;
        if (SemiFunc.IsLevelShop(Level)) yield break;
        ExtractionPoints.Add(new ExtractionPoint()); // the truck's
        for (int i = 0; i < ExtractionAmount; i++)
            ExtractionPoints.Add(new ExtractionPoint());
    }
}
