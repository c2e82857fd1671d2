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
        // left, the timers; refresh, ready, the reward, the rebirth (its rubies), back
        Resources.RegisterPrefab("UIScenes/GuardianBattle", prefab =>
        {
            NGUIGuardianBattle battle = Part<NGUIGuardianBattle>(prefab, "");
            battle.m_pUIRootPanel = Part<UIRoot>(prefab, "uiRoot");
            battle.m_pGuardianTexture.material = new Material((Shader)null);
            Part<UILabel>(prefab, "m_pButton_Rebirth/LabelNeed");
            PrefabButton(prefab, "m_pButton_Rebirth", battle, "OnClickReBirth");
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
        // the hero battle's collection: three tabs, seven heroes each (the hero's slot, the souls
        // gathered and their bar, the reward button beside them), close
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_HeroBattleCollect", prefab =>
        {
            NGUIHeroBattleCollect collect = Part<NGUIHeroBattleCollect>(prefab, "");
            collect.adjutantSlot = Prefab("NGUIPrefabs/NGUI_PRF_AdjutantSlot");
            foreach (string tab in new[] { "TabEasy", "TabNormal", "TabHard" })
                PrefabButton(prefab, tab, collect, "OnClickTab");
            for (int i = 0; i < 7; i++)
            {
                // the reward button's name ends in the slot's number; the slot finds its texture by name
                PrefabButton(prefab, "Reward" + (i + 1), collect, "OnClickReWardBtn");
                collect.UISlotList[i] = Part<UITexture>(prefab, "Reward" + (i + 1) + "/Slot");
                Part<UITexture>(prefab, "Reward" + (i + 1) + "/rewardBtn");
                collect.UISlotBarList[i] = Part<UIProgressBar>(prefab, "Reward" + (i + 1) + "/Bar");
                collect.UISlotContLabelList[i] = Part<UILabel>(prefab, "Reward" + (i + 1) + "/Count");
            }
            collect.tipLabel = Part<UILabel>(prefab, "tipLabel");
            PrefabButton(prefab, "ButtonClose", collect, "OnClickClose");
        });
        // the hero battle: the two seasons (a toggle each, named with the gate type it picks), the
        // three difficulty tabs (their textures), the week's days, seven hero slots and their
        // frames, the entries left; the start (the stage start's hero mode), the collection, help, back
        Resources.RegisterPrefab("UIScenes/HeroBattle", prefab =>
        {
            NGUI_HeroBattle battle = Part<NGUI_HeroBattle>(prefab, "");
            battle.m_UIRoot = Part<UIRoot>(prefab, "uiRoot");
            NotSaved(battle, "EasyBtn", "NormalBtn");
            battle.EasyBtn = PrefabButton(prefab, "uiRoot/Season0", battle, "OnClickSeason");
            Toggle(prefab, "uiRoot/Season0", 9);
            battle.NormalBtn = PrefabButton(prefab, "uiRoot/Season1", battle, "OnClickSeason");
            Toggle(prefab, "uiRoot/Season1", 9);
            battle.ItemTexture_C = Part<UITexture>(prefab, "uiRoot/TabEasy");
            PrefabButton(prefab, "uiRoot/TabEasy", battle, "OnClickEasyBtn");
            battle.ItemTexture_B = Part<UITexture>(prefab, "uiRoot/TabNormal");
            PrefabButton(prefab, "uiRoot/TabNormal", battle, "OnClickNormalBtn");
            battle.ItemTexture_R = Part<UITexture>(prefab, "uiRoot/TabHard");
            PrefabButton(prefab, "uiRoot/TabHard", battle, "OnClickHardBtn");
            battle.m_SelectDay = Children<UITexture>(prefab, "uiRoot/Day", 7);
            battle.m_SelectDayOn = Children<UITexture>(prefab, "uiRoot/DayOn", 7);
            battle.m_Slot_Table = Children<UITexture>(prefab, "uiRoot/Slot", 7);
            battle.m_Contents_Table = Children<UITexture>(prefab, "uiRoot/Contents", 7);
            battle._EnterCount = Part<UILabel>(prefab, "uiRoot/EnterCount");
            battle._EnterCountLabel = Part<UILabel>(prefab, "uiRoot/EnterCountLabel");
            battle.SlotPrefab = Prefab("NGUIPrefabs/NGUI_PRF_AdjutantSlot");
            battle.CollectPrefab = Prefab("NGUIPrefabs/NGUI_PRF_HeroBattleCollect");
            battle.StagePopUpPrefab = Prefab("NGUIPrefabs/NGUI_PRF_StageStart");
            battle.m_InventoryPrefab = Prefab("UIScenes/NGUI_Inventory");
            PrefabButton(prefab, "uiRoot/ButtonBattleStart", battle, "OnClickBattleStartBtn");
            PrefabButton(prefab, "uiRoot/ButtonCollect", battle, "OnClickCollectStateBtn");
            PrefabButton(prefab, "uiRoot/ButtonHelp", battle, "OnClickHelpBtn");
            PrefabButton(prefab, "uiRoot/ButtonBack", battle, "OnClickBackButton");
        });
    }
}
