using UnityEngine;

/// <summary>
/// Groups fighters with the count and side held as strings.
/// </summary>
public class troop 
{
	public int basecode, azi;
	public string side = "", count = "";
	public System.Collections.Generic.List<stGuildWarAdjutant> units = new System.Collections.Generic.List<stGuildWarAdjutant>();
	public int nIndex;					// the troop's place in the platoon, from 0
	public string uid;					// the leading hero's uid; empty for an empty troop
	public string name;					// the troop's name as shown
	public int lv;						// the leading hero's guild-war level
	public string leaderCharacter;		// the leading hero's basic id (stCharacter.strBasicID)
	public int maxAdjutantCount { get { return lv; } set { lv = value; } }	// how many adjutants the troop can hold: the boxes its hero's level gives
}
