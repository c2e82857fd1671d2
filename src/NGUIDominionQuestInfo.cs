/// <summary>
/// Quest states as a dominion's quest list holds them (stQuest.eStat). 0 is a slot with no quest,
/// which the list leaves out.
/// </summary>
public static class NGUIDominionQuestInfo
{
	public enum QUEST_STATE
	{
		NONE = 0,
		MINE = 1,		// taken, shown in the list with get/move buttons
		ACTION = 2,		// under way (scenario quest)
		DISPATCH = 3,	// adjutants are dispatched on it
		COMPLETE = 4,	// reward received
	}
}
