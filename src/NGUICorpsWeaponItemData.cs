/// <summary>
/// Per row data for NGUICorpsWeaponItem; onClickSlot receives the clicked row.
/// </summary>
public class NGUICorpsWeaponItemData
{
	public stTroopsWeapon troops;
	public NGUICorpsWeaponItem troopsItem;
	public bool bSelectItemImage;
	public NGUICorpsWeaponItemData.OnClickSlot onClickSlot;

	public delegate void OnClickSlot(NGUICorpsWeaponItem item);
}
