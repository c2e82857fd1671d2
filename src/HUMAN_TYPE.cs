/// <summary>
/// The control types GamePlayScene gives the characters it creates (Human.nHumanControlType), under
/// the names its character setup uses. The numbers are HUMAN_CONTROL_TYPE's: in the colosseum
/// adjutant battle the own adjutants are 14/15 and the other side's 16/17. The tutorial's player
/// gets 13, the player-controlled type that Player counts with its played characters (0, 1, 7,
/// 13, 23, 26) apart from the ones a mode assigns (chosen from that use; no number in the code).
/// </summary>
public enum HUMAN_TYPE
{
	HUMAN_TYPE_TUTORIAL_ENEMY = (int)HUMAN_CONTROL_TYPE.PUPlayer,
	HUMAN_TYPE_PVP_ADJUTANT = (int)HUMAN_CONTROL_TYPE.eHT_AI_ADJ_BATTLE_LEFT_1,
	HUMAN_TYPE_PVP_ADJUTANT1 = (int)HUMAN_CONTROL_TYPE.eHT_AI_ADJ_BATTLE_LEFT_2,
	HUMAN_TYPE_PVP_ENEMY_ADJUTANT = (int)HUMAN_CONTROL_TYPE.eHT_AI_ADJ_BATTLE_RIGHT_1,
	HUMAN_TYPE_PVP_ENEMY_ADJUTANT1 = (int)HUMAN_CONTROL_TYPE.eHT_AI_ADJ_BATTLE_RIGHT_2,
}
