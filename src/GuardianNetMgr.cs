// The guardian battle being played, as the guardian requests read it: the kind of battle (0 the
// guild's own guardian, 1 a friend's, see GuardianBattle_MODE) and the friend guardian's UID.
// NGUIGuardianBattle.SetMode and SetGuardianInfo keep both in DataManager.stMobRaidInfoPVP.
public class GuardianNetMgr
{
    static readonly GuardianNetMgr s_instance = new GuardianNetMgr();
    public static GuardianNetMgr Instance { get { return s_instance; } }

    // Before a mode is set the battle is the guild's own guardian, with no friend guardian.
    public int currentType { get { return DataManager.stMobRaidInfoPVP != null ? DataManager.stMobRaidInfoPVP.eMobRaidMode : 0; } }
    public string FriendGuardianUID { get { return DataManager.stMobRaidInfoPVP != null ? DataManager.stMobRaidInfoPVP.strGuardianID : string.Empty; } }

    // The guardian battle's record; before a mode is set, an empty one (nothing attempted yet).
    public MobRaidInfo GetGuardianInfo()
    {
        return DataManager.stMobRaidInfoPVP != null ? DataManager.stMobRaidInfoPVP : new MobRaidInfo();
    }
}
