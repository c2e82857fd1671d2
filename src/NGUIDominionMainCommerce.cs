/*
 * Drives the commerce panel of a dominion, where saved gold is collected and the store is
 * upgraded. SetInfo keeps the dominion records passed in and fills every label from DataManager
 * config values, so it must run before any click handler, since they all read m_Dominion. An
 * upgrade passes through a yes/no box, OnClickUpgradeOK, a server request and
 * CommerceUpgradeCallback, and OnFinishedUpgrade then updates local gold, level and capacity and
 * redraws this panel and its parents. Collecting and closing are handed to parent objects through
 * SendMessageUpwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// NGUI Dominion Main Commerce
/// </summary>
public class NGUIDominionMainCommerce : MonoBehaviour
{
    public UILabel noticeLabel;
    public UILabel upgradeLabel;
    public UILabel collectLabel;
    public UIButton upgradeButton;
    public UIButton collectButton;
    public UILabel upgradeButtonLabel;
    public UILabel descriptionLabel;

    protected stDominion m_Dominion;
    protected stDominionData m_DominionData;

    // Use this for initialization
    void Awake()
    {
        // Sends OnLocalize to this object and all its children once at creation;
        // DontRequireReceiver lets children without that handler be skipped without an error.
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    private int GetGainTime()
    {
        // Seconds between commerce gains, read from the config table; SetInfo formats it as
        // minutes and seconds.
        int ret = DataManager.GetETC("Dominion", "Commerce_CoolTime");
        return ret;
    }

    /// <summary>
    /// Gold per gain is the configured default plus the capital's commerce value times the
    /// per-point increase, floored. Example: default 100, increase 5 and commerce 3 give 115.
    /// </summary>
    private int GetCharge()
    {
        int ret = DataManager.GetETC("Dominion", "CommerceChargeDefault");
        int plus = DataManager.GetETC("Dominion", "CommerceChargeUp");
        int need = Mathf.FloorToInt(NGUIDominionCapitalReward.commerce * plus + ret);
        return need;
    }

    /// <summary>
    /// Cost of the next upgrade is 100 plus the current level times the configured step. Example:
    /// level 3 with step 50 costs 250. The confirm text and the gold check in OnClickUpgradeOK both
    /// use it.
    /// </summary>
    public int GetUpgradeGold(int level)
    {
        int plus = DataManager.GetETC("Dominion", "Commerce_UpgradeNeedGold");
        int need = 100 + level * plus;
        return need;
    }

    /// <summary>
    /// Looks up store capacity in the per-level config list, clamping the level to 1 through the
    /// list length. Level 0 reads the first entry, and a level past the table reads the last: list
    /// [500, 800, 1200] with level 5 returns 1200. It is static and needs no panel instance.
    /// </summary>
    public static int GetMaxStore(int level)
    {
        List<int> tax_levelup = DataManager.GetETC<int>("Dominion", "CommerceSaveUp");
        if (level < 1) level = 1;
        if (level > tax_levelup.Count) level = tax_levelup.Count;
        return tax_levelup[level - 1];
    }

    private int GetNeedRewardValue()
    {
        List<float> charge_plus = DataManager.GetETC<float>("Dominion", "CommerceChargeUp");
        float charge_ratio = 1f / charge_plus[0];
        int need = Mathf.CeilToInt(NGUIDominionCapitalReward.commerce / charge_ratio);
        int ret = Mathf.FloorToInt(need * charge_ratio) + 1;
        return ret;
    }

    public void SetInfo(stDominion dominion, stDominionData dominion_data)
    {
        m_Dominion = dominion;
        m_DominionData = dominion_data;

        // Minutes come from TotalMinutes and are not wrapped into hours, so 90 seconds shows 01:30
        // and 3700 seconds shows 61:40.
        System.TimeSpan date_time = System.TimeSpan.FromSeconds(GetGainTime());
        string cooltime = string.Format("{0:D2}:{1:D2}", (int)date_time.TotalMinutes, date_time.Seconds);
        string noticeText = string.Format(DataManager.TEXT("Get {0} Commerce Gold At Every {1}"), GetCharge().ToString(), cooltime);
        string upgradeText = string.Format(DataManager.TEXT("Lv.{0} Store : Max {1} Store"), m_Dominion.CommerceLevel, GetMaxStore(m_Dominion.CommerceLevel));
        string collectText = DataManager.TEXT("Saved gold") + " : " + string.Format("{0:n0}", m_Dominion.Commerce) + " / " + string.Format("{0:n0}", GetMaxStore(m_Dominion.CommerceLevel));
        noticeLabel.text = noticeText;
        upgradeLabel.text = upgradeText;
        collectLabel.text = collectText;

        int charge_up = DataManager.GetETC("Dominion", "CommerceChargeUp");
        descriptionLabel.text = string.Format(DataManager.TEXT("The Higher commerce value is obatained {0} tax value and collect time is shorter."), charge_up);

        // At or above the data's max level the upgrade button is disabled and relabelled;
        // OnClickUpgradeOK repeats this check before sending a request.
        if (m_Dominion.CommerceLevel >= m_DominionData.commerce_MaxLevel)
        {
            upgradeButton.isEnabled = false;
            upgradeButtonLabel.text = "[ff0000]" + DataManager.TEXT("MAX") + "[-]";
        }
        if (m_Dominion.Commerce <= 0)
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
        SendMessageUpwards("OnClickDominionMainCommerceClose");
    }

    /// <summary>
    /// This only asks for confirmation. The EventDelegate names OnClickUpgradeOK by string, so
    /// renaming that method breaks the Yes button.
    /// </summary>
    public void OnClickUpgrade(GameObject obj)
    {
        int need_gold = GetUpgradeGold(m_Dominion.CommerceLevel);

        string title_text = DataManager.TEXT("Farm");
        string message_text = string.Format(DataManager.TEXT("Are you sure want to upgrade commerce at {0} gold?"), need_gold);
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
        // The amount shown is the stored Commerce value; the actual collection is done by the
        // parent in OnProcessCollectGold.
        string message_text = string.Format(DataManager.TEXT("Are you sure want to collect {0} gold?"), m_Dominion.Commerce);
        NGUIMessageBox msg_box = NGUIMessageBox.CreateMessageBox(
            title_text
            , message_text
            , NGUIMessageBox.EMessageBoxType.eMBT_YESNO
        );
        msg_box.registerEvent(new EventDelegate(this, "OnClickCollectOK"), null);
    }

    /// <summary>
    /// Runs on Yes. Gold and max level are each checked before any request; a failure shows a
    /// confirm box and returns without a wait screen.
    /// </summary>
    public void OnClickUpgradeOK(GameObject obj)
    {
        int need_gold = GetUpgradeGold(m_Dominion.CommerceLevel);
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

        if (m_Dominion.CommerceLevel >= m_DominionData.commerce_MaxLevel)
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

        // The wait screen opened here is closed at the very start of CommerceUpgradeCallback, so
        // error and failure paths also release it.
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_ReqCommerceUpgrade(m_Dominion._id, CommerceUpgradeCallback);
    }

    public void OnClickCollectOK(GameObject obj)
    {
        // After the parent does the collection, this panel closes through the same path as the
        // close button.
        SendMessageUpwards("OnProcessCollectGold");
        OnClickClose(null);
    }

    public void CommerceUpgradeCallback(WWWProxy proxy)
    {
        NGUIWaitScreen.End();
        if (proxy.error != null)
        {
            DataManager.DebugLog("<color=red>CommerceUpgradeCallback : Cannot Connect to Server</color>");
            return;
        }
        if (proxy.isDone == true)
        {
            DataManager.DebugLog("CommerceUpgradeCallback : " + proxy.text);
            JSONNode result = JSON.Parse(proxy.text);
            // The result field must be numeric text, or int.Parse throws. The value is cast to
            // E_ERROR_TYPE, and any code other than SUCCESS shows the network error box.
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
                        // Only the first array element is read, for the new level and the gold the
                        // server charged.
                        JSONNode jData = jResult[0];
                        int commerce_level = jData["CommerceLevel"].AsInt;
                        int minusMoney = jData["minusMoney"].AsInt;
                        OnFinishedUpgrade(commerce_level, minusMoney);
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
        // Gold drops by the amount the server reports, not by GetUpgradeGold. Capacity is then
        // read again from the level table before this panel and its parents redraw.
        DataManager.myUserData.gold -= minusMoney;
        m_Dominion.CommerceLevel = result;
        int commerce_levelup = GetMaxStore(m_Dominion.CommerceLevel);
        m_Dominion.CommerceMax = commerce_levelup;
        Refresh();

        SendMessageUpwards("Refresh");
        SendMessageUpwards("RefreshTopContainer");
    }

    public void OnClickHelpBtn()
    {
        SendMessageUpwards("OnClickDominionHelpBtn", "COMMERCE");
    }
}
