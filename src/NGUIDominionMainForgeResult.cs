/*
 * Shows the forge reward popup in one of two layouts. SetInfo turns on CountPopup and fills a
 * single reward item made from rewardItemPrefab, choosing its setter by kind. SetAllInfo turns on
 * TotalPopup and hands the whole item list to the scroll view. Confirming sends a message upward,
 * and the forge panel answers it by destroying this object, so each popup instance shows one
 * result.
 */
using UnityEngine;
using System.Collections.Generic;

//** addtogroup P31 UI
//!@@defgroup NGUIDominionMainForgeResult
//!@{

public class NGUIDominionMainForgeResult : MonoBehaviour
{
    //--------------------------------------------------------------------------------------------------//
    //Public Enum
    //------
    public enum EKind
    {
        NONE = 0,
        ITEM = 1,
        GOLD = 2,
        RUBY = 3,
        ADJUTANT = 4,
    }



    //--------------------------------------------------------------------------------------------------//
    //Public Fields
    //------
    public GameObject               rewardItemPrefab;       //!< rewardItemPrefab
    public AdvenceListContent       rewardScrollView;     //!< rewardScrollView
    public UILabel                  captionLabel;           //!< captionLabel
    public UIWidget                 rewardPlace;            //!< rewardPlace

    /// <summary>
    /// CountPopup and TotalPopup are toggled opposite each other, so only one layout is visible at
    /// a time.
    /// </summary>
    public UITexture                CountPopup;             // CountPopup
    public UITexture                TotalPopup;             // TotalPopup
    public UILabel                  captionTotalLabel;      //!< captionTotalLabel



    //--------------------------------------------------------------------------------------------------//
    //Protected Fields
    //------
    protected NGUIForgeRewardItem   mItem;                  //!< mItem





    //--------------------------------------------------------------------------------------------------//
    //Unity Methods
    //------
    void Awake() 
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }







    //--------------------------------------------------------------------------------------------------//
    //Public Methods
    //------
    public void SetInfo( EKind a_eKind, string adjutantGroupIndex, int a_nValue, int iPrevItemPiece)
    {
        CountPopup.gameObject.SetActive(true);
        TotalPopup.gameObject.SetActive(false);

        // Each call adds a new reward child, so calling SetInfo twice on the same popup leaves two
        // items under rewardPlace.
        GameObject o = NGUITools.AddChild(rewardPlace.gameObject, rewardItemPrefab.gameObject);
        mItem = o.GetComponent<NGUIForgeRewardItem>();

        if (a_eKind == EKind.ITEM)
        {
            // Only ITEM uses a_nValue; GOLD and RUBY read their amount from the last argument
            // instead.
            mItem.SetItem(a_nValue, iPrevItemPiece);
        }
        else if (a_eKind == EKind.GOLD)
        { 
            mItem.SetMoney(iPrevItemPiece);
        }
        else if( a_eKind == EKind.RUBY ) 
        {
            mItem.SetRuby(iPrevItemPiece);

        }
		else if( a_eKind == EKind.ADJUTANT )
		{
			// NONE matches no branch, so the item is created but left unset.
			mItem.SetAdjutant(adjutantGroupIndex);
		}

        mItem.SetAutomaticRenderQ(11);	//dlgRewardCaption, dlgRewardShadow의 앞에 놓고 싶기 때문.

        captionLabel.text = DataManager.TEXT("Forge");
    }


    public void SetAllInfo( List<ForgeItem> a_ItemList )
    {
        CountPopup.gameObject.SetActive(false);
        TotalPopup.gameObject.SetActive(true);

        captionTotalLabel.text = DataManager.TEXT("Forge");

		// setData takes a list of object, so the ForgeItem entries are copied into one in the same
		// order.
		List<object> elements = new List<object>();
		for(int i = 0;i < a_ItemList.Count;i++)
		{
			elements.Add(a_ItemList[i]);
		}
		rewardScrollView.setData(elements, false, true);
    }

    public void OnClickConfirm()
    {
        // The forge panel's OnClickDominionMainForgeResultConfirm receives this message and
        // destroys the popup.
        SendMessageUpwards("OnClickDominionMainForgeResultConfirm");
    }
}

//!@} addtogroup P31 UI
