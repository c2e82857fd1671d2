/*
 * Runs a slot-roulette reveal for shop draws. One of the SetInfo methods adds a slot to each child
 * of wrapContent: the real result goes on the gotchaItem child and random filler, taken from
 * table-derived lists, goes on the rest. OnClickStart stamps a start time, Update slides the
 * scroll view along a randomly chosen ease-out curve for DURATION_TIME seconds and recenters, and
 * a tween delay then calls OnFinishedRoulette to show the result with effects. Retry confirms the
 * price, checks the balance and buys from the server; the callback writes balances into
 * DataManager.userInfo and replays the reveal through OnFinishedBuyItemAtStore. Without a data
 * manager at Awake, the screen builds one and runs in debug mode, which skips sounds and buys
 * nothing.
 */
using UnityEngine;
using static NGUIGameUtils;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Exactly one of the SetInfo methods is expected to run before Start is clicked. That call picks
/// which result field is filled, and OnFinishedRoulette branches on that field.
/// </summary>
public class NGUIGotcha : MonoBehaviour 
{
    /// <summary>
    /// Added under each wrap child by SetInfoItem and under resultPlace by OnFinishedRoulette for
    /// item results. It must carry NGUIInvenEquipmentItem.
    /// </summary>
    public GameObject   itemSlotPrefab;
    /// <summary>
    /// Added under each wrap child by both adjutant setup methods. It must carry NGUIAdjutantSlot.
    /// </summary>
    public GameObject   adjutantSlotPrefab;
    /// <summary>
    /// Used both for the strip slots and for the enlarged result in equip-item draws. It must carry
    /// NGUISelectAdjutantEquipItem.
    /// </summary>
    public GameObject   selectAdjutantEquipItemPrefab;
    /// <summary>
    /// Instantiated only for an adjutant result. Its NGUIGotchaAdjutantResult is kept so later
    /// message boxes can be parented to its front panel.
    /// </summary>
    public GameObject   gotchaAdjutantResultPrefab;
    /// <summary>
    /// Opened by OnAdjutantItemClick when the equip-item result is tapped.
    /// </summary>
    public GameObject   adjutantEquipItemInfoPrefab;

    /// <summary>
    /// Update moves this absolutely along x each frame of the spin.
    /// </summary>
    public UIScrollView      scrollView;
    /// <summary>
    /// Its children are the roulette slots. Start hooks its onCenter so the arrow and tick sound
    /// fire on each slot change.
    /// </summary>
    public UIWrapContent    wrapContent;
    /// <summary>
    /// Used at the end of the spin to snap the strip onto the nearest child.
    /// </summary>
    public UICenterOnChild  centerOnChild;
    /// <summary>
    /// The wrap child that receives the real result. Setup loops compare it by reference, so it
    /// must be one of wrapContent's direct children.
    /// </summary>
    public Transform        gotchaItem;
    /// <summary>
    /// Bumped up and back each time a new slot becomes centered.
    /// </summary>
    public UITexture        arrowTexture;
    public UIButton         startButton;
    public UIPanel          resultPanel;
    /// <summary>
    /// FX name passed to LoadFXObj for the glow around the result card. A null value skips the
    /// glow.
    /// </summary>
    public string           cardGlowEffect;
    /// <summary>
    /// FX names drawn behind the result card; each entry is instantiated separately.
    /// </summary>
    public string[]         backEffect;
    /// <summary>
    /// FX names drawn in front of the result card via the glow sprite's render queue.
    /// </summary>
    public string[]         frontEffect;
    /// <summary>
    /// Parent for the result object and the equip-item info popup.
    /// </summary>
    public UIWidget         resultPlace;
    /// <summary>
    /// Shows the currency icon from GetShopPriceTypeTexture; it is left unchanged when the type has
    /// no icon.
    /// </summary>
    public UITexture        retryIconTexture;
    /// <summary>
    /// Shows the discounted retry price computed by RefreshRetryPrice.
    /// </summary>
    public UILabel          retryPriceLabel;
    public UITexture        textureRuby;
    public UIWidget         resultBG;
    /// <summary>
    /// Repositioned after retryBtn is shown or hidden so the remaining buttons close the gap.
    /// </summary>
    public UIGrid           buttonGrid;
    public UIButton         retryBtn;

    /// <summary>
    /// Spin length in seconds. Update divides the elapsed time by this to get a 0 to 1 progress
    /// value.
    /// </summary>
    const float DURATION_TIME = 8.0f;

    /// <summary>
    /// Starts at -1 so the first OnCenter call always counts as a change.
    /// </summary>
    protected int                 currentIndex = -1;
    /// <summary>
    /// MainController.curTime at the moment Start was clicked. Zero means idle: Update returns
    /// early, and it is reset to zero when the spin ends.
    /// </summary>
    protected float                startRoulette;
    /// <summary>
    /// Rest position of the arrow, captured in Start.
    /// </summary>
    protected Vector3               arrowDefaultPos;
    /// <summary>
    /// The arrow's bump target, 10 units above the rest position.
    /// </summary>
    protected Vector3               arrowTargetPos;
    /// <summary>
    /// The result object currently under resultPlace. OnFinishedBuyItemAtStore destroys it before a
    /// new result is drawn.
    /// </summary>
    protected GameObject            resultItem;
    /// <summary>
    /// Filler ids for item and equip-item strips. The Collect methods here only append to it, so
    /// repeated setup calls accumulate entries.
    /// </summary>
    protected List<int>             itemList_ = new List<int>();
    /// <summary>
    /// Adjutant keys for the filler slots, filled by CollectAdjutantList.
    /// </summary>
    protected List<string>          adjutantList_ = new List<string>();
    /// <summary>
    /// Guardian-grade equip-item ids. At most one random slot in an equip-item strip draws from
    /// this list.
    /// </summary>
    protected List<int>             adjutantItemList_ = new List<int>();
    /// <summary>
    /// The four easing functions; Awake picks one of them for the whole session.
    /// </summary>
    private List<RouletteFormula>   formulas = new List<RouletteFormula>();

    protected float                randomDistance_;
    /// <summary>
    /// Set by SetInfoItem. OnFinishedRoulette checks it first, so a non-null value wins over the
    /// other two result fields.
    /// </summary>
    protected stItem                resultItemData = null;
    /// <summary>
    /// Set by both adjutant setups and by retry purchases. A non-empty strDefaultKey selects the
    /// adjutant branch of OnFinishedRoulette.
    /// </summary>
    protected stAdjutant            resultAdjutantData = default(stAdjutant);
    /// <summary>
    /// Set by SetInfoAdjutantEquipItem and by equip-item retry purchases. It is checked last in
    /// OnFinishedRoulette.
    /// </summary>
    protected stAdjutantEquipItem   resultAdjutantItemData = null;
    protected GameObject            equipItemObj = null;
    /// <summary>
    /// Supplies the price type and amount for retry, nID for the purchase request and broadcast
    /// text, and ItemCode for the slot-capacity check.
    /// </summary>
    protected stShopData            shopData = default(stShopData);

    /// <summary>
    /// The easing curve used by Update; it is chosen once in Awake.
    /// </summary>
    private RouletteFormula formula;
    /// <summary>
    /// When set, its uiFrontPanel becomes the parent of retry and purchase message boxes, so they
    /// appear above the adjutant result.
    /// </summary>
    protected NGUIGotchaAdjutantResult gotchaAdjutantResult = null;
    /// <summary>
    /// Set only in Awake when no data manager exists. It switches the clock source, mutes sounds
    /// and makes retry pick a local result.
    /// </summary>
    protected bool isDebugRoulette_ = false;
    /// <summary>
    /// Set once an adjutant result has been shown, so OnClickClose asks parents to refresh the
    /// adjutant book.
    /// </summary>
    private bool isReplaceResult = false;

    /// <summary>
    /// Price after any matching account-buff discount. The JEWEL, ONLYJEWEL, MILEAGE and HONOR
    /// confirmation texts show this value.
    /// </summary>
    double retryPrice = 0;

    /// <summary>
    /// The open info popup, if any. OnAdjutantItemClose nulls it so that a later tap can open a new
    /// one.
    /// </summary>
    protected NGUIAdjutantEquipItemInfo adjutantEquipItemInfo = null;
    /// <summary>
    /// Awake runs before Start, so the debug setup and the formula choice are ready before the
    /// strip is used.
    /// </summary>
    private void Awake()
    {
        // With no global data manager, for example when this screen is opened on its own, a local
        // DataManager is created under this object and its tables are loaded, so that the lookups
        // below work.
        if (MainController.dataMgr == null)
        {
            GameObject goData = new GameObject();
            goData.name = "TEST_DATAMANAGER";
            goData.transform.parent = this.transform;
            DataManager resourceUtil = goData.AddComponent<DataManager>();
            MainController.dataMgr = resourceUtil;
            resourceUtil.ReadTablesFromBundleOrLocal();

            isDebugRoulette_ = true;
            // No shop entry exists in debug mode, so an empty one is supplied for the strip.
            shopData = new stShopData();
            // tradeType must be non-null because SetInfoAdjutant calls Equals on it; the empty
            // strings meet that need.
            shopData.priceType = string.Empty;
            shopData.tradeType = string.Empty;
            // Fills the strip at once so the debug scene can be spun. The key passed here becomes
            // the first result, and filler comes from grades 3 to 6 of type ORIGINAL.
            SetInfoAdjutant(shopData, "B_11Boss_Yeopo_Tier6", 3, 6, "ORIGINAL");
        }

        // Lets child labels pick up their localized text. DontRequireReceiver keeps Unity from
        // complaining when no child handles the message.
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

        formulas.Add(easeOutSine);
        formulas.Add(easeOutQuart);
        formulas.Add(easeOutExpo);
        formulas.Add(easeOutCubic);

        // The int overload of Random.Range excludes its upper bound, so this yields 0 to 3 for the
        // four formulas.
        formula = formulas[UnityEngine.Random.Range(0, formulas.Count)];
    }

    // Use this for initialization
    void Start()
    {
        // The result panel stays hidden until OnFinishedRoulette turns it on.
        NGUITools.SetActive(resultPanel.gameObject, false);

        // Hooked here rather than in Awake, so centering events only reach this component once it
        // has started.
        wrapContent.onCenter = OnCenter;
        // Captures the arrow's rest position before any tween can move it.
        arrowDefaultPos = arrowTexture.transform.localPosition;
        arrowTargetPos = arrowDefaultPos;
        arrowTargetPos.y += 10;

        //? 하나만 돌거니까.. ㅎㅎ
        randomDistance_ = UnityEngine.Random.Range(850.0f, 950.0f);
    }

    // Update is called once per frame
    void Update()
    {

        // In debug mode, Time.time is copied into MainController.curTime so that the elapsed-time
        // math below has a running clock.
        if (isDebugRoulette_)
            MainController.curTime = Time.time;

        // Exact comparison with zero is the idle marker set by the field default and by the end of
        // a spin.
        if (startRoulette.Equals(0.0f) == true)
            return;

        float elipsedTime = MainController.curTime - startRoulette;
        // Clamping here and zeroing startRoulette means the final frame lands exactly on the end
        // position, and every later frame returns early above.
        if (elipsedTime > DURATION_TIME)
        {
            elipsedTime = DURATION_TIME;
            startRoulette = 0.0f;
        }

        // Progress from 0 to 1; for example, 4 seconds into the 8-second spin gives 0.5.
        elipsedTime = elipsedTime / DURATION_TIME;
        // Moves from x 6000 toward randomDistance_. With easeOutCubic, t 0.5 and an end of 900:
        // (0.5 − 1)³ + 1 = 0.875, and −5100 × 0.875 + 6000 = 1537.5.
        float position = formula(6000.0f, randomDistance_, elipsedTime);
        scrollView.MoveAbsolutePos(new Vector3(position, 0.0f, 0.0f));

        // Because of the reset above, this block runs only on the single frame where progress
        // reaches 1.
        if (elipsedTime >= 1.0f)
        {
            // Raising the spring strength makes the recenter snap quickly onto the nearest slot.
            centerOnChild.springStrength = 12.0f;
            centerOnChild.Recenter();

            // 100프레임 정도 흘러야 처리되서 딜레이를 줌
            UITweener UTP = TweenDelay.Begin(gameObject, 2.0f);
            // OnFinishedRoulette is looked up by name, so renaming it silently breaks the reveal.
            UTP.SetOnFinished(new EventDelegate(this, "OnFinishedRoulette"));
        }
    }

    /// <summary>
    /// The easing functions treat the second argument as the end value, and time as progress from 0
    /// to 1.
    /// </summary>
    private delegate float RouletteFormula(float start, float distance, float time);

    /// <summary>
    /// Shifts every panel in this hierarchy by one offset, so the root panel lands on the given
    /// depth and children keep their spacing. For example, root 10, child 12 and a target of 50
    /// give an offset of 40, so root 50 and child 52. Without a root panel, the full depth is added
    /// to each child panel.
    /// </summary>
    public void SetDepth(int depth)
    {
        int changedepth = depth;
        UIPanel parentPanel = this.gameObject.GetComponent<UIPanel>();
        if (parentPanel != null)
        {
            changedepth = depth - parentPanel.depth;
        }
        UIPanel[] uiPanels = this.gameObject.GetComponentsInChildren<UIPanel>();
        foreach (UIPanel panel in uiPanels)
        {
            panel.depth = panel.depth + changedepth;
        }
    }
    /// <summary>
    /// Uses sin(t·π/2) as the eased fraction; t 0.5 gives about 0.707 of the way from start to end.
    /// </summary>
    private float easeOutSine(float start, float end, float time)
    {
        end -= start;
        return end * Mathf.Sin(time * (Mathf.PI * 0.5f)) + start;
    }

    /// <summary>
    /// Uses 1 − (t − 1)⁴ as the eased fraction; t 0.5 gives 1 − 0.0625 = 0.9375.
    /// </summary>
    private float easeOutQuart(float start, float end, float time)
    {
        --time;
        end -= start;
        return -end * (time * time * time * time - 1) + start;
    }

    /// <summary>
    /// Uses 1 − 2^(−10t) as the eased fraction. At t 1 this is about 0.999, so a 5100-unit span
    /// stops about 5 units short; the following Recenter snaps the strip anyway.
    /// </summary>
    private float easeOutExpo(float start, float end, float time)
    {
        end -= start;
        return end * (-Mathf.Pow(2, -10 * time) + 1) + start;
    }

    /// <summary>
    /// Uses (t − 1)³ + 1 as the eased fraction; t 0.5 gives 0.875.
    /// </summary>
    private float easeOutCubic(float start, float end, float time)
    {
        --time;
        end -= start;
        return end * (time * time * time + 1) + start;
    }

    /// <summary>
    /// Maps a shop price type to its icon; JEWEL and RUBY share one. Any other type, such as
    /// ONLYJEWEL or TIME, returns null, and callers then keep the current icon.
    /// </summary>
    private static Texture2D GetShopPriceTypeTexture(string type)
    {
        Texture2D texture = null;

        if (type == "GOLD")
        {
            texture = Resources.Load("Images/UI/New/UI_Common_icon_Gold") as Texture2D;
        }
        else if (type == "JEWEL" || type == "RUBY")
        {
            string fmtpath = "Images/UI/New/UI_Common_icon_Ruby";
            texture = Resources.Load(fmtpath) as Texture2D;
        }
        else if (type == "FRIEND")
        {
            texture = Resources.Load("Images/UI/New/UI_Common_icon_Friendship") as Texture2D;
        }
        else if (type == "MILEAGE")
        {
            texture = Resources.Load("Images/UI/New/UI_Mileage_Icon") as Texture2D;
        }
        else if (type == "HONOR")
        {
            texture = Resources.Load("Images/UI/New/UI_Common_icon_Honor") as Texture2D;
        }

        return texture;
    }


    /// <summary>
    /// Item draw setup. adjutantCount is used as the item index of the result slot. Every other
    /// child gets a random id from the collected list, which must be non-empty, or the index lookup
    /// throws. Each call adds a new slot under every child.
    /// </summary>
    public void SetInfoItem(stShopData _shopData, int adjutantCount, int itemGroup, int itemRank)
    {
        shopData = _shopData;
        // The icon is only replaced when the price type has one.
        Texture2D shopType = GetShopPriceTypeTexture(_shopData.priceType);
        if (shopType != null)
            retryIconTexture.mainTexture = shopType;

        RefreshRetryPrice(_shopData);

        //스테이지별 아이템 그룹 확인
        CollectItemList(itemGroup, itemRank);

        // Iterates the wrap children in their sibling order; the gotchaItem child gets the real
        // result and the others get filler.
        for (int i = 0; i < wrapContent.transform.childCount; ++i)
        {
            Transform child = wrapContent.transform.GetChild(i);
            NGUIInvenEquipmentItem itemScript = NGUITools.AddChild(child.gameObject, itemSlotPrefab).GetComponent<NGUIInvenEquipmentItem>();

            stItem itemData = new stItem();
            if (child == gotchaItem)
            {
                itemData.itemIdx = adjutantCount;
                resultItemData = itemData;
            }
            else
            {
                int index = UnityEngine.Random.Range(0, itemList_.Count);
                itemData.itemIdx = itemList_[index];
            }
            itemScript.SetItemData(itemData, true);
        }
    }

    /// <summary>
    /// Adjutant draw setup. It sets the price icon and retry price, hides the retry button when
    /// showRetry is false, gathers filler keys by grade range and type, and fills every wrap child
    /// with a level 1 adjutant slot styled for the draw.
    /// </summary>
    public void SetInfoAdjutant(stShopData _shopData, string _adjutantName, int _rankMin, int _rankMax, string _adjutantTypeName, bool showRetry = true)
    {
        shopData = _shopData;
        Texture2D shopType = GetShopPriceTypeTexture(_shopData.priceType);
        if (shopType != null)
            retryIconTexture.mainTexture = shopType;

        // Toggled before the reposition so the grid lays out only the buttons that are still
        // active.
        NGUITools.SetActive(retryBtn.gameObject, showRetry);
        buttonGrid.Reposition();
        RefreshRetryPrice(_shopData);

        CollectAdjutantList(_rankMin, _rankMax, _adjutantTypeName);

        for (int i = 0; i < wrapContent.transform.childCount; ++i)
        {
            Transform child = wrapContent.transform.GetChild(i);
            NGUIAdjutantSlot adjutantScript = NGUITools.AddChild(child.gameObject, adjutantSlotPrefab).GetComponent<NGUIAdjutantSlot>();
            stAdjutant adjutantData = new stAdjutant();
            adjutantData.iLv = 1;
            if (child == gotchaItem)
            {
                adjutantData.strDefaultKey = _adjutantName;
                stAdjutantData adjutant;
                // A table entry whose strType is HONOR marks the result as bound.
                if (DataManager.GetAdjutantData(adjutantData.strDefaultKey, out adjutant))
                {
                    if (adjutant.strType.Equals("HONOR"))
                    {
                        adjutantData.isBind = true;
                    }
                }

                // A BIND trade type marks the result as bound as well.
                if (_shopData.tradeType.Equals("BIND"))
                {
                    adjutantData.isBind = true;
                }
                adjutantData.isBind = true;
                // This struct copy becomes the result that OnFinishedRoulette shows.
                resultAdjutantData = adjutantData;
            }
            else
            {
                // Filler slots draw uniformly from the collected keys, and repeats are possible.
                int _index = UnityEngine.Random.Range(0, adjutantList_.Count);
                adjutantData.strDefaultKey = adjutantList_[_index];
            }
            adjutantScript.SetAdjutant(adjutantData, true);
            // Only this paid adjutant variant applies the draw styling to its slots.
            adjutantScript.SetGotchaStyle();
        }        
    }

    /// <summary>
    /// Free adjutant draw setup. The retry button is always hidden and no price or icon is set.
    /// Every slot, filler included, is marked bound and free at level 1.
    /// </summary>
    public void SetInfoAdjutantFree(stShopData _shopData, string _adjutantName, int _rankMin, int _rankMax, string _adjutantTypeName)
    {
        shopData = _shopData;

        NGUITools.SetActive(retryBtn.gameObject, false);
        buttonGrid.Reposition();

        CollectAdjutantList(_rankMin, _rankMax, _adjutantTypeName);

        for (int i = 0; i < wrapContent.transform.childCount; ++i)
        {
            Transform child = wrapContent.transform.GetChild(i);
            NGUIAdjutantSlot adjutantScript = NGUITools.AddChild(child.gameObject, adjutantSlotPrefab).GetComponent<NGUIAdjutantSlot>();
            stAdjutant adjutantData = new stAdjutant();
            adjutantData.iLv = 1;
            adjutantData.isBind = true;
            adjutantData.isFree = true;
            if (child == gotchaItem)
            {
                adjutantData.strDefaultKey = _adjutantName;
                resultAdjutantData = adjutantData;
            }
            else
            {
                int _index = UnityEngine.Random.Range(0, adjutantList_.Count);
                adjutantData.strDefaultKey = adjutantList_[_index];
            }
            adjutantScript.SetAdjutant(adjutantData, true);
        }        
    }

    /// <summary>
    /// Equip-item draw setup. Filler comes from itemList_, and at most one random slot shows a
    /// guardian-grade id from adjutantItemList_. The gotchaItem child shows only the id of the
    /// given item, while the full item struct is kept for the reveal.
    /// </summary>
    public void SetInfoAdjutantEquipItem(stShopData _shopData, stAdjutantEquipItem _adjutantEquipItemData, int _groupMin, int _groupMax, string _itemName, bool showRetry = true)
    {
        shopData = _shopData;
        Texture2D shopType = GetShopPriceTypeTexture(_shopData.priceType);
        if (shopType != null)
            retryIconTexture.mainTexture = shopType;

        NGUITools.SetActive(retryBtn.gameObject, showRetry);
        buttonGrid.Reposition();
        RefreshRetryPrice(_shopData);

        CollectAdjutantItemList(_groupMin, _groupMax, _itemName);

        // randomIndex stays −1 when no guardian-grade ids exist, so no slot matches it. It is
        // drawn over the whole child count, so it may fall on the gotchaItem child, and the result
        // then takes precedence.
        int randomIndex = -1;
        if (adjutantItemList_.Count > 0)
        {
            randomIndex = UnityEngine.Random.Range(0, wrapContent.transform.childCount);
        }
        for (int i = 0; i < wrapContent.transform.childCount; ++i)
        {
            Transform child = wrapContent.transform.GetChild(i);
            NGUISelectAdjutantEquipItem adjutantEquipItemScript = NGUITools.AddChild(child.gameObject, selectAdjutantEquipItemPrefab).GetComponent<NGUISelectAdjutantEquipItem>();
            stAdjutantEquipItem resultEquipItem = new stAdjutantEquipItem();

            // The result check comes first, so the guardian slot can never overwrite the real
            // result.
            if (child == gotchaItem)
            {
                resultEquipItem.id = _adjutantEquipItemData.id;
                resultAdjutantItemData = _adjutantEquipItemData;
            }
            else if (randomIndex == i)
            {
                int _index = UnityEngine.Random.Range(0, adjutantItemList_.Count);
                resultEquipItem.id = adjutantItemList_[_index];
            }
            else
            {
                int _index = UnityEngine.Random.Range(0, itemList_.Count);
                resultEquipItem.id = itemList_[_index];
            }
            // Strip slots are built without a click handler; only the result object receives
            // OnAdjutantItemClick.
            adjutantEquipItemScript.SetAdjutantEquipItem(resultEquipItem, NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM);
            // Hides each slot's background so the strip shows only the item art.
            NGUITools.SetActive(adjutantEquipItemScript.m_BackGround.gameObject, false);
        }
    }

    /// <summary>
    /// Starts from nPrice and takes off the first account buff whose type is one of the two
    /// premium-sale types and matches the buff linked to this shop entry. For example, nPrice 300
    /// and EffectValue 20 give 300 − 60 = 240. No matching buff, or a failed lookup, leaves the
    /// full price.
    /// </summary>
    private void RefreshRetryPrice(stShopData _shopData)
    {
        retryPrice = _shopData.nPrice;
        for (int i = 0; i < DataManager.userInfo.arrAccountBuff.Count; ++i)
        {
            stAccountBuff itemAccountBuff = (stAccountBuff)DataManager.userInfo.arrAccountBuff[i];
            stShopData SduShopData;
            stAccountBuff SDurefAccountBuff;
            // This lookup depends only on the shop entry, yet it is repeated for each buff. A
            // missing shop entry or buff key skips the discount.
            if (DataManager.GetShopData(_shopData.nID, out SduShopData) && DataManager.stAccountTable.TryGetValue(SduShopData.nBuffKey, out SDurefAccountBuff))
            {
                if (string.Compare(itemAccountBuff.strBuffType, "EF_ADJUTANT_PREMIUM_SALE") == 0 && itemAccountBuff.strBuffType.Equals(SDurefAccountBuff.strBuffType)
                    || string.Compare(itemAccountBuff.strBuffType, "EF_ADJUTANT_PREMIUM_EQUIP_SALE") == 0 && itemAccountBuff.strBuffType.Equals(SDurefAccountBuff.strBuffType))
                {
                    // Abs makes the percentage reduce the price whatever the sign of EffectValue.
                    // The break keeps multiple matching buffs from stacking.
                    retryPrice -= Mathf.Abs((float)_shopData.nPrice * (float)itemAccountBuff.EffectValue / 100f);
                    break;
                }
            }
        }

        // n0 formats with group separators and no decimals, so 1350 shows as "x 1,350" in cultures
        // that use commas.
        retryPriceLabel.text = string.Format("x {0:n0}", retryPrice);
    }

    /// <summary>
    /// Called by wrapContent as slots pass the center. Only a change of centered index resets the
    /// arrow and plays a quick up-and-back bump, plus a tick sound outside debug mode, so the ticks
    /// slow down as the strip eases out.
    /// </summary>
    private void OnCenter(GameObject go, int index, int centerIndex)
    {
        if (currentIndex != centerIndex)
        {
            currentIndex = centerIndex;
            // The arrow is reset before tweening so a bump cut short by the next slot does not
            // drift the arrow upward.
            arrowTexture.transform.localPosition = arrowDefaultPos;

            GameObject go_t = arrowTexture.gameObject;
            UITweener tweener = TweenPosition.Begin(go_t, 0.1f, arrowTargetPos);
            tweener.style = UITweener.Style.OncePingPoing;

            string sound_path = "FX/UI/UI_AdjustantGacha_01";
            if (isDebugRoulette_ == false)
            {
                MainController.soundMgr.PlaySoundInResource(sound_path, 1.0f);
            }
        }
    }

    // 해당 아이템 그룹안에 지정된 랭크범위의 아이템을 셋팅 
    private void CollectItemList(int groupId, int itemRank)
    {
        foreach (KeyValuePair<int, stItemList> i_Var in DataManager.m_dicItemList)
        {
            if (i_Var.Value.group >= groupId)
            {
                if (i_Var.Value.group <= itemRank)
                {
                    itemList_.Add(i_Var.Key);
                }
            }
        }
    }

    // 해당 아이템 그룹안에 지정된 랭크범위의 신물을 셋팅
    private void CollectAdjutantList(int rank_min, int rank_max, string adjutantType)
    {
        foreach (KeyValuePair<string, stAdjutantData> keyValuePair in DataManager.adjutantResource)
        {
            if ((int)keyValuePair.Value.grade >= rank_min)
            {
                if ((int)keyValuePair.Value.grade <= rank_max)
                {
                    if (keyValuePair.Value.strType.Equals(adjutantType))
                    {
                        if ((float)keyValuePair.Value.probability > 0)
                        {
                            adjutantList_.Add(keyValuePair.Key);
                        }
                    }
                }
            }
        }
    }

    // 해당 아이템 그룹안에 지정된 랭크범위의 신물을 셋팅
    private void CollectAdjutantItemList(int rank_min, int rank_max, string itemType)
    {
        foreach (KeyValuePair<int, stAdjutantItem> keyValuePair in DataManager.AdjutantItemDatas)
        {
            if (itemType.Length > 0)
            {
                if (keyValuePair.Value.grade_default >= rank_min)
                {
                    if (keyValuePair.Value.grade_default <= rank_max)
                    {
                        if (keyValuePair.Value.type.Equals(itemType))
                        {
                            if (keyValuePair.Value.probability > 0)
                            {
                                itemList_.Add(keyValuePair.Key);
                            }
                        }
                    }
                }
                if (keyValuePair.Value.grade_default == DataManager.GetStringDefine("GUARDIAN"))
                {
                    if (keyValuePair.Value.type.Equals(itemType))
                    {
                        adjutantItemList_.Add(keyValuePair.Key);
                    }
                }
            }
            else
            {
                if (keyValuePair.Value.grade_default >= rank_min)
                {
                    if (keyValuePair.Value.grade_default <= rank_max)
                    {
                        if (keyValuePair.Value.probability > 0)
                        {
                            itemList_.Add(keyValuePair.Key);
                        }
                    }
                }
            }
        }
    }

    #region 이벤트 처리
    /// <summary>
    /// Builds the result under resultPlace and shows the result panel. It is reached by the tween
    /// delay after a spin and, directly, by OnFinishedBuyItemAtStore after a retry purchase. Item
    /// results are checked first, then adjutant, then equip item, so only one branch runs.
    /// </summary>
    void OnFinishedRoulette()
    {
        string sound_path = "FX/UI/UI_AdjustantGachaSet_01";
        if (isDebugRoulette_ == false)
        {
            MainController.soundMgr.PlaySoundInResource(sound_path, 1.0f);
        }

        if (resultItemData != null)
        {
            // The item result uses the same slot prefab as the strip.
            resultItem = NGUITools.AddChild(resultPlace.gameObject, itemSlotPrefab);
            NGUIInvenEquipmentItem invenEquipmentItem = resultItem.GetComponent<NGUIInvenEquipmentItem>();
            invenEquipmentItem.SetItemData(resultItemData, true);

            if (cardGlowEffect != null)
            {
                // Each effect is parented to the result card, put on its layer and, for the glow,
                // centered and scaled to 126 by 120 to cover the card.
                GameObject cardGlowEffect_ = (GameObject)UnityEngine.Object.Instantiate(MainController.dataMgr.LoadFXObj(cardGlowEffect));
                cardGlowEffect_.transform.parent = invenEquipmentItem.transform;
                cardGlowEffect_.layer = invenEquipmentItem.gameObject.layer;
                cardGlowEffect_.transform.localPosition = Vector3.zero;
                cardGlowEffect_.transform.localScale = new Vector3(126, 120, 1);
                // SetChildLayer also moves nested renderers, so the whole effect draws through the
                // UI camera.
                NGUITools.SetChildLayer(cardGlowEffect_.transform, invenEquipmentItem.gameObject.layer);

                // Orders the particle's render queue in front of the card's glow sprite so it is
                // not hidden by the NGUI widgets.
                NGUIRenderQueueModifier renderQueue = cardGlowEffect_.AddComponent<NGUIRenderQueueModifier>();
                renderQueue.m_target = invenEquipmentItem.glowSprite;
                renderQueue.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
            }

            if (backEffect != null)
            {
                for (int i = 0; i < backEffect.Length; i++)
                {
                    GameObject backEffect_ = (GameObject)UnityEngine.Object.Instantiate(MainController.dataMgr.LoadFXObj(backEffect[i]));
                    backEffect_.transform.parent = invenEquipmentItem.transform;
                    backEffect_.layer = invenEquipmentItem.gameObject.layer;
                    NGUITools.SetChildLayer(backEffect_.transform, invenEquipmentItem.gameObject.layer);

                    // Back effects are queued behind the rare-back sprite, so they appear under
                    // the card art.
                    NGUIRenderQueueModifier renderQueue = backEffect_.AddComponent<NGUIRenderQueueModifier>();
                    renderQueue.m_target = invenEquipmentItem.rareBackSprite;
                    renderQueue.m_type = NGUIRenderQueueModifier.RenderType.BACK;
                }
            }

            if (frontEffect != null)
            {
                for (int i = 0; i < frontEffect.Length; i++)
                {
                    GameObject frontEffect_ = (GameObject)UnityEngine.Object.Instantiate(MainController.dataMgr.LoadFXObj(frontEffect[i]));
                    frontEffect_.transform.parent = invenEquipmentItem.transform;
                    frontEffect_.layer = invenEquipmentItem.gameObject.layer;
                    NGUITools.SetChildLayer(frontEffect_.transform, invenEquipmentItem.gameObject.layer);

                    NGUIRenderQueueModifier renderQueue = frontEffect_.AddComponent<NGUIRenderQueueModifier>();
                    renderQueue.m_target = invenEquipmentItem.glowSprite;
                    renderQueue.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
                }
            }
        }
        else if (resultAdjutantData.strDefaultKey != null && !string.IsNullOrEmpty(resultAdjutantData.strDefaultKey))
        {
            // Without a result anchor, the method returns before the result panel is shown.
            if (resultPlace == null)
                return;

            isReplaceResult = true;
            // This result object is also what OnClickRetry reads for the message-box parent.
            resultItem = NGUITools.AddChild(resultPlace.gameObject, gotchaAdjutantResultPrefab);
            gotchaAdjutantResult = resultItem.GetComponent<NGUIGotchaAdjutantResult>();
            if (gotchaAdjutantResult != null)
            {
                gotchaAdjutantResult.SetResult(resultAdjutantData);
            }

            #region 빅뉴스를 위한 CHAT_BroadCast
            stAdjutantData resultAdjutantResourceData;
            // Announces in chat results of grade 5 or higher, as "GAIN-" followed by the nickname,
            // the adjutant key and the shop id, separated by slashes. Debug mode never broadcasts
            // here.
            if (isDebugRoulette_ == false && DataManager.GetAdjutantData(resultAdjutantData.strDefaultKey, out resultAdjutantResourceData) == true)
            {
                if ((int)resultAdjutantResourceData.grade >= 5)
                {
                    int goods_idx = shopData.nID;
                    string result2 = "GAIN-" + DataManager.userInfo.nickname + "/" + resultAdjutantData.strDefaultKey + "/" + goods_idx;
                    MainController.dataMgr.CHAT_BroadCast(result2);
                }
            }
            #endregion
        }
        else if (resultAdjutantItemData != null)
        {
            resultItem = NGUITools.AddChild(resultPlace.gameObject, selectAdjutantEquipItemPrefab);
            // The enlarged result is doubled in every axis.
            resultItem.transform.localScale = new Vector3(2, 2, 2);//크기 조정힘
            NGUISelectAdjutantEquipItem entireEquipItem = resultItem.GetComponent<NGUISelectAdjutantEquipItem>();
            // Passing OnAdjutantItemClick makes only the result card open the info popup; strip
            // slots have no handler.
            entireEquipItem.SetAdjutantEquipItem(resultAdjutantItemData, NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM, OnAdjutantItemClick);
            entireEquipItem.m_State = NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM;

            if (cardGlowEffect != null)
            {
                GameObject cardGlowEffect_ = (GameObject)UnityEngine.Object.Instantiate(MainController.dataMgr.LoadFXObj(cardGlowEffect));
                cardGlowEffect_.transform.parent = entireEquipItem.transform;
                cardGlowEffect_.layer = entireEquipItem.gameObject.layer;
                cardGlowEffect_.transform.localPosition = Vector3.zero;
                cardGlowEffect_.transform.localScale = new Vector3(126, 120, 1);
                NGUITools.SetChildLayer(cardGlowEffect_.transform, entireEquipItem.gameObject.layer);

                NGUIRenderQueueModifier renderQueue = cardGlowEffect_.AddComponent<NGUIRenderQueueModifier>();
                renderQueue.m_target = entireEquipItem.glowSprite;
                renderQueue.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
            }

            if (backEffect != null)
            {
                for (int i = 0; i < backEffect.Length; i++)
                {
                    GameObject backEffect_ = (GameObject)UnityEngine.Object.Instantiate(MainController.dataMgr.LoadFXObj(backEffect[i]));
                    backEffect_.transform.parent = entireEquipItem.transform;
                    backEffect_.layer = entireEquipItem.gameObject.layer;
                    NGUITools.SetChildLayer(backEffect_.transform, entireEquipItem.gameObject.layer);

                    NGUIRenderQueueModifier renderQueue = backEffect_.AddComponent<NGUIRenderQueueModifier>();
                    renderQueue.m_target = entireEquipItem.rareBackSprite;
                    renderQueue.m_type = NGUIRenderQueueModifier.RenderType.BACK;

                    // Back effects for equip-item results are lowered by 9.6 units, an offset the
                    // item-result branch does not apply.
                    backEffect_.transform.localPosition = new Vector3(0.0f, -9.6f, 0.0f);
                }
            }

            if (frontEffect != null)
            {
                for (int i = 0; i < frontEffect.Length; i++)
                {
                    GameObject frontEffect_ = (GameObject)UnityEngine.Object.Instantiate(MainController.dataMgr.LoadFXObj(frontEffect[i]));
                    frontEffect_.transform.parent = entireEquipItem.transform;
                    frontEffect_.layer = entireEquipItem.gameObject.layer;
                    NGUITools.SetChildLayer(frontEffect_.transform, entireEquipItem.gameObject.layer);

                    NGUIRenderQueueModifier renderQueue = frontEffect_.AddComponent<NGUIRenderQueueModifier>();
                    renderQueue.m_target = entireEquipItem.glowSprite;
                    renderQueue.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
                }
            }

            #region 빅뉴스를 위한 CHAT_BroadCast
            stAdjutantItem resultAdjutantItemInfoData;
            if (DataManager.GetAdjutantItem(resultAdjutantItemData.id, out resultAdjutantItemInfoData) == true)
            {
                // The grade threshold for this broadcast comes from DataManager rather than the
                // fixed 5 used for adjutants. The text carries the item's table name instead of
                // its key.
                if ((int)resultAdjutantItemInfoData.grade_default >= DataManager.broadcastItemGrade)
                {
                    int goods_idx = shopData.nID;
                    string result2 = "GAIN-" + DataManager.userInfo.nickname + "/" + resultAdjutantItemInfoData.name + "/" + goods_idx;
                    MainController.dataMgr.CHAT_BroadCast(result2);
                }
            }
            #endregion
        }

        // Shown last, so the panel appears only after the result and its effects exist.
        NGUITools.SetActive(resultPanel.gameObject, true);
    }

    /// <summary>
    /// Opens at most one info popup. It sits one depth above the result panel, and its close
    /// callback clears the field so that another can open.
    /// </summary>
    private void OnAdjutantItemClick(NGUISelectAdjutantEquipItem _itemUI)
    {
        if (adjutantEquipItemInfo == null)
        {
            adjutantEquipItemInfo = NGUITools.AddChild(resultPlace.gameObject, adjutantEquipItemInfoPrefab).GetComponent<NGUIAdjutantEquipItemInfo>();
            stAdjutantEquipItem itemData = _itemUI.GetAdjutantEquipItem();
            adjutantEquipItemInfo.Init(itemData);
            adjutantEquipItemInfo.SetMode(NGUIAdjutantEquipItemInfo.EMode.INFO);
            adjutantEquipItemInfo.SetDepth(resultPanel.depth + 1);
            adjutantEquipItemInfo.OnCloseCallback += OnAdjutantItemClose;
        }
    }

    /// <summary>
    /// Clears the popup reference so the next tap on the result card creates a new one.
    /// </summary>
    private void OnAdjutantItemClose()
    {
        if (adjutantEquipItemInfo != null)
        {
            adjutantEquipItemInfo = null;
        }
    }

    /// <summary>
    /// Starts the spin by recording the time. Hiding the start button stops a second click from
    /// restarting the strip in the middle of a spin.
    /// </summary>
    public void OnClickStart(GameObject go)
    {
        if (isDebugRoulette_)
            MainController.curTime = Time.time;

        startRoulette =  MainController.curTime;
        NGUITools.SetActive(startButton.gameObject, false);
    }

    /// <summary>
    /// Retry flow. It picks a message-box parent, refuses when the target inventory is full,
    /// short-cuts to a local random result in debug mode, and otherwise asks for price confirmation
    /// before OnClickPriceOK.
    /// </summary>
    public void OnClickRetry(GameObject go)
    {
        GameObject LastUile;
        // Message boxes go under the adjutant result's front panel when one exists, so they are
        // not hidden behind it.
        if (gotchaAdjutantResult != null)
        {
            LastUile = gotchaAdjutantResult.uiFrontPanel.gameObject;
        }
        else
        {
            LastUile = null;
        }

        if (isDebugRoulette_ == false)
        {
            // The shop entry's first item code picks which capacity is checked: equip-item slots
            // for ADJUTANT_EQUIP, adjutant slots for everything else.
            if (shopData.ItemCode[0].ToString() == "ADJUTANT_EQUIP")
            {
                // Full capacity shows a notice and cancels the retry.
                if (DataManager.userInfo.adjutantEquipSlotMax <= DataManager.userInfo.arrAdjutantItem.Count)
                {
                    NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Notice_title"), DataManager.TEXT("AdjutantEquip Slot is Full"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, LastUile);
                    return;
                }
            }
            else
            {
                // Full adjutant slots offer a jump to the inventory's adjutant tab. The retry is
                // cancelled whether or not a lobby is found to show the prompt.
                if (DataManager.userInfo.adjutantSlotMax <= DataManager.userInfo.m_listAdjutant.Count)
                {
                    LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();

                    if (lobbyScene != null)
                    {
                        NGUIMessageBox msgbox = NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Notice_title"), DataManager.TEXT("AdjutantSlot_Gacha"), NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, LastUile);

                        msgbox.registerEvent(new EventDelegate(() =>
                        {
                            GotoInventory(InventoryScene.EStartState.ADJUTANT_TAB);
                        }), null, null, null);
                    }
                    return;
                }
            }
        }

        // Debug mode skips the purchase. It draws one of four fixed keys and shows it directly,
        // but only if that key exists in the loaded tables.
        if (isDebugRoulette_)
        {
            string[] adjutantArray = new string[]
            {
                "D_10Boss_Son_Jingi_Tier3",
                "D_15Boss_Son_Songyeon_Tier4",
                "D_6Boss_Pyo_Hwangjo_Tier5",
                "D_14Boss_Pyo_Gamnyeong_Tier6",
            };

            stAdjutant adjutant = new stAdjutant();
            adjutant.changeAdjutantKey = "asdlkfjasdklfjl";
            adjutant.strDefaultKey = adjutantArray[UnityEngine.Random.Range(0, adjutantArray.Length)];
            stAdjutantData SduAdjutantData;
            if (DataManager.GetAdjutantData(adjutant.strDefaultKey, out SduAdjutantData))
            {
                OnFinishedBuyItemAtStore(adjutant);
            }
            return;
        }

        string title = DataManager.TEXT("Shop");
        string msg = string.Empty;
        // The confirmation text depends on the price type. GOLD and FRIEND show the list price,
        // while the other currencies show the discounted retryPrice. An unlisted type leaves the
        // message empty.
        if (shopData.priceType == "GOLD")
        {
            msg = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] {1:n0} gold?"), shopData.strNameKey, shopData.nPrice);
            // After formatting, $NAME in the localized text is replaced with the localized item
            // name.
            msg = HangulUtil.Replace(msg, "$NAME", DataManager.TEXT(shopData.strNameKey));
        }
        else if (shopData.priceType == "JEWEL")
        {
            msg = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] {1:n0} ruby?"), shopData.strNameKey, retryPrice);
            msg = HangulUtil.Replace(msg, "$NAME", DataManager.TEXT(shopData.strNameKey));
        }
        else if (shopData.priceType == "ONLYJEWEL")
        {
            msg = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] {1:n0} ruby?"), shopData.strNameKey, retryPrice);
            msg = HangulUtil.Replace(msg, "$NAME", DataManager.TEXT(shopData.strNameKey));
        }
        else if (shopData.priceType == "MILEAGE")
        {
            msg = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] {1:n0} {2}?"), shopData.strNameKey, retryPrice, DataManager.TEXT("Mileage"));
            msg = HangulUtil.Replace(msg, "$NAME", DataManager.TEXT(shopData.strNameKey));
        }
        else if (shopData.priceType == "HONOR")
        {
            msg = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] {1:n0} {2}?"), shopData.strNameKey, retryPrice, DataManager.TEXT("Honor"));
            msg = HangulUtil.Replace(msg, "$NAME", DataManager.TEXT(shopData.strNameKey));
        }
        else if (shopData.priceType == "FRIEND")
        {
            msg = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] {1:n0} friend point?"), shopData.strNameKey, shopData.nPrice);
            msg = HangulUtil.Replace(msg, "$NAME", DataManager.TEXT(shopData.strNameKey));
        }
        else if (shopData.priceType == "TIME")
        {
            //포인트 산다
            msg = string.Format(DataManager.TEXT("Are you sure want to buy free?"), shopData.strNameKey, shopData.nPrice);
            msg = HangulUtil.Replace(msg, "$NAME", DataManager.TEXT(shopData.strNameKey));
        }

        NGUIMessageBox LobbyMessagebox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, LastUile);
        // OnClickPriceOK is bound by name, so it runs only when Yes is pressed.
        LobbyMessagebox.registerEvent(new EventDelegate(this, "OnClickPriceOK"), null, null, null);
    }

    /// <summary>
    /// Closes this screen first, then, if the shop scene object exists by its clone name, sends it
    /// to the inventory.
    /// </summary>
    public void GoToInven()
    {
        OnClickClose(null);

        if (GameObject.Find("NGUI_Shop(Clone)") != null)
        {
            ShopScene invenscene = GameObject.Find("NGUI_Shop(Clone)").gameObject.GetComponent<ShopScene>();
            invenscene.InvenMove(InventoryScene.EStartState.NONE);
        }
    }

    /// <summary>
    /// Checks the balance for the chosen currency against the list price, not retryPrice, and shows
    /// a notice on shortfall. Otherwise it starts the purchase. CASH is always refused here, and
    /// types without a check, such as ONLYJEWEL and TIME, go straight to purchase.
    /// </summary>
    void OnClickPriceOK()
    {
        GameObject LastUile;
        if (gotchaAdjutantResult != null)
        {
            LastUile = gotchaAdjutantResult.uiFrontPanel.gameObject;
        }
        else
        {
            LastUile = null;
        }

        string title = DataManager.TEXT("Shop");
        string msg = string.Empty;

        if (shopData.priceType == "GOLD" && DataManager.userInfo.gold < shopData.nPrice)
        {
            msg = DataManager.TEXT("Not enough gold.");
            NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, LastUile);
            return;
        }
        else if (shopData.priceType == "JEWEL" && DataManager.userInfo.ruby < shopData.nPrice && DataManager.userInfo.crystal < shopData.nPrice)
        {
            msg = DataManager.TEXT("Not enough ruby.");
            NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, LastUile);
            return;
        }
        else if (shopData.priceType == "FRIEND" && DataManager.userInfo.friendPoint < shopData.nPrice)
        {
            msg = DataManager.TEXT("Not enough friend point.");
            NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, LastUile);
            return;
        }
        else if (shopData.priceType == "MILEAGE" && DataManager.userInfo.mileage < shopData.nPrice)
        {
            msg = DataManager.TEXT("Not enough mileage.");
            NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, LastUile);
            return;
        }
        else if (shopData.priceType == "HONOR" && DataManager.userInfo.honorPoint < shopData.nPrice)
        {
            msg = DataManager.TEXT("Not enough honor.");
            NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, LastUile);
            return;
        }
        else if (shopData.priceType == "CASH")
        {
            msg = DataManager.TEXT("Not enough cash.");
            NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, LastUile);
            return;
        }

        // The shop entry id is the only thing sent; the server decides what is granted.
        OnProcessBuyItemAtStore(shopData.nID);
    }

    /// <summary>
    /// The adjutant book refresh is requested only when an adjutant result was shown and the lobby
    /// exists. Both messages travel up the parent chain.
    /// </summary>
    public void OnClickClose(GameObject go)
    {
        if (GameObject.Find("NGUI_Lobby(Clone)") != null && isReplaceResult )
        {
            SendMessageUpwards("OnAdjutantBookUpdate");
        }

        SendMessageUpwards("OnClickGotchaClose");
    }

    /// <summary>
    /// Blocks input with the wait screen until BuyItemAtGotchaCallback ends it.
    /// </summary>
    void OnProcessBuyItemAtStore(int _doorID)
    {
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_BuyItemAtStore(_doorID, BuyItemAtGotchaCallback);
    }

    /// <summary>
    /// Handles the purchase reply. On success it replaces account buffs when given, shows any
    /// granted adjutant or equip item through OnFinishedBuyItemAtStore, then overwrites every
    /// currency and ticket count in userInfo. On a server error code it shows a network-error box.
    /// </summary>
    void BuyItemAtGotchaCallback(WWWProxy caller)
    {
        NGUIWaitScreen.End();
        if (caller.error != null)
        {
            NGUIWaitScreen.End();
            DataManager.DebugLog("<color=red>BuyItemAtGotchaCallback : Cannot Connect to Server</color>");
        }
        else if (caller.isDone == true)
        {
            DataManager.DebugLog("BuyItemAtGotchaCallback : " + caller.text);
            SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(caller.text);
            // The result code must be numeric text; int.Parse throws otherwise.
            int getCode = int.Parse(root["result"]);
            DataManager.DebugLog("nValue : " + getCode);

            E_ERROR_TYPE errorType = (E_ERROR_TYPE)getCode;
            if (errorType == E_ERROR_TYPE.SUCCESS)
            {
                SimpleJSON.JSONNode jsonInfo = root["data"];
                if (jsonInfo != null)
                {
                    int friendpoint_ = jsonInfo["friendPoint"].AsInt;

                    int realticket_ = 0;
                    int honorticket_ = 0;
                    int freeticket_ = 0;

                    // Missing ticket counts stay at zero, and zero is what gets written to
                    // userInfo below.
                    SimpleJSON.JSONNode ticketData = jsonInfo["ticket"];
                    if (ticketData != null)
                    {
                        if (ticketData["ticket_0_count"] != null)
                        {
                            freeticket_ = ticketData["ticket_0_count"].AsInt;
                        }
                        if (ticketData["ticket_1_count"] != null)
                        {
                            realticket_ = ticketData["ticket_1_count"].AsInt;
                        }
                        if (ticketData["ticket_2_count"] != null)
                        {
                            honorticket_ = ticketData["ticket_2_count"].AsInt;
                        }
                    }


                    if (jsonInfo["accountBuff"] != null)
                    {
                        SimpleJSON.JSONArray accountBuff_data = jsonInfo["accountBuff"].AsArray;
                        // Buffs are replaced only when a non-empty array arrives; otherwise the
                        // existing list and the retry discount stay as they are.
                        if (accountBuff_data != null && accountBuff_data.Count > 0)
                        {
                            DataManager.userInfo.arrAccountBuff.Clear();
                            for (int i = 0; i < accountBuff_data.Count; ++i)
                            {
                                SimpleJSON.JSONNode accounttBuffData = accountBuff_data[i];
                                // Null entries are skipped, but nIndex keeps the array position,
                                // so indices can have gaps.
                                if (accounttBuffData == null || accounttBuffData.Value == "null")
                                    continue;

                                stAccountBuff accountBuff = new stAccountBuff();
                                accountBuff.nIndex = i;
                                accountBuff.EffectValue = accounttBuffData["efValue"].AsInt;
                                accountBuff.ExpireTime = accounttBuffData["expireTime"].AsDateTime;
                                accountBuff.runtime = accounttBuffData["overlapTime"].AsInt;
                                accountBuff.OverlapType = accounttBuffData["overlapType"].AsInt;
                                accountBuff.OverlapRank = accounttBuffData["overlapRank"].AsInt;
                                accountBuff.strBuffType = (string)accounttBuffData["efType"];
                                DataManager.userInfo.arrAccountBuff.Add(accountBuff);
                            }

                            // Redraws the lobby's buff display when a lobby exists.
                            LobbyScene lobbyScene1 = MainController.Instance.GetLobbyScene();
                            if (lobbyScene1 != null)
                            {
                                lobbyScene1.OnDrawAccountBuffer();
                            }
                        }
                    }

                    // Any of these keys missing from the reply leaves its value at zero, and that
                    // zero is still written to userInfo below.
                    int gold_ = 0;
                    int ruby_ = 0;
                    int realJewel_ = 0;
                    int bonus_jewel_ = 0;
                    int crystal_ = 0;
                    int mileage_ = 0;
                    int honorPoint_ = 0;

                    if (jsonInfo["gold"] != null)
                    {
                        gold_ = jsonInfo["gold"].AsInt;
                    }

                    if (jsonInfo["ruby"] != null)
                    {
                        ruby_ = jsonInfo["ruby"].AsInt;
                    }
                    if (jsonInfo["realRuby"] != null)
                    {
                        realJewel_ = jsonInfo["realRuby"].AsInt;
                    }
                    if (jsonInfo["bonusRuby"] != null)
                    {
                        bonus_jewel_ = jsonInfo["bonusRuby"].AsInt;
                    }
                    if (jsonInfo["crystal"] != null)
                    {
                        crystal_ = jsonInfo["crystal"].AsInt;
                    }
                    if (jsonInfo["mileage"] != null)
                    {
                        mileage_ = jsonInfo["mileage"].AsInt;
                    }
                    if (jsonInfo["honorPoint"] != null)
                    {
                        honorPoint_ = jsonInfo["honorPoint"].AsInt;
                    }

                    // Only the first granted adjutant is used. It is added to the owned list and
                    // shown only when its key exists in the adjutant table.
                    if (jsonInfo["adjutant"] != null)
                    {
                        stAdjutant adjutant = new stAdjutant();
                        SimpleJSON.JSONArray adjutant_data = jsonInfo["adjutant"].AsArray;
                        if (adjutant_data != null && adjutant_data.Count > 0)
                        {
                            SimpleJSON.JSONNode adjutantData = adjutant_data[0];
                            adjutant.ParseSCV(adjutantData);

                            stAdjutantData adjutantInfo;
                            if (DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjutantInfo))
                            {
                                DataManager.userInfo.m_listAdjutant.Add(adjutant);
                                OnFinishedBuyItemAtStore(adjutant);
                            }
                        }
                    }

                    // Only the first granted equip item is used. It is stored and shown only when
                    // its id exists in the equip-item table.
                    if (jsonInfo["adjutantItem"] != null)
                    {
                        SimpleJSON.JSONArray adjutant_data = jsonInfo["adjutantItem"].AsArray;
                        if (adjutant_data != null && adjutant_data.Count > 0)
                        {
                            stAdjutantEquipItem adjutantItemData = new stAdjutantEquipItem();
                            adjutantItemData.ParseSCV(adjutant_data[0]);
                            stAdjutantItem _temp;
                            if (DataManager.GetAdjutantItem(adjutantItemData.id, out _temp))
                            {
                                DataManager.userInfo.arrAdjutantItem.Add(adjutantItemData);
                                OnFinishedBuyItemAtStore(adjutantItemData);
                            }
                        }
                    }

                    // The balances are written after the new result is shown, so the reveal does
                    // not wait on this update.
                    DataManager.userInfo.gold = gold_;
                    DataManager.userInfo.ruby = ruby_;
                    DataManager.userInfo.crystal = crystal_;
                    DataManager.userInfo.realRuby = realJewel_;
                    DataManager.userInfo.bonusRuby = bonus_jewel_;
                    DataManager.userInfo.friendPoint = friendpoint_;
                    DataManager.userInfo.mileage = mileage_;
                    DataManager.userInfo.honorPoint = honorPoint_;
                    // Ticket slots 0 to 2 match the ticket_0 to ticket_2 counts read above.
                    DataManager.userInfo.tickets[0] = freeticket_;
                    DataManager.userInfo.tickets[1] = realticket_;
                    DataManager.userInfo.tickets[2] = honorticket_;

                    //UI 새로고침
                    if (NGUITopContainer.ms_cInstance != null)
                    {
                        NGUITopContainer.ms_cInstance.Refresh();
                    }
                }
            }
            else
            {
                GameObject LastUile;
                if (gotchaAdjutantResult != null)
                {
                    LastUile = gotchaAdjutantResult.uiFrontPanel.gameObject;
                }
                else
                {
                    LastUile = null;
                }

                // Uses the same front-panel parent as the other retry message boxes.
                NGUIMessageBox.CreateMessageBoxForNetworkError(errorType, null, null, LastUile);
            }
        }
    }

    /// <summary>
    /// Replays the reveal for a newly bought adjutant. It reports an achievement when the manager
    /// exists, destroys the old result immediately so the new one takes its place under
    /// resultPlace, and then reruns OnFinishedRoulette.
    /// </summary>
    void OnFinishedBuyItemAtStore(stAdjutant _adjutantData)
    {
        if (GPGSManager.Instance != null)
        {
            GPGSManager.Instance.Send_AchievementHidden03(_adjutantData.strDefaultKey);
        }

        if (resultItem != null)
        {
            NGUITools.DestroyImmediate(resultItem);
            resultItem = null;
        }

        resultAdjutantData = _adjutantData;
        OnFinishedRoulette();
    }

    /// <summary>
    /// Equip-item version of the replay: it drops the old result object, stores the new item and
    /// reruns OnFinishedRoulette without an achievement call.
    /// </summary>
    void OnFinishedBuyItemAtStore(stAdjutantEquipItem _itemData)
    {
        if (resultItem != null)
        {
            NGUITools.DestroyImmediate(resultItem);
            resultItem = null;
        }

        resultAdjutantItemData = _itemData;
        OnFinishedRoulette();
    }

    /// <summary>
    /// Works only when a lobby scene exists. It opens the inventory in the given state unless an
    /// inventory object is already present by its clone name, and it closes the shop through the
    /// top container.
    /// </summary>
    void GotoInventory(InventoryScene.EStartState state = InventoryScene.EStartState.NONE)
    {
        {
            LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();

            if (lobbyScene != null)
            {
                if (GameObject.Find("NGUI_Inventory(Clone)") == null)
                {
                    lobbyScene.InvenSceneMove(state);
                }

                if (NGUITopContainer.ms_cInstance != null)
                {
                    NGUITopContainer.ms_cInstance.OnCloseShopScene();
                }
            }
        }
    }

    #endregion
}
