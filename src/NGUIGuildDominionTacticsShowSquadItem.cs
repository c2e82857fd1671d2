/*
 * A list row for one squad member. OnSetItemData casts the item data and SetMemberInfo fills the
 * name, battle power, troop count and captain mark.
 */
using UnityEngine;

public class NGUIGuildDominionTacticsShowSquadItem : BaseListItem
{
	public UITexture characterTexture;
	public UILabel nameLabel;
	public UILabel battlePowerLabel;
	public UILabel troopsCountLabel;
	public UITexture captainMark;

	private NGUIGuildDominionTacticsSquadItemData itemData;

	private void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	private void Start()
	{

	}

	public void SetMemberInfo( NGUIGuildDominionTacticsSquadItemData newItemData )
	{
		itemData = newItemData;

		if ( nameLabel != null )
		{
			nameLabel.text = itemData.stSquadMemberData.heroName;
		}

		// Uses the same battle-power formula as the battlefield slot, taken from stMember, while
		// the name comes from stSquadMemberData. Troop count is taken from hp.
		int BattlePowerVal = ( itemData.stMember.level ) + Mathf.FloorToInt( ( float )itemData.stMember.attack * 1.3f ) + Mathf.FloorToInt( (float)itemData.stMember.heroGrade / 40.0f );
		if ( battlePowerLabel != null )
		{
			battlePowerLabel.text = ( string.Format( DataManager.TEXT( "GuildDominionTactics_BattlePowerValue" ), BattlePowerVal ) );
		}

		if ( troopsCountLabel != null )
		{
			troopsCountLabel.text = ( string.Format( DataManager.TEXT( "GuildDominionTactics_TroopsCountValue" ), itemData.stMember.hp ) );
		}

		if ( captainMark != null )
		{
			NGUITools.SetActive( captainMark.gameObject, newItemData.bIsCaptain );
		}
	}

	/// <summary>
	/// dat must be a NGUIGuildDominionTacticsSquadItemData, since any other type makes the cast
	/// throw before SetMemberInfo runs.
	/// </summary>
	public override void OnSetItemData( int index, object dat )
	{
		base.OnSetItemData( index, dat );

		SetMemberInfo( (NGUIGuildDominionTacticsSquadItemData)dat );
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}
}
