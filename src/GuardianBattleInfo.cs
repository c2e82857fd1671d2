/// <summary>
/// The player's guardian battle record that the result screen shows: the damage dealt, the
/// battles joined, the gold won and the honor, as the battle's end reply left them in the
/// guardian battle being fought (DataManager.stMobRaidInfoPVP), and the battle's mode
/// (GuardianBattle_MODE: 0 the guild's, which the result returns to the guild scene for).
/// </summary>
public class GuardianBattleInfo
{
	public int nKillHP { get { return DataManager.stMobRaidInfoPVP.damage; } }
	public int nParticipationCount { get { return DataManager.stMobRaidInfoPVP.attempt; } }
	public int nEnterCount { get { return DataManager.stMobRaidInfoPVP.eMobRaidMode; } }
	public int nGuardianGold { get { return DataManager.stMobRaidInfoPVP.rewardGold; } }
	public int nWinCount { get { return DataManager.stMobRaidInfoPVP.honor; } }
}
