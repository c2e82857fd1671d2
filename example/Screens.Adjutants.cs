// The adjutants' part of the start's prefabs, as the engine's editor saved them: the owned adjutants'
// list and its rows (the inventory's adjutant tab), the card of the adjutant picked there with its
// buttons (equip on the hero, info), and the card those show; the adjutant PVP's lobby and its
// deck select.
using UnityEngine;

public static partial class StartScene
{
    static partial void RegisterAdjutants()
    {
        // an adjutant's info popup
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_AdjutantInfo", prefab =>
        {
            NGUIAdjutantInfo info = Resources.PrefabChild(prefab, "", typeof(NGUIAdjutantInfo)).GetComponent<NGUIAdjutantInfo>();
            info.adjutantCardPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantCardFrame");
        });
        // a row of the list: the adjutant's slot card, touched to pick it
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_SelectAdjutantItem", prefab =>
        {
            NGUISelectAdjutantItem item = Resources.PrefabChild(prefab, "", typeof(NGUISelectAdjutantItem)).GetComponent<NGUISelectAdjutantItem>();
            item.adjutantSlotPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantSlot");
            // the info popup a row opens where its list gives no callback
            Object.DestroyImmediate(item.nguiAdjutantInfo.gameObject);
            item.nguiAdjutantInfo = Resources.Load<NGUIAdjutantInfo>("NGUIPrefabs/NGUI_AdjutantInfo");
            // the expand row's label ("+5 Expand") in the widget shown only on that row
            Object.DestroyImmediate(item.limitLabel.gameObject);
            item.limitLabel = Part<UILabel>(prefab, "nguiLimitWidget/limitLabel");
            // touched, the row hands its own object to its click (a listener's, as the copy's own);
            // dragged, it drags the scroll view it finds above it (the list's: its own left empty)
            Resources.PrefabChild(prefab, "", typeof(BoxCollider), typeof(UIDragScrollView));
            foreach (string unset in new[] { "scrollView", "scrollViewSub", "mScroll" })
                Object.DestroyImmediate(prefab.transform.Find(unset).gameObject);
            UIEventListener.Get(prefab).onClick = item.OnClickAdjutant;
        });
        // the owned adjutants' list (a panel of its own): its scroll view of rows, the count owned and the sort buttons
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_SelectAdjutant", prefab =>
        {
            NGUISelectAdjutant list = Resources.PrefabChild(prefab, "", typeof(NGUISelectAdjutant), typeof(UIPanel)).GetComponent<NGUISelectAdjutant>();
            // the scroll view moves its rows up and down, as the list lays them out
            Resources.PrefabChild(list.nguiWidget.scollViewPanel.gameObject, "", typeof(UIScrollView)).GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
            list.nguiWidget.scrollViewContent = Resources.PrefabChild(list.nguiWidget.scollViewPanel.gameObject, "scrollViewContent", typeof(AdvenceListContent)).GetComponent<AdvenceListContent>();
            list.nguiWidget.scrollViewContent.itemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_SelectAdjutantItem");
            // the sort button and its menu's level sort (touched again, the other way round)
            PrefabButton(prefab, "sortButton", list, "OnClickSort");
            PrefabButton(list.nguiWidget.sortButtonContainer_Default.gameObject, "LevelButton", list, "OnClickSortLevel").onClick[0].parameters[0].value = false;
        });
        // the card an adjutant's row shows beside the list: the card, and the buttons that equip it
        // on the hero and open its info
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_AdjutantCardFrame", prefab =>
        {
            NGUIAdjutantCard card = Resources.PrefabChild(prefab, "", typeof(NGUIAdjutantCard)).GetComponent<NGUIAdjutantCard>();
            card.adjutantCardNewPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantCard");
        });
        // an adjutant's whole-screen info (the card's info button): its tabs, the grow tab's panel
        // (the grow script, the list of the other adjutants to pick as material, the grow button)
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Stage_AdjutantInfo_Grow", prefab =>
        {
            // the souls a grow's materials fly out as (by grade), each with its particle
            NGUIStageAdjutantGrow grow = Part<NGUIStageAdjutantGrow>(prefab, "");
            foreach (GameObject soul in new[] { grow.tier_1_soulPrefeb, grow.tier_2_soulPrefeb, grow.tier_3_soulPrefeb, grow.tier_4_soulPrefeb })
                Resources.PrefabChild(soul, "particle");
        });
        // the grow's success text (jackpot or plain), with its particle in front
        foreach (string fx in new[] { "fx_text_success", "fx_text_success00" })
            Resources.RegisterPrefab("FX/" + fx, effect => Resources.PrefabChild(effect, "_frontparticle"));
        // an adjutant's gear slot, touched to open its gear layer (Screens.AdjutantGear.cs)
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_AdjutantItemSlot", prefab => PrefabButton(prefab, "", Part<NGUIAdjutantItemSlot>(prefab, ""), "OnClickSlot"));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Stage_AdjutantInfo", prefab =>
        {
            NGUIStageAdjutantInfo info = Resources.PrefabChild(prefab, "", typeof(NGUIStageAdjutantInfo)).GetComponent<NGUIStageAdjutantInfo>();
            info.NGUIStageAdjutantGrowPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Stage_AdjutantInfo_Grow");
            info.selectAdjutantPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_SelectAdjutant");
            info.adjutantitemSlotprefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantItemSlot");
            for (int i = 0; i < info.adjutantItemPlace.Length; i++)
                info.adjutantItemPlace[i] = Resources.PrefabChild(prefab, "ItemPlace" + i).transform;
            info.tabFrames = new UIWidget[4];
            for (int i = 0; i < info.tabFrames.Length; i++)
                info.tabFrames[i] = Part<UIWidget>(prefab, "TabFrame" + i);
            // the ability grids' labels (the compared one's with their up/down arrows), the grade's
            // six stars and four big stars, the lock's label
            foreach (string label in new[] { "LabelLevel", "LabelATT", "LabelHP", "LabelDEF", "LabelRNG" })
                Resources.PrefabChild(prefab, "gridAbility/" + label, typeof(UILabel));
            foreach (string label in new[] { "LabelLDS", "LabelSTR", "LabelINT", "LabelPOL" })
                Resources.PrefabChild(prefab, "gridAbility2/" + label, typeof(UILabel));
            foreach (string label in new[] { "LabelATTReinforce", "LabelDEFReinforce", "LabelHPReinforce" })
                Resources.PrefabChild(prefab, "gridAbility3/" + label, typeof(UILabel));
            foreach (string label in new[] { "LabelATT", "LabelHP", "LabelDEF", "LabelRNG" })
            {
                Resources.PrefabChild(prefab, "gridCompareAbility/" + label, typeof(UILabel));
                Resources.PrefabChild(prefab, "gridCompareAbility/" + label + "/NGUI_PRF_UpDownArrow", typeof(NGUIUpDownArrow));
            }
            info.starTexture = new UITexture[6];
            for (int i = 0; i < info.starTexture.Length; i++)
                info.starTexture[i] = Part<UITexture>(prefab, "starGrid/Star" + i);
            info.bigStarTexture = new UITexture[4];
            for (int i = 0; i < info.bigStarTexture.Length; i++)
                info.bigStarTexture[i] = Part<UITexture>(prefab, "bigStarGrid/BigStar" + i);
            Resources.PrefabChild(prefab, "BiglockTexture/LabelLock", typeof(UILabel));
            // the three skills' buttons, each with its icon and the glow of the one shown
            info.skillButton = new UIButton[3];
            for (int i = 0; i < info.skillButton.Length; i++)
            {
                info.skillButton[i] = PrefabButton(prefab, "skillButtonGrid/Skill" + i, info, "OnClickSkill");
                Resources.PrefabChild(prefab, "skillButtonGrid/Skill" + i + "/TextureSkill", typeof(UITexture));
                Resources.PrefabChild(prefab, "skillButtonGrid/Skill" + i + "/TextureGlow", typeof(UITexture));
            }
            PrefabButton(prefab, "growButton", info, "OnClickGrow");
            info.uiGrowBtn = Part<UITexture>(prefab, "growButton");
            // the sale and release buttons, the gear layer an item slot opens (Screens.AdjutantGear.cs)
            PrefabButton(prefab, "sellButton", info, "OnSelectedSellClick");
            PrefabButton(prefab, "adjutantReleaseButton", info, "OnClickAdjutantRelease");
            info.adjutantEquipItemLayerPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantEquipItemLayer");
            // the state's label (Mounting...) on the state's texture, hidden with it when no state holds
            Object.DestroyImmediate(info.stateLabel.gameObject);
            info.stateLabel = Part<UILabel>(prefab, "stateTexture/stateLabel");
            // the fusion tab of an adjutant at its top level: its buttons (fusion, evolution,
            // transcendence) in a grid of their own, the fusion's scene they open; the healing button
            foreach (UIButton unplaced in new[] { info.fusionButton, info.evolutionButton, info.transcendenceButton })
                Object.DestroyImmediate(unplaced.gameObject);
            Part<UIGrid>(prefab, "fusionButtonGrid");
            info.fusionButton = PrefabButton(prefab, "fusionButtonGrid/fusionButton", info, "OnClickFusion");
            info.evolutionButton = PrefabButton(prefab, "fusionButtonGrid/evolutionButton", info, "OnClickEvolution");
            info.transcendenceButton = PrefabButton(prefab, "fusionButtonGrid/transcendenceButton", info, "OnClickTranscendence");
            info.fusionPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Fusion");
            PrefabButton(prefab, "healingButton", info, "OnClickHealing");
            PrefabButton(prefab, "BackButtonGrid/ButtonClose", info, "OnClickClose");
        });
        // the fusion's scene: the target's card and the materials' cards, each with the white card over
        // it, the background, the grade label, the result button; its effects (back card, grade up, result)
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Fusion", prefab =>
        {
            NGUIFusion fusion = Part<NGUIFusion>(prefab, "");
            fusion.adjutantCardPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantCardFrame");
            fusion.cardWhitePrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_FusionCardWhite");
            fusion.effect = new[] { "FX/fx_fusion_backcard", "FX/fx_fusion_gradeup", "FX/fx_fusion_result" };
            fusion.resultButton = PrefabButton(prefab, "resultButton", fusion, "OnClickResultButton");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_FusionCardWhite", typeof(UITexture));
        foreach (string fx in new[] { "fx_fusion_backcard", "fx_fusion_gradeup", "fx_fusion_result" })
            Resources.RegisterPrefab("FX/" + fx, effect => Resources.PrefabChild(effect, "particle"));
        // a transcendence's effects (on the material, on the adjutant, its end) and its success banner
        foreach (string fx in new[] { "fx_Transcendence1", "fx_Transcendence2", "fx_Transcendence3" })
            Resources.RegisterPrefab("FX/" + fx, effect => Resources.PrefabChild(effect, "particle"));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_TranscendenceSuccess", typeof(UITexture));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_InvenAdjutantInfoSelected", prefab =>
        {
            NGUIInvenAdjutantInfoSelected info = Resources.PrefabChild(prefab, "", typeof(NGUIInvenAdjutantInfoSelected)).GetComponent<NGUIInvenAdjutantInfoSelected>();
            info.adjutantCardPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantCardFrame");
            // the info and equip buttons, named as the tutorial finds them
            info.adjutantInfoButton.name = "InfoButton";
            info.adjutantEquipButton.name = "ButtonEquipStaff";
            PrefabButton(prefab, "ButtonEquipStaff", info, "OnClickEquipAdjutantStaff");
            PrefabButton(prefab, "adjutantEquip2ndButton", info, "OnClickEquipAdjutantGeneral");
            // the tab button that opens the card's info on its grow tab (its label set in Start)
            info.UIBtnList = new[] { Part<UITexture>(prefab, "ButtonFusion") };
            Resources.PrefabChild(prefab, "ButtonFusion/Label", typeof(UILabel));
        });
        // the adjutant book (the lobby's book button): its ten episode tabs and ten card places, the
        // cards (unowned ones under a darkened cover, unseen ones with a new mark), the owned count,
        // the page, the reward popup, the buttons (filter, reward, pages, back)
        Resources.RegisterPrefab("UIScenes/AdjutantBook", prefab =>
        {
            AdjutantBookScene book = Part<AdjutantBookScene>(prefab, "");
            AdjutantBookScene.NGUIWidget w = book.nguiWidget;
            for (int i = 0; i < 10; i++)
            {
                w.uiEquipPlace[i] = Part<UIWidget>(prefab, "tabGrid/Tab" + i);
                w.CardContainer[i] = Part<UIWidget>(prefab, "cardGrid/Card" + i);
            }
            // an episode's tab: its labels and new mark, touched to show the episode
            AdjutantEpisodeTabUI tab = Part<AdjutantEpisodeTabUI>(book.mAdjutantTabPref, "", typeof(UIToggle));
            tab.GetComponent<UIToggle>().group = 1;
            PrefabButton(book.mAdjutantTabPref, "", tab, "OnClickEpisodeObjTap");
            book.mAdjutantPref = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantCard");
            Part<UIPanel>(book.BookBG, "");
            Part<UITexture>(book.BookBG, "Texture");
            Part<UIPanel>(book.mAdjutantDeletePosNotiPref, "");
            // the reward popup: the card given, three rewards' labels and icons, the claim button
            AdjutantBookRewardPopUp reward = Part<AdjutantBookRewardPopUp>(book.mAdjutantRewardPref, "");
            reward.AdjutantCardPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantCard");
            for (int i = 0; i < 4; i++)
            {
                reward.rewardPlaceArr[i] = Part<UIWidget>(book.mAdjutantRewardPref, "rewardGrid/Reward" + i);
                reward.RewardLabelArr[i] = Part<UILabel>(book.mAdjutantRewardPref, "rewardGrid/Reward" + i + "/Label");
                reward.rewardTextureArr[i] = Part<UITexture>(book.mAdjutantRewardPref, "rewardGrid/Reward" + i + "/Icon");
            }
            Part<UILabel>(book.mAdjutantRewardPref, "rewardBtn/Label");
            PrefabButton(book.mAdjutantRewardPref, "rewardBtn", reward, "RewardBtnClk");
            PrefabButton(book.mAdjutantRewardPref, "ButtonClose", reward, "Close");
            Part<AdjutantBookFilterUI>(book.mAdjutantFilterPref, "");
            // the reward button, the reward label's parent (its texture greyed on the all tab)
            PrefabButton(prefab, "rewardButton", book, "OnClickRewardButton");
            Part<UITexture>(prefab, "rewardButton");
            w.RewardLabel = Part<UILabel>(prefab, "rewardButton/RewardLabel");
            w.fillterButton = PrefabButton(prefab, "fillterButton", book, "OnClickFillterButton");
            w.nextBtnTexture = Part<UITexture>(prefab, "nextButton");
            PrefabButton(prefab, "nextButton", book, "OnClickNextPageButton");
            w.preBtnTexture = Part<UITexture>(prefab, "preButton");
            PrefabButton(prefab, "preButton", book, "OnClickPrePageButton");
            PrefabButton(prefab, "SpecialTexture", book, "OnClickSpecialBook");
            PrefabButton(prefab, "ButtonBack", book, "OnClickBackButton");
        });
        // the adjutant PVP's lobby (the challenge modes' adjutant PVP): the ranking, battle ready, back
        Resources.RegisterPrefab("UIScenes/AdjutantPVP", prefab =>
        {
            NGUIAdjutantPVPLobby lobby = Part<NGUIAdjutantPVPLobby>(prefab, "");
            lobby.widget.rankPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_RankMode");
            lobby.adjutantSelectPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantPVPSelect");
            // the ranking is made in Awake from its prefab
            Object.DestroyImmediate(lobby.rankMode.gameObject);
            PrefabButton(prefab, "ButtonBattleReady", lobby, "OnClickBattleReady");
            PrefabButton(prefab, "ButtonBack", lobby, "OnClickBackButton");
        });
        // an adjutant's slot in a team (the PVP select's teams)
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_AdjutantSlot", prefab =>
        {
            NGUIAdjutantSlot slot = Part<NGUIAdjutantSlot>(prefab, "", typeof(UIWidget));
            for (int i = 0; i < slot.starTextre.Length; i++)
                slot.starTextre[i] = Part<UITexture>(prefab, "starGrid/Star" + i);
            for (int i = 0; i < slot.bigStarTextre.Length; i++)
                slot.bigStarTextre[i] = Part<UITexture>(prefab, "bigStarGrid/BigStar" + i);
            Part<UITexture>(prefab, "shaderRotating").material = new Material((Shader)null);
            // the face's own material, which the slot copies
            slot.faceTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        });
        // the PVP deck select: the owned adjutants' list, the five teams' tabs (each with its label,
        // highlight and lock), the teams' five slots and the arrow at the first empty one, the
        // buttons (start, auto setting, save, close)
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_AdjutantPVPSelect", prefab =>
        {
            NGUIAdjutantPVPSelect select = Part<NGUIAdjutantPVPSelect>(prefab, "", typeof(UIPanel));
            select.selectAdjutantPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_SelectAdjutant");
            select.adjutantInfoPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Stage_AdjutantInfo");
            for (int i = 0; i < 5; i++)
            {
                select.teamToggleButton[i] = Part<UIToggle>(prefab, "toggleGrid/Team" + i, typeof(BoxCollider));
                select.teamToggleButton[i].group = 21;
                Part<UILabel>(prefab, "toggleGrid/Team" + i + "/Label");
                Part<UITexture>(prefab, "toggleGrid/Team" + i + "/TextureUnHighlight");
                select.lockTexture[i] = Part<UITexture>(prefab, "toggleGrid/Team" + i + "/Lock");
                select.adjutantListWidget[i] = Part<UIWidget>(prefab, "Team" + i);
                select.adjuListPos[i] = new Vector3(-240f + 120f * i, -40f, 0f);
                select.myArrow[i] = Part<UITexture>(prefab, "Team" + i + "/Arrow").gameObject;
                select.adjutantWaveHpBars[i] = Part<UISlider>(prefab, "adjutantWaveHPWidget/Bar" + i);
            }
            select.teamToggleButton[0].startsActive = true;
            PrefabButton(prefab, "startBtn", select, "OnClickBattleStart");
            PrefabButton(prefab, "autoBtn", select, "OnAutoSettingButton");
            PrefabButton(prefab, "saveBtn", select, "OnClickSaveDeck");
            PrefabButton(prefab, "ButtonClose", select, "OnClose");
        });
        // a stage's tile in the adjutant wave's list: its hearts (first, middle, last), the boss and
        // bonus marks, its number; touched, it opens the stage's info
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_AdjutantWaveStageTile", prefab =>
        {
            NGUIAdjutantWaveStageTile tile = Part<NGUIAdjutantWaveStageTile>(prefab, "");
            for (int i = 0; i < tile.m_arrCheckHeart.Length; i++)
                tile.m_arrCheckHeart[i] = Part<UITexture>(prefab, "Heart" + i);
            PrefabButton(prefab, "", tile, "OnClickStage");
        });
        // a reward's slot: its icon, name and count
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_RewardItemSlot", typeof(NGUIRewardItemSlot));
        // a wave stage's info: its bosses and rewards, the start, close
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_AdjutantWaveStageInfo", prefab =>
        {
            NGUIAdjutantWaveStageInfo info = Part<NGUIAdjutantWaveStageInfo>(prefab, "");
            info.adjutantSlotPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_AdjutantSlot");
            info.rewardItemSlotPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_RewardItemSlot");
            info.battleStartButton = PrefabButton(prefab, "battleStartButton", info, "OnReady");
            PrefabButton(prefab, "ButtonClose", info, "OnClose");
        });
        // the adjutant wave (the challenge modes' adjutant wave): the stages' tiles, the team select
        // and stage info they open, the reset with its price and notice, back
        Resources.RegisterPrefab("UIScenes/AdjutantWave", prefab =>
        {
            NGUI_AdjutantWave wave = Part<NGUI_AdjutantWave>(prefab, "");
            wave.adjutantPVPSelect = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantPVPSelect");
            wave.adjutantWaveStageInfo = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantWaveStageInfo");
            Resources.PrefabChild(wave.widget.uiRoot.gameObject, "scrollView", typeof(UIScrollView));
            wave.widget.scrollViewContent = Part<AdvenceListContent>(wave.widget.uiRoot.gameObject, "scrollView/scrollViewContent");
            wave.widget.scrollViewContent.itemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantWaveStageTile");
            wave.widget.resetButton = PrefabButton(prefab, "uiRoot/resetButton", wave, "OnReset");
            PrefabButton(prefab, "uiRoot/ButtonTeam", wave, "OnOpenAdjutantSelect");
            PrefabButton(prefab, "uiRoot/ButtonBack", wave, "OnClickBackButton");
        });
        // the battle's team select as a round starts (or the team before falls): a team's card each,
        // the seconds left (the first team standing taken when they run out)
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_AdjutantWaveTeamSelect", prefab =>
        {
            NGUIAdjutantWaveTeamSelect select = Part<NGUIAdjutantWaveTeamSelect>(prefab, "", typeof(UIPanel));
            select.countLabel = Part<UILabel>(prefab, "countLabel");
            select.iconGrid = Part<UIGrid>(prefab, "iconGrid");
            select.iconPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AWSelectGroupIconNew");
        });
        // a team's card: its name, five slots (face, HP bar, the fallen mark), the outline when chosen
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_AWSelectGroupIconNew", prefab =>
        {
            NGUIAWSelectGroupIconNew icon = Part<NGUIAWSelectGroupIconNew>(prefab, "");
            icon.AdjutantGrid = Part<UIGrid>(prefab, "AdjutantGrid");
            for (int i = 0; i < 5; i++)
            {
                icon.slots[i] = Part<UIWidget>(prefab, "AdjutantGrid/SlotPlace" + (i + 1)).gameObject;
                icon.AdjutantHP[i] = Part<UIProgressBar>(prefab, "AdjutantGrid/SlotPlace" + (i + 1) + "/HP");
                icon.defeatTexture[i] = Part<UITexture>(prefab, "AdjutantGrid/SlotPlace" + (i + 1) + "/Defeat");
            }
            icon.nameLabel = Part<UILabel>(prefab, "nameLabel");
            icon.outLineTexture = Part<UITexture>(prefab, "outLineTexture");
            PrefabButton(prefab, "", icon, "OnClick");
        });
        // a wave's result: the stage, its kills and honor, the drops (honor left out), the buttons back
        // to the wave's list and on to the next stage
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_WaveResult", prefab =>
        {
            NGUIWaveResult result = Part<NGUIWaveResult>(prefab, "", typeof(UIPanel));
            result.gainLabel = Children<UILabel>(prefab, "GainLabel", 3);
            Resources.PrefabChild(prefab, "scrollView", typeof(UIPanel), typeof(UIScrollView));
            result.scrollViewContent = Part<AdvenceListContent>(prefab, "scrollView/scrollViewContent");
            result.scrollViewContent.itemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_GameResultDropItem");
            result.buttonGrid = Part<UIGrid>(prefab, "ButtonGrid");
            PrefabButton(prefab, "ButtonGrid/ButtonConfirm", result, "OnConfirmButton");
            result.nextButton = PrefabButton(prefab, "ButtonGrid/ButtonNext", result, "OnNextButton");
        });
        // the banner over each side's adjutants as a round starts: its nickname and deck buffs
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_AdjutantBattleDialog", typeof(NGUIDialogAdjutantPVP));
        // the adjutant battle's camera, its clips (each side shown, the win) played on its root
        Resources.RegisterPrefab("FX/AdjutantMatchCamAni", cam =>
        {
            Part<Camera>(cam, "Camera");
            Part<Animation>(cam, "");
        });
        // the adjutant battle panel's parts: an HP bar, its leadership label, a skill's dialog, the result
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_AdjutantPVPHPBar", typeof(NGUIMiniProgressBar));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_AdjutantPVPLeadership", typeof(UILabel));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_AdjutantPVPSkillDialog", typeof(NGUIAdjutantPVPSkillDialog));
        // the round's banner as a round starts, the button that speeds the battle up
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_PVPRound", typeof(NGUIPVPRound));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_FastButton", prefab =>
        {
            NGUIFastButton fast = Part<NGUIFastButton>(prefab, "");
            PrefabButton(prefab, "", fast, "OnFastModeClick");
        });
        // the battle's result: a row a value (time, gold, rank, streak, point, percentage, wins, honor),
        // the buttons that close it and fight again
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_AdjutantPVPResult", prefab =>
        {
            NGUIAdjutantPVPResult result = Part<NGUIAdjutantPVPResult>(prefab, "");
            result.resultGridItems = new UILabel[8];
            result.resultLabel = new UILabel[8];
            for (int i = 0; i < 8; i++)
            {
                result.resultGridItems[i] = Part<UILabel>(prefab, "labelGrid/" + (NGUIAdjutantPVPResult.LabelUIType)i);
                result.resultLabel[i] = Part<UILabel>(prefab, "labelGrid/" + (NGUIAdjutantPVPResult.LabelUIType)i + "/Value");
            }
            PrefabButton(prefab, "ButtonConfirm", result, "OnClickConfirm");
            PrefabButton(prefab, "againButton", result, "OnClickBattleAgain");
        });
    }
}
