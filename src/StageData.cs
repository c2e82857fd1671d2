/// <summary>
/// Stage entry kinds: how a stage was entered (GamePlayScene.stageGetType).
/// </summary>
public static class StageData
{
	public enum GetType
	{
		SCENARIO = 0,
	}
}
