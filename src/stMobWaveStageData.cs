/*
 * Holds one wave stage's state: its wave number, its stAdjutantMobWaveData, lock, selection, clear
 * and boss flags, and a click callback that receives the wave number. Each alias property reads
 * and writes the same field as its counterpart, so setting data also changes WAVE_DATA.
 */
using UnityEngine;



public class stMobWaveStageData
{
	public int wave;
	public stAdjutantMobWaveData mSTWaveList = default(stAdjutantMobWaveData);

	public delegate void OnClickStage(int nWave);
	public OnClickStage m_onClickStage = null;

	public bool m_bLocked = false;
	public bool m_bSelect = false;
	public bool isClear = false;
	public bool m_bBossStage = false;

	// Other names the wave screens use for the members above
	public int m_nIndex { get { return wave; } set { wave = value; } }
	public stAdjutantMobWaveData data { get { return mSTWaveList; } set { mSTWaveList = value; } }
	public stAdjutantMobWaveData WAVE_DATA { get { return mSTWaveList; } set { mSTWaveList = value; } }
	public OnClickStage onClickStage { get { return m_onClickStage; } set { m_onClickStage = value; } }
	public OnClickStage m_CallBack { get { return m_onClickStage; } set { m_onClickStage = value; } }
}
