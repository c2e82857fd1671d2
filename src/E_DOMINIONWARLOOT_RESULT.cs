/// <summary>
/// The result of a dominion looting battle sent with SCV_FinishDominionAttackerAI, on the scale of
/// E_GAMERESULT_TYPE (0 no result, 2 a loss): 1 a (partial) win.
/// </summary>
public enum E_DOMINIONWARLOOT_RESULT
{
	DOMINIONWAR_WIN = 1,
}
