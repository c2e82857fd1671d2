/*
 * Holds one adjutant for a guild war card list, the card showing it and the callback the card's
 * delete button calls; the properties expose those fields.
 */
using UnityEngine;

public class NGUIGuildWarListCardItemData 
{
	public stAdjutant _adjutant;
	public NGUIGuildWarListCardItem _item;

	public delegate void OnClickDelete(NGUIGuildWarListCardItemData data);
	public OnClickDelete _onClickDelete;

	public stAdjutant adjutant { get { return _adjutant; } set { _adjutant = value; } }
	public OnClickDelete OnPosClick { get { return _onClickDelete; } set { _onClickDelete = value; } }
}
