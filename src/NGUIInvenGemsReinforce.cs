/*
 * Drives the gem reinforce preview panel. SetReinforceInfo looks up the item's table row, builds
 * six cumulative experience thresholds from its level and shows the item. RefreshReinforceExp then
 * turns the item's own experience, plus the material experience summed by SetGainReinforceExp,
 * into a reinforce count, a progress bar and per-stat gain labels. GetResultReinforce is the one
 * place in this class that maps experience to a count, and the public properties expose its last
 * result to callers. Refresh clears the material sum and rebuilds from the stored item, so
 * SetReinforceInfo must have succeeded once before Refresh or SetGainReinforceExp is used.
 */
using UnityEngine;

public class NGUIInvenGemsReinforce : MonoBehaviour {
	public GameObject	equipmentItemPrefab;
	public UILabel		equipmentLabel;
	public UIWidget		itemPlace;
	public UILabel		reinforceCountLabel,
						reinforceExpLabel;
	public UIProgressBar reinforceExpProgress;
	
    public NGUIUpDownArrow	ATTArrow,
							DEFArrow,
							HPArrow,
							RNGArrow;
    
	public UILabel			ATTLabel,
							DEFLabel,
							HPLabel,
							RNGLabel;
	
	protected stItem		selItem = null;
	protected stItemList	itemList = default(stItemList);
	protected NGUIInvenEquipmentItem equipItem;
	protected float			sumReinforceExp = 0.0f;
	protected int			oldReinforceCount = 0;
	protected float			resultReinforceExp = 0.0f;
	protected int			resultReinforceCount = 0;
	/// <summary>
	/// Cumulative experience needed for each reinforce step, filled by SetReinforceInfo; index 5 is
	/// also the cap that GetResultReinforce clamps to.
	/// </summary>
	protected int[]			ReinforceExpLevel = new int[6];
	
	public float SumReinforceExp
	{
		get
		{
			return sumReinforceExp;
		}
	}
	
	public int ResultReinforceCount
	{
		get
		{
			return resultReinforceCount;
		}
	}
	
	public float ResultReinforceExp
	{
		get
		{
			return resultReinforceExp;
		}
	}
	
	/// <summary>
	/// ローカライズ
	/// </summary>
	void Awake()
	{
        // Sends OnLocalize to this object and all its children so each label can localize itself;
        // receivers are optional, so children without a handler raise no error.
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

    /// <summary>
    /// 削除完了時
    /// </summary>
	void OnDestroy()
	{
        DataManager.DebugLog("[NGUIInvenGemsReinforce] OnDestroy");
	}

	/// <summary>
	/// 強化情報クリア
	/// </summary>
	public void	ClearInfo()
	{
		// Resets only the counters; labels, selItem and the thresholds keep their values until the
		// next SetReinforceInfo.
		sumReinforceExp = 0.0f;
		resultReinforceCount = 0;
		resultReinforceExp = 0.0f;
		oldReinforceCount = 0;
	}

	/// <summary>
	/// 強化情報セット
	/// </summary>
	public virtual void SetReinforceInfo(stItem item)
	{
		// A failed table lookup returns before selItem changes, so the panel keeps showing the
		// previous item.
		if(DataManager.GetItemList(item.nItemID, out itemList) == false)
			return;
		selItem = item;
		
		// Step sizes grow by 5 × level, so the thresholds are 5, 15, 30, 50, 75 and 105 times the
		// level; at level 2 that is 10, 30, 60, 100, 150, 210.
		ReinforceExpLevel[0] = 5 * itemList.level;
		ReinforceExpLevel[1] = ReinforceExpLevel[0] + 10 * itemList.level;
		ReinforceExpLevel[2] = ReinforceExpLevel[1] + 15 * itemList.level;
		ReinforceExpLevel[3] = ReinforceExpLevel[2] + 20 * itemList.level;
		ReinforceExpLevel[4] = ReinforceExpLevel[3] + 25 * itemList.level;
		ReinforceExpLevel[5] = ReinforceExpLevel[4] + 30 * itemList.level;
		DataManager.DebugLog(string.Format("Reinforce = {0}, level = {1} [{2}, {3}, {4}, {5}, {6}], curexp = {7}", itemList.reinforcelink, itemList.level.ToString(),
			ReinforceExpLevel[0], ReinforceExpLevel[1], ReinforceExpLevel[2], ReinforceExpLevel[3], ReinforceExpLevel[4], selItem.nRefine));
		
		equipmentLabel.text = DataManager.TEXT(itemList.strItemNameKey);

		equipmentLabel.text += (selItem.nRefine > 0) ? "[ff6224]+"+selItem.nRefine.ToString()+"[-]" : string.Empty;
		
		// The item view is created once under itemPlace and reused on later calls, so repeated
		// calls do not stack children.
		if(equipItem == null)
		{
			GameObject	itemObj = NGUITools.AddChild(itemPlace.gameObject, equipmentItemPrefab);
			equipItem = itemObj.GetComponent<NGUIInvenEquipmentItem>();
		}	
		equipItem.SetItemData(selItem, false);
		
		// Zero here is for the result view, which measures its gain against the item's stats; the
		// preview's stat diffs below start from the item's own count.
		oldReinforceCount = 0;			
		resultReinforceCount = selItem.nRefine;
		resultReinforceExp = 0.0f;
		RefreshReinforceExp();
	}

	/// <summary>
	/// 강화결과 경험치
	/// </summary>
	private void GetResultReinforce(float reinforce, out float resultReinforce, out int resultCount)
	{
		// Counts how many of the first five thresholds the experience reaches; with 10, 30, 60,
		// 100, 150 an input of 45 passes two and stops, giving count 2 and experience 45.
		int nCounter = 0;
		while(nCounter >= 0  && nCounter < 5)
		{
			if(reinforce >= ReinforceExpLevel[nCounter])
				nCounter++;
			else
				break;
		}

		// Reaching the fifth threshold means the top step: the count becomes 5 and the experience
		// is set to the last threshold, so at level 2 an input of 150 or 400 both return 210.
		if(nCounter >= 5)
		{
			nCounter = 5;
			reinforce = ReinforceExpLevel[nCounter];
		}
		
		if(nCounter < 0)
		{
			nCounter = 0;
			reinforce = 0.0f;
		}
		
		// Negative sums come back as zero.
		if(reinforce < 0.0f)
			reinforce = 0.0f;
		
		resultReinforce = reinforce;
		resultCount = nCounter;
	}

	/// <summary>
	/// 強化結果表示
	/// </summary>
	private void	RefreshReinforceExp()
	{
		GetResultReinforce(selItem.fExp+sumReinforceExp, out resultReinforceExp, out resultReinforceCount);
		float ratio = 0.0f;
		// The bar shows progress inside the current step: at level 2 with 45 experience the count
		// is 2, so it is (45 − 30) / (60 − 30) = 0.5 and the label reads 50%. At count 0 it is
		// measured from zero (4 / 10 = 0.4); at the cap it is 1.
		if(resultReinforceCount > 0)
			ratio = (resultReinforceExp - ReinforceExpLevel[resultReinforceCount-1])/(ReinforceExpLevel[resultReinforceCount]-ReinforceExpLevel[resultReinforceCount-1]);
		else
			ratio = resultReinforceExp / ReinforceExpLevel[resultReinforceCount];
		
		reinforceExpProgress.value = ratio;
		reinforceExpLabel.text = ((int)(ratio*100)).ToString()+"%";
		reinforceCountLabel.text = "[ff6224]"+DataManager.TEXT("Reinforce")+" +" + resultReinforceCount.ToString()+"[-]";

		float	att = 0.0f;
		float	def = 0.0f;
		float	hp = 0.0f;
		float	oldAtt = 0.0f;
		float	oldDef = 0.0f;
		float	oldHp = 0.0f;
		float	upgrade = 0.0f;
		selItem.GetFinalEffectData(out att, out def, out hp);
		
		// 강화비율 가져옴...
		int ratioPer = DataManager.GetETC("Inventory", "ItemReinforceRatio");
		// The table percentage becomes a fraction; each reinforce step adds ceil(base × fraction),
		// so with nATT 100 and 10 percent every step adds 10.
		float	finalRatio = (float)ratioPer / 100.0f;
		
		int iPos = InventoryScene.GetEquipPos(itemList.nType);
		
		// Only the stats the slot type uses get a gain: weapons ATT, tops ATT and HP, bottoms DEF,
		// accessories HP; any other position leaves every label and arrow untouched.
		if(iPos == (int)InventoryScene.EquipPos.WEAPON)
		{
			// The gain is the stat at the result count minus the stat at the current refine count:
			// nATT 100, 10 percent, refine 1 and result 3 give 110 and 130, so the label shows the
			// value from GetFinalEffectData followed by a green (+20).
			oldAtt = itemList.nATT + Mathf.CeilToInt((float)itemList.nATT * finalRatio) * selItem.nRefine;
			upgrade = itemList.nATT + Mathf.CeilToInt((float)itemList.nATT * finalRatio) * resultReinforceCount;
			float diffATT = upgrade - oldAtt;
			ATTArrow.SetArrow(diffATT);
			ATTLabel.text = att+((diffATT>0)?"[00ff00](+"+diffATT+")[-]" : "");

			HPArrow.SetArrow(0);
			HPLabel.text = hp.ToString();

			DEFArrow.SetArrow(0);
			DEFLabel.text = def.ToString();

			RNGArrow.SetArrow(0);
			RNGLabel.text = itemList.fAttRange.ToString();
		}
		else if(iPos == (int)InventoryScene.EquipPos.TOP)
		{
			oldAtt = itemList.nATT + Mathf.CeilToInt((float)itemList.nATT * finalRatio) * selItem.nRefine;
			upgrade = itemList.nATT + Mathf.CeilToInt((float)itemList.nATT * finalRatio) * resultReinforceCount;
			float diffATT = upgrade - oldAtt;

			oldHp = itemList.nHP + Mathf.CeilToInt((float)itemList.nHP * finalRatio) * selItem.nRefine;
			upgrade = itemList.nHP + Mathf.CeilToInt((float)itemList.nHP * finalRatio) * resultReinforceCount;
			float diffHP = upgrade - oldHp;

			ATTArrow.SetArrow(diffATT);
			ATTLabel.text = att+((diffATT>0)?"[00ff00](+"+diffATT+")[-]" : "");
		
			HPArrow.SetArrow(diffHP);
			HPLabel.text = hp+((diffHP>0)?"[00ff00](+"+diffHP+")[-]" : "");

			DEFArrow.SetArrow(0);
			DEFLabel.text = def.ToString();
			
			RNGArrow.SetArrow(0);
			RNGLabel.text = itemList.fAttRange.ToString();
		}
		else if(iPos == (int)InventoryScene.EquipPos.BOTTOM)
		{
			oldDef = itemList.nDEF + Mathf.CeilToInt((float)itemList.nDEF * finalRatio) * selItem.nRefine;
			upgrade = itemList.nDEF + Mathf.CeilToInt((float)itemList.nDEF * finalRatio) * resultReinforceCount;
			float diffDEF = upgrade - oldDef;

			DEFArrow.SetArrow(diffDEF);
			DEFLabel.text = def+((diffDEF>0)?"[00ff00](+"+diffDEF+")[-]" : "");

			ATTArrow.SetArrow(0);
			ATTLabel.text = att.ToString();

			HPArrow.SetArrow(0);
			HPLabel.text = hp.ToString();

			RNGArrow.SetArrow(0);
			RNGLabel.text = itemList.fAttRange.ToString();
		}
		else if(iPos == (int)InventoryScene.EquipPos.ACCESSARY)
		{
			oldHp = itemList.nHP + Mathf.CeilToInt((float)itemList.nHP * finalRatio) * selItem.nRefine;
			upgrade = itemList.nHP + Mathf.CeilToInt((float)itemList.nHP * finalRatio) * resultReinforceCount;
			float diffHP = upgrade - oldHp;

			ATTArrow.SetArrow(0);
			ATTLabel.text = att.ToString();
			
			HPArrow.SetArrow(diffHP);
			HPLabel.text = hp+((diffHP>0)?"[00ff00](+"+diffHP+")[-]" : "");

			DEFArrow.SetArrow(0);
			DEFLabel.text = def.ToString();
			
			RNGArrow.SetArrow(0);
			RNGLabel.text = itemList.fAttRange.ToString();
		}
	}

	/// <summary>
	/// 강화정보 새로고치기
	/// </summary>
	public void	Refresh()
	{
		// Drops all added material experience and redraws from the stored item; selItem must
		// already be set by SetReinforceInfo.
		sumReinforceExp = 0.0f;
		SetReinforceInfo(selItem);
	}
	
	/// <summary>
	/// 닫기 버튼 클릭
	/// </summary>
	public void OnClickClose()
	{
        // Lets an ancestor component with an OnCloseGemsReinforce method handle closing the panel.
        SendMessageUpwards("OnCloseGemsReinforce");
    }

	/// <summary>
	/// 강화경험치 더함
	/// </summary>
	public virtual void SetGainReinforceExp(float expValue)
	{
		// Each call adds to the running sum and redraws the preview at once; negative values lower
		// the sum.
		sumReinforceExp += expValue;
        DataManager.DebugLog("sumReinforceExp = "+sumReinforceExp);
		RefreshReinforceExp();
	}
}
