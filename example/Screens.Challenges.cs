// The challenge modes' part of the start's prefabs, as the engine's editor saved them: the friends'
// guardian battle the challenge modes' screen opens (its guardians summoned, joined, invited and
// fallen, on three tabs; a summon button for each of the four guardian stones), a guardian's row,
// the guardian's battle screen (its HP, rank, attempts and timers, the ready popup, back), and the
// ready popup: each script, and the children, array entries and buttons its code looks up.
using UnityEngine;

public static partial class StartScene
{
    static partial void RegisterChallenges()
    {
        // a guardian in the friends' lists: its face, summoner, members and HP; enter, invite
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuardianFriendsItem", item =>
        {
            NGUIGuardianFriendsItem row = Part<NGUIGuardianFriendsItem>(item, "");
            row.Name.material = new Material((Shader)null);
            PrefabButton(item, "Reward", row, "OnEnterClick");
            PrefabButton(item, "Cancel", row, "OnInviteClick");
        });
        // a player in the guardian's damage ranking
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_DeityBattleItem", typeof(NGUIDeityBattleItem));
        // the ready popup: the three heroes, the fifteen adjutant slots in three teams, start
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuardianBattleReady", ready =>
        {
            NGUIGuardianBattleReady popup = Part<NGUIGuardianBattleReady>(ready, "");
            for (int i = 0; i < 15; i++)
                popup.selectPanelList[i] = Part<UITexture>(ready, "Slots/Slot" + i);
            for (int i = 0; i < 3; i++)
            {
                popup.teamToggleButton[i] = Toggle(ready, "Team" + (i + 1), 7, i == 0);
                Part<UILabel>(ready, "Team" + (i + 1) + "/Label");
                popup.lockTexture[i] = Part<UITexture>(ready, "Team" + (i + 1) + "/Lock");
                popup.heroSlot[i] = Part<NGUIHeroesSlot>(ready, "HeroSlot" + i);
                popup.heroSlot[i].faceTeture.material = new Material((Shader)null);
            }
            popup.tab = popup.teamToggleButton[0];
            popup.ButtonStart = PrefabButton(ready, "ButtonStart", popup, "OnClickGameStart");
        });
        // a guardian's battle: its face, name and HP, the player's rank and score, the attempts
        // left, the timers; refresh, ready, the reward, back
        Resources.RegisterPrefab("UIScenes/GuardianBattle", prefab =>
        {
            NGUIGuardianBattle battle = Part<NGUIGuardianBattle>(prefab, "");
            battle.m_pUIRootPanel = Part<UIRoot>(prefab, "uiRoot");
            battle.m_pGuardianTexture.material = new Material((Shader)null);
            Part<UILabel>(prefab, "m_pButton_Rebirth/LabelNeed");
            Part<UILabel>(prefab, "m_pButton_Intro/Label");
            Part<UILabel>(prefab, "m_pBeTextureOldGuardian/Label");
            Part<NGUIDeityBattleItem>(prefab, "m_pBlackPanel");
            battle.m_pRankContent.itemPrefab = Prefab("NGUIPrefabs/NGUI_PRF_DeityBattleItem");
            battle.m_popUp = Prefab("NGUIPrefabs/NGUI_PRF_GuardianBattleReady");
            PrefabButton(prefab, "m_pButton_ReFresh", battle, "OnClickReFresh");
            PrefabButton(prefab, "m_pButton_Intro", battle, "OnClickReward");
            PrefabButton(prefab, "uiRoot/ButtonReady", battle, "OnClickBattleReady");
            PrefabButton(prefab, "uiRoot/ButtonBack", battle, "OnClickBack");
            NotSaved(battle, "m_popUpComp", "m_popRewardListUpComp");
        });
        // the friends' guardians: three tabs (joined, invited, fallen) and their lists, the four
        // summon buttons (each with its stone's count and picture), back
        Resources.RegisterPrefab("UIScenes/GuardianBattleFriends", prefab =>
        {
            NGUIGuardianBattleFriends friends = Part<NGUIGuardianBattleFriends>(prefab, "");
            friends.UIROOTOBJ = Part<UIRoot>(prefab, "uiRoot");
            string[] tabs = { "Participate", "Invite", "Result" };
            AdvenceListContent[] lists = new AdvenceListContent[3];
            for (int i = 0; i < 3; i++)
            {
                UIToggle tab = Toggle(prefab, "uiRoot/Tab" + tabs[i] + i, 8, i == 0);
                friends.CreateGroup[i] = Part<UIWidget>(prefab, "uiRoot/Tab" + tabs[i] + i);
                PrefabButton(prefab, "uiRoot/Tab" + tabs[i] + i, friends, "OnClickTab");
                lists[i] = List(prefab, "uiRoot/List" + tabs[i], "NGUIPrefabs/NGUI_PRF_GuardianFriendsItem", tab);
            }
            friends.participateListObj = lists[0];
            friends.inviteListObj = lists[1];
            friends.resultListObj = lists[2];
            for (int i = 0; i < 4; i++)
            {
                friends.createGuardianBtn[i] = PrefabButton(prefab, "uiRoot/ButtonCreate" + i, friends, "OnClickGuardianCreate");
                Part<UILabel>(prefab, "uiRoot/ButtonCreate" + i + "/Label");
                Part<UITexture>(prefab, "uiRoot/ButtonCreate" + i + "/Texture");
            }
            friends.emptyText = Part<UILabel>(prefab, "uiRoot/emptyText");
            friends.guardianBattle_ObjectStarter = Prefab("UIScenes/GuardianBattle");
            PrefabButton(prefab, "uiRoot/ButtonBack", friends, "OnClickBack");
        });
    }
}
