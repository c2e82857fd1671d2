/*
 * Drives the HUD for a two-sided adjutant PVP battle, with the player's side on the left and the
 * opponent's on the right. Awake builds five face slots per side once. Given an AdjutantBattle,
 * Init fills in names, levels and leader info, and clears bars left by an earlier Init. Then, for
 * each occupied adjutant slot, it creates a panel HP bar, a skill dialog, a floating in-world HP
 * bar and a percentage label. During play, callers move the floating bars with SetHpBarPos,
 * rewrite the percentage labels with the leadership methods and show skills with SetSkillDialog,
 * while touching a left face writes the chosen index into the battle. Portraits come either from a
 * URL downloaded once and cached, or from a face material built from character data.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class NGUIAdjutantPVPGameUI : MonoBehaviour
{
	/// <summary>
	/// Slots per side, and also the stride into the flat adjutant arrays: squad n uses entries n*5
	/// to n*5+4, so squad 2 reads entries 10 to 14.
	/// </summary>
	private const int MAX_ADJUTANT_COUNT = 5;

	public GameObject gameUI;
	public GameObject leftFaceContainer;
	public GameObject rightFaceContainer;
	public UIGrid leftFaceGrid;
	public UIGrid rightFaceGrid;

    public UISlider leftTotalProgress;
    public UISlider rightTotalProgress;
    public UILabel leftTotalHPLabel;
    public UILabel rightTotalHPLabel;
    public UILabel remainTimeLabel;
    public UILabel leftLv;
    public UILabel rightLv;
    public UILabel leftName;
    public UILabel rightName;
    public UITexture leftProfile;
    public UITexture rightProfile;
    public UILabel leftLeaderName;
    public UILabel rightLeaderName;
    public UILabel leftLeaderTier;
    public UILabel rightLeaderTier;
	public GameObject miniProgressBarPrefab;                            //아군이, 적군 체력바 공통 프리팹
	public GameObject leadershipPrefab;                             	//아군, 적군 리더쉽 프리팹
    public GameObject reslutPrefab;                                     //전투결과 UI
	public GameObject skillDialogPrefab;								//스킬 표시용 DialogPrefab
    public Camera uiCam;                                                // UI N카메라.
    public Camera mainCam;                                              // Main 카메라

    /// <summary>
    /// Awake fills both arrays with new slots, replacing any inspector values; only the left slots
    /// get a collider and button, so only the player's faces react to touch.
    /// </summary>
    public NGUIAdjutantSlot[] leftAdjutants = new NGUIAdjutantSlot[MAX_ADJUTANT_COUNT];
    public NGUIAdjutantSlot[] rightAdjutants = new NGUIAdjutantSlot[MAX_ADJUTANT_COUNT];
    /// <summary>
    /// Panel bars are children of the face slots, while the ingame bars are children of this HUD
    /// object and are moved over the characters by SetHpBarPos.
    /// </summary>
    public NGUIMiniProgressBar[] myAdjutantHPBar = new NGUIMiniProgressBar[MAX_ADJUTANT_COUNT];         // 아군 내 사령관 버프+체력 프로그래스
    public NGUIMiniProgressBar[] otherAdjutantHPBar = new NGUIMiniProgressBar[MAX_ADJUTANT_COUNT];       // 적군 내 사령관 버프+체력 프로그래스
    public NGUIMiniProgressBar[] myIngameHPBar = new NGUIMiniProgressBar[MAX_ADJUTANT_COUNT];            // 아군 캐릭 위 체력 프로그래스 바
    public NGUIMiniProgressBar[] otherIngameHPBar = new NGUIMiniProgressBar[MAX_ADJUTANT_COUNT];          // 적군 캐릭 위 체력 프로그래스 바
	public NGUIAdjutantPVPSkillDialog[] myAdjutantSkillDialog = new NGUIAdjutantPVPSkillDialog[MAX_ADJUTANT_COUNT];  // 아군 보조관 스킬 다이얼로그
	public NGUIAdjutantPVPSkillDialog[] otherAdjutantSkillDialog = new NGUIAdjutantPVPSkillDialog[MAX_ADJUTANT_COUNT];  // 적군 보조관 스킬 다이얼로그

    public UITexture[] myWinCheckIcon = new UITexture[3];
    public UITexture[] otherWinCheckIcon = new UITexture[3];

    protected AdjutantBattle battle;
    protected int mySquadIndex;

    /// <summary>
    /// Both win-check containers are shown only when AdjutantBattle.ALLWAYS_RESULT is 1, and Init
    /// sets them on every call.
    /// </summary>
    public GameObject myWinCheck;
    public GameObject otherWinCheck;

    protected bool bInit;
    /// <summary>
    /// Latches on the first SetProfile so the portraits are built only once through that path;
    /// RefreshProfile can still be called directly.
    /// </summary>
    protected bool bCreateNext;

    //per 표시 라벨 추가하기.
    protected UILabel[] myPerShowLabel = new UILabel[MAX_ADJUTANT_COUNT];
    /// <summary>
    /// Filled by Init with one label per occupied slot under its panel HP bar, then rewritten by
    /// SetMyLeadership and SetOtherLeadership at the same index.
    /// </summary>
    protected UILabel[] otherPerShowLabel = new UILabel[MAX_ADJUTANT_COUNT];

	public NGUIFastButton fastUI;

    /// <summary>
    /// Downloaded portrait textures keyed by their URL; an entry is added only after a download has
    /// finished and been decoded.
    /// </summary>
    protected Dictionary<string, Texture2D> mTextureList = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Coroutine that downloads the image at key at low thread priority and decodes it into a new
    /// ARGB32 texture sized from the left portrait widget. It shows the texture on the left
    /// portrait and then caches it under key.
    /// </summary>
    private IEnumerator LoadProfile( string key )
    {
        WWW _loadingContainer = new WWW(key);
        _loadingContainer.threadPriority = ThreadPriority.Low;

        yield return _loadingContainer;

        Texture2D newProfile = new Texture2D(leftProfile.width, leftProfile.height, TextureFormat.ARGB32, false, true);
        _loadingContainer.LoadImageIntoTexture(newProfile);

        if (newProfile != null && leftProfile != null)
        {
            leftProfile.mainTexture = newProfile;
        }

        _loadingContainer.Dispose();
        _loadingContainer = null;

        mTextureList.Add(key, newProfile);
        newProfile = null;
    }

    /// <summary>
    /// Same steps as LoadProfile, but it sizes the texture from the right portrait and shows it
    /// there; both coroutines write into the same cache.
    /// </summary>
    private IEnumerator LoadProfile2( string key )
    {
        WWW _loadingContainer = new WWW(key);
        _loadingContainer.threadPriority = ThreadPriority.Low;

        yield return _loadingContainer;

        Texture2D newProfile = new Texture2D(rightProfile.width, rightProfile.height, TextureFormat.ARGB32, false, true);
        _loadingContainer.LoadImageIntoTexture( newProfile );

        if (newProfile != null && rightProfile != null)
        {
            rightProfile.mainTexture = newProfile;
        }

        _loadingContainer.Dispose();
        _loadingContainer = null;

        mTextureList.Add(key, newProfile);
        newProfile = null;
    }

    /// <summary>
    /// Builds the face slots once for this component, scaled to 0.7 and set empty, and repositions
    /// each grid after all its children are added so they are laid out together.
    /// </summary>
    void Awake()
    {
		// 아군, 적군 Dialog Pool
		GameObject adjutantDialogPrefab = MainController.dataMgr.LoadNGUIPrefab( "NGUI_PRF_AdjutantSlot" );
		for( int i = 0; i < leftAdjutants.Length; i++ )
		{
			GameObject dialogObj = NGUITools.AddChild( leftFaceGrid.gameObject, adjutantDialogPrefab );
			leftAdjutants[i] = dialogObj.GetComponent<NGUIAdjutantSlot>();
			leftAdjutants[i].transform.localScale = new Vector3( 0.7f, 0.7f, 1 );

			//Collider 추가
			BoxCollider collider = dialogObj.AddComponent<BoxCollider>();
			// The collider takes the widget's local size with zero depth so the whole face can be
			// touched; an NGUI button only receives clicks through a collider.
			Vector2 wSize = dialogObj.GetComponent<UIWidget>().localSize;
			collider.size = new Vector3( wSize.x, wSize.y, 0 );

			//Button 추가
			UIButton btn = dialogObj.AddComponent<UIButton>();
			// Binds the slot's own GameObject as the handler's single parameter, so one handler
			// can tell which face was touched; EventDelegate.Set replaces any earlier onClick
			// delegates.
			EventDelegate eventDelegate = new EventDelegate( this, "OnTouchMyAdjutantFace" );
			eventDelegate.parameters[0].obj = leftAdjutants[i].gameObject;
			EventDelegate.Set( btn.onClick, eventDelegate );

			leftAdjutants[i].SetEmpty();
        }
	    leftFaceGrid.Reposition();

		for( int i = 0; i < rightAdjutants.Length; i++ )
		{
			GameObject dialogObj = NGUITools.AddChild( rightFaceGrid.gameObject, adjutantDialogPrefab );
			rightAdjutants[i] = dialogObj.GetComponent<NGUIAdjutantSlot>();
			rightAdjutants[i].transform.localScale = new Vector3( 0.7f, 0.7f, 1 );

			rightAdjutants[i].SetEmpty();
		}
		rightFaceGrid.Reposition();
    }

    /// <summary>
    /// Stores the battle and its squad index for the later methods, then fills both sides. It
    /// returns false as soon as opponent data is missing, after only removing the speed button;
    /// otherwise it returns true.
    /// </summary>
    public bool Init( AdjutantBattle battle )
    {
        this.battle = battle;

		mySquadIndex = this.battle.squadnum;

		// Runs before the data check, so a speed button from a previous round is gone even when
		// Init returns false.
		RemoveFastBtn();
        if (DataManager.otherUserData == null)
            return false;

        // One leader index, taken from otherUserData, drives the leader lookups for both sides.
        int leaderIndex = DataManager.otherUserData.selectedLeaderIndex;
        if (AdjutantBattle.ALLWAYS_RESULT == 1)
        {
            this.myWinCheck.gameObject.SetActive(true);
            this.otherWinCheck.gameObject.SetActive(true);
        }
        else
        {
            this.myWinCheck.gameObject.SetActive(false);
            this.otherWinCheck.gameObject.SetActive(false);
        }

        this.leftName.text = DataManager.myUserData.gl_nickname;
        this.leftName.AssumeNaturalSize();
        this.leftLv.text = "Lv." + DataManager.myUserData.accountLevel;
        this.leftLv.AssumeNaturalSize();
        // With no character selected at the leader index, the parent of the left leader-name label
        // is hidden; on the right side only the name label itself is hidden.
        if (string.IsNullOrEmpty(DataManager.myUserData.SelectedPlayerCharIds[leaderIndex]))
		{
            NGUITools.SetActive(this.leftLeaderName.transform.parent.gameObject, false);
		}
        else
        {
            stCharacter mychar = DataManager.GetSelectedChar(leaderIndex);
            this.leftLeaderName.text = DataManager.TEXT(DataManager.myUserData.SelectedPlayerCharIds[leaderIndex]);
            this.leftLeaderName.AssumeNaturalSize();
            this.leftLeaderTier.text = mychar.nGrade.ToString();
        }
        this.rightName.text = DataManager.otherUserData.name;
        this.rightName.AssumeNaturalSize();
        this.rightLv.text = "Lv." + DataManager.otherUserData.otherRank;
        this.rightLv.AssumeNaturalSize();
        string otherLeaderName = DataManager.otherUserData.squads[leaderIndex].leaderName;
        if (string.IsNullOrEmpty(otherLeaderName))
		{
            NGUITools.SetActive(this.rightLeaderName.gameObject, false);
		}
        else
        {
            this.rightLeaderName.text = DataManager.TEXT(DataManager.otherUserData.squads[leaderIndex].leaderName);
            this.rightLeaderName.AssumeNaturalSize();
            this.rightLeaderTier.text = DataManager.otherUserData.squads[leaderIndex].character_grade.ToString();
		}

        // First pass: destroys every panel and ingame bar from an earlier Init and empties all
        // faces, so a repeated Init starts from blank slots.
        for (int i = 0; i < MAX_ADJUTANT_COUNT; i++)
        {
            if (this.myIngameHPBar[i] != null)
            {
                GameObject.Destroy(this.myIngameHPBar[i].gameObject);
                this.myIngameHPBar[i] = null;
            }

            if (this.myAdjutantHPBar[i] != null)
            {
                GameObject.Destroy(this.myAdjutantHPBar[i].gameObject);
                this.myAdjutantHPBar[i] = null;
            }

            if( leftAdjutants[i] != null )
            {
                leftAdjutants[i].SetEmpty();
            }

            if (this.otherIngameHPBar[i] != null)
            {
                GameObject.Destroy(this.otherIngameHPBar[i].gameObject);
                this.otherIngameHPBar[i] = null;
            }

            if (this.otherAdjutantHPBar[i] != null)
            {
                GameObject.Destroy(this.otherAdjutantHPBar[i].gameObject);
                this.otherAdjutantHPBar[i] = null;
            }

			if( rightAdjutants[i] != null )
			{
				rightAdjutants[i].SetEmpty();
			}
        }

		// 나의 보조관 UI 셋팅
		for (int i =0; i < MAX_ADJUTANT_COUNT; i++)
		{
			// 초기화 되어있다면 지운다.
			if (this.myIngameHPBar[i] != null)
			{
				GameObject.DestroyImmediate(this.myIngameHPBar[i].gameObject);
                this.myIngameHPBar[i] = null;
			}

			// Player slot i reads entry squad*5 + i of myAdjutants, so squad 1, slot 3 reads entry
			// 8. A key that is empty or the literal text "null" marks a vacant slot, which stays
			// empty with no bars, dialog or label.
			stAdjutant adjutant = DataManager.otherUserData.myAdjutants[(mySquadIndex * MAX_ADJUTANT_COUNT) + i];
			if (string.IsNullOrEmpty(adjutant.strDefaultKey) == true || adjutant.strDefaultKey == "null")
			{
				this.leftAdjutants[i].SetEmpty();
                this.myIngameHPBar[i] = null;   
				continue;
			}
			// 사령관 버프 얻기.
			this.leftAdjutants[i].SetAdjutant(adjutant, true);

			// 사령관 체력바 생성
			GameObject goMyAdjInGameHPBar = NGUITools.AddChild(this.leftAdjutants[i].gameObject, this.miniProgressBarPrefab);
			// The panel bar hangs 67 units below the face at 1.35 scale and starts full and green;
			// the opponent side uses red.
			this.myAdjutantHPBar[i] = goMyAdjInGameHPBar.GetComponent<NGUIMiniProgressBar>();
            goMyAdjInGameHPBar.transform.localPosition = new Vector3(0, -67f, 0);
            goMyAdjInGameHPBar.transform.localScale = new Vector3(1.35f, 1.35f, 1f);
			this.myAdjutantHPBar[i].SetInfo(NGUIMiniProgressBar.EColorType.GREEN, 1f);

			//스킬 다이얼로그 세팅
			this.myAdjutantSkillDialog[i] = NGUITools.AddChild(this.leftAdjutants[i].gameObject, this.skillDialogPrefab).GetComponent<NGUIAdjutantPVPSkillDialog>();
			// The skill dialog sits 207 units to the right of a left face, the right side mirrors
			// it at -207, and the flag passed to Init tells the dialog which side it belongs to.
			this.myAdjutantSkillDialog[i].gameObject.transform.localPosition = new Vector3(207f,0f,0);
			this.myAdjutantSkillDialog[i].gameObject.transform.localScale = new Vector3(1f,1f,1f);
			this.myAdjutantSkillDialog[i].Init(true);

			// 캐릭터에 맞춰줄 HPBar 하나 더 생성.
			GameObject character = NGUITools.AddChild(gameObject, this.miniProgressBarPrefab);
			// Created as a child of the HUD object rather than of the slot, so its position can be
			// set freely in world space; depth 0 keeps it at the base draw depth.
			this.myIngameHPBar[i] = character.GetComponent<NGUIMiniProgressBar>();
			this.myIngameHPBar[i].SetInfo(NGUIMiniProgressBar.EColorType.GREEN,1f);
            this.myIngameHPBar[i].SetDepth(0);
            // The label value defaults to 90. When adjutant data exists and the squad's leader has
            // a name, it becomes the leader's level for the adjutant's type.
            int lv = 90;
            stAdjutantData adjdata;
            if (DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjdata))
            {
                if (!string.IsNullOrEmpty(DataManager.otherUserData.mySquads[leaderIndex].leaderName))
                {
                    lv = DataManager.otherUserData.mySquads[leaderIndex].leaderLVbyType[(int)adjdata.type];
                }
            }

			// The percentage label is placed 5 units above the centre of the panel bar at 0.75
			// scale, and the value is filled into the localized "Per{0}" format.
			GameObject perShowLabelObj = NGUITools.AddChild( goMyAdjInGameHPBar, this.leadershipPrefab );
			perShowLabelObj.transform.localPosition = new Vector3(0,5,0);
			perShowLabelObj.transform.localScale = new Vector3( 0.75f, 0.75f, 1 );
			UILabel perLabel = perShowLabelObj.GetComponent<UILabel>();
			perLabel.text = string.Format( DataManager.TEXT("Per{0}"), lv );
			this.myPerShowLabel[i] = perLabel;
		}
        // 상대의 보조관 UI 셋팅.
        for (int i = 0; i < MAX_ADJUTANT_COUNT; i++)
        {
            // 초기화 되어있다면 지운다.
            if (this.otherIngameHPBar[i] != null)
            {
                GameObject.DestroyImmediate(this.otherIngameHPBar[i].gameObject);
                this.otherIngameHPBar[i] = null;
            }

            // The opponent's slot i reads the same stride from OtherAdjutant, and its level lookup
            // uses the squads entry instead of mySquads.
            stAdjutant adjutant = DataManager.otherUserData.OtherAdjutant[(mySquadIndex * MAX_ADJUTANT_COUNT) + i];
            if (string.IsNullOrEmpty(adjutant.strDefaultKey) == true || adjutant.strDefaultKey == "null")
            {
                this.rightAdjutants[i].SetEmpty();
                this.otherIngameHPBar[i] = null;
                continue;
            }
            this.rightAdjutants[i].SetAdjutant(adjutant, true);
			// Opponent faces always hide the bind-lock texture after SetAdjutant.
			this.rightAdjutants[i].bindLockTexture.gameObject.SetActive( false );

            // 사령관 체력바 생성
            GameObject goOtherAdjInGameHPBar = NGUITools.AddChild(this.rightAdjutants[i].gameObject, this.miniProgressBarPrefab);
			this.otherAdjutantHPBar[i] = goOtherAdjInGameHPBar.GetComponent<NGUIMiniProgressBar>();
			this.otherAdjutantHPBar[i].SetInfo(NGUIMiniProgressBar.EColorType.RED, 1f);
            goOtherAdjInGameHPBar.transform.localPosition = new Vector3(0, -67f, 0);
            goOtherAdjInGameHPBar.transform.localScale = new Vector3(1.35f, 1.35f, 1f);

			//스킬 다이얼로그 세팅
			this.otherAdjutantSkillDialog[i] = NGUITools.AddChild(this.rightAdjutants[i].gameObject, this.skillDialogPrefab).GetComponent<NGUIAdjutantPVPSkillDialog>();
			this.otherAdjutantSkillDialog[i].gameObject.transform.localPosition = new Vector3(-207f,0f,0);
			this.otherAdjutantSkillDialog[i].gameObject.transform.localScale = new Vector3(1f,1f,1f);
			this.otherAdjutantSkillDialog[i].Init(false);

            // 캐릭터에 맞춰줄 HPBar 하나 더 생성.
            GameObject character = NGUITools.AddChild(gameObject, this.miniProgressBarPrefab);
            this.otherIngameHPBar[i] = character.GetComponent<NGUIMiniProgressBar>();
            this.otherIngameHPBar[i].SetInfo(NGUIMiniProgressBar.EColorType.RED, 1f);
            this.otherIngameHPBar[i].SetDepth(0);

            int lv = 90;
            stAdjutantData adjdata;
            if (DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjdata))
            {
                if (!string.IsNullOrEmpty(DataManager.otherUserData.squads[leaderIndex].leaderName))
                {
                    lv = DataManager.otherUserData.squads[leaderIndex].leaderLVbyType[(int)adjdata.type];
                }
            }

			GameObject perShowLabelObj = NGUITools.AddChild( goOtherAdjInGameHPBar, this.leadershipPrefab );
			perShowLabelObj.transform.localPosition = new Vector3(0,5,0);
			perShowLabelObj.transform.localScale = new Vector3( 0.75f, 0.75f, 1 );
			UILabel perLabel = perShowLabelObj.GetComponent<UILabel>();
			perLabel.text = string.Format( DataManager.TEXT("Per{0}"), lv );
			this.otherPerShowLabel[i] = perLabel;
        }
        
		// Both total HP labels start blank; no method here writes to them again.
		this.leftTotalHPLabel.text = string.Empty;
		this.rightTotalHPLabel.text = string.Empty;

        return true;
    }

    /// <summary>
    /// Only the first call builds the portraits; later calls do nothing, because the latch is not
    /// reset anywhere here.
    /// </summary>
    public void SetProfile()
    {
        if( bCreateNext == false )
        {
            bCreateNext = true;
            RefreshProfile();
        }
    }

    /// <summary>
    /// Clears both portraits' texture and material, then handles each side on its own. A URL that
    /// is neither empty nor "NONE" gives a downloaded or cached texture; otherwise a face material
    /// is built through SetMaterial.
    /// </summary>
    public void RefreshProfile()
    {
        // 유저 프로필 이미지 셋팅.
        leftProfile.mainTexture = null;
        leftProfile.material = null;

        rightProfile.mainTexture = null;
        rightProfile.material = null;

        if (string.IsNullOrEmpty( DataManager.userProfile ) == false && DataManager.userProfile != "NONE")
        {
            // A cached key starts no download, and the portrait cleared above is set again
            // from the cache here.
            if (mTextureList.ContainsKey( DataManager.userProfile ) == false)
                this.StartCoroutine(LoadProfile( DataManager.userProfile ));
            else
                leftProfile.mainTexture = mTextureList[DataManager.userProfile];
        }
        else
        {
			// Without a usable player URL, the left face is built from the base character number
			// of the character selected at the leader index, and nothing is shown if there is
			// none.
			int leaderIndex = DataManager.otherUserData.selectedLeaderIndex;
            stCharacter selectedCharacter = DataManager.GetSelectedChar( leaderIndex );
            if( selectedCharacter != null )
            {
                string baseCharacterNo = selectedCharacter.base_no;
                if (!string.IsNullOrEmpty(baseCharacterNo))
                {
                    this.SetMaterial(leftProfile, baseCharacterNo);
                    if (leftProfile.material != null)
                        DataManager.DebugLog("mainTex1 : " + leftProfile.material.GetTexture("_MainTex").name);
                }
            }
        }

        // The opponent's image URL follows the same "empty or NONE" rule as the player's profile.
        if (string.IsNullOrEmpty(DataManager.otherUserData.otherCharacterImage) == false && DataManager.otherUserData.otherCharacterImage != "NONE")
        {
            if (mTextureList.ContainsKey( DataManager.otherUserData.otherCharacterImage ) == false)
                this.StartCoroutine(LoadProfile2( DataManager.otherUserData.otherCharacterImage ));
            else
                rightProfile.mainTexture = mTextureList[DataManager.otherUserData.otherCharacterImage];
        }
        else
        {
			int selectedLeaderIndex = DataManager.otherUserData.selectedLeaderIndex;

            // Without an opponent URL, the leader name of the selected squad is passed to
            // SetMaterial as the character number, and an empty name leaves the right portrait
            // blank.
            string rightFaceString = DataManager.otherUserData.squads[selectedLeaderIndex].leaderName;
            if (!string.IsNullOrEmpty(rightFaceString))
            {
                this.SetMaterial(rightProfile, rightFaceString);
                if (rightProfile.material != null)
                    DataManager.DebugLog("mainTex2 : " + rightProfile.material.GetTexture("_MainTex").name);
            }
         }
    }

    /// <summary>
    /// Rewrites each occupied left label as (leader level / 100) × leaderShip × 100, truncated to
    /// an int. Level 80 with leaderShip 1.2 gives 96. If the leader has no name the base stays 0.9,
    /// which gives 108 for the same leaderShip. A label stays unchanged when its adjutant data
    /// lookup fails.
    /// </summary>
    public void SetMyLeadership(float leaderShip)
    {
        int leaderIndex = DataManager.otherUserData.selectedLeaderIndex;

        for (int i = 0; i < 5; i++)
        {
			stAdjutant adjutant = DataManager.otherUserData.myAdjutants[(mySquadIndex * MAX_ADJUTANT_COUNT) + i];
            if (string.IsNullOrEmpty(adjutant.strDefaultKey) == true || adjutant.strDefaultKey == "null")
            {
                continue;
            }

            float sign = 0.9f;
            stAdjutantData adjutantData;
            if (DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjutantData))
            {
                if (!string.IsNullOrEmpty(DataManager.otherUserData.mySquads[leaderIndex].leaderName))
                {
                    sign = DataManager.otherUserData.mySquads[leaderIndex].leaderLVbyType[(int)adjutantData.type] / 100f;
                }

                sign *= leaderShip;
                sign *= 100f;
                this.myPerShowLabel[i].text = string.Format( DataManager.TEXT( "Per{0}" ), (int)sign );
            }
        }
    }

    /// <summary>
    /// Same formula and fallback for the right labels, with the level read from the opponent's
    /// squads entry.
    /// </summary>
    public void SetOtherLeadership(float leaderShip)
    {
        int otherLeaderIdx = DataManager.otherUserData.selectedLeaderIndex;

        for (int i = 0; i < 5; i++)
        {
			stAdjutant adjutant = DataManager.otherUserData.OtherAdjutant[(mySquadIndex * MAX_ADJUTANT_COUNT) + i];
            if (string.IsNullOrEmpty(adjutant.strDefaultKey) == true || adjutant.strDefaultKey == "null")
            {
                continue;
            }
            float sign = 0.9f;
            stAdjutantData adjutantData;
            if (DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjutantData))
            {
                if (!string.IsNullOrEmpty(DataManager.otherUserData.squads[otherLeaderIdx].leaderName))
                {
                    sign = DataManager.otherUserData.squads[otherLeaderIdx].leaderLVbyType[(int)adjutantData.type] / 100f;
                }

                sign *= leaderShip;
                sign *= 100f;
                this.otherPerShowLabel[i].text = string.Format( DataManager.TEXT( "Per{0}" ), (int)sign );
            }
        }
    }

	/// <summary>
	/// Destroys the speed button at once rather than at the end of the frame, and does nothing when
	/// there is no button.
	/// </summary>
	public void RemoveFastBtn()
	{
		if( fastUI != null )
		{
			GameObject.DestroyImmediate( fastUI.gameObject );
			fastUI = null;
		}
	}

	/// <summary>
	/// The result UI is created under the UI root rather than under this HUD, and the component is
	/// returned so the caller can drive it.
	/// </summary>
	public NGUIAdjutantPVPResult LoadResult( NGUIAdjutantPVPResult.stAdjutantPVPResultData resultData, NGUIAdjutantPVPResult.ResultUIType uiType )
	{
		GameObject resultUI = NGUITools.AddChild( NGUITools.GetUIRoot(), this.reslutPrefab );
        NGUIAdjutantPVPResult resultLogic = resultUI.GetComponent<NGUIAdjutantPVPResult>();
        resultLogic.SetInfo( resultData, uiType );

		return resultLogic;
	}

	/// <summary>
	/// Projects a main-camera world point into viewport space and back out through the UI camera,
	/// then sets z to 0 and raises it by 0.1 so the bar sits above the character. Indexes at or
	/// past the array length are ignored.
	/// </summary>
	public void SetHpBarPos( bool isMine, int sIndex, Vector3 pos )
    {
        Vector3 destPos = this.uiCam.ViewportToWorldPoint(this.mainCam.WorldToViewportPoint(pos));
        destPos.z = 0;
        destPos.y += 0.1f;

        if( isMine == true )
        {
            if (sIndex >= this.myIngameHPBar.Length)
				return;

            this.myIngameHPBar[sIndex].transform.position = destPos;
        }
		else 
		{
            if (sIndex >= this.otherIngameHPBar.Length)
                return;

            this.otherIngameHPBar[sIndex].transform.position = destPos;
        }
    }

	/// <summary>
	/// 스킬다이얼로그
	/// </summary>
	public void SetSkillDialog( string no, int skillIndex )
	{
		// Searches the left faces first, and the right faces only if no left face matched, so a
		// number present on both sides resolves to the left. Each search stops at the first match,
		// and a number found nowhere does nothing.
		bool isFind = false;
		for( int i =0 ; i < this.leftAdjutants.Length ; i ++ )
		{
			if( this.leftAdjutants[i].adutanatNo.Equals(no) )
			{
				isFind = true;
				this.myAdjutantSkillDialog[i].SetSkillInfo( skillIndex );
				break;
			}
		}

		if( isFind == false )
		{
			for( int i =0 ; i < this.rightAdjutants.Length ; i ++ )
			{
				if( this.rightAdjutants[i].adutanatNo.Equals(no) )
				{
					this.otherAdjutantSkillDialog[i].SetSkillInfo( skillIndex );
					break;
				}
			}
		}
	}

	/// <summary>
	/// Handler for the left face buttons. It finds the touched slot's adjutant by strID within the
	/// current squad's group of five and stores its position, 0 to 4, in battle.selectAdjutant. An
	/// empty slot or an id that is not found leaves the selection unchanged.
	/// </summary>
	public void OnTouchMyAdjutantFace( GameObject goItem )
	{
		NGUIAdjutantSlot slot = goItem.GetComponent<NGUIAdjutantSlot>();
		if( slot == null ) return;

		stAdjutant adjutant = slot.GetAdjutant();
		if( string.IsNullOrEmpty( adjutant.strDefaultKey ) == true )
		{
			return;
		}
		stAdjutant[] _myAdjutants = DataManager.otherUserData.myAdjutants;

		for( int i = 0; i < 5; i++ )
		{
			stAdjutant m_adjutant = _myAdjutants[mySquadIndex * MAX_ADJUTANT_COUNT + i];
			if( m_adjutant.strID == adjutant.strID )
			{
				battle.selectAdjutant = i;
				break;
			}
		}
	}

	/// <summary>
	/// Creates the speed button under the UI root at (464, 191) with the "adjutantSpeed" setting;
	/// calls while it exists do nothing.
	/// </summary>
	public void CreatFastBotton()
	{
		if( fastUI == null )
		{
			GameObject buttonPrefab = MainController.dataMgr.LoadNGUIPrefab( "NGUI_PRF_FastButton" );
			fastUI = NGUITools.AddChild( NGUITools.GetUIRoot(), buttonPrefab ).GetComponent<NGUIFastButton>();

			fastUI.gameObject.transform.localPosition = new Vector3( 464, 191, 0 );
			fastUI.SetInfo( "adjutantSpeed" );
		}
    }

    /// <summary>
    /// Finds the basic character for no, then the face and alpha data for its icon, and builds a
    /// copy of the NGUI_MAT_Face01 material with the face texture, alpha mask and alpha index. An
    /// empty no, a null widget or an unknown character returns with the widget untouched.
    /// </summary>
    public void SetMaterial(UITexture left, string no)
    {
        if (string.IsNullOrEmpty(no) == true)
            return;

        if (left == null)
            return;

        stCharacterBasic basicChar;
        if (DataManager.GetBasicCharacter(no, out basicChar) == false)
        {
            DataManager.DebugLogWarning("CharacterBasic not founds. = " + no);
            return;
        }

        stFaceAlpha faceAlphaData;
        if (DataManager.GetFaceAlphaData(basicChar.strIcon, out faceAlphaData) == true)
        {
            Material baseMaterial = new Material(Resources.Load("NGUIPrefabs/NGUI_MAT_Face01", typeof(Material)) as Material);            
            baseMaterial.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(faceAlphaData.m_strFaceImage));
            baseMaterial.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(faceAlphaData.m_strAlphaImage));
            baseMaterial.SetFloat("_AlphaIndex", (float)faceAlphaData.m_nAlphaIndex);

            left.material = baseMaterial;

        }

        // Reached whether or not face data was found, so the widget's own texture is always
        // cleared here and only a material can supply the image.
        left.mainTexture = null;
    }
}
