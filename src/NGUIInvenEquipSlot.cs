/*
 * Displays one equipment slot that holds either a regular item or an adjutant. SetEquipItem looks
 * up the item, picks the background by rarity and the frame image and tint by level, then
 * refreshes the notice badge. SetAdjutant replaces the child adjutant widget and hides the item
 * textures. The slot type recorded by the setter that ran last decides what OnClickSlot does: item
 * slots raise onClickEquipItem, and adjutant slots either close an open tooltip or raise
 * onClickEquipAdjutant.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 장비창의 슬롯 클래스
/// </summary>
public class NGUIInvenEquipSlot : MonoBehaviour
{
    //[Member Type]
    enum ESlotType
    {
        eST_NONE,
        eST_EQUIPMENT,
        eST_ADJUTANT,
    }
	
    //[Member Variable]
    private stItem _itemAttr;
    private stItemList _itemInfo;
    public stItemList itemInfo { get { return _itemInfo; } }

    public UITexture slotFrameTexture;
    public UITexture itemBGTexture;
    public UITexture itemTexture;
    public UITexture noticeTextue;
    
    private stAdjutant _adjInfo;
    private ESlotType _slotType;
    private int _adjNum;
    
    public GameObject adjutantSlotPrefab;
    public UIWidget adjutantSlotPlace;
    protected NGUIAdjutantSlot _adjUI;

	/// <summary>
	/// Frame tints shared by every slot and filled once by the first Awake; entry n applies to
	/// levels 5n+1 to 5n+5.
	/// </summary>
	protected static List<Color> lColorList;
	
    private bool _bEmptyCheck = false;
    /// <summary>
    /// 초기화
    /// </summary>
    public void Awake()
    {
		if( lColorList == null)
		{
			lColorList = new List<Color>();
			lColorList.Add( new Color( 1.0f, 1.0f, 1.0f ) );
			lColorList.Add( new Color( 0.14117648f, 1.0133333f, 1.0f ) );
			lColorList.Add( new Color( 0.14117648f, 1.0133333f, 1.0f ) );
			lColorList.Add( new Color( 0.14117648f, 1.0133333f, 1.0f ) );
			lColorList.Add( new Color( 0.14117648f, 1.0133333f, 1.0f ) );
			lColorList.Add( new Color( 0.14117648f, 1.0133333f, 1.0f ) );
		}
    }
	
	public delegate void OnClickEquipItem( stItem atr );
	public OnClickEquipItem onClickEquipItem;
	
	public delegate void OnClickEquipAdjutant( int nSlot, stAdjutant adjAtr );
	public OnClickEquipAdjutant onClickEquipAdjutant;
    

    public stItem itemAttr {
        get { return _itemAttr; }
    }

    public bool isEmpty {
        get { return _bEmptyCheck; }
        set { _bEmptyCheck = value; }
    }
    
    
    protected bool slotEnable = true;
    
    /// <summary>
    /// 슬롯에 장비 아이템을 세팅한다.
    /// </summary>
    public void SetEquipItem( int nSlot, stItem atr )
    {
        // Recording the type first lets OnClickSlot route clicks even when the item lookup below
        // fails.
        _slotType = ESlotType.eST_EQUIPMENT;
        _itemAttr = atr;
        
        //어댑 삭제
        NGUITools.SetActive(adjutantSlotPlace.gameObject,false);
        
        // An unknown item id hides the item images and returns before the frame and the notice are
        // updated.
        if(!DataManager.GetItemList( atr.nItemID, out _itemInfo ))
        {
            itemBGTexture.gameObject.SetActive(false);
            itemTexture.gameObject.SetActive(false);
            return;
        }
        
        // Ratings other than C, B and A keep the D background.
        string bgimageName = "UI_Inven_D";
        if (_itemInfo.nRating == DataManager.RARE_C)
        {
            bgimageName = "UI_Inven_C";
        }
        else if (_itemInfo.nRating == DataManager.RARE_B)
        {
            bgimageName = "UI_Inven_B";
        }        
        else if (_itemInfo.nRating == DataManager.RARE_A)
        {
            bgimageName = "UI_Inven_A";
        }
                
        int level = _itemInfo.nLevel;
        if (level < 1)
            level = 1;
        // The frame image cycles through five images by level, and the tint changes every five
        // levels. Level 7 gives image 02 and tint entry 1. Levels past 30 fall outside the six
        // tints and stay white.
        int imageNum = (level-1) % 5 + 1;
        string imageName = "UI_Inven_Item_" + string.Format("{0:D2}",imageNum);
        
        Color imageColor = new Color( 1.0f, 1.0f, 1.0f );
        int index = (level-1) / 5;
        if( index >= 0 && index < lColorList.Count )
        {
            imageColor = lColorList[index];
        }
        

        itemBGTexture.gameObject.SetActive(true);
        itemTexture.gameObject.SetActive(true);
        itemBGTexture.mainTexture = MainController.dataMgr.LoadItemImages(bgimageName);
        itemTexture.mainTexture = MainController.dataMgr.LoadItemImages(_itemInfo.strIcon);
        slotFrameTexture.mainTexture = MainController.dataMgr.LoadItemImages(imageName);
        slotFrameTexture.color = imageColor;
        RefreshNotice();
    }
    
    public void SetAdjutant( int nSlot, stAdjutant adjAtr)
    {
        _slotType = ESlotType.eST_ADJUTANT;
        _adjNum = nSlot;
        _adjInfo = adjAtr;
        
        // Any earlier adjutant widget is destroyed, so only one child exists under
        // adjutantSlotPlace.
        if( _adjUI != null)
        {
            NGUITools.DestroyImmediate(_adjUI.gameObject);
            _adjUI = null;
        }
        
        _adjUI = NGUITools.AddChild(adjutantSlotPlace.gameObject,adjutantSlotPrefab).GetComponent<NGUIAdjutantSlot>();
        
        _adjUI.SetAdjutant(adjAtr, false, NGUIAdjutantSlot.EAdjutantComp.NONE);
        NGUITools.SetActive(adjutantSlotPlace.gameObject,true);
        
        stAdjutantData outData;
        // Adjutants without base data are shown as empty; the others get the inventory style.
        if(!DataManager.GetAdjutantData(adjAtr.strDefaultKey, out outData))
        {
            _adjUI.SetEmpty();
        }
        else
        {
            _adjUI.SetInvenStyle();
        }
        
        
        itemBGTexture.gameObject.SetActive(false);
        itemTexture.gameObject.SetActive(false);
        slotFrameTexture.gameObject.SetActive(false);
    }
	
   	public void RefreshNotice()
    {
    	// The badge is hidden first, then shown if the item has an equipped gem or can be
    	// promoted.
    	if(noticeTextue != null)
    	{
    		noticeTextue.gameObject.SetActive(false);
    		if(DataManager.IsExistEquipGem( _itemAttr )){
    			noticeTextue.gameObject.SetActive(true);
    		}
            if(DataManager.IsPossbilePromotion(_itemAttr)){
                noticeTextue.gameObject.SetActive(true);
            }
    	}
    }

    public void EnableNotice(bool enable)
    {
        NGUITools.SetActive(noticeTextue.gameObject, enable);
    }

    public bool IsExistEquipGem()
    {
    	return DataManager.IsExistEquipGem( _itemAttr );
    }
	
	
    public void OnClickSlot( GameObject sender )
    {
        if (!slotEnable) return;
        
        if( _slotType == ESlotType.eST_EQUIPMENT )
        {
            if( onClickEquipItem != null )
                onClickEquipItem(_itemAttr);
        }
        else if( _slotType == ESlotType.eST_ADJUTANT )
        {
            // Expects a tooltip child instantiated under the clicked object; a click while that
            // tooltip is open only closes it and does not raise onClickEquipAdjutant.
            NGUI_ToolTip toolTip = (sender.gameObject.transform.FindChild("NGUI_PRF_ToolTip(Clone)")).gameObject.GetComponent<NGUI_ToolTip>();
            if(toolTip.bActive)
            {
                toolTip.SetUnActive();
            }
            else
            {
                if( onClickEquipAdjutant != null )
                    onClickEquipAdjutant(_adjNum,_adjInfo);
            }
        }
    }

}
