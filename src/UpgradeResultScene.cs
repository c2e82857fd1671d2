/*
 * Shows a character's grade-up result: a 3D avatar with effects, grade gems, sounds and an
 * animation. When bRewardScene is still true at Start, because SetInfo was not called first, Start
 * builds its own data manager and a character with a random grade. InitPlayer asks the data
 * manager to load the avatar mesh, and LoadPlayerCallback then builds the avatar, attaches the
 * named effects and plays sounds. Update handles Escape and, once, sets up lighting and the
 * opening animation. GotoLobby leaves the scene, or in reward mode moves the effects under the
 * center widget.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime;

public class UpgradeResultScene : UIController
{
	public Player playerAvatar;
	
	public UILabel	LB_Grade;
	public UILabel[] LB_AvtiveSkillName;
	public UIWidget[] SPT_ActivateSkill;
	public UITexture [] TEX_ActiveSkill;
	public UITexture [] TEX_DeActiveSkill;
	public UIGrid SPT_ExJewelList;
	public UIWidget SPT_Center;
	public UIWidget SPT_Portrait;
	
	/// <summary>
	/// Resource names of effects to spawn on the avatar. Their count sizes aryShowEffect.
	/// </summary>
	public string[] aryShowFX;
	/// <summary>
	/// Resource names of effects to spawn under the portrait widget. Their count sizes aryShowMesh.
	/// </summary>
	public string[] aryShowMeshFX;
	
	/// <summary>
	/// Stays true unless SetInfo runs before Start. It chooses the test data setup, the voice
	/// playback and the GotoLobby branch.
	/// </summary>
	public bool bRewardScene = true;

	public UnityEngine.Camera CAM_glow;
	public UIWidget SPT_glow;
	protected GameObject[] aryShowEffect;
	
	protected GameObject[] aryShowMesh;

	/// <summary>
	/// Makes the lighting and animation setup in Update run on the first frame only.
	/// </summary>
	private bool bAnimInit = true;
	
	

	
	public override void Awake()
	{
		DataManager.DebugLog("UpgradeResultScene Awake");
		m_eSceneType = E_SCENE.eSCENE_UPGRADE_RESULT;
		InitLocalize();
	}
	
	private void Start()
	{
		Singleton<TutorialUIManager>.instance.Init(SPT_glow.gameObject);
		//임시 픽업
		if(bRewardScene == true)
		{
			DataManager tempDMGR = new DataManager();
			tempDMGR.ReadStringTable(false);
			tempDMGR.ReadItemListTable(false);
			tempDMGR.ReadCharacterBasicTable(false);
			tempDMGR.ReadCharacterFactor(false);
			tempDMGR.ReadMobDataTable(false);
			
			MainController.dataMgr = tempDMGR;
			string RS = "Kwanwoo";
			
			
			stCharacterBasic tempCharBasic;
			
			if(DataManager.GetBasicCharacter(RS, out tempCharBasic) == true)
			{
				stCharacter TempChFtr = new stCharacter();
				TempChFtr.SetBasic(tempCharBasic);
				DataManager.myCharacter = TempChFtr;
			}
			
			// Range with ints excludes the upper bound, so the grade is 2 or 3.
			DataManager.myCharacter.nGrade = UnityEngine.Random.Range(2,4);
			
			
			InitLocalize();
			
		}
		
		
		InitPlayer();
		
		// Grades below 8 give row 0. Example: grade 13 gives 13 / 5 = 2 rows and 13 % 5 = 3 lit
		// gems.
		int jewelRow = DataManager.myCharacter.nGrade / 5;
		if(DataManager.myCharacter.nGrade < 8)
			jewelRow = 0;
		
		
		// Grades below 8 light as many gems as the grade. Example: grade 6 gives row 0 and 6 lit
		// gems.
		int jewelColumn = DataManager.myCharacter.nGrade;
		if(DataManager.myCharacter.nGrade >= 8)
			jewelColumn %= 5;
					
		if(TEX_DeActiveSkill != null)
		{
			for( int i = 0 ; i < TEX_DeActiveSkill.Length ;++i )	
			{
				if(TEX_DeActiveSkill[i] == null)
					continue;
				
				if( i < jewelRow )
					NGUITools.SetActive(TEX_DeActiveSkill[i].gameObject, true);
				else
					NGUITools.SetActive(TEX_DeActiveSkill[i].gameObject, false);
				
			}
		}
		
		if(TEX_ActiveSkill != null)
		{
			for( int i = 0 ; i < TEX_ActiveSkill.Length ;++i )	
			{
				if(TEX_ActiveSkill[i] == null)
					continue;
				
				if( i < jewelColumn )
					NGUITools.SetActive(TEX_ActiveSkill[i].gameObject, true);
				else
					NGUITools.SetActive(TEX_ActiveSkill[i].gameObject, false);
					
			}				
		}
		
		
		
		
		if(SPT_ExJewelList != null)
		{
			SPT_ExJewelList.bAnimated = true;
		}
		
			
	}
	
	public void PlayAppearVoice()
	{
		// Gives 1 or 2, picking one of two appear clips.
		int rand = UnityEngine.Random.Range(1, 3);
		string strVoice = string.Format("{0}/{1}_{2}_Appear_{3}", DataManager.myCharacter.strKey, 
				DataManager.myCharacter.strKey, DataManager.MySelectedCharacter, rand);
		
		
		DataManager.DebugLog("Skill Sound : " + strVoice);
		
		// Only the voice is skipped in reward mode; the log line above still prints.
		if(bRewardScene == false)
			MainController.soundMgr.PlaySoundInResource(strVoice, 1.0f);
		
		
	}
	
	public override void SetInfo(int nIndex)
	{
		// Switches to the real character data whatever nIndex is.
		bRewardScene = false;
	}
	
	public void LoadPlayerCallback(GameObject mesh, string strCharKey, string strWeaponName,GameObject weapon, int weaponId)
	{
		// 캐릭터 생성
		GameObject go = ( GameObject )UnityEngine.Object.Instantiate(mesh, UnityEngine.Vector3.zero, Quaternion.identity);
		playerAvatar = go.AddComponent<Player>();
		playerAvatar.name = "MyPlayer";
		playerAvatar.strCharKey = strCharKey;
		playerAvatar.transform.localRotation = Quaternion.Euler(new Vector3(0, 168, 0));
		
		playerAvatar.transform.parent = transform;
		
		// Both arrays are only created here, so GotoLobby in reward mode needs this callback to
		// have run first.
		aryShowEffect = new GameObject[aryShowFX.Length];
		
		aryShowMesh = new GameObject[aryShowMeshFX.Length];
		for( int i = 0 ; i < aryShowFX.Length ; ++i )	
		{
			aryShowEffect[i] = NGUITools.AddChild(playerAvatar.gameObject, MainController.dataMgr.LoadFXObj(aryShowFX[i]));
			
			// Only the first effect gets the lowered, tilted placement.
			if(i == 0)
			{
				aryShowEffect[i].transform.localPosition = new Vector3(0.0f, -0.55f, 0);
				aryShowEffect[i].transform.localRotation = Quaternion.Euler(new Vector3(8.0f, 0, 0));
			}
		}
		
		for( int i = 0 ; i < aryShowMeshFX.Length ; ++i )	
		{
			aryShowMesh[i] = NGUITools.AddChild(SPT_Portrait.gameObject, MainController.dataMgr.LoadFXObj(aryShowMeshFX[i]));
		}
		
		if(MainController.soundMgr != null)
		{
			MainController.soundMgr.PlaySoundInResource("FX/UI/Cha_Gradeup", 1.0f);
		}
		
		
		
		
			
		PlayAppearVoice();
	}
	
	private void InitPlayer()	
	{
		
		
		if(bRewardScene == false)
		{
			
			// Replaces the current character with selected entry 0 before its grade is read below.
			DataManager.myCharacter = DataManager.GetSelectedChar(0);

		}
		stCharacter chr = DataManager.myCharacter;			
		// D2 pads the grade to two digits. Example: key "K" at grade 3 gives "Mob/K/K_parts_03".
		string strResourceName = string.Format("Mob/{0}/{0}_{1}{2:D2}", chr.strKey, "parts_", chr.nGrade);
		DataManager.DebugLog("Player::Init() strResourceName : " + strResourceName);			
		MainController.dataMgr.LoadMob(strResourceName, DataManager.myCharacter.strKey, string.Empty, null, 0, new DataManager.LoadMobCallback(LoadPlayerCallback));
	}
	
	void Update()
	{
		
		// Escape is ignored while the wait screen is up.
		if(!NGUIWaitScreen.IsWait())
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{		
				GotoLobby(null);
			}	
		}	
		
		
		if(bAnimInit == true)
		{
			// Cleared before the null checks, so if parts or weapons are missing the setup is not
			// retried.
			bAnimInit = false;
			
			if(playerAvatar.MeshParts == null)
				return;
			if(playerAvatar.objWeapon == null)
				return;
				
			
			for(int i = 0 ; i < playerAvatar.MeshParts.Length ; ++i)
			{
				playerAvatar.MeshParts[i].renderer.useLightProbes = true;
			}
			
			for(int i = 0 ; i < playerAvatar.objWeapon.Length ; ++i)
			{
				if(playerAvatar.objWeapon[i] != null)
				{
					playerAvatar.objWeapon[i].renderer.useLightProbes = true;
				}
			}
			if(DataManager.myCharacter.strKey == "Hwangwolyeong")
			{
				int winAnim = Animator.StringToHash("Base Layer.Win_Upgrade");
				playerAvatar.anim[0].Play(winAnim);
			}
			else
				playerAvatar.anim[0].Play(Attacker.ATTACK00);
		}	
	}
	
	
	
	public void GotoLobby(GameObject go)
	{
		if(bRewardScene == false)
		{	
			NextScene(E_SCENE.eSCENE_LOBBY, 0);
		}
		else
		{	
			// Clears the effects placed by LoadPlayerCallback, then spawns fresh copies under the
			// center and portrait widgets, without the first-effect offset.
			for( int i = 0 ; i < aryShowEffect.Length ; ++i )	
			{
				NGUITools.DestroyImmediate(aryShowEffect[i].gameObject);
			}
			
			for( int i = 0 ; i < aryShowMesh.Length ; ++i )	
			{
				NGUITools.DestroyImmediate(aryShowMesh[i].gameObject);
			}
			
			for( int i = 0 ; i < aryShowFX.Length ; ++i )	
			{
				aryShowEffect[i] = NGUITools.AddChild(this.SPT_Center.gameObject, MainController.dataMgr.LoadFXObj(aryShowFX[i]));
				
				
			}
			
			for( int i = 0 ; i < this.aryShowMeshFX.Length ; ++i )	
			{
				aryShowMesh[i] = NGUITools.AddChild(this.SPT_Portrait.gameObject, MainController.dataMgr.LoadFXObj(aryShowMeshFX[i]));
			}
		}
	}

}
