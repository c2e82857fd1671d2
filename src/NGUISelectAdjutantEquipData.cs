/*
 * Holds the data for one cell of the adjutant equipment list: the item shown (null for empty and
 * expand cells), its state, the click and expand handlers, check and selection flags, and the list
 * item bound to it. Each property is a second name for one field, so a write through either name
 * is seen by both.
 */
using UnityEngine;

public class NGUISelectAdjutantEquipData
{

    public delegate void OnAdjutantItemClick( NGUISelectAdjutantEquipItem sender );
    public delegate void OnExpandAdjutantSlot();

    public string                        objectName;
    public stAdjutantEquipItem           equipItem;
    public NGUISelectAdjutantEquipItem   listItem;
    public NGUISelectAdjutantEquipItem.EItemState itemState;
    public OnAdjutantItemClick           onItemClick  = null;
    public OnExpandAdjutantSlot          onExpandSlot = null;
    /// <summary>
    /// CollectCheckedAdjutantEquipItem reads this flag to gather checked items.
    /// </summary>
    public bool                          isChecked = false;
    public bool                          isSelected = false;

    public stAdjutantEquipItem           adjutantEquip         { get { return equipItem; }    set { equipItem = value; } }
    public NGUISelectAdjutantEquipItem   item                  { get { return listItem; }     set { listItem = value; } }
    public OnAdjutantItemClick           eventOnClickCallback  { get { return onItemClick; }  set { onItemClick = value; } }
    public OnExpandAdjutantSlot          expandCallback        { get { return onExpandSlot; } set { onExpandSlot = value; } }
    public bool                          bCheck                { get { return isChecked; }    set { isChecked = value; } }
    public bool                          bSelected             { get { return isSelected; }   set { isSelected = value; } }
}
