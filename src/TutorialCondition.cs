/// <summary>
/// Tutorials that start on a condition, by their tutorial number.
/// </summary>
public static class TutorialCondition
{
	public static class Type
	{
		public const int StageClear = 5;	// tutorial 5 (skills) starts after a stage is cleared
	}
}
