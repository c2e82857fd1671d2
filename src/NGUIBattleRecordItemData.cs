using System;

/// <summary>
/// One entry of a dominion's attack log (DominionMainScene fills it from the server's
/// underattack log).
/// </summary>
public class NGUIBattleRecordItemData
{
	public string uid;				// the log entry's id (_id)
	public string attacker;			// attacker's user id
	public string victim;			// attacked user id
	public string nickname;			// attacker's nickname
	public int accountLevel;		// attacker's account level
	public string dominionId;		// attacked dominion
	public int dominionIndex;
	public stDominionData dominionData;
	public int lostMoney;
	public int revenge;				// non-zero once revenge was taken
	public DateTime time;
	public int targetLand;
	public int lostLand;
	public int invasionIndex;
	public int result;				// non-zero when the attacker won
}
