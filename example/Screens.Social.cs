// The social part of the start's prefabs, as the engine's editor saved them: the friends screen
// (opened over the lobby from its friend button; a scene of its own at eSCENE_FRIEND too) with its
// rows and the screens a friend's battles open, a friend's lobby visited (eSCENE_VISIT), the
// mailbox with its rows, and the options popup the top container opens: each script, and the
// children, array entries and buttons its code looks up.
using UnityEngine;

public static partial class StartScene
{
    // a toggle of a group, taking a touch on its collider
    static UIToggle Toggle(GameObject prefab, string path, int group, bool on = false)
    {
        UIToggle toggle = Part<UIToggle>(prefab, path);
        Resources.PrefabChild(prefab, path, typeof(BoxCollider));
        toggle.group = group;
        toggle.startsActive = on;
        return toggle;
    }

    // a list whose rows are the prefab at rowPath, shown while its tab is on
    static AdvenceListContent List(GameObject prefab, string path, string rowPath, UIToggle tab)
    {
        AdvenceListContent list = Part<AdvenceListContent>(prefab, path);
        list.itemPrefab = Prefab(rowPath);
        Resources.PrefabChild(tab.gameObject, "", typeof(UIToggledObjects)).GetComponent<UIToggledObjects>().activate.Add(list.gameObject);
        return list;
    }

    static partial void RegisterSocial()
    {
        // a player in the friend lists: a button for each thing a row may do, in EButtonKind order
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_FriendItem", item =>
        {
            NGUIFriendItem row = Part<NGUIFriendItem>(item, "");
            string[] does = { "Refusal", "Delete", "Visit", "Send", "Application", "Acceptance", "AdjutantWar", "GeneralWar", "KakaoInvite" };
            for (int i = 0; i < does.Length; i++)
                row.buttons[i] = PrefabButton(item, "Button" + does[i], row, "OnClick" + does[i]);
        });
        Resources.RegisterPrefab("UIScenes/Friend", prefab =>
        {
            FriendScene friends = Part<FriendScene>(prefab, "");
            FriendScene.NGUIWidget w = friends.NGUI;
            // the friends tab and the invite tab (requests waiting and players to ask)
            w.TabFriend = Toggle(prefab, "TabFriend", 1, true);
            w.TabInvite = Toggle(prefab, "TabInvite", 1);
            w.scrollViewContent = new[]
            {
                List(prefab, "ListFriend", "NGUIPrefabs/NGUI_PRF_FriendItem", w.TabFriend),
                List(prefab, "ListWaiting", "NGUIPrefabs/NGUI_PRF_FriendItem", w.TabInvite),
                List(prefab, "ListRecommend", "NGUIPrefabs/NGUI_PRF_FriendItem", w.TabInvite),
            };
            // the search by nickname, on its button or the input's submit
            w.searchInput.onSubmit.Add(new EventDelegate(friends, "SearchUser"));
            PrefabButton(prefab, "ButtonSearch", friends, "SearchUser");
            w.refreshButton = PrefabButton(prefab, "refreshButton", friends, "OnClickRefresh");
            PrefabButton(prefab, "ListFriend/ButtonSendAll", friends, "AllSendFriendPoint");
            PrefabButton(prefab, "ButtonBack", friends, "OnClickBackButton");
            // a friend's battles: the adjutant war's select and the hero war's wait screen
            w.adjutantPvpSelectPrefab = Prefab("NGUIPrefabs/NGUI_AdjutantPVPSelect");
            w.pvpWaitPrefab = Prefab("NGUIPrefabs/NGUI_PRF_PvPWaitLoading");
        });
        scenes[E_SCENE.eSCENE_FRIEND] = "UIScenes/Friend";

        // a friend's lobby: where its first hero and two adjutants stand (as in the lobby), the two
        // other heroes' face buttons, the four equipment slots and their gem panel, back
        Resources.RegisterPrefab("UIScenes/Visit", prefab =>
        {
            VisitScene visit = Part<VisitScene>(prefab, "");
            visit.vecCharPos = new Vector3[3];
            visit.vecAdjutantPos = new Vector3[2];
            visit.vecAdjutantEulerRot = new Vector3[2];
            VisitScene.NGUIWidget w = visit.nguiWidget;
            w.characterButton = new[] { PrefabButton(prefab, "characterGrid/CharacterButton1", visit, "OnClickCharacterButton01"), PrefabButton(prefab, "characterGrid/CharacterButton2", visit, "OnClickCharacterButton02") };
            w.characterFace = new[] { Part<UITexture>(prefab, "characterGrid/CharacterButton1/CharacterFace"), Part<UITexture>(prefab, "characterGrid/CharacterButton2/CharacterFace") };
            foreach (UITexture face in w.characterFace) face.material = new Material(Shader.Find("Unlit/Transparent Colored"));   // each face's own material, which the screen copies
            w.slotPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_EquipSlot");
            w.invenGemsPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_GemsEquipment");
            PrefabButton(prefab, "ButtonBack", visit, "OnClickBackButton");
        });
        scenes[E_SCENE.eSCENE_VISIT] = "UIScenes/Visit";

        // the mailbox: a tab and list for each kind of mail (EMailKind), the claim-all and close
        // buttons
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_MailItem", item =>
        {
            NGUIMailItem row = Part<NGUIMailItem>(item, "");
            PrefabButton(item, "m_UIButton_Get", row, "OnClickButton");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Mail", prefab =>
        {
            NGUIMail mail = Part<NGUIMail>(prefab, "");
            string[] kinds = System.Enum.GetNames(typeof(NGUIMail.EMailKind));
            for (int i = 0; i < mail.tabMail.Length; i++)
            {
                mail.tabMail[i] = Toggle(prefab, "Tab" + kinds[i], 7, i == 0);
                mail.scrollViewContent[i] = List(prefab, "List" + kinds[i], "NGUIPrefabs/NGUI_PRF_MailItem", mail.tabMail[i]);
                mail.textureExclam[i] = Part<UITexture>(prefab, "Tab" + kinds[i] + "/Exclam");
            }
            mail.getAllButton = PrefabButton(prefab, "getAllButton", mail, "OnClickGetAll");
            PrefabButton(prefab, "ButtonClose", mail, "OnClickClose");
            mail.gotchaAdjutantResultPrefab = Prefab("NGUIPrefabs/NGUI_GotchaAdjutantResult");
        });

        // the nickname change a mail of the nickname item opens: the field (Enter submits it),
        // its submit (a texture the popup greys while a change is sent) and close buttons
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_NickNamePopup", prefab =>
        {
            NGUINickNamePopup popup = Part<NGUINickNamePopup>(prefab, "");
            Resources.PrefabChild(popup.nguiWidget.uiInput.gameObject, "", typeof(BoxCollider));
            popup.nguiWidget.uiInput.onSubmit.Add(new EventDelegate(popup, "OnSubmitNickname"));
            Resources.PrefabChild(prefab, "uiButton", typeof(UITexture));
            popup.nguiWidget.uiButton = PrefabButton(prefab, "uiButton", popup, "OnSubmitNickname");
            PrefabButton(prefab, "ButtonClose", popup, "OnClose");
        });

        // the achievements (the lobby's achievement button): a tab and list for the day, week,
        // month and the continuous ones, each tab's name and notice, the day's, week's and month's
        // main achievement on top; get all and close
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_AchievementItem", item =>
        {
            NGUIAchievementItem row = Part<NGUIAchievementItem>(item, "");
            row.button = PrefabButton(item, "button", row, "OnClickButton");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Achievement2", prefab =>
        {
            NGUIAchievement achievement = Part<NGUIAchievement>(prefab, "");
            string[] pages = { "Day", "Week", "Month", "Continue" };
            achievement.tabNames = new UILabel[pages.Length];
            achievement.tabNames2 = new UILabel[pages.Length];
            for (int i = 0; i < pages.Length; i++)
            {
                achievement.tabAchievement[i] = Toggle(prefab, "Tab" + pages[i], 8, i == 0);
                achievement.scrollViewContent[i] = List(prefab, "List" + pages[i], "NGUIPrefabs/NGUI_PRF_AchievementItem", achievement.tabAchievement[i]);
                achievement.exclams[i] = Part<UITexture>(prefab, "Tab" + pages[i] + "/Exclam");
                achievement.tabNames[i] = Part<UILabel>(prefab, "Tab" + pages[i] + "/Label");
                achievement.tabNames2[i] = Part<UILabel>(prefab, "Tab" + pages[i] + "/LabelOn");
                if (i < achievement.topItems.Length)
                    achievement.topItems[i] = Part<NGUIAchievementItem>(prefab, "TopItem" + pages[i]);
            }
            achievement.getAllButton = PrefabButton(prefab, "getAllButton", achievement, "OnClickGetAll");
            PrefabButton(prefab, "ButtonClose", achievement, "OnClickClose");
        });

        // the daily check the lobby opens as it starts (in place of the lobby part's bare one: its
        // code fills a grid with a day box a reward row and closes on a touch): a day's box (its
        // day, count, icon and stamp), the grid, the background that fades, the touch that closes
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_DailyItem", typeof(NGUIDailyItem));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_DailyCheck", prefab =>
        {
            NGUIDailyCheck daily = Part<NGUIDailyCheck>(prefab, "");
            daily.checkbox1ItemPrefeb = daily.checkbox2ItemPrefeb = Prefab("NGUIPrefabs/NGUI_PRF_DailyItem");
            daily.mainGrid = Part<UIGrid>(prefab, "mainGrid");
            daily.touchContainer = PrefabButton(prefab, "touchContainer", daily, "OnClose").gameObject;
        });

        // the options: each setting a pair of toggles in its own group (the groups NGUIOption
        // asks for; the messenger profile's under the setting the Taiwan build takes away),
        // apply (kept in the option file) and close
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Option", prefab =>
        {
            NGUIOption option = prefab.AddComponent<NGUIOption>();
            option.kakaoProfileSetting = Resources.PrefabChild(prefab, "kakaoProfileSetting");
            option.toggleGameSetting = Toggle(prefab, "toggleGameSetting", 10, true);
            option.toggleGameInfo = Toggle(prefab, "toggleGameInfo", 10);
            string[][] groups =
            {
                new[] { "11", "toggleGraphicHigh", "toggleGraphicLow" },
                new[] { "12", "toggleFrameHigh", "toggleFrameMid", "toggleFrameLow" },
                new[] { "15", "toggleBGMOn", "toggleBGMOff" },
                new[] { "16", "toggleEffectSoundOn", "toggleEffectSoundOff" },
                new[] { "17", "toggleVibrationOn", "toggleVibrationOff" },
                new[] { "19", "toggleAlarmOn", "toggleAlarmOff" },
                new[] { "20", "toggleChatAlarmOn", "toggleChatAlarmOff" },
                new[] { "21", "kakaoProfileSetting/toggleKakaoProfileOn", "kakaoProfileSetting/toggleKakaoProfileOff" },
            };
            foreach (string[] group in groups)
                for (int i = 1; i < group.Length; i++)
                    typeof(NGUIOption).GetField(System.IO.Path.GetFileName(group[i])).SetValue(option, Toggle(prefab, group[i], int.Parse(group[0])));
            Part<NGUIOption>(prefab, "");
            PrefabButton(prefab, "ButtonApply", option, "OnClickApply");
            PrefabButton(prefab, "ButtonClose", option, "OnClickClose");
            // the daily check (the attendance event's popup while one runs, else the daily table)
            // and the coupon input, each on its button
            option.dailyTablePrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_DailyCheck");
            option.attendEventPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_AttendEventPopup");
            option.CouponInputPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_CouponInput");
            PrefabButton(prefab, "ButtonDailyCheck", option, "OnClickDailyCheck");
            PrefabButton(prefab, "ButtonCouponInput", option, "OnClickCouponInput");
        });
    }
}
