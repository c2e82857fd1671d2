/*
 * Runs the panel for fusing an adjutant equipment item. SetFusionInfo shows the item and prepares
 * up to three material slots, locking every slot above the count allowed for the item's grade. The
 * slot objects and the item view are created once and reused across calls, while SetFusionSlotItem
 * and ClearFusionSlot fill or empty the slots. A ready effect can be placed in front of the
 * background, and it is removed when the slots are cleared or the panel closes.
 */
using UnityEngine;
using System.Collections.Generic;

// 장교 융합 아이템 장비
public class NGUIInvenAdjutantItemFusion : MonoBehaviour
{
    /// <summary>
    /// Sets the default size of the slotPlace and slotArray arrays.
    /// </summary>
    private const int MAX_ADJUTANT_ITEM_FUSIONCOUTN = 3;

    public GameObject equipmentItemPrefab;      // 아이템 프리팹
    public GameObject adjutantItemSlotPrefab;   // 슬롯 프리팹

    public UILabel equipmentLabel;      // 아이템 이름

    public UIPanel itemPlace;
    public UIPanel[] slotPlace = new UIPanel[MAX_ADJUTANT_ITEM_FUSIONCOUTN];     // 슬롯 배치할 위치

    public UITexture backgroundTexture; // 배경 텍스쳐

    protected NGUISelectAdjutantEquipItem adjutantEquipItem;     // 장비 아이템
    protected stAdjutantEquipItem myAdjutantEquipItem;

    protected NGUIAdjutantItemSlot[] slotArray = new NGUIAdjutantItemSlot[MAX_ADJUTANT_ITEM_FUSIONCOUTN];
    
    // 슬롯 준비 완료 시 이펙트 오브젝트
    GameObject readyEffectObj;

    void Awake()
    {
		BroadcastMessage( "OnLocalize", SendMessageOptions.DontRequireReceiver );
	}
    
    // 융합 정보 세팅
    public void SetFusionInfo( stAdjutantEquipItem info )
    {
        stAdjutantItem item;
        // Unknown items and items already at ADJUTANT_ITEM_MAX_GRADE are ignored before any state
        // changes, so the panel keeps what it showed before.
        if (!DataManager.GetAdjutantItem(info.id, out item))
        {
            return;
        }
        
        if (item.grade_default >= DataManager.ADJUTANT_ITEM_MAX_GRADE)
        {
            return;
        }

        this.myAdjutantEquipItem = info;
        equipmentLabel.text = DataManager.TEXT(item.name);

        // Open slot counts per grade, indexed by grade_default below.
        List<int> availIndexs = DataManager.GetETC<int>("Adjutant_Item", "AdjutantItemfusioncount");

        // 장비 아이템 슬롯 생성
        if (adjutantEquipItem == null)
        {
            GameObject equipment = NGUITools.AddChild(itemPlace.gameObject, equipmentItemPrefab);
            adjutantEquipItem = equipment.GetComponent<NGUISelectAdjutantEquipItem>();
        }
        
        // 장교 융합 슬롯 생성
        if (adjutantItemSlotPrefab != null)
        {
            // Slot objects are created on the first call and reused afterwards, like the
            // equipment item itself.
            for (int i = 0; i < slotPlace.Length; ++i)
            {
                if (slotPlace[i] == null)
                {
                    continue;
                }

                if (slotArray[i] == null)
                {
                    GameObject slotObj = NGUITools.AddChild(slotPlace[i].gameObject, adjutantItemSlotPrefab);
                    slotArray[i] = slotObj.GetComponent<NGUIAdjutantItemSlot>();
                }
                
                // 슬롯 준비
                slotArray[i].Init( null, i );
                slotArray[i].ActiveEquipBtn(false);
                // Slot i is locked once i reaches the count for the grade, so a count of 2 leaves
                // slots 0 and 1 open and locks slot 2.
                slotArray[i].ActiveLock(i >= availIndexs[item.grade_default]);
            }
        }

        // 장비 아이템 보여주기
        adjutantEquipItem.SetAdjutantEquipItem( myAdjutantEquipItem, NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM, null, null );
        adjutantEquipItem.CheckVisible(false);
    }
    
    public void SetFusionSlotItem(stAdjutantEquipItem equipItem, int slotIndex)
    {
        // Indexes past the array and slots that were never created are ignored.
        if (slotArray.Length <= slotIndex || slotArray[slotIndex] == null)
        {
            return;
        }

        slotArray[slotIndex].Init( equipItem, slotIndex );
    }

    public void ClearFusionSlot()
    {
        for (int i = 0; i < slotArray.Length; ++i )
        {
            if (slotArray[i] == null)
            {
                continue;
            }

            // Slots are emptied and their equip buttons hidden, but the lock states set by
            // SetFusionInfo stay as they are.
            slotArray[i].Init( null, i );
			slotArray[i].ActiveEquipBtn(false);
        }
        
        RemoveReadyFusionEffect();
    }

    // 닫기 버튼 눌렀을 때
    public void OnClickClose()
    {
    	ClearFusionSlot();
        // Parent objects receive OnCloseAdjutantItemFusion after the slots are cleared.
        this.SendMessageUpwards("OnCloseAdjutantItemFusion");
    }
    
    public void ShowReadyFusionEffect()
    {
        if (backgroundTexture != null)
        {
            readyEffectObj = NGUITools.AddChild(backgroundTexture.gameObject, MainController.dataMgr.LoadFXObj("fx_Adjutant_fusion"));
            // The effect and all its children take the background's layer so they are drawn
            // together with it.
            readyEffectObj.layer = backgroundTexture.gameObject.layer;
            NGUITools.SetChildLayer(readyEffectObj.transform, backgroundTexture.gameObject.layer);

            // 렌더큐 수정시켜줌
            NGUIRenderQueueModifier renderMod = readyEffectObj.AddComponent<NGUIRenderQueueModifier>();
            renderMod.m_target = backgroundTexture;
            renderMod.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
            // The modifier targets the background with FRONT and a count of 1, placing the effect
            // one render queue step in front of it.
            renderMod.m_addQueueCount = 1;
        }
    }
    
    public void RemoveReadyFusionEffect()
    {
        if(readyEffectObj != null)
        {
            // The object is destroyed at once and the reference cleared, so a second call does
            // nothing.
            NGUITools.DestroyImmediate(readyEffectObj.gameObject);
            readyEffectObj = null;
        }
    }
}
