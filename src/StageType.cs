// The kind of stage a battle is (GamePlayScene.dgu). Only the value the code compares against:
// Week_Blitz, the weekly blitz stage the auto-play runs straight to its goal in.
public enum StageType
{
	Week_Blitz,
}
