/*
 * Describes one reward entry for the stage info lists: its kind, a numeric item id, or an adjutant
 * key.
 */
using UnityEngine;


public class NGUIStageInfoRewardItemData
{
	public enum EItemType
	{
		NONE,
		ITEM,
		ADJUTANT,
		GUARDIANSTONE,
		ADJUTANTITEM
	}
	
	public EItemType	type_;
	public int			itemId_;
	public string		accountadjutant_;

	/// <summary>
	/// These properties read and write the fields above.
	/// </summary>
	public EItemType itemType { get { return type_; } set { type_ = value; } }
	public int itemId { get { return itemId_; } set { itemId_ = value; } }
	public string adjutantId { get { return accountadjutant_; } set { accountadjutant_ = value; } }
}
