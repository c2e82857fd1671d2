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
}
