/*
 * Shows one adjutant equipment item in a popup: its name, rarity background and frame, icon, base
 * stats scaled by reinforce level, extra options, the adjutants it is restricted to and its
 * class-type icons. Awake hides most widgets and builds hidden reinforce and fusion subpanels as
 * children, so Init and SetMode only have to switch on what applies. A caller fills the view with
 * Init, picks the action buttons with SetMode, and attaches handlers with RegisterCallback. Sell,
 * equip, release and disassemble pass the stored item to their handler and then close the popup,
 * firing OnCloseCallback before the object is destroyed. Reinforce and fusion instead reveal their
 * subpanel and switch the InventoryScene mode, which needs SetScene to have been called first.
 */
using UnityEngine;
using System;

public class NGUIAdjutantEquipItemInfo : MonoBehaviour
{
    /// <summary>
    /// Each handler type receives the item stored by Init, so every button acts on the item the
    /// popup is showing.
    /// </summary>
    public delegate void OnSell(stAdjutantEquipItem p0);
    public delegate void OnEquip(stAdjutantEquipItem p0);
    public delegate void OnRelease(stAdjutantEquipItem p0);
    public delegate void OnReinForce(stAdjutantEquipItem p0);
    public delegate void OnFusion(stAdjutantEquipItem p0);
    public delegate void OnDisassemble(stAdjutantEquipItem p0);

    /// <summary>
    /// SetMode has branches for SELL, EQUIP, RELEASE, INFO and DISASSEMBLE; passing REINFORCE,
    /// FUSION or NONE changes no button and only repositions the button grid.
    /// </summary>
    public enum EMode
    {
        SELL,
        EQUIP,
        RELEASE,
        INFO,
        REINFORCE,
        FUSION,
        DISASSEMBLE,
        NONE
    }

    /// <summary>
    /// Serializable so the Inspector can assign these widget references; Init indexes the
    /// fixed-size arrays by slot position, so their lengths must cover the loops that use them.
    /// </summary>
    [Serializable]
    public class NGUIWidget
    {
        public UIPanel panel;
        public UITexture blackBG;
        public UILabel adjutantEquipItemName;
        public UIButton EquipAdjutantBtn;
        public UITexture itemBGTexture; // rarity
        public UITexture itemFrameTexture; // effect circle
        public UITexture itemIconTexture;
        public UITexture bgTexture;
        /// <summary>
        /// Indexed by base stat slot 0 to 4, matching the five-slot loop in Init; a slot whose
        /// StatAmount is zero stays hidden.
        /// </summary>
        public UILabel[] defaultEFLabel = new UILabel[5];
        public UILabel[] defaultEFValue = new UILabel[5];
        public UIGrid defaultEfGrid;
        /// <summary>
        /// Indexed by extra option slot 0 to 2, matching the c_nMaxOnlyAdjutant loop in Init.
        /// </summary>
        public UILabel[] additionEFLabel = new UILabel[3];
        public UILabel[] additionEFValue = new UILabel[3];
        public UIGrid additionEfGrid;
        public UIGrid buttonGrid;
        public UIButton sellButton;
        public UIButton equipButton;
        public UIButton releaseButton;
        public UIButton reinForceButton;
        public UIButton fusionButton;
        public UIButton disassembleButton;
        public UILabel specialAdjutatKeyLabel;

        public UITexture onlyAdjutantPopupTexture;
        public UIButton onlyAdjutantButton;
        /// <summary>
        /// Index i of both arrays pairs with itemData.arrayCode[i], so each array must be at least
        /// as long as arrayCode for restricted items.
        /// </summary>
        public UITexture[] onlyAdjutantBGTexture;
        public UILabel[] onlyAdjutantNameLabel;
        public UIGrid nameGrid;

        /// <summary>
        /// Index 0 shows AdjutantItem_CharClass_Type_0 and index 1 shows
        /// AdjutantItem_CharClass_Type_1.
        /// </summary>
        public GameObject[] typeIconContainer = new GameObject[2];
        public UITexture[] typeIconTexture = new UITexture[2];
        public UIGrid typeGrid;

        public UILabel LabelReinForceCount;
        public UILabel disassemblePriceLabel;
        public GameObject stageAdjutantInfoPrefab;
    };

    /// <summary>
    /// Set only through RegisterCallback; while one is null its button does not call a handler,
    /// though sell, equip, release and disassemble still close the popup.
    /// </summary>
    protected OnSell onSell;
    protected OnEquip onEquip;
    protected OnRelease onRelease;
    protected OnReinForce onReinForce;
    protected OnFusion onFusion;
    protected OnDisassemble onDisassemble;

    /// <summary>
    /// Invoked by OnClickClose just before the popup is destroyed.
    /// </summary>
    public Action OnCloseCallback;
    private InventoryScene invenScene;
    public NGUIWidget nguiwidget;
    /// <summary>
    /// Init sets this to true when the value argument matches the file name of an adjutant that has
    /// an equip slot filled; nothing shown here resets it to false.
    /// </summary>
    protected bool isUsedInStage = false;
    /// <summary>
    /// Set by Init; the click handlers test it for null before passing it to a handler.
    /// </summary>
    public stAdjutantEquipItem adjutantEquipItemData = null;
    public EMode currentMode;
    public GameObject adjutantItemReinforcePrefeb;
    /// <summary>
    /// Created in Awake as a hidden child of this popup and shown by OnClickReinForce.
    /// </summary>
    public NGUIInvenAdjutantItemReinforce adjutantItemReinforce;
    /// <summary>
    /// Created on demand by OnClickEquipAdjutant; stays null until then.
    /// </summary>
    public NGUIStageAdjutantInfo stageAdjutantInfoPanel;
    public GameObject adjutantItemFusionPrefab;
    public NGUIInvenAdjutantItemFusion adjutantItemFusion;


    private const int c_nMaxOptionSlot = 4;
    /// <summary>
    /// Bounds the extra option loop in Init, so only indices 0 to 2 of EV, ET and EF are read.
    /// </summary>
    private const int c_nMaxOnlyAdjutant = 3;

    void Awake()
    {
        // Sends OnLocalize to this object and all of its children; DontRequireReceiver stops Unity
        // from reporting an error when none of them handles it.
        this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

        for (int i = 0; i < nguiwidget.defaultEFLabel.Length; i++)
        {
            if (nguiwidget.defaultEFLabel[i] != null)
            {
                NGUITools.SetActive(nguiwidget.defaultEFLabel[i].gameObject, false);
            }
        }

        for (int i = 0; i < nguiwidget.additionEFLabel.Length; i++)
        {
            if (nguiwidget.additionEFLabel[i] != null)
            {
                NGUITools.SetActive(nguiwidget.additionEFLabel[i].gameObject, false);
            }
        }

        if (nguiwidget.equipButton != null)
        {
            NGUITools.SetActive(nguiwidget.equipButton.gameObject, false);
        }

        if (nguiwidget.sellButton != null)
        {
            NGUITools.SetActive(nguiwidget.sellButton.gameObject, false);
        }

        if (nguiwidget.releaseButton != null)
        {
            NGUITools.SetActive(nguiwidget.releaseButton.gameObject, false);
        }

        // 강화 처리 panel 생성
        adjutantItemReinforce = NGUITools.AddChild(gameObject, adjutantItemReinforcePrefeb).GetComponent<NGUIInvenAdjutantItemReinforce>();
        // Starts hidden until OnClickReinForce shows it; Awake must run before any handler that
        // touches this panel.
        NGUITools.SetActive(adjutantItemReinforce.gameObject, false);

        // Unlike the buttons above, these widgets are used without a null check, so the Inspector
        // must assign them along with onlyAdjutantPopupTexture and every element of
        // onlyAdjutantBGTexture and typeIconContainer.
        NGUITools.SetActive(nguiwidget.specialAdjutatKeyLabel.gameObject, false);
        NGUITools.SetActive(nguiwidget.onlyAdjutantButton.gameObject, false);
        // Shifts the subpanel 340 units left along x in this popup's local space, so it sits
        // beside the item details.
        adjutantItemReinforce.transform.localPosition = new Vector3(-340.0f, 0.0f, 0.0f);

        // 융합 처리 panel 생성
        adjutantItemFusion = NGUITools.AddChild(gameObject, adjutantItemFusionPrefab).GetComponent<NGUIInvenAdjutantItemFusion>();
        NGUITools.SetActive(adjutantItemFusion.gameObject, false);
        // Uses the same left offset as the reinforce panel, so either subpanel opens in the same
        // place.
        adjutantItemFusion.transform.localPosition = new Vector3(-340.0f, 0.0f, 0.0f);
        NGUITools.SetActive(nguiwidget.onlyAdjutantPopupTexture.gameObject, false);

        // 전용부관 버튼을 누를때 먼저보이는 배경
        for (int i = 0; i < nguiwidget.onlyAdjutantBGTexture.Length; i++)
        {
            // Every restriction name background starts hidden; Init turns on only the slots the
            // item uses.
            NGUITools.SetActive(nguiwidget.onlyAdjutantBGTexture[i].gameObject, false);
        }

        for (int i = 0; i < nguiwidget.typeIconContainer.Length; i++)
        {
            // Init reveals a container only when its class icon texture loads.
            NGUITools.SetActive(nguiwidget.typeIconContainer[i].gameObject, false);
        }
    }

    /// <summary>
    /// Also called with true by both subpanel close handlers at the end of their cleanup.
    /// </summary>
    public void EnableBlackBG(bool active)
    {
        NGUITools.SetActive(nguiwidget.blackBG.gameObject, active);
    }

    /// <summary>
    /// A null target returns before anything changes. If the item table has no row for target.id,
    /// only adjutantEquipItemData is updated and the widgets keep their Awake state. A non-empty
    /// value only affects isUsedInStage.
    /// </summary>
    public void Init(stAdjutantEquipItem target, String value = "")
    {
        if (target == null)
        {
            return;
        }

        adjutantEquipItemData = target;

        stAdjutantItem itemData;

        if (DataManager.GetAdjutantItem(target.id, out itemData))
        {
            nguiwidget.adjutantEquipItemName.text = DataManager.TEXT(itemData.name);

            // Rarity picks a texture suffix: green gives C, blue B, purple A, both restricted
            // kinds S, and any other grade keeps D.
            string ResourceBGString = "UI_Inven_D";

            if (itemData.grade_default == DataManager.ADJUTANT_ITEM_RARITY_GREEN)
            {
                ResourceBGString = "UI_Inven_C";
            }
            else if (itemData.grade_default == DataManager.ADJUTANT_ITEM_RARITY_BLUE)
            {
                ResourceBGString = "UI_Inven_B";
            }
            else if (itemData.grade_default == DataManager.ADJUTANT_ITEM_RARITY_PURPLE)
            {
                ResourceBGString = "UI_Inven_A";
            }
            else if (itemData.grade_default == DataManager.ADJUTANT_ITEM_RARITY_ONLY || itemData.grade_default == DataManager.ADJUTANT_ITEM_RARITY_ONLY_ALL)
            {
                ResourceBGString = "UI_Inven_S";
            }

            // Uses the same rarity-to-letter mapping as the background, so frame and background
            // always share one letter.
            string resourceFrameString = "UI_Gems_Frame_D";

            if (itemData.grade_default == DataManager.ADJUTANT_ITEM_RARITY_GREEN)
            {
                resourceFrameString = "UI_Gems_Frame_C";
            }
            else if (itemData.grade_default == DataManager.ADJUTANT_ITEM_RARITY_BLUE)
            {
                resourceFrameString = "UI_Gems_Frame_B";
            }
            else if (itemData.grade_default == DataManager.ADJUTANT_ITEM_RARITY_PURPLE)
            {
                resourceFrameString = "UI_Gems_Frame_A";
            }
            else if (itemData.grade_default == DataManager.ADJUTANT_ITEM_RARITY_ONLY || itemData.grade_default == DataManager.ADJUTANT_ITEM_RARITY_ONLY_ALL)
            {
                resourceFrameString = "UI_Gems_Frame_S";
            }

            // When a texture fails to load, the widget keeps the texture it already had.
            Texture2D rarityBGTexture = MainController.dataMgr.LoadItemImages(ResourceBGString);

            if (rarityBGTexture != null)
            {
                nguiwidget.itemBGTexture.mainTexture = rarityBGTexture;
            }

            Texture2D circleTexture = MainController.dataMgr.LoadItemImages(resourceFrameString);

            if (circleTexture != null)
            {
                nguiwidget.itemFrameTexture.mainTexture = circleTexture;
            }

            Texture2D itemIconTexture = MainController.dataMgr.LoadItemImages(itemData.iconName);

            if (itemIconTexture != null)
            {
                nguiwidget.itemIconTexture.mainTexture = itemIconTexture;
                // Only z is changed, to -0.01; the x and y positions are kept.
                nguiwidget.itemIconTexture.transform.localPosition = new Vector3(nguiwidget.itemIconTexture.transform.localPosition.x, nguiwidget.itemIconTexture.transform.localPosition.y, -0.01f);
            }

            // For each adjutant with an equip slot array, the inner loop stops at the first
            // non-null slot and compares that adjutant's file name with value once. An adjutant
            // whose two slots are both null is never compared.
            if (!string.IsNullOrEmpty(value))
            {
                for (int i = 0; i < DataManager.g_UserData.m_listAdjutant.Count; i++)
                {
                    stAdjutant adjutant = (stAdjutant)DataManager.g_UserData.m_listAdjutant[i];

                    if (adjutant.strEquipItemUID == null)
                    {
                        continue;
                    }

                    // Reads exactly two slots, so strEquipItemUID must have at least two entries.
                    for (int j = 0; j < 2; j++)
                    {
                        if (adjutant.strEquipItemUID[j] == null)
                        {
                            continue;
                        }

                        if (adjutant.Adjutant_FileName == value)
                        {
                            isUsedInStage = true;
                        }

                        break;
                    }
                }
            }
            // stAdjutantItem (기초 아이템)
            for (int i = 0; i < 5; i++)
            {
                if (itemData.StatAmount[i] == 0)
                {
                    continue;
                }

                // Bonuses are linear, not compounding: each reinforce level adds StatAmount *
                // plusRate / 100 to the base. Example: base 40, plusRate 10, RF 3 gives 40 + 3 * 4
                // = 52.
                float value1 = itemData.StatAmount[i];

                for (int j = 0; j < target.RF; j++)
                {
                    value1 += itemData.StatAmount[i] * itemData.plusRate / 100f;
                }

                string option1;

                // Builds text such as "Attack+ 52", with a trailing % when the stat type key
                // contains RATE; the "+ " always present here is what SplitOptionText cuts on.
                option1 = DataManager.TEXT(itemData.StatType[i]) + "+ " + Mathf.RoundToInt(value1).ToString();

                if (itemData.StatType[i].Contains("RATE"))
                {
                    option1 += "%";
                }

                if (option1 != null)
                {
                    NGUITools.SetActive(nguiwidget.defaultEFLabel[i].gameObject, true);

                    string[] temp = SplitOptionText(option1);

                    if (nguiwidget.defaultEFLabel[i] != null)
                    {
                        nguiwidget.defaultEFLabel[i].text = temp[0];
                    }

                    string value2;

                    value2 = temp[1];

                    // Restricted items get a green bonus in NGUI colour markup, worth value1 *
                    // EnhanceRate / 100 rounded. Example: value1 52 and EnhanceRate 20 give 1.2 *
                    // 52 - 52 = 10.4, shown as (+10).
                    if (itemData.grade_default == DataManager.ADJUTANT_ITEM_RARITY_ONLY || itemData.grade_default == DataManager.ADJUTANT_ITEM_RARITY_ONLY_ALL)
                    {
                        float percent = 1f + itemData.EnhanceRate[i] / 100f;
                        float oldOriginalValue = percent * value1 - value1;
                        value2 += string.Format(" [00ff00](+{0})[-]",Mathf.RoundToInt(oldOriginalValue));
                    }

                    if (nguiwidget.defaultEFValue[i] != null)
                    {
                        nguiwidget.defaultEFValue[i].text = value2;
                    }
                }
            }

            // Repositions the grid after the labels have been switched on, so its layout matches
            // the visible stats.
            nguiwidget.defaultEfGrid.Reposition();

            // RF 3 shows orange text such as "Reinforce +3"; at RF 0 the label is cleared.
            if (target.RF > 0)
            {
                nguiwidget.LabelReinForceCount.text = "[ff6224]" + DataManager.TEXT("Reinforce") + " +" + target.RF.ToString();
            }
            else
            {
                nguiwidget.LabelReinForceCount.text = string.Empty;
            }

            // Slots with EV zero or below are skipped. The number shown comes from EF, not EV, and
            // reinforce level does not scale it.
            for (int i = 0; i < c_nMaxOnlyAdjutant; i++)
            {
                if (target.EV[i] <= 0)
                {
                    continue;
                }

                string option2;

                option2 = DataManager.TEXT(target.ET[i]) + "+ " + target.EF[i].ToString();

                if (target.ET[i].Contains("RATE"))
                {
                    option2 += "%";
                }

                if (option2 != null)
                {
                    NGUITools.SetActive(nguiwidget.additionEFLabel[i].gameObject, true);

                    string[] temp = SplitOptionText(option2);

                    if (nguiwidget.additionEFLabel[i] != null)
                    {
                        nguiwidget.additionEFLabel[i].text = temp[0];
                    }

                    if (nguiwidget.additionEFValue[i] != null)
                    {
                        nguiwidget.additionEFValue[i].text = temp[1];
                    }
                }
            }

            nguiwidget.additionEfGrid.Reposition();

            // The text is always set, but the label is shown only for the two restricted rarities
            // below.
            nguiwidget.specialAdjutatKeyLabel.text = DataManager.TEXT("Special Adjutant Equip Item");

            // For an item tied to specific adjutants, each arrayCode entry either hides its
            // background (when it is NONE) or shows it with the translated adjutant name.
            if (itemData.grade_default == DataManager.ADJUTANT_ITEM_RARITY_ONLY)
            {
                NGUITools.SetActive(nguiwidget.onlyAdjutantButton.gameObject, true);
                NGUITools.SetActive(nguiwidget.specialAdjutatKeyLabel.gameObject, true);

                for (int i = 0; i < itemData.arrayCode.Length; i++)
                {
                    if (itemData.arrayCode[i].Equals("NONE"))
                    {
                        NGUITools.SetActive(nguiwidget.onlyAdjutantBGTexture[i].gameObject, false);
                    }
                    else
                    {
                        NGUITools.SetActive(nguiwidget.onlyAdjutantBGTexture[i].gameObject, true);
                        nguiwidget.onlyAdjutantNameLabel[i].text = DataManager.TEXT(itemData.arrayCode[i]);
                    }
                }

                nguiwidget.nameGrid.Reposition();
            }

            // An item open to all adjutants uses only slot 0 with a fixed label, and nameGrid is
            // not repositioned on this path.
            if (itemData.grade_default == DataManager.ADJUTANT_ITEM_RARITY_ONLY_ALL)
            {
                NGUITools.SetActive(nguiwidget.onlyAdjutantButton.gameObject, true);
                NGUITools.SetActive(nguiwidget.specialAdjutatKeyLabel.gameObject, true);
                NGUITools.SetActive(nguiwidget.onlyAdjutantBGTexture[0].gameObject, true);
                nguiwidget.onlyAdjutantNameLabel[0].text = DataManager.TEXT("All Adjutant");
            }

            String strResourceName = string.Empty;

            for (int i = 0; i < 2; i++)
            {
                if (nguiwidget.typeIconTexture[i] == null)
                {
                    continue;
                }

                if (i == 0)
                {
                    strResourceName = itemData.AdjutantItem_CharClass_Type_0;
                }
                else
                {
                    strResourceName = itemData.AdjutantItem_CharClass_Type_1;
                }

                // ResourceBGString is reused here for the icon name. A class type that matches no
                // EItemType name leaves it empty, and a container is shown only if Resources.Load
                // returns a texture.
                ResourceBGString = string.Empty;

                if (strResourceName.Equals(stAdjutantItem.EItemType.AXE.ToString()))
                {
                    ResourceBGString = "UI_CL_AXE_Icon";
                }
                else if (strResourceName.Equals(stAdjutantItem.EItemType.BOOK.ToString()))
                {
                    ResourceBGString = "UI_CL_MAGICIAN_Icon";
                }
                else if (strResourceName.Equals(stAdjutantItem.EItemType.BOW.ToString()))
                {
                    ResourceBGString = "UI_CL_ARCHER_Icon";
                }
                else if (strResourceName.Equals(stAdjutantItem.EItemType.MACE.ToString()))
                {
                    ResourceBGString = "UI_CL_MACE_Icon";
                }
                else if (strResourceName.Equals(stAdjutantItem.EItemType.SPEAR.ToString()))
                {
                    ResourceBGString = "UI_CL_WARRIOR_Icon";
                }
                else if (strResourceName.Equals(stAdjutantItem.EItemType.SWORD.ToString()))
                {
                    ResourceBGString = "UI_CL_ASSASSIN_Icon";
                }
                else if (strResourceName.Equals(stAdjutantItem.EItemType.SWORD_SHIELD.ToString()))
                {
                    ResourceBGString = "UI_CL_SHEILD_Icon";
                }

                Texture2D profileTexture = Resources.Load<Texture2D>("Images/UI/CharCard/" + ResourceBGString);

                if (profileTexture != null)
                {
                    nguiwidget.typeIconTexture[i].mainTexture = profileTexture;
                    // BasedOnWidth makes the widget derive its height from its width and the
                    // texture's aspect ratio.
                    nguiwidget.typeIconTexture[i].keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                    NGUITools.SetActive(nguiwidget.typeIconContainer[i].gameObject, true);
                }
            }

            // The equipped-adjutant button needs an ID that is both non-empty and not NONE.
            // SetMode(SELL) tests only for an empty ID, so it decides the button again when it
            // runs after Init.
            if (string.IsNullOrEmpty(target.equipAdjutantID) == false && target.equipAdjutantID.Equals("NONE") == false)
            {
                NGUITools.SetActive(nguiwidget.EquipAdjutantBtn.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(nguiwidget.EquipAdjutantBtn.gameObject, false);
            }

            // Repositions after the containers are toggled, so the grid lays out only the class
            // icons that loaded.
            nguiwidget.typeGrid.Reposition();
        }
    }

    /// <summary>
    /// Does nothing unless the equipping adjutant is found and no info panel exists yet. The new
    /// panel is parented to the UI root rather than this popup, so it outlives the Destroy in
    /// OnClickClose.
    /// </summary>
    public void OnClickEquipAdjutant()
    {
        stAdjutant targetAdjutant;

        if (DataManager.GetAdjutant(adjutantEquipItemData.equipAdjutantID, out targetAdjutant))
        {
            if (stageAdjutantInfoPanel == null)
            {
                // 프리팹으로 UI 생성
                GameObject UIRoot = NGUITools.GetUIRoot(transform).gameObject;

                stageAdjutantInfoPanel = NGUITools.AddChild(UIRoot, nguiwidget.stageAdjutantInfoPrefab).GetComponent<NGUIStageAdjutantInfo>();

                // The same adjutant is passed as both arguments; depth 47 sets its draw order
                // among NGUI panels.
                stageAdjutantInfoPanel.SetInfo(targetAdjutant, targetAdjutant);
                stageAdjutantInfoPanel.SetDepth(47);

                if (invenScene != null)
                {
                    // The inventory scene keeps the panel reference, because this popup is closed
                    // right after.
                    invenScene.inventory_first_party_info = stageAdjutantInfoPanel;
                }

                OnClickClose();

            }
        }
    }

    /// <summary>
    /// Destroys the panel immediately, but only while its bgOther object is active, and clears the
    /// reference so a later OnClickEquipAdjutant can build a new one.
    /// </summary>
    private void OnClickStageAdjutantInfoClose()
    {
        if (stageAdjutantInfoPanel.bgOther.activeSelf)
        {
            if (stageAdjutantInfoPanel != null)
            {
                NGUITools.DestroyImmediate(stageAdjutantInfoPanel.gameObject);

                stageAdjutantInfoPanel = null;
            }
        }
    }

    /// <summary>
    /// Each branch sets which action buttons are active and skips any button left unassigned. SELL
    /// reads adjutantEquipItemData, so Init must run first for that branch's reinforce, fusion and
    /// equipped-adjutant logic.
    /// </summary>
    public void SetMode(EMode mode)
    {
        if (mode == EMode.SELL)
        {
            if (nguiwidget.equipButton != null)
            {
                NGUITools.SetActive(nguiwidget.equipButton.gameObject, false);
            }

            if (nguiwidget.sellButton != null)
            {
                NGUITools.SetActive(nguiwidget.sellButton.gameObject, true);
            }

            if (nguiwidget.releaseButton != null)
            {
                NGUITools.SetActive(nguiwidget.releaseButton.gameObject, false);
            }

            if (nguiwidget.disassembleButton != null)
            {
                NGUITools.SetActive(nguiwidget.disassembleButton.gameObject, false);
            }

            if (adjutantEquipItemData != null)
            {

                // Reinforce level 5 or higher swaps the reinforce button for fusion. Example: RF 5
                // shows fusion, while RF 4 shows reinforce and hides fusion.
                if (adjutantEquipItemData.RF >= 5)
                {
                    if (nguiwidget.reinForceButton != null)
                    {
                        NGUITools.SetActive(nguiwidget.reinForceButton.gameObject, false);
                    }

                    if (nguiwidget.fusionButton != null)
                    {
                        NGUITools.SetActive(nguiwidget.fusionButton.gameObject, true);
                    }

                    stAdjutantItem targetAdjutantItem;

                    if (DataManager.GetAdjutantItem(adjutantEquipItemData.id, out targetAdjutantItem))
                    {
                        if (nguiwidget.fusionButton != null)
                        {
                            // Fusion stays visible but is disabled unless the grade compares lower
                            // than ADJUTANT_ITEM_RARITY_ONLY and the item's _id is not equipped.
                            nguiwidget.fusionButton.isEnabled = DataManager.ADJUTANT_ITEM_RARITY_ONLY > targetAdjutantItem.grade_default && DataManager.IsEquipAdjutantItem(adjutantEquipItemData._id) == false;
                        }
                    }
                }
                else
                {
                    if (nguiwidget.reinForceButton != null)
                    {
                        NGUITools.SetActive(nguiwidget.reinForceButton.gameObject, true);
                    }

                    if (nguiwidget.fusionButton != null)
                    {
                        NGUITools.SetActive(nguiwidget.fusionButton.gameObject, false);
                    }
                }

                // When adjutantEquipItemData is null this check is skipped, and the reinforce,
                // fusion and equipped-adjutant buttons keep their current state.
                if (string.IsNullOrEmpty(adjutantEquipItemData.equipAdjutantID) == false)
                {
                    NGUITools.SetActive(nguiwidget.EquipAdjutantBtn.gameObject, true);
                }
                else
                {
                    NGUITools.SetActive(nguiwidget.EquipAdjutantBtn.gameObject, false);
                }
            }
        }
        else if (mode == EMode.EQUIP)
        {
            if (nguiwidget.equipButton != null)
            {
                NGUITools.SetActive(nguiwidget.equipButton.gameObject, true);
            }

            if (nguiwidget.sellButton != null)
            {
                NGUITools.SetActive(nguiwidget.sellButton.gameObject, false);
            }

            if (nguiwidget.releaseButton != null)
            {
                NGUITools.SetActive(nguiwidget.releaseButton.gameObject, false);
            }

            if (nguiwidget.reinForceButton != null)
            {
                NGUITools.SetActive(nguiwidget.reinForceButton.gameObject, false);
            }

            if (nguiwidget.fusionButton != null)
            {
                NGUITools.SetActive(nguiwidget.fusionButton.gameObject, false);
            }

            if (nguiwidget.disassembleButton != null)
            {
                NGUITools.SetActive(nguiwidget.disassembleButton.gameObject, false);
            }

            // EQUIP and RELEASE also hide the equipped-adjutant button; INFO and DISASSEMBLE leave
            // it as Init set it.
            if (nguiwidget.EquipAdjutantBtn != null)
            {
                NGUITools.SetActive(nguiwidget.EquipAdjutantBtn.gameObject, false);
            }
        }
        else if (mode == EMode.RELEASE)
        {
            if (nguiwidget.sellButton != null)
            {
                NGUITools.SetActive(nguiwidget.sellButton.gameObject, false);
            }

            if (nguiwidget.equipButton != null)
            {
                NGUITools.SetActive(nguiwidget.equipButton.gameObject, false);
            }

            if (nguiwidget.releaseButton != null)
            {
                NGUITools.SetActive(nguiwidget.releaseButton.gameObject, true);
            }

            if (nguiwidget.reinForceButton != null)
            {
                NGUITools.SetActive(nguiwidget.reinForceButton.gameObject, false);
            }

            if (nguiwidget.fusionButton != null)
            {
                NGUITools.SetActive(nguiwidget.fusionButton.gameObject, false);
            }

            if (nguiwidget.disassembleButton != null)
            {
                NGUITools.SetActive(nguiwidget.disassembleButton.gameObject, false);
            }

            if (nguiwidget.EquipAdjutantBtn != null)
            {
                NGUITools.SetActive(nguiwidget.EquipAdjutantBtn.gameObject, false);
            }
        }
        else if (mode == EMode.INFO)
        {
            if (nguiwidget.sellButton != null)
            {
                NGUITools.SetActive(nguiwidget.sellButton.gameObject, false);
            }

            if (nguiwidget.equipButton != null)
            {
                NGUITools.SetActive(nguiwidget.equipButton.gameObject, false);
            }

            if (nguiwidget.releaseButton != null)
            {
                NGUITools.SetActive(nguiwidget.releaseButton.gameObject, false);
            }

            if (nguiwidget.reinForceButton != null)
            {
                NGUITools.SetActive(nguiwidget.reinForceButton.gameObject, false);
            }

            if (nguiwidget.fusionButton != null)
            {
                NGUITools.SetActive(nguiwidget.fusionButton.gameObject, false);
            }

            if (nguiwidget.disassembleButton != null)
            {
                NGUITools.SetActive(nguiwidget.disassembleButton.gameObject, false);
            }
        }
        else if (mode == EMode.DISASSEMBLE)
        {
            if (nguiwidget.sellButton != null)
            {
                NGUITools.SetActive(nguiwidget.sellButton.gameObject, false);
            }

            if (nguiwidget.equipButton != null)
            {
                NGUITools.SetActive(nguiwidget.equipButton.gameObject, false);
            }

            if (nguiwidget.releaseButton != null)
            {
                NGUITools.SetActive(nguiwidget.releaseButton.gameObject, false);
            }

            if (nguiwidget.reinForceButton != null)
            {
                NGUITools.SetActive(nguiwidget.reinForceButton.gameObject, false);
            }

            if (nguiwidget.fusionButton != null)
            {
                NGUITools.SetActive(nguiwidget.fusionButton.gameObject, false);
            }

            if (nguiwidget.disassembleButton != null)
            {
                NGUITools.SetActive(nguiwidget.disassembleButton.gameObject, true);
            }

            if (nguiwidget.disassemblePriceLabel != null)
            {
                // The n0 pattern adds group separators and drops decimals for a numeric value; for
                // example 12500 becomes 12,500 in a culture that groups with commas.
                nguiwidget.disassemblePriceLabel.text = string.Format("{0:n0}", DataManager.GetETC("Adjutant_Item", "AdjutantItemDisassembleNeedGold"));

            }
        }

        if (nguiwidget.buttonGrid != null)
        {
            // Repositions after every mode, so the grid closes the gaps left by hidden buttons.
            nguiwidget.buttonGrid.Reposition();
        }
    }

    /// <summary>
    /// Only non-null arguments overwrite a stored handler, so passing null keeps the earlier
    /// handler and cannot clear it. The last three handlers are optional.
    /// </summary>
    public void RegisterCallback(OnSell onSell, OnEquip onEquip, OnRelease onRelease, OnReinForce onReinForce = null, OnFusion onFusion = null, OnDisassemble onDisassemble = null)
    {
        if (onSell != null)
        {
            this.onSell = onSell;
        }

        if (onEquip != null)
        {
            this.onEquip = onEquip;
        }

        if (onRelease != null)
        {
            this.onRelease = onRelease;
        }

        if (onReinForce != null)
        {
            this.onReinForce = onReinForce;
        }

        if (onFusion != null)
        {
            this.onFusion = onFusion;
        }

        if (onDisassemble != null)
        {
            this.onDisassemble = onDisassemble;
        }
    }

    public void OnClickSell()
    {
        // The popup closes whether or not a handler ran; equip, release and disassemble below
        // follow the same pattern.
        if (onSell != null && adjutantEquipItemData != null)
        {
            onSell(adjutantEquipItemData);
        }

        OnClickClose();
    }

    public void OnClickEquip()
    {
        if (onEquip != null && adjutantEquipItemData != null)
        {
            onEquip(adjutantEquipItemData);
        }

        OnClickClose();
    }

    public void OnClickRelease()
    {
        if (onRelease != null && adjutantEquipItemData != null)
        {
            onRelease(adjutantEquipItemData);
        }

        OnClickClose();
    }

    public void OnClickDisassemble()
    {
        if (onDisassemble != null && adjutantEquipItemData != null)
        {
            onDisassemble(adjutantEquipItemData);
        }

        OnClickClose();
    }

    public void OnSelectedItemReinforce(int slotIndex)
    {
        // Forwards the slot index to the reinforce panel created in Awake.
        adjutantItemReinforce.SetGainReinforceExp(slotIndex);
    }

    public void OnSelectedItemFusion(stAdjutantEquipItem arrFusionSlotItem, int slotIndex)
    {
        // Forwards the chosen item and its slot to the fusion panel created in Awake.
        adjutantItemFusion.SetFusionSlotItem(arrFusionSlotItem, slotIndex);
    }

    public void OnClickClose()
    {
        // The callback runs first, while the popup still exists. Unity's Destroy takes effect
        // after the current frame's update, so code after this call in the same frame still runs.
        if (OnCloseCallback != null)
        {
            OnCloseCallback();
        }

        Destroy(gameObject);
    }

    public void SetScene(InventoryScene scene)
    {
        // Must be called before reinforce, fusion or their close handlers, which use invenScene
        // without a null check.
        invenScene = scene;
    }

    public void OnClickReinForce()
    {
        // Unlike sell, this keeps the popup open. It resets and fills the reinforce panel, shows
        // it, hides the popup's own background, switches the scene mode, and only then calls the
        // handler.
        if (onReinForce != null && adjutantEquipItemData != null)
        {
            adjutantItemReinforce.ClearInfo();
            adjutantItemReinforce.SetReinforceInfo(adjutantEquipItemData);
            adjutantItemReinforce.gameObject.SetActive(true);
            nguiwidget.bgTexture.gameObject.SetActive(false);
            invenScene.SetInvenMode(InventoryScene.EInvenMode.eIM_EQUIPMENT_REINFORCE);
            onReinForce(adjutantEquipItemData);
        }
    }

    public void OnClickFusion()
    {
        // Gated on the handler and the fusion panel existing. Otherwise it mirrors reinforce: it
        // shows the panel, loads the item, hides the background and switches the scene mode before
        // calling the handler.
        if (onFusion != null && adjutantItemFusion != null)
        {
            NGUITools.SetActive(adjutantItemFusion.gameObject, true);
            adjutantItemFusion.SetFusionInfo(adjutantEquipItemData);
            nguiwidget.bgTexture.gameObject.SetActive(false);
            invenScene.SetInvenMode(InventoryScene.EInvenMode.eIM_EQUIPMENT_FUSION);
            onFusion(adjutantEquipItemData);
        }
    }

    public void OnClickOnlyAdjutant()
    {
        // Each click flips the restriction list popup between shown and hidden.
        bool isEnable = nguiwidget.onlyAdjutantPopupTexture.gameObject.activeSelf;
        NGUITools.SetActive(nguiwidget.onlyAdjutantPopupTexture.gameObject, !isEnable);
    }
    protected string[] SplitOptionText(string str)
    {
        char[] delimiter = new char[] { '+', '-' };
        // Split is used only to get an array of the right size. For input containing a delimiter
        // it has at least two elements, and elements 0 and 1 are overwritten below.
        string[] temp = str.Split(delimiter);

        // LastIndexOf is used rather than the split pieces, so a name that itself contains '+' or
        // '-' still puts the whole name into element 0 and the whole value into element 1.
        int last = str.LastIndexOf('+');

        // A minus sign is used only when the string has no plus sign. Input with neither makes
        // last -1, and Substring then throws, so callers must pass text with a sign, as Init
        // always does.
        if (last < 0)
        {
            last = str.LastIndexOf('-');
        }

        // Example: "Attack+ 52" gives last = 6, so element 0 is "Attack" and element 1 is "+ 52",
        // keeping the sign and the space.
        temp[0] = str.Substring(0, last);
        temp[1] = str.Substring(last, str.Length - last);
        return temp;
    }

    protected String GetDescription(int type, float value)
    {
        // A type of zero or below returns null without searching the option list.
        if (type <= 0)
        {
            return null;
        }

        foreach (stOptionData data in DataManager.OptionList)
        {
            // Linear search that stops at the first option whose first effect value equals type;
            // later matches are never used.
            if (data.EffectValue[0] == type)
            {
                string description = DataManager.TEXT(data.strDesc);

                if (description.Contains("@Effect1_Value"))
                {
                    // The G format prints value in its shortest general form; for example 12.5
                    // replaces the placeholder as "12.5".
                    description = description.Replace("@Effect1_Value", string.Format("{0:G}", value));
                }

                return description;
            }
        }

        // When nothing matches, an error is logged and null is returned, so callers must handle
        // null.
        DataManager.DebugLogError(String.Format("OptionList description not founds. [{0}, {1}]", DataManager.GetStringDefineFromValue(type), value));
        return null;
    }
    public void SetDepth(int depth)
    {
        // NGUI draws panels with a higher depth above those with a lower depth.
        nguiwidget.panel.depth = depth;
    }

    /// <summary>
    /// Undoes OnClickReinForce: clears the scene mode, lets the scene close its reinforce state,
    /// hides the panel and turns the black background back on.
    /// </summary>
    private void OnCloseAdjutantItemReinforce()
    {
        invenScene.SetInvenMode(InventoryScene.EInvenMode.eIM_NONE);
        invenScene.ReinforceClose();
        adjutantItemReinforce.gameObject.SetActive(false);
        EnableBlackBG(true);
    }

    /// <summary>
    /// The fusion counterpart of the reinforce close handler, running the same steps in the same
    /// order.
    /// </summary>
    private void OnCloseAdjutantItemFusion()
    {
        invenScene.SetInvenMode(InventoryScene.EInvenMode.eIM_NONE);
        invenScene.FusionItemClose();
        adjutantItemFusion.gameObject.SetActive(false);
        EnableBlackBG(true);
    }
};
