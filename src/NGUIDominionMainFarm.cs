/*
 * Drives the farm panel of a dominion, where saved rice is collected and the store is upgraded. It
 * also shows the progress of NGUIDominionCapitalReward.farm toward its next step. SetInfo keeps
 * the dominion records and fills the labels and progress bar from DataManager config values; every
 * click handler reads those records, so SetInfo must run first. An upgrade passes through a yes/no
 * box, gold and level checks, a server request and FarmUpgradeCallback. OnFinishedUpgrade then
 * updates local gold, level and capacity and redraws this panel and its parents. Harvest and close
 * are left to parent objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// NGUI Dominion Main Farm
/// </summary>
public class NGUIDominionMainFarm : MonoBehaviour
{
    private const int _onceMaxAmountOfMovingEach = 3600;

    public UILabel noticeLabel;
    public UILabel upgradeLabel;
    public UILabel collectLabel;
    public UIButton upgradeButton;
    public UIButton collectButton;
    public UILabel upgradeButtonLabel;
    public UILabel descriptionLabel;
    public UIProgressBar progressBar;
    public UILabel progressLabel;
    public UILabel collectCountLabel;

    protected stDominion m_Dominion;
    protected stDominionData m_DominionData;

    // Use this for initialization
    void Awake()
    {
        // OnLocalize reaches this object and every child once, and children without a handler are
        // allowed.
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);        
    }

    private int GetGainTime()
    {
        // Seconds between rice gains, read from the config table.
        int ret = DataManager.GetETC("Dominion", "Farm_CoolTime");
        return ret;
    }

    /// <summary>
    /// Rice per gain is the configured default plus the floor of the farm value times the first
    /// increase entry. Example: default 10, increase 1.5 and farm 3 give floor(14.5) = 14.
    /// </summary>
    private int GetCharge()
    {
        int ret = DataManager.GetETC("Dominion", "FarmChargeDefault");
        List<float> rice_plus = DataManager.GetETC<float>("Dominion", "FarmChargeUp");
        int need = Mathf.FloorToInt(NGUIDominionCapitalReward.farm * rice_plus[0] + ret);
        return need;
    }

    /// <summary>
    /// Cost is 100 plus the level times the configured step, so level 2 with step 40 costs 180. The
    /// confirm text and the gold check both call it.
    /// </summary>
    public int GetUpgradeGold(int level)
    {
        int plus = DataManager.GetETC("Dominion", "Farm_UpgradeNeedGold");
        int need = 100 + level * plus;
        return need;
    }

    /// <summary>
    /// Capacity by level comes from the FarmSaveUp list, with the level clamped to 1 through the
    /// list length. Level 0 reads the first entry, and a level past the table reads the last. It is
    /// static, so it works without a panel instance.
    /// </summary>
    public static int GetMaxStore(int level)
    {
        List<int> rice_levelup = DataManager.GetETC<int>("Dominion", "FarmSaveUp");
        if (level < 1) level = 1;
        if (level > rice_levelup.Count) level = rice_levelup.Count;
        return rice_levelup[level - 1];
    }

    /// <summary>
    /// The threshold rounds the farm value up to a whole number of increase units with ceiling,
    /// converts it back with floor, and then adds one.
    /// </summary>
    private int GetNeedRewardValue()
    {
        List<float> rice_plus = DataManager.GetETC<float>("Dominion", "FarmChargeUp");
        float rice_ratio = 1f / rice_plus[0];
        int need = Mathf.CeilToInt(NGUIDominionCapitalReward.farm / rice_ratio);
        // As in commerce, one is added. Example: ratio 0.5, farm 3 gives need 6 and a result
        // of 4.
        int ret = Mathf.FloorToInt(need * rice_ratio) + 1;
        return ret;
    }

    public void SetInfo(stDominion dominion, stDominionData dominion_data)
    {
        m_Dominion = dominion;
        m_DominionData = dominion_data;

        System.TimeSpan date_time = System.TimeSpan.FromSeconds(GetGainTime());
        // Minutes come from TotalMinutes and are not wrapped into hours, so 3700 seconds shows
        // 61:40.
        string cooltime = string.Format("{0:D2}:{1:D2}", (int)date_time.TotalMinutes, date_time.Seconds);

        string noticeText = string.Format(DataManager.TEXT("Get {0} Rice At Every {1}"), GetCharge().ToString(), cooltime);
        string upgradeText = string.Format(DataManager.TEXT("Lv.{0} Store : Max {1} Store"), m_Dominion.FarmLevel, GetMaxStore(m_Dominion.FarmLevel));
        string collectText = DataManager.TEXT("Saved rice") + " : " + string.Format("{0:n0}", m_Dominion.Farm) + " / " + string.Format("{0:n0}", GetMaxStore(m_Dominion.FarmLevel));
        noticeLabel.text = noticeText;
        upgradeLabel.text = upgradeText;
        collectLabel.text = collectText;
        descriptionLabel.text = DataManager.TEXT("The Higher farm value is obtained rice value and harvest time is shorter.");
        collectCountLabel.text = "+1";
        // The bar fill is the farm value over the threshold; with the example under
        // GetNeedRewardValue, farm 3 over 4 fills 0.75 and the label reads 3/4.
        progressBar.value = (float)((NGUIDominionCapitalReward.farm)) / (float)(GetNeedRewardValue());
        progressLabel.text = string.Format("{0}/{1}", NGUIDominionCapitalReward.farm, GetNeedRewardValue());

        // At max level the button is disabled here, and OnClickUpgradeOK checks again before
        // sending.
        if (m_Dominion.FarmLevel >= m_DominionData.farm_MaxLevel)
        {
            upgradeButton.isEnabled = false;
            upgradeButtonLabel.text = "[ff0000]" + DataManager.TEXT("MAX") + "[-]";
        }
        if (m_Dominion.Farm <= 0)
        {
            collectButton.isEnabled = false;
        }
    }

    private void Refresh()
    {
        SetInfo(m_Dominion, m_DominionData);
    }

    public void OnClickClose(GameObject obj)
    {
        OnClickConfirm(null);
    }

    public void OnClickConfirm(GameObject obj)
    {
        SendMessageUpwards("OnClickDominionMainFarmClose");
    }

    /// <summary>
    /// This only asks for confirmation. Yes calls OnClickUpgradeOK through its name in the
    /// EventDelegate string, so that name must stay in step.
    /// </summary>
    public void OnClickUpgrade(GameObject obj)
    {
        int need_gold = GetUpgradeGold(m_Dominion.FarmLevel);

        string title_text = DataManager.TEXT("Farm");
        string message_text = string.Format(DataManager.TEXT("Are you sure want to upgrade farm at {0} gold?"), need_gold);
        NGUIMessageBox msg_box = NGUIMessageBox.CreateMessageBox(
            title_text
            , message_text
            , NGUIMessageBox.EMessageBoxType.eMBT_YESNO
        );
        msg_box.registerEvent(new EventDelegate(this, "OnClickUpgradeOK"), null);
    }

    public void OnClickCollect(GameObject obj)
    {
        string title_text = DataManager.TEXT("Farm");
        // The amount shown is the stored Farm value; the harvest itself happens in the parent's
        // OnProcessHarvestFarm.
        string message_text = string.Format(DataManager.TEXT("Are you sure want to collect {0} rice?"), m_Dominion.Farm);
        NGUIMessageBox msg_box = NGUIMessageBox.CreateMessageBox(
            title_text
            , message_text
            , NGUIMessageBox.EMessageBoxType.eMBT_YESNO
        );
        msg_box.registerEvent(new EventDelegate(this, "OnClickCollectOK"), null);
    }

    /// <summary>
    /// Each failed check shows a confirm box and returns before any request or wait screen.
    /// </summary>
    public void OnClickUpgradeOK(GameObject obj)
    {
        int need_gold = GetUpgradeGold(m_Dominion.FarmLevel);
        if (DataManager.myUserData.gold < need_gold)
        {
            string title_text_gold = DataManager.TEXT("Farm");
            string message_text_gold = DataManager.TEXT("Not enough gold.");
            NGUIMessageBox.CreateMessageBox(
                title_text_gold
                , message_text_gold
                , NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM
            );
            return;
        }

        if (m_Dominion.FarmLevel >= m_DominionData.farm_MaxLevel)
        {
            string title_text_max = DataManager.TEXT("Farm");
            string message_text_max = DataManager.TEXT("Already Max Level");
            NGUIMessageBox.CreateMessageBox(
                title_text_max
                , message_text_max
                , NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM
            );
            return;
        }

        // The wait screen begun here is ended first thing in FarmUpgradeCallback, so error paths
        // also release it.
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_ReqFarmUpgrade(m_Dominion._id, FarmUpgradeCallback);
    }

    public void OnClickCollectOK(GameObject obj)
    {
        SendMessageUpwards("OnProcessHarvestFarm");
        OnClickClose(null);
    }

    public void FarmUpgradeCallback(WWWProxy proxy)
    {
        NGUIWaitScreen.End();
        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>FarmUpgradeCallback : Cannot Connect to Server</color>");
            return;
        }
        if (proxy.isDone == true)
        {
            DataManager.DebugLog("FarmUpgradeCallback : " + proxy.text);
            JSONNode result = JSON.Parse(proxy.text);
            // The result field must be numeric text, or int.Parse throws. Any code other than
            // SUCCESS shows the network error box; on success only the first data element is read,
            // for the new level and the gold charged.
            int nValue = int.Parse(result["result"]);
            DataManager.DebugLog("nValue : " + nValue);
            E_ERROR_TYPE e_Type = (E_ERROR_TYPE)nValue;
            if (e_Type == E_ERROR_TYPE.SUCCESS)
            {
                JSONNode data = result["data"];
                if (data != null)
                {
                    JSONArray jResult = data.AsArray;
                    if (jResult != null)
                    {
                        JSONNode jData = jResult[0];
                        int farm_level = jData["FarmLevel"].AsInt;
                        int minusMoney = jData["minusMoney"].AsInt;
                        OnFinishedUpgrade(farm_level, minusMoney);
                    }
                }
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(e_Type);
            }
        }
    }

    private void OnFinishedUpgrade(int result, int minusMoney)
    {
        // Local gold drops by the server's minusMoney rather than a locally computed cost. FarmMax
        // is then read again from the level table before this panel and its parents redraw.
        DataManager.myUserData.gold -= minusMoney;
        m_Dominion.FarmLevel = result;
        int farm_levelup = GetMaxStore(m_Dominion.FarmLevel);
        m_Dominion.FarmMax = farm_levelup;
        Refresh();

        SendMessageUpwards("Refresh");
        SendMessageUpwards("RefreshTopContainer");        
    }

    public void OnClickHelpBtn()
    {
        SendMessageUpwards("OnClickDominionHelpBtn", "FARM");
    }
}
