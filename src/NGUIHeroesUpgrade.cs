/*
 * Shows a hero's grade upgrade screen. Two panels render the hero's model at its current grade and
 * at the next grade, each with star icons. They sit beside before and after stat labels and the
 * required items and gold. SetInfo drives setup in a fixed order, models arrive later through
 * LoadPlayerCallback, and Update keeps drawing each panel's camera into its texture. Pressing
 * upgrade sends a promotion request to the server; on success DoUpgrade spends the gold locally,
 * raises the selected character's grade and hands control to a parent through SendMessageUpwards.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class NGUIHeroesUpgrade : MonoBehaviour
{
    /// <summary>
    /// Panel 0 shows the current grade and panel 1 the grade one higher; each per-panel loop adds
    /// its index to the grade.
    /// </summary>
    private const int MAX_HERO_PANEL = 2;
    /// <summary>
    /// Capacity of m_EquipSlots, and so the most condition rows that get an item slot; conditions
    /// past this are skipped.
    /// </summary>
    private const int COND_COUNT_PER_VIEW = 4;
    /// <summary>
    /// Per-panel bundle of widget references gathered in SetupWidget, plus the render texture and
    /// camera wired up in InitRenderTexture.
    /// </summary>
    protected struct stHeroViewContainer
    {
        public UIWidget xWidget;
        public UITexture xTexture;
        public UIGrid xStarGrid;
        public UITexture[] xBigStars;
        public UITexture[] xSmallStars;
        public UIPanel xPanel;
        public RenderTexture xRenderTexture;
        public Camera xCamera;
    }

    public UIWidget[] heroViewContainer;
    public UIPanel[] heroPanel;
    public UILabel[] charStatsBefore;
    public UILabel[] charStatsAfter;
    public UIButton upgradeButton;
    public GameObject invenEquipSlotPrefab;

    public UIWidget[] conditionPlace;
    public UILabel[] conditionLabel;
    public UILabel upgradePriceLabel;

    protected stHeroViewContainer[] m_HeroViewContainer;
    /// <summary>
    /// Slots are created lazily in InitCondition and kept for reuse on later calls.
    /// </summary>
    protected NGUIInvenEquipSlot[] m_EquipSlots = new NGUIInvenEquipSlot[COND_COUNT_PER_VIEW];

    /// <summary>
    /// Indexed by panel and filled asynchronously by LoadPlayerCallback.
    /// </summary>
    protected Player[] m_Player;
    protected stCharacter m_Character;

    private void Awake()
    {
        // Sends OnLocalize to this object and all its children; receivers are optional, so
        // children without the method raise no error.
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        // The hero cameras are rendered by hand every frame, so the hero textures stay live while
        // the screen is open.
        RenderHero();
    }

    public void SetInfo(stCharacter xInfo)
    {
        m_Character = xInfo;
        // SetupWidget must run before InitRenderTexture, because it allocates m_HeroViewContainer
        // and finds the texture that sizes the render texture and the camera it is attached to.
        SetupWidget();
        InitPlayers();
        InitRenderTexture();
        InitCondition();
        InitStats();
    }

    /// <summary>
    /// Receives a loaded model for panel nUnitIndex, places an instance at that panel's origin and
    /// turns it toward the hero camera.
    /// </summary>
    public void LoadPlayerCallback(GameObject xResource, string strPartsFileName, string strAssetBundlePath, GameObject xThumbResource, int nUnitIndex)
    {
        // 유닛 리소스 유효성 체크
        GameObject xMobileResource = (GameObject)Instantiate(xResource, Vector3.zero, Quaternion.identity);
        if (xMobileResource == null)
        {
            // If instancing fails, the panel simply stays empty.
            return;
        }

        m_Player[nUnitIndex] = xMobileResource.AddComponent<Player>();

        m_Player[nUnitIndex].name = string.Format("MyPlayer_{0}", m_Character.strKey);

        m_Player[nUnitIndex].strCharKey = m_Character.strKey;

        m_Player[nUnitIndex].transform.parent = heroPanel[nUnitIndex].transform;
        m_Player[nUnitIndex].transform.localPosition = Vector3.zero;

        // 360 - 192 gives a 168 degree turn about the vertical axis.
        m_Player[nUnitIndex].transform.localRotation = Quaternion.Euler(
                new Vector3(0.0f, 360.0f - 192.0f, 0.0f));
    }

    private void InitPlayers()
    {
        // A fresh array is made on each call; models come back later through LoadPlayerCallback,
        // with the panel index passed as i.
        m_Player = new Player[MAX_HERO_PANEL];

        for (int i = 0; i < MAX_HERO_PANEL; ++i)
        {
            if (m_Player[i] != null)
            {
                DestroyImmediate(m_Player[i].gameObject);

                Resources.UnloadUnusedAssets();
                GC.Collect();
            }

            // Grade plus panel index picks the parts file, padded to two digits; with grade 3,
            // panel 0 asks for parts_03 and panel 1 for parts_04.
            string strResourceName = string.Format("Mob/{0}/{0}_{1}{2:D2}", m_Character.strKey, "parts_", (int)m_Character.nGrade + i);

            DataManager.DebugLog("Player::Init() strResourceName : " + strResourceName);

            MainController.dataMgr.LoadMob(strResourceName, m_Character.strKey, string.Empty, null, i, LoadPlayerCallback);

        }
    }

    private void InitStats()
    {
        // Copy of the character with only the grade raised, so that GetStats yields the stats
        // after the upgrade.
        stCharacter xafterInfo = new stCharacter();

        xafterInfo.strKey = m_Character.strKey;
        xafterInfo.strKey = m_Character.strKey;
        // The grade rises by one unless that would reach 11: grade 9 becomes 10, while grade 10
        // stays 10.
        xafterInfo.nGrade = (ObscuredInt)(m_Character.nGrade + ((m_Character.nGrade + 1) < 11 ? 1 : 0));       
        xafterInfo.nLevel = m_Character.nLevel;
        xafterInfo.nExp = m_Character.nExp;
        xafterInfo.nHP = m_Character.nHP;
        xafterInfo.nAttack = m_Character.nAttack;
        xafterInfo.nDefence = m_Character.nDefence;
        xafterInfo.btCriticalRatio = m_Character.btCriticalRatio;
        xafterInfo.btCriticalDmg = m_Character.btCriticalDmg;
        xafterInfo.btNormalHitSpeed = m_Character.btNormalHitSpeed;
        xafterInfo.btSkillHitSpeed = m_Character.btSkillHitSpeed;
        xafterInfo.fMoveSpeed = m_Character.fMoveSpeed;     
		xafterInfo.effect = m_Character.effect;
        xafterInfo.bIsLock = m_Character.bIsLock;
        xafterInfo.curEquip = m_Character.curEquip;
        xafterInfo.btEquipItemSlopCount = m_Character.btEquipItemSlopCount;

        int nHpAfter, nAtkAfter, nDefAfter;
        float fCRatioAfter;

        CharacterStatsObserver.instance.GetStats(xafterInfo, out nHpAfter, out nAtkAfter, out nDefAfter, out fCRatioAfter);

        int nHpBefore, nAtkBefore, nDefBefore;
        float fCRatioBefore;

        CharacterStatsObserver.instance.GetStats(m_Character, out nHpBefore, out nAtkBefore, out nDefBefore, out fCRatioBefore);

        // Label index 0 is attack, 1 is HP and 2 is defence, in both the before row and the after
        // row.
        charStatsBefore[0].text = string.Format("{0:n0}", nAtkBefore);
        charStatsBefore[1].text = string.Format("{0:n0}", nHpBefore);
        charStatsBefore[2].text = string.Format("{0:n0}", nDefBefore);

        charStatsAfter[0].text = string.Format("{0:n0}", nAtkAfter);
        charStatsAfter[1].text = string.Format("{0:n0}", nHpAfter);
        charStatsAfter[2].text = string.Format("{0:n0}", nDefAfter);
    }

    /// <summary>
    /// Gives each panel camera its own render texture, sized to the panel's UITexture, with a
    /// 16-bit depth buffer and point filtering, then picks a field of view from the main camera's
    /// aspect.
    /// </summary>
    private void InitRenderTexture()
    {
        // 렌더텍스쳐 생성
        for (int i = 0; i < MAX_HERO_PANEL; ++i)
        {
            m_HeroViewContainer[i].xRenderTexture = new RenderTexture(m_HeroViewContainer[i].xTexture.width, m_HeroViewContainer[i].xTexture.height, 16, RenderTextureFormat.ARGB32);
            m_HeroViewContainer[i].xRenderTexture.generateMips = false;
            m_HeroViewContainer[i].xRenderTexture.filterMode = FilterMode.Point;
            m_HeroViewContainer[i].xCamera.targetTexture = m_HeroViewContainer[i].xRenderTexture;

            // Wider screens get a narrower field of view: 16:9 (about 1.78) gives 19, 16:10 (1.6)
            // gives 20.5, 3:2 gives 22, 4:3 (about 1.33) gives 26.5, and anything under 1.2 gives
            // 43. With no main camera the field of view is left unchanged.
            if (Camera.main != null)
            {
                if (Camera.main.aspect >= 1.7f)
                {
                    m_HeroViewContainer[i].xCamera.fieldOfView = 19f;
                }
                else if (Camera.main.aspect >= 1.6f)
                {
                    m_HeroViewContainer[i].xCamera.fieldOfView = 20.5f;
                }
                else if (Camera.main.aspect >= 1.5f)
                {
                    m_HeroViewContainer[i].xCamera.fieldOfView = 22f;
                }
                else if (Camera.main.aspect >= 1.2f)
                {
                    m_HeroViewContainer[i].xCamera.fieldOfView = 26.5f;
                }
                else
                {
                    m_HeroViewContainer[i].xCamera.fieldOfView = 43f;
                }
            }
        }
    }

    /// <summary>
    /// Collects each panel's widgets by child name and shows the stars for that panel's grade,
    /// which is the current grade plus the panel index.
    /// </summary>
    private void SetupWidget()
    {
        m_HeroViewContainer = new stHeroViewContainer[MAX_HERO_PANEL];

        for (int i = 0; i < MAX_HERO_PANEL; ++i)
        {
            m_HeroViewContainer[i].xWidget = heroViewContainer[i];
            m_HeroViewContainer[i].xTexture = heroViewContainer[i].transform.FindChild("TextureHero").GetComponent<UITexture>();
            m_HeroViewContainer[i].xStarGrid = heroViewContainer[i].transform.FindChild("UIStarGrid").GetComponent<UIGrid>();

            m_HeroViewContainer[i].xBigStars = new UITexture[4];
            m_HeroViewContainer[i].xBigStars[0] = m_HeroViewContainer[i].xStarGrid.transform.FindChild("TextureBigStar01").GetComponent<UITexture>();
            m_HeroViewContainer[i].xBigStars[1] = m_HeroViewContainer[i].xStarGrid.transform.FindChild("TextureBigStar02").GetComponent<UITexture>();
            m_HeroViewContainer[i].xBigStars[2] = m_HeroViewContainer[i].xStarGrid.transform.FindChild("TextureBigStar03").GetComponent<UITexture>();
            m_HeroViewContainer[i].xBigStars[3] = m_HeroViewContainer[i].xStarGrid.transform.FindChild("TextureBigStar04").GetComponent<UITexture>();

            m_HeroViewContainer[i].xSmallStars = new UITexture[7];
            m_HeroViewContainer[i].xSmallStars[0] = m_HeroViewContainer[i].xStarGrid.transform.FindChild("TextureStar01").GetComponent<UITexture>();
            m_HeroViewContainer[i].xSmallStars[1] = m_HeroViewContainer[i].xStarGrid.transform.FindChild("TextureStar02").GetComponent<UITexture>();
            m_HeroViewContainer[i].xSmallStars[2] = m_HeroViewContainer[i].xStarGrid.transform.FindChild("TextureStar03").GetComponent<UITexture>();
            m_HeroViewContainer[i].xSmallStars[3] = m_HeroViewContainer[i].xStarGrid.transform.FindChild("TextureStar04").GetComponent<UITexture>();
            m_HeroViewContainer[i].xSmallStars[4] = m_HeroViewContainer[i].xStarGrid.transform.FindChild("TextureStar05").GetComponent<UITexture>();
            m_HeroViewContainer[i].xSmallStars[5] = m_HeroViewContainer[i].xStarGrid.transform.FindChild("TextureStar06").GetComponent<UITexture>();
            m_HeroViewContainer[i].xSmallStars[6] = m_HeroViewContainer[i].xStarGrid.transform.FindChild("TextureStar07").GetComponent<UITexture>();

            m_HeroViewContainer[i].xPanel = heroPanel[i];
            m_HeroViewContainer[i].xCamera = heroPanel[i].transform.FindChild("HeroCamera").GetComponent<Camera>();

            // Big stars count whole groups of 5 from grade 8 up; e.g. grade 9 gives 1 big star,
            // grade 10 gives 2.
            int nBigStarCount = ((m_Character.nGrade + i) >= 8 ? (m_Character.nGrade + i) / 5 : 0);
            // From grade 8 up, the small stars show the remainder after groups of 5: grade 9 shows
            // 4 small stars beside its one big star, while grade 7 shows 7 small stars and no big
            // ones.
            int nSmallStarCount = (int)m_Character.nGrade + i;
            nSmallStarCount = (nSmallStarCount >= 8 ? nSmallStarCount % 5 : nSmallStarCount);

            if (m_HeroViewContainer[i].xBigStars != null)
            {
                for (int j = 0; j < m_HeroViewContainer[i].xBigStars.Length; ++j)
                {
                    if (m_HeroViewContainer[i].xBigStars[j] == null)
                    {
                        continue;
                    }

                    // The first nBigStarCount stars are shown and the rest hidden, so stars left
                    // on from an earlier grade are cleared.
                    if (j < nBigStarCount)
                    {
                        NGUITools.SetActive(m_HeroViewContainer[i].xBigStars[j].gameObject, true);
                    }
                    else
                    {
                        NGUITools.SetActive(m_HeroViewContainer[i].xBigStars[j].gameObject, false);
                    }
                }
            }

            if (m_HeroViewContainer[i].xSmallStars != null)
            {
                for (int j = 0; j < m_HeroViewContainer[i].xSmallStars.Length; ++j)
                {
                    if (m_HeroViewContainer[i].xSmallStars[j] == null)
                    {
                        continue;
                    }

                    if (j < nSmallStarCount)
                    {
                        NGUITools.SetActive(m_HeroViewContainer[i].xSmallStars[j].gameObject, true);
                    }
                    else
                    {
                        NGUITools.SetActive(m_HeroViewContainer[i].xSmallStars[j].gameObject, false);
                    }
                }
            }

            if (m_HeroViewContainer[i].xStarGrid != null)
            {
                // Lays out the grid again so that hidden stars leave no gaps.
                m_HeroViewContainer[i].xStarGrid.Reposition();
            }
        }
    }

    private void RenderHero()
    {
        // Returns early until SetupWidget has allocated the containers; panels without a camera
        // are skipped.
        if (m_HeroViewContainer == null)
        {
            return;
        }

        for (int i = 0; i < MAX_HERO_PANEL; ++i)
        {
            if (m_HeroViewContainer[i].xCamera == null)
            {
                continue;
            }

            m_HeroViewContainer[i].xCamera.Render();
            m_HeroViewContainer[i].xTexture.mainTexture = m_HeroViewContainer[i].xRenderTexture;
        }
    }

    /// <summary>
    /// Fills the condition rows from CheckUpgradeCharacter, with one item slot and text label per
    /// condition, then the gold price. It enables the upgrade button only when every condition is
    /// met.
    /// </summary>
    private void InitCondition()
    {
        int nCondCnt = 0;
        int nOk = 0;
        string[] strCondText;

        stItemList[] condItems;

        int nUpgradeCoin;

        bool bPossible = CheckUpgradeCharacter(out nCondCnt, out nOk, out strCondText, out condItems, out nUpgradeCoin);

        for (int i = 0; i < nCondCnt; ++i)
        {
            // Only the first COND_COUNT_PER_VIEW conditions get a slot; the rest are dropped.
            if (i >= m_EquipSlots.Length)
            {
                continue;
            }

            if (m_EquipSlots[i] == null)
            {
                m_EquipSlots[i] = NGUITools.AddChild(conditionPlace[i].gameObject, invenEquipSlotPrefab).GetComponent<NGUIInvenEquipSlot>();
            }

            // The slot is given a bare item that carries only the key from condItems at the same
            // index.
            stItem xItem = new stItem();

            xItem.strKey = condItems[i].strKey;

            m_EquipSlots[i].SetEquipItem(0, xItem);
            m_EquipSlots[i].EnableNotice(false);
            conditionLabel[i].text = strCondText[i];
        }

        upgradePriceLabel.text = string.Format("{0:n0}", nUpgradeCoin);

        upgradeButton.isEnabled = bPossible;
    }

    /// <summary>
    /// Builds the upgrade checklist for DataManager.SelectedChar at its current grade. nCondCnt
    /// counts the listed conditions and nOk counts those that are met. strCondText holds one NGUI
    /// colour-tagged line per condition, cond holds item data at the table's own slot index, and
    /// nUpgradeCoin is the gold price.
    /// </summary>
    public bool CheckUpgradeCharacter(out int nCondCnt, out int nOk, out string[] strCondText, out stItemList[] cond, out int nUpgradeCoin)
    {
        nOk = 0;
        nCondCnt = 0;

        strCondText = new string[8]; // 승급에 필요한 텍스트

        cond = new stItemList[10]; // 필요한 아이템
        nUpgradeCoin = 0;

        // At or above the maximum grade, no condition is listed and the result is false.
        if ((int)DataManager.SelectedChar.nGrade >= stUpgrade.MAX_GRADE)
        {
            return false;
        }

        var upgradeData = DataManager.GetUpgradeTable(DataManager.SelectedChar.strKey, (int)DataManager.SelectedChar.nGrade);

        // Walks the table's 10 item slots; a slot counts only if its item id is positive and the
        // upgrade item lookup succeeds.
        for (int i = 0; i < 10; ++i)
        {
            int nHaveCount = 0;

            // 필요한 아이템 존재
            if (upgradeData.nItem[i] > 0 && DataManager.GetUpgradeItemList(upgradeData.nItem[i], out cond[i]))
            {
                // The owned count is the number of equipped items whose item list id matches the
                // requirement, plus the held stock of that item.
                for (int j = 0; j < DataManager.SelectedChar.curEquip.Length; ++j)
                {
                    stItemList xItemList;

                    if (DataManager.SelectedChar.curEquip[j].nItemID > 0 && DataManager.GetItemList(DataManager.SelectedChar.curEquip[j].nItemID, out xItemList) && xItemList.nID == upgradeData.nItem[i])
                    {
                        ++nHaveCount;
                    }
                }
                nHaveCount += DataManager.GetUpgradeItemCount(upgradeData.nItem[i]);

                // 보유 아이템 갯수가 필요갯수보다 같거나 클때
                if (nHaveCount >= upgradeData.nItemCount[i])
                {
                    // The line is green when the owned count meets the need and red otherwise, and
                    // "[-]" closes the colour; owning 2 of 3 gives a red line ending in 2/3.
                    strCondText[nCondCnt] += "[00ff00]";
                }
                else
                {
                    strCondText[nCondCnt] += "[ff0000]";
                }

                strCondText[nCondCnt] += DataManager.TEXT(cond[i].strItemNameKey) + nHaveCount.ToString() + "/" + upgradeData.nItemCount[i].ToString();
                strCondText[nCondCnt] += "[-]";

                nCondCnt++;

                if (nHaveCount >= upgradeData.nItemCount[i])
                {
                    ++nOk;
                }
            }
        }

        nUpgradeCoin = upgradeData.nGold;

        // Gold becomes one more condition, without a colour, only when the price is positive; it
        // is met when the account coin covers it.
        if (upgradeData.nGold > 0)
        {
            string strHave = string.Format("{0:n0}", DataManager.Account.iCoin);
            string strReq = string.Format("{0:n0}", upgradeData.nGold);

            strCondText[nCondCnt++] = DataManager.TEXT("Gold") + " : " + strHave + "/" + strReq;

            if (DataManager.Account.iCoin >= upgradeData.nGold)
            {
                ++nOk;
            }
        }

        // True only if at least one condition exists and all of them are met: with two items and
        // gold listed, nOk 3 passes and nOk 2 fails.
        if (nOk > 0 && nCondCnt > 0 && nOk == nCondCnt)
        {
            return true;
        }

        return false;
    }

    public void OnClickHeroUpgrade(GameObject xBtn)
    {
        // The button stays disabled while the request is pending, and it is turned back on only if
        // the request fails.
        upgradeButton.isEnabled = false;
        OnProcessUpgrade();
    }
    
    public void OnClickClose(GameObject xBtn)
    {
        // Destroys both hero models, frees unused assets and then tells a parent to close the
        // screen.
        for (int i = 0; i < MAX_HERO_PANEL; ++i)
        {
            if (m_Player[i] != null)
            {
                DestroyImmediate(m_Player[i].gameObject);
            }
        }

        Resources.UnloadUnusedAssets();
        GC.Collect();
        
        SendMessageUpwards("OnClickHeroesUpgradeClose");
    }
        

    private void OnProcessUpgrade()
    {
        NGUIWaitScreen.Begin(true);
        // The wait screen started here is ended first thing in CharacterPromotionCallback.
        MainController.dataMgr.SCV_CharacterPromotion(DataManager.SelectedChar.strKey, CharacterPromotionCallback);
    }

    public void CharacterPromotionCallback(WWWProxy proxy)
    {
        NGUIWaitScreen.End();

        // A transport error turns the button back on so the player can retry.
        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>CharacterPromotionCallback : Cannot Connect to Server</color>");
            upgradeButton.isEnabled = true;
            return;
        }
        else if (proxy.isDone)
        {
            DataManager.DebugLog("CharacterPromotionCallback : " + proxy.text);

            SimpleJSON.JSONNode jsonNode = SimpleJSON.JSON.Parse(proxy.text);
 
            // The server's "result" field is read as a number and mapped to E_ERROR_TYPE; any code
            // other than SUCCESS turns the button back on and shows an error box.
            int nValue = int.Parse((string)jsonNode["result"]);

            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;

            if (eError == E_ERROR_TYPE.SUCCESS)
            {
                DoUpgrade();
            }
            else
            {
                upgradeButton.isEnabled = true;

                NGUIMessageBox.CreateMessageBoxForNetworkError(eError);
            }
        }
    }

    /// <summary>
    /// Applies a confirmed promotion on the client side after playing the grade-up sound.
    /// </summary>
    public void DoUpgrade()
    {
        string soundName = "FX/UI/UI_CharacterGradeUp_01";
        MainController.soundMgr.PlaySoundInResource(soundName, 1.0f);

        // The table is read before the grade is raised, so the gold charged is the price for the
        // grade being left.
        stUpgrade upgradeData = DataManager.GetUpgradeTable(DataManager.SelectedChar.strKey, (int)DataManager.SelectedChar.nGrade);

        DataManager.Account.iCoin -= upgradeData.nGold;

        // Coin is clamped to zero if the local balance was below the price.
        if (DataManager.Account.iCoin < 0)
        {
            DataManager.Account.iCoin = 0;
        }

        DataManager.SelectedChar.nGrade++;

        // Parent receivers refresh the top display and then switch to the result view.
        SendMessageUpwards("RefreshTopContainer");

        SendMessageUpwards("GotoUpgradeResult");
    }
}
