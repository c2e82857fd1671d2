using UnityEngine;

/// <summary>
/// Per-row data for the helper list; rows read from it and write check and selection state back to
/// it.
/// </summary>
public class NGUISelectAdjutantItemData 
{
    public delegate void OnAdjutantItemClick(NGUISelectAdjutantItem item);
	public delegate void OnExpandAdjutantSlot();

	public string strNameOverride;

	public stAdjutant Adjutant;
	public NGUISelectAdjutantItem.EItemState itemState;
	public NGUIAdjutantSlot.EAdjutantComp adjComp;
	public OnAdjutantItemClick eventOnClickCallback;
	public OnExpandAdjutantSlot expandCallback;

	public bool bCheck;
	public bool bSelected;
	public bool bIsGuildWar = false; //길드전 보조병 선택일 경우 true;
	public bool bShowRotating;
	public bool bIsCheckShow = true; // check UI를 보여 줄 것인가 여부
	public bool bFusionPossible;	// this helper can be fused with the others marked in the list
	public bool bRest;				// created before DataManager.AdjutantRestCheck: resting
	public bool isLocked;			// chosen in an earlier selection and kept

	public stAdjutant adjutantData { get { return Adjutant; } set { Adjutant = value; } }
	public stAdjutant adjutant { get { return Adjutant; } set { Adjutant = value; } }
	public stAdjutant m_kAdjutant { get { return Adjutant; } set { Adjutant = value; } }

}
