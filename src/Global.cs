using System.Collections.Generic;

// Game-wide progress values that the table code checks against: the scenario progress of the
// selected character, the kills of each boss, an adjutant's wound levels and the stage kinds.
public static class Global
{
    // Kill count by boss key (the upgrade screens ask GetKillCount for the bosses they need).
    public static Dictionary<string, int> dicKill = new Dictionary<string, int>();

    // The selected character's scenario progress: the episode reached and the stage (level)
    // within it. Items and cards open by the episode reached.
    public static int g_nCurEpisode { get { return DataManager.CheckSelectedChar.nEpisodeLevel; } }
    public static int g_itemSelectStageLv { get { return DataManager.CheckSelectedChar.nStageLevel; } }
    public static int g_SelectStage { get { return DataManager.CheckSelectedChar.nEpisodeLevel; } }

    // stAdjutant.iState of a wounded adjutant; a badly wounded one comes after the declared states.
    public enum eWoundLevel
    {
        NONE = stAdjutant.STATE_NORMAL,
        WOUND = stAdjutant.STATE_WOUND,
        BADWOUND,
    }

    // Stage kinds of IsClearEpisodeStage: the main scenario, and the special stages.
    public enum eMainStage
    {
        Main = 0,
        Special = 1,
    }
}
