using UnityEngine;

public class MobRaidAdjuantInfo
{
    // 모브레이드에서 사용할 부관들만 별도 
	public stAdjutant[]	ArData		= new stAdjutant[15];
	// The same deck under the names the battle start request and the deck screens use.
	public stAdjutant[] ucACDeck { get { return ArData; } }
	public stAdjutant[] stAdjutant { get { return ArData; } }
	public stAdjutant[] m_MyAdjutants { get { return ArData; } }


	/// <summary>
	/// Copies by position into the fixed 15 slots. More than 15 entries would overflow, and fewer
	/// leave the later slots unchanged.
	/// </summary>
	public void SetAdjutantList( stAdjutant[] arrAdjutant )
	{
		for( int i = 0 ; i < arrAdjutant.Length ; ++i )
		{
			ArData[i] = arrAdjutant[i];
		}
	}
}
