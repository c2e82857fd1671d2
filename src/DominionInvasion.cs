/*
 * Runs an invasion duel in which the selected characters face the event's mobs one pair at a time,
 * starting with a scripted mounted charge. SetInvasionInfo loads the mob list and InitBarbarian
 * spawns the first mob and two mounts. After that, Update polls a chain of stages every frame:
 * start dialog, mob dialog, charge, a simultaneous Skill4 clash, hit resolution and mount release.
 * Each stage is armed by a time field in which 0 means idle, and it arms the next stage when it
 * finishes. mySlot and vsSlot index the current character and the current mob; OnMountVSSlot and
 * the next-slot handlers advance them, spawn replacements, and end the game with OnDieInvasion or
 * OnClearGame. The properties below rename DominionPlay's shared duel fields.
 */
using UnityEngine;

public class DominionInvasion : DominionPlay
{
	public static int invasionIndex = 0;	
	/// <summary>
	/// Set by SetInvasionInfo; its dialogText is the mob's line in UpdatePVPDialog1.
	/// </summary>
	protected stInvasionEvent invasionEvent;
	/// <summary>
	/// Holds one entry per usable mob key, in table order, indexed by vsSlot. Its Length is the
	/// number of mobs the player must beat before OnClearGame.
	/// </summary>
	protected stMobData[] mobDatas;
	/// <summary>
	/// Set when a next mob is requested before its async load has finished, so that
	/// LoadGenMobCallback moves the mob to otherResPos on arrival and then clears the flag.
	/// </summary>
	private bool placeVSMobAtResPos = false;

	// The invasion's names for DominionPlay's duel state.
	protected Player[] players { get { return myPlayers; } set { myPlayers = value; } }
	protected Enemy[] enemies { get { return vsMobs; } set { vsMobs = value; } }
	/// <summary>
	/// Returns by ref so statements such as myResPos.x = ... write straight into the base field; a
	/// plain Vector3 property would return a copy, and that assignment would not compile.
	/// </summary>
	protected ref Vector3 myResPos { get { return ref myStartPos; } }
	protected ref Vector3 otherResPos { get { return ref vsStartPos; } }
	protected int playerCount { get { return myCharCount; } set { myCharCount = value; } }
	protected int playerChangeCount { get { return mySelectedCount; } set { mySelectedCount = value; } }
	protected int mobCount { get { return vsCharCount; } set { vsCharCount = value; } }
	protected int mobChangeCount { get { return vsSelectedCount; } set { vsSelectedCount = value; } }
	protected int mountVSResult { get { return vsResult; } set { vsResult = value; } }
	protected bool isMountAttack { get { return isMountRunning; } set { isMountRunning = value; } }
	protected float dialog1Time { get { return dialogTime1; } set { dialogTime1 = value; } }
	protected float dialog2Time { get { return dialogTime2; } set { dialogTime2 = value; } }
	protected float mountVSTime { get { return vsMountTime; } set { vsMountTime = value; } }
	protected float mountReleaseDelay { get { return mountReleaseTerm; } set { mountReleaseTerm = value; } }
	protected bool isRimEffect { get { return rimEnabled; } set { rimEnabled = value; } }
	protected GameObject mountEffectMine { get { return myFX; } set { myFX = value; } }
	protected GameObject mountEffectOther { get { return vsFX; } set { vsFX = value; } }
	protected Adjutant[,] adjutants { get { return vsAdjutants; } set { vsAdjutants = value; } }
	protected bool isVersus { get { return isPVP; } set { isPVP = value; } }
	/// <summary>The opponents are players (the versus phase), so hits on them count.</summary>
	public bool bPlayerControlled { get { return isPVP; } set { isPVP = value; } }
	protected int[] selectedChars { get { return charSlots; } set { charSlots = value; } }

	public override void Init( GamePlayScene scene )
	{
		gameScene = scene;
		
		//1명 ~ 4명까지 플레이!
		players = new Player[DataManager.GetSelectedPlayerCount()];	
		// Fixed at 20 and independent of mobDatas. Each mob is stored at its vsSlot index, so the
		// event's usable mob count must stay within this size.
		enemies = new Enemy[ 20 ];
		
		// Init only sizes the arrays. SetInvasionInfo must run before any mob or mount exists.
		SetDominionChar();
	}
	
	public void StartInvasion()
	{
		// Both cameras stay off for the scripted intro until UpdatePVPDialog2 turns them back on.
		gameScene.followCam.enabled = false;
		gameScene.camController.enabled = false;
		
		players[ mySlot ] = gameScene.myPlayer;		
	}
	
	public void SetInvasionInfo( int invasionID )
	{
		// An unknown invasionID returns here with no mobs and no setup, and the duel never starts.
		if( false == DataManager.stInvasionEventTable.TryGetValue( invasionID, out invasionEvent ) )
		{
			return;
		}
		
		// The first pass counts usable keys so the array is exact, and the second pass fills it in
		// the same order. For example, the keys {"A", "NONE", "", null, "B"} give nCount 2, with
		// "A" at slot 0 and "B" at slot 1.
		int nCount = 0;
		for( int i=0; i<invasionEvent.mobKeys.Length; i++ )
		{
			if( invasionEvent.mobKeys[i] != null && invasionEvent.mobKeys[i] != "NONE" && invasionEvent.mobKeys[i].Length > 0 )
			{
				nCount++;
			}
		}
		
		//결투하는 몹의 수
		this.mobDatas = new stMobData[ nCount ];	
				
		//몹 데이터 적재
		int nIndex = 0;
		for( int i=0; i<invasionEvent.mobKeys.Length; i++ )
		{
			if( invasionEvent.mobKeys[i] != null && invasionEvent.mobKeys[i] != "NONE" && invasionEvent.mobKeys[i].Length > 0 )
			{
				this.mobDatas[ nIndex ] = new stMobData();
				
				// A failed lookup stops the fill here. The remaining entries keep their defaults
				// and InitBarbarian is never called.
				if( false == DataManager.GetMobData( invasionEvent.mobKeys[i], out this.mobDatas[ nIndex ] ) )
				{
					return;
				}
				
				nIndex++;
			}
		}
				
		InitBarbarian();
	}
	
	protected override void OnCompleteLoadPVPStage()
	{
		//시작할때 상승호출 (굴어가는 애니)가 켜져있는데 스킵하면 문제 있을 수 있으니 제대로 꺼주자. 2014/09/24 Server8 테섭에서 문제 발생함. 
		horseCam = GameObject.Find( "HorseCam" );
		horseCam.gameObject.SetActive( false );
		
		//배치한 부하도 초기화!
		if( null != gameScene.myAdjutants[ 0 ] && gameScene.myAdjutants[ 0 ].GetHP() > 0 )
		{
			gameScene.myAdjutants[ 0 ].DoDie();
			GameObject.Destroy( gameScene.myAdjutants[ 0 ] );		
			gameScene.myAdjutants[ 0 ] = null;				
		}
		
		if( null != gameScene.myAdjutants[ 1 ] && gameScene.myAdjutants[ 1 ].GetHP() > 0 )
		{
			gameScene.myAdjutants[ 1 ].DoDie();
			GameObject.Destroy( gameScene.myAdjutants[ 1 ] );		
			gameScene.myAdjutants[ 1 ] = null;				
		}				
	}
	
	protected void GenVSMob()
	{
		stMobPosition _tmpst = new stMobPosition();		
		_tmpst.m_Pos = Vector3.zero;
		// The spawn point always comes from map entry 2, whatever currentMapIndex is.
		// UpdateMountRelease uses the same entry for the mob.
		_tmpst.m_Pos.x = DataManager.mapInfos[2].enemyPosX;
		_tmpst.m_Pos.z = DataManager.mapInfos[2].enemyPosZ;
		_tmpst.m_Pos.y = gameScene.GetHeight( _tmpst.m_Pos );
		
		string fileName = "Mob/Enemy/" + this.mobDatas[ vsSlot ].strMeshName;
		// The load is asynchronous. Passing vsSlot as the index makes LoadGenMobCallback store the
		// mob in enemies[vsSlot], so enemies[vsSlot] can still be null for a few frames after this
		// call.
		MainController.dataMgr.LoadMob( fileName, mobDatas[ vsSlot ], _tmpst, -1, vsSlot, LoadGenMobCallback );
	}
	
	/// <summary>
	/// nIndex is the vsSlot that GenVSMob passed, so each mob lands in its round's slot even if
	/// vsSlot has moved on by the time the load ends.
	/// </summary>
	public void LoadGenMobCallback( GameObject obj, stMobData data, stMobPosition mobPos, int nCategory, int nIndex )
	{		
		GameObject obj2 = (GameObject)GameObject.Instantiate( obj, mobPos.m_Pos, Quaternion.identity );		
		
		enemies[ nIndex ] = obj2.AddComponent<Enemy>();		
		
		enemies[ nIndex ].InitMesh();
		enemies[ nIndex ].SetMobID( nIndex );
		enemies[ nIndex ].mobCategory = nCategory;
		enemies[ nIndex ].transform.parent = this.gameScene.transform;
		
		enemies[ nIndex ].SetMobData( data );

		// The flag is set only by UpdateOtherNextSlot, for a mob that was still loading when the
		// round changed.
		if( placeVSMobAtResPos )
		{
			enemies[ nIndex ].transform.position = otherResPos;
			placeVSMobAtResPos = false;
		}

		enemies[ nIndex ].nHumanControlType = 12;
		enemies[ nIndex ].eventIndex = -1; //땜빵! 특정 이벤트를 제외하고 걸어다니도록 한다. 이동 시작되면 이친구 설정은 초기화 시켜야 한다. 
		enemies[ nIndex ].isEventMove = false; //땜빵! 특정 이벤트를 제외하고 걸어다니도록 한다. 이동 시작되면 이친구 설정은 초기화 시켜야 한다. 
	}
		
	public void InitBarbarian()
	{
		// Also makes bPlayerControlled true and suppresses UpdateDirArrow in Update.
		isVersus = true;
		
		// Clears whatever the scene had spawned, so enemies holds only duel mobs.
		gameScene.RemoveAllEnemy();
		gameScene.RemoveAllTrigger();
		
		//몹 생성하기
		GenVSMob();
		
		players[ mySlot ] = gameScene.myPlayer;
		gameScene.myPlayer.nHumanControlType = 7;
		
		if( null != gameScene.myAdjutants[ 0 ] )
		{
			gameScene.myAdjutants[ 0 ].nHumanControlType = 8;
		}
				
		if( null != gameScene.myAdjutants[ 1 ] )
		{
			gameScene.myAdjutants[ 1 ].nHumanControlType = 8;
		}
		
		//1명 ~ 4명까지 플레이!
		playerCount = DataManager.GetSelectedPlayerCount();
		playerChangeCount = 0;
		
		// One round per loaded mob; mobChangeCount counts how many mobs have been replaced.
		mobCount = mobDatas.Length;	//결투에 참여하는 몹의 수 
		mobChangeCount = 0;
		
		gameScene.InitPVPUI();				
		// enemies[vsSlot] may still be loading at this point, because GenVSMob above only starts
		// the load.
		gameScene.UpdatePVPHP( players[ mySlot ], enemies[ vsSlot ], true );		
		gameScene.UpdatePVPSubPlayerCount( playerCount, playerChangeCount, mobCount, mobChangeCount );
		
		stItemList _tmpstNomal;
		//일반말
		DataManager.GetItemList( 20000, out _tmpstNomal );		
		
		Vector3 pos = Vector3.zero;
		// Each mount starts on its side's spawn point for the current map.
		pos.x = DataManager.mapInfos[ DataManager.currentMapIndex ].playerPosX;
		pos.z = DataManager.mapInfos[ DataManager.currentMapIndex ].playerPosZ;
		pos.y = gameScene.GetHeight( pos );
		
		//내 말!
		OnItemSummonMount( _tmpstNomal, pos, out mountMine );										
		
		//상대방 말!
		Vector3 pos2 = Vector3.zero;
		pos2.x = DataManager.mapInfos[ DataManager.currentMapIndex ].enemyPosX;
		pos2.z = DataManager.mapInfos[ DataManager.currentMapIndex ].enemyPosZ;
		pos2.y = gameScene.GetHeight( pos2 );						
		OnItemSummonMount( _tmpstNomal, pos2, out mountOther );
		
		mountMine.name = "mountMine";
		mountOther.name = "mountOther";
		
		// Arms UpdatePVPStartDialog. The intro waits there until both riders and both mounts are
		// loaded.
		startDialogTime = MainController.curTime;
		
		gameScene.HideControlUI();
		gameScene.ui.SceneDialog.gameObject.SetActive( false );
		
		HideDirArrow();
	}
	
	//대화 끝나면 상대방 마상공격 돌입
	public override void UpdatePVPDialog1()
	{
		// 0 means the stage is idle. Nothing in this class sets dialog1Time.
		if( 0 == dialog1Time )
		{
			return;
		}
		
		// Waits 5 seconds. For example, dialog1Time 10.0 fires at curTime 15.0 or later.
		if( MainController.curTime < dialog1Time + 5.0f )
		{
			return;
		}
		
		SetDialogCam( enemies[ vsSlot ], 1 );
		
		stMobData mobData = enemies[ vsSlot ].GetMobData();
		gameScene.SetPVPDialog( 1, DataManager.TEXT( mobData.nameCode ), mobData.code, DataManager.TEXT( invasionEvent.dialogText ) );			
		dialog1Time = 0.0f;
		
		// Hands over to UpdatePVPDialog2. Update calls that stage right after this one, but its
		// own 5-second wait keeps it from firing in the same frame.
		dialog2Time = MainController.curTime;
	}

	public override void UpdatePVPDialog2()
	{
		if( 0.0f == dialog2Time )
		{
			return;
		}
		
		if( MainController.curTime < dialog2Time + 5.0f )
		{
			return;
		}
		
		if( null != dialogCam )
		{
			GameObject.Destroy( dialogCam );
			dialogCam = null;
		}
		
		gameScene.followCam.enabled = true;
		gameScene.camController.enabled = true;
		gameScene.followCam.target = gameScene.myPlayer.transform;
		
		// Starts the charge once the mob's line has shown for 5 seconds.
		OnMountVSResult();
		
		dialog2Time = 0.0f;
	}

	public override void UpdatePVPStartDialog()
	{
		if( 0 == startDialogTime )
		{
			return;
		}
				
		// Polled every frame. startDialogTime stays armed until the player, the mob, both
		// animators and both mounts exist, which covers the mob's async load.
		if( null != mountMine && null != mountOther &&
			null != players[ mySlot ] && null != players[ mySlot ].anim && 
			null != players[ mySlot ].anim[ 0 ] && null != enemies[ vsSlot ] &&
			null != enemies[ vsSlot ].anim && null != enemies[ vsSlot ].anim[ 0 ] )
		{
			OnCompleteLoadPVPStage();
			
			
			//Player 말 태우기..
			if( null == players[ mySlot ].myMount )
			{				
				players[ mySlot ].SetMount( mountMine );
				gameScene.HideControlUI();							
			}
			
			if( null == enemies[ vsSlot ].myMount )
			{
				enemies[ vsSlot ].SetMount( mountOther );					
			}		
						
			mountMine.termRide = 1000.0f;
			mountOther.termRide = 1000.0f;
			
			// Navigation is switched off so that MoveStart2 alone drives the scripted charge.
			if( null != mountMine.navMeshAgent )
			{
				mountMine.DisableNavMesh();
			}
			
			if( null != mountOther.navMeshAgent )
			{
				mountOther.DisableNavMesh();
			}
						
			// Both riders idle until OnMountVSResult sets Speed to 1.
			players[ mySlot ].anim[ 0 ].SetFloat( "Speed", 0.0f );
			enemies[ vsSlot ].anim[ 0 ].SetFloat( "Speed", 0.0f );
							
			// Both riders get a rim at 85% of the default colour during the intro.
			players[ mySlot ].colRim = SceneState.DEFAULT_RIM_COLOR * 0.85f;
			players[ mySlot ].SetRim( players[ mySlot ].colRim );
			
			enemies[ vsSlot ].colRim = SceneState.DEFAULT_RIM_COLOR * 0.85f;				
			enemies[ vsSlot ].SetRim( enemies[ vsSlot ].colRim );
			
			// Clearing the timer makes this setup run once per intro.
			startDialogTime = 0.0f;									
			SetDialogCam( players[ mySlot ], 0 );
			
			// A stored player line is preferred; an empty or missing one falls back to the default
			// text.
			string strPlayerDialogText = DataManager.userPrefs.GetString( "PlayerDialogText" );
			if( true == string.IsNullOrEmpty( strPlayerDialogText ) )
			{
				strPlayerDialogText = DataManager._strDefaultPlayerDialog;
			}
			
			gameScene.SetPVPDialog( 1, DataManager.userInfo.nickname, players[ mySlot ].charData.strKey, strPlayerDialogText );			
		}		
	}
		
	//말 대결.		
	protected override void OnMountVSResult()
	{
		mountVSTime = MainController.curTime;
		
		// Each mount's target is its own position mirrored across x = 0 and scaled by 0.3. For
		// example, a mount at x = 10 heads to x = -3, with the same z and the ground height at
		// that point.
		myResPos = this.mountMine.transform.position;
		otherResPos = this.mountOther.transform.position;
				
		myResPos.x = myResPos.x * -0.3f;
		otherResPos.x = otherResPos.x * -0.3f;
		
		// Snaps each target to the terrain after the x change.
		myResPos.y = gameScene.GetHeight( myResPos );
		otherResPos.y = gameScene.GetHeight( otherResPos );
		
		mountMine.MoveStart2( myResPos );			
		mountOther.MoveStart2( otherResPos );			
		
		players[ mySlot ].anim[ 0 ].SetFloat( "Speed", 1.0f );
		enemies[ vsSlot ].anim[ 0 ].SetFloat( "Speed", 1.0f );
		
		// HorseCam is reactivated here because OnCompleteLoadPVPStage deactivated it.
		horseCam.gameObject.SetActive( true );
		horseCam.animation.Play( "HorseCam@Defense" );
				
		gameScene.SetPVPDialog( 3, string.Empty, string.Empty, string.Empty );
	}
	
	//두명과 명중율 99% 이상으로 스킬을 쓰고, 피는 1%가 남도록하자
	protected override void UpdateVSMount()
	{
		// Armed by OnMountVSResult. Once 1.8 seconds of charge have passed, both riders play
		// Skill4 together, and the hit that follows goes through OnHitEvent.
		if( 0 == mountVSTime )
		{
			return;
		}
		
		float term = MainController.curTime - mountVSTime;
		if( term > 1.8f )
		{
			DataManager.DebugLog( "Term : " + term ); 
			
			// While true, OnDieInvasion ignores deaths. OnHitEvent clears it once a result is
			// handled.
			isMountAttack = true;			
			
			gameScene.myPlayer.anim[ 0 ].speed = 1.0f;
			gameScene.myPlayer.anim[ 0 ].Play( Attacker.STATE_NAME_SKILL4 );  //Skill4
			
			enemies[ vsSlot ].anim[ 0 ].speed = 1.0f;			
			enemies[ vsSlot ].anim[ 0 ].Play( Attacker.STATE_NAME_SKILL4 );  //Skill4
			
			vsSlowTime = MainController.curTime;
			// Clearing the timer makes the clash start once per charge.
			mountVSTime = 0.0f;					
		}
	}
		
	//1% 체력을 없애도록 한다. 
	protected int CalcMountVSHP( Player mine, Enemy other )
	{
		// Applies the enemy's skill in slot 5 to the player. The player's HP never drops below 1
		// here, so the clash alone cannot kill.
		stSkillData skillData = other.skillDatas[ 5 ];
		if( skillData.nID <= 0 )
		{
			// An empty skill slot returns 100 without touching HP.
			return 100;
		}
		
		float effVal1 = other.GetEffect( DataManager.GetStringDefine("EF_MOUNT_DAMAGE") );
		int nDamage = other.GetSkillDamage( skillData );
		// The mount-damage effect is a percentage bonus. For example, a damage of 200 with an
		// effect of 20 becomes (int)(200 * 1.2) = 240.
		nDamage = (int)( nDamage * ( 1.0f + ( effVal1 / 100.0f ) ) );
		
		int nDestHP = mine.GetHP() - nDamage;
		if( nDestHP < 1 )
		{
			nDestHP = 1;
		}
		mine.SetHP( nDestHP );
				 
		// HP * 100 / nMaxHP is integer division before the float conversion. For example, 300 of
		// 1000 HP gives 30, fDown = (30 - 100)^2 / 100 = 49, and the method returns (int)4.9 = 4.
		float fPer = ( mine.GetHP() * 100 / mine.nMaxHP );
		float fDown = ( fPer - 100.0f ) * ( fPer - 100.0f ) / 100.0f;		
		return (int) ( fDown * 0.1f );
	}
	
	protected int CalcMountVSHP( Enemy other, Player mine )
	{
		// Applies the player's skill from Skill[6] to the mob, with the mob's HP also floored at
		// 1.
		stSkillData atkSkillData = new stSkillData();
		
		//내것은 스킬 4번! --> 우선 3번으로! 2014/09/09
		if( false == DataManager.GetSkillData( mine.charData.Skill[ 6 ].nID, out atkSkillData ) )
		{
			return 100;
		}
		
		//본인이 가지고 있는 버프의 효과만 적용된다( 데이터가 기본공격력 + 120% 의 데미지가 나온다는것이였음. )
		float effVal1 = mine.GetEffect( DataManager.GetStringDefine("EF_MOUNT_DAMAGE") );		
		int nDamage = mine.GetSkillDamage( atkSkillData );
		nDamage = (int)( nDamage * ( 1.0f + ( effVal1 / 100.0f ) ) );
		
		//상대방의 체력에서 데미지만큼 빼준다(리얼체력, 보호막아님)
		int nDestHP = other.GetHP() - nDamage;
		if( nDestHP < 1 )
		{
			nDestHP = 1;
		}
		other.SetHP( nDestHP );
		
		// This uses the same curve as the other overload, but adds 0.1 instead of scaling. So 30%
		// HP left gives fDown 49 and a return of 49.
		float fPer = ( other.GetHP() * 100 / other.nMaxHP );
		float fDown = ( fPer - 100.0f ) * ( fPer - 100.0f ) / 100.0f;		
		return (int) ( fDown + 0.1f );  //더하기만 하도록한다.
	}
	
	/// <summary>
	/// Called when a clash hit lands. Both sides take damage first, and then the current
	/// mountVSResult picks how the pair is released.
	/// </summary>
	public override void OnHitEvent( Human who )
	{
		//데미지 적용
		int nPlayerDownHP = CalcMountVSHP( gameScene.myPlayer, enemies[ vsSlot ] );		
		int nMobDownHP = CalcMountVSHP( enemies[ vsSlot ], gameScene.myPlayer );				
		
		HitEffect();				
						
		//내 싸움에서 이기고, 마지막 슬롯이면 끝났다는 메시지 전달 
		mountVSResult = 0;
		
		int nPlayerLeftHP = gameScene.myPlayer.GetHP();
		int nMobLeftHP = enemies[ vsSlot ].GetHP();
		
		OnMyPlayerHP( nPlayerLeftHP, gameScene.myPlayer.nMaxHP );				
		OnOtherPlayerHP( nMobLeftHP , enemies[ vsSlot ].nMaxHP );
		
		// The default is a 4-second pause before release. Only result 0 shortens it to 2 seconds.
		mountReleaseDelay = 4.0f;
		if( 0 == mountVSResult )
		{			
			gameScene.myPlayer.SetHPNetwork( nPlayerLeftHP );
			enemies[ vsSlot ].SetHPNetwork( nMobLeftHP );			
			
			isMountAttack = false;
			
			mountReleaseDelay = 2.0f;
		}
		else if( who == gameScene.myPlayer && 1 == mountVSResult )
		{
			gameScene.myPlayer.SetHPNetwork( nPlayerLeftHP );
			enemies[ vsSlot ].SetHPNetwork( nMobLeftHP );			
			
			isMountAttack = false;
		}
		else if( who == enemies[ vsSlot ] && -1 == mountVSResult )
		{
			gameScene.myPlayer.SetHPNetwork( nPlayerLeftHP );
			enemies[ vsSlot ].SetHPNetwork( nMobLeftHP );			
			
			isMountAttack = false;
		}
		else if( 2 == mountVSResult )
		{			
			gameScene.myPlayer.DoKnockDown();				
			gameScene.myPlayer.SetHPNetwork( nPlayerLeftHP );
			enemies[ vsSlot ].SetHPNetwork( nMobLeftHP );			
		
			isMountAttack = false;
		}
		
		//데미지를 보여준다(들어간 데미지를 보이도록 한다)
		int nMyDamageHP = players[ mySlot ].nMaxHP - nPlayerLeftHP;	
		
		int nMobDamageHP = enemies[ vsSlot ].nMaxHP - nMobLeftHP;		
		
		gameScene.ShowPVPShowdownDamage( nMyDamageHP, players[ mySlot ].nMaxHP, nMobDamageHP, enemies[ vsSlot ].nMaxHP );
		gameScene.UpdatePVPHP( players[ mySlot ], enemies[ vsSlot ], false );		
		
		// Arms UpdateMountRelease, which waits for mountReleaseDelay.
		mountReleaseTime = MainController.curTime;
	}
	
	protected override void UpdateMountRelease()
	{
		if( 0 == mountReleaseTime )
		{
			return;
		}
		
		if( MainController.curTime < mountReleaseTime + mountReleaseDelay )
		{
			return;
		}
				
		// Reads the result once and clears the timer, so the release runs a single time.
		int nEnd = mountVSResult;		
		mountReleaseTime = 0;
		
		// On result 0 both riders dismount and the fight goes on on foot. On other results they
		// stay mounted for OnMountVSSlot.
		if( null != gameScene.myPlayer.myMount && nEnd == 0 )
		{				 			
			Vector3 resPos = gameScene.myPlayer.myMount.transform.position;
			// The player is placed at the current map's spawn point, with x mirrored and scaled by
			// 0.3. For example, playerPosX 20 gives x = -6, which is below 0, so the player faces
			// 90 degrees.
			resPos.x = DataManager.mapInfos[ DataManager.currentMapIndex ].playerPosX;
			resPos.z = DataManager.mapInfos[ DataManager.currentMapIndex ].playerPosZ;
			resPos.x = resPos.x * -0.3f;
			
			resPos.y = gameScene.GetHeight( resPos );
			
			gameScene.myPlayer.ReleaseMount();					
			gameScene.myPlayer.Warp( resPos );
			
			if( resPos.x < 0 )
			{
				gameScene.myPlayer.SetCharAngle( 90.0f );
			}
			else
			{
				gameScene.myPlayer.SetCharAngle( -90.0f );
			}
			
			//내편 부하 다시 생성하기						
			GenMyAdjutant();
		}
		
		if( null != enemies[ vsSlot ].myMount && nEnd == 0 )
		{
			Vector3 resPos2 = enemies[ vsSlot ].myMount.transform.position;
			// The mob uses map entry 2, the same one GenVSMob spawns at, and gets the same mirror
			// and facing rule as the player.
			resPos2.x = DataManager.mapInfos[ 2 ].enemyPosX;
			resPos2.z = DataManager.mapInfos[ 2 ].enemyPosZ;
			resPos2.x = resPos2.x * -0.3f;
			
			resPos2.y = gameScene.GetHeight( resPos2 );
			
			enemies[ vsSlot ].ReleaseMount();
			enemies[ vsSlot ].transform.position = resPos2;
			
			if( resPos2.x < 0 )
			{
				enemies[ vsSlot ].SetCharAngle( 90.0f );
			}
			else
			{
				enemies[ vsSlot ].SetCharAngle( -90.0f );
			}
		}
		
		//내가 이기면
		if( 0 == nEnd )
		{			
			gameScene.followCam.enabled = true;
			gameScene.camController.enabled = true;
			

			// Turns on the red pulse in UpdateRimPower that marks the opponents.
			isRimEffect = true;   //피아 구분 효과. 
						
			//상승호출 (Up Model)
			if( null != horseCam )
			{
				// Only result 0 destroys HorseCam. Other results keep it, so
				// OnCompleteLoadPVPStage can find it again in the next intro.
				GameObject.Destroy( horseCam );
				horseCam = null;	
			}				
			
			gameScene.EndMountScene();
			gameScene.SetPVPRound();			
		}
		
		//내가 지는 경우(Tag의 일정비율 이하)엔 다음 슬롯으로!!	
		if( null != mountEffectMine )
		{
			GameObject.Destroy( mountEffectMine );
			mountEffectMine = null;
		}
		
		
		if( null != mountEffectOther )
		{
			GameObject.Destroy( mountEffectOther );
			mountEffectOther = null;
		}
		
		// Returns at once on result 0; otherwise it swaps slots and restarts the intro.
		OnMountVSSlot();				
	}
	
	protected override void AIPlayer()
	{		
	}
	
	public override void UpdateRimPower()
	{
		// Stays idle until a result-0 release sets isRimEffect.
		if( false == isRimEffect )
		{
			return;
		}
		
		if( null != enemies[ vsSlot ] )
		{
			float fTime = MainController.curTime + 0.2f;
			// Repeat maps time onto a 2-second cycle, so value runs from 0 to PI and the sine
			// rises from 0 to 1 and falls back. _scalar = 0.5 + 2.5 * sin, which pulses between
			// 0.5 and 3. For example, fTime 1.0 gives sin 1 and a power of 3.
			float value = Mathf.Repeat( fTime, 2.0f ) * Mathf.PI * 0.5f;			
			float sinMoveRim = Mathf.Sin( value );
			
			float _scalar = 3.0f * sinMoveRim + 0.5f * ( 1.0f - sinMoveRim );			
			enemies[ vsSlot ].colRim = Color.red;
			enemies[ vsSlot ].SetRimPower( _scalar );
		}
		
		if( null != adjutants )
		{
			for( int i=0; i<2; ++i )
			{
				if( null != adjutants[ vsSlot, i ] )
				{
					float fTime = MainController.curTime;
					float value = Mathf.Repeat( fTime, 2.0f ) * Mathf.PI * 0.5f;			
					float sinMoveRim = Mathf.Sin( value );
					
					float _scalar = 3.0f * sinMoveRim + 0.5f * ( 1.0f - sinMoveRim );			
					adjutants[ vsSlot, i ].colRim = Color.red;
					adjutants[ vsSlot, i ].SetRimPower( _scalar );
				}
			}
		}
		
		// This loop also reaches enemies[vsSlot], so that mob's SetRimPower is called a second
		// time in the same frame with this loop's phase. The 0.2 * i + 0.1 offset staggers the
		// pulses, giving slot 0 an offset of 0.1 and slot 3 an offset of 0.7.
		for( int i=0; i<enemies.Length; ++i )
		{
			if( null == enemies[ i ] )
			{
				continue;
			}
			
			float fTime = MainController.curTime + 0.2f * i + 0.1f;
			float value = Mathf.Repeat( fTime, 2.0f ) * Mathf.PI * 0.5f;			
			float sinMoveRim = Mathf.Sin( value );
				
			float _scalar = 3.0f * sinMoveRim + 0.5f * ( 1.0f - sinMoveRim );			
			enemies[ i ].colRim = Color.red;
			enemies[ i ].SetRimPower( _scalar );
		}
	}
	
	//지속적으로 호출됨. 
	public void Update()
	{			
		// Each stage checks its own time field and returns while idle, so in any frame only the
		// armed stages act.
		UpdatePVPStartDialog();
		UpdatePVPDialog1();		
		UpdatePVPDialog2();		
		UpdateVSMount();
		UpdateVSSlow();
		UpdateRimPower();	
		UpdateMountRelease();
		AIPlayer();		
		
		// The direction arrow is only updated outside the versus phase.
		if( false == isVersus )
		{
			UpdateDirArrow();			
		}		
		
		UpdateAsync();
		
		UpdateNextSlot();		
		
		UpdatePVPTimer();
		UpdatePVPDodgeCoolTime();
	}
				
	private void UpdatePVPTimer()
	{
		gameScene.UpdatePVPTimer();
	}
	
	
	private void UpdatePVPDodgeCoolTime()
	{
		gameScene.UpdateInvasionDodgeCool();		
	}
	
	//Effect 이팩트 용이다. 
	public override Human[] GetTargetList()
	{
		// The array always has enemies.Length entries. Once every mob has been used it is returned
		// all null.
		Human[] target = new Human[ enemies.Length ];
		
		if( vsSlot >= mobDatas.Length )
		{
			return target;
		}
		
		for( int i=0; i<enemies.Length; ++ i )
		{
			target[ i ] = enemies[ i ];
		}
		
		return target;			
	}
	
	//상대방 HP 변경
	public override void OnOtherPlayerHP( int nValue, int nMaxHP )
	{
		gameScene.UpdatePVPHP( players[ mySlot ], enemies[ vsSlot ], false );			

		// An HP of 0 is reported as the opponent's death.
		if( nValue == 0 )
		{
			OnDieOtherPlayer();			
		}
	}
	
	//내 HP 변경
	public override void OnMyPlayerHP( int nValue, int nMaxHP )
	{
		//선봉대 HP UI 업데이트		
		gameScene.UpdatePVPHP( players[ mySlot ], enemies[ vsSlot ], false );
		gameScene.OnHP( gameScene.myPlayer.GetHP(), gameScene.myPlayer.nMaxHP );
	}
	
	public void OnDieInvasion()
	{		
		// Deaths during the mounted clash are ignored. Otherwise the swap to the next character is
		// scheduled 3 seconds later.
		if( isMountAttack )
		{
			return;
		}
		
		myNextSlotTime = MainController.curTime;
	}
	
	protected override void UpdateMyNextSlot()
	{
		// Armed by OnDieInvasion and cleared after the 3-second wait, so the swap runs once per
		// death.
		if( 0 == myNextSlotTime )
		{
			return;
		}
		
		if( MainController.curTime < myNextSlotTime + 3.0f )
		{
			return;
		}
		
		myNextSlotTime = 0;
		
		//부하도 뒤졌을 수 있으니, 강제로 초기화 시켜준다. 
		if( null != gameScene.myAdjutants[ 0 ] && gameScene.myAdjutants[ 0 ].GetHP() > 0 )
		{			
			gameScene.myAdjutants[ 0 ].DoDie();
		}
		
		if( null != gameScene.myAdjutants[ 1 ] && gameScene.myAdjutants[ 1 ].GetHP() > 0 )
		{
			gameScene.myAdjutants[ 1 ].DoDie();
		}

		// The last character's object is kept, because mySlot is clamped back to it below and its
		// HP set to 0 for the defeat screen.
		if( mySlot < ( selectedChars.Length - 1 ) )
		{
			GameObject.Destroy( players[ mySlot ].gameObject );
			players[ mySlot ] = null;
		}
		
		this.mySlot++;
		
		if( this.mySlot >= selectedChars.Length )
		{	
			if( false == gameScene.camController.enabled )
			{				
				gameScene.camController.enabled = true;
			}

			if( null != horseCam )
			{
				GameObject.Destroy( horseCam );
				horseCam = null;	
			}
			
			// Clamps mySlot back into range so later players[mySlot] reads stay valid.
			mySlot = players.Length - 1;
			
			gameScene.myPlayer.SetHP( 0 ); 

			if( null != gameScene.myPlayer.myMount )
			{
				Mount to_release = gameScene.myPlayer.myMount;			
				gameScene.myPlayer.ReleaseMount();
				
				//Mount 제거
				GameObject.Destroy( to_release.gameObject );
			}
			
			gameScene.isPlaying = false;
			gameScene.OnDieInvasion();
			return;
		}
		
		// The outgoing object is renamed so it is not confused with the new player.
		gameScene.myPlayer.name = "playerOld";
		
		stCharacter currentChar = DataManager.GetSelectedChar( mySlot );
		DataManager.DebugLog( "OnNextSlot stChar.strKey : " + currentChar.strKey );
		
		// Fills players[mySlot] through the out parameter before myPlayer is pointed at it.
		gameScene.InitPlayer( currentChar, out players[ mySlot ], 0 );		
		gameScene.myPlayer = players[ mySlot ];
		gameScene.myPlayer.nHumanControlType = 7;
		gameScene.followCam.target = gameScene.myPlayer.transform;
		
		playerChangeCount++;
		
		gameScene.InitSkillCool();		
		gameScene.UpdateSkillUI( currentChar );		
		
		//UI Update
		gameScene.InitPVPUI();				
		gameScene.UpdatePVPHP( players[ mySlot ], enemies[ vsSlot ], true );		
		gameScene.UpdatePVPSubPlayerCount( playerCount, playerChangeCount, mobCount, mobChangeCount );
				
		//Next Round!
		gameScene.SetPVPRound();
		
		// myResPos comes from the last OnMountVSResult, so the new character starts where the
		// charge ended.
		players[ mySlot ].Warp( myResPos );
		
		//배치한 부하도 초기화!
		if( null != gameScene.myAdjutants[ 0 ] && gameScene.myAdjutants[ 0 ].GetHP() > 0 )
		{
			gameScene.myAdjutants[ 0 ].Warp( myResPos );					
		}
		
		if( null != gameScene.myAdjutants[ 1 ] && gameScene.myAdjutants[ 1 ].GetHP() > 0 )
		{
			gameScene.myAdjutants[ 1 ].Warp( myResPos );			
		} 				
		
		// The current mob is also put back at its charge end point for the new round.
		enemies[ vsSlot ].transform.position = otherResPos;		
		GenMyAdjutant();
	}
	
	protected override void UpdateOtherNextSlot()
	{
		// The opponent-side counterpart of UpdateMyNextSlot: it waits 3 seconds, then moves vsSlot
		// on or clears the game.
		if( 0.0f == otherNextSlotTime )
		{
			return;
		}
		
		if( MainController.curTime < otherNextSlotTime + 3.0f )
		{
			return;
		}
		
		otherNextSlotTime = 0.0f;
		// Captured before the destroy below. For the last mob it is not destroyed, so the camera
		// can follow it on clear.
		Human otherPlayer = enemies[ vsSlot ];
		
		// The last mob's object is kept so the clear camera has a target.
		if( vsSlot < ( mobDatas.Length - 1 ) )
		{
			GameObject.Destroy( enemies[ vsSlot ].gameObject );
			enemies[ vsSlot ] = null;
		}
		
		this.vsSlot++;
		
		if( vsSlot >= mobDatas.Length )
		{
			if( false == gameScene.camController.enabled )
			{				
				gameScene.camController.enabled = true;
			}
			
			if( null != horseCam )
			{
				GameObject.Destroy( horseCam );
				horseCam = null;	
			}
			
			if( null != enemies[ vsSlot - 1 ].myMount )
			{
				// vsSlot now equals mobDatas.Length here, so the last mob is at vsSlot - 1.
				Mount to_release = enemies[ vsSlot - 1 ].myMount;				
				enemies[ vsSlot - 1 ].ReleaseMount();
								
				//Mount 제거
				GameObject.Destroy( to_release.gameObject );
			}
			
			gameScene.isPlaying = false;							
			gameScene.followCam.target = otherPlayer.transform;
			
			gameScene.OnClearGame();
			gameScene.ClearCamera();
			
			return;
		}
		
		// Loads mobDatas[vsSlot] for the new vsSlot asynchronously.
		GenVSMob();
		
		mobChangeCount++;
		
		gameScene.InitPVPUI();				
		gameScene.UpdatePVPHP( players[ mySlot ], enemies[ vsSlot ], true );		
		gameScene.UpdatePVPSubPlayerCount( playerCount, playerChangeCount, mobCount, mobChangeCount );
		
		//Next Round!!
		gameScene.SetPVPRound();
		
		players[ mySlot ].Warp( myResPos );
		
		//배치한 부하도 초기화!
		if( null != gameScene.myAdjutants[ 0 ] && gameScene.myAdjutants[ 0 ].GetHP() > 0 )
		{
			gameScene.myAdjutants[ 0 ].Warp( myResPos );					
		}
		
		if( null != gameScene.myAdjutants[ 1 ] && gameScene.myAdjutants[ 1 ].GetHP() > 0 )
		{
			gameScene.myAdjutants[ 1 ].Warp( myResPos );			
		} 				
		
		// If the mob is already loaded it is moved now; otherwise the flag makes
		// LoadGenMobCallback move it.
		if( null != enemies[ vsSlot ] )
		{
			enemies[ vsSlot ].transform.position = otherResPos;
		}
		else
		{
			placeVSMobAtResPos = true;
		}
	}
	
	//새롭게 충돌 리스트를 작성하다.
	//충돌하는 애들을 리턴해주도록 한다. 
	public Human GetOverlapMob( Vector3 _pos, float _plusRadius = 0 )
	{
		Vector3 distance = Vector3.zero;
		
		for( int i=0; i<enemies.Length; ++i )
		{
			if( null == enemies[ i ] )
			{
				continue;
			}
			
			// Dying, knocked-down, zero-HP and inactive enemies are skipped, so they never block
			// or collide.
			if( enemies[ i ].GetAniState() == Attacker.STATE_NAME_DEATH )
			{
				continue;
			}

			if( enemies[ i ].GetAniState() == Attacker.STATE_NAME_KNOCKDOWN )
			{
				continue;
			}
						
			if( enemies[ i ].GetHP() == 0 )
			{
				continue;
			}
			
			if( false == enemies[ i ].gameObject.activeSelf )
			{
				continue;
			}
			
			distance = ( _pos - enemies[ i ].transform.position );
			// Height is ignored, so the check is made in the ground plane.
			distance.y = 0.0f;
			
			if( distance.magnitude < enemies[ i ].GetRadius() + _plusRadius )
			{
				return enemies[ i ];
			}
		}
		
		return null;
	}
	
	protected override void OnMountVSSlot()
	{	
		if( 0 == mountVSResult )
		{			
			return;
		}		
		
		int mine = this.mySlot;
		int other = vsSlot;
		
		// Result 1 moves the opponent to its next mob and result -1 moves the player to the next
		// character. Any other non-zero result, such as 2, keeps both and reruns the charge.
		if( 1 == mountVSResult )
		{
			other = vsSlot + 1;					
		}
		else if( -1 == mountVSResult )
		{
			mine = mySlot + 1;			
		}

		// For example, with mySlot 0, result -1 and a single selected character, mine becomes 1,
		// which ends in defeat.
		if( mine >= players.Length )
		{			
			gameScene.isPlaying = false;
			gameScene.OnDieInvasion();
			return;
		}
				
		// This tests the current vsSlot, not the advanced one.
		if( vsSlot >= mobDatas.Length )
		{
			gameScene.isPlaying = false;
			Human otherPlayer = enemies[ vsSlot - 1 ];
			gameScene.followCam.target = otherPlayer.transform;
			gameScene.OnClearGame();
			
			return;
		}
		
		stItemList _tmpNomal;
		DataManager.GetItemList( 20000, out _tmpNomal );
		
		Vector3 pos = Vector3.zero;
		pos.x = DataManager.mapInfos[ DataManager.currentMapIndex ].playerPosX;
		pos.z = DataManager.mapInfos[ DataManager.currentMapIndex ].playerPosZ;		
		pos.y = gameScene.GetHeight( pos );
		
		//상대방 말!
		Vector3 pos2 = Vector3.zero;
		pos2.x = DataManager.mapInfos[ DataManager.currentMapIndex ].enemyPosX;
		pos2.z = DataManager.mapInfos[ DataManager.currentMapIndex ].enemyPosZ;							
		pos2.y = gameScene.GetHeight( pos2 );
		
		DataManager.DebugLog( "nMySlot : " + mine + " MY_SLOT : " + mySlot );
		DataManager.DebugLog( "nVSSlot : " + other + " VS_SLOT : " + vsSlot );
		
		// When the player side advances, the character and its mount are rebuilt. Otherwise the
		// same rider is moved back to the spawn point.
		if( mine > this.mySlot )
		{
			GameObject.Destroy( players[ mySlot ].gameObject );
			players[ mySlot ] = null;
			
			mySlot = mine;
			
			gameScene.myPlayer.name = "playerOld";
			stCharacter currentChar = DataManager.GetSelectedChar( mySlot );
			DataManager.DebugLog( "OnMountVSSlot stChar.strKey : " + currentChar.strKey );
			
			gameScene.InitPlayer( currentChar, out players[ mySlot ], 0 );		
			gameScene.myPlayer = players[ mySlot ];
			gameScene.myPlayer.nHumanControlType = 7;
			gameScene.followCam.target = gameScene.myPlayer.transform;
			gameScene.followCam.enabled = true;
						
			//plylMount 새로운 말 생성
			GameObject.Destroy( mountMine.gameObject );
			mountMine = null;
			
			OnItemSummonMount( _tmpNomal, pos, out mountMine );
			
			playerChangeCount++;
			gameScene.InitPVPUI();				
			gameScene.UpdatePVPHP( players[ mySlot ], enemies[ vsSlot ], true );		
			gameScene.UpdatePVPSubPlayerCount( playerCount, playerChangeCount, mobCount, mobChangeCount );
		}
		else
		{
			gameScene.myPlayer.Warp( pos );
		}
		
		// vsSlot is updated before GenVSMob so the load picks mobDatas[other] and stores it at
		// that slot.
		if( other > vsSlot )
		{
			GameObject.Destroy( enemies[ vsSlot ].gameObject );
			enemies[ vsSlot ] = null;
			
			vsSlot = other;
			
			//상대방 다음 슬롯 NPC 생성
			GenVSMob();
			
			//otherMount 새로운 말 생성
			GameObject.Destroy( mountOther.gameObject );
			mountOther = null;
			
			OnItemSummonMount( _tmpNomal, pos2, out mountOther );
			
			mobChangeCount++;
			gameScene.InitPVPUI();				
			gameScene.UpdatePVPHP( players[ mySlot ], enemies[ vsSlot ], true );		
			gameScene.UpdatePVPSubPlayerCount( playerCount, playerChangeCount, mobCount, mobChangeCount );
		}
		else
		{
			// A surviving mob keeps its mount, which goes back to the mob-side spawn point.
			mountOther.transform.position = pos2;
		}
				
		//연출중이 아니면!
		if( 0 != mountVSResult )
		{
			// Rearms UpdatePVPStartDialog, which remounts the pair and replays the dialogs and the
			// charge.
			startDialogTime = MainController.curTime;
		}
	}
}
