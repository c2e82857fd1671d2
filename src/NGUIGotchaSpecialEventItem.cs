/*
 * Displays one reward for the special-event draw. Init picks a shop image and a localized name for
 * the reward type and appends the localized count. Show and Hide toggle the object, and one Show
 * overload fades it in and reports the end of the fade through a callback, which
 * NGUIGotchaSpecialEvent uses to chain its previews.
 */
using UnityEngine;

public class NGUIGotchaSpecialEventItem : MonoBehaviour
{
    public enum EItemType
    {
        GOLD = 0,
        JEWEL,
        MILEAGE,
        CRYSTAL,
        RICE,
        HONOR,
        SHOP,
    }

    public UILabel nameLabel;
    public UITexture rewardTexture;
    // Use this for initialization
    void Start ()
    {
	
	}

    public void SetInfo()
    {

    }

    /// <summary>
    /// strItemType is matched against the EItemType names; for example, JEWEL gives the
    /// Shop_Jewel_500 image and the Ruby text. For SHOP, iShopID is looked up as a shop entry whose
    /// icon and caption are used; NGUIGotchaSpecialEvent passes a product count into this
    /// parameter. An unmatched type leaves the texture unchanged and the name holding only the
    /// count.
    /// </summary>
    public void Init(string strItemType, int iShopID, int iRewardCnt)
    {
        gameObject.SetActive(false);
        nameLabel.text = string.Empty;
        
        if (strItemType == EItemType.GOLD.ToString())
        {
            rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Gold_100000");
            nameLabel.text = DataManager.TEXT("Gold");
        }
        else if(strItemType == EItemType.JEWEL.ToString())
        {
            rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Jewel_500");
            nameLabel.text = DataManager.TEXT("Ruby");
        }
        else if(strItemType == EItemType.MILEAGE.ToString())
        {
            rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Mileage_500");
            nameLabel.text = DataManager.TEXT("Mileage");
        }
        else if(strItemType == EItemType.CRYSTAL.ToString())
        {
            rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Crystal_500");
            nameLabel.text = DataManager.TEXT("Crystal");
        }
        else if(strItemType == EItemType.RICE.ToString())
        {
            rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Rice_SuperDoubleBig");
            nameLabel.text = DataManager.TEXT("Coin");
        }
        else if(strItemType == EItemType.HONOR.ToString())
        {
            rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Honor_500");
            nameLabel.text = DataManager.TEXT("Honor");
        }
        else if(strItemType == EItemType.SHOP.ToString())
        {
            // Only the SHOP case activates the object; every other case leaves it hidden from the
            // first line.
            gameObject.SetActive(true);
            stShopData shopData;
            if(DataManager.GetShopData(iShopID, out shopData))
            {
                rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages(shopData.strIcon);
                nameLabel.text = DataManager.TEXT(shopData.acCaption);
            }
        }
        
        // The count is always appended, after a space, through the localized Count{0} format.
        nameLabel.text += " " + string.Format(DataManager.TEXT("Count{0}"), iRewardCnt);
    }

    public void Show(float fChangeTime, EventDelegate onFinish)
    {
        gameObject.SetActive(true);

        // Alpha is snapped to 0 first so the fade always starts from invisible; onFinish runs when
        // alpha reaches 1.
        TweenAlpha alpha = TweenAlpha.Begin(gameObject, 0f, 0f);
        UITweener tween = TweenAlpha.Begin(gameObject, fChangeTime, 1f);
        tween.method = UITweener.Method.easeOutExpo;

        if (onFinish != null)
            tween.SetOnFinished(onFinish);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
