/*
 * Renders one row of the reward tiers. SetInfo switches on the data's rewardType and fills the
 * icon, amount, threshold and description with fixed values for each of the four tiers, then hides
 * the check mark. The first three tiers load an icon texture from Resources and show the icon and
 * amount. REWARD_40 hides both and shows the emptyMoney widget instead. The list reaches SetInfo
 * through OnSetItemData.
 */
using UnityEngine;

public class NGUIFriendKakaoRewardItem : BaseListItem
{
    public UITexture                    imgReward;
    public UILabel                      labelRewardItemValue;

    public UIWidget                     emptyMoney;
    public UILabel                      labelReceiveThreshold;
    public UILabel                      labelRewardDesc;
    public UIWidget                     imgCheck;

    NGUIFriendKakaoRewardItemData       data;
    
    public void SetInfo(NGUIFriendKakaoRewardItemData _info)
    {
        data = _info;
        // Each tier writes a fixed amount, threshold and description key. For example, REWARD_20
        // shows the gold icon, "x 10,000", threshold 20 and the Reward20Desc text.
        if( data.rewardType == NGUIFriendKakaoRewardItemData.ERewardType.REWARD_10 )
        {
            NGUITools.SetActive(imgReward.gameObject, true);
            NGUITools.SetActive(labelRewardItemValue.gameObject, true);
            NGUITools.SetActive(emptyMoney.gameObject, false);

            // Resources.Load returns null when no asset exists at the path. The widget is
            // therefore resized to the texture's pixel size only when loading succeeded; otherwise
            // it keeps its previous size.
            imgReward.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Rice") as Texture;
            if( imgReward.mainTexture != null )
            {
                imgReward.width = imgReward.mainTexture.width;
                imgReward.height = imgReward.mainTexture.height;
            }
            labelRewardItemValue.text = "x 100";
            labelReceiveThreshold.text = "10";
            labelRewardDesc.text = DataManager.TEXT("Reward10Desc");
        }
        else if( data.rewardType == NGUIFriendKakaoRewardItemData.ERewardType.REWARD_20 )
        {
            NGUITools.SetActive(imgReward.gameObject, true);
            NGUITools.SetActive(labelRewardItemValue.gameObject, true);
            NGUITools.SetActive(emptyMoney.gameObject, false);

            imgReward.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Gold") as Texture;
            if( imgReward.mainTexture != null )
            {
                imgReward.width = imgReward.mainTexture.width;
                imgReward.height = imgReward.mainTexture.height;
            }
            labelRewardItemValue.text = "x 10,000";
            labelReceiveThreshold.text = "20";
            labelRewardDesc.text = DataManager.TEXT("Reward20Desc");
        }
        else if( data.rewardType == NGUIFriendKakaoRewardItemData.ERewardType.REWARD_30 )
        {
            NGUITools.SetActive(imgReward.gameObject, true);
            NGUITools.SetActive(labelRewardItemValue.gameObject, true);
            NGUITools.SetActive(emptyMoney.gameObject, false);

            imgReward.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Sword") as Texture;
            if( imgReward.mainTexture != null )
            {
                imgReward.width = imgReward.mainTexture.width;
                imgReward.height = imgReward.mainTexture.height;
            }
            labelRewardItemValue.text = "x 100,000";
            labelReceiveThreshold.text = "30";
            labelRewardDesc.text = DataManager.TEXT("Reward30Desc");
        }
        else if( data.rewardType == NGUIFriendKakaoRewardItemData.ERewardType.REWARD_40)
        {
            // This tier loads no texture. Any texture left from an earlier use of the row stays
            // assigned, and the resize below applies to it while the image is hidden.
            NGUITools.SetActive(imgReward.gameObject, false);
            NGUITools.SetActive(labelRewardItemValue.gameObject, false);
            NGUITools.SetActive(emptyMoney.gameObject, true);

            if( imgReward.mainTexture != null )
            {
                imgReward.width = imgReward.mainTexture.width;
                imgReward.height = imgReward.mainTexture.height;
            }
            labelRewardItemValue.text = string.Empty;
            labelReceiveThreshold.text = "40";
            labelRewardDesc.text = DataManager.TEXT("Reward40Desc");
        }

        // The check mark is hidden on every SetInfo call, whatever the tier. A rewardType outside
        // the four listed values changes only this widget.
        NGUITools.SetActive(imgCheck.gameObject, false);
    }

    /// <summary>
    /// Casts the payload, so the list must pass an NGUIFriendKakaoRewardItemData.
    /// </summary>
    public override void OnSetItemData(int _nItemIndex, object _info)
    {
        index = _nItemIndex;
        SetInfo((NGUIFriendKakaoRewardItemData)_info);
    }

    public override void OnStopedList()
    {
        base.OnStopedList();
    }
}
