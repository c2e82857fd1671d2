using UnityEngine;

/// <summary>
/// Groups fighters with the count and side held as strings.
/// </summary>
public class troop 
{
	public int basecode, azi;
	public string side = "", count = "";
	public System.Collections.Generic.List<stGuildWarAdjutant> units = new System.Collections.Generic.List<stGuildWarAdjutant>();
}
