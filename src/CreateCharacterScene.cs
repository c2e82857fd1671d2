/*
 * Drives the character creation and purchase screen, with one row of selectable character slots
 * for each of three nations. Awake builds a per-nation slot list from
 * DataManager.dicCharacterBasic, lays the slots out around a centre index and loads the 3D model
 * of each nation's centred hero. Clicking a slot animates the row with MoveSlot, and RefreshPlayer
 * then swaps the shown model, stat labels and button state. In management mode the price and
 * currency come from GetNeedBuyCharType. A server request creates the character; on success
 * CloseWithTween plays an exit sequence, and OnFinisheCameraMove destroys the cached models and
 * leaves the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CreateCharacterScene : UIController
{
    /// <summary>
    /// Chosen by SetInfo: CREATION hides the back button and the buy price, while MANAGEMENT shows
    /// both and fills in a purchase price.
    /// </summary>
    public enum EMode
    {
        CREATION,
        MANAGEMENT
    }
    
    /// <summary>
    /// The first three values index the per-nation arrays and selectPlayerPanel; eNT_MAX doubles as
    /// the not-found result of GetNaionType.
    /// </summary>
    protected enum ENationType
    {
        eNT_Wei,
        eNT_Shu,
        eNT_Wu,        
        eNT_MAX
    }    

    [System.Serializable]
    public class NGUIWidget
    {
		public UIWidget		TabContainer;
		public UIWidget		LeftCharContainer;
		public UIWidget		RightCharContainer;
		public UIWidget		ButtonContainer;

        public UITexture    bgTexture;

        public UIToggle     TabWei;
        public UIToggle     TabShu;
        public UIToggle     TabWu;
		
		public UILabel		levelLabel;
		public UILabel		gradeLabel;
		public UILabel		hpLabel;
		public UILabel		attLabel;
		public UILabel		defLabel;

        public UIWidget     uiCollider;
        public UIButton     backButton;

        public UIPanel      tutorialDescContainer;

        public GameObject   createCharSlotPrefab;
        public UIPanel[]    selectPlayerPanel;

        public UITexture    heroNameTexture;
        public UILabel      heroDescLabel;

        public UIWidget     createCharPriceContainer;
        public UIButton     createCharButton;
        public UILabel      createCharButtonLabel;

        public UIWidget     buyCharPriceContainer;
        public UIButton     buyCharButton;
        public UILabel      buyCharPriceLabel;
        public UITexture    buyCharTexture;

        //3d,2d
        public UIToggle TabView3D;
        public UIToggle TabView2D;

        public UITexture currHeroTexture;
        public UITexture nextHeroTexture;

        public UILabel buyLimitAccountLabel;

        public UIWidget tutorialDialogPlace;
    }

    public NGUIWidget   nguiWidget;
    public Camera       camChar;

	/// <summary>
	/// slotLength is the spacing between neighbouring slots, and centerWidth is the extra gap on
	/// each side of the centred slot; both are in panel-local units.
	/// </summary>
	public float		slotLength = 170f;
	public float		centerWidth = 170f;
	/// <summary>
	/// Duration in seconds of one single-slot step in MoveSlot; a multi-slot move takes this long
	/// per step.
	/// </summary>
	public float		slotMoveDelta = 0.125f;
	/// <summary>
	/// Each nation's list is padded with filler "Yubang" entries up to this count; lists already
	/// this long or longer get no padding.
	/// </summary>
	public int			maxCharSlotCount = 5;
	
	private const int bUiCollider = 0x1;
    protected const float buyingTweenTime = 0.1f;

    /// <summary>
    /// The model currently on show; reassigned by RefreshPlayer from the cache or by
    /// LoadPlayerCallback when a load finishes.
    /// </summary>
    protected Player            ms_Player;
	protected int				nCurrCharSlotID = -1;
	/// <summary>
	/// Holds the time Start ran; Update uses a non-zero value as the signal to hide uiCollider one
	/// second later, then resets it to zero.
	/// </summary>
	protected float				fLastFontTime = 0.0f;
    /// <summary>
    /// Cache of loaded hero models keyed by character key, so reselecting a hero reactivates its
    /// model instead of loading it again; emptied and destroyed in OnFinisheCameraMove.
    /// </summary>
    protected Dictionary<string, Player> dicHeroModel = new Dictionary<string, Player>();
	protected bool				bMeshChange = false;
    protected string            strHeroKey = string.Empty;
    protected bool              createFirst = true;
    /// <summary>
    /// Per nation, the index in listCharBasic and listCharSlot of the slot currently in the centre;
    /// these two lists are parallel and share indices.
    /// </summary>
    protected int[]             nSelectedSlot = new int[3];
    protected List<stCharacterBasic>[]      listCharBasic = new List<stCharacterBasic>[3];
    protected List<NGUICreateCharSlot>[]    listCharSlot = new List<NGUICreateCharSlot>[3];
    protected GameObject                    goMainCharCamPos;
    protected GameObject                    goSelectCharCamPos;
    protected UIToggle activeToggle;
    protected ENationType       eNationType;
    protected EMode             eMode;
    /// <summary>
    /// Filled only by GetNeedBuyCharType; starts at 0 and is read by OnClickCreaetCharacter for the
    /// currency check and by CreateCharCallback for the deduction.
    /// </summary>
    protected int               nNeedBuyCharPrice;
    protected int               nNeedBuyCharType;   // 0 Gold, 1 Ruby
    /// <summary>
    /// Compared by exact string match in IsClosedCharacter.
    /// </summary>
    public string[] closedCharacterList;


    /// <summary>
    /// Init runs before the tab delegates are attached, so the RefreshPlayer calls inside Init
    /// don't go through OnChangeTab.
    /// </summary>
    public override void Awake()
    {
        DataManager.DebugLog("CreateCharScene Awake");
        m_eSceneType = E_SCENE.eSCENE_CREATE_PLAYER;
        InitLocalize();
        Init();
        // EventDelegate resolves the method by name, so renaming OnChangeTab would silently break
        // tab switching.
        nguiWidget.TabWei.onChange.Add(new EventDelegate(this, "OnChangeTab"));
        nguiWidget.TabShu.onChange.Add(new EventDelegate(this, "OnChangeTab"));
        nguiWidget.TabWu.onChange.Add(new EventDelegate(this, "OnChangeTab"));
        NGUIGameUtils.RecalcCameraFOV(camChar);
    }

    void OnEnable()
    {
		if (TutorialUIManager.instance != null)
	        TutorialUIManager.instance.createCharacterScene = this;
    }

    void OnDisable()
    {
		if (TutorialUIManager.instance != null)
	        TutorialUIManager.instance.createCharacterScene = null;
    }

	void Start()
    {
        fLastFontTime = MainController.curTime;

        if (MainController.soundMgr.GetBGMFileName() != "BGM/Lobby")
            MainController.soundMgr.PlayBGMInResource("Lobby", true, 1.0f);
    }

    void Update()
    {
        // Hides the input-blocking collider one second after Start; MainController.curTime is
        // compared against the stored start time.
        if (fLastFontTime != 0f && (fLastFontTime + 1.0f) < MainController.curTime)
        {
            NGUITools.SetActive(nguiWidget.uiCollider.gameObject, false);
            fLastFontTime = 0.0f;
        }

        if (!NGUIWaitScreen.IsWait())
        {
            // Escape takes the same exit path as the close button; OnFinisheCameraMove does
            // nothing while the account has no characters.
            if (Input.GetKeyDown(KeyCode.Escape))
                OnFinisheCameraMove();
        }

        // A model may not yet have MeshParts or weapons when it is flagged, so this keeps retrying
        // every frame until both arrays exist, then enables light probes on each renderer once.
        if (bMeshChange == true)
        {
            if (ms_Player.MeshParts == null)
                return;

            if (ms_Player.objWeapon == null)
                return;
			
            bMeshChange = false;
            for (int i = 0; i < ms_Player.MeshParts.Length; ++i)
            {
                ms_Player.MeshParts[i].renderer.useLightProbes = true;
            }
            for (int i = 0; i < ms_Player.objWeapon.Length; ++i)
            {
                if (ms_Player.objWeapon[i] != null)
                    ms_Player.objWeapon[i].renderer.useLightProbes = true;
            }

            // The first model readied after the scene opens skips SetAttack(1, 0); every later
            // switch calls it on the newly shown model.
            if (createFirst == true)
            {
                createFirst = false;
            }
            else
            {
                ms_Player.SetAttack(1, 0);
            }
        }
    }

    private void EnableTutorialDescription(bool enable)
    {
        NGUITools.SetActive(nguiWidget.tutorialDescContainer.gameObject, enable);
        if (enable)
            InitLocalize();
    }

    /// <summary>
    /// 0 selects creation, 1 management, and 2 creation with the tutorial description shown; any
    /// other value keeps the current mode (CREATION by default) but still runs RefreshMode.
    /// </summary>
    public override void SetInfo(int iValue)
    {
        if (iValue == 0)
            eMode = EMode.CREATION;
        else if (iValue == 1)
            eMode = EMode.MANAGEMENT;
        else if (iValue == 2)
        {
            eMode = EMode.CREATION;
            EnableTutorialDescription(true);
        }

        RefreshMode();
    }
    
    private void RefreshMode()
    {
        if (eMode == EMode.CREATION)
        {
            NGUITools.SetActive(nguiWidget.backButton.gameObject, false);

            NGUITools.SetActive(nguiWidget.buyCharPriceContainer.gameObject, false);

            nguiWidget.createCharButtonLabel.text = DataManager.TEXT("Create Character");
        }
        else if (eMode == EMode.MANAGEMENT)
        {
            NGUITools.SetActive(nguiWidget.backButton.gameObject, true);

            // GetNeedBuyCharType also sets nNeedBuyCharType, nNeedBuyCharPrice, the currency icon
            // and the button caption as side effects; it reads ms_Player, so a model must already
            // be assigned.
            nguiWidget.buyCharPriceLabel.text = string.Format("x {0:n0}", GetNeedBuyCharType());
        }
    }

	/// <summary>
	/// Copies the two given transforms into marker objects parented to this scene, puts camChar at
	/// the main pose and tweens it to the select pose over 2 seconds. CloseWithTween later tweens
	/// back between the same markers.
	/// </summary>
	public void Setup(Camera cam, Transform mainCamLoof, Transform selectCamLoof)
    {
        goMainCharCamPos = new GameObject();
        goMainCharCamPos.transform.parent = transform;
        goMainCharCamPos.transform.position = mainCamLoof.position;
        goMainCharCamPos.transform.rotation = mainCamLoof.rotation;
        goMainCharCamPos.transform.localScale = mainCamLoof.localScale;
        goSelectCharCamPos = new GameObject();
        goSelectCharCamPos.transform.parent = transform;
        goSelectCharCamPos.transform.position = selectCamLoof.position;
        goSelectCharCamPos.transform.rotation = selectCamLoof.rotation;
        goSelectCharCamPos.transform.localScale = selectCamLoof.localScale;
        camChar.transform.position = mainCamLoof.position;
        camChar.transform.rotation = mainCamLoof.rotation;
        camChar.transform.localScale = mainCamLoof.localScale;
        UITweener tw = TweenTransform.Begin(camChar.gameObject, 2f, goMainCharCamPos.transform, goSelectCharCamPos.transform);
        tw.method = UITweener.Method.easeOutSine;
    }

    /// <summary>
    /// onChange is attached to all three tabs, so one switch can raise it more than once. Comparing
    /// against the cached activeToggle makes only the first call for a newly active tab do any
    /// work.
    /// </summary>
    private void OnChangeTab()
    {
        if (activeToggle != UIToggle.GetActiveToggle(1))
		{
            activeToggle = UIToggle.GetActiveToggle(1);
            if (activeToggle == nguiWidget.TabWei)
                eNationType = ENationType.eNT_Wei; 
            else if (activeToggle == nguiWidget.TabShu)
                eNationType = ENationType.eNT_Shu;
            else if (activeToggle == nguiWidget.TabWu)
                eNationType = ENationType.eNT_Wu;

            // Shows only the slot panel whose index matches the chosen nation; this relies on
            // selectPlayerPanel being ordered like ENationType.
            for (int i = 0; i < nguiWidget.selectPlayerPanel.Length; ++i)
                NGUITools.SetActive(nguiWidget.selectPlayerPanel[i].gameObject, i == (int)eNationType);


            RefreshPlayer(eNationType);
        }
    }

    /// <summary>
    /// Entries are added alternately at the front and the back, so the list grows outward from the
    /// middle. Example with table order A, B, C and then padding to 5: A gives [A], B gives [B, A],
    /// C gives [B, A, C], then filler at counts 4 and 5 gives [Y, B, A, C, Y].
    /// </summary>
    private void Init()
    {
        int[] halfCount = new int[3];

        foreach(System.Collections.Generic.KeyValuePair<string, stCharacterBasic> chars in DataManager.dicCharacterBasic)
        {
            int nation = (int)GetNaionType(chars.Value.strNation);

            // The list is created before the "Yubang" check, so a nation whose only table entries
            // are "Yubang" still gets an empty list that the padding loop can fill.
            if (listCharBasic[nation] == null)
                listCharBasic[nation] = new List<stCharacterBasic>();

            if (chars.Value.strID == "Yubang")
                continue;

            ++halfCount[nation];
            if (halfCount[nation] % 2 == 0)
                listCharBasic[nation].Insert(0, chars.Value);
            else
                listCharBasic[nation].Insert(listCharBasic[nation].Count, chars.Value);
        }

        for (int i = 0; i < 3; ++i)
        {
            // The count is negative or zero when a nation already has maxCharSlotCount or more
            // entries, and then the loop adds nothing.
            int count = maxCharSlotCount - listCharBasic[i].Count;
            for (int j = 0; j < count; ++j)
            {
                stCharacterBasic chars = new stCharacterBasic();
                chars.strID = "Yubang";
                chars.strDialogImage = "Dialog_Yubang";
                // halfCount continues from the table pass, so the filler keeps alternating sides
                // from where the real entries stopped.
                ++halfCount[i];
                if (halfCount[i] % 2 == 0)
                    listCharBasic[i].Insert(0, chars);
                else
                    listCharBasic[i].Insert(listCharBasic[i].Count, chars);
            }
        }
        
        InitSelectPanel();
        for (int i = 0; i < 3; ++i)
        {
            RefreshPlayer((ENationType)i);
        }

        nguiWidget.buyLimitAccountLabel.height = 40;
    }

    /// <summary>
    /// Called by dataMgr.LoadMob when a model prefab is ready. It instantiates the prefab, attaches
    /// a Player, caches it under prefabKey and flags Update to finish the setup. Dictionary.Add
    /// throws if prefabKey is already cached.
    /// </summary>
    public void LoadPlayerCallback(GameObject go, string prefabKey, string heroKey, GameObject parentObj, int nTownCode)
    {
        GameObject goPlayer = (GameObject)GameObject.Instantiate(go, Vector3.zero, Quaternion.identity);
        ms_Player = goPlayer.AddComponent<Player>();
        ms_Player.name = "MyPlayer_" + prefabKey;
        ms_Player.strCharKey = string.Empty;
        // Turns the model to a fixed yaw of 168 degrees about the vertical axis.
        ms_Player.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 168.0f, 0.0f));
        ms_Player.UpdateCharInfo(DataManager.selectCharacter);
        dicHeroModel.Add(prefabKey, ms_Player);
        bMeshChange = true;
    }
    
    /// <summary>
    /// Spawns one slot per list entry under that nation's panel. The centre index is floor(count /
    /// 2), so with 5 entries it is 2 and the x positions are -510, -340, 0, 340, 510 for the
    /// defaults of 170. The centre slot is made fully transparent.
    /// </summary>
    private void InitSelectPanel()
    {
        for (int i = 0; i < listCharBasic.Length; ++i)
        {
            if (listCharSlot[i] == null)
                listCharSlot[i] = new List<NGUICreateCharSlot>();

            nSelectedSlot[i] = Mathf.FloorToInt(listCharBasic[i].Count * 0.5f);
            for (int j = 0; j < listCharBasic[i].Count; ++j)
            {
                Vector3 localPosition;
                // Slots left of centre are pushed further left by centerWidth and slots right of
                // it further right, leaving a wider gap around the selected slot.
                if (j - nSelectedSlot[i] < 0)
                    localPosition = new Vector3(slotLength * (j - nSelectedSlot[i]) - centerWidth, 0f, 0f);
                else if (j - nSelectedSlot[i] > 0)
                    localPosition = new Vector3(slotLength * (j - nSelectedSlot[i]) + centerWidth, 0f, 0f);
                else
                    localPosition = new Vector3(slotLength * (j - nSelectedSlot[i]), 0f, 0f);

                var obj = NGUITools.AddChild(nguiWidget.selectPlayerPanel[i].gameObject, nguiWidget.createCharSlotPrefab);
                NGUICreateCharSlot charSlot = obj.GetComponent<NGUICreateCharSlot>();
                // Each slot is told its index j; OnClickCreateCharSlot compares that index with
                // nSelectedSlot to get the move distance.
                charSlot.SetInfo(j, listCharBasic[i][j], new NGUICreateCharSlot.OnClickCharacterSlot_Delegate(OnClickCreateCharSlot), false);
                charSlot.transform.localPosition = localPosition;

                if (listCharBasic[i][j].nCreateCharacterClose == 1)
                    charSlot.SetHide(true);
                else
                    charSlot.SetHide(false);


                if (listCharBasic[i][j].strID == "Yubang")
                    charSlot.EnableSilhouette(false);

                if (j == nSelectedSlot[i])
                    charSlot.SetAlpha(0f);

                listCharSlot[i].Add(charSlot);
            }
        }
    }

    /// <summary>
    /// Linear search for an exact match in closedCharacterList.
    /// </summary>
    private bool IsClosedCharacter(string hero)
    {
        for(int i=0; i<closedCharacterList.Length; ++i)
        {
            if (closedCharacterList[i] == hero)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Rebuilds the selected hero view for one nation. It hides the current model, builds a
    /// stCharacter from the centred entry, replaces it with the user's own copy when the key is
    /// already owned, and publishes it as DataManager.selectCharacter. It then reuses a cached
    /// model or starts an async load, and refreshes the labels and the action button.
    /// </summary>
    private void RefreshPlayer(ENationType type)
    {
        if (listCharBasic[(int)type] == null)
            return;

        if (ms_Player != null)
            ms_Player.gameObject.SetActive(false);

        stCharacter createChar = new stCharacter();

        // This indexes with the type parameter, so each call from Init gets its own nation.
        stCharacterBasic createCharBasic = listCharBasic[(int)type][nSelectedSlot[(int)type]];
        createChar.SetBasic(createCharBasic);

        int nGrade = createCharBasic.nGrade;
        createChar.nGrade = nGrade;
        foreach (stCharacter character in DataManager.userInfo.arrChar)
        {
            if (character.strKey == createChar.strKey)
            {
                createChar = character;
                break;
            }
        }

        // The stat labels below read DataManager.selectCharacter, so for owned heroes they show
        // the owned character's values, not the base entry's.
        DataManager.selectCharacter = createChar;

        if (dicHeroModel.ContainsKey(createChar.strKey))
        {
            ms_Player = dicHeroModel[createChar.strKey];
            ms_Player.gameObject.SetActive(true);
            bMeshChange = true;
        }
        else
        {
            // Models always load at the MaximumGrade setting, whatever the displayed grade. With
            // grade 3 the path is "Mob/<key>/<key>_parts_03", because D2 pads the number to two
            // digits.
            int createGrade = DataManager.GetETC("Account", "MaximumGrade");

            string strResourceName = "";
            strResourceName = string.Format("Mob/{0}/{0}_{1}{2:D2}", createChar.strKey, "parts_", createGrade);
            DataManager.DebugLog("Player::Init() strResourceName : " + strResourceName);
            // The load is asynchronous, so ms_Player stays null or hidden until LoadPlayerCallback
            // runs.
            MainController.dataMgr.LoadMob(strResourceName, createChar.strKey, string.Empty, null, 0, LoadPlayerCallback);
        }
        
        strHeroKey = createChar.strKey;

        NGUITools.SetActive(nguiWidget.buyCharPriceContainer.gameObject, true);
        NGUITools.SetActive(nguiWidget.createCharPriceContainer.gameObject, true);

        //capacity info
        nguiWidget.levelLabel.text = DataManager.TEXT("Lv.") + createCharBasic.nCreateLv.ToString();
        // The whole string, grade number included, is used as the localisation key.
        nguiWidget.gradeLabel.text = DataManager.TEXT("Grade "+ DataManager.selectCharacter.nGrade.ToString());
        nguiWidget.hpLabel.text = DataManager.selectCharacter.GetMaxHP().ToString();
        nguiWidget.attLabel.text = DataManager.selectCharacter.GetATT().ToString();
        nguiWidget.defLabel.text = DataManager.selectCharacter.GetDEF().ToString();

        nguiWidget.heroNameTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/UI_Name_" + createChar.strKey+"_Tw");
        // When no name image is found, the widget keeps its previous size.
        if (nguiWidget.heroNameTexture.mainTexture != null)
        {
            nguiWidget.heroNameTexture.width = nguiWidget.heroNameTexture.mainTexture.width;
            nguiWidget.heroNameTexture.height = nguiWidget.heroNameTexture.mainTexture.height;
        }
        nguiWidget.heroDescLabel.text = DataManager.TEXT(createChar.strKey + " Introduce");

        UIButton button;
        // Only the button for the current mode is enabled or disabled here.
        if (eMode == EMode.CREATION)
            button = nguiWidget.createCharButton;
        else
            button = nguiWidget.buyCharButton;

        button.isEnabled = true;

        // An already owned hero blocks the action and hides both price containers, whatever the
        // account level.
        foreach (stCharacter character in DataManager.userInfo.arrChar)
        {
            if (character.strKey == strHeroKey)
            {
                nguiWidget.buyLimitAccountLabel.text = DataManager.TEXT("Buy Complete");
                button.isEnabled = false;
                NGUITools.SetActive(nguiWidget.buyCharPriceContainer.gameObject, false);
                NGUITools.SetActive(nguiWidget.createCharPriceContainer.gameObject, false);
                break;
            }
        }

        if(button.isEnabled == true)
        {
            // The required level is the higher of the slot-count limit and the hero's own
            // requirement. Example: a next-slot limit of 10 and a hero requirement of 15 gives 15.
            int limit = Mathf.Max(GetLimitAccountLevel(), GetCharNeedAccountLevel(createCharBasic));

            if(DataManager.userInfo.accountLevel < limit)
            {
                nguiWidget.buyLimitAccountLabel.text = string.Format(DataManager.TEXT("Need Account Level {0}"), limit);
                button.isEnabled = false;
            }
            else
            {
                nguiWidget.buyLimitAccountLabel.text = string.Empty;
                button.isEnabled = true;
            }
        }
    }

    /// <summary>
    /// CharacterNeedAccountLv is indexed by how many characters the user owns, and falls back to
    /// the last entry once ownership reaches the list length. Example: list [1, 10, 20] with 1
    /// owned gives 10, and with 5 owned gives 20.
    /// </summary>
    private int GetLimitAccountLevel()
    {
        int limit = 0;
        
        List<int> charNeedAccountLevelList = DataManager.GetETC<int>("Account", "CharacterNeedAccountLv");

        if (DataManager.userInfo.arrChar.Count < charNeedAccountLevelList.Count)
            limit = charNeedAccountLevelList[DataManager.userInfo.arrChar.Count];
        else
            limit = charNeedAccountLevelList[charNeedAccountLevelList.Count - 1];

        return limit;
    }

    private int GetCharNeedAccountLevel(stCharacterBasic charInfo)
    {
        return charInfo.nNeedAccountLevel;
    }
    
    /// <summary>
    /// Maps the exact, case-sensitive codes to the three nations; anything else yields eNT_MAX.
    /// </summary>
    private ENationType GetNaionType(string UnitType)
    {
        ENationType type = ENationType.eNT_MAX;

        if (UnitType == "WI")
            type = ENationType.eNT_Wei;
        else if (UnitType == "CHOCK")
            type = ENationType.eNT_Shu;
        else if (UnitType == "OH")
            type = ENationType.eNT_Wu;

        return type;
    }

    /// <summary>
    /// Coroutine that moves the row one slot per step, |moveCount| times. Each step snaps the old
    /// centre slot to ±centerWidth and moves nSelectedSlot one place. It then eases every slot by
    /// slotLength over slotMoveDelta seconds, fading the old centre in and the new one out. After
    /// the last step the player view refreshes and input is unblocked.
    /// </summary>
    IEnumerator MoveSlot(int moveCount, NGUICreateCharSlot selectedCharSlot)
    {
        int type = (int)GetNaionType(selectedCharSlot.bOver.strUnitType);

        for (int j = 0; j < System.Math.Abs(moveCount); ++j)
        {
            int prevSelectedSlot = nSelectedSlot[type];

            float curTweenValue = 0.0f;
            // A negative count means a slot left of centre was clicked, so the row shifts right
            // (+1). A positive count shifts it left (-1).
            if (moveCount < 0)
            {
                curTweenValue = 1f;
                listCharSlot[type][nSelectedSlot[type]].transform.localPosition = new Vector3(centerWidth, 0f, 0f);
                --nSelectedSlot[type];
            }
            else
            {
                curTweenValue = -1f;
                // Example with 5 slots and the centre at 2, clicking slot 3: slot 2 snaps to -170
                // and the row moves left 170, ending at -680, -510, -340, 170, 340. Slot 3 ends at
                // 170, but its alpha is 0, and the next step snaps it before moving.
                listCharSlot[type][nSelectedSlot[type]].transform.localPosition = new Vector3(-centerWidth, 0f, 0f);
                ++nSelectedSlot[type];
            }

            // Start positions are captured after the snap, so each frame sets an absolute position
            // from them instead of adding offsets.
            float[] curOrg = new float[listCharSlot[type].Count];
            for (int i = 0; i < listCharSlot[type].Count; ++i)
            {
                curOrg[i] = listCharSlot[type][i].transform.localPosition.x;
            }

            float startTime = MainController.curTime;
            float percent = 0.0f;

            // percent is clamped to exactly 1, so the loop always renders one final frame at the
            // end position before exiting.
            while (percent != 1f)
            {
                percent = (MainController.curTime - startTime) / slotMoveDelta;

                if (percent > 1f)
                    percent = 1f;

                float interpolationValue = TweenFunc(0f, slotLength, percent);
                for (int i = 0; i < listCharSlot[type].Count; i++)
                {
                    listCharSlot[type][i].transform.localPosition = new Vector3(curOrg[i] + interpolationValue * curTweenValue, 0f, 0f);

                    if (i == prevSelectedSlot)
                        listCharSlot[type][i].SetAlpha(percent);
                    else if (i == nSelectedSlot[type])
                        listCharSlot[type][i].SetAlpha(1f - percent);
                }
                yield return null;
            }
        }
        RefreshPlayer((ENationType)type);
        NGUITools.SetActive(nguiWidget.uiCollider.gameObject, false);
    }
    
    /// <summary>
    /// Quadratic ease-in-out from start to end over time 0 to 1. With 0 to 170: 0.25 gives 21.25,
    /// 0.5 gives 85 and 1 gives 170.
    /// </summary>
    float TweenFunc(float start, float end, float time)
    {
        time /= 0.5f;
        end -= start;
        if (time < 1f) return end * 0.5f * time * time + start;
        --time;
        return -end * 0.5f * (time * (time - 2f) - 1f) + start;
    }

    /// <summary>
    /// Same gold price rule as the gold branch of GetNeedBuyCharType, without the range check on
    /// the owned count.
    /// </summary>
    private int GetNeedBuyCharGold()
    {
        List<int> needBaseGold = DataManager.GetETC<int>("Account", "CharacterNeedGold");
        int buyCharCount = DataManager.userInfo.arrChar.Count;
        int curBuyCharBasePrice = 0;

        stCharacterBasic charBasic;
        if (DataManager.GetBasicCharacter(ms_Player.ctCharTable.strCharKey, out charBasic))
            curBuyCharBasePrice = (charBasic.CreateNeedGold == 0) ? needBaseGold[buyCharCount] : charBasic.CreateNeedGold;

        return curBuyCharBasePrice;
    }

    /// <summary>
    /// Picks the currency by how many characters the user owns. While the owned count is below the
    /// CharacterNeedGold length, the price is gold at that index. Otherwise it is ruby at the count
    /// minus that length (3 gold entries and 4 owned gives index 1). A non-zero CreateNeedGold on
    /// the hero overrides the table in both branches, and a failed lookup yields 0.
    /// </summary>
    private int GetNeedBuyCharType()
    {
        nguiWidget.createCharButtonLabel.text = DataManager.TEXT("Buy Character");
        List<int> needBaseGold = DataManager.GetETC<int>("Account", "CharacterNeedGold");
        int curBuyCharBasePrice = 0;
        int buyCharCount = DataManager.userInfo.arrChar.Count;
        if (needBaseGold.Count > buyCharCount)
        {
            nNeedBuyCharType = 0;
            stCharacterBasic charBasic;
            if (DataManager.GetBasicCharacter(ms_Player.ctCharTable.strCharKey, out charBasic))
                curBuyCharBasePrice = (charBasic.CreateNeedGold == 0) ? needBaseGold[buyCharCount] : charBasic.CreateNeedGold;

            nguiWidget.buyCharTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Gold");
        }
        else
        {
            nNeedBuyCharType = 1;
            buyCharCount -= needBaseGold.Count;
            List<int> needJewel = DataManager.GetETC<int>("Account", "CharacterNeedJewel");
            stCharacterBasic charBasic;
            if (DataManager.GetBasicCharacter(ms_Player.ctCharTable.strCharKey, out charBasic))
                curBuyCharBasePrice = (charBasic.CreateNeedGold == 0) ? needJewel[buyCharCount] : charBasic.CreateNeedGold;

            nguiWidget.buyCharTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");
        }

        nNeedBuyCharPrice = curBuyCharBasePrice;
		return curBuyCharBasePrice;
    }
    
    /// <summary>
    /// The collider blocks further clicks during the slide, and MoveSlot turns it off when done. An
    /// unknown nation turns it off at once and does nothing more.
    /// </summary>
    private void OnClickCreateCharSlot(NGUICreateCharSlot slot)
    {
        NGUITools.SetActive(nguiWidget.uiCollider.gameObject, true);

        int type = (int)GetNaionType(slot.bOver.strUnitType);

        if (type == (int)ENationType.eNT_MAX)
        {
            NGUITools.SetActive(nguiWidget.uiCollider.gameObject, false);
            return;
        }

        // The signed distance from the centre becomes MoveSlot's step count and direction.
        int dir = slot.nSlotIndex - nSelectedSlot[type];
        if (dir != 0)
        {
            StartCoroutine(MoveSlot(dir, slot));
        }
    }

    /// <summary>
    /// Only the hero's own account-level rule is rechecked here; the slot-count limit is enforced
    /// by RefreshPlayer disabling the button. Creation mode sends the request without a currency
    /// check, while management mode checks gold or ruby against nNeedBuyCharPrice first.
    /// </summary>
    public void OnClickCreaetCharacter(GameObject go)
    {
        stCharacterBasic character;
        if(!DataManager.GetBasicCharacter(strHeroKey, out character))
        {
            DataManager.DebugLogError("Character key not founds. = " + strHeroKey);
            return;
        }

        if(DataManager.userInfo.accountLevel < (int)character.nNeedAccountLevel)
        {
            string title = DataManager.TEXT("Buy Character");
            string message = DataManager.TEXT("Not enough account level.");
            NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
            return;
        }

        if (eMode == EMode.CREATION)
        {
            EnableTutorialDescription(false);
            NGUITools.SetActive(nguiWidget.uiCollider.gameObject, true);
            NGUITools.SetActive(nguiWidget.backButton.gameObject, false);
            // The wait screen is closed by CreateCharCallback on every path that reaches it,
            // including server errors.
            NGUIWaitScreen.Begin();
            MainController.dataMgr.SCV_ReqCreateCharacter(strHeroKey, CreateCharCallback);
        }
        else
        {
            ENationType type = GetNaionType(character.strNation);
            if (type == ENationType.eNT_MAX)
            {
                DataManager.DebugLogError("Character nation not founds. = " + character.strNation);
                return;
            }

            if (nNeedBuyCharType == 0)
            {
                if (DataManager.userInfo.gold < nNeedBuyCharPrice)
                {
                    string title = DataManager.TEXT("Buy Character");
                    string message = DataManager.TEXT("Not enough gold.");
                    NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
                    return;
                }
                else
                {
                    NGUIWaitScreen.Begin();
                    MainController.dataMgr.SCV_ReqCreateCharacter(strHeroKey, CreateCharCallback);
                }
            }
            else
            {
                if (DataManager.userInfo.ruby < nNeedBuyCharPrice)
                {
                    string title = DataManager.TEXT("Buy Character");
                    string message = DataManager.TEXT("Not enough ruby.");
                    NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
                    return;
                }
                else
                {
                    NGUIWaitScreen.Begin();
                    MainController.dataMgr.SCV_ReqCreateCharacter(strHeroKey, CreateCharCallback);
                }
            }
        }
    }
    
    public void OnClickClose(GameObject go)
    {
        OnFinisheCameraMove();
    }

    /// <summary>
    /// Returns at once while the account owns no characters. If Setup created the camera markers,
    /// it tweens the camera back to the main pose and leaves when that tween ends. Otherwise it
    /// plays the hero's appear voice and animation, zooms and lifts the camera, and slides and
    /// fades the four UI containers off screen. It leaves after a fixed 3.5 second delay.
    /// </summary>
    private void CloseWithTween()
    {
        if (DataManager.userInfo.arrChar.Count == 0)
            return;

        for (int i = 0; i < nguiWidget.selectPlayerPanel.Length; ++i)
            NGUITools.SetActive(nguiWidget.selectPlayerPanel[i].gameObject, false);

        if (goSelectCharCamPos != null)
        {
            float duration = 2f;
            UITweener tw = TweenTransform.Begin(camChar.gameObject, duration, goSelectCharCamPos.transform, goMainCharCamPos.transform);
            tw.method = UITweener.Method.easeInSine;
            EventDelegate onFinished = new EventDelegate(this, "OnFinisheCameraMove");
            // oneShot removes the delegate after it fires once, so the tween can't trigger the
            // scene exit twice.
            onFinished.oneShot = true;
            tw.AddOnFinished(onFinished);
        }
        else
        {
            float voiceTime = ms_Player.PlayAppearVoice();
            ms_Player.anim[0].Play(Attacker.STATE_NAME_APPEAR);

            // Durations follow the voice length. With a 3 second voice the zoom takes 4 s, the
            // lift 3 s, the container slides 2 s and the fades 1.9 s.
            UITweener tw = TweenFOV.Begin(camChar.gameObject, voiceTime + 1f, 23f);
            tw.method = UITweener.Method.easeInOutSine;
            Vector3 pos = camChar.transform.localPosition;
            tw = TweenPosition.Begin(camChar.gameObject, voiceTime, new Vector3(pos.x, pos.y + 0.1f, pos.z));
            tw.method = UITweener.Method.clerp;

            UIWidget container = nguiWidget.TabContainer;
            pos = container.transform.localPosition;
            tw = TweenPosition.Begin(container.gameObject, voiceTime - 1f, new Vector3(pos.x, pos.y + 500f, pos.z));
            tw.method = UITweener.Method.easeInExpo;
            TweenAlpha.Begin(container.gameObject, voiceTime - 1.1f, 0f);

            container = nguiWidget.ButtonContainer;
            pos = container.transform.localPosition;
            tw = TweenPosition.Begin(container.gameObject, voiceTime - 1f, new Vector3(pos.x, pos.y - 500f, pos.z));
            tw.method = UITweener.Method.easeInExpo;
            TweenAlpha.Begin(container.gameObject, voiceTime - 1.1f, 0f);

            container = nguiWidget.LeftCharContainer;
            pos = container.transform.localPosition;
            tw = TweenPosition.Begin(container.gameObject, voiceTime - 1f, new Vector3(pos.x - 1000f, pos.y, pos.z));
            tw.method = UITweener.Method.easeInExpo;
            TweenAlpha.Begin(container.gameObject, voiceTime - 1.1f, 0f);

            container = nguiWidget.RightCharContainer;
            pos = container.transform.localPosition;
            tw = TweenPosition.Begin(container.gameObject, voiceTime - 1f, new Vector3(pos.x + 1000f, pos.y, pos.z));
            tw.method = UITweener.Method.easeInExpo;
            TweenAlpha.Begin(container.gameObject, voiceTime - 1.1f, 0f);

            // The exit delay is attached to RightCharContainer, the last container assigned above,
            // and doesn't depend on the voice length.
            tw = TweenDelay.Begin(container.gameObject, 3.5f);
            EventDelegate onFinished = new EventDelegate(this, "OnFinisheCameraMove");
            onFinished.oneShot = true;
            tw.AddOnFinished(onFinished);
        }
    }

    /// <summary>
    /// Does nothing while the account owns no characters, so a new player can't leave creation
    /// without one. Otherwise it destroys every cached hero model, frees unused assets and returns
    /// to the previous scene, or to the lobby if there is none.
    /// </summary>
    private void OnFinisheCameraMove()
    {
        if (DataManager.userInfo.arrChar.Count == 0)
            return;

        foreach (System.Collections.Generic.KeyValuePair<string, Player> each in dicHeroModel)
        {
            if (each.Value == null)
            {
                continue;
            }

            UnityEngine.Object.DestroyImmediate(each.Value.gameObject);
        }
        dicHeroModel.Clear();

        // Runs after the models are destroyed so their now-unreferenced assets can be unloaded.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        if (parentController == null || !parentController.ReturnPrevScene())
        {
            NextScene(E_SCENE.eSCENE_LOBBY, 0);
        }
    }

    /// <summary>
    /// Handles the create reply. Network errors and error codes both re-enable input and restore
    /// the mode's UI. On success the locally stored currency is reduced by the stored price, the
    /// top bar refreshes, the reply goes to SCV_CreateCharData and the exit sequence starts.
    /// </summary>
    public void CreateCharCallback(WWWProxy proxy)
    {
        NGUIWaitScreen.End();

        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>CreateCharCallback : Server Error</color>");

            NGUITools.SetActive(nguiWidget.uiCollider.gameObject, false);
            RefreshMode();
            return;
        }

        if (proxy.isDone == false)
            return;

        DataManager.DebugLog("CreateCharCallback : " + proxy.text);

        // The reply is comma separated once trailing newlines are trimmed; the first field holds
        // the result code, and int.Parse throws if it isn't numeric.
        string[] arrResult = proxy.text.Trim(new char[] { '\n' }).Split(',');
        int returnValue = int.Parse(DataManager.strParseValue(arrResult[0], "result"));

        DataManager.DebugLog("nValue : " + returnValue);

        E_ERROR_TYPE errorType = (E_ERROR_TYPE)returnValue;

        if (errorType == E_ERROR_TYPE.SUCCESS)
        {
            // The deduction uses the type and price last set by GetNeedBuyCharType. Both stay at 0
            // if that method never ran, so nothing is deducted then.
            if (nNeedBuyCharType == 0)
                DataManager.userInfo.gold -= nNeedBuyCharPrice;
            else
                DataManager.userInfo.ruby -= nNeedBuyCharPrice;

            if(NGUITopContainer.ms_cInstance != null)
            {
                NGUITopContainer.ms_cInstance.Refresh();
            }

            // Checked before SCV_CreateCharData processes the reply, so the count still reflects
            // the characters owned before this creation; the event is sent when that count is
            // zero.
            if (DataManager.userInfo.arrChar.Count == 0)
                IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("FirstCreateCharacter");

            MainController.dataMgr.SCV_CreateCharData(proxy.text.Trim(new char[] { '\n' }));
            CloseWithTween();
        }
        else
        {
            NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
            NGUITools.SetActive(nguiWidget.uiCollider.gameObject, false);
            RefreshMode();
            return;
        }
    }

    /// <summary>
    /// Leaves this scene the same way OnFinisheCameraMove does, without the owned-character check
    /// or model cleanup, then opens character creation from the tutorial manager's lobby.
    /// TutorialUIManager.instance and its lobbyScene must be set.
    /// </summary>
    public void GotoHerosScene_Tutorial()
    {
        if (parentController == null || !parentController.ReturnPrevScene())
        {
            NextScene(E_SCENE.eSCENE_LOBBY, 0);
        }

        LobbyScene lobby = TutorialUIManager.instance.lobbyScene;
        lobby.GotoCreateChar(null);
    }
}
