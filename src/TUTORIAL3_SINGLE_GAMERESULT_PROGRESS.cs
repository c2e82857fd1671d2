/// <summary>
/// How far the third tutorial's single-play result has got, kept in the member's
/// m_nTutorialStage[1]: the only step the code names is its end, set once the result is sent.
/// </summary>
public enum TUTORIAL3_SINGLE_GAMERESULT_PROGRESS
{
	TUTORIAL3_GAMERESULT_END = 1,
}
