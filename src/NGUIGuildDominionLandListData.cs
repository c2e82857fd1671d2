/// <summary>
/// Row data for one dominion land: its info, its capital flag and its manage callback.
/// </summary>
public class NGUIGuildDominionLandListData
{
	public delegate void OnClickGetLandDelegate(NGUIGuildDominionLandListData itemData);
	public OnClickGetLandDelegate manageDelegate = null;
	public stGuildWarLand landInfo;

	public bool isCapital = false;
}
