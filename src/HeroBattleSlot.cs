using UnityEngine;

public class HeroBattleSlot
{
	public stHerosGate heroGateData;
	public int rwrdId;
	public int remainSoul;			// the server's "remainSoul": souls gathered towards the hero
	// the server's "count" for the hero (its souls gathered); above 0 marks it seen
	public int m_AdjutantNewFlag { get { return remainSoul; } set { remainSoul = value; } }

	public stHerosGate heroBattleInfo { get { return heroGateData; } set { heroGateData = value; } }
	public stHerosGate m_HerosGate { get { return heroGateData; } set { heroGateData = value; } }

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
