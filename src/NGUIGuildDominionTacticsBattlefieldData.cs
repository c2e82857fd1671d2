/*
 * Carries everything one battlefield slot needs from the tactics popup: the slot's squad, the
 * shared pool of assignable members, and the three click callbacks. m_battleFieldData returns
 * stMyTeam by reference, so callers act on the field itself rather than a copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGUIGuildDominionTacticsBattlefieldData
{
	public delegate void OnClickRedTeam( NGUIGuildDominionTacticsBattlefieldData data );
	public delegate void OnClickBlueTeam( NGUIGuildDominionTacticsBattlefieldData data );
	public delegate void OnClickSaveSquad();

	public NGUIGuildDominionTacticsBattlefieldData.OnClickRedTeam OnClickRedTeamCallBack;
	public NGUIGuildDominionTacticsBattlefieldData.OnClickBlueTeam OnClickBlueTeamCallBack;
	public NGUIGuildDominionTacticsBattlefieldData.OnClickSaveSquad OnClickSaveTeamCallBack;

	public stSquadMemberList stMyTeam;
	public List<stSquadMember> memberList;

	public ref stSquadMemberList m_battleFieldData { get { return ref stMyTeam; } }
	public List<stSquadMember> m_assignableMemberList { get { return memberList; } set { memberList = value; } }
}
