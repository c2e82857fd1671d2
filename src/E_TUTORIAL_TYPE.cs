/// <summary>
/// Tutorial numbers by content, as screens pass them to TutorialUIManager's BeginTutorial and
/// IsCompletedTutorial (the number is the one in its TutorialEventNN_ methods).
/// </summary>
public static class E_TUTORIAL_TYPE
{
	public const int AT_F_GUARDIAN_21 = 21;		// tutorial 21: the guardian battle's friend screen
}
