// The stages' part of the start's prefabs, as the engine's editor saved them: the map the lobby
// opens (its episode scrolls, each episode's stage buttons, the stage info and the stage start with
// the party and adjutants), the cutscene scene the stage start goes through, and the result.
using UnityEngine;

public static partial class StartScene
{
    static partial void RegisterStages()
    {
        // a stage's button on an episode's map: its lock (found by name) and its click
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_StageButton", prefab =>
        {
            NGUIStageButton stageButton = Part<NGUIStageButton>(prefab, "");
            PrefabButton(prefab, "", stageButton, "OnClickStageButton");
            Part<UITexture>(prefab, "TextureLock");
        });
        // an episode's map: its three stage buttons (NGUI_PRF_StageButton01-03, made again from the
        // button prefab as it wakes) and the roads between them
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_SelectStage", prefab =>
        {
            NGUISelectStage stages = Part<NGUISelectStage>(prefab, "");
            stages.stageButtonPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_StageButton");
            stages.stageButtons = Children<NGUIStageButton>(prefab, "NGUI_PRF_StageButton", 3, "{0:D2}");
            stages.roadTexture = Children<UITexture>(prefab, "TextureRoad", 2, "{0:D2}");
        });
        // a reward in the stage info's lists: an item shows as the inventory's item
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_StageInfoRewardItem", prefab =>
            { NGUIStageInfoRewardItem r = Part<NGUIStageInfoRewardItem>(prefab, ""); r.m_pfEquipItem = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Inven_EquipItem"); r.m_pfAdjutantEquipItem = Resources.Load<GameObject>("NGUIPrefabs/NGUI_SelectAdjutantEquipItem"); });
        // the stage info: its name, rewards and mobs, closed or taken on to the stage start
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_StageInfo", prefab =>
        {
            NGUIStageInfo info = Part<NGUIStageInfo>(prefab, "");
            info.rewardScrollView.itemPrefab = info.bossScrollView.itemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_StageInfoRewardItem");
            PrefabButton(prefab, "ButtonClose", info, "OnClickClose");
            PrefabButton(prefab, "ButtonBattleReady", info, "OnClickReadyBattle");
        });
        // the stage start: the hero, four equipment slots, two adjutant slots, the stage buffs, the
        // ticket cost and the start, auto start and close buttons
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_StageBuffSelect", prefab =>
        {
            NGUIBuffSelectUI buffs = Part<NGUIBuffSelectUI>(prefab, "");
            buffs.buffList = Children<UITexture>(prefab, "Buff", 3, "{0}", typeof(UIToggle));
            foreach (UITexture buff in buffs.buffList) Part<UILabel>(buff.gameObject, "LabelGold");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_StageStart", prefab =>
        {
            NGUIStageStart start = Part<NGUIStageStart>(prefab, "");
            start.equipSlotPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Inven_EquipSlot");
            start.stageBuffPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_StageBuffSelect");
            start.equipSlotPlace = Children<UIWidget>(prefab, "EquipSlot", 4);
            start.starTexture = Children<UITexture>(prefab, "StarGrid/Star", 5);
            start.bigStarTexture = Children<UITexture>(prefab, "StarGrid/BigStar", 3);
            start.adjutantSlotPlace = Children<UIWidget>(prefab, "AdjutantSlot", 2);
            start.adjutantSelectLabel = Children<UILabel>(prefab, "LabelAdjutantSelect", 2);
            start.changeAdjutantLabel = Children<UILabel>(prefab, "LabelChangeAdjutant", 2);
            start.emptyAdjutantslotButton = new UIButton[2];
            for (int i = 0; i < 2; i++)
                start.emptyAdjutantslotButton[i] = PrefabButton(start.adjutantSlotPlace[i].gameObject, "ButtonEmpty", start, "OnClickEmptyAdjutantSlot");
            start.battleStartButton = PrefabButton(prefab, "ButtonGrid/ButtonBattleStart", start, "OnClickBattleStart");
            start.battleAutoButton = PrefabButton(prefab, "ButtonGrid/ButtonBattleAuto", start, "OnClickAutoRePlayBattleStart");
            start.battleHerosButton = PrefabButton(prefab, "ButtonGrid/ButtonHerosBattle", start, "OnClickBattleStart");
            Part<UILabel>(prefab, "ButtonGrid/ButtonHerosBattle/Label");
            Part<UIGrid>(prefab, "ButtonGrid");
            PrefabButton(prefab, "ButtonClose", start, "OnClickClose");
            NotSaved(start, "overlapScene", "shopSceneobj");
        });

        // the map: three episode scrolls on the map's camera (touched through it), the episodes'
        // stage maps, the page and back buttons, the account panel; the lobby's scenario button
        // opens it in the lobby, a lost stage goes back to it as a scene of its own
        scenes[E_SCENE.eSCENE_SELECT_MAP] = "UIScenes/SelectMap";
        Resources.RegisterPrefab("UIScenes/SelectMap", prefab =>
        {
            SelectMapScene map = Part<SelectMapScene>(prefab, "");
            SelectMapScene.NGUIWidget w = map.nguiWidget;
            map.objScroll = Children<MapScroll>(prefab, "MapCamera/Scroll", SelectMapScene.MAX_MAP_COUNT, "{0:D2}", typeof(BoxCollider), typeof(Animation));
            // the map's camera, set apart from the screens, looks at the scrolls side by side in
            // front of it, the first in the middle of the view
            map.camMap = Part<Camera>(prefab, "MapCamera");
            map.camMap.transform.localPosition = new Vector3(5000f, 0f, 0f);
            for (int i = 0; i < map.objScroll.Length; i++) map.objScroll[i].transform.localPosition = new Vector3(i == 0 ? 0f : i == 1 ? -3f : 3f, 0f, 10f);
            // each scroll's mesh and its saved material
            foreach (MapScroll scroll in map.objScroll) scroll.skinMesh.material = new Material(Shader.Find("TK/BrightDecal"));
            // the reward adjutant card's turning frame and its saved material
            Resources.PrefabChild(w.rewardAdjutantSlot.shaderRotating.gameObject, "", typeof(UITexture)).GetComponent<UITexture>().material = new Material(Shader.Find("Unlit/Transparent Colored"));
            w.selectStagePrefab = new[] { Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_SelectStage"), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_SelectStage") };
            w.stageInfoScenePrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_StageInfo");
            w.stageStartScenePrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_StageStart");
            w.inventoryScenePrefab = Resources.Load<GameObject>("UIScenes/NGUI_Inventory");
            w.topContaninerPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_TopContainer");
            w.broadCastPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_BroadCast");
            w.prevButton = PrefabButton(prefab, "ButtonPrev", map, "OnClickEpisodePageButton");
            w.nextButton = PrefabButton(prefab, "ButtonNext", map, "OnClickEpisodePageButton");
            PrefabButton(prefab, "ButtonPickMap", map, "OnClickPickMap");
            PrefabButton(prefab, "ButtonBack", map, "OnClickBackButton");
            NotSaved(map, "childController", "parentController");
        });

        // episode 1's stages' level (StageList's level path ends in its name): its objects under
        // RootObject, which the battle takes over
        EngineLoop.RegisterScene("Stage1", () => new GameObject("RootObject"));

        // those stages' mob triggers (the level's, in the Triggers bundle under the mob generator's
        // name): a zone over the field that brings in group 1, the boss, once group 0 is cleared
        foreach (string generator in new[] { "MobPosition_Episode1_01", "MobPosition_Episode1_02", "MobPosition_Episode1_03" })
            Resources.RegisterPrefab("Triggers/" + generator, prefab =>
            {
                MobGateTrigger zone = Part<MobGateTrigger>(prefab, "BossZone");
                zone.nMobGroupIndex = 1;
                zone.nNeedClearMobGroup = 0;
                zone.transform.localScale = new Vector3(40f, 40f, 1f);
                // a zone, not a gate: no gate object or block mask
                NotSaved(zone, "gateObject", "blockMask");
            });

        // the stage start goes through the cutscene scene on to the dialog scene and the battle
        scenes[E_SCENE.eSCENE_CUTSCENE] = "UIScenes/Cutscene";
        Resources.RegisterPrefab("UIScenes/Cutscene", prefab => NotSaved(Part<CutsceneScene>(prefab, ""), "childController", "parentController"));

        // the result: the hero's exp and level, gold, the adjutants' two slots, the drops and the
        // buttons back to the map, again, and on to the next stage
        scenes[E_SCENE.eSCENE_GAME_RESULT] = "UIScenes/GameResult";
        // a drop in the result's list: the reward card it shows
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GameResultDropItem", prefab =>
            Part<NGUIGameResultDropItem>(prefab, "").gRewardItemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_RewardItem"));
        Resources.RegisterPrefab("UIScenes/GameResult", prefab =>
        {
            GameResultUI result = Part<GameResultUI>(prefab, "", typeof(UIRoot));
            GameResultUI.NGUIWidget ui = result.TheUI;
            ui.adjutantContainer = Children<UIWidget>(prefab, "AdjutantContainer", 2);
            // each adjutant's face (its saved material: the face's masks set on a copy of it), level,
            // name and exp bar (found by name in its container)
            foreach (UIWidget adjutant in ui.adjutantContainer)
            {
                Part<UITexture>(adjutant.gameObject, "TextureFace").material = new Material(Shader.Find("Unlit/Transparent Colored"));
                Part<UILabel>(adjutant.gameObject, "LabelLevel");
                Part<UILabel>(adjutant.gameObject, "LabelName");
                Part<UILabel>(adjutant.gameObject, "TextureProgressExpBG/LabelProgressExp");
                Part<UITexture>(adjutant.gameObject, "TextureProgressExpBG/ProgressExp");
            }
            // the hero's face and its saved material (the face's masks set on a copy of it)
            ui.faceTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            ui.scrollViewContent.itemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_GameResultDropItem");
            ui.resultConfirmButton = PrefabButton(prefab, "ButtonGrid/ButtonConfirm", result, "OnClickOK");
            ui.resultRestartButton = PrefabButton(prefab, "ButtonGrid/ButtonRetry", result, "OnClickRestart");
            ui.resultNextStageButton = PrefabButton(prefab, "ButtonGrid/ButtonNextStage", result, "OnClickNextStage");
            // the ready and next stage buttons' images (set as the result wakes)
            Part<UITexture>(prefab, "ButtonGrid/ButtonNextStage");
            ui.resultReadyButton = Part<UIButton>(prefab, "ButtonGrid/resultReadyButton", typeof(UITexture));
            ui.resultInventoryButton = PrefabButton(prefab, "ButtonGrid/ButtonInventory", result, "OnClickInventory");
            ui.buttonGrid = Part<UIGrid>(prefab, "ButtonGrid");
            ui.stageStartScenePrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_StageStart");
            // the guardian battle's result: the damage, attempts, gold and honor, each a name and its value
            foreach (string label in new[] { "LabelDamage/LabelDamageValue", "LabeParticipationCount/LabeParticipationCountValue", "LabelGainGold/LabelGainGoldValue", "LabelHonor/LabelGainHonorValue" })
            {
                Part<UILabel>(ui.GuardianResultContainer.gameObject, label.Split('/')[0]);
                Part<UILabel>(ui.GuardianResultContainer.gameObject, label);
            }
            NotSaved(result, "childController", "parentController");
        });

        // the guide the rebirth offer shows as the hero falls: the shop, the inventory and the
        // dominion (a button, locked until stage 5 is cleared)
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_RebirthGuide", prefab =>
            Resources.PrefabChild(Part<NGUIResultGuideKaKao>(prefab, "").nguiWidget.RebirthSceneMoveDominionTexture.gameObject, "", typeof(UIButton)));

        // a reward card in the reward boxes: gold (its icon and amount) or an item (as the
        // inventory's item), its name, on a panel of its own that fades
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_RewardItem", prefab =>
        {
            NGUIRewardItem item = Part<NGUIRewardItem>(prefab, "", typeof(UIPanel));
            item.mainPanel = prefab.GetComponent<UIPanel>();
            item.equipmentItemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Inven_EquipItem");
            item.adjutantSlotPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantSlot");
        });
        // the reward boxes after a win: three boxes (a touch picks one; its glow), the two opened
        // boxes, the cards over them, the confirm and one-more (rubies) buttons, the reward's
        // flash (found on the card again by its clone's name)
        scenes[E_SCENE.eSCENE_GAMBLE] = "UIScenes/Reward";
        Resources.RegisterPrefab("UIScenes/Reward", prefab =>
        {
            RewardScene reward = Part<RewardScene>(prefab, "");
            RewardScene.NGUIWidget w = reward.rewardWidget;
            w.boxTexture = Children<UITexture>(prefab, "TextureBox", 3, "{0:D2}", typeof(BoxCollider));
            foreach (UITexture box in w.boxTexture) Part<UITexture>(box.gameObject, "TextureBoxFX");
            w.boxOpenTexture = Children<UITexture>(prefab, "TextureBoxOpen", 2, "{0:D2}");
            w.rewardItemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_RewardItem");
            PrefabButton(prefab, "confirmButton", reward, "OnClickConfirm");
            PrefabButton(prefab, "oneMoreButton", reward, "OnClickRestart");
            EventDelegate.Add(w.autoButton.onChange, new EventDelegate(reward, "OnClickAutoButton"));
            reward.rewardEffect = new[] { "ui_fx_reward01" };
            NotSaved(reward, "childController", "parentController", "tempGameObject", "originCardGo", "pRewardItem", "boxFxObject");
        });
    }
}
