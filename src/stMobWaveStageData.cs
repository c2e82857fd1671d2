using UnityEngine;



/// <summary>
/// Per-stage data for a wave list entry. The lock and select flags and the click callback are set
/// by the code that uses it.
/// </summary>
public class stMobWaveStageData
{
	public int wave;
	public stAdjutantMobWaveData mSTWaveList = null;

	public delegate void OnClickStage(int nWave);
	public OnClickStage m_onClickStage = null;

	public bool m_bLocked = false;
	public bool m_bSelect = false;
}
