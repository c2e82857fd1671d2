/*
 * Holds the guild-war squad layout as a dictionary from squad index to member list, and parses it
 * from the "Squad" JSON array. The four extra properties are aliases that read and write the same
 * SquadInfo dictionary. ParseSCV fills in SQUAD_COUNT empty squads on first use, then replaces
 * each squad the payload supplies. The lookup and counting methods skip members without a mongo
 * id. Because this is a struct, methods that assign SquadInfo only affect the instance they are
 * called on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public struct stGuildWarSquadInfo
{
	public const Int32 SQUAD_COUNT = 3;

	public Dictionary<Int32, stSquadMemberList> SquadInfo;
	public Dictionary<Int32, stSquadMemberList> squadList { get { return SquadInfo; } set { SquadInfo = value; } }
	public Dictionary<Int32, stSquadMemberList> corpsSquad_ { get { return SquadInfo; } set { SquadInfo = value; } }
	public Dictionary<Int32, stSquadMemberList> m_slGuildSquadList { get { return SquadInfo; } set { SquadInfo = value; } }
	public Dictionary<Int32, stSquadMemberList> m_assignSquadPerBattleField { get { return SquadInfo; } set { SquadInfo = value; } }

	/// <summary>
	/// Returns the m_Index of the squad holding the given member id, or -1 when there is no
	/// dictionary or no match.
	/// </summary>
	public Int32 getMemberBattleFieldIndex(String member_id)
	{
		if (SquadInfo == null)
			return -1;

		foreach (stSquadMemberList memberList in SquadInfo.Values)
		{
			for (Int32 i = 0; i < memberList.m_Members.Count; i++)
			{
				stSquadMember member = (stSquadMember)memberList.m_Members[i];

				if (String.IsNullOrEmpty(member.m_MongoMemberID))
					continue;

				if (member.m_MongoMemberID.Equals(member_id))
					return memberList.m_Index;
			}
		}

		return -1;
	}

	public void ParseSCV(JSONNode send_json)
	{
		if (SquadInfo == null)
			CreateSquadDictionary();

		JSONArray squadObject = null;
		if (send_json != null && send_json["Squad"] != null)
			squadObject = send_json["Squad"].AsArray;

		// Squads absent from the payload keep their earlier members, and a payload with more than
		// three arrays adds keys beyond 2.
		if (squadObject != null)
		{
			for (int i = 0; i < squadObject.Count; i++)
			{
				JSONArray jsonMemberList = squadObject[i].AsArray;
                
				// A non-array entry leaves that squad's previous contents unchanged.
				if(jsonMemberList == null)
				    continue;

                ArrayList memberList = new ArrayList();
				for (int j = 0; j < jsonMemberList.Count; j++)
				{
					if (jsonMemberList[j] == null || jsonMemberList[j].Count == 0)
						continue;

                    stSquadMember member = new stSquadMember();
                    member.ParseSCV(jsonMemberList[j]);
                    
					// Members that parse without a mongo id are dropped before the list is stored.
					if (!String.IsNullOrEmpty(member.m_MongoMemberID) )
					    memberList.Add( member);
				}

				if (SquadInfo.ContainsKey(i))
					SquadInfo.Remove(i);

                stSquadMemberList newList = new stSquadMemberList();
                newList.m_Index = i;
                newList.m_Members = memberList;
				SquadInfo.Add(i, newList);
			}
		}
    }

	public void CreateSquadDictionary()
	{
		if (SquadInfo == null)
			SquadInfo = new Dictionary<Int32, stSquadMemberList>();

		SquadInfo.Clear();

		for (int i = 0; i < stGuildWarSquadInfo.SQUAD_COUNT; i++)
		{
            stSquadMemberList newSet = new stSquadMemberList();
            newSet.m_Index = i;
            newSet.m_Members = new ArrayList();
			SquadInfo.Add(newSet.m_Index, newSet);
		}
	}

	/// <summary>
	/// Requires SquadInfo to exist first, via ParseSCV or CreateSquadDictionary.
	/// </summary>
	public Int32 GetTotalTroopCount()
	{
		Int32 count = 0;
		foreach (stSquadMemberList memberList in SquadInfo.Values)
		{
			if (memberList.m_Members == null)
				continue;

			for (int i = 0; i < memberList.m_Members.Count; i++)
			{
				if (String.IsNullOrEmpty(((stSquadMember)memberList.m_Members[i]).m_MongoMemberID))
					continue;

				count++;
			}
		}
		return count;
	}

	public Int32 GetTotalSoldierCount()
	{
		Int32 count = 0;
		foreach (stSquadMemberList memberList in SquadInfo.Values)
		{
			if (memberList.m_Members == null)
				continue;

			for (int i = 0; i < memberList.m_Members.Count; i++)
			{
				stSquadMember squadMember = (stSquadMember)memberList.m_Members[i];

				if (String.IsNullOrEmpty(squadMember.m_MongoMemberID))
					continue;

				// Each member adds one less than its m_iMemberCount, so members with counts 5 and
				// 3 give 4 + 2 = 6.
				count += squadMember.m_iMemberCount - 1;
			}
		}
		return count;
	}
}
