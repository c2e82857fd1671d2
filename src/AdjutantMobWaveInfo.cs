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

	public int nCurrentStage;		// the server's "stage": the wave stage reached
	public int nPlayState;			// the server's "playState": 0 not started, 1 sortie, 2 cleared, 3 failed
	public int nInitCount;			// the server's "initCount": how often the waves were reset

	public stAdjutant[] aiAdjutantArmyDeck	{ get { return arrAdjutant; } set { arrAdjutant = value; } }
	public int playState	{ get { return nPlayState; } set { nPlayState = value; } }
	public stAdjutant[] m_MyAdjutants	{ get { return arrAdjutant; } set { arrAdjutant = value; } }
}
