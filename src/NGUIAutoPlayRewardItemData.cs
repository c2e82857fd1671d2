/// <summary>
/// Pairs one drop's reward data with its drop source; each property reads and writes one of the two
/// public fields.
/// </summary>
public class NGUIAutoPlayRewardItemData 
{
	public NGUIGameResultDropItemData data = null;
	public NGUIAutoPlayRewardItem.E_DROPTYPE _type = NGUIAutoPlayRewardItem.E_DROPTYPE.E_UKNOWN;
	public NGUIAutoPlayRewardItem.E_DROPTYPE eDropType { get { return _type; } set { _type = value; } }
	public NGUIGameResultDropItemData itemData { get { return data; } set { data = value; } }


}
