/// <summary>
/// Tutorial numbers and stage numbers that screens test with TutorialUIManager.IsTutorial,
/// BeginTutorial and IsCompletedTutorial.
/// </summary>
public static class TutorialStageDataTable
{
	public static class TUTORIAL_ID
	{
		public const int FIRST_BATTLE = 3;			// tutorial 3: the first battle
		public const int MISSION_COMPL = 13;		// tutorial 13, the last of the opening chain (begun after 12)
		public const int CREATE_CHARACTER = 15;		// tutorial 15: getting a hero
	}

	public static class FIRST_BATTLE_STAGE
	{
		public const int GAME_RESULT = 7;	// the battle's result is being sent (GamePlayScene)
	}

	public static class CREATE_CHARACTER_STAGE
	{
		public const int EQUIP = 4;		// TutorialEvent15_04: the new hero is pointed at
		public const int CLOSE = 5;		// TutorialEvent15_05: the heroes screen goes back
	}
}
