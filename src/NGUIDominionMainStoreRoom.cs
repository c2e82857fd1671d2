/*
 * Shows a dominion's tax store room: its level and capacity, the tax waiting to be collected, and
 * a sorted list of where that tax came from. SetStoreRoomInfo reads the capital's stored tax and
 * the tax entries of every land in DataManager.instance.arDominionLands; Refresh reruns it after
 * local state changes. Upgrading and collecting each go through a yes/no box, then a server
 * request behind a wait screen. Collecting first refetches the dominion list to detect looted tax
 * before withdrawing. On success the local gold, level and tax fields are updated, the view is
 * rebuilt, and parents are told to refresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NGUIDominionMainStoreRoom : MonoBehaviour
{
    private const int BaseUpgradeGold = 100;
    private const int BaseMaxTaxStore = 400;

    public UILabel noticeLabel;     // 공지사항 : Tax Rate

    public UILabel upgradeLabel;        // Lv.  Store : Max  Store
    public UILabel savedTaxLabel;       // Saved Tax :   /

    public UIButton upgradeButton;
    public UIButton collectButton;

    public AdvenceListContent scrollViewContent;

    protected stDominion selectedDominion;
    protected stDominionData selectedDominionData;
    protected int totalTax;

    /// <summary>
    /// Comparison for the list: the capital row sorts ahead of everything, then rows go by tax from
    /// highest to lowest, e.g. land rows of 50 and 200 end up as 200 then 50. SetStoreRoomInfo adds
    /// at most one capital row, so two capital rows are never compared.
    /// </summary>
    public static int SortRoomItem(object left, object right)
    {
        NGUIDominionMainStoreRoomItemData leftItemData = (NGUIDominionMainStoreRoomItemData)left;
        NGUIDominionMainStoreRoomItemData rightItemData = (NGUIDominionMainStoreRoomItemData)right;

        if(leftItemData.bCapital == true) return -1;    // capital first order
        if (rightItemData.bCapital == true) return 1;    // capital first order

        return -1 * leftItemData.nTax.CompareTo(rightItemData.nTax);    // 세금 높은 순서대로
    }

    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    public void SetStoreRoomInfo(stDominion selectedDominion, stDominionData selectedDominionData)
    {
        this.selectedDominion = selectedDominion;
        this.selectedDominionData = selectedDominionData;

        string topText = string.Format(DataManager.TEXT("Lv.{0} Store : Max {1} Store"),
                                            this.selectedDominion.nStoreRoomLevel,
                                            String.Format("{0:n0}", this.selectedDominion.nMaxTax) + " " + DataManager.TEXT("Gold"));

        // Total waiting tax is the capital's stored sum plus every land's tax entries, floored at
        // zero; e.g. 300 stored plus land entries of 50 and 120 gives 470, shown as 470 / max.
        totalTax = this.selectedDominion.nTaxSum;

        for(int i = 0; i < DataManager.instance.arDominionLands.Count; ++i)
        {
            stDominionLand dominionLand = (stDominionLand)DataManager.instance.arDominionLands[i];

            for(int j = 0; j < dominionLand.Tax.Count; ++j)
            {
                totalTax += dominionLand.Tax[j].nVal;
            }
        }

        if (totalTax < 0)
            totalTax = 0;

        string criminalTopText = DataManager.TEXT("Saved Tax") + " : " +
                                string.Format("{0:n0}", totalTax) +
                                " / " +
                                String.Format("{0:n0}", this.selectedDominion.nMaxTax) + " " +
                                DataManager.TEXT("Gold");

        upgradeLabel.text = topText;
        savedTaxLabel.text = criminalTopText;

        // Collect is disabled by the capital's own sum alone, even when lands hold tax.
        if (this.selectedDominion.nStoreRoomLevel >= this.selectedDominionData.MaxStoreroomLv)
            upgradeButton.isEnabled = false;

        if (this.selectedDominion.nTaxSum <= 0)
            collectButton.isEnabled = false;

        // 실제 창고에 금화
        List<object> dataList = new List<object>();
        NGUIDominionMainStoreRoomItemData itemData = new NGUIDominionMainStoreRoomItemData();

        itemData.bCapital = true;
        itemData.nTax = selectedDominion.nTaxSum;
        itemData.strAdjutantName = string.Empty;

        // The capital row appears only when it holds tax, while land rows are listed even at zero.
        if (itemData.nTax > 0)
            dataList.Add(itemData);

        // 각 영토마다 보내오는 금화
        for (int i = 0; i < DataManager.instance.arDominionLands.Count; ++i)
        {
            stDominionLand dominionLand = (stDominionLand)DataManager.instance.arDominionLands[i];
            stDominionLandData dominionLandData;

            // Lands without static data are left out of the list, though their tax is still
            // counted in the total above.
            if (DataManager.GetDominionLandData(dominionLand.nLandIndex, out dominionLandData) == false)
                continue;

            for (int j = 0; j < dominionLand.Tax.Count; ++j)
            {
                var stTaxInfo = dominionLand.Tax[j];
                itemData = new NGUIDominionMainStoreRoomItemData();

                itemData.bCapital = false;
                itemData.nTax = stTaxInfo.nVal;
                itemData.strAdjutantName = stTaxInfo.strAdjName;
                itemData.strDominionLandName = dominionLandData.landName;

                dataList.Add(itemData);
            }
        }

        dataList.Sort(SortRoomItem);

        scrollViewContent.setData(dataList, false, true);
    }

    private void Refresh()
    {
        SetStoreRoomInfo(selectedDominion, selectedDominionData);
    }        

    public void OnClickClose(GameObject go)
    {
        OnClickConfirm(null);
    }

    public void OnClickConfirm(GameObject go)
    {
        // OnClickClose also ends here, so both buttons remove the panel at once with
        // DestroyImmediate.
        NGUITools.DestroyImmediate(this.gameObject);
    }

    public int GetUpgradeGold(int level)
    {
        // Cost grows linearly with level from a base of 100, e.g. level 2 with a configured step
        // of 50 costs 100 + 2 × 50 = 200 gold.
        int needGold = BaseUpgradeGold + (level * DataManager.GetETC("Dominion", "Storeroom_UpgradeNeedGold"));        
        return needGold;
    }

    public int GetMaxTax(int level)
    {
        // Capacity is the configured default plus the configured step per level, e.g. a default of
        // 400 and a step of 100 at level 3 give 700.
        return DataManager.GetETC("Dominion", "Storeroom_SaveDefault") + (DataManager.GetETC("Dominion", "Storeroom_UpgradeMax") * level);
    }

    public void OnClickUpgrade(GameObject go)
    {
        // 강화, 업그레이드

        int needGold = GetUpgradeGold(selectedDominion.nStoreRoomLevel);
        var title = DataManager.TEXT("Store Room");
        var text = string.Format(DataManager.TEXT("Are you sure want to upgrade store at {0} gold?"), needGold);

        var alert = NGUIMessageBox.CreateMessageBox(title, text, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
        // The Yes button reaches OnClickUpgradeOK by its name as a string, so renaming that method
        // breaks the confirmation.
        alert.registerEvent(new EventDelegate(this, "OnClickUpgradeOK"), null, null, null);
    }

    public void OnClickCollect(GameObject go)
    {
        // Recomputes the total the same way as SetStoreRoomInfo; OnFinishedCollect later compares
        // this stored value against capacity.
        totalTax = selectedDominion.nTaxSum;

        for (int i = 0; i < DataManager.instance.arDominionLands.Count; ++i)
        {
            stDominionLand dominionLand = (stDominionLand)DataManager.instance.arDominionLands[i];

            for (int j = 0; j < dominionLand.Tax.Count; ++j)
            {
                totalTax += dominionLand.Tax[j].nVal;
            }
        }

        if (totalTax < 0)
            totalTax = 0;

        var title = DataManager.TEXT("Store Room");
        var text = string.Format(DataManager.TEXT("Are you sure want to withdraw {0} gold?"), this.totalTax);

        var alert = NGUIMessageBox.CreateMessageBox(title, text, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
        alert.registerEvent(new EventDelegate(this, "OnClickCollectOK"), null, null, null);
    }

    public void OnClickUpgradeOK(GameObject go)
    {
        int needGold = GetUpgradeGold(selectedDominion.nStoreRoomLevel);

        // Gold is checked before the level cap, so a player short of gold sees that message even
        // at max level; only when both checks pass is the upgrade sent.
        if (DataManager.instance.nGold < needGold)
        {
            var title = DataManager.TEXT("Store Room");
            var text = DataManager.TEXT("Not enough gold.");

            NGUIMessageBox.CreateMessageBox(title, text, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
        }
        else if (selectedDominion.nStoreRoomLevel >= selectedDominionData.MaxStoreroomLv)
        {
            var title = DataManager.TEXT("Store Room");
            var text = DataManager.TEXT("Already Max Level");

            NGUIMessageBox.CreateMessageBox(title, text, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
        }
        else
        {
            // upgrade
            NGUIWaitScreen.Begin(true);
            MainController.dataMgr.SCV_ReqStoreroomUpgrade(selectedDominion._id, StoreroomUpgradeCallback);
        }
    }

    public void OnClickCollectOK(GameObject go)
    {
        // 영지 정보 갱신 후 세금 징수
        NGUIWaitScreen.Begin(true);
        // Fetches a fresh dominion list first so the capital's current tax can be compared with
        // the cached one before withdrawing.
        MainController.dataMgr.SCV_ReqDominionList(DominionListCallback);
    }

    public void OnClickCollectFinishedOK()
    {
        // 세금 징수
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_ReqWithdrawTax(this.selectedDominion._id, WithdrawTaxCallback);
    }

    /// <summary>
    /// The withdraw request that follows begins its own wait screen.
    /// </summary>
    public void DominionListCallback(WWWProxy www)
    {
        NGUIWaitScreen.End();

        if (www.error != null)
        {
            DataManager.DebugLog("<color=red>DominionListCallback : Cannot Connect to Server</color>");
            return;
        }

        if (www.isDone)
        {
            DataManager.DebugLog("DominionListCallback : " + www.text);
            SimpleJSON.JSONNode curJSON = SimpleJSON.JSON.Parse(www.text);
            int nValue = int.Parse(curJSON["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE eErrCode = (E_ERROR_TYPE)nValue;

            if (eErrCode == E_ERROR_TYPE.SUCCESS)
            {                
                bool bAlert = false;

                stDominion dominion = new stDominion();
                // The freshly parsed capital is used only for this comparison; selectedDominion
                // itself is not updated from it.
                dominion.ParseSCV(curJSON["capital"]);

                // A capital sum smaller than the cached one means tax was lost since the view was
                // built; the player must confirm, and the box quotes only the fresh capital sum,
                // not land tax.
                if (dominion.nTaxSum < this.selectedDominion.nTaxSum)
                {
                    bAlert = true;

                    var title = DataManager.TEXT("Store Room");
                    var text = DataManager.TEXT("You've been the looting.") + "\n" +
                                     string.Format(DataManager.TEXT("Are you sure want to withdraw {0} gold?"), dominion.nTaxSum);

                    var alert = NGUIMessageBox.CreateMessageBox(title, text, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
                    alert.registerEvent(new EventDelegate(this, "OnClickCollectFinishedOK"), null, null, null);
                }
                else
                {
                    bAlert = true;
                    OnClickCollectFinishedOK();
                    // 세금 징수
                }

                if (!bAlert)
                {
                    // 세금 징수
                    OnClickCollectFinishedOK();
                }
            }
            else if (eErrCode == E_ERROR_TYPE.NO_MY_DOMINION_INFO)
            {
                // When the server reports no own dominion info, the withdraw is still requested.
                OnClickCollectFinishedOK();
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(eErrCode);
            }
        }
    }

    public void StoreroomUpgradeCallback(WWWProxy www)
    {
        NGUIWaitScreen.End();

        if (www.error != null)
        {
            DataManager.DebugLog("<color=red>StoreroomUpgradeCallback : Cannot Connect to Server</color>");
            return;
        }

        if (www.isDone)
        {
            DataManager.DebugLog("StoreroomUpgradeCallback : " + www.text);
            SimpleJSON.JSONNode curJSON = SimpleJSON.JSON.Parse(www.text);
            int nValue = int.Parse(curJSON["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE eErrCode = (E_ERROR_TYPE)nValue;

            if (eErrCode == E_ERROR_TYPE.SUCCESS)
            {
                // On success the level and gold are changed locally rather than read from the
                // reply.
                OnFinishedUpgrade();
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(eErrCode);
            }
        }
    }

    public void WithdrawTaxCallback(WWWProxy www)
    {
        NGUIWaitScreen.End();

        if (www.error != null)
        {
            DataManager.DebugLog("<color=red>WithdrawTaxCallback : Cannot Connect to Server</color>");
            return;
        }

        if (www.isDone)
        {
            DataManager.DebugLog("WithdrawTaxCallback : " + www.text);
            SimpleJSON.JSONNode curJSON = SimpleJSON.JSON.Parse(www.text);
            int nValue = int.Parse(curJSON["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE eErrCode = (E_ERROR_TYPE)nValue;

            if (eErrCode == E_ERROR_TYPE.SUCCESS)
            {
                int nTax = int.Parse(curJSON["taxSum"]);
                // The gold value is the player's new total from the server and replaces the local
                // value in OnFinishedCollect.
                int nGold = int.Parse(curJSON["gold"]);

                DataManager.DebugLog("[WithdrawTaxCallback] tax = " + nTax + ", gold = " + nGold);

                OnFinishedCollect(nTax, nGold);
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(eErrCode);
            }
        }
    }

    private void OnFinishedUpgrade()
    {
        // The cost is taken from the level before it is raised, so it matches the price quoted in
        // the confirmation box.
        int needGold = GetUpgradeGold(selectedDominion.nStoreRoomLevel);

        DataManager.instance.nGold -= needGold;
        selectedDominion.nStoreRoomLevel += 1;

        int nTaxMax = GetMaxTax(selectedDominion.nStoreRoomLevel);
        selectedDominion.nMaxTax = nTaxMax;

        Refresh();

        // Parents receive Refresh and RefreshTopContainer by name; with no options passed, a
        // missing receiver logs an error.
        SendMessageUpwards("Refresh");
        // top banner
        SendMessageUpwards("RefreshTopContainer");
    }

    private void OnFinishedCollect(int nTax, int nGold)
    {
        // Uses the total from OnClickCollect, and anything over capacity is reported, e.g. a total
        // of 470 with a capacity of 400 reports 70.
        if (totalTax > selectedDominion.nMaxTax)
        {
            var title = DataManager.TEXT("Store Room");
            var text = string.Format(DataManager.TEXT("The maximum storage capacity is insufficient and sent {0} gold each turn of the dominon."), totalTax - selectedDominion.nMaxTax);

            NGUIMessageBox.CreateMessageBox(title, text, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
        }

        DataManager.instance.nGold = nGold;
        // After a successful withdraw, the capital sum and every land's tax list are emptied
        // locally before the view is rebuilt.
        selectedDominion.nTaxSum = 0;

        foreach (stDominionLand item in DataManager.instance.arDominionLands)
        {
            if (item.Tax.Count > 0)
                item.Tax.Clear();
        }

        Refresh();

        SendMessageUpwards("Refresh");
        // top banner
        SendMessageUpwards("RefreshTopContainer");
    }

    public void OnClickHelpBtn()
    {
        // Asks a parent to open help for the STOREROOM topic.
        SendMessageUpwards("OnClickDominionHelpBtn", "STOREROOM");
    }
}
