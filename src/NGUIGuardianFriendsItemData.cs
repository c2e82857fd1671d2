using System;
using System.Collections.Generic;

/// <summary>
/// Row data for a shared guardian battle. _dt is the countdown target, and in the result state it
/// is overwritten with _Enddate.
/// </summary>
public class NGUIGuardianFriendsItemData
{
	/// <summary>
	/// OnClick is called without a null check on enter, so it has to be set. The invite callback is
	/// optional.
	/// </summary>
	public delegate void OnInviteClick(NGUIGuardianFriendsItem go);

	public delegate void OnEnterClick(NGUIGuardianFriendsItem go);

	public OnInviteClick OnClickedInviteButton;

	public OnEnterClick OnClick;

	// friends picked to invite to this battle (filled by the friends screen)
	public List<stFriendData> inviteMemberList = new List<stFriendData>();

	public DateTime _dt;

	public DateTime Enddate;

	public DateTime _Enddate;

	public GuardianInfo m_Guardian;

	public int _nMaxPlayer;

	public int _nCurPlayer;

	public int _nAcquire;

	public int _nUserAttackDamage;

	public int _nResult;

	public NGUIGuardianFriendsItem.EItemState _eItemState;

	public string _strSummonID = string.Empty;

	public string _nGuardianID = string.Empty;

	public string _strTID = string.Empty;

	public List<stFriendData> m_listFriend = new List<stFriendData>();

	// The server's guardian times as it sends them ("killedDate", "deleteTime", "endDate").
	public ulong ulDefeatedTime;

	public ulong ulEndTime;

	public ulong ulRemainingTime;

	// The server's "guardianCondition": 0 and 2 finished, 10 joined, 11 invited.
	public int nGuardianCondition;

	public GuardianInfo rGuardianData { get { return m_Guardian; } set { m_Guardian = value; } }

	public NGUIGuardianFriendsItem.EItemState eGuardian { get { return _eItemState; } set { _eItemState = value; } }
}
