// The events' part of the start's prefabs, as the engine's editor saved them: the event popup the
// lobby opens for its show type (its package buttons and close), the attendance event popup (its
// day rows with their rewards and claim buttons, the accumulated rewards' popup and its rows, close)
// and the coupon input the options open; each script, and the children, array entries, list rows
// and buttons its code looks up.
using UnityEngine;

public static partial class StartScene
{
    static partial void RegisterEvents()
    {
        // the event popup: a buy button for each of the offers it shows (stEventPopup.MAX_COUNT),
        // in its grid, and close
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_EventPopup", popup =>
        {
            NGUIEventPopup events = Part<NGUIEventPopup>(popup, "");
            events.buttonGrid = Part<UIGrid>(popup, "ButtonGrid");
            events.buttons = new UIButton[stEventPopup.MAX_COUNT];
            for (int i = 0; i < events.buttons.Length; i++)
                events.buttons[i] = PrefabButton(popup, "ButtonGrid/ButtonBuy" + (i + 1), events, "OnClickBuy");
            PrefabButton(popup, "ButtonClose", events, "OnClickClose");
        });

        // the attendance event: a reward of a day, a day's row (its rewards in a grid, its claim
        // button), the accumulated rewards' row (its claim button) and popup, and the event's popup
        // with its days' list, the accumulated rewards' button and close
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_AttendEvent_Reward_Item", typeof(NGUIAttendEventRewardItem));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_AttendEventItem", item =>
        {
            NGUIAttendEventItem row = Part<NGUIAttendEventItem>(item, "");
            row.rewardItemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_AttendEvent_Reward_Item");
            row.rewardButton = PrefabButton(item, "rewardButton", row, "OnClickGetReward");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_AttendAccumRewardItem", item =>
        {
            NGUIAttendAccumRewardItem row = Part<NGUIAttendAccumRewardItem>(item, "");
            row.accum_Icon_Check = PrefabButton(item, "accum_Icon_Check", row, "OnClickGetRward");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_AttendAccumRewardPopup", popup =>
        {
            NGUIAttendAccumRewardPopup accum = Part<NGUIAttendAccumRewardPopup>(popup, "");
            accum.listContent = Part<AdvenceListContent>(popup, "listContent");
            accum.listContent.itemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_AttendAccumRewardItem");
            PrefabButton(popup, "ButtonClose", accum, "OnTkPopupCloseButton");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_AttendEventPopup", popup =>
        {
            NGUIAttendEventPopup attend = popup.AddComponent<NGUIAttendEventPopup>();
            attend.advenceListContent = Part<AdvenceListContent>(popup, "advenceListContent");
            attend.advenceListContent.itemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_AttendEventItem");
            attend.rewardPopupPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_AttendAccumRewardPopup");
            Part<NGUIAttendEventPopup>(popup, "");
            attend.accumButton = PrefabButton(popup, "accumButton", attend, "OnClickAccumRward");
            PrefabButton(popup, "ButtonClose", attend, "OnTkPopupCloseButton");
        });

        // the coupon input: the code typed in its input and entered, the rewards shown one by one
        // (confirmed on the reward's button), close
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_CouponInput", popup =>
        {
            OptionCouponInput coupon = Part<OptionCouponInput>(popup, "");
            coupon.uiInput = Part<UIInput>(popup, "uiInput", typeof(BoxCollider));
            coupon.uiInput.label = Part<UILabel>(popup, "uiInput/Label");
            PrefabButton(popup, "ButtonEnter", coupon, "EnterDone");
            PrefabButton(coupon.rewardTexture.gameObject, "ButtonYes", coupon, "YesBtnClk");
            PrefabButton(popup, "ButtonClose", coupon, "Close");
        });
    }
}
