/// <summary>
/// Row data for a NGUICorpsWeaponItem: the weapon entry, whether its selection highlight shows, and
/// the click callback. weapon and bUse alias the first two fields.
/// </summary>
public class NGUICorpsWeaponItemData
{
	public stTroopsWeapon troops;
	public NGUICorpsWeaponItem troopsItem;
	public bool bSelectItemImage;
	public NGUICorpsWeaponItemData.OnClickSlot onClickSlot;

	public stTroopsWeapon weapon { get { return troops; } set { troops = value; } }
	public bool bUse { get { return bSelectItemImage; } set { bSelectItemImage = value; } }

	public delegate void OnClickSlot(NGUICorpsWeaponItem item);
}
