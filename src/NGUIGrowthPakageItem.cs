/*
 * Describes a growth-package reward row and draws it in a scrolling list. NGUIGrowthPakageItemData
 * carries one row's values, and a set of alias properties maps a second naming scheme onto the
 * same fields. OnSetItemData receives that object from the list, picks the requirement text and
 * reward art from m_ReceiveKind and m_strRewardKind, and sets the receive button from m_nMailIndex
 * and the player's progress in DataManager. A click is handed back to the screen through
 * m_OnClick.
 */
using UnityEngine;

public class NGUIGrowthPakageItemData
{
    public delegate void OnReceiveClick(NGUIGrowthPakageItem a_Item);
    /// <summary>
    /// Must be set before the row can be clicked, since OnEnterClick invokes it without a null
    /// check.
    /// </summary>
    public OnReceiveClick m_OnClick;
    public int m_ExteraValue;
    public int m_ShopValue;
    public int m_ShopIndex;
    /// <summary>
    /// Set to -1 to turn a kind 1 or 2 row into the "purchasing growth package" row.
    /// </summary>
    public int m_ReceiveCount;
    public int m_ReceiveKind;//0.Jewel,1.Nojang,2,scout
    public int m_Index;
    /// <summary>
    /// 0 means not yet received. Any other value draws the row as received.
    /// </summary>
    public int m_nMailIndex;
    public string m_strReward = string.Empty;
    public string m_strRewardKind = string.Empty;
    public string m_strProductID = string.Empty;

    // Other names the package screens fill the fields above under
    public OnReceiveClick OnClick { get { return m_OnClick; } set { m_OnClick = value; } }
    public int packageTxIdx { get { return m_Index; } set { m_Index = value; } }
    public int packageTxCategory { get { return m_ReceiveKind; } set { m_ReceiveKind = value; } }
    public string packageTxType { get { return m_strRewardKind; } set { m_strRewardKind = value; } }
    public int packageTxCorrectedScore { get { return m_ShopValue; } set { m_ShopValue = value; } }
    public int packageTxValue { get { return m_ExteraValue; } set { m_ExteraValue = value; } }
    public int packageTxState { get { return m_nMailIndex; } set { m_nMailIndex = value; } }
    public string packageTxValueNameKey { get { return m_strReward; } set { m_strReward = value; } }
    public string packageTxProductKey { get { return m_strProductID; } set { m_strProductID = value; } }
}

public class NGUIGrowthPakageItem : BaseListItem
{
    public UILabel NeedShopValueLabel;
    public UITexture texture;
    public UIButton ItemReceiveButton;
    public UITexture ItemReceiveType;
    public UILabel ItemReceiveDesLabel;
    public UITexture CompletedLabel;
    public UILabel ItemRewardLabel;
    public NGUIGrowthPakageItemData DataItem;
    public NGUIGrowthPakageItemData _Data { get { return DataItem; } set { DataItem = value; } }
    

    void Awake()
    {
        // Asks child components to localize themselves. DontRequireReceiver stops Unity from
        // logging an error when no child handles the message.
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    void Start()
    {

    }

    public override void OnSetItemData(int nIndex, object data)
    {
        base.OnSetItemData(nIndex, data);
        DataItem = (NGUIGrowthPakageItemData)data;

        // Kinds other than 0, 1 and 2 leave the label and art untouched here.
        switch (DataItem.m_ReceiveKind)
        {
            case 0:
                if (DataItem.m_strRewardKind == "JEWEL")
                {
                    NeedShopValueLabel.text = DataManager.TEXT("purchasing growth package");
                    Set500JewelUI();
                }
                else
                {
                    // The text key is built by joining the phrase with "{0}" before lookup, and
                    // the result is then formatted with the required level.
                    NeedShopValueLabel.text = string.Format(DataManager.TEXT("achieve Account Level" + "{0}"), DataItem.m_ShopValue.ToString());
                    Set300jewelUI();
                }
                break;

            case 1:
            case 2:
                if (DataItem.m_ReceiveCount == -1)
                {
                    NeedShopValueLabel.text = DataManager.TEXT("purchasing growth package");
                    Set500JewelUI();
                }
                else
                {
                    if (DataItem.m_ReceiveKind == 1)
                    {
                        // Wraps the count in NGUI color markup. [-] ends the color before the
                        // translated suffix.
                        NeedShopValueLabel.text = "[04fff0]" + DataItem.m_ShopValue.ToString() + "[-]" + DataManager.TEXT("Nojang Count Text");
                    }
                    else if (DataItem.m_ReceiveKind == 2)
                    {
                        NeedShopValueLabel.text = string.Format(DataManager.TEXT("Scout Count Text"), DataItem.m_ShopValue);
                    }


                    if (DataItem.m_strRewardKind == "JEWEL")
                    {
                        Set300jewelUI();
                    }
                    else
                    {
                        SetShopItemUI();
                    }
                }
            break;
        }

        // Hides the completed marker first so that a row being reused starts from a known state.
        NGUITools.SetActive(CompletedLabel.gameObject, false);
        if (DataItem.m_nMailIndex == 0)
        {
            NGUITools.SetActive(CompletedLabel.gameObject, false);
            ItemReceiveDesLabel.text = DataManager.TEXT("growth receive");

            bool bCheck = false;
            bool bCheck2 = false;

            // bCheck says whether the reward track is open, and bCheck2 says whether the threshold
            // is met. For kind 0, both come from the same test. For example, with kind 2, isOpen
            // 1, totalScore 120 and needScore 150, the button is grey and disabled. At a score of
            // 150 it becomes white and enabled.
            switch (DataItem.m_ReceiveKind)
            {
                case 0:
                    if (DataManager.instance.m_myInfo.accountLevel >= DataItem.m_ShopValue && DataManager.instance.m_Stage.mainStage[0].ID == 1)
                    {
                        bCheck = true;
                        bCheck2 = true;
                    }
                    else
                    {
                        bCheck = false;
                        bCheck2 = false;
                    }
                    break;
                case 1:
                    bCheck = DataManager.instance.m_FreeNojang.isOpen == 1 ? true : false;
                    bCheck2 = DataManager.instance.m_FreeNojang.count >= DataItem.m_ShopValue ? true : false;
                    break;
                case 2:
                    bCheck = DataManager.instance.m_ScoutTotalReward.isOpen == 1 ? true : false;
                    bCheck2 = DataManager.instance.m_ScoutTotalReward.totalScore >= DataItem.m_ShopValue ? true : false;
                    break;
            }

            if (bCheck == true)
            {
				NGUITools.SetActive(CompletedLabel.gameObject, false);
			    if (bCheck2 == true)
			    {
    			    ItemReceiveButton.defaultColor = new Color(1f, 1f, 1f);
				    ItemReceiveButton.isEnabled = true;
			    }
			    else
			    {
				    ItemReceiveButton.defaultColor = new Color(0.5f, 0.5f, 0.5f);
				    ItemReceiveButton.isEnabled = false;
			    }
			}
			else
			{
                NGUITools.SetActive(CompletedLabel.gameObject, true);
				ItemReceiveButton.defaultColor = new Color(1f, 1f, 1f);
				ItemReceiveButton.isEnabled = false;
			}
        }
        else
        {
            // A row already received is drawn grey and disabled with the completed text, whatever
            // the player's progress.
            NGUITools.SetActive(CompletedLabel.gameObject, true);
            ItemReceiveButton.isEnabled = false;
            ItemReceiveButton.defaultColor = new Color(0.5f, 0.5f, 0.5f);
            ItemReceiveDesLabel.text = DataManager.TEXT("receive complete");
        }

    }
    private void Set300jewelUI()
    {
        texture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Jewel_300");
        // Each art setter fixes the texture size and scale for its own image. The two jewel
        // setters also print m_ExteraValue as the reward amount.
        texture.width = 78;
        texture.height = 178;
        texture.transform.localScale = new Vector3(0.7f, 0.8f, 1f);
        ItemRewardLabel.text = string.Format(DataManager.TEXT("Growup Jewel {0}"), DataItem.m_ExteraValue.ToString());
    }
    private void Set500JewelUI()
    {
        texture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Jewel_500");
        texture.width = 248;
        texture.height = 252;
        texture.transform.localScale    = new Vector3(0.55f, 0.55f, 1f);
        ItemRewardLabel.text            = string.Format(DataManager.TEXT("Growup Jewel {0}"), DataItem.m_ExteraValue.ToString());
    }

    private void SetShopItemUI()
    {
        stShopData data;

        // If the shop row cannot be found, the texture and reward label keep whatever they showed
        // before.
        if (DataManager.GetShopData(DataItem.m_ShopIndex, out data))
        {
            texture.mainTexture = MainController.dataMgr.LoadShopImages(data.strIcon);
            ItemRewardLabel.text = DataManager.TEXT(data.strNameKey);
            texture.width = 248;
            texture.height = 252;
            texture.transform.localScale = new Vector3(0.5f, 0.5f, 0.3f);
        }
    }


    public   void OnEnterClick(GameObject go)
    {
        DataItem.m_OnClick(this);
    }

}
