using System.Collections.Generic;

/// <summary>
/// The rewards a player's guardian holds (DataManager.m_kMyPlayer.m_mapGuardianReward, by the
/// guardian's TID).
/// </summary>
public class GuardianRewardList : List<stRewardData>
{
}
