// The guilds' part of the start's prefabs, as the engine's editor saved them: the guild screen (opened
// over the lobby; eSCENE_GUILD) with its guild list, application and member rows, and the popups it
// opens: making a guild with its flags, another guild's details, the management of one's own guild
// (applicants accepted or refused, leaving) and the attendance with its rewards; each script, and the
// children, array entries, list rows and buttons its code looks up.
using UnityEngine;

public static partial class StartScene
{
    // a child of a prefab with a script, returned as that script
    static T GuildPart<T>(GameObject prefab, string path) where T : Component
    {
        return Resources.PrefabChild(prefab, path, typeof(T)).GetComponent<T>();
    }

    // a button a touch reaches (its collider), whose click runs a method of a script, handed the
    // button where the method takes it
    static UIButton GuildButton(GameObject prefab, string path, MonoBehaviour target, string method)
    {
        UIButton button = GuildPart<UIButton>(prefab, path);
        Resources.PrefabChild(prefab, path, typeof(BoxCollider));
        EventDelegate click = new EventDelegate(target, method);
        if (click.parameters.Length == 1) click.parameters[0].obj = button.gameObject;
        button.onClick.Add(click);
        return button;
    }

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
            NGUIGuildGuildListItem row = GuildPart<NGUIGuildGuildListItem>(item, "");
            GuildButton(item, "ButtonInfo", row, "OnClickInfoButton");
            GuildButton(item, "ButtonDetail", row, "OnClickDetailButton");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildSubsItem", item =>
        {
            NGUIGuildSubsListItem row = GuildPart<NGUIGuildSubsListItem>(item, "");
            row.btnRelease = GuildButton(item, "btnRelease", row, "OnClickCancelJoin");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildMemberItem", typeof(NGUIGuildMemberListItem));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildFlagItem", item =>
        {
            NGUIGuildCreateFlagListItem row = GuildPart<NGUIGuildCreateFlagListItem>(item, "");
            GuildButton(item, "", row, "OnClickFlag");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildSubscriptionItem", item =>
        {
            NGUIGuildManagementSubscriptionListItem row = GuildPart<NGUIGuildManagementSubscriptionListItem>(item, "");
            GuildButton(item, "ButtonAccept", row, "OnClickAcceiptButton");
            GuildButton(item, "ButtonReject", row, "OnClickRejectButton");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildManagementMemberItem", typeof(NGUIGuildManagementMemberListItem));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildDetailPersonItem", typeof(NGUIGuildDetailInfoPersonListItem));

        // making a guild: the flags, the name typed in its input, make and close
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildCreate", popup =>
        {
            NGUIGuildCreate create = GuildPart<NGUIGuildCreate>(popup, "");
            GuildList(create.uiWidget.flagScrollView, "NGUIPrefabs/NGUI_PRF_GuildFlagItem");
            GuildPart<UIInput>(popup, "NameInput").label = create.uiWidget.guildNameLabel;
            GuildButton(popup, "ButtonCreate", create, "onCreateGuild");
            GuildButton(popup, "ButtonClose", create, "OnTkPopupCloseButton");
            // the guild screen that opens it is set as it runs, saved empty
            Object.DestroyImmediate(create.guildScene.gameObject);
            create.guildScene = null;
        });
        // another guild's details, with its members
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildDetailInfo", popup =>
        {
            NGUIGuildDetailInfo detail = GuildPart<NGUIGuildDetailInfo>(popup, "");
            GuildList(detail.uiWidget.memberScrollView, "NGUIPrefabs/NGUI_PRF_GuildDetailPersonItem");
            GuildButton(popup, "ButtonClose", detail, "OnTkPopupCloseButton");
        });
        // the management: the applicants and members, leaving, close
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildManagement", popup =>
        {
            NGUIGuildManagement manage = GuildPart<NGUIGuildManagement>(popup, "");
            NGUIGuildManagement.NGUIWidget w = manage.NGUIGuildManagementWidget;
            GuildList(w.subscriptionScrollView, "NGUIPrefabs/NGUI_PRF_GuildSubscriptionItem");
            GuildList(w.memberScrollView, "NGUIPrefabs/NGUI_PRF_GuildManagementMemberItem");
            w.leaveButton = GuildButton(popup, "leaveButton", manage, "OnClickLeaveGuild");
            GuildButton(popup, "ButtonClose", manage, "OnTkPopupCloseButton");
        });
        // the attendance: attend, a reward point for each row of the attendance table, close
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildAttendReward", reward =>
        {
            NGUIGuildAttendReward point = GuildPart<NGUIGuildAttendReward>(reward, "");
            point.receiveButton = GuildButton(reward, "receiveButton", point, "OnClickReceive");
            GuildPart<UIWidget>(reward, "");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildAttend", popup =>
        {
            NGUIGuildAttendPopup attend = popup.AddComponent<NGUIGuildAttendPopup>();
            attend.pAttendReward = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_GuildAttendReward");
            GuildPart<NGUIGuildAttendPopup>(popup, "");
            attend.pAttendButton = GuildButton(popup, "pAttendButton", attend, "OnClickAttend");
            GuildButton(popup, "ButtonClose", attend, "OnTkPopupCloseButton");
        });

        // the guild screen: the guild list with the search and the player's application (shown
        // while the player has no guild: make one, apply to the chosen one), and the player's guild
        // with its members (manage, attend), back to the lobby
        Resources.RegisterPrefab("UIScenes/Guild", prefab =>
        {
            GuildScene guild = prefab.AddComponent<GuildScene>();
            GuildScene.NGUIWidget w = guild.m_Widget = new GuildScene.NGUIWidget();
            w.guildCreatePref = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_GuildCreate");
            w.guildDetailInfoPref = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_GuildDetailInfo");
            w.guildManagementPref = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_GuildManagement");
            w.guildAttendPref = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_GuildAttend");
            w.guildScrollView = GuildList(GuildPart<AdvenceListContent>(prefab, "uiRoot/GuildInfo/guildScrollView"), "NGUIPrefabs/NGUI_PRF_GuildListItem");
            w.subsScrollView = GuildList(GuildPart<AdvenceListContent>(prefab, "uiRoot/GuildInfo/subsScrollView"), "NGUIPrefabs/NGUI_PRF_GuildSubsItem");
            w.memberScrollView = GuildList(GuildPart<AdvenceListContent>(prefab, "uiRoot/MyGuild/memberScrollView"), "NGUIPrefabs/NGUI_PRF_GuildMemberItem");
            w.uiRoot = Resources.PrefabChild(prefab, "uiRoot");
            w.activateGuildInfo = new System.Collections.Generic.List<GameObject> { Resources.PrefabChild(prefab, "uiRoot/GuildInfo") };
            w.activateMyGuild = new System.Collections.Generic.List<GameObject> { Resources.PrefabChild(prefab, "uiRoot/MyGuild") };
            GuildButton(prefab, "uiRoot/GuildInfo/ButtonCreate", guild, "OnClickCreateButton");
            GuildButton(prefab, "uiRoot/GuildInfo/ButtonSubscription", guild, "OnClickSubscriptionButton");
            GuildButton(prefab, "uiRoot/MyGuild/ButtonManage", guild, "OnClickManageButton");
            w.attendButton = GuildButton(prefab, "uiRoot/MyGuild/attendButton", guild, "OnClickAttendButton");
            GuildButton(prefab, "uiRoot/ButtonBack", guild, "OnClickBackButton");
            GuildPart<GuildScene>(prefab, "");
        });
        scenes[E_SCENE.eSCENE_GUILD] = "UIScenes/Guild";
    }
}
