// The guilds' part of the start's prefabs, as the engine's editor saved them: the guild screen (opened
// over the lobby; eSCENE_GUILD) with its guild list, application and member rows, and the popups it
// opens: making a guild with its flags, another guild's details, the management of one's own guild
// (applicants accepted or refused, members picked and kicked, leaving) and the attendance with its rewards; each script, and the
// children, array entries, list rows and buttons its code looks up.
using UnityEngine;

public static partial class StartScene
{
    // a list whose rows are the registered prefab at rowPath
    static AdvenceListContent GuildList(AdvenceListContent list, string rowPath)
    {
        list.itemPrefab = Resources.Load<GameObject>(rowPath);
        return list;
    }

    static partial void RegisterGuilds()
    {
        // the rows: a guild of the list (its details and its information buttons), the player's
        // application (taken back on its button), a member, a flag to choose, an applicant (accept,
        // refuse), a member in the management, a member of another guild
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildListItem", item =>
        {
            NGUIGuildGuildListItem row = Part<NGUIGuildGuildListItem>(item, "");
            PrefabButton(item, "ButtonInfo", row, "OnClickInfoButton");
            PrefabButton(item, "ButtonDetail", row, "OnClickDetailButton");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildSubsItem", item =>
        {
            NGUIGuildSubsListItem row = Part<NGUIGuildSubsListItem>(item, "");
            row.btnRelease = PrefabButton(item, "btnRelease", row, "OnClickCancelJoin");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildMemberItem", typeof(NGUIGuildMemberListItem));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildFlagItem", item =>
        {
            NGUIGuildCreateFlagListItem row = Part<NGUIGuildCreateFlagListItem>(item, "");
            PrefabButton(item, "", row, "OnClickFlag");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildSubscriptionItem", item =>
        {
            NGUIGuildManagementSubscriptionListItem row = Part<NGUIGuildManagementSubscriptionListItem>(item, "");
            PrefabButton(item, "ButtonAccept", row, "OnClickAcceiptButton");
            PrefabButton(item, "ButtonReject", row, "OnClickRejectButton");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildManagementMemberItem", item =>
        {
            NGUIGuildManagementMemberListItem row = Part<NGUIGuildManagementMemberListItem>(item, "");
            row.selectButton = PrefabButton(item, "selectButton", row, "OnClickMember");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildDetailPersonItem", typeof(NGUIGuildDetailInfoPersonListItem));

        // making a guild: the flags, the name typed in its input, make and close
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildCreate", popup =>
        {
            NGUIGuildCreate create = Part<NGUIGuildCreate>(popup, "");
            GuildList(create.uiWidget.flagScrollView, "NGUIPrefabs/NGUI_PRF_GuildFlagItem");
            Part<UIInput>(popup, "NameInput").label = create.uiWidget.guildNameLabel;
            PrefabButton(popup, "ButtonCreate", create, "onCreateGuild");
            PrefabButton(popup, "ButtonClose", create, "OnTkPopupCloseButton");
            // the guild screen that opens it is set as it runs, saved empty
            Object.DestroyImmediate(create.guildScene.gameObject);
            create.guildScene = null;
        });
        // another guild's details, with its members
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildDetailInfo", popup =>
        {
            NGUIGuildDetailInfo detail = Part<NGUIGuildDetailInfo>(popup, "");
            GuildList(detail.uiWidget.memberScrollView, "NGUIPrefabs/NGUI_PRF_GuildDetailPersonItem");
            PrefabButton(popup, "ButtonClose", detail, "OnTkPopupCloseButton");
        });
        // the management: the applicants and members, the kick tab, leaving, close
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildManagement", popup =>
        {
            NGUIGuildManagement manage = Part<NGUIGuildManagement>(popup, "");
            NGUIGuildManagement.NGUIWidget w = manage.NGUIGuildManagementWidget;
            GuildList(w.subscriptionScrollView, "NGUIPrefabs/NGUI_PRF_GuildSubscriptionItem");
            GuildList(w.memberScrollView, "NGUIPrefabs/NGUI_PRF_GuildManagementMemberItem");
            w.leaveButton = PrefabButton(popup, "leaveButton", manage, "OnClickLeaveGuild");
            // the master's kick tab: the members picked in its list, sent out on the kick button
            PrefabButton(popup, "TabKickMember", manage, "OnTabKickMemberButton");
            w.manageKickButton = PrefabButton(popup, "manageKickButton", manage, "OnClickKickGuildMembers");
            PrefabButton(popup, "ButtonClose", manage, "OnTkPopupCloseButton");
        });
        // the attendance: attend, a reward point for each row of the attendance table, close
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildAttendReward", reward =>
        {
            NGUIGuildAttendReward point = Part<NGUIGuildAttendReward>(reward, "");
            point.receiveButton = PrefabButton(reward, "receiveButton", point, "OnClickReceive");
            Part<UIWidget>(reward, "");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildAttend", popup =>
        {
            NGUIGuildAttendPopup attend = popup.AddComponent<NGUIGuildAttendPopup>();
            attend.pAttendReward = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_GuildAttendReward");
            Part<NGUIGuildAttendPopup>(popup, "");
            attend.pAttendButton = PrefabButton(popup, "pAttendButton", attend, "OnClickAttend");
            PrefabButton(popup, "ButtonClose", attend, "OnTkPopupCloseButton");
        });

        // the guild screen: the guild list with the search and the player's application (shown
        // while the player has no guild: make one, apply to the chosen one), and the player's guild
        // with its members and news (manage, attend), back to the lobby
        Resources.RegisterPrefab("UIScenes/Guild", prefab =>
        {
            GuildScene guild = prefab.AddComponent<GuildScene>();
            GuildScene.NGUIWidget w = guild.m_Widget = new GuildScene.NGUIWidget();
            w.guildCreatePref = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_GuildCreate");
            w.guildDetailInfoPref = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_GuildDetailInfo");
            w.guildManagementPref = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_GuildManagement");
            w.guildAttendPref = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_GuildAttend");
            w.guildScrollView = GuildList(Part<AdvenceListContent>(prefab, "uiRoot/GuildInfo/guildScrollView"), "NGUIPrefabs/NGUI_PRF_GuildListItem");
            w.subsScrollView = GuildList(Part<AdvenceListContent>(prefab, "uiRoot/GuildInfo/subsScrollView"), "NGUIPrefabs/NGUI_PRF_GuildSubsItem");
            w.memberScrollView = GuildList(Part<AdvenceListContent>(prefab, "uiRoot/MyGuild/memberScrollView"), "NGUIPrefabs/NGUI_PRF_GuildMemberItem");
            w.guildMessage = Part<UITextList>(prefab, "uiRoot/MyGuild/guildMessage", typeof(UILabel));
            w.uiRoot = Resources.PrefabChild(prefab, "uiRoot");
            w.activateGuildInfo = new System.Collections.Generic.List<GameObject> { Resources.PrefabChild(prefab, "uiRoot/GuildInfo") };
            w.activateMyGuild = new System.Collections.Generic.List<GameObject> { Resources.PrefabChild(prefab, "uiRoot/MyGuild") };
            PrefabButton(prefab, "uiRoot/GuildInfo/ButtonCreate", guild, "OnClickCreateButton");
            PrefabButton(prefab, "uiRoot/GuildInfo/ButtonSubscription", guild, "OnClickSubscriptionButton");
            PrefabButton(prefab, "uiRoot/MyGuild/ButtonManage", guild, "OnClickManageButton");
            w.attendButton = PrefabButton(prefab, "uiRoot/MyGuild/attendButton", guild, "OnClickAttendButton");
            PrefabButton(prefab, "uiRoot/ButtonBack", guild, "OnClickBackButton");
            Part<GuildScene>(prefab, "");
        });
        scenes[E_SCENE.eSCENE_GUILD] = "UIScenes/Guild";
    }
}
