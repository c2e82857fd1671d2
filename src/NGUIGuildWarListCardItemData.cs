using UnityEngine;

/// <summary>
/// Binds a fighter to its card; _onClickDelete must be set before delete is pressed.
/// </summary>
public class NGUIGuildWarListCardItemData 
{
	public stAdjutant _adjutant;
	public NGUIGuildWarListCardItem _item;

	public delegate void OnClickDelete(NGUIGuildWarListCardItemData data);
	public OnClickDelete _onClickDelete;
}
