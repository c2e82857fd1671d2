using UnityEngine;


/// <summary>
/// One entry in a reward or boss list; type_ decides which field is read.
/// </summary>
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
	/// <summary>
	/// Used only for ADJUTANT entries; itemId_ serves ITEM and ADJUTANTITEM.
	/// </summary>
	public string		accountadjutant_;
}
