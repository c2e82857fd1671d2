/*
 * Fills the reinforcement result panel for an adjutant equipment item, reusing the base class's
 * reinforcement state. SetReinforceInfo lets the base class set up, then rewrites the name label
 * with the item name plus an enhance suffix and fills up to five option lines. SetGainReinforceExp
 * adds experience and redraws the gauge, and ReinforceResult shows the success or failure text.
 */
using UnityEngine;

public class NGUIAdjutantItemReinforceResult : NGUIInvenAdjutantItemReinforce {

    public UILabel resultLabel;

    /// <summary>
    /// Read-only aliases for the base class's current item definition and owned item.
    /// </summary>
    protected stAdjutantItem _adjutantItemInfo { get { return _curAdjutantItem; } }
    protected stAdjutantEquipItem m_AdjutantEquipItemInfo { get { return _curItem; } }

    public override void SetReinforceInfo(stAdjutantEquipItem _stAdjutantItem)
    {
        base.SetReinforceInfo(_stAdjutantItem);

        equipmentLabel.text = DataManager.TEXT(_adjutantItemInfo.Name);
        // A positive Enhance adds a colour-tagged suffix, e.g. Enhance 3 appends "[ff6224]+3[-]";
        // zero adds nothing.
        equipmentLabel.text += (m_AdjutantEquipItemInfo.Enhance > 0) ? "[ff6224]+" + m_AdjutantEquipItemInfo.Enhance.ToString() + "[-]": string.Empty;

        // Option slot i is shown only when the owned item has that index, its value isn't 0 and
        // the definition's Property[i] isn't "NONE". For example, a RATE property with value 5
        // reads as the localised name followed by "+ 5%".
        for (int i = 0; i < 5; ++i)
        {
            if (m_AdjutantEquipItemInfo.Option.Length <= i)
                continue;

            if (m_AdjutantEquipItemInfo.Option[i] == 0)
                continue;

            if (_adjutantItemInfo.Property[i].Equals("NONE"))
                continue;

            string text = DataManager.TEXT(_adjutantItemInfo.Property[i]) + "+ " + m_AdjutantEquipItemInfo.Option[i].ToString();
            
            if(_adjutantItemInfo.Property[i].Contains("RATE"))
                 text += "%";

            if (text != null)
            {
                NGUITools.SetActive(defaultEFLabel[i].gameObject, true);
                // Only the first part returned by SplitOptionText goes into the label.
                string[] splitText = SplitOptionText(text);
                if (defaultEFLabel[i] != null)
                {
                    defaultEFLabel[i].text = splitText[0];
                }
            }

            RefreshReinforceExp();
        }
    }

    public override void SetGainReinforceExp(float exp)
    {
        // Experience accumulates across calls; nothing here resets it.
        sumReinforceExp += exp;

        DataManager.DebugLog("sumReinforceExp = " + sumReinforceExp);
    
        RefreshReinforceExp();
    }

    public void ReinforceResult(int result)
    {
        // Only 0 means failure; any other value shows the success text.
        if(result == 0)
        {
            resultLabel.text = DataManager.TEXT("UpgradeFail");
        }
        else
        {
            resultLabel.text = DataManager.TEXT("UpgradeSuccess");
        }
        
    }

}
