/// <summary>
/// Human.nHumanControlType values as Player and Arrow name them; same numbers as
/// HUMAN_CONTROL_TYPE. Ranges matter: 1 to 6 are the real-time PVP units (GVG), 7 to 12 the
/// dominion units, 14 to 17 adjutant battle, 20 to 22 adjutant wave, 23 to 28 guild war.
/// </summary>
public enum eHUMAN_CONTROL_TYPE
{
    eMAIN_CHARACTER = 0,            // played here
    eDUNGEON_CHARACTER = 29,        // played here, in a dungeon

    // real-time PVP: 1-3 own player, units, mobs; 4-6 the other side's
    ePLAYER = 1,
    eOTHERPLAYER_SLOT_1 = 4,
    eHT_AI_GVG_1 = 1,
    eHT_AI_GVG_3 = 3,
    eHT_AI_GVG_6 = 6,

    // dominion: 7-9 own player, units, mobs; 10-12 the other side's
    eDOMINION_CHARACTER = 7,
    eOTHER_DOMINION_CHARACTER = 10,
    eHT_AI_DOMINION = 7,
    eHT_AI_DOMINION_NODAMAGE = 12,

    // adjutant battle: left (own) and right (other) adjutants (1) and mobs (2)
    eHT_AI_ADJ_BATTLE_LEFT_1 = 14,
    eHT_AI_ADJ_BATTLE_LEFT_2 = 15,
    eHT_AI_ADJ_BATTLE_RIGHT_1 = 16,
    eHT_AI_ADJ_BATTLE_RIGHT_2 = 17,

    // adjutant wave
    eHT_AI_ADJ_WAVE_LEFT1 = 20,
    eHT_AI_ADJ_WAVE_RIGHT1 = 21,
    eHT_AI_ADJ_WAVE_RIGHT2 = 22,

    // guild war: leader, units, mobs of the challenger (23-25) and the defender (26-28)
    eHT_AI_GUILD_WAR_CHALLENGER_0 = 23,
    eHT_AI_GUILD_WAR_CHALLENGER_2 = 25,
    eHT_AI_GUILD_WAR_DEFENDER_2 = 28,
}
