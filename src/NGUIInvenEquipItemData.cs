using UnityEngine;

/// <summary>
/// 장비창 아이템 데이터
/// </summary>
public class NGUIInvenEquipItemData
{
    //[member Variable]
    public stItem item;
    public stItemList itemInfo;
    
    public stAdjutantEquipItem adjutantItem;
    
    public GameObject itemObject;
    public NGUIInvenEquipmentItem equipItem;
    
    /// <summary>
    /// This flag marks whether the item is currently equipped; it is only stored here.
    /// </summary>
    protected bool _isEquiping;
    public bool isEquiping {
        get { return _isEquiping; }
        set { _isEquiping = value; }
    }
}
