using UnityEngine;

public class HeroBattleSlot
{
	public stHerosGate heroGateData;
	public int rwrdId;

	/// <summary>
	/// True only when rwrdId is non-zero and equals the gate's hard value; 0 never counts as a
	/// match.
	/// </summary>
	public bool GetReWard()
	{
		if(heroGateData.hard == rwrdId && rwrdId != 0)
			return true;

		return false;
	}

}
