/// <summary>
/// A battle's result as sent to the server: 0 no result yet, 1 a win (E_DOMINIONWARLOOT_RESULT),
/// 2 a loss. Only the loss is named by the code (the numbers follow the order win, loss).
/// </summary>
public enum E_GAMERESULT_TYPE
{
	GAMERESULT_TYPE_LOSE = 2,
}
