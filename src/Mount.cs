/*
 * Drives a rideable mount: it loads its stats and lance from mount and item data, picks shaders by
 * quality setting, and each frame moves along a timed path and checks how long the ride may last.
 * MoveStart or MoveStart2 start a timed run to a point, UpdatePosition interpolates it, and
 * reaching the end either raises the scene's arrival callback or destroys the mount if it was
 * released. Occupied seats a Human on the saddle, hands it the lance and starts the ride timer,
 * UpdateRide calls the rider's ReleaseMount when the time runs out, and Release or Release2 undo
 * the seating.
 */
using UnityEngine;

public class Mount : MonoBehaviour {

	public int nMountID = 0;							// 마운트 아이디

	public Animator				Anim;
	/// <summary>
	/// Smoothing factor for UpdatePosition: each frame the mount covers deltaTime * fDamping of the
	/// gap to the interpolated point, so 0.02 s * 10 closes 20% of it.
	/// </summary>
	public float 				fDamping = 10.0f;

	protected Rigidbody		m_Rigidbody;							// 렌더링 Body
	protected CapsuleCollider		m_capsuleCollider;							// Selection Collider

	public Transform trSaddle;
	public Human	humanMaster	= null;		// 용병이 마운트 되어있다면
	public bool		bUsed		= false;	// 마운트가 사용중?

	public GameObject		shadow;							// 플레이어가 그림자?
	// moving
	public const float		LAPSE_TO_MOVE	= 3.0f;			// 이시간만큼 3초간 Lerp를 사용
	public const string		BONE_WEAPON		= "Bip01";		// 무기를 붙일 본

	public float 			tickMoveStart	= 0.0f;			// 이동 명령을 받은 시간
	/// <summary>
	/// Seconds a timed run lasts; MoveStart sets 3, MoveStart2 sets 4.2, and UpdatePosition divides
	/// elapsed time by it.
	/// </summary>
	public float 			tickTermMove	= 3.0f;			// Lerping Term
	public float 			fMoveSpeed		= 1.8f;				// 속도

	public SkinnedMeshRenderer[] MeshParts = null;
	/// <summary>
	/// Row key into the mount data; at 0 or below UpdateMountInfo keeps the defaults set in Start.
	/// </summary>
	public int nMountIndex = 0;	 // 말 정보 인덱스


	public Shader				shaderDamage;
	public Shader				shaderHighQuality;
	public Shader				shaderLowQuality;

	public	float		fWeaponLen	= 5.0f;		// 무기 길이

	public int			nHP			= 100;
	public int			nMaxHP		= 100;			// max HP
	public int			nDEF		= 95;			// DEFENSE
	public int			nATT		= 5;			// ATTACK
	public int			nSmashDam	= 5;			// SMASH GAP

	public GameObject	objSpear = null;			// 창 오브젝트


	/// <summary>
	/// Set by MoveStart and MoveStart2 and cleared by UpdatePosition, so arrival is handled just
	/// once per run.
	/// </summary>
	public bool		bStarting;


	public Vector3	vecStart	= Vector3.zero;			// 이동 시작 위치
	public Vector3	vecTarget	= Vector3.zero;			// 이동 끝 위치

	public static				int		ANIM_READY			 = Animator.StringToHash("Base Layer.Ready");
	public static				int		ANIM_RIDE			 = Animator.StringToHash("Base Layer.Ride");
	public static				int		ANIM_ATTACK			 = Animator.StringToHash("Base Layer.Attack1");
	// The first step of the dash, while which the rider takes no move input.
	public static int m_HASH_DASH_LEFTFOOT_START = Animator.StringToHash("Base Layer.Dash_LeftFoot_Start");

	/// <summary>
	/// Set by Release and Release2; once a timed run ends while this is set, UpdatePosition
	/// destroys the mount.
	/// </summary>
	public	bool		bReleased	= false;		// 용병을 내려보냈던
	public	float		tickStartRide	= 0.0f;			// 말을 탑승한 틱
	/// <summary>
	/// Ride length in seconds, taken from the mount data and, for a player rider, extended in
	/// Occupied; 0 turns expiry off.
	/// </summary>
	public	float		termRide		= 0.0f;			// 말을 탑승할 수 있는 시간
	public	Color		colRim;						// MOUNT 림 라이트

	public	static	Vector3	POSITION_WEAPON = new Vector3( 0.0f, 0.4f, 0.5f );
	public	static	Vector3	ROTATION_WEAPON = new Vector3( 0.0f, -30.0f, 0.0f );
	public	static	Vector3	SCALE_WEAPON	= new Vector3( 0.5f, 0.5f, 0.5f );


	public NavMeshAgent				navMeshAgent;


	// Use this for initialization
	void Start () {
		// The rim colour is the scene's rim light scaled to 85%, so the mount's rim looks a little
		// darker.
		colRim	= SceneState.colRimLight * 0.85f;
		

		nHP				= 100;
		nMaxHP			= 100;
		nDEF			= 95;
		nSmashDam		= 5;


		// Prepare Animation Renderers
		MeshParts	= GetComponentsInChildren<SkinnedMeshRenderer>() as SkinnedMeshRenderer[];

		// Must come before SetDefaultShader, because it creates the lance and SetDefaultShader
		// only restyles a lance that already exists.
		UpdateMountInfo();
		RefreshShader();
		// Identify every Part's Default Shader
		SetDefaultShader();
	}

	// 말의 정보를 갱신시킨다
	public	void	UpdateMountInfo()
	{
		// With no valid index the stats set in Start stay, and no weapon or rim is applied.
		if( nMountIndex <= 0 )
		{
			return;
		}

		stMount	mount;
		if( DataManager.GetMountData( nMountIndex, out mount ) == false )
		{
			DataManager.DebugLog( "<color=lime>Can't get Mount Info</color>" );
			return;
		}

		nMaxHP		= mount.nHP;			// HP
		// HP is reset to the new maximum, so calling this again fully heals the mount.
		nHP			= nMaxHP;		// HP
		nATT		= mount.nATT;		// 공격력
		nDEF		= mount.nDEF;		// 방어력
		nSmashDam	= mount.nSmashDam;		// 그로기
		fWeaponLen	= mount.fWeaponLen;		// 무기길이
		fMoveSpeed	= mount.fMoveSpeed;			// 속도

		termRide	= mount.fRideTerm;		// 탑승시간

		// 무기 세팅
		SetWeapon(mount.nWeaponIndex);

		SetRim( colRim );
		SetRimPower( 7.0f );

	}

	public void	RefreshShader()
	{
		
	}

//----------------------------------------------------------------

	private void 		SetWeapon( int nWeaponIndex )
	{
		// A mount gets at most one lance; later calls keep the existing one.
		if(objSpear != null)
			return;
		
		if( nWeaponIndex <= 0 )
		{
			return;
		}
		
		stItemList itemlist;
		
		if( DataManager.GetItemList(nWeaponIndex,out itemlist)==false )
		{
			DataManager.DebugLog("<color=lime>Can't find item " + nWeaponIndex + " in itemlist</color>" );
			return;
		}
		
		// The prefab path is the item's szPrefab under "Mob/Weapon/", and the data manager loads
		// it.
		string isname = "Mob/Weapon/" + itemlist.szPrefab;
		
		GameObject	gameObject = (GameObject)MainController.dataMgr.LoadMobWeapon(isname);
		objSpear = (GameObject)MonoBehaviour.Instantiate( gameObject, Vector3.zero, Quaternion.identity ); 

		Transform trWeap = FindBone( BONE_WEAPON );
		if( trWeap == null )
		{
			DataManager.DebugLog("<color=lime>Can't find bone Bip01 in SetWeapon</color>" );
		}

		// The lance sits at a fixed offset, turn and half scale from the Bip01 bone; Occupied
		// later moves it into the rider's hand.
		objSpear.transform.parent			= trWeap;
		objSpear.transform.localPosition	= POSITION_WEAPON;
		objSpear.transform.localEulerAngles	= ROTATION_WEAPON;
		objSpear.transform.localScale		= SCALE_WEAPON;
	}
	
	/// <summary>
	/// Linear search through the whole hierarchy under Anim, including Anim's own transform; it
	/// returns the first exact name match, or null.
	/// </summary>
	public Transform	FindBone( string strBonename )
	{
		
		Transform[] xfList	= Anim.GetComponentsInChildren<Transform>() as Transform[];
		
		for( int i=0; i<xfList.Length; i++ )
		{
			if( xfList[i].name == strBonename )
				return xfList[i];
		}
		
		return null;
	}

//--------------------------------------
	public	void	SetRim( Color color )
	{
		// Only renderers under Anim are changed, and only in high quality; Renderer.material gives
		// each renderer its own material instance, so this does not touch shared materials.
		Renderer[] rens	= Anim.GetComponentsInChildren<Renderer>() as Renderer[];

		for( int i=0; i<rens.Length; i++ )
		{
			if( MainController.bHighQuality )
			{
				if( rens[i] != null )
				{
					rens[i].material.SetColor( "_RimColor", color );
				}
			}
		}
	}

	public	void	SetRimPower( float fPower )
	{
		Renderer[] rens	= Anim.GetComponentsInChildren<Renderer>() as Renderer[];
		
		for( int i=0; i<rens.Length; i++ )
		{
			if( MainController.bHighQuality )
			{
				if( rens[i] != null )
				{
					rens[i].material.SetFloat( "_RimPower", fPower );
				}
			}
		}

	}

//----------------------------------------------------------------
	// Update is called once per frame
	void Update () 
	{
		UpdatePosition();
		UpdateRide();
	}

	//-------------------------------------------------------
	// 탑승 만료 처리
	protected void	UpdateRide()
	{
		// A start tick of 0 means nobody is riding, and a term of 0 means the ride never expires.
		if( tickStartRide == 0.0f )
			return;

		if( termRide == 0.0f )
			return;

		// For example, a ride that started at 100 with a term of 30 expires on the first frame
		// after 130; both values are cleared so expiry fires once.
		if( MainController.curTime > tickStartRide + termRide )
		{
			tickStartRide	= 0.0f;
			termRide		= 0.0f;

			// 마운트 만료됨!
			// 타는 놈에게 제거하라고 명령
			if( humanMaster != null )
			{
				humanMaster.ReleaseMount();
			}
		}
	}

	// 시작위치, 타겟위치를 받아서 그걸 보간한다
	protected void UpdatePosition()
	{
		// A start tick of 0 means no run is in progress; a target exactly at the world origin also
		// counts as no run.
		if( tickMoveStart == 0 )
		{
			return;
		}
		if( vecTarget == Vector3.zero )
		{
			return;
		}

		GamePlayScene	gs	= MainController.Instance.GetGamePlayScene();

		// 이동해간 비율
		float tickStep	= (MainController.curTime - tickMoveStart)/tickTermMove;
		if( tickStep > 1.0f )
		{
			tickStep	= 1.0f;
		}
		Vector3 vecWantPos = vecStart * (1.0f-tickStep) + vecTarget * tickStep;

		// 비율이 끝까지 도달했고, 도착 처리
		if( tickStep >= 1.0f && bStarting == true )
		{
			Anim.Play( ANIM_READY );
			Anim.SetFloat( "Speed", 0.0f );

			// 이미 도착 상태였음
			bStarting			= false;
			tickMoveStart	= 0;
			if( gs != null )
			{
				gs.OnArriveMount();
			}
		}
		else if( tickStep >= 1.0f && bReleased == true )
		{
			// 이미 도착 상태였음
			tickMoveStart	= 0;
			Destroy( this.gameObject );

			return;
		}

		if( gs == null )
		{
			return;
		}

		// Only the horizontal path is interpolated; the height comes from the scene's ground at
		// that point.
		float height = gs.GetHeight( vecWantPos );
		vecWantPos.y = height;
		

		// Eases from the current position rather than jumping, so the mount trails slightly behind
		// the interpolated point.
		gameObject.transform.position	= Vector3.Lerp( transform.position, vecWantPos	, MainController.deltaTime * fDamping );
	}

	/// <summary>
	/// Fills shaderHighQuality with the first material shader that is neither null nor the internal
	/// error shader; after that the null check skips all other materials.
	/// </summary>
	private void GetHighShader()
	{
		if (MeshParts == null)
		{
			return;
		}

		for (int i = 0; i < MeshParts.Length; i++)
		{
			if( MainController.bHighQuality )
			{
				if (MeshParts[i] != null)
				{	
					for( int j=0; j<MeshParts[i].materials.Length; j++ )
					{
						if( MeshParts[i].materials[j].shader == null )
							continue;

						if( MeshParts[i].materials[j].shader.name == "Hidden/InternalErrorShader" )
							continue;

						if (shaderHighQuality == null)
						{
							shaderHighQuality = MeshParts[i].materials[j].shader;
							break;
						}
					}
				}
			}
		}
	}

	// PC 캐릭터는 밑의 함수의 필요성이 없다.
	public void SetDefaultShader()
	{
		// The damage and low-quality shaders are found by name only when none is assigned.
		if (shaderDamage == null)
		{
			shaderDamage = Shader.Find( "TK/IlluminDiffuse" );
		}

		if (shaderLowQuality == null)
		{
			shaderLowQuality = Shader.Find( "TK/DiffuseAlpha" );
		}

		if (shaderHighQuality == null)
		{
			GetHighShader();
		}

		if (MeshParts != null)
		{
			// Every material of every mesh part gets either the high or the low quality shader,
			// depending on the global quality flag.
			for (int a = 0; a < MeshParts.Length; ++a)
			{
				if( MainController.bHighQuality )
				{
					if (MeshParts[a] == null)
					{
						continue;
					}

					for( int j=0; j<MeshParts[a].materials.Length; j++ )
					{
						MeshParts[a].materials[j].shader	= shaderHighQuality;
					}
				}
				else
				{
					if (MeshParts[a] == null)
					{
						continue;
					}

					for( int j=0; j<MeshParts[a].materials.Length; j++ )
					{
						MeshParts[a].materials[j].shader	= shaderLowQuality;
					}
				}

			}
		}//if (MeshParts != null)


		// 창에 대한... 처리
		if( objSpear != null && objSpear.renderer != null )
		{
			if( MainController.bHighQuality )
			{
				for( int j=0; j<objSpear.renderer.materials.Length; j++ )
				{
					objSpear.renderer.materials[j].shader	= shaderHighQuality;
				}
			}
			else
			{
				for( int j=0; j<objSpear.renderer.materials.Length; j++ )
				{
					objSpear.renderer.materials[j].shader	= shaderLowQuality;
				}
			}
		}
	}

	//------------------------------------------
	// 용병이 마운트에 탑승한다
	public void Occupied( Human _humanMaster)
	{
		humanMaster		= _humanMaster;
		// The rider's root is moved to the mount, and root motion is turned off on both, so
		// animation cannot move either away from the saddle.
		humanMaster.transform.position	= Anim.transform.position;

		humanMaster.ApplyRootMotion( false );
		Anim.applyRootMotion			= false;

		// The rider's first animator transform is put on the saddle with the mount's rotation and
		// parented to it, so it follows the mount's animation.
		humanMaster.anim[0].transform.position	= trSaddle.position;
		humanMaster.anim[0].transform.rotation	= Anim.transform.rotation;
		humanMaster.anim[0].transform.parent	= trSaddle;

		// 플레이어가 아니라면...
		if( humanMaster.GetAttackType() != E_ATTACKER_TYPE.eAT_PLAYER )
		{
			// 말에 탑승한다
			humanMaster.transform.parent			= transform;
			humanMaster.transform.localPosition	= Vector3.zero;
			humanMaster.transform.localRotation	= Quaternion.identity;
		}

		// The lance goes into the rider's right-hand bone named in the character's basic data, or
		// into "Bip01 Prop1" when no data is found; the rider's own weapons are hidden while
		// mounted.
		if( objSpear != null )
		{
			stCharacterBasic	basic;
			if( DataManager.GetBasicCharacter( humanMaster.strCharKey, out basic ) == true )
			{
				objSpear.transform.parent		= humanMaster.FindBone( basic.strRightHandBone );
				objSpear.transform.localRotation	= Quaternion.identity;
				objSpear.transform.localPosition	= Vector3.zero;
				humanMaster.objMountWeapon		= objSpear;
				for( int i=0; i<humanMaster.objWeapon.Length; i++ )
				{
					if( humanMaster.objWeapon[i] != null	&& humanMaster.objWeapon[i].renderer != null )
					{
						humanMaster.objWeapon[i].renderer.enabled	= false;
					}
				}
			}
			else
			{
				// Default 들고있는 무기 얻기
				objSpear.transform.parent		= humanMaster.FindBone( "Bip01 Prop1" );
				objSpear.transform.localRotation	= Quaternion.identity;
				objSpear.transform.localPosition	= Vector3.zero;
				humanMaster.objMountWeapon		= objSpear;
				for( int i=0; i<humanMaster.objWeapon.Length; i++ )
				{
					if( humanMaster.objWeapon[i] != null && humanMaster.objWeapon[i].renderer != null )
					{
						humanMaster.objWeapon[i].renderer.enabled = false;
					}
				}
			}
		}

		// 그림자 숨기기
		if( humanMaster.shadow != null )
		{
			humanMaster.shadow.renderer.enabled	= false;
		}
		
		// 좌표 처리
		AnimEventHandler	eventMount	= Anim.GetComponent<AnimEventHandler>();
		// The mount's animation events are now routed to the rider.
		eventMount.parent				= humanMaster;

		// 용병이 마운트를 사용하고 있음
		bUsed				= true;

		
		GamePlayScene gs				= MainController.Instance.GetGamePlayScene();
		// Without a play scene the method stops here, so the HP display, the ride timer, the
		// player bonuses and the nav agent are left as they were.
		if( gs == null )
		{
			return;
		}
		gs.OnMountHP( nHP, nMaxHP );

		tickStartRide	= MainController.curTime;

		if( humanMaster.GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER )
		{
			// 만약 플레이어가 탈것을 사용했다면...
			// 탈것 지속지간 증가치
			Player	player		= (Player)humanMaster;
			float fEF_RIDING_TERM			= player.effects.GetEffect( "EF_RIDING_TERM" );			// 탈것 지속시간 증가치
			float fEF_RIDING_TERM_RATE	= 1.0f + (player.effects.GetEffect( "EF_RIDING_TERM_RATE" ) * 0.01f);		// 탈것 지속시간 배율증가치
			//----------------
			termRide = termRide * fEF_RIDING_TERM_RATE + fEF_RIDING_TERM;
		}


		InitNavMesh();
	}

	//--------------------------------------------------
	public void	InitNavMesh()
	{
		if( navMeshAgent == null )
		{
			// The agent is created only once; later calls reuse it and only reset the settings
			// below.
			navMeshAgent = gameObject.AddComponent<NavMeshAgent>() as NavMeshAgent;
			navMeshAgent.radius			= 1.5f;
			navMeshAgent.autoRepath		= false;
			navMeshAgent.obstacleAvoidanceType	= ObstacleAvoidanceType.LowQualityObstacleAvoidance;
		}
		

		navMeshAgent.updatePosition         = true;
		navMeshAgent.updateRotation         = false;
		navMeshAgent.autoTraverseOffMeshLink = false;
		navMeshAgent.avoidancePriority		= 48;

		// The very high acceleration lets the agent reach full speed almost at once; speed is ten
		// times fMoveSpeed, so 1.8 gives 18.
		navMeshAgent.acceleration           = 10000.0f;
		navMeshAgent.speed                  = fMoveSpeed * 10.0f;

		navMeshAgent.enabled = true;

		DataManager.DebugLog( "mask : " + navMeshAgent.walkableMask );
	}

	public void	DisableNavMesh()
	{
		if( navMeshAgent == null )
			return;

		// Unlike DisableUpdateNavMesh, this turns the whole agent off, not only its writing of
		// position and rotation.
		navMeshAgent.enabled			= false;
		navMeshAgent.updatePosition		= false;
		navMeshAgent.updateRotation		= false;
	}

	public void	EnableNavMesh()
	{
		if( navMeshAgent == null )
			return;

		navMeshAgent.enabled			= true;
		navMeshAgent.updatePosition		= true;
		navMeshAgent.updateRotation		= true;
	}

	public void	DisableUpdateNavMesh()
	{
		if( navMeshAgent == null )
			return;

		// The agent stays enabled and keeps its path, but no longer moves or turns the transform.
		navMeshAgent.updatePosition		= false;
		navMeshAgent.updateRotation		= false;
	}

	public void	EnableUpdateNavMesh()
	{
		if( navMeshAgent == null )
			return;

		navMeshAgent.updatePosition		= true;
		navMeshAgent.updateRotation		= true;
	}

	//-------------------------------------------

	public void Release2()
	{
		GamePlayScene	gs	= MainController.Instance.GetGamePlayScene();
		if( gs == null )
		{
			return;
		}

		// A player's rig stays where it is but is dropped to height 0; for others the root is
		// moved to the rig's position and the rig is put back at the root's origin.
		if( humanMaster.GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER )
		{
			humanMaster.anim[0].transform.parent		= gs.transform;
			Vector3	pos		= humanMaster.anim[0].transform.position;
			pos.y			= 0;
			humanMaster.anim[0].transform.position	= pos;
		}
		else
		{
			// 마운트가 점프하기전으로 바로 복구될 수 없다
			humanMaster.transform.parent			= gs.transform;
			humanMaster.transform.position			= humanMaster.anim[0].transform.position;
			humanMaster.anim[0].transform.parent	= humanMaster.transform;
			humanMaster.anim[0].transform.localPosition	= Vector3.zero;
			humanMaster.anim[0].transform.localRotation	= Quaternion.identity;
		}

		// 그림자 보이기
		if( humanMaster.shadow != null )
		{
			humanMaster.shadow.renderer.enabled	= true;
		}

		for( int i=0; i<humanMaster.objWeapon.Length; i++ )
		{
			if( humanMaster.objWeapon[i] != null && humanMaster.objWeapon[i].renderer != null )
			{
				humanMaster.objWeapon[i].renderer.enabled	= true;
			}
		}

		// 그림자부터 작아진다..
		float	shScale			= humanMaster.GetShadowScale();
		if( humanMaster.shadow != null )
		{
			humanMaster.shadow.transform.localScale	= new Vector3( shScale, shScale, 1.0f );
		}

		humanMaster					= null;
	
		// 좌표 처리
		AnimEventHandler	eventMount	= Anim.GetComponent<AnimEventHandler>();
		eventMount.parent				= null;

		// No run-off is started here, so the mount is destroyed only if a timed run is already in
		// progress.
		bReleased					= true;
	}

	public void	Release()
	{
		GamePlayScene	gs	= MainController.Instance.GetGamePlayScene();
		if( gs == null )
		{
			return;
		}

		if( humanMaster.GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER )
		{
			humanMaster.anim[0].transform.parent		= gs.transform;
			Vector3	pos		= humanMaster.anim[0].transform.position;
			// Unlike Release2, the player rig is placed on the scene's ground height at its spot.
			pos.y			= gs.GetHeight(pos);
			humanMaster.anim[0].transform.position	= pos;
		}
		else
		{
			humanMaster.transform.parent			= gs.transform;
			humanMaster.transform.position			= humanMaster.anim[0].transform.position;
			humanMaster.anim[0].transform.parent	= humanMaster.transform;
			humanMaster.anim[0].transform.localPosition	= Vector3.zero;
			humanMaster.anim[0].transform.localRotation	= Quaternion.identity;
		}

		if( humanMaster.shadow != null )
		{
			humanMaster.shadow.renderer.enabled	= true;
		}

		// 마운트가 갖고있던 무기를 마운트로부터 떼어낸다
		if( objSpear != null )
		{
			// The lance goes back onto the mount, so it leaves and is destroyed with it, and the
			// rider no longer counts it as its mount weapon.
			objSpear.transform.parent		= this.transform;
		}

		humanMaster.objMountWeapon			= null;

		for( int i=0; i<humanMaster.objWeapon.Length; i++ )
		{
			if( humanMaster.objWeapon[i] != null && humanMaster.objWeapon[i].renderer != null )
			{
				humanMaster.objWeapon[i].renderer.enabled	= true;
			}
		}

		// 그림자부터 작아진다..
		float	shScale			= humanMaster.GetShadowScale();
		if( humanMaster.shadow != null )
		{
			humanMaster.shadow.transform.localScale	= new Vector3( shScale, shScale, 1.0f );
		}

		humanMaster					= null;

		// 좌표 처리
		AnimEventHandler	eventMount	= Anim.GetComponent<AnimEventHandler>();
		eventMount.parent				= null;
		
		tickMoveStart	= MainController.curTime;
		vecStart		= transform.position;
		
		// The released mount runs 100 units along its facing; with bReleased set, UpdatePosition
		// destroys it when the run ends.
		vecTarget		= transform.position + (Anim.transform.forward * 100.0f);

		Anim.SetFloat( "Speed", 1.0f );
		
		MainController.soundMgr.PlaySoundInResource( "horse", 1.0f );

		bReleased	= true;

		//-----
		// NavMeshAgent Disable
		if( navMeshAgent != null )
		{
			// The agent is switched off so it does not move the transform while UpdatePosition
			// drives the run-off.
			navMeshAgent.updatePosition		= false;
			navMeshAgent.updateRotation		= false;
			navMeshAgent.enabled			= false;
		}
	}

	//------------------------------------------
	// 용병이 지정된 위치로 이동을 시작한다
	public void MoveStart( Vector3 vecTargetTo )
	{
		tickMoveStart	= MainController.curTime;
		tickTermMove	= 3.0f;
		
		// The heading is worked out from the current position and the target stored before this
		// call; the mount is then placed 40 units back along it from vecTargetTo.
		Vector3	vecDir	= transform.position - vecTarget;
		vecDir.y		= 0;
		vecDir.Normalize();

		transform.rotation	= Quaternion.LookRotation( vecDir, Vector3.up );

		// For example, with a heading of (0,0,1) and vecTargetTo at (10,0,50), the run goes from
		// (10,0,10) to (10,0,50) over 3 s.
		vecStart		= vecTargetTo - (vecDir * 40.0f);

		transform.position	= vecStart;
		
		
		vecTarget		= vecTargetTo;
		
		Anim.SetFloat( "Speed", 1.0f );
		Anim.speed			= 1.65f;
		
		MainController.soundMgr.PlaySoundInResource( "horse", 1.0f );

		bStarting		= true;
	}

	public void MoveStart2( Vector3 vecTargetTo )
	{
		tickMoveStart	= MainController.curTime;
		tickTermMove	= 4.2f;
		
		// Unlike MoveStart, the mount runs from where it stands, facing the target, over 4.2 s.
		Vector3	vecDir	= vecTargetTo - transform.position;
		vecDir.y		= 0;
		vecDir.Normalize();
		
		transform.rotation	= Quaternion.LookRotation( vecDir, Vector3.up );

		vecStart		= transform.position;
		vecTarget		= vecTargetTo;
		
		Anim.SetFloat( "Speed", 1.0f );
		Anim.speed			= 1.65f;
		
		MainController.soundMgr.PlaySoundInResource( "horse", 1.0f );

		bStarting		= true;
	}

	//-------------------------------------------
	public	void	DecreaseHP( int nDecrement )
	{
		nHP				-= nDecrement;

		// HP never goes below 0; for example, 5 HP hit for 8 becomes 0.
		if( nHP < 0 )
		{
			nHP					= 0;
		}

		GamePlayScene	gs	= MainController.Instance.GetGamePlayScene();
		if( gs == null )
		{
			return;
		}
		// The play scene's mount HP display is updated after each hit.
		gs.OnMountHP( nHP, nMaxHP );
	}
}
