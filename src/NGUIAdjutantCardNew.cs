using UnityEngine;
using AdjutantExtension;

/// <summary>
/// Shows one adjutant as a card and can open a detail popup for it. Either SetInfo overload stores
/// its input and calls AdjstantCard, which fills the name, title, back art, stars, class icon,
/// level, face and lock icons. OnInfoButtonClick creates the popup once under a UI root, and Close
/// or OnClickStageAdjutantInfoClose destroys it. The m_bActiveInput flag gates opening and closing,
/// and m_bClickEnalbe also gates opening.
/// </summary>
public class NGUIAdjutantCardNew : MonoBehaviour
{
    /// <summary>
    /// The order matters: AdjstantCard uses each value as an index into nguiWidget.classTexture, so
    /// ARCHER is 0, MAGICIAN 1, ASSASSIN 2 and WARRIOR 3.
    /// </summary>
    public enum eClassType
    {
        ARCHER,
        MAGICIAN,
        ASSASSIN,
        WARRIOR,
    }

    /// <summary>
    /// Owned adjutant record; it supplies the level, transcendence, bind and cash flags, and the ID
    /// used when the popup opens. Only the stAdjutant overload of SetInfo assigns it.
    /// </summary>
    protected stAdjutant m_adjutant;
    protected stAdjutant m_stAdjutant;
    /// <summary>
    /// Static data record that AdjstantCard reads for the name, title, grade, class and
    /// illustration.
    /// </summary>
    protected stAdjutantData m_adjutantData;

    /// <summary>
    /// The open detail popup, or null when none is open. Its being null is what lets
    /// OnInfoButtonClick create a new one.
    /// </summary>
    protected NGUIStageAdjutantInfo m_CardInfoView;

    private bool m_bClickEnalbe = false; // 카드 클릭 가능 상태(보지 입장시에는 불가능)
    public UnityEngine.GameObject adjutantInfoPrefab;
    public NGUIAdjutantCardNew.NGUIWidget nguiWidget;
    private bool m_bTopMenu = false;
    protected bool m_bActiveInput = true;
    /// <summary>
    /// When set, this is the parent for the popup; otherwise the popup goes under the card's own UI
    /// root.
    /// </summary>
    protected UnityEngine.GameObject m_UIRootObj = null;
    /// <summary>
    /// Applied to the popup only when it is created, so a change made while it is open takes effect
    /// on the next open.
    /// </summary>
    private int m_nSortOrder = 0;
    

    [System.Serializable]
    public class NGUIWidget
    {
        public UIPanel frontPanel;
        public UIPanel clippingPanel;
        public UIPanel facePanel;

        public UITexture frontTexture;
        public UITexture faceTexture;
        public UITexture backTexture;

        public UILabel lvLabel;
        public UILabel nameLabel;
        public UILabel titleLabel;
        public UITexture nameTexture;
        public UITexture[] starTextures;
        public UITexture[] bigStarTextures;
        public UITexture[] classTexture;
        public UIWidget frontWidget;
        public UITexture bindLockTexture;
        public UITexture bLockTexture;

        public UIGrid starGrid;
        public UIGrid bigStarGrid;
    }

    //====================================================
    // 멤버 함수 
    //---------------------------------------------
	public bool EnableClick
	{
		// Write-only, and SetInfo overwrites it from its bStage argument, so call this after
		// SetInfo.
		set { m_bClickEnalbe = value; }
	}

    void Awake ()
    {
        // Sends OnLocalize to this object and its children so localized labels refresh when the
        // card is created; receivers are optional.
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    public bool SetInfo(stAdjutantData adjutantData, bool bStage = false, bool bTopMenu = false)
    {
        // m_adjutant is not touched here, so the level and lock icons keep whatever record the
        // card held before.
        m_adjutantData = adjutantData;
        m_bClickEnalbe = bStage;
        m_bTopMenu = bTopMenu;
        return AdjstantCard();
    }

    public bool SetInfo(stAdjutant adjutant, bool bStage = false, bool bTopMenu = false)
    {
        m_adjutant = adjutant;
        m_bClickEnalbe = bStage;
        m_bTopMenu = bTopMenu;

        // Resolves the static data from the record's default key; if that fails the card is left
        // unchanged and false is returned.
        if (DataManager.GetAdjutantData(m_adjutant.strDefaultKey, out m_adjutantData) == false)
        {
            DataManager.DebugLog("<color=lime>[NGUIAdjutantCardNew] Can't find adjutant : " + m_adjutant.strDefaultKey + "</color>");
            return false;
        }

        return AdjstantCard();
    }

    public bool GetActiveAdjutantInfo()
    {
        return (m_CardInfoView != null);
    }

    /// <summary>
    /// Redraws the whole card from m_adjutantData and m_adjutant, so it can be called again after
    /// either changes.
    /// </summary>
    public bool AdjstantCard()
    {
        string name = DataManager.TEXT(m_adjutantData.name);
        // Keeps only the text before the first '('. For example, "Name (Alt)" becomes "Name ".
        string[] targetName = name.Split('(');

        if (targetName.Length > 0)
        {
            name = targetName[0];
        }
        nguiWidget.nameLabel.text = name;

        if( nguiWidget.titleLabel != null )
        {
            string desc = string.Empty;

            // The text "NONE" marks a missing title and yields an empty label.
            if( m_adjutantData.strTitle != "NONE" )
            {
                desc = DataManager.TEXT(m_adjutantData.strTitle);
            }
            nguiWidget.titleLabel.text = desc;
        }		

        /// 풀네임이미지를 북마크된것을 로드한다.
        Texture2D img = MainController.dataMgr.LoadNameImages(m_adjutantData.name);
        if (img != null)
        {
            nguiWidget.nameTexture.mainTexture = img;
            nguiWidget.nameTexture.SetDimensions(img.width, img.height);
        }
        // The label is hidden even when no name image loads, so the name is then not shown.
        NGUITools.SetActive(nguiWidget.nameLabel.gameObject, false);
        // D is the default back for grades that match no branch below.
        string backCardPath = "UI_CharCard_D_Back";
        if (m_adjutantData.strGrade == DataManager.ARARERITYCOMMONSTRING)
        {
            backCardPath = "UI_CharCard_C_Back";
        }
        else if (m_adjutantData.strGrade == DataManager.ARARERITYRAREUNIQUESTRING)
        {
            backCardPath = "UI_CharCard_B_Back";

        }
        else if (m_adjutantData.strGrade == DataManager.ARARERITYLEGENDARYSTRING)
        {
            backCardPath = "UI_CharCard_A_Back";
        }
        else if (m_adjutantData.strGrade == DataManager.ARARERITYGOLDLEGENDARYSTRING)
        {
            backCardPath = "fx_cardback_01";
        }
        else if (m_adjutantData.strGrade == DataManager.ARARERITYEVENTSTRING)
        {
            backCardPath = "UI_CharCard_S_Back";
        }

        // Gold legendary swaps the front frame and leaves the back texture alone; its backCardPath
        // names an effect object attached later, and only when face alpha data exists.
        if (m_adjutantData.strGrade == DataManager.ARARERITYGOLDLEGENDARYSTRING)
        {
            nguiWidget.frontTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/CharCard/UI_Gold_CharCard_Frame");
        }
        else
        {
            nguiWidget.backTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/CharCard/" + backCardPath);
        }

        UIWidget starWidget = null;
        UIWidget bigStarWidget = null;

        if (nguiWidget.starGrid != null)
        {
            starWidget = nguiWidget.starGrid.GetComponent<UIWidget>();
        }
        if (nguiWidget.bigStarGrid != null)
        {
            bigStarWidget = nguiWidget.bigStarGrid.GetComponent<UIWidget>();
        }

        // Up to grade 6, the grade is the count of small stars. For example, grade 4 turns on
        // small stars 0 to 3, and every big star is hidden.
        if (m_adjutantData.grade <= 6)
        {
            if (nguiWidget.bigStarTextures != null && nguiWidget.bigStarTextures.Length > 0)
            {
                // The loop reads up to four entries; an array shorter than four is skipped past its end.
                for (int i = 0; i < 4; i++)
                {
                    if (i < nguiWidget.bigStarTextures.Length && nguiWidget.bigStarTextures[i] != null)
                    {
                        nguiWidget.bigStarTextures[i].gameObject.SetActive(false);
                    }
                }
            }

            // starTextures must have at least six entries, since indexes 0 to 5 are read without a
            // length check.
            for (int i = 0; i < 6; i++)
            {
                if (i < m_adjutantData.grade)
                {
                    nguiWidget.starTextures[i].gameObject.SetActive(true);
                }
                else
                {
                    nguiWidget.starTextures[i].gameObject.SetActive(false);
                }
            }
            if (starWidget != null)
            {
                starWidget.pivot = UIWidget.Pivot.Top;
            }
            if(bigStarWidget != null)
            {
                bigStarWidget.pivot = UIWidget.Pivot.Center;
            }
            if (nguiWidget.bigStarGrid != null)
            {
                nguiWidget.bigStarGrid.pivot = UIWidget.Pivot.Center;
            }
            if (nguiWidget.starGrid != null)
            {
                nguiWidget.starGrid.pivot = UIWidget.Pivot.Center;
            }
        }
        else
        {
            // Above grade 6, each big star stands for five grades and the remainder is shown as
            // small stars. For example, grade 7 gives 7/5 = 1 big star and 7%5 = 2 small ones;
            // grade 10 gives 2 big and 0 small.
            int i = 0;
            for (i = 0; i < 4; i++)
            {
                // The Length test runs before the null test on element i, so an array shorter than
                // four is skipped past its end instead of throwing.
                if (nguiWidget.bigStarTextures != null && i < nguiWidget.bigStarTextures.Length && nguiWidget.bigStarTextures[i] != null)
                {
                    if (i < m_adjutantData.grade / 5)
                    {
                        nguiWidget.bigStarTextures[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        nguiWidget.bigStarTextures[i].gameObject.SetActive(false);
                    }
                }
            }
            for (i = 0; i < 6; i++)
            {
                if (i < (m_adjutantData.grade %5))
                {
                    nguiWidget.starTextures[i].gameObject.SetActive(true);
                }
                else
                {
                    nguiWidget.starTextures[i].gameObject.SetActive(false);
                }
            }

            if (starWidget != null)
            {
                starWidget.pivot = UIWidget.Pivot.TopLeft;
            }
            if (bigStarWidget != null)
            {
                bigStarWidget.pivot = UIWidget.Pivot.Left;
            }
            if (nguiWidget.bigStarGrid != null)
            {
                nguiWidget.bigStarGrid.pivot = UIWidget.Pivot.TopLeft;
            }
            if (nguiWidget.starGrid != null)
            {
                nguiWidget.starGrid.pivot = UIWidget.Pivot.TopLeft;
            }

           
        }
        // Reposition lays the grids out again after the star visibility and pivots change, so
        // hidden stars leave no gaps.
        if (nguiWidget.bigStarGrid != null)
        {
            nguiWidget.bigStarGrid.Reposition();
        }
        if (nguiWidget.starGrid != null)
        {
            nguiWidget.starGrid.Reposition();
        }

        // Every class icon is hidden first, so only the one chosen below stays visible.
        for (int i = 0; i < nguiWidget.classTexture.Length; i++)
        {
            NGUITools.SetActive(nguiWidget.classTexture[i].gameObject, false);
        }

        // Any JobClass that matches none of the three defines shows the warrior icon.
        eClassType eType = eClassType.WARRIOR;
        if (m_adjutantData.JobClass == DataManager.GetStringDefine("CL_ASSASSIN"))
        {
            eType = eClassType.ASSASSIN;
        }
        else if (m_adjutantData.JobClass == DataManager.GetStringDefine("CL_ARCHER"))
        {
            eType = eClassType.ARCHER;
        }
        else if (m_adjutantData.JobClass == DataManager.GetStringDefine("CL_MAGICIAN"))
        {
            eType = eClassType.MAGICIAN;
        }
        NGUITools.SetActive(nguiWidget.classTexture[(int)eType].gameObject, true);

        nguiWidget.lvLabel.text = "Lv." + m_adjutant.iLv.ToString();
        // Only a transcended adjutant gets a colored level label; otherwise the label's color is
        // not reset here.
        if (m_adjutant.iTranscendence > 0)
        {
            nguiWidget.lvLabel.color = AdjutantUtil.TranscendenceColor(m_adjutant);
        }

        stFaceAlpha faceAlpha; 
        if (DataManager.GetFaceAlphaData(m_adjutantData.illustration, out faceAlpha) == true)
        {
            // The face texture's material is copied so the shader values set below apply to this
            // card alone.
            Material newMat = new Material(nguiWidget.faceTexture.material);

            newMat.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(faceAlpha.m_strFaceImage));
            newMat.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(faceAlpha.m_strAlphaImage));
            newMat.SetFloat("_AlphaIndex", faceAlpha.m_nAlphaIndex);

            nguiWidget.faceTexture.material = newMat;
            nguiWidget.faceTexture.gameObject.SetActive(true);

            if (m_adjutantData.strGrade == DataManager.ARARERITYGOLDLEGENDARYSTRING)
            {
                // The gold effect is parented under the face texture and scaled to 280 by 400
                // local units. NGUIRenderQueueModifier is set to BACK, targeting faceTexture, so
                // the effect draws behind the face.
                GameObject backCard = MainController.dataMgr.LoadFXObj(backCardPath);
                    GameObject go = NGUITools.AddChild(nguiWidget.faceTexture.gameObject, backCard);
                    go.transform.localScale = new Vector3(280f, 400f, 1.0f);
                    go.transform.localPosition = new Vector3(0f, 1.44f, 0.0f);

                    NGUIRenderQueueModifier go_renderQueue = go.AddComponent<NGUIRenderQueueModifier>();
                    go_renderQueue.m_target = nguiWidget.faceTexture;
                    go_renderQueue.m_type = NGUIRenderQueueModifier.RenderType.BACK;
            }
        }

        if (nguiWidget.bindLockTexture != null)
        {
            // The bind-lock icon shows only for an adjutant that is neither bound nor cash.
            if (m_adjutant.isBind || m_adjutant.bCash) // 바운드 이거나 캐시 이면 고정
                NGUITools.SetActive(nguiWidget.bindLockTexture.gameObject, false);
            else
                NGUITools.SetActive(nguiWidget.bindLockTexture.gameObject, true);
        }
        if (nguiWidget.bLockTexture != null)
        {
            // The bLock icon tracks the bind flag alone.
            if (m_adjutant.isBind == true)
            {
                NGUITools.SetActive(nguiWidget.bLockTexture.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(nguiWidget.bLockTexture.gameObject, false);
            }
        }

        return true;
    }

    public stAdjutant GetAdjutant() { return m_adjutant; }

    //- 정보창에
    public void SetCardInfoTab(int type)
    {
        // Does nothing when no popup is open.
        if(m_CardInfoView != null)
        {
            m_CardInfoView.SetTabMove(type);
        }
    }

    /// <summary>
    /// Opens the popup only when input is active and clicking is enabled; a click while it is
    /// already open does nothing.
    /// </summary>
    public void OnInfoButtonClick()
    {
        if (m_bActiveInput == false)
            return;

        if (m_bClickEnalbe == false)
            return;

        if (m_CardInfoView == null)
        {
            GameObject root = null;
            if( m_UIRootObj != null )
            {
                root = m_UIRootObj;
            }
            else
            {
                root = NGUITools.GetUIRoot(transform).gameObject;
            }

            m_CardInfoView = NGUITools.AddChild(root, adjutantInfoPrefab).GetComponent<NGUIStageAdjutantInfo>();

            m_CardInfoView.SetInfo(m_adjutant, m_adjutant);
            // Ten above the front panel, so the popup draws over this card's three panels.
            m_CardInfoView.SetDepth(nguiWidget.frontPanel.depth + 10);

            stAdjutant adjutant;
            // Read-only mode (true) is used when the ID is not found through
            // DataManager.GetAdjutant, when the card is not in the top menu, or when the adjutant
            // is bound. For example, an owned, unbound top-menu card gets the editable mode.
            if (!DataManager.GetAdjutant(m_adjutant.strID, out adjutant) || !m_bTopMenu || m_adjutant.isBind)
            {
                m_CardInfoView.SetInfoMode(true, false);
            }
            else
            {
                m_CardInfoView.SetInfoMode(false, false);
            }
            m_CardInfoView.SetSortOrder(m_nSortOrder);
            // Routes the popup's close button through Close, so the input gate applies there too.
            m_CardInfoView.onClickClose = Close;

            // In the adjutant book scene, the bottom buttons, fusion toggle, third ability grid
            // and fusion text are hidden.
            if (MainController.Instance.uiCurrentScene != null &&
                MainController.Instance.uiCurrentScene.GetComponent<AdjutantBookScene>() != null)
            {
                m_CardInfoView.bottomButtonGrid.gameObject.SetActive(false);
                m_CardInfoView.toggleFusion.gameObject.SetActive(false);
                m_CardInfoView.gridAbility3.gameObject.SetActive(false);
                m_CardInfoView.fusionInfoLabel.text = string.Empty;
            }
        }
    }

    // 카드 정보창 닫기
    public void OnClickStageAdjutantInfoClose()
    {
        if (m_bActiveInput == false)
            return;

        if (m_CardInfoView != null)
        {
            // The reference is cleared after destruction so the next click builds a fresh popup.
            NGUITools.DestroyImmediate(m_CardInfoView.gameObject);
            m_CardInfoView = null;
        }
    }

    public void SetDepth(int depth)
    {
        // The panels are stacked by one depth each. For example, depth 20 gives front 20, clipping
        // 19 and face 18, so the face draws beneath the frame.
        nguiWidget.frontPanel.depth = depth;
        nguiWidget.clippingPanel.depth = depth - 1;
        nguiWidget.facePanel.depth = depth - 2;
    }

    public void SetUIRoot(GameObject root)
    {
        m_UIRootObj = root;
    }

    public void Close()
    {
        // Checked again inside OnClickStageAdjutantInfoClose, so both close paths honor the flag.
        if (m_bActiveInput == false)
            return;

        OnClickStageAdjutantInfoClose();
    }

    internal void EnableInput(bool flag)
    {
        m_bActiveInput = flag;
    }

    // Whether the card's buttons (info, close) take input.
    public bool activeButtons { get { return m_bActiveInput; } set { EnableInput(value); } }

    public void SetInfoViewSortOrder(int nSortOrder)
    {
        m_nSortOrder = nSortOrder;
    }

    // 보유
    public void SetAdjutantBookStyle()
    {
        // Overrides what AdjstantCard set, so call it after SetInfo.
        if (nguiWidget.lvLabel != null)
        {
            nguiWidget.lvLabel.text = "Lv.1";
        }

        // 잠금 아이콘
        if (nguiWidget.bindLockTexture != null)
        {
            NGUITools.SetActive(nguiWidget.bindLockTexture.gameObject, false);
        }
    }

    // 경매장
    public void SetAuctionStyle()
    {
        // Hides the level label; a later AdjstantCard call sets its text but does not show it
        // again.
        if (nguiWidget.lvLabel != null)
        {
            NGUITools.SetActive(nguiWidget.lvLabel.gameObject, false);
        }
    }

    //! 팝업시에는 잠금버튼을 제거하기 위해..
    public void LockVisible(bool visible)
    {
        // bLockTexture must be assigned; unlike the other lock checks, this one has no null test.
        NGUITools.SetActive(nguiWidget.bLockTexture.gameObject, visible);
    }

    public void FindStageAdjutantInfoFromScene()
    {
        // Adopts a popup already in the scene by the clone name Unity gives an instantiated
        // prefab, so SetCardInfoTab and close then act on it.
        GameObject goAdjutantInfo = GameObject.Find("NGUI_PRF_Stage_AdjutantInfo(Clone)");
        if (goAdjutantInfo != null)
        {
            m_CardInfoView = goAdjutantInfo.GetComponent<NGUIStageAdjutantInfo>();
        }
    }
}
