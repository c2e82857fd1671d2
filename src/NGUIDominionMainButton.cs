/*
 * Drives one of eight dominion structure buttons, selected by index 0–7. SetInfo labels the
 * button, loads a reward icon for indices 5–7, and locks it when the player is below the
 * configured entrance level. Each frame, Update shows a countdown or a completion text for school,
 * farm, forge and commerce, and for the last three it asks an ancestor to run a check once the
 * timer passes. The refresh methods enable the name button and collect icon from the static
 * recent-reward amounts in NGUIDominionCapitalReward, and ShowRewardCound animates a collected
 * amount.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGUIDominionMainButton : MonoBehaviour
{
    public UILabel nameLabel;
    public UITexture timeTexture;
    public UILabel timeLabel;
    public UIButton nameButton;
    public UITexture rewardTexture;
    public UILabel reawrdLabel;
    public UITexture exclamTexture;
    public UITexture lvLimitTexture;
    public UILabel lvLimitLabel;
    /// <summary>
    /// Click callbacks that receive the button index. SetInfo stores them only for an unlocked
    /// structure, so on a locked one both stay null and clicks do nothing.
    /// </summary>
    protected NGUIDominionMainButton.OnClickByOffice onClickByOffice;
    protected NGUIDominionMainButton.OnClickByOffice onClickByOfficeIcons;
    protected Vector3 _reawrlLabelOriPos;
    protected int _nButtonIndex;
    protected stDominion _dominion;
    /// <summary>
    /// Set true by SetInfo when the player is under the entrance level; SetInfo never sets it back
    /// to false.
    /// </summary>
    protected bool _bIsStructureLocked;
    /// <summary>
    /// Entrance level per structure index, loaded from config on the first SetInfo and reused
    /// afterwards; it must hold an entry for every index passed in.
    /// </summary>
    protected List<int> _lOpenStructureLevel = new List<int>();

    public void SetInfo(int nIndex, stDominion _stDominion, NGUIDominionMainButton.OnClickByOffice _onClickByOffice, NGUIDominionMainButton.OnClickByOffice _onClickByOfficeIcons)
    {
        this._nButtonIndex = nIndex;
        this._dominion = _stDominion;
        string str = string.Empty;
        if (nIndex == 0)
            str = DataManager.TEXT("Whitehall_Vertical");
        else if (nIndex == 1)
            str = DataManager.TEXT("Barrack_Vertical");
        else if (nIndex == 2)
            str = DataManager.TEXT("Tavern_Vertical");
        else if (nIndex == 3)
            str = DataManager.TEXT("StoreRoom_Vertical");
        else if (nIndex == 4)
            str = DataManager.TEXT("School_Vertical");
        else if (nIndex == 5)
        {
            str = DataManager.TEXT("Farm_Vertical");
            this.rewardTexture.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Dominion_Farm_Icon");
        }
        else if (nIndex == 6)
        {
            str = DataManager.TEXT("Forge_Vertical");
            this.rewardTexture.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Dominion_Forge_Icon");
        }
        else if (nIndex == 7)
        {
            str = DataManager.TEXT("Commerce_Vertical");
            this.rewardTexture.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Dominion_Commerce_Icon");
        }
        if (this._lOpenStructureLevel.Count == 0)
            this._lOpenStructureLevel = DataManager.GetETC<int>("Dominion", "StructureEntranceLevel");
        int index = this._lOpenStructureLevel[nIndex];
        // When lvLimitTexture or nameLabel is unassigned, neither branch runs: the name is not
        // written, no lock is applied and no callbacks are stored.
        if ((UnityEngine.Object)this.lvLimitTexture != (UnityEngine.Object)null && (UnityEngine.Object)this.nameLabel != (UnityEngine.Object)null)
        {
            // Example: with an entrance level of 20 and a player at level 15, the button locks and
            // shows "Lv 20" followed by the localized suffix.
            if (DataManager._player._level < index)
            {
                this._bIsStructureLocked = true;
                NGUITools.SetActive(this.lvLimitTexture.gameObject, true);
                NGUITools.SetActive(this.exclamTexture.gameObject, false);
                this.lvLimitLabel.text = "Lv " + index.ToString() + DataManager.TEXT("KaKaoDominionEnterLimit");
                this.nameLabel.text = str;
            }
            else
            {
                NGUITools.SetActive(this.lvLimitTexture.gameObject, false);
                this.nameLabel.text = str;
                this.onClickByOffice = _onClickByOffice;
                this.onClickByOfficeIcons = _onClickByOfficeIcons;
                NGUITools.SetActive(this.exclamTexture.gameObject, false);
                // Alpha 0 keeps the reward label invisible until ShowRewardCound snaps it opaque.
                this.reawrdLabel.color = new Color(1f, 1f, 1f, 0.0f);
            }
        }
    }

    public void EnableExclam(bool bChk)
    {
        if (!((UnityEngine.Object)this.exclamTexture != (UnityEngine.Object)null))
            return;
        // A locked structure never shows the exclamation mark, whatever bChk says.
        if (this._bIsStructureLocked)
            NGUITools.SetActive(this.exclamTexture.gameObject, false);
        else
            NGUITools.SetActive(this.exclamTexture.gameObject, bChk);
    }

    private void Update()
    {
        if (this._dominion == null)
            return;
        // A locked button hides every status widget on each frame.
        if (this._bIsStructureLocked)
        {
            NGUITools.SetActive(this.reawrdLabel.gameObject, false);
            NGUITools.SetActive(this.timeLabel.gameObject, false);
            NGUITools.SetActive(this.timeTexture.gameObject, false);
            NGUITools.SetActive(this.timeTexture.gameObject, false);
            NGUITools.SetActive(this.rewardTexture.gameObject, false);
            NGUITools.SetActive(this.exclamTexture.gameObject, false);
        }
        else
        {
            if (this._nButtonIndex == 5)
            {
                // With no recent farm reward, the label is left as RefreshDominionReward wrote it.
                if (NGUIDominionCapitalReward._nFarmRewardRecentAmount <= 0)
                    return;
                // A full store shows the completion text; otherwise the label counts down to 30
                // seconds after FarmCheckTime, converted to local time.
                if (NGUIDominionMainFarm.GetMaxStore(this._dominion._Level) == this._dominion.Farm)
                    this.timeLabel.text = DataManager.TEXT("Farm Complete");
                else
                {
                    System.TimeSpan timeSpan = this._dominion.FarmCheckTime.ToLocalTime().AddSeconds(30.0).Subtract(DataManager.dtNow);
                    // Only the Hours, Minutes and Seconds parts are shown, so 25 hours reads
                    // 01:00:00. Mathf.Abs keeps an overdue span positive, so 5 seconds late reads
                    // 00:00:05.
                    this.timeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", (object)Mathf.Abs(timeSpan.Hours), (object)Mathf.Abs(timeSpan.Minutes), (object)Mathf.Abs(timeSpan.Seconds));
                    // Once that moment has passed, the ancestor is asked to run the farm check,
                    // but not while DominionMainScene.isCheckingFarm is true.
                    if (timeSpan.TotalSeconds < 0.0 && !DominionMainScene.isCheckingFarm)
                        this.SendMessageUpwards("OnProcessFarmCheckTime");
                }
            }
            else if (this._nButtonIndex == 7)
            {
                if (NGUIDominionCapitalReward._nCommerceRewardRecentAmount <= 0)
                    return;
                if (NGUIDominionMainCommerce.GetMaxStore(this._dominion._Level) == this._dominion.Commerce)
                    this.timeLabel.text = DataManager.TEXT("Commerce Complete");
                else
                {
                    // Same countdown as the farm branch, keyed to CommerceCheckTime and
                    // isCheckingCommerce.
                    System.TimeSpan timeSpan = this._dominion.CommerceCheckTime.ToLocalTime().AddSeconds(30.0).Subtract(DataManager.dtNow);
                    this.timeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", (object)Mathf.Abs(timeSpan.Hours), (object)Mathf.Abs(timeSpan.Minutes), (object)Mathf.Abs(timeSpan.Seconds));
                    if (timeSpan.TotalSeconds < 0.0 && !DominionMainScene.isCheckingCommerce)
                        this.SendMessageUpwards("OnProcessCommerceCheckTime");
                }
            }
            else if (this._nButtonIndex == 6)
            {
                if (NGUIDominionCapitalReward._nForgingRewardRecentAmount <= 0)
                    return;
                // Forge compares ForgeCount with the max store for ForgeLevel rather than _Level,
                // then counts down to ForgeCompleteTime and uses isCheckingForge.
                if (NGUIDominionMainForge.GetMaxStore(this._dominion.ForgeLevel) == this._dominion.ForgeCount)
                {
                    this.timeLabel.text = DataManager.TEXT("Forge Complete");
                }
                else
                {
                    System.TimeSpan timeSpan = this._dominion.ForgeCompleteTime.ToLocalTime().AddSeconds(30.0).Subtract(DataManager.dtNow);
                    this.timeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", (object)Mathf.Abs(timeSpan.Hours), (object)Mathf.Abs(timeSpan.Minutes), (object)Mathf.Abs(timeSpan.Seconds));
                    if (timeSpan.TotalSeconds < 0.0 && !DominionMainScene.isCheckingForge)
                        this.SendMessageUpwards("OnProcessForgeCheckTime");
                }
            }
            else
            {
                // Indices 0–3 end here; the school button runs only while a recent book reward
                // exists.
                if (this._nButtonIndex != 4 || NGUIDominionCapitalReward._nBookRewardRecentAmount <= 0)
                    return;
                // Finds the earliest _NextCompleteTime among village entries with a real key, and
                // separately among dorm entries when _Dorm exists; MaxValue means none was found.
                System.DateTime dateTime1 = System.DateTime.MaxValue;
                for (int index = 0; index < this._dominion._Vilage.Length; ++index)
                {
                    if (!string.IsNullOrEmpty(this._dominion._Vilage[index]._Key) && !(this._dominion._Vilage[index]._Key == "null"))
                        dateTime1 = dateTime1 >= this._dominion._Vilage[index]._NextCompleteTime ? this._dominion._Vilage[index]._NextCompleteTime : dateTime1;
                }
                System.DateTime dateTime2 = System.DateTime.MaxValue;
                if (this._dominion._Dorm != null)
                {
                    for (int index = 0; index < this._dominion._Dorm.Length; ++index)
                    {
                        if (!string.IsNullOrEmpty(this._dominion._Dorm[index]._Key) && !(this._dominion._Dorm[index]._Key == "null"))
                            dateTime2 = dateTime2 >= this._dominion._Dorm[index]._NextCompleteTime ? this._dominion._Dorm[index]._NextCompleteTime : dateTime2;
                    }
                }
                if (dateTime1 == System.DateTime.MaxValue && dateTime2 == System.DateTime.MaxValue)
                {
                    NGUITools.SetActive(this.timeTexture.gameObject, false);
                }
                else
                {
                    // The sooner of the two times is used. Unlike the other branches there is no
                    // 30-second offset and no check is requested; the label simply switches to the
                    // completion text at or after that time.
                    System.DateTime dateTime3 = dateTime1 > dateTime2 ? dateTime2 : dateTime1;
                    NGUITools.SetActive(this.timeTexture.gameObject, true);
                    System.TimeSpan timeSpan = dateTime3.ToLocalTime().Subtract(DataManager.dtNow);
                    if (timeSpan.TotalSeconds <= 0.0)
                        this.timeLabel.text = DataManager.TEXT("School Complete");
                    else
                        this.timeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", (object)Mathf.Abs(timeSpan.Hours), (object)Mathf.Abs(timeSpan.Minutes), (object)Mathf.Abs(timeSpan.Seconds));
                }
            }
        }
    }

    public void RefreshDominionReward()
    {
        // The name button is clickable only for structures 4–7 while their own recent reward
        // amount is positive. Otherwise it is disabled; 4–7 then show a localized shortage
        // message, while 0–3 hide the time widget.
        bool flag = false;
        if (this._nButtonIndex == 5 && NGUIDominionCapitalReward._nFarmRewardRecentAmount > 0)
            flag = true;
        else if (this._nButtonIndex == 7 && NGUIDominionCapitalReward._nCommerceRewardRecentAmount > 0)
            flag = true;
        else if (this._nButtonIndex == 6 && NGUIDominionCapitalReward._nForgingRewardRecentAmount > 0)
            flag = true;
        else if (this._nButtonIndex == 4 && NGUIDominionCapitalReward._nBookRewardRecentAmount > 0)
            flag = true;
        if (flag)
        {
            this.nameButton.enabled = true;
            NGUITools.SetActive(this.timeTexture.gameObject, true);
        }
        else
        {
            this.nameButton.enabled = false;
            NGUITools.SetActive(this.timeTexture.gameObject, true);
            if (this._nButtonIndex == 5)
                this.timeLabel.text = DataManager.TEXT("Not enough rice dominion");
            else if (this._nButtonIndex == 7)
                this.timeLabel.text = DataManager.TEXT("Not enough gold dominion");
            else if (this._nButtonIndex == 6)
            {
                this.timeLabel.text = DataManager.TEXT("Not enough hammer dominion");
            }
            else if (this._nButtonIndex == 4)
                this.timeLabel.text = DataManager.TEXT("Not enough book dominion");
            else
                NGUITools.SetActive(this.timeTexture.gameObject, false);
        }
    }

    public void RefreshCollectIcons()
    {
        // The collect icon shows only for farm, commerce and forge, and only when a recent reward
        // exists and something is stored; school and the rest always hide it.
        if (this._nButtonIndex == 5)
        {
            if (NGUIDominionCapitalReward._nFarmRewardRecentAmount > 0)
                NGUITools.SetActive(this.rewardTexture.gameObject, this._dominion.Farm > 0);
            else
                NGUITools.SetActive(this.rewardTexture.gameObject, false);
        }
        else if (this._nButtonIndex == 7)
        {
            if (NGUIDominionCapitalReward._nCommerceRewardRecentAmount > 0)
                NGUITools.SetActive(this.rewardTexture.gameObject, this._dominion.Commerce > 0);
            else
                NGUITools.SetActive(this.rewardTexture.gameObject, false);
        }
        else if (this._nButtonIndex == 6)
        {
            if (NGUIDominionCapitalReward._nForgingRewardRecentAmount > 0)
                NGUITools.SetActive(this.rewardTexture.gameObject, this._dominion.ForgeCount > 0);
            else
                NGUITools.SetActive(this.rewardTexture.gameObject, false);
        }
        else
            NGUITools.SetActive(this.rewardTexture.gameObject, false);
    }

    public void ShowRewardCound(int nRewardAmount)
    {
        // Adds the amount to the locally held player gold, so calling this also credits gold. The
        // top container is refreshed at the end so it shows the new total.
        DataManager._player._gold += nRewardAmount;
        this.reawrdLabel.text = "+ " + string.Format("{0:n0}", (object)nRewardAmount);
        NGUITools.SetActive(this.reawrdLabel.gameObject, true);
        // A zero-length alpha tween snaps the label fully opaque, then a two-second tween fades it
        // out while it rises 30 units.
        TweenAlpha.Begin(this.reawrdLabel.gameObject, 0.0f, 1f);
        this._reawrlLabelOriPos = this.reawrdLabel.transform.localPosition;
        Vector3 vector3 = this.reawrdLabel.transform.localPosition;
        vector3.y += 30f;
        TweenAlpha.Begin(this.reawrdLabel.gameObject, 2f, 0.0f);
        // oneShot removes the finish handler after it fires, so repeated rewards do not pile up
        // handlers.
        TweenPosition.Begin(this.reawrdLabel.gameObject, 2f, vector3).AddOnFinished(new EventDelegate((MonoBehaviour)this, "OnFinishedRewardCount")
        {
            oneShot = true
        });
        if ((UnityEngine.Object)NGUITopContainer.ms_cInstance != (UnityEngine.Object)null)
            NGUITopContainer.ms_cInstance.Refresh();
    }

    private void OnFinishedRewardCount()
    {
        // Readies the label for the next reward: hidden, opaque again, and back at the position
        // saved when the animation started.
        NGUITools.SetActive(this.reawrdLabel.gameObject, false);
        TweenAlpha.Begin(this.reawrdLabel.gameObject, 0.0f, 1f);
        this.reawrdLabel.transform.localPosition = this._reawrlLabelOriPos;
    }

    public void ShowOfficeNameOnly()
    {
        NGUITools.SetActive(this.timeTexture.gameObject, false);
        NGUITools.SetActive(this.timeLabel.gameObject, false);
        NGUITools.SetActive(this.rewardTexture.gameObject, false);
        NGUITools.SetActive(this.reawrdLabel.gameObject, false);
        NGUITools.SetActive(this.exclamTexture.gameObject, false);
    }

    public void OnClickOfficeButton(GameObject obj)
    {
        if ((UnityEngine.Object)obj != (UnityEngine.Object)null)
        {
            // A click on a button that carries an open tooltip only closes that tooltip. obj must
            // have a child named NGUI_PRF_ToolTip(Clone) with an NGUI_ToolTip component, or the
            // lookup throws.
            NGUI_ToolTip component = obj.gameObject.transform.FindChild("NGUI_PRF_ToolTip(Clone)").gameObject.GetComponent<NGUI_ToolTip>();
            if (component.bActive)
            {
                component.SetUnActive();
                return;
            }
        }
        if (this.onClickByOffice == null)
            return;
        this.onClickByOffice(this._nButtonIndex);
    }

    public void OnClickObtainRewardButton(GameObject obj)
    {
        if (this.onClickByOfficeIcons == null)
            return;
        // Forwards the index to the collect callback, which is null on a locked structure.
        this.onClickByOfficeIcons(this._nButtonIndex);
    }

    /// <summary>
    /// Callback signature for both click handlers; the argument is the structure index 0–7.
    /// </summary>
    public delegate void OnClickByOffice(int nIndex);
}
