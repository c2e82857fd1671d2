/*
 * Shows dominion stat bonuses in two groups. The totals come from DataManager and are set once in
 * Awake. The per-land values are set by SetInfo from either the player's own dominion or the land.
 * Closing calls the callback passed to SetInfo, or sends OnClickSupportValueClose upward when
 * there is none.
 */
using UnityEngine;

public class NGUIDominionSupportValue : MonoBehaviour
{
    public delegate void OnCloseDelegate();

    public OnCloseDelegate	OnCloseCallback;

    public UILabel landIncATT;

    public UILabel landIncDEF;

    public UILabel landIncHP;

    public UILabel landIncSD;

    public UILabel totalIncATT;

    public UILabel totalIncDEF;

    public UILabel totalIncHP;

    public UILabel totalIncSD;

    private void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

        // 도미니언 총 점령 수에 의해 증가하는 버프량.
        totalIncATT.text = string.Format("+{0:n0}", DataManager.GetAddDominionATT());
        totalIncDEF.text = string.Format("+{0:n0}", DataManager.GetAddDominionDEF());
        totalIncHP.text = string.Format("+{0:n0}", DataManager.GetAddDominionHP());
        totalIncSD.text = string.Format("+{0:n0}", DataManager.GetAddDominionSkill());
    }

    /// <summary>
    /// p arameter : 
    /// 1 : classinfo(pedominioninfo) data
    /// 2 : classLand data
    /// 3 : true(me), false(other) == classinfo data
    /// </summary>
	public void SetInfo(stDominion info, stDominionLand land, bool isMe, OnCloseDelegate callback = null)
    {
        // isMe selects info.activeSkillType; otherwise land.fieldEffectType is used, and the other
        // argument is not read.
        if (isMe == true)
        {
            landIncATT.text = string.Format("+{0:n0}", DataManager.GetAddDominionATTStuff(info.activeSkillType));
            landIncDEF.text = string.Format("+{0:n0}", DataManager.GetAddDominionDEFStuff(info.activeSkillType));
            landIncHP.text = string.Format("+{0:n0}", DataManager.GetAddDominionHPStuff(info.activeSkillType));
            landIncSD.text = string.Format("+{0:n0}", DataManager.GetAddDominionSkillStuff(info.activeSkillType));
        }
        else
        {
            landIncATT.text = string.Format("+{0:n0}", DataManager.GetAddDominionATTStuff(land.fieldEffectType));
            landIncDEF.text = string.Format("+{0:n0}", DataManager.GetAddDominionDEFStuff(land.fieldEffectType));
            landIncHP.text = string.Format("+{0:n0}", DataManager.GetAddDominionHPStuff(land.fieldEffectType));
            landIncSD.text = string.Format("+{0:n0}", DataManager.GetAddDominionSkillStuff(land.fieldEffectType));
        }

        // The callback is replaced on every call, so passing null restores the SendMessageUpwards
        // fallback.
        OnCloseCallback = callback;
    }

    public void OnClickClose()
    {
        if (OnCloseCallback != null)
        {
            OnCloseCallback();
        }
        else
        {
            this.SendMessageUpwards("OnClickSupportValueClose");
        }
    }
}
