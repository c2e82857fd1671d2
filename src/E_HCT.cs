/// <summary>
/// Human.nHumanControlType values by mode, as Enemy picks its targets: the unit (Target) and the
/// summoned mob (Mob) of the own side, and with _TITLERUN the same of the other side. Same
/// numbers as HUMAN_CONTROL_TYPE.
/// </summary>
public enum E_HCT
{
    NetworkTarget = 2,
    NetworkMob = 3,
    NetworkTarget_TITLERUN = 5,
    NetworkMob_TITLERUN = 6,

    DominionTarget = 8,
    DominionMob = 9,
    DominionTarget_TITLERUN = 11,
    DominionMob_TITLERUN = 12,

    ADJBattleTarget = 14,
    ADJBattleMob = 15,
    ADJBattleTarget_TITLERUN = 16,
    ADJBattleMob_TITLERUN = 17,

    MobRaidMob = 18,
    MobRaidMob_TITLERUN = 19,

    ADJWAVETarget = 20,
    ADJWAVEMob = 21,

    GuildWarTarget = 24,
    GuildWarTarget_TITLERUN = 27,
}
