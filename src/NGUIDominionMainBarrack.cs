/*
 * Shows a dominion's barrack levels and upgrades one on request. SetBarrackInfo draws the levels
 * and wires each reinforce button; OnClickReinforce records the pressed button in
 * _nReinforce_Index and asks for confirmation. OnClickReinforceOK checks local gold and sends the
 * request, then CallbackBarrackUpgrade parses the reply and OnFinishedReinforce applies the new
 * levels and the charged gold, redraws and tells ancestors to refresh. _nReinforce_Index is reset
 * to -1 at each click and after an applied upgrade, and a negative value makes the later steps do
 * nothing. GetAdjutantSale stands apart from this flow.
 */
using SimpleJSON;
using System;
using UnityEngine;

public class NGUIDominionMainBarrack : MonoBehaviour
{
    public UILabel noticeLabel;
    public UIWidget[] barrackContents;
    protected UILabel[] levelLabels;
    protected UIButton[] reinforceButtons;
    protected UIButton[] offReinforceButtons;
    protected stDominion _dominion;
    protected stDominionData _dominion_data;
    protected int _nReinforce_Index;
    protected int _nNeedGoldPerLevel;

    /// <summary>
    /// Sums the level-adjusted INT, added as an int, of each adjutant UID that is set, is not
    /// "null" and resolves in both adjutant tables. The sum is capped at 50 and returned as a
    /// fraction: INT values 30 and 28 give 58, which is capped to 50 and returned as 0.5.
    /// </summary>
    public static float GetAdjutantSale(stDominion _stDominion)
    {
        float num = 0.0f;
        for (int index = 0; index < _stDominion.strAdjutantUID.Length; ++index)
        {
            if (!string.IsNullOrEmpty(_stDominion.strAdjutantUID[index]) && !(_stDominion.strAdjutantUID[index] == "null"))
            {
                stAdjutant stAdjutant;
                stAdjutantData stAdjutantData;
                if (DataManager.GetAdjutant(_stDominion.strAdjutantUID[index], out stAdjutant) && DataManager.GetAdjutantData(stAdjutant.strDefaultKey, out stAdjutantData))
                    num += (int)stAdjutantData.GetFinalINT((int)stAdjutant.iLv);
            }
        }
        if ((double)num > 50.0)
            num = 50f;
        return num * 0.01f;
    }

    private void Awake()
    {
        // Each barrackContents widget must have children named LabelLevel, ButtonContentON and
        // ButtonContentOFF; the three arrays share its indices.
        this.levelLabels = new UILabel[this.barrackContents.Length];
        this.reinforceButtons = new UIButton[this.barrackContents.Length];
        this.offReinforceButtons = new UIButton[this.barrackContents.Length];
        for (int index = 0; index < this.barrackContents.Length; ++index)
        {
            this.levelLabels[index] = this.barrackContents[index].transform.Find("LabelLevel").GetComponent<UILabel>();
            this.reinforceButtons[index] = this.barrackContents[index].transform.Find("ButtonContentON").GetComponent<UIButton>();
            this.offReinforceButtons[index] = this.barrackContents[index].transform.Find("ButtonContentOFF").GetComponent<UIButton>();
        }
        this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
        // Gold per barrack level, read once from the Dominion config; GetNeedGold multiplies it by
        // the current level.
        this._nNeedGoldPerLevel = DataManager.GetETC("Dominion", "Barracks_LvUpNeedGold");
    }

    public void SetBarrackInfo(stDominion _stDominion, stDominionData _stDominionData)
    {
        this._dominion = _stDominion;
        this._dominion_data = _stDominionData;
        this.noticeLabel.text = string.Format(DataManager.TEXT("The Reinforce Max Level is {0}."), (object)this._dominion_data.MaxReinforceBarrack);
        // The loop stops at the shortest of the label, content and level arrays; entries from
        // index 3 on are hidden, so at most three barracks show.
        for (int index = 0; index < this.levelLabels.Length && index < this.barrackContents.Length && index < this._dominion.nBarrackLevel.Length; ++index)
        {
            if (index < 3)
            {
                this.levelLabels[index].text = this._dominion.nBarrackLevel[index].ToString();
                // Below the max level the active button is shown and wired, and at or above it
                // only the disabled one shows. EventDelegate.Set replaces the old onClick, so
                // redraws do not stack handlers.
                if (this._dominion.nBarrackLevel[index] < this._dominion_data.MaxReinforceBarrack)
                {
                    NGUITools.SetActive(this.reinforceButtons[index].gameObject, true);
                    NGUITools.SetActive(this.offReinforceButtons[index].gameObject, false);
                    EventDelegate onClick = new EventDelegate((MonoBehaviour)this, "OnClickReinforce");
                    // Passing the button's own GameObject is how OnClickReinforce learns which
                    // barrack was clicked.
                    onClick.parameters[0].obj = (UnityEngine.Object)this.reinforceButtons[index].gameObject;
                    EventDelegate.Set(this.reinforceButtons[index].onClick, onClick);
                }
                else
                {
                    NGUITools.SetActive(this.reinforceButtons[index].gameObject, false);
                    NGUITools.SetActive(this.offReinforceButtons[index].gameObject, true);
                }
            }
            else
                this.barrackContents[index].gameObject.SetActive(false);
        }
    }

    private int GetNeedGold(int nLevel)
    {
        // Cost grows linearly with the current level: 500 per level at level 4 costs 2000.
        float num = (float)this._nNeedGoldPerLevel * (float)nLevel;
        return Mathf.FloorToInt(num);
    }

    private void OnClickReinforce(GameObject obj)
    {
        this._nReinforce_Index = -1;
        int index = 0;
        // Linear search for the clicked button; with no match the index stays -1 and no dialog
        // opens.
        for (; index < this.reinforceButtons.Length && (UnityEngine.Object)obj != (UnityEngine.Object)this.reinforceButtons[index].gameObject; ++index)
        {
        }
        if (index >= this.reinforceButtons.Length)
            return;
        this._nReinforce_Index = index;
        string title = DataManager.TEXT("Barrack");
        string info = string.Format(DataManager.TEXT("Are you sure want to reinforce at {0} gold?"), (object)this.GetNeedGold(this._dominion.nBarrackLevel[index]));
        NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(title, info, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, (GameObject)null);
        messageBox.registerEvent(new EventDelegate((MonoBehaviour)this, "OnClickReinforceOK"), (EventDelegate)null, (EventDelegate)null, (EventDelegate)null);
    }

    private void OnFinishedReinforce(int[] anBarrackLevel, int nReduceGold)
    {
        if (this._nReinforce_Index < 0)
            return;
        // Copies only as many levels as both arrays hold.
        for (int index = 0; index < anBarrackLevel.Length && index < this._dominion.nBarrackLevel.Length; ++index)
            this._dominion.nBarrackLevel[index] = anBarrackLevel[index];
        // Gold is reduced by the server-reported minusMoney, not by the locally computed cost.
        DataManager._player._gold -= nReduceGold;
        this.Refresh();
        this.SendMessageUpwards("RefreshTopContainer");
        this._nReinforce_Index = -1;
    }

    private void Refresh()
    {
        this.SetBarrackInfo(this._dominion, this._dominion_data);
    }

    private void OnClickReinforceOK()
    {
        if (this._nReinforce_Index < 0)
            return;
        if (DataManager._player._gold < this.GetNeedGold(this._dominion.nBarrackLevel[this._nReinforce_Index]))
        {
            string title = DataManager.TEXT("Barrack");
            string info = string.Format(DataManager.TEXT("Not enough gold."), (object)this.GetNeedGold(this._dominion.nBarrackLevel[this._nReinforce_Index]));
            NGUIMessageBox.CreateMessageBox(title, info, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, (GameObject)null);
        }
        else
            MainController.dataMgr.SCV_ReqBarrackUpgrade(this._dominion._id, this._nReinforce_Index, new DataManager.HttpCallback(this.CallbackBarrackUpgrade));
    }

    public void CallbackBarrackUpgrade(WWWProxy wwwP)
    {
        // A transport error only logs, and an unfinished request returns silently; otherwise
        // result is parsed as an error code.
        if (wwwP.error != null)
        {
            DataManager.DebugLog("<color=red>CallbackBarrackUpgrade : Cannot Connect to Server</color>");
        }
        else
        {
            if (!wwwP.isDone)
                return;
            DataManager.DebugLog("CallbackBarrackUpgrade : " + wwwP.text);
            JSONNode jsonNode = JSON.Parse(wwwP.text);
            int num1 = int.Parse((string)jsonNode["result"]);
            DataManager.DebugLog("nValue : " + (object)num1);
            E_ERROR_TYPE num2 = (E_ERROR_TYPE)num1;
            if (num2 == E_ERROR_TYPE.SUCCESS)
            {
                // On success the first element of data holds barrackLevel and minusMoney as
                // strings, and each is parsed with int.Parse.
                JSONNode data = ((JSONArray)jsonNode["data"])[0];
                if (data == null)
                    return;
                JSONArray jsonArray = (JSONArray)data["barrackLevel"];
                int[] anBarrackLevel = new int[jsonArray.Count];
                for (int index = 0; index < jsonArray.Count; ++index)
                    anBarrackLevel[index] = int.Parse((string)jsonArray[index]);
                int nReduceGold = int.Parse((string)data["minusMoney"]);
                this.OnFinishedReinforce(anBarrackLevel, nReduceGold);
            }
            else
                NGUIMessageBox.CreateMessageBoxForNetworkError(num2, (string)null, (string)null, (GameObject)null);
        }
    }

    public void OnClickConfirm(GameObject rID)
    {
        NGUITools.DestroyImmediate(this.gameObject);
    }

    public void OnClickClose(GameObject rID)
    {
        this.OnClickConfirm(rID);
    }

    public void OnClickHelpBtn()
    {
        this.SendMessageUpwards("OnClickDominionHelpBtn", (object)"BARRACK");
    }
}
