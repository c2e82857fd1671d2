/*
 * Runs the guild dominion map screen: it loads a 3D map level, ties each "Map_NN" land mesh to a
 * reward marker, and lets the player tap lands to open info, gift or war popups. Once the level is
 * loaded, OnStart asks the server for land info, and the reply picks an EMode. Each SetMode call
 * redraws the notice text, the land colours and the markers, and the mode decides what PickLand
 * does on a tap. Further server calls change land owners, sign the guild up, start a war, read war
 * state and fetch results; each parses a JSON reply whose "result" field becomes an E_ERROR_TYPE.
 * Popups go onto popupStack, and OnPopupClose pops and destroys the top one, then lowers the lands
 * once the stack is empty.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class GuildDominionScene3D : UIController
{
    /// <summary>
    /// Inspector bundle for the scene. The colours are applied to land materials by
    /// RefreshMapColor, most popup prefabs are instantiated under infoBoxContainer and pushed on
    /// popupStack, and the Effect* objects carry the win and lose sequence.
    /// </summary>
    [System.Serializable]
    public class NGUIWidget
    {
        /// <summary>
        /// Base tint that RefreshMapColor first gives every land in every mode except
        /// UNSELECTABLE_CAPITAL, before the capital, owned and attackable lands are painted over
        /// it.
        /// </summary>
        public Color dominionNormarColor;
        /// <summary>
        /// Tint for guild-owned lands whose owner UID is someone other than the local player.
        /// </summary>
        public Color dominionOccupiedColor;
        /// <summary>
        /// Tint for the land whose number equals guildMap.guildMemberCapitalIndex_, applied only
        /// when that index is above zero.
        /// </summary>
        public Color dominionCapitalColor;
        /// <summary>
        /// Tint for every index in attackableLandIndex while the mode is SELECT_BATTLE; each of
        /// those lands also gets a ping-pong TweenColor.
        /// </summary>
        public Color dominionInvasionColor;
        /// <summary>
        /// In UNSELECTABLE_CAPITAL all 40 lands get this colour and nothing is painted over it.
        /// </summary>
        public Color dominionDisableColor;
        public Color dominionSelectedColor;
        /// <summary>
        /// Tint for a guild-owned, non-capital land whose ownerUID_ equals the local player's UID.
        /// </summary>
        public Color dominionMyLandColor;

        public GameObject topContaninerPrefab;
        /// <summary>
        /// InitUIObject destroys any existing NGUIBroadCast instance and then adds a fresh copy of
        /// this prefab under the UI root.
        /// </summary>
        public UIWidget broadCastPrefab;
        public UICamera uiCamera;
        /// <summary>
        /// Parent object for the capital, land, gift, buff, notice, list and tactics popups.
        /// </summary>
        public UIWidget infoBoxContainer;
        public UITexture noticeTexture;
        public UILabel noticeLabel;
        public UILabel tipLabel;
        public UIButton troopsSettingButton;
        public UIButton noticeButton;
        public GameObject landListPopupPrefab;
        public GameObject giftLandPopupPrefab;
        public GameObject buffPopupPrefab;
        public GameObject noticePopupPrefab;
        public GameObject capitalPopupPrefab;
        public GameObject landPopupPrefab;
        public GameObject tacticsPrefab;
        public GameObject dominionLandRewardPrefab;
        public GameObject dominionResultPrefab;
        /// <summary>
        /// OnStart hides this button. It is shown again only when the war info reply has state 2, a
        /// land index that exists in the land table, and the player in one of the guild's squads.
        /// </summary>
        public UIButton enterGuildWarButton;
        /// <summary>
        /// Hidden while the win or lose effect plays, and shown again by ResultPopupClose once the
        /// result popup is closed through OnPopupClose.
        /// </summary>
        public UIRect uiroot;
        public UITexture EffectBG;
        public UIPanel EffectPanel;
        /// <summary>
        /// Container for the loaded win or lose effect; its children are cleared before a new
        /// effect is added and again in DestroyFX.
        /// </summary>
        public UIWidget EffectPlace;
        public GameObject winFX;
        public GameObject loseFX;
    }

    /// <summary>
    /// Optional per-map overrides that OnLoadBGComplete applies after the level loads: a
    /// replacement lightmap, a land material copied for each land, a water material, a cloud
    /// particle texture and the fog colour.
    /// </summary>
    [System.Serializable]
    public class Dominion3DMapData
    {
        public Texture2D lightMap;
        public Material landMaterial;
        public Material waterMaterial;
        public Texture2D cloudTexture;
        public Color fogColor;

    }

    /// <summary>
    /// Screen state. SELECT_CAPITAL comes from a NO_CORPS_LAND reply, GUILD_SIGNUP_READY and
    /// GUILD_SIGNUP_CLOSE come from guildWarApplyTime_ being 1 or not, and GUILD_SIGNUP_COMPLETE
    /// follows a submit or an owned land whose apply time is not 2. SELECT_BATTLE and BATTLE come
    /// from the war state. The mode picks the PickLand branch, the notice text and the land
    /// colours.
    /// </summary>
    public enum EMode
    {
        UNSELECTABLE_CAPITAL = 0,
        SELECT_CAPITAL,
        GUILD_SIGNUP_CLOSE,
        GUILD_SIGNUP_READY,
        GUILD_SIGNUP_COMPLETE,
        SELECT_BATTLE,
        BATTLE
    }

    public const int TOP_PACK_WINDOW_DEPTH = -100;
    /// <summary>
    /// Land number from the last tap, shared by StartGuildWar, RequestAddFirstCorpsLand and the
    /// popup refresh after a buff. It is static, so it keeps its value across instances, and it is
    /// -1 until the first pick.
    /// </summary>
    public static int selectedLandIndex = -1;

    // const
    const int DOMINION_MAP_MAX = 40;
    /// <summary>
    /// World Y height a picked land rises to in MoveUpLand. MoveDownAllLand and OnSelectedLand
    /// return lands to Y 0.
    /// </summary>
    const float DOMINION_LAND_MOVE_Y = 8.0f;

    /// <summary>
    /// Resource name passed to PlayBGMInResource. OnStart compares the playing file against
    /// "BGM/DominionLand" so the track is not restarted when it is already playing.
    /// </summary>
    public const string BGMSTR = "DominionLand";

    // UI
    protected LoadingUI loaderUI;

    protected GameObject rootObject;
    protected GameObject mapObject;
    protected Camera mainCamera;

    protected DominionSceneCamera dominionCamera;

    /// <summary>
    /// Popups in the order they were opened; the top one is closed by Escape or by a popup's close
    /// delegate. A non-empty stack blocks keyboard and scroll zoom as well as drag, two-finger and
    /// pinch input.
    /// </summary>
    private Stack<TKPopup> popupStack = new Stack<TKPopup>();

    /// <summary>
    /// Land meshes indexed by land number minus one, filled by InitDominionMap from the two digits
    /// in each child's name.
    /// </summary>
    private Transform[] dominionMapTransform;
    /// <summary>
    /// One reward marker per land, parented under that land's mesh so it rises and falls with it.
    /// </summary>
    protected GameObject[] dominionMapReward;

    /// <summary>
    /// Tap state. m_bIsTouching is set on a press that is not part of a drag or multi-touch, and a
    /// release counts as a tap only if it is still set. Drag and two-finger starts clear it.
    /// </summary>
    protected bool m_bIsTouching;
    protected bool m_bIsDraging;
    protected bool m_bIsMultiTouching;
    protected bool isPopupMove;
    /// <summary>
    /// True while the OnSelectedLand animation runs; presses, zoom and drag input are ignored until
    /// it clears.
    /// </summary>
    protected bool isWindowMove;

    protected EMode m_mode;

    private NGUIGuildDominionGiftLand popupGiftLand;
    private NGUIGuildDominionCapital popupGuildCapital;
    private NGUIGuildDominionLand popupGuildLand;
    private NGUIGuildDominionLandList popupGuildLandList;
    private NGUIGuildWarTroopsHeroSelect popupTroopsHeroSelect;
    private NGUIGuildWarBattleDominionResult popupGuildResult;

    /// <summary>
    /// Guild land state: the owned lands (landOwner_), the capital index, the war apply time, the
    /// submit time and the notice. It is refilled by ParseSCV from each land-related server reply.
    /// </summary>
    private stGuildDominion guildMap;
    /// <summary>
    /// Filled by RewardCorpsLandWarCallback and handed to the result popup through SetInfo.
    /// </summary>
    private stRewardResult rewardResult;
    /// <summary>
    /// Land numbers the guild may attack, added to by MakeInvasionLandIndex. PickLand checks this
    /// set, and RefreshMapColor paints and pulses these lands in SELECT_BATTLE.
    /// </summary>
    protected HashSet<int> attackableLandIndex = new HashSet<int>();

    /// <summary>
    /// Land taken from the war info "landIndex" in state 2. It is reset to 0 before each war info
    /// request, and RefreshDominionLandReward shows the under-attack marker on the land with this
    /// number.
    /// </summary>
    private int capitalLandIndex;
    /// <summary>
    /// Sum of totalTroopCount over the opposing squad that shares the player's squad index;
    /// EnterGuildWar refuses to continue when it is 0 or less.
    /// </summary>
    private int enemyTroopsCount;

    /// <summary>
    /// False before the first SetMode and in UNSELECTABLE_CAPITAL, and true in every other mode;
    /// while false, taps on the map are ignored.
    /// </summary>
    private bool m_bDominionView;
    /// <summary>
    /// Set when reward rows arrive. It blocks map taps and camera input until ResultPopupClose
    /// clears it, which OnPopupClose calls when this flag is set.
    /// </summary>
    private bool isResultPopup;

    /// <summary>
    /// The "State" value from the war info reply, or 0 when the key is absent.
    /// OnClickGetLand_GiftLandPopup treats -1 and 1 differently from the other values.
    /// </summary>
    private int guildWarState;

    /// <summary>
    /// Replaced with the player's own entry when the UID is found in MySquad. An empty PlayerUID
    /// therefore means the player is in no squad, and EnterGuildWar returns without a message.
    /// </summary>
    private stSquadMember mySquadMember = new stSquadMember();

    public NGUIWidget m_nguiWidget;
    public Dominion3DMapData m_guildMap3dData;

    /// <summary>
    /// Checks run in this order: the player belongs to a squad, the player's troops are above zero,
    /// and the enemy's troops are above zero. Only then does it go to the tactics scene. Each
    /// failed troop check shows a confirm box whose button closes the top popup.
    /// </summary>
    private void EnterGuildWar()
    { 
        if (string.IsNullOrEmpty(mySquadMember.PlayerUID))
            return;

        if (mySquadMember.totalTroopCount <= 0)
        {
            // 아군 유저가 병력이 없다
            string strTitle = DataManager.TEXT("Notice_title");
            string strContent = DataManager.TEXT("CorpsWar My Troop Annihilation");

            NGUIMessageBox Message = NGUIMessageBox.CreateMessageBox(strTitle, strContent, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            Message.registerEvent(null, null, new EventDelegate(() => { OnPopupClose(); }), null);
            return;
        }

        if (enemyTroopsCount <= 0)
        {
            // 적군 유저가 병력이 없다
            string strTitle = DataManager.TEXT("Notice_title");
            string strContent = DataManager.TEXT("CorpsWar Enemy Troop Annihilation");

            NGUIMessageBox Message = NGUIMessageBox.CreateMessageBox(strTitle, strContent, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            Message.registerEvent(null, null, new EventDelegate(() => { OnPopupClose(); }), null);
            return;
        }

        GoTacticsScene();
    }

    /// <summary>
    /// Subscribes to the static TouchEventHandler events. OnEnable and OnDisable pair this with
    /// UnregisterTouchEvent, so a disabled scene stops receiving input, and each handler is
    /// attached once per enable.
    /// </summary>
    private void RegisterTouchEvent()
    {
        TouchEventHandler.onTouchDownHandler += OnTouchDown;
        TouchEventHandler.onTouchUpHandler += OnTouchUp;

        TouchEventHandler.onMouse1DownHandler += OnMouse1Down;
        TouchEventHandler.onMouse1UpHandler += OnMouse1Up;

        TouchEventHandler.onDraggingStartHandler += OnDraggingStart;
        TouchEventHandler.onDraggingEndHandler += OnDraggingEnd;
        TouchEventHandler.onDraggingHandler += OnDragging;

        TouchEventHandler.onDualFingerStartHandler += OnDualFingerStart;
        TouchEventHandler.onPinchHandler += OnPinch;
        TouchEventHandler.onDualFingerEndHandler += OnDualFingerEnd;
    }

    private void UnregisterTouchEvent()
    {
        TouchEventHandler.onTouchDownHandler -= OnTouchDown;
        TouchEventHandler.onTouchUpHandler -= OnTouchUp;

        TouchEventHandler.onMouse1DownHandler -= OnMouse1Down;
        TouchEventHandler.onMouse1UpHandler -= OnMouse1Up;

        TouchEventHandler.onDraggingStartHandler -= OnDraggingStart;
        TouchEventHandler.onDraggingEndHandler -= OnDraggingEnd;
        TouchEventHandler.onDraggingHandler -= OnDragging;

        TouchEventHandler.onDualFingerStartHandler -= OnDualFingerStart;
        TouchEventHandler.onPinchHandler -= OnPinch;
        TouchEventHandler.onDualFingerEndHandler -= OnDualFingerEnd;
    }


    /// <summary>
    /// Passes chat data on to the gift land popup while one is referenced; otherwise the data is
    /// dropped.
    /// </summary>
    public void OnChatReceive(string strData)
    {
        if (popupGiftLand != null)
            popupGiftLand.OnChatReceive(strData);
    }

    /// <summary>
    /// Resets the tactics squad index to -1 so later code can tell "not found" apart. InitUIObject
    /// must run before LoadDominionScene, because it creates the loaderUI that performs the async
    /// level load.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        GuildWarTactics.selectedSquadIndex = -1;
        InitLocalize();

        InitUIObject();

        LoadDominionScene();
    }

    private void OnEnable()
    {
        RegisterTouchEvent();

    }

    private void OnDisable()
    {
        UnregisterTouchEvent();

    }

    /// <summary>
    /// Escape is ignored while the wait screen is up. Otherwise it closes one layer per press, in
    /// priority order: message box, chat, troop select popup, lobby back handling, the top stacked
    /// popup, the shop, and finally leaving the scene.
    /// </summary>
    private void Update()
    {
        // check key Event
        if (!NGUIWaitScreen.IsWait() && Input.GetKeyDown(KeyCode.Escape))
        {
            if (NGUIMessageBox.IsShowMessageBox())
            {
                NGUIMessageBox.CloseCurrentMessageBox();
                return;
            }

            if (MainController.m_cNGUIChat != null && MainController.m_cNGUIChat.gameObject.activeSelf)
            {
                MainController.HideChatBox();
                return;
            }

            if (popupTroopsHeroSelect != null)
            {
                popupTroopsHeroSelect.OnClickBackButton(null);
                return;
            }

            // The cast to LobbyScene is safe only because the parent reported itself as the lobby
            // scene type; if the lobby handles the back press, nothing else is closed.
            if (parentController != null && parentController.GetSceneType() == E_SCENE.eSCENE_LOBBY)
            {
                LobbyScene lobby = (LobbyScene)parentController;
                if (lobby.OnClickBackButton())
                    return;
            }

            if (popupStack.Count > 0)
            {
                OnPopupClose();
                return;
            }

            if (NGUITopContainer.ms_cInstance != null && NGUITopContainer.ms_cInstance.IsShopSceneEnable())
            {
                NGUITopContainer.ms_cInstance.OnCloseShopScene();
                return;
            }

            OnClickBack();
        }

        // Zoom from the keypad or scroll wheel is allowed only with no message box, no stacked
        // popup and no land animation. A positive wheel value zooms in, a negative one zooms out.
        if (!NGUIMessageBox.IsShowMessageBox() && popupStack.Count == 0 && !isWindowMove)
        {
            // zoom camera
            if (Input.GetKey(KeyCode.KeypadPlus) || Input.GetAxis("Mouse ScrollWheel") > 0)
            {
                dominionCamera.ZoomIn();
            }
            else if (Input.GetKey(KeyCode.KeypadMinus) || Input.GetAxis("Mouse ScrollWheel") < 0)
            {
                dominionCamera.ZoomOut();
            }
        }
    }

    /// <summary>
    /// While the guild waits in GUILD_SIGNUP_COMPLETE, this polls the server date. Once the date is
    /// past submitTime_, it forces apply time 2 and switches to SELECT_BATTLE; because the mode
    /// changes, the check fires once.
    /// </summary>
    private void LateUpdate()
    {
        if (m_mode == EMode.GUILD_SIGNUP_COMPLETE)
        {
            if (DataManager.serverTodayDate > guildMap.submitTime_)
            {
                guildMap.guildWarApplyTime_ = 2;
                SetMode(EMode.SELECT_BATTLE);
            }
        }
    }

    #region Button click event
    /// <summary>
    /// Called from OnLoadBGComplete after the map is ready. It keeps the current BGM if it is
    /// already playing, draws markers with the capital index reset to 0 so no castle shows before
    /// server data arrives, hides the enter button and requests land info.
    /// </summary>
    public void OnStart()
    {
        string bgm = "BGM/DominionLand";

        if (!MainController.soundMgr.IsPlayingBGM() || MainController.soundMgr.GetBGMFileName() != bgm)
        {
            MainController.soundMgr.PlayBGMInResource(BGMSTR, true);
        }

        RefreshDominionLandReward();

        guildMap.guildMemberCapitalIndex_ = 0;

        if (m_nguiWidget.enterGuildWarButton != null)
        {
            NGUITools.SetActive(m_nguiWidget.enterGuildWarButton.gameObject, false);
        }

        RequestLandInfo();
    }

    private void OnStartSelectLandAnimation(int landIndex)
    { 
    }

    /// <summary>
    /// Runs after the raise animation and the 0.5 second wait in OnSelectedLand, so the popup opens
    /// once the land has risen.
    /// </summary>
    private void OnEndSelectLandAnimation(int landIndex)
    {
        PickLand(landIndex);
    }

    /// <summary>
    /// Branches on mode. In UNSELECTABLE_CAPITAL it only closes the top popup. In SELECT_CAPITAL it
    /// asks yes/no, and yes claims the land as the first capital. In other modes it opens the
    /// capital popup, an owned land popup, a war prompt for attackable lands, or a read-only info
    /// popup.
    /// </summary>
    public void PickLand(int landIndex)
    {
        selectedLandIndex = landIndex;

        if (m_mode == EMode.UNSELECTABLE_CAPITAL)
        {
            OnPopupClose();
        }
        else if (m_mode == EMode.SELECT_CAPITAL)
        {
            string strTitle = DataManager.TEXT("Notice_title");
            string strContent = DataManager.TEXT("GuildDominion_SelectThisCapital?");

            NGUIMessageBox Message = NGUIMessageBox.CreateMessageBox(strTitle, strContent, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);

            Message.registerEvent(new EventDelegate(() => { RequestAddFirstCorpsLand(); }),
                new EventDelegate(() => { OnPopupClose(); }),
                null,
                new EventDelegate(() => { OnPopupClose(); }));
        }
        else
        {
            // True when the picked land appears in landOwner_ and is not the capital. The loop
            // does not stop at a match, so repeated entries give the same result.
            bool isCorpsLand = false;

            for (int i = 0; i < guildMap.landOwner_.Length; i++)
            {
                if (guildMap.landOwner_[i].index_ == selectedLandIndex)
                {
                    if (guildMap.landOwner_[i].index_ != guildMap.guildMemberCapitalIndex_)
                    {
                        isCorpsLand = true;
                    }
                }
            }

            // The capital is tested before isCorpsLand, so a tap on the capital opens the capital
            // popup even though the capital is also listed in landOwner_.
            if (guildMap.guildMemberCapitalIndex_ == selectedLandIndex)
            {
                if (m_nguiWidget.capitalPopupPrefab != null)
                {
                    GameObject infoPopup = NGUITools.AddChild(m_nguiWidget.infoBoxContainer.gameObject, m_nguiWidget.capitalPopupPrefab.gameObject);

                    popupGuildCapital = infoPopup.GetComponent<NGUIGuildDominionCapital>();
                    popupGuildCapital.SetGuildCapitalInfo(m_mode, guildMap, guildMap.GetLandData(guildMap.guildMemberCapitalIndex_)
                        , OnClickSignUpGuildWar_CapitalPopup, OnClickInvoke_LandPopup);
                    popupGuildCapital._btnDelegate = OnPopupClose;

                    popupStack.Push(popupGuildCapital);
                }
            }
            else if (isCorpsLand)
            {
                if (m_nguiWidget.landPopupPrefab != null)
                {
                    GameObject infoPopup = NGUITools.AddChild(m_nguiWidget.infoBoxContainer.gameObject, m_nguiWidget.landPopupPrefab.gameObject);

                    popupGuildLand = infoPopup.GetComponent<NGUIGuildDominionLand>();
                    // The true argument marks the land as the guild's own; the info branch below
                    // passes false with a blank land record instead.
                    popupGuildLand.SetGuildLandInfo(m_mode, guildMap.GetLandData(selectedLandIndex), true
                        , OnClickCaptain_LandPopup, OnClickInvoke_LandPopup);
                    popupGuildLand._btnDelegate = OnPopupClose;

                    popupStack.Push(popupGuildLand);
                }
            }
            else
            {
                stGuildMemberData TeamLeaderData;

                // The player must be in the guild member table to reach the attack or info
                // branches; otherwise the method logs and opens nothing.
                if (DataManager.corpsData.member_.TryGetValue(DataManager.charData.playerUID_, out TeamLeaderData) == false)
                {
                    DataManager.DebugLogError("[GuildDominionScene3D] not guild memeber");
                    return;
                }

                bool bAttackableLand = false;

                foreach (int iAttackLandIndex in attackableLandIndex)
                {
                    if (iAttackLandIndex == selectedLandIndex)
                    {
                        bAttackableLand = true;
                    }
                }

                if (bAttackableLand)
                {
                    // Members graded SUBMASTER3 or higher may start a war and get a yes/no prompt;
                    // lower grades see a notice that only guild masters can start it.
                    bool bLeader = (TeamLeaderData.grade >= (int)stGuildMemberData.EGuildMemberType.SUBMASTER3) ? true : false;

                    if (bLeader)
                    {
                        string strTitle = DataManager.TEXT("Notice_title");
                        string strContent = string.Empty;

                        stDominionLandData landData;

                        // If the land has no entry in the land table, no prompt is shown and the
                        // tap does nothing.
                        if (DataManager.GetDominionLandData(selectedLandIndex, out landData))
                        {
                            strContent = string.Format(DataManager.TEXT("GuildDominion_StartGuildWar?"), DataManager.TEXT(landData.landName));

                            NGUIMessageBox mm = NGUIMessageBox.CreateMessageBox(strTitle, strContent, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);

                            mm.registerEvent(new EventDelegate(() => { StartGuildWar(); }),
                                new EventDelegate(() => { OnPopupClose(); }),
                                null,
                                new EventDelegate(() => { OnPopupClose(); }));

                        }
                    }
                    else
                    {
                        string strTitle = DataManager.TEXT("Notice_title");
                        string strContent = DataManager.TEXT("GuildDominion_StartGuildWar_OnlyGuildMaster");

                        NGUIMessageBox Message = NGUIMessageBox.CreateMessageBox(strTitle, strContent,
                            NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);

                        Message.registerEvent(null, null,
                            new EventDelegate(() => { OnPopupClose(); }),
                            null);
                    }
                }
                else
                {
                    // info
                    if (m_nguiWidget.landPopupPrefab != null)
                    {
                        // The info popup gets a fresh record that carries only the land index, so
                        // it shows no owner data.
                        stGuildWarLand landData = new stGuildWarLand();
                        landData.index_ = selectedLandIndex;

                        GameObject infoPopup = NGUITools.AddChild(m_nguiWidget.infoBoxContainer.gameObject, m_nguiWidget.landPopupPrefab.gameObject);

                        popupGuildLand = infoPopup.GetComponent<NGUIGuildDominionLand>();
                        popupGuildLand.SetGuildLandInfo(m_mode, landData, false
                            , OnClickCaptain_LandPopup, OnClickInvoke_LandPopup);
                        popupGuildLand._btnDelegate = OnPopupClose;

                        popupStack.Push(popupGuildLand);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends the war start for the last picked land. No wait screen is begun here, and
    /// StartCorpsLandWarCallback does not end one.
    /// </summary>
    void StartGuildWar()
    {
        MainController.dataMgr.SCV_StartCorpsLandWar(selectedLandIndex, StartCorpsLandWarCallback);
    }

    /// <summary>
    /// Requires a squad index set by a war info or war start reply. -1, the value Awake sets, means
    /// the player was not found in any squad, so an error box is shown instead of changing scene.
    /// The index is passed as the scene argument.
    /// </summary>
    protected void GoTacticsScene()
    {
        if (GuildWarTactics.selectedSquadIndex == -1)
        {
            string strTitle = DataManager.TEXT("GuildWar");
            string strContent = DataManager.TEXT("GuildDominion_EnterGuildWarStateError");

            NGUIMessageBox.CreateMessageBox(strTitle, strContent, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            return;
        }

        MainController.soundMgr.PlaySoundInResource("FX/UI/UI_Invade_01");

        NextScene(E_SCENE.eSCENE_GUILD_WAR_TACTICS, GuildWarTactics.selectedSquadIndex);
    }

    /// <summary>
    /// Lets other code add a popup to the stack so that Escape and OnPopupClose handle it like the
    /// popups opened here.
    /// </summary>
    public void PushPopup(TKPopup popup)
    {
        if (popupStack == null)
            return;

        popupStack.Push(popup);
    }

    /// <summary>
    /// Pops and destroys the top popup when there is one. When the stack is then empty, the camera
    /// returns to the top view and raised lands sink, which also happens when it is called with an
    /// empty stack from a message box button. If a result popup was flagged, the UI root is
    /// restored.
    /// </summary>
    private void OnPopupClose()
    {
        if (popupStack.Count > 0)
        {
            TKPopup popup = popupStack.Pop();
            if (popup != null)
            {
                Destroy(popup.gameObject);
            }

            DataManager.DebugLog("New Popup Close!");
        }

        if (popupStack.Count == 0)
        {
            dominionCamera.OnTopView();

            MoveDownAllLand();
        }

        if (isResultPopup)
        {
            ResultPopupClose();
        }
    }

    /// <summary>
    /// Fills the notice with the three capital requirements from the ETC table: member count, troop
    /// count and soldier count. These are the same three thresholds that
    /// GetCorpsSquadCallback_CheckCapitalTerm compares.
    /// </summary>
    private void SetUnSelectableCapitalUI()
    {
        if (m_nguiWidget.noticeTexture != null)
        {
            NGUITools.SetActive(m_nguiWidget.noticeTexture.gameObject, true);
        }

        if (m_nguiWidget.noticeLabel != null)
        {
            m_nguiWidget.noticeLabel.text = string.Format(DataManager.TEXT("GuildDominion_CapitalTerms"),
                    DataManager.GetETC("CorpsWar", "FirstCapitalCorpsMember"),
                    DataManager.GetETC("CorpsWar", "FirstCapitalTroopsCount"),
                    DataManager.GetETC("CorpsWar", "FirstCapitalSoldierCount"));
        }
    }

    private void SetSelectCapitalUI()
    {
        if (m_nguiWidget.noticeTexture != null)
        {
            NGUITools.SetActive(m_nguiWidget.noticeTexture.gameObject, true);
        }

        if (m_nguiWidget.noticeLabel != null)
        {
            m_nguiWidget.noticeLabel.text = DataManager.TEXT("GuildDominion_SelectCapital");
        }
    }

    /// <summary>
    /// The notice texture is visible only when the guild's messageUse_ flag is set, but the label
    /// text is replaced with noticeMessageSS_ either way.
    /// </summary>
    private void SetSelectBattleLandUI()
    {
        if (m_nguiWidget.noticeTexture != null)
        {
            NGUITools.SetActive(m_nguiWidget.noticeTexture.gameObject, guildMap.messageUse_);
        }

        if (m_nguiWidget.noticeLabel != null)
        {
            m_nguiWidget.noticeLabel.text = guildMap.noticeMessageSS_;
        }
    }

    /// <summary>
    /// Every mode change sets the view flag and then runs the full refresh, so the notice text, the
    /// land colours and the markers all follow the new mode.
    /// </summary>
    private void SetMode(EMode mode)
    {
        this.m_mode = mode;

        switch (m_mode)
        {
            case EMode.UNSELECTABLE_CAPITAL:
                m_bDominionView = false;
                break;
            case EMode.SELECT_CAPITAL:
            case EMode.GUILD_SIGNUP_CLOSE:
            case EMode.GUILD_SIGNUP_READY:
            case EMode.GUILD_SIGNUP_COMPLETE:
            case EMode.SELECT_BATTLE:
            case EMode.BATTLE:
                m_bDominionView = true;
                break;
        }

        RefreshDominionMapData();
    }

    /// <summary>
    /// Attackable lands are recomputed only in SELECT_BATTLE, and only for the guild captain, whose
    /// UID equals captainUID_. Other members see whatever attackableLandIndex already holds. The
    /// colours are redrawn before the markers.
    /// </summary>
    private void RefreshDominionMapData()
    {
        bool bCaptainLeader = DataManager.charData.playerUID_.Equals(DataManager.corpsData.captainUID_);

        switch (m_mode)
        {
            case EMode.UNSELECTABLE_CAPITAL:
                {
                    SetUnSelectableCapitalUI();
                }
                break;
            case EMode.SELECT_CAPITAL:
                {
                    SetSelectCapitalUI();
                }
                break;
            case EMode.GUILD_SIGNUP_CLOSE:
            case EMode.GUILD_SIGNUP_READY:
            case EMode.GUILD_SIGNUP_COMPLETE:
            case EMode.BATTLE:
                {
                    SetSelectBattleLandUI();
                }
                break;
            case EMode.SELECT_BATTLE:
                {
                    // MakeInvasionLandIndex must run before RefreshMapColor below, because the
                    // colouring reads attackableLandIndex.
                    if (bCaptainLeader)
                    {
                        MakeInvasionLandIndex();
                    }
                    SetSelectBattleLandUI();
                }
                break;

        }

        RefreshMapColor();

        RefreshDominionLandReward();
    }

    /// <summary>
    /// Walks the marker slots, where slot i holds land i+1 (slot 4 is land 5). Null slots and lands
    /// missing from DominionLandDatas are left unchanged. For each remaining land it sets the
    /// reward info, the castle icon on the capital, the under-attack icon on capitalLandIndex, and
    /// an exclamation mark on guild lands that have no owner yet.
    /// </summary>
    private void RefreshDominionLandReward()
    {
        if (dominionMapReward == null)
            return;

        for (int i = 0; i < dominionMapReward.Length; i++)
        {
            if (dominionMapReward[i] == null)
                continue;

            int landIndex = i + 1;

            stDominionLandData dominionLandData;

            if (DataManager.DominionLandDatas.TryGetValue(landIndex, out dominionLandData))
            {
                NGUIDominionLandReward3D landReward = dominionMapReward[i].GetComponent<NGUIDominionLandReward3D>();
                landReward.SetLandRewardInfo(dominionLandData);

                if (landIndex == guildMap.guildMemberCapitalIndex_)
                {
                    landReward.EnableCapitalCastle(true);
                }
                else
                {
                    landReward.EnableCapitalCastle(false);
                }

                if (landIndex == capitalLandIndex)
                {
                    landReward.EnableUnderAttack(true, false);
                }
                else
                {
                    landReward.EnableUnderAttack(false, false);
                }

                stGuildWarLand landOwner = guildMap.GetLandData(landIndex);

                // An exclamation mark is shown when GetLandData returns a land with index_ above
                // zero whose owner UID is empty or the literal text "null"; the server sends
                // "null" as text, so both forms count as unassigned.
                if (landOwner.index_ > 0 && (string.IsNullOrEmpty(landOwner.ownerUID_) || landOwner.ownerUID_.Equals("null")))
                {
                    landReward.EnableExclam(true);
                }
                else
                {
                    landReward.EnableExclam(false);
                }
            }
        }
    }
    #endregion

    public void SingUpFail_TacticsMove()
    {

    }

    /// <summary>
    /// Switches to GUILD_SIGNUP_COMPLETE, which lets LateUpdate watch the submit time, closes the
    /// capital popup if it is referenced, and shows a confirmation whose button closes the next
    /// popup.
    /// </summary>
    private void SingUpComplete()
    {
        SetMode(EMode.GUILD_SIGNUP_COMPLETE);

        if (popupGuildCapital != null)
        {
            popupGuildCapital.OnTkPopupCloseButton();
        }

        string strTitle = DataManager.TEXT("Notice_title");
        string strContent = DataManager.TEXT("GuildDominion_FinishSubmitGuildWar");

        NGUIMessageBox Message = NGUIMessageBox.CreateMessageBox(strTitle, strContent,
            NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);

        Message.registerEvent(null, null,
            new EventDelegate(() => { OnPopupClose(); }),
            null);
    }

    /// <summary>
    /// Returns null before the map level has loaded; otherwise it looks up a child of Map_3D by
    /// name.
    /// </summary>
    private Transform FindLand(string name)
    {
        if (mapObject == null)
        {
            return null;
        }

        return mapObject.transform.FindChild(name);
    }

    /// <summary>
    /// Pads the land number to two digits to match the names InitDominionMap parses: 7 becomes
    /// "Map_07" and 12 becomes "Map_12".
    /// </summary>
    private Transform FindLandAtIndex(int i)
    {
        string name = "Map_";
        if (i < 10)
        {
            name += "0";
        }
        return FindLand(name + i.ToString());
    }



    /// <summary>
    /// Builds a graph from the land table and adds lands to attackableLandIndex. The capital's
    /// neighbours count directly, and each owned land's neighbours count when FindPath links that
    /// land to the capital; the capital and owned lands are then removed. Example: capital 5 has
    /// neighbours 4 and 6, and owned land 6 is reachable with neighbours 5 and 7, so the set
    /// {4,6,7,5} becomes {4,7}.
    /// </summary>
    private void MakeInvasionLandIndex()
    {
        Dictionary<int, NGUIDominionPathFinder.DominionNode> AllNodeList = new Dictionary<int, NGUIDominionPathFinder.DominionNode>();
        NGUIDominionPathFinder PathFinder = new NGUIDominionPathFinder();

        foreach (KeyValuePair<int, stDominionLandData> kvp in DataManager.DominionLandDatas)
        {
            NGUIDominionPathFinder.DominionNode node = new NGUIDominionPathFinder.DominionNode();
            node.index = kvp.Value.m_Id;
            AllNodeList.Add(node.index, node);
        }

        foreach (KeyValuePair<int, stDominionLandData> kvp in DataManager.DominionLandDatas)
        {
            NGUIDominionPathFinder.DominionNode node = AllNodeList[kvp.Value.m_Id];

            for (int i = 0; i < kvp.Value.aroundManageArray.Length; ++i)
            {
                // Neighbour slots holding zero or a negative number are empty and are skipped.
                if (kvp.Value.aroundManageArray[i] <= 0)
                    continue;

                stDominionLand connectLand = DataManager.GetDominionLand(kvp.Value.aroundManageArray[i]);

                // An edge to a neighbour is kept only when that neighbour is open (openStat_ not
                // 0) or is the guild capital, and only if the neighbour has its own node. Edges
                // are added per land, so a link can exist in one direction only.
                if (connectLand.openStat_ != 0 || kvp.Value.aroundManageArray[i] == guildMap.guildMemberCapitalIndex_)
                {
                    if (AllNodeList.ContainsKey(kvp.Value.aroundManageArray[i]))
                        node.nodes.Add(AllNodeList[kvp.Value.aroundManageArray[i]]);
                }
            }
        }


        // start node create
        if (!AllNodeList.ContainsKey(guildMap.guildMemberCapitalIndex_))
            return;

        NGUIDominionPathFinder.DominionNode captialNode = AllNodeList[guildMap.guildMemberCapitalIndex_];
        stDominionLandData dominionLandData;
        // The capital's own neighbours are added without any path check.
        if (DataManager.GetDominionLandData(captialNode.index, out dominionLandData))
        {
            for (int i = 0; i < dominionLandData.aroundManageArray.Length; ++i)
            {
                if (dominionLandData.aroundManageArray[i] <= 0)
                    continue;

                if (!attackableLandIndex.Contains(dominionLandData.aroundManageArray[i]))
                    attackableLandIndex.Add(dominionLandData.aroundManageArray[i]);
            }
        }

        bool find = false;

        if (guildMap.landOwner_ != null)
        {
            foreach (stGuildWarLand landOwner in guildMap.landOwner_)
            {
                if (!AllNodeList.ContainsKey(guildMap.guildMemberCapitalIndex_))
                    continue;

                NGUIDominionPathFinder.DominionNode endNode = AllNodeList[landOwner.index_];
                {
                    // FindPath decides whether this owned land connects to the capital through the
                    // graph built above; an owned land that is cut off adds none of its
                    // neighbours.
                    find = PathFinder.FindPath(captialNode, endNode);
                }

                if (find && DataManager.GetDominionLandData(endNode.index, out dominionLandData))
                {
                    for (int i = 0; i < dominionLandData.aroundManageArray.Length; ++i)
                    {
                        if (dominionLandData.aroundManageArray[i] <= 0)
                            continue;

                        if (!attackableLandIndex.Contains(dominionLandData.aroundManageArray[i]))
                            attackableLandIndex.Add(dominionLandData.aroundManageArray[i]);
                    }
                }
            }
        }

        // Held lands are removed last, so neighbour lists may freely name the capital or other
        // owned lands earlier on.
        attackableLandIndex.Remove(guildMap.guildMemberCapitalIndex_);

        if (guildMap.landOwner_ != null)
        {
            foreach (stGuildWarLand landOwner in guildMap.landOwner_)
            {
                attackableLandIndex.Remove(landOwner.index_);
            }
        }
    }

    #region server api
    /// <summary>
    /// The wait screen begun here is ended in GetCorpsLandInfoCallback on every reply, including
    /// network errors.
    /// </summary>
    private void RequestLandInfo()
    {
        
        NGUIWaitScreen.Begin();
		MainController.dataMgr.SCV_GetCorpsLandInfo(GetCorpsLandInfoCallback);
    }

    /// <summary>
    /// On a network error it logs and leaves the mode unchanged. On success it parses the land data
    /// and picks the next step: an owned land with apply time 2 fetches war info, any other owned
    /// land goes to GUILD_SIGNUP_COMPLETE, and with no owned land apply time 1 gives
    /// GUILD_SIGNUP_READY while anything else gives GUILD_SIGNUP_CLOSE. A NO_CORPS_LAND reply means
    /// SELECT_CAPITAL.
    /// </summary>
    public void GetCorpsLandInfoCallback(WWWProxy proxy)
    {
        NGUIWaitScreen.End();

        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>SCV_GetCorpsLandInfo : Cannot Connect to Server</color>");
            return;
        }

        if (proxy.isDone)
        {
            DataManager.DebugLog("GetCorpsLandInfoCallback : " + proxy.text);
            JSONNode readData = JSON.Parse(proxy.text);

            // The result code arrives as a string and is parsed before it is cast to E_ERROR_TYPE;
            // every callback in this class follows the same pattern.
            int ifIntType = int.Parse((string)readData["result"]);

            DataManager.DebugLog("nValue : " + ifIntType);

            E_ERROR_TYPE checkResult = (E_ERROR_TYPE)ifIntType;

            if (checkResult == E_ERROR_TYPE.SUCCESS)
            {
                guildMap.ParseSCV(readData["corpsLand"], readData["corpsLandWarValue"]);

                if (guildMap.corpsLandOwning_)
                {
                    if (guildMap.guildWarApplyTime_ == 2)
                    {
                        RequestGetCorpsLandWarInfo();
                    }
                    else
                    {
                        SetMode(EMode.GUILD_SIGNUP_COMPLETE);
                    }
                }
                else
                {
                    if (guildMap.guildWarApplyTime_ == 1)
                    {
                        SetMode(EMode.GUILD_SIGNUP_READY);
                    }
                    else
                    {
                        SetMode(EMode.GUILD_SIGNUP_CLOSE);
                    }
                }

            }
            else if (checkResult == E_ERROR_TYPE.NO_CORPS_LAND)
            {
                SetMode(EMode.SELECT_CAPITAL);
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(checkResult);
            }
        }
    }

    /// <summary>
    /// Fetches the war reward. It is requested from the war info callback when the state is -1 or 1
    /// and at least one member of the player's squads has soldiers.
    /// </summary>
    void RequestResult()
    {
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_RewardCorpsLandWar(RewardCorpsLandWarCallback);
    }

    private void RequestGetCorpsLandWarInfo()
    {
        // Clears the under-attack land so the marker disappears unless the reply sets a land index
        // in state 2.
        capitalLandIndex = 0;

        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_GetCorpsLandWarInfo(0, GetCorpsLandWarInfoCallback);
    }

    /// <summary>
    /// Handles SUCCESS and CANNOT_START_WAR the same way. It reads the war state, finds the player
    /// in MySquad (an array of squads, each an array of members), sums the troops of the matching
    /// opposing squad, and maps the state to a mode. NO_CORPS_LAND_WAR_INFO goes straight to
    /// SELECT_BATTLE.
    /// </summary>
    public void GetCorpsLandWarInfoCallback(WWWProxy proxy)
    {
        NGUIWaitScreen.End();

        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>SCV_GetCorpsLandWarInfo : Cannot Connect to Server</color>");
            return;
        }

        if (proxy.isDone)
        {
            DataManager.DebugLog("GetCorpsLandWarInfoCallback : " + proxy.text);
            JSONNode readData = JSON.Parse(proxy.text);

            int ifIntType = int.Parse((string)readData["result"]);

            DataManager.DebugLog("nValue : " + ifIntType);

            E_ERROR_TYPE checkResult = (E_ERROR_TYPE)ifIntType;

            if (checkResult == E_ERROR_TYPE.SUCCESS || checkResult == E_ERROR_TYPE.CANNOT_START_WAR)
            {
                bool myCorpsSquad = false;
                // Stays true only if every parsed member of MySquad has totalSoldierCount 0.
                // Members with 0, 0 and 12 soldiers make it false, and a result request follows in
                // state -1 or 1.
                bool emptyCorpsSquad = true;

                guildWarState = 0;

                if (readData["corpsLandWar"] != null)
                {
                    JSONNode corpslandWarInfo = readData["corpsLandWar"];

                    if (corpslandWarInfo["State"] != null)
                    {
                        guildWarState = corpslandWarInfo["State"].AsInt;
                    }

                    mySquadMember = new stSquadMember();

                    if (corpslandWarInfo["MySquad"] != null)
                    {
                        JSONArray rankerJsonArray = (JSONArray)corpslandWarInfo["MySquad"];

                        if (rankerJsonArray != null)
                        {
                            for (int nIndex = 0; nIndex < rankerJsonArray.Count; nIndex++)
                            {
                                JSONArray rankerArray = (JSONArray)rankerJsonArray[nIndex];
                                for (int x = 0; x < rankerArray.Count; x++)
                                {
                                    JSONNode RankerData = rankerArray[x];

                                    if (RankerData != null)
                                    {
                                        stSquadMember Ranker = new stSquadMember();
                                        Ranker.Parse(RankerData);

                                        emptyCorpsSquad = emptyCorpsSquad && (Ranker.totalSoldierCount == 0);

                                        if (DataManager.charData.playerUID_ == Ranker.PlayerUID)
                                        {
                                            mySquadMember = Ranker;
                                            myCorpsSquad = true;
                                            // The outer array position becomes the squad index; it
                                            // selects the matching OtherSquad entry below and is
                                            // later passed to the tactics scene.
                                            GuildWarTactics.selectedSquadIndex = nIndex;
                                        }   
                                    }
                                }
                            }
                        }
                    }

                    // Reset before summing so that an OtherSquad section that is missing leaves
                    // the count at 0.
                    enemyTroopsCount = 0;

                    if (corpslandWarInfo["OtherSquad"] != null)
                    {
                        JSONArray rankerJsonArray = (JSONArray)corpslandWarInfo["OtherSquad"];

                        if (rankerJsonArray != null)
                        {
                            for (int nIndex = 0; nIndex < rankerJsonArray.Count; nIndex++)
                            {
                                // Only the opposing squad at the player's own index counts. When
                                // the player is in no squad the index is -1, nothing matches, and
                                // enemyTroopsCount stays 0.
                                if (nIndex != GuildWarTactics.selectedSquadIndex)
                                    continue;

                                JSONArray rankerArray = (JSONArray)rankerJsonArray[nIndex];

                                if (rankerArray == null)
                                    continue;

                                for (int i = 0; i < rankerArray.Count; i++)
                                {
                                    JSONNode RankerData = rankerArray[i];

                                    if (RankerData != null)
                                    {
                                        stSquadMember Ranker = new stSquadMember();
                                        Ranker.Parse(RankerData);

                                        enemyTroopsCount += Ranker.totalTroopCount;
                                    }
                                }
                            }
                        }
                    }

                    // State 0 opens target selection, states -1 and 1 close sign-up and may fetch
                    // the result, and state 2 enters BATTLE. Any other value leaves the mode as it
                    // was.
                    switch (guildWarState)
                    {
                        case 0: // Initial CorpsWarInfo
                            SetMode(EMode.SELECT_BATTLE);
                            break;

                        case -1:
                        case 1: // Prepare Scene
                            {
                                SetMode(EMode.GUILD_SIGNUP_CLOSE);

                                if (emptyCorpsSquad == false)
                                {
                                    RequestResult();
                                }
                            }
                            break;

                        case 2://  Effect Scene / Net
                            {
                                // State 2 without a landIndex key changes neither the mode nor the
                                // button.
                                if (corpslandWarInfo["landIndex"] != null)
                                {
                                    capitalLandIndex = corpslandWarInfo["landIndex"].AsInt;

                                    stDominionLandData dominionLandData;

                                    // The enter button is shown only when the player was found in
                                    // a squad and the attacked land exists in the land table;
                                    // BATTLE is set in either case.
                                    if (myCorpsSquad && DataManager.DominionLandDatas.TryGetValue(capitalLandIndex, out dominionLandData))
                                    {
                                        if (m_nguiWidget.enterGuildWarButton != null)
                                        {
                                            NGUITools.SetActive(m_nguiWidget.enterGuildWarButton.gameObject, true);
                                        }
                                    }

                                    SetMode(EMode.BATTLE);
                                }
                            }
                            break;
                    }
                }

            }
            else if (checkResult == E_ERROR_TYPE.NO_CORPS_LAND_WAR_INFO)
            {
                SetMode(EMode.SELECT_BATTLE);
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(checkResult);
            }
        }
    }

    /// <summary>
    /// Runs after the captain confirms a war. On SUCCESS or CANNOT_START_WAR it looks for the
    /// player's UID in MySquad to set the squad index, then calls GoTacticsScene, which shows an
    /// error if no index was found. Other codes show a network error box whose confirm closes the
    /// top popup.
    /// </summary>
    private void StartCorpsLandWarCallback(WWWProxy proxy)
    {
        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>DominionListCallback : Cannot Connect to Server</color>");
            return;
        }

        if (proxy.isDone)
        {
            DataManager.DebugLog("DominionListCallback : " + proxy.text);
            JSONNode readData = JSON.Parse(proxy.text);

            int ifIntType = int.Parse((string)readData["result"]);

            DataManager.DebugLog("nValue : " + ifIntType);

            E_ERROR_TYPE checkResult = (E_ERROR_TYPE)ifIntType;

            if (checkResult == E_ERROR_TYPE.SUCCESS || checkResult == E_ERROR_TYPE.CANNOT_START_WAR)
            {
                if (readData["corpsLandWar"] != null)
                {
                    JSONNode corpslandWarInfo = readData["corpsLandWar"];

                    if (corpslandWarInfo["MySquad"] != null)
                    {
                        JSONArray squadJsonArray = (JSONArray)corpslandWarInfo["MySquad"];

                        if (squadJsonArray != null)
                        {
                            for (int nIndex = 0; nIndex < squadJsonArray.Count; nIndex++)
                            {
                                JSONArray memberArray = (JSONArray)squadJsonArray[nIndex];
                                for (int x = 0; x < memberArray.Count; x++)
                                {
                                    JSONNode memberData = memberArray[x];

                                    if (memberData != null)
                                    {
                                        stSquadMember member = new stSquadMember();
                                        member.Parse(memberData);

                                        if (DataManager.charData.playerUID_ == member.PlayerUID)
                                        {
                                            GuildWarTactics.selectedSquadIndex = nIndex;
                                            // Stops scanning this squad at the first match; the
                                            // check after the inner loop then ends the outer loop.
                                            break;
                                        }
                                    }
                                }

                                // The test reads the shared static, so if selectedSquadIndex
                                // already held a value from an earlier reply, the outer loop stops
                                // after the first squad.
                                if (GuildWarTactics.selectedSquadIndex != -1)
                                    break;
                            }
                        }
                    }
                }

                GoTacticsScene();
            }
            else
            {
                NGUIMessageBox Message = NGUIMessageBox.CreateMessageBoxForNetworkError(checkResult);
                Message.registerEvent(null, null,
                    new EventDelegate(() => { OnPopupClose(); }),
                    null);
            }
        }
    }

    /// <summary>
    /// Copies the war outcome into rewardResult. If arrayReward has no rows, it returns without an
    /// effect or popup. Otherwise it flags the result popup, fills three parallel reward arrays,
    /// looks up the combo reward, tells the server the war ended, and plays the win effect for
    /// State 1 and the lose effect for any other value.
    /// </summary>
    public void RewardCorpsLandWarCallback(WWWProxy proxy)
    {
        NGUIWaitScreen.End();

        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>SCV_RewardCorpsLandWar : Cannot Connect to Server</color>");
            return;
        }

        if (proxy.isDone)
        {
            DataManager.DebugLog("RewardCorpsLandWarCallback : " + proxy.text);
            JSONNode readData = JSON.Parse(proxy.text);

            int ifIntType = int.Parse((string)readData["result"]);

            DataManager.DebugLog("nValue : " + ifIntType);

            E_ERROR_TYPE checkResult = (E_ERROR_TYPE)ifIntType;

            if (checkResult == E_ERROR_TYPE.SUCCESS)
            {
                if (readData["corpsLandWar"] != null)
                {
                    JSONNode corplandWarResult = readData["corpsLandWar"];

                    if (corplandWarResult["sumSoldiers"] != null)
                    {
                        rewardResult.remainTroopCount_ = corplandWarResult["sumSoldiers"].AsInt;
                    }

                    if (corplandWarResult["killCountBF"] != null)
                    {
                        rewardResult.enemyTroopCount_ = corplandWarResult["killCount"].AsInt;
                    }

                    if (corplandWarResult["landIndex"] != null)
                    {
                        rewardResult.landIndex_ = corplandWarResult["landIndex"].AsInt;
                    }

                    if (corplandWarResult["State"] != null)
                    {
                        rewardResult.guildWarResult_ = corplandWarResult["State"].AsInt;
                    }
                }


                if (readData["arrayReward"] != null)
                {
                    JSONArray rewardArray = (JSONArray)readData["arrayReward"];

                    if (rewardArray.Count == 0)
                    {
                        return;
                    }

                    // From here on, map taps and camera input are blocked until the result popup
                    // is closed.
                    isResultPopup = true;

                    // The three arrays share indexes: row i holds kind, index and value of reward
                    // i.
                    rewardResult.rewardKindList_ = new string[rewardArray.Count];
                    rewardResult.rewardIndexList_ = new int[rewardArray.Count];
                    rewardResult.rewardValueList_ = new int[rewardArray.Count];

                    for (int i = 0; i < rewardArray.Count; i++)
                    {
                        JSONNode rewardNode = rewardArray[i];

                        rewardResult.rewardKindList_[i] = rewardNode["RewardKind"];
                        rewardResult.rewardIndexList_[i] = rewardNode["RewardIndex"].AsInt;
                        rewardResult.rewardValueList_[i] = rewardNode["RewardValue"].AsInt;
                    }

                    stCorpsWarWinReward corpsWarWinReward;

                    // The combo reward is keyed by owned land count minus one, so 3 owned lands
                    // look up key 2. With no entry, rewardPreservation_ keeps its previous value.
                    if (DataManager.GetCorpsWarWinReward(guildMap.landOwner_.Length - 1, out corpsWarWinReward))
                    {
                        rewardResult.rewardPreservation_ = corpsWarWinReward.nComboReward_;
                    }

                    MainController.dataMgr.GUILD_SendEndGuildWar();

                    if (rewardResult.guildWarResult_ == 1)
                    {
                        // win
                        OnWinEffect();
                    }
                    else
                    {
                        OnLoseEffect();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns off fog, clears old effects, loads the win text effect with the "_TW" suffix appended,
    /// shows the effect panel and background, and hides the UI root. After 5 seconds DestroyFX
    /// removes the effect and opens the result popup. The victory track plays without looping.
    /// </summary>
    private void OnWinEffect()
    {
        RenderSettings.fog = false;

        foreach (Transform child in m_nguiWidget.EffectPlace.transform)
        {
            Destroy(child.gameObject);
        }

        string strFXObjectPath = "uitext_win";

        strFXObjectPath += "_TW";

        GameObject clone = MainController.dataMgr.LoadFXObj(strFXObjectPath);

        NGUITools.AddChild(m_nguiWidget.EffectPlace.gameObject, clone);
        NGUITools.SetActive(m_nguiWidget.EffectPanel.gameObject, true);
        NGUITools.SetActive(m_nguiWidget.EffectBG.gameObject, true);

        NGUITools.SetActive(m_nguiWidget.uiroot.gameObject, false);

        Invoke("DestroyFX", 5.0f);
        MainController.soundMgr.PlayBGMInResource("ResultVictory", false);
    }
    /// <summary>
    /// Same sequence as OnWinEffect with the lose text effect, no suffix, and the lose track.
    /// </summary>
    private void OnLoseEffect()
    {
        RenderSettings.fog = false;

        foreach (Transform child in m_nguiWidget.EffectPlace.transform)
        {
            Destroy(child.gameObject);
        }

        string strFXObjectPath = "uitext_lose";

        GameObject lose = MainController.dataMgr.LoadFXObj(strFXObjectPath);

        NGUITools.AddChild(m_nguiWidget.EffectPlace.gameObject, lose);
        NGUITools.SetActive(m_nguiWidget.EffectPanel.gameObject, true);
        NGUITools.SetActive(m_nguiWidget.EffectBG.gameObject, true);

        NGUITools.SetActive(m_nguiWidget.uiroot.gameObject, false);

        Invoke("DestroyFX", 5.0f);

        MainController.soundMgr.PlayBGMInResource("ResultLose", false);
    }

    /// <summary>
    /// Run by Invoke 5 seconds after an effect starts. For each child of the effect place it
    /// destroys the child, hides the panel and background, and opens a result popup, so one effect
    /// clone gives exactly one result popup.
    /// </summary>
    void DestroyFX()
    {
        foreach (Transform child in m_nguiWidget.EffectPlace.transform)
        {
            Destroy(child.gameObject);
            NGUITools.SetActive(m_nguiWidget.EffectPanel.gameObject, false);
            NGUITools.SetActive(m_nguiWidget.EffectBG.gameObject, false);
            ResultPopup();
        }
    }

    /// <summary>
    /// Clears the result flag so map input works again and shows the UI root that the effect hid.
    /// </summary>
    public void ResultPopupClose()
    {
        isResultPopup = false;

        NGUITools.SetActive(m_nguiWidget.uiroot.gameObject, true);
    }

    private void RequestGetCorpsSquad_CheckCapitalTerm()
    {
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_GetCorpsSquad(GetCorpsSquadCallback_CheckCapitalTerm);
    }

    /// <summary>
    /// On SUCCESS, SELECT_CAPITAL is allowed only when member count, total troops and total
    /// soldiers all reach their ETC thresholds. Thresholds 10/3/300 against a guild with 12
    /// members, 3 troops and 250 soldiers give UNSELECTABLE_CAPITAL. NO_CORPS_WAR_SQUAD also gives
    /// UNSELECTABLE_CAPITAL.
    /// </summary>
    private void GetCorpsSquadCallback_CheckCapitalTerm(WWWProxy proxy)
    {
        NGUIWaitScreen.End();

        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>SCV_GetCorpsSquad : Cannot Connect to Server</color>");
            return;
        }

        if (proxy.isDone)
        {
            DataManager.DebugLog("GetCorpsSquadCallback : " + proxy.text);
            JSONNode readData = JSON.Parse(proxy.text);

            int ifIntType = int.Parse((string)readData["result"]);

            DataManager.DebugLog("nValue : " + ifIntType);

            E_ERROR_TYPE checkResult = (E_ERROR_TYPE)ifIntType;

            if (checkResult == E_ERROR_TYPE.SUCCESS)
            {
                stGuildWarSquadInfo corpsSquadInfo = new stGuildWarSquadInfo();
                corpsSquadInfo.ParseSCV(readData["corpsSquad"]);

                // A missing member table counts as zero members, so the member threshold fails
                // unless it is 0 or below.
                int corpsMemberCount = DataManager.corpsData.member_ != null ? DataManager.corpsData.member_.Count : 0;
                int troopsCount = corpsSquadInfo.GetTotalTroopCount();
                int soldierCount = corpsSquadInfo.GetTotalSoldierCount();

                if (DataManager.GetETC("CorpsWar", "FirstCapitalCorpsMember") <= corpsMemberCount
                    && DataManager.GetETC("CorpsWar", "FirstCapitalTroopsCount") <= troopsCount
                    && DataManager.GetETC("CorpsWar", "FirstCapitalSoldierCount") <= soldierCount)
                {
                    SetMode(EMode.SELECT_CAPITAL);
                }
                else
                {
                    SetMode(EMode.UNSELECTABLE_CAPITAL);
                }
            }
            else if (checkResult == E_ERROR_TYPE.NO_CORPS_WAR_SQUAD)
            {
                SetMode(EMode.UNSELECTABLE_CAPITAL);
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(checkResult);
            }
        }
    }

    /// <summary>
    /// Sends the land picked in SELECT_CAPITAL; it is reached from the yes button of PickLand's
    /// confirm box.
    /// </summary>
    private void RequestAddFirstCorpsLand()
    {
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_AddFirstCorpsLand(selectedLandIndex, AddFirstCorpsLandCallback);
    }

    /// <summary>
    /// On success it reparses the guild lands, chooses GUILD_SIGNUP_READY when apply time is 1 and
    /// GUILD_SIGNUP_CLOSE otherwise, and opens the capital popup for the new capital. Errors show a
    /// box whose confirm closes the top popup.
    /// </summary>
    public void AddFirstCorpsLandCallback(WWWProxy proxy)
    {
        NGUIWaitScreen.End();

        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>SCV_AddFirstCorpsLand : Cannot Connect to Server</color>");
            return;
        }

        if (proxy.isDone)
        {
            DataManager.DebugLog("GetCorpsLandInfoCallback : " + proxy.text);
            JSONNode readData = JSON.Parse(proxy.text);

            int ifIntType = int.Parse((string)readData["result"]);

            DataManager.DebugLog("nValue : " + ifIntType);

            E_ERROR_TYPE checkResult = (E_ERROR_TYPE)ifIntType;

            if (checkResult == E_ERROR_TYPE.SUCCESS)
            {

                guildMap.ParseSCV(readData["corpsLand"], readData["corpsLandWarValue"]);

                // SetMode runs before the popup is built, so the popup receives the new mode.
                if (guildMap.guildWarApplyTime_ == 1)
                {
                    SetMode(EMode.GUILD_SIGNUP_READY);
                }
                else
                {
                    SetMode(EMode.GUILD_SIGNUP_CLOSE);
                }

                if (m_nguiWidget.capitalPopupPrefab != null)
                {
                    GameObject infoPopup = NGUITools.AddChild(m_nguiWidget.infoBoxContainer.gameObject, m_nguiWidget.capitalPopupPrefab.gameObject);

                    popupGuildCapital = infoPopup.GetComponent<NGUIGuildDominionCapital>();
                    popupGuildCapital.SetGuildCapitalInfo(m_mode, guildMap, guildMap.GetLandData(guildMap.guildMemberCapitalIndex_)
                        , OnClickSignUpGuildWar_CapitalPopup, OnClickInvoke_LandPopup);
                    popupGuildCapital._btnDelegate = OnPopupClose;

                    popupStack.Push(popupGuildCapital);
                }
            }
            else
            {
                NGUIMessageBox Message = NGUIMessageBox.CreateMessageBoxForNetworkError(checkResult);
                Message.registerEvent(null, null,
                    new EventDelegate(() => { OnPopupClose(); }),
                    null);
            }
        }
    }

    public void RequestSubmitCorpsLandWar()
    {
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_SubmitCorpsLandWar(SubmitCorpsLandWarCallback);
    }

    /// <summary>
    /// On success it stores SubmitTime and completes sign-up. When the key is absent the time stays
    /// DateTime.MinValue, so the LateUpdate check passes on its first frame and moves on to
    /// SELECT_BATTLE. WRONG_DAY_OF_WEEK gets its own message, and other codes get the network error
    /// box.
    /// </summary>
    public void SubmitCorpsLandWarCallback(WWWProxy proxy)
    {
        NGUIWaitScreen.End();

        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>SCV_SubmitCorpsLandWar : Cannot Connect to Server</color>");
            return;
        }

        if (proxy.isDone)
        {
            DataManager.DebugLog("SubmitCorpsLandWarCallback : " + proxy.text);
            JSONNode readData = JSON.Parse(proxy.text);

            int ifIntType = int.Parse((string)readData["result"]);

            DataManager.DebugLog("nValue : " + ifIntType);

            E_ERROR_TYPE checkResult = (E_ERROR_TYPE)ifIntType;

            if (checkResult == E_ERROR_TYPE.SUCCESS)
            {
                DateTime submitTime = DateTime.MinValue;

                JSONNode guildMapApplyInfo = readData["corpsLandWar"];

                if (guildMapApplyInfo["SubmitTime"] != null)
                {
                    submitTime = guildMapApplyInfo["SubmitTime"].AsDateTime;
                }

                guildMap.submitTime_ = submitTime;

                SingUpComplete();
            }
            else
            {
                if (checkResult == E_ERROR_TYPE.WRONG_DAY_OF_WEEK)
                {
                    string strTitle = DataManager.TEXT("Notice_title");
                    string strContent = DataManager.TEXT("GuildDominion_NotGulidWarSubmitDay");

                    NGUIMessageBox.CreateMessageBox(strTitle, strContent, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
                }
                else
                {
                    NGUIMessageBox.CreateMessageBoxForNetworkError(checkResult);
                }
            }
        }
    }

    /// <summary>
    /// Requested by the invoke button of the capital and land popups.
    /// </summary>
    public void RequestStartCorpsPersonalBuff()
    {
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_StartCorpsPersonalBuff(StartCorpsPersonalBuffCallback);
    }

    /// <summary>
    /// Returns early when the guild has no land list. Otherwise it rebuilds the player's buff list
    /// from accountBuff, keeping unexpired buffs and one per effect type. If the reply has a
    /// "lands" key, it reparses the land data and refreshes any capital or land popup that is still
    /// referenced.
    /// </summary>
    public void StartCorpsPersonalBuffCallback(WWWProxy proxy)
    {
        NGUIWaitScreen.End();

        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>SCV_StartCorpsPersonalBuff : Cannot Connect to Server</color>");
            return;
        }

        if (proxy.isDone)
        {
            DataManager.DebugLog("StartCorpsPersonalBuffCallback : " + proxy.text);
            JSONNode readData = JSON.Parse(proxy.text);

            int ifIntType = int.Parse((string)readData["result"]);

            DataManager.DebugLog("nValue : " + ifIntType);

            E_ERROR_TYPE checkResult = (E_ERROR_TYPE)ifIntType;

            if (checkResult == E_ERROR_TYPE.SUCCESS)
            {
                if (guildMap.landOwner_ == null)
                    return;

                if (readData["accountBuff"] != null)
                {
                    JSONArray jsonBuffArray = (JSONArray)readData["accountBuff"];

                    DataManager.DebugLog("BEFORE jsonBuffArray.Count : " + jsonBuffArray.Count);

                    Dictionary<string, stAccountBuff> buffList = new Dictionary<string, stAccountBuff>();

                    for (int i = 0; i < jsonBuffArray.Count; i++)
                    {
                        JSONNode buffNode = jsonBuffArray[i];

                        // Entries that are null or the literal "null" are skipped, but nIndex
                        // below still records the entry's position in the reply array.
                        if (buffNode == null || buffNode.Value == "null")
                            continue;

                        stAccountBuff accountBuff = new stAccountBuff();
                        accountBuff.nIndex = i;
                        accountBuff.EffectValue = buffNode["efValue"].AsInt;
                        accountBuff.ExpireTime = buffNode["expireTime"].AsDateTime;
                        accountBuff.OverlapType = buffNode["overlapType"].AsInt;
                        accountBuff.OverlapRank = buffNode["overlapRank"].AsInt;
                        accountBuff.strBuffType = (string)buffNode["efType"];

                        // Compare is negative only when the server date is earlier than the
                        // expiry, so a buff that expires exactly now is dropped.
                        int compare = DateTime.Compare(DataManager.serverTodayDate, accountBuff.ExpireTime);

                        if (compare < 0)
                        {
                            // The first active buff of each efType wins. Given A(atk, later
                            // expiry) and B(atk), only A is kept.
                            if (!buffList.ContainsKey(accountBuff.strBuffType))
                            {
                                buffList.Add(accountBuff.strBuffType, accountBuff);
                            }
                        }
                    }

                    // The old list is cleared only once the new one has been built, and only when
                    // the reply contains accountBuff.
                    DataManager.charData.buffLists_.Clear();

                    foreach (stAccountBuff buff in buffList.Values)
                    {
                        DataManager.charData.buffLists_.Add(buff);
                    }
                }

                if (readData["lands"] != null)
                {
                    // Passes the whole reply, where "lands" sits at the top level, rather than a
                    // "corpsLand" child as the other callbacks do.
                    guildMap.ParseSCV(readData, readData["corpsLandWarValue"]);

                    if (popupGuildCapital != null)
                    {
                        popupGuildCapital.SetGuildCapitalInfo(m_mode, guildMap, guildMap.GetLandData(guildMap.guildMemberCapitalIndex_)
                            , OnClickSignUpGuildWar_CapitalPopup, OnClickInvoke_LandPopup);
                    }

                    if (popupGuildLand != null)
                    {
                        popupGuildLand.SetGuildLandInfo(m_mode, guildMap.GetLandData(selectedLandIndex), true
                        , OnClickCaptain_LandPopup, OnClickInvoke_LandPopup);
                    }
                }

            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(checkResult);
            }
        }
    }


    /// <summary>
    /// Sent from the gift popup after OnClickGiftLand_GiftLandPopup has checked the index and UID.
    /// </summary>
    public void RequestSetCorpsLandOwner(int index, string playerUID)
    {
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_SetCorpsLandOwner(index, playerUID, SetCorpsLandOwnerCallback);
    }

    /// <summary>
    /// On success it reparses lands, closes any gift and land popups still referenced, refreshes
    /// the land list if one is open, and redraws colours and markers so the new owner shows on the
    /// map.
    /// </summary>
    public void SetCorpsLandOwnerCallback(WWWProxy proxy)
    {
        NGUIWaitScreen.End();

        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>SCV_SetCorpsLandOwner : Cannot Connect to Server</color>");
            return;
        }

        if (proxy.isDone)
        {
            DataManager.DebugLog("SetCorpsLandOwnerCallback : " + proxy.text);
            JSONNode readData = JSON.Parse(proxy.text);

            int ifIntType = int.Parse((string)readData["result"]);

            DataManager.DebugLog("nValue : " + ifIntType);

            E_ERROR_TYPE checkResult = (E_ERROR_TYPE)ifIntType;

            if (checkResult == E_ERROR_TYPE.SUCCESS)
            {
                guildMap.ParseSCV(readData["corpsLand"], readData["corpsLandWarValue"]);

                if (popupGiftLand != null)
                {
                    popupGiftLand.OnTkPopupCloseButton();
                }

                if (popupGuildLand != null)
                {
                    popupGuildLand.OnTkPopupCloseButton();
                }

                if (popupGuildLandList != null)
                {
                    popupGuildLandList.RefreshLandList(guildMap);
                }

                RefreshDominionMapData();

            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(checkResult);
            }
        }
    }

    /// <summary>
    /// Sent from the gift popup once OnClickGetLand_GiftLandPopup has allowed the removal.
    /// </summary>
    public void RequestRemoveCorpsLandOwner(int index)
    {
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_RemoveCorpsLandOwner(index, RemoveCorpsLandOwnerCallback);
    }

    /// <summary>
    /// Same refresh as SetCorpsLandOwnerCallback, except that the land popup is not closed here.
    /// </summary>
    public void RemoveCorpsLandOwnerCallback(WWWProxy proxy)
    {
        NGUIWaitScreen.End();

        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>SCV_RemoveCorpsLandOwner : Cannot Connect to Server</color>");
            return;
        }

        if (proxy.isDone)
        {
            DataManager.DebugLog("RemoveCorpsLandOwnerCallback : " + proxy.text);
            JSONNode readData = JSON.Parse(proxy.text);

            int ifIntType = int.Parse((string)readData["result"]);

            DataManager.DebugLog("nValue : " + ifIntType);

            E_ERROR_TYPE checkResult = (E_ERROR_TYPE)ifIntType;

            if (checkResult == E_ERROR_TYPE.SUCCESS)
            {
                guildMap.ParseSCV(readData["corpsLand"], readData["corpsLandWarValue"]);

                if (popupGiftLand != null)
                {
                    popupGiftLand.OnTkPopupCloseButton();
                }

                if (popupGuildLandList != null)
                {
                    popupGuildLandList.RefreshLandList(guildMap);
                }

                RefreshDominionMapData();
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(checkResult);
            }
        }
    }
    
    #endregion

    #region ButtonClickEvent
    /// <summary>
    /// Home action from the top bar, wired in InitUIObject. It runs OnPopupClose repeatedly, closes
    /// the shop if it is open, and goes back to the lobby.
    /// </summary>
    public void OnClickHomeButton()
    {

        for (int i = 0; i < popupStack.Count; ++i)
        {
            OnPopupClose();
        }

        if (NGUITopContainer.ms_cInstance != null && NGUITopContainer.ms_cInstance.IsShopSceneEnable())
        {
            NGUITopContainer.ms_cInstance.OnCloseShopScene();
        }

        OnClickBack();
    }

    /// <summary>
    /// Goes to the lobby scene; Escape reaches this when no other layer is open.
    /// </summary>
    public void OnClickBack()
    {
        NextScene(E_SCENE.eSCENE_LOBBY, -700);

    }

    /// <summary>
    /// Counts owned lands that have a real owner (not empty and not "null") and passes that count
    /// to the buff popup. Four lands with one unassigned give 3. Nothing opens when there is no
    /// prefab or land list.
    /// </summary>
    public void OnClickBuff()
    {
        if (m_nguiWidget.buffPopupPrefab == null || guildMap.landOwner_ == null)
        {
            return;
        }

        int captainCount = 0;

        for (int i = 0; i < guildMap.landOwner_.Length; ++i)
        {
            if (!string.IsNullOrEmpty(guildMap.landOwner_[i].ownerUID_) && !guildMap.landOwner_[i].ownerUID_.Equals("null"))
            {
                captainCount++;
            }
        }

        GameObject infoPopup = NGUITools.AddChild(m_nguiWidget.infoBoxContainer.gameObject, m_nguiWidget.buffPopupPrefab.gameObject);
        NGUIGuildDominionBuff buffItemUI = infoPopup.GetComponent<NGUIGuildDominionBuff>();
        buffItemUI.SetGuildCaptainCount(captainCount);
        buffItemUI._btnDelegate = OnPopupClose;

        popupStack.Push(buffItemUI);
    }

    /// <summary>
    /// Opens the notice editor with the current notice; saving calls OnClickChangeNotice.
    /// </summary>
    public void OnClickNotice()
    {
        if (m_nguiWidget.noticePopupPrefab == null)
            return;

        GameObject infoPopup = NGUITools.AddChild(m_nguiWidget.infoBoxContainer.gameObject, m_nguiWidget.noticePopupPrefab.gameObject);

        NGUIGuildDominionNotice notice = infoPopup.GetComponent<NGUIGuildDominionNotice>();
        notice.Init(guildMap.messageUse_, guildMap.noticeMessageSS_, OnClickChangeNotice);
        notice._btnDelegate = OnPopupClose;

        popupStack.Push(notice);
    }

    /// <summary>
    /// The reference is kept so that owner changes from the gift popup can refresh the list while
    /// it is open.
    /// </summary>
    public void OnClickDominionList()
    {
        if (m_nguiWidget.landListPopupPrefab == null)
            return;

        GameObject infoPopup = NGUITools.AddChild(m_nguiWidget.infoBoxContainer.gameObject, m_nguiWidget.landListPopupPrefab.gameObject);

        popupGuildLandList = infoPopup.GetComponent<NGUIGuildDominionLandList>();
        popupGuildLandList.SetDominionInfo(guildMap, OnClickManageLand_LandListPopup);
        popupGuildLandList._btnDelegate = OnPopupClose;

        popupStack.Push(popupGuildLandList);

    }

    /// <summary>
    /// Blocked when apply time is 0. The troop select popup is added under this object rather than
    /// pushed on popupStack, so Escape reaches it through the popupTroopsHeroSelect check in
    /// Update.
    /// </summary>
    public void OnClickAssignTroops()
    {
        if (guildMap.guildWarApplyTime_ == 0)
        {
            string strTitle = DataManager.TEXT("Notice_title");
            string strContent = DataManager.TEXT("Can not enter troops button. Today is not application date.");

            NGUIMessageBox.CreateMessageBox(strTitle, strContent, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            return;
        }

        GameObject clone = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_GuildWarTroopsHeroSelect");
        popupTroopsHeroSelect = NGUITools.AddChild(gameObject, clone).GetComponent<NGUIGuildWarTroopsHeroSelect>();
        popupTroopsHeroSelect.Init(guildMap.guildWarApplyTime_);
    }

    /// <summary>
    /// Closes a referenced capital popup first, even when the apply-time check then rejects the
    /// click. The tactics popup receives true when the guild owns land or apply time is 2.
    /// </summary>
    public void OnClickGuildTactics()
    {
        if (m_nguiWidget.tacticsPrefab == null)
        {
            return;
        }

        if (popupGuildCapital != null)
        {
            popupGuildCapital.OnTkPopupCloseButton();
        }

        if (guildMap.guildWarApplyTime_ == 0)
        {
            string strTitle = DataManager.TEXT("Notice_title");
            string strContent = DataManager.TEXT("Can not enter tactics button. Today is not application date.");

            NGUIMessageBox.CreateMessageBox(strTitle, strContent, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            return;
        }

        GameObject tacticsPopup = NGUITools.AddChild(m_nguiWidget.infoBoxContainer.gameObject, m_nguiWidget.tacticsPrefab.gameObject);

        NGUIGuildDominionTactics tactics = tacticsPopup.GetComponent<NGUIGuildDominionTactics>();
        tactics.SetGuildDominionScene(this
            , guildMap.corpsLandOwning_ || guildMap.guildWarApplyTime_ == 2);
        tactics._btnDelegate = OnPopupClose;

        popupStack.Push(tactics);
    }

    public void OnClickGuildMarket()
    {
        if (NGUITopContainer.ms_cInstance != null)
            NGUITopContainer.ms_cInstance.OnClickGuildDominionMarket(GuildDominionMarket.EShopKind.GUILD);
    }

    #endregion

    #region ButtonClickInsidePopup

    /// <summary>
    /// Sign-up is allowed only on apply day 1. It then fetches the squads and requires exactly 3
    /// squads with enough members, every owner slot filled, and no more owned lands than guild
    /// members. A final yes/no leads to RequestSubmitCorpsLandWar. A squad shortfall instead offers
    /// to open the tactics popup.
    /// </summary>
    public void OnClickSignUpGuildWar_CapitalPopup()
    {
        string strTitle = string.Empty;
        string strContent = string.Empty;

        if (guildMap.landOwner_ == null)
            return;

        strTitle = string.Empty;
        strContent = string.Empty;


        if (guildMap.guildWarApplyTime_ != 1)
        {
            strTitle = DataManager.TEXT("Notice_title");
            strContent = DataManager.TEXT("GuildDominion_SubmitError_NotSubmitDay");

            NGUIMessageBox.CreateMessageBox(strTitle, strContent,
                NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            return;
        }

        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_GetCorpsSquad(delegate (WWWProxy proxy)
        {
            NGUIWaitScreen.End();

            if (proxy.error != null)
            {
                DataManager.DebugLog("<color=red>SCV_GetCorpsSquad : Cannot Connect to Server</color>");
                return;
            }

            if (proxy.isDone)
            {
                DataManager.DebugLog("GetCorpsSquadCallback : " + proxy.text);
                JSONNode readData = JSON.Parse(proxy.text);

                int ifIntType = int.Parse((string)readData["result"]);

                DataManager.DebugLog("nValue : " + ifIntType);

                E_ERROR_TYPE checkResult = (E_ERROR_TYPE)ifIntType;

                if (checkResult == E_ERROR_TYPE.SUCCESS)
                {
                    stGuildWarSquadInfo corpsSquadInfo = new stGuildWarSquadInfo();
                    corpsSquadInfo.ParseSCV(readData["corpsSquad"]);

                    bool bEnoughMemebers = true;

                    // Exactly three squads are required, and each needs at least
                    // CorpsTaticsUserMin members: with a minimum of 3, squads of 5, 5 and 2 fail.
                    if (corpsSquadInfo.corpsSquad_.Count != 3)
                    {
                        bEnoughMemebers = false;
                    }

                    foreach (stSquadMemberList memberList in corpsSquadInfo.corpsSquad_.Values)
                    {
                        if (memberList.m_Members == null || memberList.m_Members.Count < DataManager.GetETC("CorpsWar", "CorpsTaticsUserMin"))
                        {
                            bEnoughMemebers = false;
                            break;
                        }
                    }

                    if (!bEnoughMemebers)
                    {
                        strTitle = DataManager.TEXT("Notice_title");
                        strContent = string.Format(DataManager.TEXT("GuildDominion_SubmitError_TaticsUserMin"), DataManager.GetETC("CorpsWar", "CorpsTaticsUserMin"));

                        NGUIMessageBox Message = NGUIMessageBox.CreateMessageBox(strTitle, strContent,
                        NGUIMessageBox.EMessageBoxType.eMBT_YESNO);

                        Message.registerEvent(new EventDelegate(
                            () => { OnClickGuildTactics(); }),
                        null,
                        null,
                        null);
                        return;
                    }

                    // The owned land count must equal the maximum: with a maximum of 5, owning 4
                    // lands fails.
                    if (guildMap.landOwner_.Length != guildMap.corpsLandOwnerMaxCount_)
                    {
                        strTitle = DataManager.TEXT("Notice_title");
                        strContent = DataManager.TEXT("GuildDominion_SubmitError_LandOwner");

                        NGUIMessageBox.CreateMessageBox(strTitle, strContent,
                NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
                        return;
                    }

                    // More owned lands than guild members fails, since each land needs a different
                    // member as owner.
                    if (guildMap.landOwner_.Length > DataManager.corpsData.member_Count_)
                    {
                        strTitle = DataManager.TEXT("Notice_title");
                        strContent = DataManager.TEXT("GuildDominion_SubmitError_GuildMember");

                        NGUIMessageBox.CreateMessageBox(strTitle, strContent,
                            NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
                        return;
                    }

                    strTitle = DataManager.TEXT("Notice_title");
                    strContent = DataManager.TEXT("GuildDominion_SubmitGuildWarWarning");

                    NGUIMessageBox mm = NGUIMessageBox.CreateMessageBox(strTitle, strContent,
                        NGUIMessageBox.EMessageBoxType.eMBT_YESNO);

                    mm.registerEvent(new EventDelegate(
                        () => { RequestSubmitCorpsLandWar(); }),
                    null,
                    null,
                    null);
                }
                else if (checkResult == E_ERROR_TYPE.NO_CORPS_WAR_SQUAD)
                {
                    strTitle = DataManager.TEXT("Notice_title");
                    strContent = string.Format(DataManager.TEXT("GuildDominion_SubmitError_TaticsUserMin"), DataManager.GetETC("CorpsWar", "CorpsTaticsUserMin"));

                    NGUIMessageBox Message = NGUIMessageBox.CreateMessageBox(strTitle, strContent,
                           NGUIMessageBox.EMessageBoxType.eMBT_YESNO);

                    Message.registerEvent(new EventDelegate(
                        () => { OnClickGuildTactics(); }),
                    null,
                    null,
                    null);
                }
                else
                {
                    NGUIMessageBox.CreateMessageBoxForNetworkError(checkResult);
                }
            }

        });

    }

    /// <summary>
    /// Opens the gift popup only for the captain, a valid land index and a land with no owner yet
    /// (empty or "null").
    /// </summary>
    public void OnClickCaptain_LandPopup(stGuildWarLand landData)
    {
        if (landData.index_ <= 0
            || !DataManager.charData.playerUID_.Equals(DataManager.corpsData.captainUID_)
            || (!string.IsNullOrEmpty(landData.ownerUID_) && !landData.ownerUID_.Equals("null")))
        {
            return;
        }

        if (m_nguiWidget.giftLandPopupPrefab != null)
        {
            GameObject infoPopup = NGUITools.AddChild(m_nguiWidget.infoBoxContainer.gameObject, m_nguiWidget.giftLandPopupPrefab.gameObject);
            popupGiftLand = infoPopup.GetComponent<NGUIGuildDominionGiftLand>();
            popupGiftLand.SetGuildLandInfo(m_mode, guildMap, landData, OnClickGiftLand_GiftLandPopup, OnClickGetLand_GiftLandPopup);

            popupGiftLand._btnDelegate = OnPopupClose;

            popupStack.Push(popupGiftLand);
        }
    }

    public void OnClickInvoke_LandPopup()
    {
        RequestStartCorpsPersonalBuff();
    }

    /// <summary>
    /// Ignores a non-positive index or an empty player UID before sending the owner change.
    /// </summary>
    public void OnClickGiftLand_GiftLandPopup(int index, string playerUID)
    {
        if (index <= 0 || string.IsNullOrEmpty(playerUID))
        {
            return;
        }

        RequestSetCorpsLandOwner(index, playerUID);
    }

    /// <summary>
    /// Owner removal is blocked while the guild owns land and the war state is anything but -1 or
    /// 1; states 0 and 2 block it. A guild that owns no land may remove owners in any state.
    /// </summary>
    public void OnClickGetLand_GiftLandPopup(int index)
    {
        if (index <= 0)
        {
            return;
        }

        if (guildMap.corpsLandOwning_ && guildWarState != -1 && guildWarState != 1)
        {
            string strTitle = DataManager.TEXT("Notice_title");
            string strContent = DataManager.TEXT("GuildDominion_GetLandError_RemoveCoprsLandOwner");

            NGUIMessageBox.CreateMessageBox(strTitle, strContent, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            return;
        }

        RequestRemoveCorpsLandOwner(index);
    }

    /// <summary>
    /// Unlike OnClickCaptain_LandPopup, the captain may open the gift popup here for lands that
    /// already have an owner.
    /// </summary>
    public void OnClickManageLand_LandListPopup(stGuildWarLand landData)
    {
        bool bCaptainLeader = DataManager.charData.playerUID_.Equals(DataManager.corpsData.captainUID_);

        if (landData.index_ <= 0 || !bCaptainLeader)
        {
            return;
        }

        if (m_nguiWidget.giftLandPopupPrefab != null)
        {
            GameObject infoPopup = NGUITools.AddChild(m_nguiWidget.infoBoxContainer.gameObject, m_nguiWidget.giftLandPopupPrefab.gameObject);
            popupGiftLand = infoPopup.GetComponent<NGUIGuildDominionGiftLand>();

            popupGiftLand.SetGuildLandInfo(m_mode, guildMap, landData, OnClickGiftLand_GiftLandPopup, OnClickGetLand_GiftLandPopup);

            popupGiftLand._btnDelegate = OnPopupClose;

            popupStack.Push(popupGiftLand);
        }
    }

    public void OnClickEnterGuildWar()
    {
        EnterGuildWar();
    }

    /// <summary>
    /// Updates the notice locally and turns its display on; no server request is made here.
    /// </summary>
    public void OnClickChangeNotice(string message)
    {
        guildMap.noticeMessageSS_ = message;
        guildMap.messageUse_ = true;

        SetSelectBattleLandUI();
    }

    #endregion

    /// <summary>
    /// Creates the loading UI, adds a top container only if none exists yet, replaces the broadcast
    /// widget, clears the notice, and shows the notice button only to the guild captain.
    /// </summary>
    private void InitUIObject()
    {
        loaderUI = (LoadingUI)Instantiate(MainController.Instance.uiScenePrefab[(int)E_SCENE.eSCENE_LOADING], new Vector3(0, 0, 0), Quaternion.identity);

        if (NGUITopContainer.ms_cInstance == null)
        {
            NGUITopContainer topContainer = NGUITools.AddChild(NGUITools.GetUIRoot(), m_nguiWidget.topContaninerPrefab).GetComponent<NGUITopContainer>();
            topContainer.SetMode(NGUITopContainer.EMode.GUILD_DOMINION);
            topContainer.Refresh();
            topContainer.onClickHome = OnClickHomeButton;
        }

        if (NGUIBroadCast.Instance != null)
        {
            Destroy(NGUIBroadCast.Instance.gameObject);
        }

        NGUITools.AddChild(NGUITools.GetUIRoot(), m_nguiWidget.broadCastPrefab.gameObject);

        if (m_nguiWidget.noticeTexture != null)
        {
            NGUITools.SetActive(m_nguiWidget.noticeTexture.gameObject, false);
        }

        if (m_nguiWidget.noticeLabel != null)
        {
            m_nguiWidget.noticeLabel.text = string.Empty;
        }

        if (DataManager.corpsData.captainUID_.Equals(DataManager.charData.playerUID_))
        {
            if (m_nguiWidget.noticeButton != null)
            {
                NGUITools.SetActive(m_nguiWidget.noticeButton.gameObject, true);
            }
        }
        else
        {
            if (m_nguiWidget.noticeButton != null)
            {
                NGUITools.SetActive(m_nguiWidget.noticeButton.gameObject, false);
            }
        }
    }

    #region Dominion Map Functions
    /// <summary>
    /// The map argument serves only as a null check; the children walked are those of mapObject.
    /// Each "Map_NN" child is stored in slot NN-1, flattened to Y 0 and given a reward marker
    /// (created once per slot), which is placed at the table's m_LandPos with Z 15 and has its
    /// event flag hidden.
    /// </summary>
    private void InitDominionMap(GameObject map)
    {
        if (map == null)
        {
            return;
        }

        if (dominionMapTransform == null)
        {
            dominionMapTransform = new Transform[DOMINION_MAP_MAX];
        }

        if (dominionMapReward == null)
        {
            dominionMapReward = new GameObject[DOMINION_MAP_MAX];
        }

        foreach (Transform child in mapObject.transform)
        {
            string name = child.name;

            if (!name.Contains("Map_"))
            {
                continue;
            }

            // Characters 4 and 5 are the land number: "Map_07" gives 7, stored in slot 6. The name
            // must start with "Map_" followed by two digits.
            name = name.Substring(4, 2);
            int i = int.Parse(name);

            dominionMapTransform[i - 1] = child;

            if (child.position.y != 0)
            {
                child.position = new Vector3(child.position.x, 0, child.position.z);
            }

            if (dominionMapTransform[i - 1] != null)
            {
                if (dominionMapReward[i - 1] == null)
                {
                    dominionMapReward[i - 1] = Instantiate(m_nguiWidget.dominionLandRewardPrefab) as GameObject;
                }

                dominionMapReward[i - 1].transform.parent = child;
            }

            stDominionLandData dominionLandData;

            if (DataManager.DominionLandDatas.TryGetValue(i, out dominionLandData))
            {
                dominionMapReward[i - 1].transform.localPosition = new Vector3(dominionLandData.m_LandPos.x, dominionLandData.m_LandPos.y, 15.0f);
                dominionMapReward[i - 1].transform.FindChild("TextureEventFlag").gameObject.SetActive(false);
            }
        }
    }

    #endregion

    /// <summary>
    /// The result popup is added under this object and pushed on the stack, so closing it through
    /// OnPopupClose also clears the result flag and restores the UI root.
    /// </summary>
    public void ResultPopup()
    {
        if (m_nguiWidget.dominionResultPrefab != null)
        {
            GameObject cloned = NGUITools.AddChild(base.gameObject, m_nguiWidget.dominionResultPrefab.gameObject);

            popupGuildResult = cloned.GetComponent<NGUIGuildWarBattleDominionResult>();
            popupGuildResult.SetInfo(rewardResult);
            popupGuildResult._btnDelegate = OnPopupClose;
            popupStack.Push(popupGuildResult);

        }
    }

    /// <summary>
    /// DontDestroyOnLoad keeps this controller alive while the map level loads asynchronously; the
    /// loader then calls OnLoadBGComplete. Awake passes no selected land values.
    /// </summary>
    private void LoadDominionScene(params float[] selectedLand)
    {
        DontDestroyOnLoad(gameObject);

        loaderUI.LoadLevelAsync("Assets/Editor/Resources/BG/SelectDominion/Map3D", OnLoadBGComplete, selectedLand);
    }

    /// <summary>
    /// Adopts the loaded level: it renames and reparents RootObject under this object, finds the
    /// map camera and Map_3D, fills the land arrays, applies the 3D overrides and fog, removes the
    /// loader and starts the screen. InitDominionMap must run before the material loop, which reads
    /// dominionMapTransform.
    /// </summary>
    private void OnLoadBGComplete()
    {
        DataManager.DebugLog("--- Load Complete Dominion Scene");
        rootObject = GameObject.Find("RootObject");

        rootObject.gameObject.SetActive(true);

        rootObject.name = "selectDominion3D";
        rootObject.transform.parent = transform;
        GameObject mm = GameObject.Find("Camera_map3D");
        mainCamera = mm.GetComponent<Camera>();
        dominionCamera = mainCamera.GetComponent<DominionSceneCamera>();

        mapObject = GameObject.Find("Map_3D");

        InitDominionMap(rootObject);

        DataManager.DebugLog("--- Complete Dominion Scene Get Info");

        if (m_guildMap3dData != null)
        {
            // Light Map
            if (m_guildMap3dData.lightMap != null)
            {
                LightmapData[] lightmapDataArray = LightmapSettings.lightmaps;

                // Only the second lightmap entry is replaced, and only when at least two exist;
                // otherwise the same array is assigned back unchanged.
                if (lightmapDataArray.Length >= 2)
                {
                    LightmapData lightmapData = new LightmapData();
                    lightmapData.lightmapFar = m_guildMap3dData.lightMap;
                    lightmapDataArray[1] = lightmapData;
                }

                LightmapSettings.lightmaps = lightmapDataArray;
            }

            if (m_guildMap3dData.landMaterial != null)
            {
                for (int i = 0; i < dominionMapTransform.Length; i++)
                {
                    // Each land gets its own material copy so that RefreshMapColor can tint lands
                    // separately; the loop expects every one of the 40 slots to be filled.
                    dominionMapTransform[i].gameObject.GetComponent<MeshRenderer>().material = new Material(m_guildMap3dData.landMaterial);
                }
            }

            if (m_guildMap3dData.waterMaterial != null)
            {
                GameObject water = GameObject.Find("Simple Water_TK_map");

                if (water != null)
                {
                    water.GetComponent<MeshRenderer>().material = new Material(m_guildMap3dData.waterMaterial);
                }
            }

            //Cloud
            if (m_guildMap3dData.cloudTexture != null)
            {
                GameObject cloud = GameObject.Find("cloud_FX");
                foreach (Transform child in cloud.transform)
                {
                    ParticleSystemRenderer cloudObj  = child.gameObject.GetComponent<ParticleSystemRenderer>();

                    // Only particle renderers using the instanced cloud material get the new
                    // texture; Unity adds " (Instance)" to the names of material copies.
                    if (cloudObj.material == null || !cloudObj.material.name.Equals("cloud1-1 (Instance)"))
                        continue;

                    cloudObj.material.mainTexture = m_guildMap3dData.cloudTexture;
                  
                }
            }

            // The fog colour is set on SceneState before FogSetting applies it.
            rootObject.GetComponent<SceneState>().fogColor = m_guildMap3dData.fogColor;
        }

        SceneState sc = rootObject.GetComponent<SceneState>();
        sc.FogSetting();

        DataManager.DebugLog("--- Complete Dominion Scene Change Color");

        // 씬로딩이 다 끝나면 로딩용 UI를 제거한다.
        if (loaderUI != null)
        {
            GameObject.Destroy(loaderUI.gameObject);
            loaderUI = null;
        }

        OnStart();


    }

    #region TouchEvent
    /// <summary>
    /// Touch input goes through the same press and release logic as the mouse.
    /// </summary>
    void OnTouchDown(Touch touch)
    {
        OnMouse1Down(touch.position);
    }

    void OnTouchUp(Touch touch)
    {
        OnMouse1Up(touch.position);
    }

    void OnMouse1Down(Vector2 screenPosition)
    {
        // A press is ignored during the land animation, or when NGUI reports a hovered object with
        // a collider, meaning the press landed on UI.
        if (isWindowMove)
        {
            return;
        }

        GameObject hitObject = UICamera.hoveredObject;
        if (hitObject != null)
        {
            Collider hitCollider = hitObject.GetComponent<Collider>();
            if (hitCollider != null)
            {
                return;
            }
        }

        if (!m_bIsDraging && !m_bIsMultiTouching)
        {
            m_bIsTouching = true;
        }
    }

    void OnMouse1Up(Vector2 screenPosition)
    {
        // A release counts as a tap only if the press started one and no drag or second finger
        // followed; it is also ignored during the animation or while the result popup is pending.
        if (m_bIsDraging || m_bIsMultiTouching || !m_bIsTouching)
        {
            return;    
        }

        if (isWindowMove || isResultPopup)
        {
            return;
        }

        m_bIsTouching = false;
        OnScreenTouchUp(screenPosition);
    }

    // 화면 및 3D 오브젝트 터치 
    private void OnScreenTouchUp(Vector2 screenPos)
    {
        // Ignores taps while a message box is up, in UNSELECTABLE_CAPITAL, or while a result is
        // pending. Otherwise it raycasts from the map camera, and a hit on a collider tagged "Map"
        // starts the selection animation for that land name.
        if (mainCamera == null
            || NGUIMessageBox.IsShowMessageBox())
            return;

        if (!m_bDominionView)
            return;

        if (isResultPopup)
            return;

        Ray mRay = mainCamera.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0));
        RaycastHit hit;
        if (Physics.Raycast(mRay, out hit) && hit.collider.CompareTag("Map"))
        {
            DataManager.DebugLog("hit obj name : " + hit.collider.name + ", tag : " + hit.collider.tag);

            string landName = hit.collider.name;

            StartCoroutine(OnSelectedLand(landName));
        }
    }

    /// <summary>
    /// Starting a drag cancels any pending tap and stops the camera's own movement so the drag
    /// controls it.
    /// </summary>
    void OnDraggingStart(TouchEventHandler.DragInfo dragInfo)
    {
        if (NGUIMessageBox.IsShowMessageBox()
            || popupStack.Count > 0 || isWindowMove || isResultPopup)
        {
            return;
        }

        m_bIsDraging = true;
        m_bIsTouching = false;

        dominionCamera.isMoving = false;
    }

    void OnDraggingEnd(TouchEventHandler.DragInfo dragInfo)
    {
        if (NGUIMessageBox.IsShowMessageBox()
            || popupStack.Count > 0 || isWindowMove || isResultPopup)
        {
            return;
        }

        m_bIsDraging = false;
        m_bIsTouching = false;
    }

    void OnDragging(TouchEventHandler.DragInfo dragInfo)
    {
        if (NGUIMessageBox.IsShowMessageBox()
            || popupStack.Count > 0 || isWindowMove || isResultPopup)
        {
            return;
        }


        // Pans by a fifth of the drag delta: 50 pixels right moves the camera 10 units down X. The
        // new position is kept only when CheckCameraPosition returns false.
        Vector3 cameraPos = mainCamera.transform.position;
        cameraPos.x -= dragInfo.delta.x / 5.0f;
        cameraPos.z -= dragInfo.delta.y / 5.0f;

        if (!dominionCamera.CheckCameraPosition(cameraPos))
        {
            mainCamera.transform.position = cameraPos;
        }
    }

    /// <summary>
    /// A second finger cancels any drag or tap in progress, so lifting after a pinch does not
    /// select a land.
    /// </summary>
    void OnDualFingerStart(TouchEventHandler.DualFingerInfo dualFingerInfo)
    {
        if (NGUIMessageBox.IsShowMessageBox()
            || popupStack.Count > 0 || isWindowMove || isResultPopup)
        {
            return;
        }

        m_bIsMultiTouching = true;
        m_bIsDraging = false;
        m_bIsTouching = false;
    }

    void OnDualFingerEnd(TouchEventHandler.DualFingerInfo dualFingerInfo)
    {
        if (NGUIMessageBox.IsShowMessageBox()
            || popupStack.Count > 0 || isWindowMove || isResultPopup)
        {
            return;
        }

        m_bIsMultiTouching = false;
    }

    void OnPinch(TouchEventHandler.PinchInfo pinchInfo)
    {
        if (NGUIMessageBox.IsShowMessageBox()
            || popupStack.Count > 0 || isWindowMove || isResultPopup)
        {
            return;
        }

        // A positive pinch value zooms out; zero or negative zooms in.
        if (pinchInfo.m_pinch > 0.0f)
        {
            dominionCamera.ZoomOut();
        }
        else
        {
            dominionCamera.ZoomIn();
        }
    }
    #endregion

    /// <summary>
    /// Each frame it lerps from the current position toward endPos by the elapsed fraction, so the
    /// movement eases as it nears the target; after timer seconds it snaps exactly to endPos.
    /// </summary>
    IEnumerator MoveLand(Transform target, Vector3 endPos, float timer)
    {
        float startTime = Time.time;

        while (Time.time < startTime + timer)
        {
            target.position = Vector3.Lerp(target.position, endPos, (Time.time - startTime) / timer);
            yield return null;
        }

        target.position = endPos;
    }

    /// <summary>
    /// Locks input with isWindowMove and reads the land number from characters 4 and 5 of the name.
    /// It centres the camera on the land's first child when the land is in the table and on the
    /// land itself otherwise, flattens every land, raises the picked one, waits 0.5 seconds, runs
    /// PickLand and then unlocks input.
    /// </summary>
    IEnumerator OnSelectedLand(string name, bool isMove = true)
    {
        isWindowMove = true;

        Transform landTransform = FindLand(name);

        if (landTransform == null)
        {
            yield return null;
        }

        name = name.Substring(4, 2);
        int i = int.Parse(name);
        DataManager.DebugLog("map index : " + i.ToString());

        OnStartSelectLandAnimation(i);

        Vector3 tempPicCross = landTransform.position;
        stDominionLandData dominionLandData;

        if (DataManager.DominionLandDatas.TryGetValue(i, out dominionLandData))
        {
            Transform capitalImage = landTransform.GetChild(0);

            tempPicCross = capitalImage.position;
        }

        dominionCamera.MoveCamera(tempPicCross);

        // Every land is dropped to Y 0 at once, so only the newly picked land is raised.
        for (int j = 0; j < dominionMapTransform.Length; j++)
        {
            dominionMapTransform[j].position = new Vector3(dominionMapTransform[j].position.x, 0, dominionMapTransform[j].position.z);
        }

        MoveUpLand(i);

        yield return new WaitForSeconds(0.5f);

        OnEndSelectLandAnimation(i);

        isWindowMove = false;
    }

    /// <summary>
    /// Takes a land number starting at 1 and raises that land to DOMINION_LAND_MOVE_Y over 0.5
    /// seconds.
    /// </summary>
    private void MoveUpLand(int index)
    {
        Vector3 newLandEndPos = new Vector3(dominionMapTransform[index - 1].position.x, DOMINION_LAND_MOVE_Y, dominionMapTransform[index - 1].position.z);

        StartCoroutine(MoveLand(dominionMapTransform[index - 1], newLandEndPos, 0.5f));
    }

    /// <summary>
    /// Only lands that are not already at Y 0 get a lowering coroutine.
    /// </summary>
    private void MoveDownAllLand()
    {
        foreach (Transform map in dominionMapTransform)
        {
            if (map.position.y != 0)
            {
                Vector3 newLandEndPos = new Vector3(map.position.x, 0, map.position.z);

                StartCoroutine(MoveLand(map, newLandEndPos, 0.5f));
            }
        }
    }

    /// <summary>
    /// First resets all 40 lands to the disabled or normal colour and removes any TweenColor left
    /// from a previous SELECT_BATTLE pulse; in the capital-selection modes it stops there.
    /// Otherwise it paints the capital, then owned lands by owner, then in SELECT_BATTLE the
    /// attackable lands, which also get a one-second ping-pong tween toward half grey. Later writes
    /// win.
    /// </summary>
    private void RefreshMapColor()
    {
        for (int i = 0; i < DOMINION_MAP_MAX; ++i)
        {
            if (m_mode == EMode.UNSELECTABLE_CAPITAL)
            {
                dominionMapTransform[i].GetComponent<MeshRenderer>().material.SetColor("_Color", m_nguiWidget.dominionDisableColor);
            }
            else
            {
                dominionMapTransform[i].GetComponent<MeshRenderer>().material.SetColor("_Color", m_nguiWidget.dominionNormarColor);
            }

            Destroy(dominionMapTransform[i].gameObject.GetComponent<TweenColor>());
        }

        if (m_mode == EMode.UNSELECTABLE_CAPITAL || m_mode == EMode.SELECT_CAPITAL)
            return;

        // A capital index of 0 means no capital yet, so no land gets the capital colour.
        if (guildMap.guildMemberCapitalIndex_ > 0)
        {
            dominionMapTransform[guildMap.guildMemberCapitalIndex_ - 1].GetComponent<MeshRenderer>().material.SetColor("_Color", m_nguiWidget.dominionCapitalColor);
        }

        foreach (stGuildWarLand guildOwnData in guildMap.landOwner_)
        {
            // The capital was painted above, so it is skipped here and keeps the capital colour
            // instead of an owner colour.
            if (guildMap.guildMemberCapitalIndex_ == guildOwnData.index_)
                continue;

            int mapIndex = guildOwnData.index_;
            if (guildOwnData.ownerUID_.Equals(DataManager.charData.playerUID_))
            {
                dominionMapTransform[mapIndex - 1].GetComponent<MeshRenderer>().material.SetColor("_Color", m_nguiWidget.dominionMyLandColor);
            }
            else
            {
                dominionMapTransform[mapIndex - 1].GetComponent<MeshRenderer>().material.SetColor("_Color", m_nguiWidget.dominionOccupiedColor);
            }
        }

        if (m_mode == EMode.SELECT_BATTLE)
        {
            foreach (int i in attackableLandIndex)
            {
                dominionMapTransform[i - 1].GetComponent<MeshRenderer>().material.SetColor("_Color", m_nguiWidget.dominionInvasionColor);

                // The pulse runs between the invasion colour and half-transparent grey until the
                // next RefreshMapColor removes the component.
                UITweener tweener = TweenColor.Begin(dominionMapTransform[i - 1].gameObject, 1.0f, new Color(0.5f, 0.5f, 0.5f, 0.5f));
                tweener.style = UITweener.Style.PingPong;
            }
        }
    }
}
