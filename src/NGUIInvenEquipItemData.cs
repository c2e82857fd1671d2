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

    // The screen that owns the list: row clicks and closing the info are sent to it.
    public GameObject scene;

    // Ticked in the list (for a multi-pick such as reinforcement materials).
    public bool isChecked;
    
    /// <summary>
    /// This flag marks whether the item is currently equipped; it is only stored here.
    /// </summary>
    protected bool _isEquiping;
    public bool isEquiping {
        get { return _isEquiping; }
        set { _isEquiping = value; }
    }
}
