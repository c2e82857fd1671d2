/// <summary>
/// Pairs a drop with the kind of source it came from, which picks the box icon.
/// </summary>
public class NGUIAutoPlayRewardItemData 
{
	public NGUIGameResultDropItemData data = null;
	public NGUIAutoPlayRewardItem.E_DROPTYPE _type = NGUIAutoPlayRewardItem.E_DROPTYPE.E_UKNOWN;


}
