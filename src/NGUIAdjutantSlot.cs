/*
 * Drives one adjutant card slot in an NGUI list. SetAdjutant looks up the adjutant's static data
 * by its default key, picks frame and back images by grade, lays out small and big star icons,
 * tints the face for wounds, sets the compare arrow and collects status tags. SetEmpty and the
 * Set…Style/Mode methods then hide, show or move widgets for one screen without reloading data, so
 * they read whatever SetAdjutant stored in _adjutant and _adjData. Tags gather in statelist
 * through AddState and only reach the screen when UpdateStateUI sorts them and fills up to three
 * label rows in stateUIs. Update polls the server clock each frame and redraws the slot once a
 * wound effect has expired.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class NGUIAdjutantSlot : MonoBehaviour
{
	/// <summary>
	/// Number of small star icons in starTextre; SetAdjutant also uses it as the grade threshold
	/// above which big stars are drawn.
	/// </summary>
	public const int SLOT_NUMBER = 6;
	/// <summary>
	/// Number of big star icons in bigStarTextre, so at most this many big stars can show.
	/// </summary>
	public const int BIG_SLOT_NUMBER = 4;
	public const int REWARD_STAR_MAX_ONE_LINE = 5;
	public const int BIG_STAR_MAX_ONE_LINE = 3;

	/// <summary>
	/// Which stat SetAdjutant compares against a reference adjutant for the arrow and value label;
	/// NONE turns the comparison off.
	/// </summary>
	public enum EAdjutantComp
	{
		NONE = 0,
		ATT,
		DEF,
		HP,
		MIL,
		MAX,
	}

	/// <summary>
	/// Status tag kinds. Their numeric order matters: UpdateStateUI sorts tags by this value, puts
	/// the first kind below ADJUTANT_WAVE into row 0, ADJUTANT_WAVE into row 1 and GUILD_WAR into
	/// row 2.
	/// </summary>
	public enum EState
	{
		NONE = 0,
		COMPARE = 1,
		DISPATCH,
		REINFOCE,
		DOMINION,
		WOUND,
		STAFF,
		GENERAL,
		SALE,
		ADJUTANT_WAVE,
		GUILD_WAR,
	}

	/// <summary>
	/// One row of the status display: the label carries the tag text and UpdateStateUI tints the
	/// texture by tag kind.
	/// </summary>
	[System.Serializable()]
	public struct stateUI
	{
		public UITexture		stateTexture;
		public UILabel			stateLabel;
	}
	/// <summary>
	/// A pending status tag: its kind plus text that is already localised when it is added.
	/// </summary>
	public struct stateInfo
	{
		public EState			eState;
		public string			stateText;
		public stateInfo( EState state, string text)
		{
			eState		= state;
			stateText	= text;
		}
	}

	/// <summary>
	/// 스타 
	/// </summary>
	public UITexture[] starTextre = new UITexture[SLOT_NUMBER];

	/// <summary>
	/// Big star icons; when the grade is above SLOT_NUMBER each one stands for five grade points.
	/// </summary>
	public UITexture[] bigStarTextre = new UITexture[BIG_SLOT_NUMBER];

	/// <summary>
	/// 비어 있다
	/// </summary>
	public UITexture emptyTexture = null;
	/// <summary>
	/// 배경
	/// </summary>
	public UITexture bgTexture = null;
	/// <summary>
	/// 배경 틀
	/// </summary>
	public UITexture bgFrameTexture = null;
	/// <summary>
	/// 얼굴
	/// </summary>
	public UITexture faceTexture = null;
	/// <summary>
	/// 부상
	/// </summary>
	public UITexture woundTexture = null;

	/// <summary>
	/// 체크
	/// </summary>
	public UITexture checkTexture = null;

	/// <summary>
	/// Optional; bBlock shows it together with the disable overlay and sets its text to "Resting".
	/// </summary>
	public UILabel restLabel = null;

	/// <summary>
	/// Optional; SetAdjutant shows it only when the transcendence level is above zero.
	/// </summary>
	public UILabel transcendenceLabel = null;

	/// <summary>
	/// 선택
	/// </summary>
	public UITexture selectedTexture = null;
	/// <summary>
	/// 비활성
	/// </summary>
	public UITexture disableTexture = null;
	/// <summary>
	/// 비잠긴 보스/유닛
	/// </summary>
	public UITexture questionTexture = null;

	/// <summary>
	/// 잠긴 보스/유닛
	/// </summary>
	public UITexture BigLockTexture = null;

	/// <summary>
	/// 스타 그리드
	/// </summary>
	public UIGrid starGrid = null;

	public UIGrid bigStarGrid = null;

	/// <summary>
	/// 장비 보조 아이콘
	/// </summary>
	public NGUIUpDownArrow compArrow = null;
	/// <summary>
	/// 장비 보조 수치 라벨
	/// </summary>
	public UILabel compValueLabel = null;

	/// <summary>
	/// 보조병 이름 라벨
	/// </summary>
	public UILabel adjutantName = null;

	public UILabel adjutantSmallName = null;

	/// <summary>
	/// 보조병 레벨 라벨
	/// </summary>
	public UILabel levelLabel = null;

	public UITexture reinforceTexture = null;

	public UITexture lockTexture = null;

	/// <summary>
	/// One marker per dominion position. Entries may be null, but the array itself must be assigned
	/// because every loop reads its Length.
	/// </summary>
	public UITexture[] dominionPositionTexture;

	public UILabel messageLabel = null;

	/// <summary>
	/// SetRewardStyle strips its texture's material and disables it; SetShaderRotatingPower calls
	/// it without a null check.
	/// </summary>
	public NGUIShaderRotating shaderRotating = null;

	/// <summary>
	/// Shown by SetAdjutant only when the adjutant is neither isWearable nor isStock; every style
	/// method hides it.
	/// </summary>
	public UITexture bindLockTexture = null;

	/// <summary>
	/// Applied to bgTexture only for RANK_G cards; other grades reset that material to null.
	/// </summary>
	public Material		effectMaterial = null;

	/// <summary>
	/// Parent of the status rows; ShowState and HideState toggle it and UpdateStateUI repositions
	/// it.
	/// </summary>
	public UIGrid stateGrid = null;

	bool _bCheck = false;
	/// <summary>
	/// Backing flag of the bBlock property.
	/// </summary>
	bool _bDisable = false;
	/// <summary>
	/// Backing flag of isLock, written only by SetLock.
	/// </summary>
	bool _bBlock = false;
	bool _bSelect = false;

	/// <summary>
	/// Set from IsWound in SetAdjutant and cleared by WoundCare.
	/// </summary>
	protected bool _bWound = false;

	protected int		index;

	/// <summary>
	/// The record last passed to SetAdjutant; Update, the style methods and the same-ID check read
	/// it.
	/// </summary>
	protected stAdjutant _adjutant;
	/// <summary>
	/// Static data found by default key in SetAdjutant; SetStageInfoMode and SetDeckBuffMode read
	/// its name, so they need a successful SetAdjutant first.
	/// </summary>
	protected stAdjutantData _adjData;

	/// <summary>
	/// Kept so that Update can redraw the slot with the same comparison mode.
	/// </summary>
	protected EAdjutantComp	eComp = EAdjutantComp.NONE;

	string	slotNo;
	/// <summary>
	/// Holds the adjutant's strID after SetAdjutant and the GameObject's name after SetEmpty.
	/// </summary>
	public string slotName
	{
		get { return slotNo; }
		set { slotNo = value; }
	}

	/// <summary>
	/// Tags gathered for the current adjutant; SetAdjutant clears it, while HideState and ShowState
	/// leave it untouched.
	/// </summary>
	List<stateInfo>	statelist = new List<stateInfo>();


	/// <summary>
	/// Setting it shows or hides the check mark and the disable overlay together; it does not look
	/// at _bCheckShow.
	/// </summary>
	public bool bCheck
	{
		get { return _bCheck; }
		set
		{
			_bCheck = value;
			checkTexture.gameObject.SetActive( _bCheck);
			disableTexture.gameObject.SetActive( _bCheck);
		}
	}

	/// <summary>
	/// Reads and writes _bDisable. The disable overlay and rest label show when the value is false
	/// and hide when it is true; the text is reset to "Resting" each time.
	/// </summary>
	public bool bBlock
	{
		get { return _bDisable; }
		set
		{
			_bDisable = value;
			if( restLabel != null)
			{
				restLabel.gameObject.SetActive( !_bDisable);
			}
			disableTexture.gameObject.SetActive( !_bDisable);
			if( restLabel != null)
			{
				restLabel.text = DataManager.TEXT("Resting");
			}
		}
	}
	/// <summary>
	/// Reports the flag last passed to SetLock.
	/// </summary>
	public bool isLock
	{
		get { return _bBlock; }
	}

	/// <summary>
	/// Alias that forwards to bCheck.
	/// </summary>
	public bool IsCheck { get { return bCheck; } set { bCheck = value; } }
	// whether the check mark may show at all (the select list turns it off for some rows)
	bool _bCheckShow = true;
	/// <summary>
	/// The mark is visible only while both this flag and _bCheck are true; the disable overlay is
	/// not changed here.
	/// </summary>
	public bool IsCheckShow
	{
		get { return _bCheckShow; }
		set
		{
			_bCheckShow = value;
			checkTexture.gameObject.SetActive( _bCheckShow && _bCheck );
		}
	}

	// The serial id (strID) of the adjutant shown in the slot.
	public string key { get { return _adjutant.strID; } }
	// The adjutant's number (its key) as the battle screen looks it up.
	public string adutanatNo { get { return _adjutant.strDefaultKey; } }

	/// <summary>
	/// Toggles the selection highlight together with the flag.
	/// </summary>
	public bool bSelected
	{
		get { return _bSelect; }
		set
		{
			_bSelect = value;
			selectedTexture.gameObject.SetActive( _bSelect);
		}
	}

	/// <summary>
	/// DontRequireReceiver lets children without an OnLocalize handler ignore the broadcast; the
	/// big lock starts hidden until SetAdjutant decides.
	/// </summary>
	void Awake()
	{
		BroadcastMessage( "OnLocalize", SendMessageOptions.DontRequireReceiver);

		if( BigLockTexture != null)
		{
			BigLockTexture.gameObject.SetActive( false);
		}
	}

	/// <summary>
	/// Acts only while a keyed adjutant is shown. Once the server time passes timeEnable (as local
	/// time) plus 30 seconds and woundEffect is non-zero, the effect is cleared, the slot is
	/// redrawn and the record is stored back. If timeEnable converts to T, this fires on the first
	/// frame after T + 30 s, then stops because woundEffect is 0.
	/// </summary>
	void Update()
	{
		// 특수병사 소집관리 
		if( string.IsNullOrEmpty( _adjutant.strDefaultKey) == false)
		{
			System.DateTime endTime = _adjutant.timeEnable.ToLocalTime().AddSeconds(30.0d);
			
			if( endTime < DataManager.NowSvrTime && _adjutant.woundEffect != 0)
			{
				// Ui를 되돌리자
				_adjutant.woundEffect = 0;

				// Passing true skips the same-ID shortcut in SetAdjutant. With woundEffect at 0
				// the redraw adds neither the Minor nor the Major wound tag.
				SetAdjutant( _adjutant, true, eComp);
				
				// Stores the changed record so other lookups by strID also see woundEffect 0.
				DataManager.SetAdjutant( _adjutant.strID, _adjutant);	
			}
		}
	}

	/// <summary>
	/// Shows a card from static data alone, without a player record: grade frame, empty background
	/// and face, with level, reinforce, bind lock, dominion markers, big lock, question mark and
	/// big stars hidden. It returns true, and it does not change star icons, bgTexture or
	/// statelist.
	/// </summary>
	public bool SetAdjutantData( stAdjutantData addata)
	{
		if( lockTexture != null)
			lockTexture.gameObject.SetActive( false);

		if( BigLockTexture != null)
		{
			if( _adjutant.isBind == true)
			{
				BigLockTexture.gameObject.SetActive( true);
			}
		}

		// Grade picks the frame: RANK_C, B, A, G and SP have their own panel names, and any other
		// grade falls back to D. RANK_A, for example, gives ItemPanel_A_Frame.
		string strFrame = "ItemPanel_D";
		if( addata.grade == DataManager.RANK_C)
		{
			strFrame = "ItemPanel_C";
		}
		else if( addata.grade == DataManager.RANK_B)
		{
			strFrame = "ItemPanel_B";
		}
		else if( addata.grade == DataManager.RANK_A)
		{
			strFrame = "ItemPanel_A";
		}
		else if( addata.grade == DataManager.RANK_G)
		{
			strFrame = "ItemPanel_G";
		}
		else if(addata.grade == DataManager.RANK_SP)
        {
			strFrame = "ItemPanel_SS";
		}
		string strFrameFile = strFrame + "_Frame";

		emptyTexture.gameObject.SetActive( true);
		bgFrameTexture.mainTexture = MainController.dataMgr.LoadItemImages( strFrameFile);

		// The face changes only when alpha data exist for the illustration; otherwise faceTexture
		// keeps its previous image and visibility.
		stFaceAlpha stAlpha;
		if (DataManager.GetFaceAlphaData(addata.illustration, out stAlpha))
		{
			// A fresh material is built from the current one on each call, so textures set here do
			// not change the material other widgets started from.
			Material mat = new Material(faceTexture.material);

			mat.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(stAlpha.m_strFaceImage));
			mat.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(stAlpha.m_strAlphaImage));
			mat.SetFloat("_AlphaIndex", stAlpha.m_nAlphaIndex);

			faceTexture.material = mat;

			faceTexture.gameObject.SetActive( true);
		}
		levelLabel.gameObject.SetActive( false);
		reinforceTexture.gameObject.SetActive( false);
		bindLockTexture.gameObject.SetActive( false);
		for( int ii = 0 ; ii < dominionPositionTexture.Length ; ++ii)
		{
			if( dominionPositionTexture[ii] != null)
			{
				NGUITools.SetActive( dominionPositionTexture[ii].gameObject, false);
			}
		}

		BigLockTexture.gameObject.SetActive( false);
		questionTexture.gameObject.SetActive( false);
		bigStarGrid.gameObject.SetActive( false);

		return true;
	}

	/// <summary>
	/// Draws the full card and returns true, or false when nothing was drawn. Unless bCheck is
	/// true, passing a record with the same strID returns false at once, so a caller that changed a
	/// record's contents must pass true. The bCheck parameter shadows the property and does not
	/// touch the check mark.
	/// </summary>
	public bool SetAdjutant( stAdjutant adjutant, bool bCheck = false, EAdjutantComp eFlag = EAdjutantComp.NONE)
	{
		if(bCheck == false && _adjutant.strID == adjutant.strID)
		{
			return false;
		}

		// Record, comparison mode and slot name are stored before the lookup, so they change even
		// when the lookup below fails.
		_adjutant	= adjutant;
		eComp		= eFlag;

		slotName	= adjutant.strID;

		// Tags of the previous adjutant are dropped before new ones are collected.
		ClearState();

		// An unknown or empty default key shows the empty slot, hides most overlays and labels,
		// and returns false.
		if( DataManager.GetAdjutantData( _adjutant.strDefaultKey, out _adjData) == false)
		{
			emptyTexture.gameObject.SetActive( true);
			bgTexture.gameObject.SetActive( false);
			woundTexture.gameObject.SetActive( false);

			disableTexture.gameObject.SetActive( false);
			checkTexture.gameObject.SetActive( false);

			if( restLabel != null)
			{
				restLabel.gameObject.SetActive( false);
			}

			selectedTexture.gameObject.SetActive( false);


			compArrow.gameObject.SetActive( false);
			compValueLabel.gameObject.SetActive( false);

			if( adjutantName != null)
			{
				adjutantName.gameObject.SetActive( false);
			}
			if( adjutantSmallName != null)
			{
				adjutantSmallName.gameObject.SetActive( false);
			}

			levelLabel.gameObject.SetActive( false);

			HideState();

            questionTexture.gameObject.SetActive(false);
            if(BigLockTexture != null)
            {
                BigLockTexture.gameObject.SetActive(false);
            }

			if( reinforceTexture != null)
			{
				reinforceTexture.gameObject.SetActive( false);
			}

			if( bindLockTexture != null)
			{
				bindLockTexture.gameObject.SetActive( false);
			}

			// Only a non-empty key is logged, so an empty record clears without a message.
			if( string.IsNullOrEmpty( _adjutant.strDefaultKey) == false)
			{
				DataManager.DebugLog( "Can't find adjutant : " + _adjutant.strDefaultKey);
			}

			if( restLabel != null)
			{
				restLabel.text = DataManager.TEXT("Resting");
			}

			return false;
		}

		if( lockTexture != null)
		{
			lockTexture.gameObject.SetActive( false);
		}
		
		if( BigLockTexture != null)
		{
			if( _adjutant.isBind == true)
			{
				BigLockTexture.gameObject.SetActive( true);
			}
		}
		string strFrame = "ItemPanel_D";
		if( _adjData.grade == DataManager.RANK_C)
		{
			strFrame = "ItemPanel_C";
		}
		else if( _adjData.grade == DataManager.RANK_B)
		{
			strFrame = "ItemPanel_B";
		}
		else if( _adjData.grade == DataManager.RANK_A)
		{
			strFrame = "ItemPanel_A";
		}
		else if( _adjData.grade == DataManager.RANK_G)
		{
			strFrame = "ItemPanel_G";
		}
		else if(_adjData.grade == DataManager.RANK_SP)
        {
            strFrame = "ItemPanel_SS";
        }
		string strFrameFile = strFrame + "_Frame";

		// Back image also follows grade with a D fallback; RANK_G uses a card effect image, which
		// pairs with effectMaterial below.
		string strBackImage = "UI_CharCard_D_Back";
		if(_adjData.grade == DataManager.RANK_C)
        {
			strBackImage = "UI_CharCard_C_Back";
		}
		else if(_adjData.grade == DataManager.RANK_B)
        {
			strBackImage = "UI_CharCard_B_Back";
		}
		else if(_adjData.grade == DataManager.RANK_A)
        {
			strBackImage = "UI_CharCard_A_Back";
		}
		else if (_adjData.grade == DataManager.RANK_G)
        {
			strBackImage = "UI_Card_ef_h01";
		}
		else if (_adjData.grade == DataManager.RANK_SP)
        {
			strBackImage = "UI_CharCard_S_Back";
        }

		emptyTexture.gameObject.SetActive( false);
		bgTexture.gameObject.SetActive( true);
		bgTexture.mainTexture						= Resources.Load<Texture2D>( "Images/UI/CharCard/" + strBackImage);
		bgFrameTexture.mainTexture	= MainController.dataMgr.LoadItemImages( strFrameFile);
		
		// Resetting to null matters when a slot reused from a G card shows another grade.
		if(_adjData.grade == DataManager.RANK_G)
        {
            bgTexture.material = effectMaterial;
        }
        else
        {
			bgTexture.material = null;
		}

		stFaceAlpha stAlpha;
		if (DataManager.GetFaceAlphaData(_adjData.illustration, out stAlpha))
		{
			Material mat = new Material(faceTexture.material);

			mat.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(stAlpha.m_strFaceImage));
			mat.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(stAlpha.m_strAlphaImage));
			mat.SetFloat("_AlphaIndex", stAlpha.m_nAlphaIndex);

			faceTexture.material = mat;

			faceTexture.gameObject.SetActive( true);
		}

        // These widgets may be absent, but the grids' own pivots are set either way.
        UIWidget starGridWidget = starGrid.GetComponent<UIWidget>();
        UIWidget bigStarGridWidget = bigStarGrid.GetComponent<UIWidget>();

        bigStarGrid.gameObject.SetActive(true);
        // Grade up to SLOT_NUMBER shows that many small stars, centred, and no big ones. Above it
        // each big star is worth five and small stars show the remainder, left-aligned: grade 13
        // gives 13/5 = 2 big and 13%5 = 3 small. Big stars stop at BIG_SLOT_NUMBER.
        if ( _adjData.grade <= SLOT_NUMBER )
		{
			int ii = 0;
			for( ; ii < BIG_SLOT_NUMBER ; ++ii)
			{
				bigStarTextre[ii].gameObject.SetActive( false);
			}

			for( ii = 0 ; ii < SLOT_NUMBER ; ++ii)
			{
				if( ii < _adjData.grade)
				{
					starTextre[ii].gameObject.SetActive( true);
				}
				else
				{
					starTextre[ii].gameObject.SetActive( false);
				}
			}

            if (starGridWidget != null)
            {
                starGridWidget.pivot = UIWidget.Pivot.Top;
            }

            if (bigStarGridWidget != null)
            {
                bigStarGridWidget.pivot = UIWidget.Pivot.Center;
            }
			bigStarGrid.pivot = UIWidget.Pivot.Center;
			starGrid.pivot = UIWidget.Pivot.Center;
		}
		else
		{
			int ii = 0;
			for( ; ii < BIG_SLOT_NUMBER ; ++ii)
			{
				if( ii < _adjData.grade/5)
				{
					bigStarTextre[ii].gameObject.SetActive( true);
				}
				else
				{
					bigStarTextre[ii].gameObject.SetActive( false);
				}
			}

			for( ii = 0 ; ii < SLOT_NUMBER ; ++ii)
			{
				if( ii < _adjData.grade%5)
				{
					starTextre[ii].gameObject.SetActive( true);
				}
				else
				{
					starTextre[ii].gameObject.SetActive( false);
				}
			}

            if (starGridWidget != null)
            {
                starGridWidget.pivot = UIWidget.Pivot.TopLeft;
            }

            if (bigStarGridWidget != null)
            {
                bigStarGridWidget.pivot = UIWidget.Pivot.Left;
            }
			bigStarGrid.pivot = UIWidget.Pivot.TopLeft;
			starGrid.pivot = UIWidget.Pivot.TopLeft;
		}
		// Repositioning after the toggles makes both grids lay out their children again with the
		// new pivots.
		bigStarGrid.Reposition();
		starGrid.Reposition();

		// 부상
		_bWound = _adjutant.IsWound();
		woundTexture.gameObject.SetActive( false);
		faceTexture.color = new Color( 255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f);
		HideState();
		if( _bWound == true)
		{
			woundTexture.gameObject.SetActive( true);

			faceTexture.color = _adjutant.woundEffect == 1 ? new Color( 1.0f, 0.5f, 0.5f, 1.0f) : new Color( 1.0f, 0.75f, 0.75f, 1.0f);

			if( _adjutant.woundEffect == 1)
			{
				AddState( EState.WOUND, DataManager.TEXT("Minor Wound"));
			}
			else if(_adjutant.woundEffect == 2)
			{
				AddState( EState.WOUND, DataManager.TEXT("Major Wound"));
			}
		}

		if( adjutantSmallName != null)
		{
			adjutantSmallName.gameObject.SetActive(true);

			adjutantSmallName.text		= DataManager.TEXT( _adjData.name);
		}

		// Shown only for slotLevel above zero; otherwise the label keeps its current visibility.
		if( adjutant.slotLevel > 0)
		{
			levelLabel.gameObject.SetActive( true);
			levelLabel.text	= "Lv." + adjutant.slotLevel.ToString();
		}
		
		// The reinforce icon shows when any of reinForce, jumsu or grow is positive.
		if( _adjutant.reinForce > 0 || // 장비 강화
			_adjutant.jumsu > 0 ||
			_adjutant.grow > 0)			// 성장
		{
			if( reinforceTexture != null)
				reinforceTexture.gameObject.SetActive( true);
		
		}
		else
		{
			if( reinforceTexture != null)
				reinforceTexture.gameObject.SetActive( false);
		}

		// Bind lock shows only when the adjutant is neither wearable nor in stock.
		if( _adjutant.isWearable ||
			_adjutant.isStock)
		{
			if( bindLockTexture != null)
			{
				bindLockTexture.gameObject.SetActive( false);
			}
		}
		else
		{
			if( bindLockTexture != null)
			{
				bindLockTexture.gameObject.SetActive( true);
			}
		}

		// Mounting인 여부에 상관없이 잠금 이미지를 사용하게 수정합니다
		if( BigLockTexture != null)
		{
			if( _adjutant.isBind == true)
			{
				BigLockTexture.gameObject.SetActive( true);
			}
			else
			{
				BigLockTexture.gameObject.SetActive( false);
			}
		}

		// 영지 위치
		for( int ii = 0 ; ii < dominionPositionTexture.Length ; ++ii)
		{
			// Markers are hidden on each redraw, so SetDominionPosition has to be called after
			// SetAdjutant to show one.
			if( dominionPositionTexture[ii] != null)
			{
				NGUITools.SetActive( dominionPositionTexture[ii].gameObject, false);
			}
		}

		// Tags can be added in any order because UpdateStateUI sorts them before display.
		if( adjutant.bCompare == 1)
		{
			AddState( EState.COMPARE, DataManager.TEXT( "Comparing"));
		}

		// An equipped adjutant loses the compare arrow and gets Staff for slot 0 or General for
		// any other slot; the compare block below can show the arrow again when eComp is not NONE.
		if( adjutant.strID != null &&
			DataManager.IsEquipedAdjutant( adjutant.strID) == true)
		{
			// 장비 보조
			compArrow.gameObject.SetActive( false);
			compValueLabel.gameObject.SetActive( false);

			if( DataManager.GetAdjutantSlot( adjutant.strID) == 0)
			{
				AddState( EState.STAFF, DataManager.TEXT( "Staff"));
			}
			else
			{
				AddState( EState.GENERAL, DataManager.TEXT( "General"));
			}
		}

		// Capital record wins over land record when choosing the land index. The tag shows the
		// land name only when land data were found and defencePersonCount is positive, otherwise
		// "Batching".
		if( adjutant.dominionCount > 0)
		{
			stDominion dominion;
			stDominionLand dominionLand;
			NGUIGameUtils.GetDominionCapitalOrLand( adjutant.strID, out dominion, out dominionLand);

			bool bResult = false;

			stDominionLandData landData;
			if( dominion != null)
			{
				if( DataManager.GetDominionLandData( dominion.nLandIndex, out landData) == true)
				{
					bResult = true;
				}
			}
			else if( DataManager.GetDominionLandData( dominionLand.nLandIndex, out landData) == true)
			{
				bResult = true;
			}
			if( bResult == true && landData.defencePersonCount > 0)
			{
				AddState( EState.DOMINION, DataManager.TEXT( landData.landName));
			}
			else
			{
				AddState( EState.DOMINION, DataManager.TEXT( "Batching"));
			}
		}

		if( adjutant.iDispatch == 1)
		{
			AddState( EState.DISPATCH, DataManager.TEXT( "Dispatch"));
		}
		if( adjutant.bReinForce == 1)
		{
			AddState( EState.REINFOCE, DataManager.TEXT( "UIText_Reinforce"));
		}

		if( adjutant.bSale == true)
		{
			AddState( EState.SALE, DataManager.TEXT("State Sale"));
		}

		if( adjutant.bGuildWar == true)
		{
			AddState(EState.GUILD_WAR, DataManager.TEXT("UIText_Guild"));
		}

		// EnableQuestionMark can show it again later.
		questionTexture.gameObject.SetActive( false);

		// The reference adjutant is the shop selection first, then the first league adjutant key;
		// when neither resolves to a record, the arrow and label are left unchanged.
		if( eComp != EAdjutantComp.NONE)
		{
			string adjutant_iD = string.Empty;

			// matching에서 선택한 보조병이 있으면 비교 arrow를 표시해 준다
			if( string.IsNullOrEmpty( NGUIStageAdjutantInfo.selectAdjutant_sID) == false)
			{
				// 상점 화면
				adjutant_iD = NGUIStageAdjutantInfo.selectAdjutant_sID;
			}
			else
			if( string.IsNullOrEmpty( DataManager.instance.inputData.adjutantKeys[0]) == false)
			{
				// 리그전 화면
				adjutant_iD = DataManager.instance.inputData.adjutantKeys[0];
			}

			stAdjutant selectAdjutant;
			if( string.IsNullOrEmpty( adjutant_iD) == false &&
				DataManager.GetAdjutant( adjutant_iD, out selectAdjutant))
			{
				int mapAtt, mapDef, mapHp;
				NGUISelectAdjutant.GetAddEquipStat( selectAdjutant, out mapAtt, out mapDef, out mapHp, true);

				int selAtt, selDef, selHp;
				NGUISelectAdjutant.GetAddEquipStat( adjutant, out selAtt, out selDef, out selHp, true);

				// Combat value = att + floor(def × 1.3) + floor(hp / 40). For att 100, def 50, hp
				// 400: 100 + 65 + 10 = 175.
				int mapComat = mapAtt + Mathf.FloorToInt( (float)mapDef * 1.3f) + Mathf.FloorToInt( (float)mapHp/40.0f);
				int selComat = selAtt + Mathf.FloorToInt( (float)selDef * 1.3f) + Mathf.FloorToInt( (float)selHp/40.0f);

				// Difference is this slot minus the reference, so a positive value is a gain.
				// Equal stats, or eComp MAX, give 0 and hide both arrow and label.
				int diffVal = 0;
				if( eComp == EAdjutantComp.ATT)
				{
					diffVal = selAtt - mapAtt;
				}
				else
				if( eComp == EAdjutantComp.DEF)
				{
					diffVal = selDef - mapDef;
				}
				else
				if( eComp == EAdjutantComp.HP)
				{
					diffVal = selHp - mapHp;
				}
				else
				if( eComp == EAdjutantComp.MIL)
				{
					diffVal = selComat - mapComat;
				}

				if( diffVal == 0)
				{
					compArrow.gameObject.SetActive( false);
					compValueLabel.gameObject.SetActive( false);
				}
				else
				{
					compArrow.gameObject.SetActive( true);
					compValueLabel.gameObject.SetActive( true);

					compArrow.SetArrow( diffVal);

					// NGUI colour tags: green for a gain, red for a loss, and [-] closes the tag.
					// Reference 175 and this slot 160 give -15, shown as red "15".
					string color = "[ffffff]";
					if( diffVal > 0)
					{
						color = "[00ff00]";
					}
					else
					if( diffVal < 0)
					{
						color = "[ff0000]";
					}

					compValueLabel.text = color + Mathf.Abs(diffVal).ToString() + "[-]";
				}
			}
		}


		if( _adjutant.isBattleWave == true)
		{
			AddState( EState.ADJUTANT_WAVE, DataManager.TEXT( "Elite"));
		}
		// Transcendence above zero shows "Transcendence+N" and colours the level label from
		// TranscendenceColor; otherwise the label hides and the level uses the fixed RGB (0xf8,
		// 0x70, 0x01).
		if(AdjutantExtension.AdjutantUtil.GetTranscendenceLevel(adjutant) > 0)
        {
			if (transcendenceLabel != null)
			{
				NGUITools.SetActive(transcendenceLabel.gameObject, true);

				transcendenceLabel.text = DataManager.TEXT("Transcendence") + "+" + AdjutantExtension.AdjutantUtil.GetTranscendenceLevel(adjutant);
			}
			levelLabel.color = AdjutantExtension.AdjutantUtil.TranscendenceColor(adjutant);

		}
        else
        {
			if (transcendenceLabel != null)
			{
				NGUITools.SetActive(transcendenceLabel.gameObject, false);
			}
			levelLabel.color = new Color((float)0xf8 / 255.0f, (float)0x70 / 255.0f, (float)0x01 / 255.0f);

		}

		// The state grid was hidden earlier in this call and returns only when at least one tag
		// exists.
		if( GetStateCount() > 0)
		{
			ShowState();
		}

		UpdateStateUI();

		return true;
	}

	/// <summary>
	/// Turns the slot into a blank placeholder: empty panel image, D frame, no face, names, level,
	/// tags, reinforce, bind lock or dominion markers. _adjutant is replaced with a newly
	/// constructed record, which Update and the same-ID check in SetAdjutant then read.
	/// </summary>
	public void SetEmpty()
	{
		slotName	= gameObject.name;

		string strEmptyTexture = "ItemPanel_Empty";
		string strBlankFrame = "ItemPanel_D_Frame";

		if (transcendenceLabel != null)
		{
			transcendenceLabel.text = string.Empty;
		}
		emptyTexture.gameObject.SetActive( true);
		bgTexture.gameObject.SetActive( false);
		emptyTexture.mainTexture		= MainController.dataMgr.LoadItemImages( strEmptyTexture);
		bgFrameTexture.mainTexture		= MainController.dataMgr.LoadItemImages( strBlankFrame);
		bigStarGrid.gameObject.SetActive( false);

		faceTexture.gameObject.SetActive( false);

		if( adjutantName != null)
		{
			adjutantName.gameObject.SetActive( false);
		}
		if( adjutantSmallName != null)
		{
			adjutantSmallName.gameObject.SetActive( false);
		}

		levelLabel.gameObject.SetActive( false);

		HideState();

		if( reinforceTexture != null)
			reinforceTexture.gameObject.SetActive( false);

		for( int ii = 0 ; ii < dominionPositionTexture.Length ; ++ii)
		{
			if( dominionPositionTexture[ii] != null)
			{
				NGUITools.SetActive( dominionPositionTexture[ii].gameObject, false);
			}
		}

		if( bindLockTexture != null)
		{
			bindLockTexture.gameObject.SetActive( false);
		}

		// 데이터 초기화
		_adjutant = new stAdjutant();
 
	}

	/// <summary>
	/// All markers are hidden first, so a position outside 0..Length-1 simply clears them; with
	/// three markers, position 3 shows none.
	/// </summary>
	public void SetDominionPosition( int position)
	{
		// 이전 값 초기화
		for( int ii = 0 ; ii < dominionPositionTexture.Length ; ++ii)
		{
			if( dominionPositionTexture[ii] != null)
			{
				NGUITools.SetActive( dominionPositionTexture[ii].gameObject, false);
			}
		}

		if( position < 0 || position >= dominionPositionTexture.Length)
		{
			return;
		}

		NGUITools.SetActive( dominionPositionTexture[position].gameObject, true);
	}

	/// <summary>
	/// Like the other style methods it only toggles widgets and should follow SetAdjutant. It shows
	/// big stars, hides texts and tags, and strips and disables the rotating shader.
	/// </summary>
	public void SetRewardStyle()
	{
		bigStarGrid.gameObject.SetActive( true);
		if( adjutantName != null)
		{
			adjutantName.gameObject.SetActive( false);
		}

		if( adjutantSmallName != null)
		{
			adjutantSmallName.gameObject.SetActive( false);
		}

		levelLabel.gameObject.SetActive( false);

		HideState();

		if( reinforceTexture != null)
			reinforceTexture.gameObject.SetActive( false);
		
		if( bindLockTexture != null)
		{
			bindLockTexture.gameObject.SetActive( false);
		}

		if( shaderRotating != null)
		{
			UITexture tex = shaderRotating.GetComponent<UITexture>();
			if( tex != null)
			{
				tex.material = null;
			}
			shaderRotating.enabled = false;
		}
	}

	/// <summary>
	/// Hides big stars and texts; the reinforce icon keeps whatever SetAdjutant set.
	/// </summary>
	public void SetEquipStyle()
	{
		bigStarGrid.gameObject.SetActive( false);
		if( adjutantName != null)
		{
			adjutantName.gameObject.SetActive( false);
		}

		if( adjutantSmallName != null)
		{
			adjutantSmallName.gameObject.SetActive( false);
		}

		levelLabel.gameObject.SetActive( false);

		HideState();

        if ( bindLockTexture != null)
		{
			bindLockTexture.gameObject.SetActive( false);
		}
	}

	/// <summary>
	/// Does nothing unless adjutantName exists; then it shows big stars, moves the name to local y
	/// -60 and shows the name from _adjData.
	/// </summary>
	public void SetStageInfoMode()
	{
		// 스테이지 입장에서 보조병 선택할수 있도록 사용됩니다.
		if( adjutantName != null)
		{
			bigStarGrid.gameObject.SetActive( true);

			Vector3 lp = adjutantName.gameObject.transform.localPosition;
			lp.y = -60; 
			adjutantName.transform.localPosition = lp;
			adjutantName.text		= DataManager.TEXT( _adjData.name);
			adjutantName.gameObject.SetActive( true);
		}
	}

	/// <summary>
	/// The level label is forced visible even when slotLevel is 0, and the reinforce icon is
	/// re-evaluated from the same three fields as in SetAdjutant.
	/// </summary>
	public void SetInvenStyle()
	{
		bigStarGrid.gameObject.SetActive( false);
		if( adjutantName != null)
		{
			adjutantName.gameObject.SetActive( false);
		}

		if( adjutantSmallName != null)
		{
			adjutantSmallName.gameObject.SetActive( false);
		}

		levelLabel.gameObject.SetActive( true);

		HideState();
		
		if( _adjutant.reinForce > 0 || // 장비 강화
			_adjutant.jumsu > 0 ||
			_adjutant.grow > 0)			// 성장
		{
			if( reinforceTexture != null)
				reinforceTexture.gameObject.SetActive( true);
		
		}
		else
		{
			if( reinforceTexture != null)
				reinforceTexture.gameObject.SetActive( false);
		}

		if( bindLockTexture != null)
		{
			bindLockTexture.gameObject.SetActive( false);
		}
	}

	/// <summary>
	/// Same as the reward style except that the reinforce icon and rotating shader are left
	/// untouched.
	/// </summary>
	public void SetGotchaStyle()
	{
		bigStarGrid.gameObject.SetActive( true);

		if( adjutantName != null)
		{
			adjutantName.gameObject.SetActive( false);
		}

		if( adjutantSmallName != null)
		{
			adjutantSmallName.gameObject.SetActive( false);
		}

		levelLabel.gameObject.SetActive( false);

		HideState();

		if( bindLockTexture != null)
		{
			bindLockTexture.gameObject.SetActive( false);
		}
	}

	/// <summary>
	/// Adds a GENERAL tag and refreshes the rows; false changes nothing. GENERAL competes for row
	/// 0, where the lowest kind after sorting wins.
	/// </summary>
	public void SetMounting( bool bFlag)
	{
		if( bFlag == true)
		{
			AddState( EState.GENERAL, DataManager.TEXT( "Mounting"));
			UpdateStateUI();
		}
	}

	/// <summary>
	/// True shows the disable overlay and false hides it.
	/// </summary>
	public void SetEnabled( bool bFlag)
	{
		disableTexture.gameObject.SetActive( bFlag);
	}

	/// <summary>
	/// Stores the flag for isLock and mirrors it on lockTexture when that exists.
	/// </summary>
	public void SetLock( bool bFlag)
	{
		_bBlock = bFlag;

		if( lockTexture != null)
		{
			lockTexture.gameObject.SetActive( bFlag);
		}
	}

	/// <summary>
	/// A null or empty message hides the label; the text is assigned in both cases.
	/// </summary>
	public void SetMessage( string strMessage)
	{
		if( messageLabel != null)
		{
			if( string.IsNullOrEmpty( strMessage) == false)
			{
				messageLabel.gameObject.SetActive( true);
			}
			else
			{
				messageLabel.gameObject.SetActive( false);
			}
			messageLabel.text = strMessage;
		}
	}

	public void SetShaderRotatingPower( float fPower)
	{
		shaderRotating.SetPower( fPower);
	}

	public stAdjutant	GetAdjutant()
	{
		return _adjutant;
	}

	/// <summary>
	/// Showing the question mark hides the state grid; hiding it shows the grid even when no tag
	/// exists.
	/// </summary>
	public void EnableQuestionMark( bool bFlag)
	{
		NGUITools.SetActive( questionTexture.gameObject, bFlag);

		if( bFlag == true)
		{
			HideState();
		}
		else
		{
			ShowState();
		}
	}

	/// <summary>
	/// Shows a plain slot background with the name at local y -60, read from _adjData, so it needs
	/// a successful SetAdjutant first.
	/// </summary>
	public void SetDeckBuffMode()
    {
		emptyTexture.gameObject.SetActive(true);
		bgTexture.gameObject.SetActive(false);
		bigStarGrid.gameObject.SetActive(false);

		bgFrameTexture.mainTexture = MainController.dataMgr.LoadItemImages("ItemPanel_D_Frame");
		emptyTexture.mainTexture = Resources.Load<Texture>("Images/UI/NEW/UI_Hero_Character_Slot_Back");
		if (adjutantName != null)
		{
			Vector3 lp = adjutantName.gameObject.transform.localPosition;
			lp.y = -60;
			adjutantName.transform.localPosition = lp;
			adjutantName.gameObject.SetActive(true);
			adjutantName.text = DataManager.TEXT(_adjData.name);
		}
		if (adjutantSmallName != null)
		{
			adjutantSmallName.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clears the wound flag, effect, icon and tint, removes the first WOUND tag and refreshes the
	/// rows. Unlike Update, it does not store the record back into DataManager.
	/// </summary>
	public void WoundCare()
	{
		_bWound = false;
		_adjutant.woundEffect	= 0;
		woundTexture.gameObject.SetActive( false);
		faceTexture.color = new Color( 255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f);

		RemoveState( EState.WOUND);

		if( _adjutant.woundEffect == 1)
		{
			AddState( EState.WOUND, DataManager.TEXT("Minor Wound"));
		}
		else if(_adjutant.woundEffect == 2)
		{
			AddState( EState.WOUND, DataManager.TEXT("Major Wound"));
		}

		UpdateStateUI();
	}

	public void LockVisible( bool bFlag)
	{
		if( BigLockTexture != null)
		{
			BigLockTexture.gameObject.SetActive( bFlag);
		}
	}

	public void GuildWarStyle()
    {
		// Tints the check mark opaque red.
		Color c = checkTexture.color;
		c.r = 1.0f;
		c.g = 0.0f;
		c.b = 0.0f;
		c.a = 1.0f;
		checkTexture.color = c;
	}

	/// <summary>
	/// Appends without removing duplicates; nothing shows until UpdateStateUI runs.
	/// </summary>
	void AddState( EState state, string text)
	{
		statelist.Add( new stateInfo( state, text));
	}

	/// <summary>
	/// Only the first tag of the given kind is removed, so duplicates stay.
	/// </summary>
	void RemoveState( EState state)
	{
		int nRemove = -1;
		for( int i = 0 ; i < statelist.Count ; ++i)
		{
			if( statelist[i].eState	== state)
			{
				nRemove = i;
				break;
			}
		}

		if( nRemove >= 0)
		{
			statelist.RemoveAt( nRemove);
		}
	}

	void ClearState()
	{
		statelist.Clear();
	}

	/// <summary>
	/// Visibility only; statelist is untouched.
	/// </summary>
	void ShowState()
	{
		if( stateGrid != null)
		{
			stateGrid.gameObject.SetActive( true);
		}
	}

	void HideState()
	{
		if( stateGrid != null)
		{
			stateGrid.gameObject.SetActive( false);
		}
	}

	int GetStateCount()
	{
		return statelist.Count;
	}

	/// <summary>
	/// Three rows indexed by type in UpdateStateUI, so the array needs at least three entries;
	/// labels and textures may be null.
	/// </summary>
	public stateUI[] stateUIs = new stateUI[3];

	/// <summary>
	/// Sorts tags by kind, hides every row label, then fills rows: the first kind below
	/// ADJUTANT_WAVE takes row 0, ADJUTANT_WAVE row 1 and GUILD_WAR row 2. With DISPATCH and WOUND
	/// present, Dispatch wins row 0. List.Sort is unstable, so equal kinds may swap. Row textures
	/// are tinted but never hidden here.
	/// </summary>
	void UpdateStateUI()
	{
		// 순서 맞추기
		statelist.Sort(
			(stateInfo itemA, stateInfo itemB) =>
			{
				return itemA.eState.CompareTo( itemB.eState);
			}
		);

		// -1 means no row chosen yet; once a low kind has filled row 0, later low kinds are
		// skipped.
		int type = -1;

		for( int i = 0 ; i < 3 ; ++i)
		{
			if( stateUIs[i].stateLabel != null)
			{
				stateUIs[i].stateLabel.gameObject.SetActive( false);
			}
		}
		for( int ii = 0 ; ii < statelist.Count ; ++ii)
		{
			// 스택에 따라 3단계에 표시
			if( (int)statelist[ii].eState < (int)EState.ADJUTANT_WAVE)
			{
				if( type == 0)
				{
					continue;
				}
				type = 0;
			}
			else if( statelist[ii].eState == EState.ADJUTANT_WAVE)
			{
				type = 1;
			}
			else if( statelist[ii].eState == EState.GUILD_WAR)
            {
				type = 2;
			}
			else
			{
				continue;
			}

			if( type >= 0)
			{
				if( stateUIs[type].stateLabel != null)
				{
					stateUIs[type].stateLabel.gameObject.SetActive( true);
				}

				if( stateUIs[type].stateLabel != null)
				{
					stateUIs[type].stateLabel.text			= statelist[ii].stateText;
				}
			}

			// Tint by kind, all at alpha 0.78; DISPATCH, REINFOCE and SALE share yellow, and
			// COMPARE, STAFF and GENERAL share white.
			switch( statelist[ii].eState)
			{
				case EState.COMPARE:
					if( stateUIs[type].stateTexture != null)
					{
						stateUIs[type].stateTexture.color		= new Color(1.0f, 1.0f, 1.0f, 0.78f);
					}
					break;
				case EState.DISPATCH:
					if( stateUIs[type].stateTexture != null)
					{
						stateUIs[type].stateTexture.color		= new Color(1.0f, 1.0f, 0.0f, 0.78f);
					}
					break;
				case EState.REINFOCE:
					if( stateUIs[type].stateTexture != null)
					{
						stateUIs[type].stateTexture.color		= new Color(1.0f, 1.0f, 0.0f, 0.78f);
					}
					break;
				case EState.DOMINION:
					if( stateUIs[type].stateTexture != null)
					{
						stateUIs[type].stateTexture.color		= new Color(0.0f, 1.0f, 1.0f, 0.78f);
					}
					break;
				case EState.WOUND:
					if( stateUIs[type].stateTexture != null)
					{
						stateUIs[type].stateTexture.color		= new Color(1.0f, 0.41f, 0.0f, 0.78f);
					}
					break;
				case EState.STAFF:
					if( stateUIs[type].stateTexture != null)
					{
						stateUIs[type].stateTexture.color		= new Color(1.0f, 1.0f, 1.0f, 0.78f);
					}
					break;
				case EState.GENERAL:
					if( stateUIs[type].stateTexture != null)
					{
						stateUIs[type].stateTexture.color		= new Color(1.0f, 1.0f, 1.0f, 0.78f);
					}
					break;
				case EState.SALE:
					if( stateUIs[type].stateTexture != null)
					{
						stateUIs[type].stateTexture.color		= new Color(1.0f, 1.0f, 0.0f, 0.78f);
					}
					break;
				case EState.ADJUTANT_WAVE:
					if( stateUIs[type].stateTexture != null)
					{
						stateUIs[type].stateTexture.color		= new Color(1.0f, 0.0f, 1.0f, 0.78f);
					}
					break;
				case EState.GUILD_WAR:
					if (stateUIs[type].stateTexture != null)
					{
						stateUIs[type].stateTexture.color = new Color(1.0f, 0.0f, 0.0f, 0.78f);
					}
					break;
				default:
					break;
			}

		}

		// Lays out the rows again after their labels were toggled.
		if( stateGrid != null)
		{
			stateGrid.Reposition();
		}
	}

}
