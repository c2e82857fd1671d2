/// <summary>
/// The control types as Enemy's network, dominion, adjutant and guild-war targeting names them:
/// the same numbers as HUMAN_CONTROL_TYPE (Enemy.CheckTarget dispatches on them), as ints so they
/// compare with Human.nHumanControlType.
/// </summary>
public static class enHumanControlType
{
	public const int HumanControlNetworkMaster = (int)HUMAN_CONTROL_TYPE.MYSELF_NETWORK;				// 2: own unit
	public const int HumanControlNetworkMobAI = (int)HUMAN_CONTROL_TYPE.MYSELF_NETWORK_MOB;			// 3: own summoned mob
	public const int HumanControlNetworkClient = (int)HUMAN_CONTROL_TYPE.eHCT_AI_NETWORK;				// 5: other side's unit
	public const int HumanControlNetworkClientDominion = (int)HUMAN_CONTROL_TYPE.MYSELF_COMPETITION_MOB;	// 9
	public const int HumanControlAdjutantBattle = (int)HUMAN_CONTROL_TYPE.MYSELF_JENA_DOMINATE_ADJUTANT_BATTLE;	// 15
	public const int HumanControlAdjutantRaid = (int)HUMAN_CONTROL_TYPE.MYSELF_JONA_DOMINATE_ADJUTANT_BATTLE;	// 17
	public const int HumanControlAdjutantWave = (int)HUMAN_CONTROL_TYPE.MYSELF_ADJUTANT_WAVE;			// 20
	public const int HumanControlAdjutantWaveMaster = (int)HUMAN_CONTROL_TYPE.MYSELF_DOMINATE_ADJUTANT_WAVE;	// 21
	public const int HumanControlAdjutantWaveMobAI = (int)HUMAN_CONTROL_TYPE.COMPUTER_ADJUTANT_WAVE;		// 22
	public const int HumanControlNetworkGuildWarClient = (int)HUMAN_CONTROL_TYPE.MYSELF_JENA_ADJUTANT_GUILD;	// 24
	public const int HumanControlGuildWarMobAI = (int)HUMAN_CONTROL_TYPE.MYSELF_JENA_DOMINATE_ADJUTANT_GUILD;	// 25
	public const int HumanControlGuildWarMaster = (int)HUMAN_CONTROL_TYPE.GuildWarTarget_TITLERUN;		// 27
	public const int HumanControlGuildWarMobForceKill = (int)HUMAN_CONTROL_TYPE.COMPUTER_JONA_DOMINATE_ADJUTANT_GUILD;	// 28
}
