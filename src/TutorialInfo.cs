/// <summary>
/// Tutorial numbers by kind, as TutorialUIManager.BeginTutorial and IsCompletedTutorial take them.
/// </summary>
public static class TutorialInfo
{
	public enum TutorialType
	{
		AdjutantPVP = 17,		// tutorial 17: the battle matching screen of the adjutant PVP lobby
	}
}
