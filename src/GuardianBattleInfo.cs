/// <summary>
/// The player's guardian battle record that the result screen shows: the damage dealt, the
/// battles joined and entered, the gold won and the wins.
/// </summary>
public class GuardianBattleInfo
{
	public int nKillHP;
	public int nParticipationCount;
	public int nEnterCount;
	public int nGuardianGold;
	public int nWinCount;
}
