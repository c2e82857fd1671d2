using UnityEngine;


/// <summary>
/// The adjutant wave holds 25 slots, more than the 15 used by raid and battle.
/// </summary>
public class AdjutantMobWaveInfo
{
    public int EpisodeNumber;       // 현재 진행중인 모브레이드 웨이브 

    public int Attack;
    public int Defence;

	public stAdjutant[]	arrAdjutant		= new stAdjutant[25];
}
