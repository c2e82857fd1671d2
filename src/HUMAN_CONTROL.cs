/// <summary>
/// Human.nHumanControlType values as Enemy's targeting names them (USER: on the player's side,
/// AI: on the other side); same numbers as HUMAN_CONTROL_TYPE. Enemy tests the ranges
/// eHCT_AI_LIMITED_ADJ..eHCT_USER_SPECIAL_ADJUTANT (adjutant battle),
/// eHCT_AI_WAVE_BATTLE..eHCT_USER_WAVE_ADJUTANT (adjutant wave) and
/// eHCT_AI_GUILD_WAR_ATTACK..eHCT_USER_GUILD_WAR_DEFENSE_ADJUTANT (guild war).
/// </summary>
public enum HUMAN_CONTROL
{
    eHCT_USER_NETWORK = 2,
    eHCT_AI_NETWORK = 5,

    eHCT_AI_REV_DOMINION = 11,
    eHCT_AI_RAID = 18,

    eHCT_AI_LIMITED_ADJ = 14,
    eHCT_USER_LIMITED_ADJUTANT = 15,
    eHCT_AI_SPECIAL_ADJ = 16,
    eHCT_USER_SPECIAL_ADJUTANT = 17,

    eHCT_AI_WAVE_BATTLE = 20,
    eHCT_USER_REAL_ADJUTANT = 21,
    eHCT_USER_WAVE_ADJUTANT = 22,

    eHCT_AI_GUILD_WAR_ATTACK = 24,
    eHCT_USER_GUILD_WAR_ATTACK_ADJUTANT = 25,
    eHCT_USER_GUILD_WAR_DEFENSE_ADJUTANT = 28,
}
