/*
 * Turns the preview panel into the post-reinforce result view. Here SetGainReinforceExp only
 * accumulates material experience, and the next SetReinforceInfo call runs the base calculation,
 * then relabels the item with the resulting count and lists how much each relevant stat rises.
 * Materials must be added before SetReinforceInfo, and Refresh would discard them.
 */
using UnityEngine;

public class NGUIInvenGemsReinforceResult : NGUIInvenGemsReinforce {
	
	public UILabel reinforceResultLabel;
	
	/// <summary>
	/// 강화 정보 조정
	/// </summary>
	public override void SetReinforceInfo (stItem item)
	{
		// The base call computes resultReinforceCount from the item's experience plus the
		// accumulated sum.
		base.SetReinforceInfo (item);
		
		equipmentLabel.text = DataManager.TEXT(itemList.strItemNameKey);
		equipmentLabel.text += (resultReinforceCount > 0) ? "[ff6224]+"+resultReinforceCount.ToString()+"[-]" : string.Empty;
		
		int iPos = InventoryScene.GetEquipPos(itemList.nType);
		
		if(iPos == (int)InventoryScene.EquipPos.WEAPON)
		{
			int weaponAtt = itemList.nATT;
			// The predicted stat uses a fixed 10 percent per step and is compared with GetATT:
			// nATT 100 and count 3 give 100 + 10 × 3 = 130, and a current 110 yields an increase
			// of 20.
			weaponAtt += Mathf.CeilToInt((float)weaponAtt * 0.1f) * (resultReinforceCount - oldReinforceCount);
			int att = weaponAtt - selItem.GetATT();
			if(att > 0)
				reinforceResultLabel.text = string.Format(DataManager.TEXT("Increase {0} ATT"), att);
			else
				reinforceResultLabel.text = string.Empty;
		}
		else if(iPos == (int)InventoryScene.EquipPos.TOP)
		{
			int hp = itemList.nHP;
			hp += Mathf.CeilToInt((float)hp * 0.1f) * (resultReinforceCount - oldReinforceCount);
			int hpUp = hp - selItem.GetHP();
			
			int weaponAtt = itemList.nATT;
			weaponAtt += Mathf.CeilToInt((float)weaponAtt * 0.1f) * (resultReinforceCount - oldReinforceCount);
			int attUp = weaponAtt - selItem.GetATT();
			
			if(hpUp > 0)
				reinforceResultLabel.text = string.Format(DataManager.TEXT("Increase {0} HP"), hpUp);
			else
				reinforceResultLabel.text = string.Empty;

			// The ATT gain is appended on a second line after the HP text.
			if(attUp > 0)
				reinforceResultLabel.text += "\n"+string.Format(DataManager.TEXT("Increase {0} ATT"), attUp);
		}
		else if(iPos == (int)InventoryScene.EquipPos.BOTTOM)
		{
			int def = itemList.nDEF;
			// Same rule for DEF: nDEF 40 and count 2 give 40 + 4 × 2 = 48 before subtracting
			// GetDEF.
			def += Mathf.CeilToInt((float)def * 0.1f) * (resultReinforceCount - oldReinforceCount);
			int defUp = def - selItem.GetDEF();
			
			if(defUp > 0)
				reinforceResultLabel.text = string.Format(DataManager.TEXT("Increase {0} DEF"), defUp);
			else
				reinforceResultLabel.text = string.Empty;
		}
		else if(iPos == (int)InventoryScene.EquipPos.ACCESSARY)
		{
			int hp = itemList.nHP;
			hp += Mathf.CeilToInt((float)hp * 0.1f) * (resultReinforceCount - oldReinforceCount);
			int hpUp = hp - selItem.GetHP();
			
			if(hpUp > 0)
				reinforceResultLabel.text = string.Format(DataManager.TEXT("Increase {0} HP"), hpUp);
			else
				reinforceResultLabel.text = string.Empty;
		}
	}
	
	/// <summary>
	/// 강화재료 등록
	/// </summary>
	public override void SetGainReinforceExp (float expValue)
	{
		sumReinforceExp += expValue;
	}
}
