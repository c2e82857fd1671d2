/*
 * Runs one hero-gate battle inside a GamePlayScene. SetHerosGate stores the chosen gate in the
 * static pInfo and must run before Init, because Init spawns the mobs from that gate's
 * strPlacePosition. Each Update pushes the adjutants', main player's and boss's HP into the scene
 * while the game time is still zero. Kill and death events are forwarded to the scene's victory
 * and defeat handlers.
 */
using UnityEngine;

public class HerosGate
{
	protected GamePlayScene _scene;
	public static stHerosGate pInfo;
	// Other names callers use for the current gate in pInfo.
	public static stHerosGate m_HeroBattleData { get { return pInfo; } set { pInfo = value; } }
	public static stHerosGate m_SelectedData { get { return pInfo; } set { pInfo = value; } }
	public static stHerosGate stHerosGateData { get { return pInfo; } set { pInfo = value; } }
	
	public void Init(GamePlayScene a_Scene)
	{
		this._scene = a_Scene;
		this.GenerateMob();
	}
	
	public static void SetHerosGate(stHerosGate a_curStage)
	{
		HerosGate.pInfo = a_curStage;
		// the battle plays the hero episode (its start position is the gates' row's)
		DataManager.m_nEpisode = (int)Episode_Type.EPISODE_HERO;
	}
	
	public void GenerateMob()
	{
		bool a_bIsHerosGate = false;
		// true makes ReadMobPosition read positions for a hero gate.
		a_bIsHerosGate = true;
		MainController.dataMgr.ReadMobPosition(a_bIsHerosGate, HerosGate.pInfo.strPlacePosition);
		this._scene.PreloadMobPrefab();
		this._scene.GenerateMob(0);
	}
	
	public void Update()
	{
		this.CheckHP();
	}
	
	protected void CheckHP()
	{
		if (this._scene == null)
		{
			return;
		}
		// HP is reported only while nGameTime is exactly 0; at any other time this returns at
		// once.
		if (this._scene.nGameTime != 0f)
		{
			return;
		}
		for (int i = 0; i < this._scene.adjGameUnit.Length; i++)
		{
			if (!(this._scene.adjGameUnit[i] == null))
			{
				this._scene.OnAdjutantHP(this._scene.adjGameUnit[i].GetHP(), this._scene.adjGameUnit[i].nMaxHP, i);
			}
		}
		if (this._scene.mainUnitPlayer != null)
		{
			this._scene.OnHP(this._scene.mainUnitPlayer.GetHP(), this._scene.mainUnitPlayer.nMaxHP);
		}
		// The boss is taken to be mobGameUnit[0], the single mob spawned by GenerateMob(0).
		if (this._scene.mobGameUnit[0] != null)
		{
			this._scene.OnBossHP(this._scene.mobGameUnit[0].GetHP(), this._scene.mobGameUnit[0].nMaxHP, this._scene.mobGameUnit[0].GetMobData());
		}
	}
	
	public void OnKillMob()
	{
		// Victory is reported before the camera is cleared.
		this._scene.OnVictoryHerosGate();
		this._scene.ClearCamera();
	}
	
	public void OnDieHerosGate()
	{
		this._scene.OnDieHerosGate();
	}
}
