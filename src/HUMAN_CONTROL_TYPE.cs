/// <summary>
/// Who controls a Human, as held in Human.nHumanControlType. The numbers are the ones the code
/// assigns and tests: in each mode the own side comes first (player, main unit, its summoned mob),
/// then the other side. 0 is a locally played unit.
/// The E_HCT_ values pick the manager that gets a summoned mob; GamePlayScene relies on their
/// order (the NPC kinds below E_HCT_PLAYER_MASTER, the player's summons from E_HCT_PLAYER_SUMMON to
/// E_HCT_PLAYER_RESUMMON).
/// </summary>
public enum HUMAN_CONTROL_TYPE
{
    // real-time PVP: 1 the player, 2 its units, 3 its summoned mobs
    MYSELF_NETWORK = 2,
    MYSELF_NETWORK_MOB = 3,

    // dominion (competition): 7 the player, 8 its units, 9 its mobs
    MYSELF_COMPETITION = 8,
    MYSELF_COMPETITION_MOB = 9,

    // adjutant battle: 14/15 the own side's adjutants and mobs, 16/17 the other side's
    MYSELF_JENA_ADJUTANT_BATTLE = 14,
    MYSELF_JENA_DOMINATE_ADJUTANT_BATTLE = 15,
    MYSELF_JONA_ADJUTANT_BATTLE = 16,
    MYSELF_JONA_DOMINATE_ADJUTANT_BATTLE = 17,

    // adjutant wave: own adjutants, own summoned mobs, the waves against them
    MYSELF_ADJUTANT_WAVE = 20,
    MYSELF_DOMINATE_ADJUTANT_WAVE = 21,
    COMPUTER_ADJUTANT_WAVE = 22,

    // guild war: 23 own leader, 24/25 own adjutants and mobs, 26 other leader, 27/28 other units
    MYSELF_JENA_ADJUTANT_GUILD = 24,
    MYSELF_JENA_DOMINATE_ADJUTANT_GUILD = 25,
    COMPUTER_JONA_DOMINATE_ADJUTANT_GUILD = 28,

    // summon masters
    E_HCT_NPC_NOT_ADJUTANT_FRIENDLY_THREAT = 30,
    E_HCT_PLAYER_MASTER = 31,
    E_HCT_PLAYER_OTHER = 32,
    E_HCT_NPC_ASSISTANT = 33,
    E_HCT_NPC_RAIDWAR_ASSISTANT = 34,
    E_HCT_NPC_RAIDWAR_BOSS = 35,
    E_HCT_OTHER_RAIDWAR_ASSISTANT = 36,
    E_HCT_OTHER_RAIDWAR_BOSS = 37,
    E_HCT_PLAYER_SUMMON = 38,
    E_HCT_PLAYER_RESUMMON = 39,

    // the same numbers as Enemy's targeting names them: the own side's unit (Target) and
    // summoned mob (Mob), with _TITLERUN the other side's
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

    // USER: on the player's side, AI: on the other side. Enemy tests the ranges
    // eHCT_AI_LIMITED_ADJ..eHCT_USER_SPECIAL_ADJUTANT (adjutant battle),
    // eHCT_AI_WAVE_BATTLE..eHCT_USER_WAVE_ADJUTANT (adjutant wave) and
    // eHCT_AI_GUILD_WAR_ATTACK..eHCT_USER_GUILD_WAR_DEFENSE_ADJUTANT (guild war).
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

    // as Player and Arrow name them: 1 to 6 the real-time PVP units (GVG), 7 to 12 the dominion
    // units, 14 to 17 adjutant battle, 20 to 22 adjutant wave, 23 to 28 guild war
    eMAIN_CHARACTER = 0,            // played here
    eDUNGEON_CHARACTER = 29,        // played here, in a dungeon
    ePLAYER = 1,
    eOTHERPLAYER_SLOT_1 = 4,
    eHT_AI_GVG_1 = 1,
    eHT_AI_GVG_3 = 3,
    eHT_AI_GVG_6 = 6,
    eDOMINION_CHARACTER = 7,
    eOTHER_DOMINION_CHARACTER = 10,
    eHT_AI_DOMINION = 7,
    eHT_AI_DOMINION_NODAMAGE = 12,
    eHT_AI_ADJ_BATTLE_LEFT_1 = 14,
    eHT_AI_ADJ_BATTLE_LEFT_2 = 15,
    eHT_AI_ADJ_BATTLE_RIGHT_1 = 16,
    eHT_AI_ADJ_BATTLE_RIGHT_2 = 17,
    eHT_AI_ADJ_WAVE_LEFT1 = 20,
    eHT_AI_ADJ_WAVE_RIGHT1 = 21,
    eHT_AI_ADJ_WAVE_RIGHT2 = 22,
    eHT_AI_GUILD_WAR_CHALLENGER_0 = 23,
    eHT_AI_GUILD_WAR_CHALLENGER_2 = 25,
    eHT_AI_GUILD_WAR_DEFENDER_2 = 28,

    // player characters: 1 the real-time PVP player, 4 the opponent there, 7 the dominion
    // player, 10 the dominion opponent
    Player = 1,
    VSPlayer = 4,
    DominionPlayer = 7,
    PVPPlayer = 10,
    PUPlayer = 13,

    // as Player's network and guild war code names them: P the own side, F the other side
    CLIENT_HUMAN_P_NETWORK = 1,
    CLIENT_HUMAN_F_NETWORK = 4,
    CLIENT_HUMAN_DOMINION_AI_P = 7,
    CLIENT_HUMAN_DOMINION_AI_F = 10,
    CLIENT_HUMAN_GUILDWAR = 23,
    CLIENT_HUMAN_GUILDWAR_ENEMY = 26,
    E_MY_GUILDWAR = 23,
    E_ENEMY_GUILDWAR = 26,
    eCT_PLAYER = 1,
    eCT_CHARACTER_GW_A = 23,
    eCT_CHARACTER_GW_B = 26,
}
