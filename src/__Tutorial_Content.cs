/// <summary>
/// Stage numbers within a tutorial that screens test with TutorialUIManager.IsTutorial.
/// </summary>
public static class __Tutorial_Content
{
	// Stage 19 of tutorial 20 (TutorialUIManager.TUTORIAL_PART.BATTLE_RESULT): the wave battle
	// started at stage 18 is over and its result is on screen (TutorialEvent20_19).
	public const int ID_BATTLE_RESULT = 19;
}
