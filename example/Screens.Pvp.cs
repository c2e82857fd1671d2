// The PVP part of the start's prefabs, as the engine's editor saved them: the challenge modes'
// screen the lobby opens (its PVP button), the PVP screen (eSCENE_PVP) with its ranking (the
// player's record, the rankers and friends, the heroes it fights with) and match button, and the
// wait screen the match opens (each side's name, rank, level and heroes, the countdown); each
// script, and the children, array entries, list rows and buttons its code looks up.
using UnityEngine;

public static partial class StartScene
{
    // n labels under a path, named 0..n-1
    static UILabel[] PvpLabels(GameObject prefab, string path, int n)
    {
        var labels = new UILabel[n];
        for (int i = 0; i < n; i++)
            labels[i] = Part<UILabel>(prefab, path + "/" + i);
        return labels;
    }

    static partial void RegisterPvp()
    {
        // the raid table's levels (GuardianGenerator's scene path ends in the level's name): the
        // PVP arena and the guardian's field, their objects under RootObject, which the battle takes over
        EngineLoop.RegisterScene("RaidArena", () => new GameObject("RootObject"));
        EngineLoop.RegisterScene("RaidField", () =>
        {
            // the guardian's intro camera (MobRaid.StartIntro finds it by name)
            GameObject intro = new GameObject("Sinsu_IntroCam");
            new GameObject("Cam").AddComponent<Camera>().transform.parent = intro.transform;
            new GameObject("RootObject");
        });
        // the fade the PVP battle opens with: its black screen
        Resources.RegisterPrefab("NGUIPrefabs/PRF_SceneFade", typeof(FadeScene));
        // the mounts the PVP battle opens on (MountTable's model column), in the Mob bundle: the
        // animator (ready, ride, the charge's attack, its run while "Speed" is up) with the event
        // handler the rider's hits go through, its bones and body, the saddle and shadow; no rider
        // and no spear until the battle gives them
        foreach (string model in TableColumn("MountTable", 2))
            Resources.RegisterPrefab("Mob/Mount/" + model, horse =>
            {
                Mount mount = horse.AddComponent<Mount>();
                mount.Anim = Part<Animator>(horse, model, typeof(AnimEventHandler));
                var controller = new RuntimeAnimatorController { name = "Mount_Controller" };
                foreach (string name in new[] { "Ready", "Ride", "Run" })
                    controller.AddState(Clip(name, loop: true));
                controller.AddState(Clip("Attack1"), "Ready");
                controller.AddTransition("Ready", "Run", "Speed", true, 0.1f);
                controller.AddTransition("Run", "Ready", "Speed", false, 0.1f);
                mount.Anim.runtimeAnimatorController = controller;
                Body(mount.Anim.gameObject);
                Part<Mount>(horse, "");
                NotSaved(mount, "humanMaster", "objSpear");
                NotSaved(mount.Anim.GetComponent<AnimEventHandler>(), "parent");
            });
        // a hero's controller on a mount (Player.Init's "MobPC/Mount_Key_Controller"): sitting the
        // mount, the versus pose, the joust's charge whose lance hits (HitEvent), the falls
        foreach (string key in TableColumn("CharacterBasic", 0))
        {
            var ride = new RuntimeAnimatorController { name = "Mount_" + key + "_Controller" };
            foreach (string name in new[] { "Mount2", "Versus" })
                ride.AddState(Clip(name, loop: true));
            ride.AddState(Clip("Mount1"), "Mount2");
            ride.AddState(Clip("HorseCamMountVS", hitEvent: "HitEvent"), "Mount2");
            foreach (string name in new[] { "Mountdeath", "Mountdown" })
                ride.AddState(Clip(name));
            Resources.RegisterAsset("MobPC/" + ride.name, ride);
        }
        // a hero's shadow (Human.shadow, from the FX bundle): a mesh the mount hides under its rider
        Resources.RegisterPrefab("FX/Shadow", typeof(MeshRenderer));
        // a ranker's row: rank, name, score, wins
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_RankItem", typeof(NGUIRankItem));
        // the ranking: the column titles, the player's record (the PC PVP's at index 1), the
        // rankers and the friends, the three heroes, the message box under the list
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_RankMode", rank =>
        {
            NGUIRankMode mode = rank.AddComponent<NGUIRankMode>();
            mode.rankContainer = Part<UIWidget>(rank, "rankContainer");
            mode.rankColumnLabel01 = PvpLabels(rank, "rankContainer/Column01", 5);
            mode.rankColumnLabel02 = PvpLabels(rank, "rankContainer/Column02", 5);
            mode.myRankLabel = PvpLabels(rank, "myRankContainer/Rank", 2);
            mode.myWinRateLabel = PvpLabels(rank, "myRankContainer/WinRate", 2);
            mode.myWinCountLabel = PvpLabels(rank, "myRankContainer/WinCount", 2);
            mode.myLoseCountLabel = PvpLabels(rank, "myRankContainer/LoseCount", 2);
            mode.myWeekPointLabel = PvpLabels(rank, "myRankContainer/WeekPoint", 2);
            mode.heroSlot = new NGUIHeroesSlot[3];
            for (int i = 0; i < 3; i++)
            {
                // each slot's face with its material, which the slot copies
                mode.heroSlot[i] = Part<NGUIHeroesSlot>(rank, "HeroSlot" + i);
                mode.heroSlot[i].faceTeture.material = new Material((Shader)null);
            }
            Part<UILabel>(rank, "rankContainer/TextureScrollViewBG/TextureMessageBox/Label");
            mode.scrollViewContent01 = Part<AdvenceListContent>(rank, "rankContainer/scrollViewContent01");
            mode.scrollViewContent01.itemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_RankItem");
            mode.scrollViewContent02 = Part<AdvenceListContent>(rank, "rankContainer/scrollViewContent02");
            mode.scrollViewContent02.itemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_RankItem");
            PrefabButton(rank, "ButtonHeroes", mode, "OnHeroesManagerOpen");
            Part<NGUIRankMode>(rank, "");
        });
        // the match's wait screen: each side's panel, and where its three heroes stand
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_PvPWaitLoading", wait =>
        {
            wait.AddComponent<NGUIPvPWaitLoading>().vecCharPos = new Vector3[3];
            // a winning streak's number (Screens.FriendBattles.cs), over each side's panel
            wait.GetComponent<NGUIPvPWaitLoading>().winningStreakFontPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_WinningStreakFont");
            Part<NGUIPvPWaitLoading>(wait, "");
        });
        // the PVP screen: the ranking, the match (and its wait screen), back
        Resources.RegisterPrefab("UIScenes/PVP", prefab =>
        {
            PVPScene pvp = prefab.AddComponent<PVPScene>();
            PVPScene.NGUIWidget w = pvp.m_oWidget = new PVPScene.NGUIWidget();
            w.uiRoot = Part<UIRoot>(prefab, "uiRoot");
            w.rankPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_RankMode");
            w.waitLoadingPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_PvPWaitLoading");
            PrefabButton(prefab, "uiRoot/ButtonMatch", pvp, "OnClickMatch");
            PrefabButton(prefab, "uiRoot/ButtonBack", pvp, "OnClickBackButton");
            Part<PVPScene>(prefab, "");
        });
        scenes[E_SCENE.eSCENE_PVP] = "UIScenes/PVP";
        // the challenge modes: PVP, back to the lobby
        Resources.RegisterPrefab("UIScenes/SelectBattle", prefab =>
        {
            SelectBattleUI select = prefab.AddComponent<SelectBattleUI>();
            SelectBattleUI.NGUIWidget w = select.NGUI = new SelectBattleUI.NGUIWidget();
            w.uiRoot = Part<UIRoot>(prefab, "uiRoot");
            w.pvpPrefab = Resources.Load<GameObject>("UIScenes/PVP");
            w.adjutantPvpPrefab = Resources.Load<GameObject>("UIScenes/AdjutantPVP");
            w.GuardianBattleFriendsPrefab = Resources.Load<GameObject>("UIScenes/GuardianBattleFriends");
            PrefabButton(prefab, "uiRoot/ButtonGuardianBattle", select, "GotoGuardianBattle");
            w.HeroBattlePrefab = Resources.Load<GameObject>("UIScenes/HeroBattle");
            PrefabButton(prefab, "uiRoot/ButtonHeroBattle", select, "GotoHeroBattle");
            w.AdjutantMobWavePrefab = Resources.Load<GameObject>("UIScenes/AdjutantWave");
            w.adjutantWaveEnterButton = PrefabButton(prefab, "uiRoot/adjutantWaveEnterButton", select, "GotoAdjutantMobWave");
            w.scrollView = Part<AdvenceListContent>(prefab, "uiRoot/scrollView");
            PrefabButton(prefab, "uiRoot/ButtonPVP", select, "GotoPVP");
            PrefabButton(prefab, "uiRoot/ButtonAdjutantPVP", select, "SelectAdjutantBattleModeWidget");
            PrefabButton(prefab, "uiRoot/ButtonBack", select, "OnClickBackButton");
            Part<SelectBattleUI>(prefab, "");
        });
    }
}
