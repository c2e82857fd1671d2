// The heroes and items part of the start's prefabs: the heroes screen (and the hero's upgrade panel
// the lobby opens too), the inventory with its gems screen (its promotion, option resets and gem
// recipe), the upgrade result and the skill screen, with the popups they load, as the engine's
// editor saved them: each script, and the children, array entries and prefab fields its code looks
// up.
using System;
using UnityEngine;

public static partial class StartScene
{
    // the entries of an array field: children NAME0, NAME1, ... with the script
    static T[] Parts<T>(GameObject prefab, string name, int count) where T : Component
    {
        var parts = new T[count];
        for (int i = 0; i < count; i++)
            parts[i] = Part<T>(prefab, name + i);
        return parts;
    }

    static GameObject Prefab(string path) { return Resources.Load<GameObject>(path); }

    // an item's icon drawn in a prefab (an inventory row: its compare labels and stars)
    static NGUIInvenEquipmentItem EquipItemPart(GameObject prefab, string path)
    {
        NGUIInvenEquipmentItem item = Part<NGUIInvenEquipmentItem>(prefab, path);
        item.compareLabels = Parts<UILabel>(prefab, path + "/LabelCompare", 4);
        item.starTexture = Parts<UITexture>(prefab, path + "/TextureStar", 5);
        return item;
    }

    // an option row's two rolling columns: a scroll view each, its wrap of ten labels
    static NGUIOptionRenewer OptionRow(GameObject prefab, string path)
    {
        NGUIOptionRenewer row = Part<NGUIOptionRenewer>(prefab, path);
        for (int w = 0; w < 2; w++)
        {
            string view = path + "/ScrollView" + w;
            row.scrollView[w] = Part<UIScrollView>(prefab, view);
            row.wrap[w] = Part<UIWrapContent>(prefab, view + "/Wrap");
            Part<UICenterOnChild>(prefab, view + "/Wrap");
            for (int l = 0; l < 10; l++)
                Part<UILabel>(prefab, view + "/Wrap/Label" + l);
        }
        return row;
    }

    static partial void RegisterHeroes()
    {
        scenes[E_SCENE.eSCENE_HEROES] = "UIScenes/Heroes";
        scenes[E_SCENE.eSCENE_INVEN] = "UIScenes/NGUI_Inventory";
        scenes[E_SCENE.eSCENE_UPGRADE_RESULT] = "UIScenes/UpgradeResult";
        scenes[E_SCENE.eSCENE_SKILL] = "UIScenes/Skill";

        // the heroes screen: a row per hero owned, the three party slots, the sort tabs
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Heroes_Slot", slot =>
        {
            // the face's own material, which the slot copies for each hero's face
            Part<NGUIHeroesSlot>(slot, "", typeof(NGUIHeroesSlotDragDropItem), typeof(BoxCollider)).faceTeture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Heroes_Item", item =>
        {
            NGUIHeroesItem row = Part<NGUIHeroesItem>(item, "");
            row.m_goSlotPrfab = Prefab("NGUIPrefabs/NGUI_PRF_Heroes_Slot");
            NotSaved(row, "m_UIHeroesSlot");
            PrefabButton(item, "", row, "OnClickItem");
        });
        // a hero's stats beside its model: a label a stat, its level and exp
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_CharDetailInfo", detail =>
        {
            NGUIInvenCharInfo info = Part<NGUIInvenCharInfo>(detail, "");
            info.CharacterInfoLabel = Parts<UILabel>(detail, "scrollViewContents/LabelStat", 29);
            info.scrollViewContents = Part<UIScrollView>(detail, "scrollViewContents", typeof(UIPanel));
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Heroes_Info", info =>
        {
            NGUIHeroesInfo panel = Part<NGUIHeroesInfo>(info, "");
            panel.charDetailInfoPrefab = Prefab("NGUIPrefabs/NGUI_PRF_CharDetailInfo");
            // the three skills' buttons, each with its icon and glow
            panel.skillButton = Parts<UIButton>(info, "SkillButton", 3);
            panel.skillTexture = Array.ConvertAll(panel.skillButton, b => Part<UITexture>(info, b.name + "/TextureSkill"));
            panel.skillGlowTexture = Array.ConvertAll(panel.skillButton, b => Part<UITexture>(info, b.name + "/TextureGlow"));
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Heroes_Upgrade", upgrade =>
        {
            NGUIHeroesUpgrade panel = Part<NGUIHeroesUpgrade>(upgrade, "");
            panel.charStatsBefore = Parts<UILabel>(upgrade, "LabelStatsBefore", 3);
            panel.charStatsAfter = Parts<UILabel>(upgrade, "LabelStatsAfter", 3);
            panel.conditionPlace = Parts<UIWidget>(upgrade, "ConditionPlace", 4);
            panel.conditionLabel = Parts<UILabel>(upgrade, "LabelCondition", 4);
            PrefabButton(upgrade, "upgradeButton", panel, "OnClickHeroUpgrade");
            PrefabButton(upgrade, "closeButton", panel, "OnClickClose");
            // an item a condition names is drawn as an equipment slot
            panel.invenEquipSlotPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_EquipSlot");
            // the hero before and after: its picture and stars, its model's panel and camera
            panel.heroViewContainer = Parts<UIWidget>(upgrade, "HeroView", 2);
            panel.heroPanel = Parts<UIPanel>(upgrade, "HeroPanel", 2);
            for (int i = 0; i < 2; i++)
            {
                Part<UITexture>(upgrade, "HeroView" + i + "/TextureHero");
                Part<UIGrid>(upgrade, "HeroView" + i + "/UIStarGrid");
                for (int s = 1; s <= 4; s++)
                    Part<UITexture>(upgrade, "HeroView" + i + "/UIStarGrid/TextureBigStar0" + s);
                for (int s = 1; s <= 7; s++)
                    Part<UITexture>(upgrade, "HeroView" + i + "/UIStarGrid/TextureStar0" + s);
                Part<Camera>(upgrade, "HeroPanel" + i + "/HeroCamera");
            }
        });
        Resources.RegisterPrefab("UIScenes/Heroes", heroes =>
        {
            HeroesScene scene = Part<HeroesScene>(heroes, "");
            scene.widget.tabSubs = Parts<UIToggle>(heroes, "TabSub", 4);
            foreach (UIToggle tab in scene.widget.tabSubs)
                tab.group = 2;
            scene.widget.heroesSlotDragDropPlace = new NGUIHeroesSlotDragDropPlace[3];
            for (int i = 0; i < 3; i++)
            {
                // the code finds the second slot by its name (TextureHeroSlot02)
                NGUIHeroesSlotDragDropPlace place = Part<NGUIHeroesSlotDragDropPlace>(heroes, "TextureHeroSlot0" + (i + 1));
                place.heroesOrderNumber = i;
                place.heroesSlotPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Heroes_Slot");
                NotSaved(place, "nguiHeroesSlot");
                scene.widget.heroesSlotDragDropPlace[i] = place;
            }
            scene.widget.scrollViewContents.itemPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Heroes_Item");
            scene.widget.heroesInfoPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Heroes_Info");
            scene.widget.heroesUpgradePrefab = Prefab("NGUIPrefabs/NGUI_PRF_Heroes_Upgrade");
            PrefabButton(heroes, "BackButton", scene, "OnClickBackButton");
        });

        // the inventory: the item list beside the hero's four worn items; an item opens the
        // gems screen (its gem slots, a gem's info with equip, release and sell, its reinforce)
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Inven_EquipItem", item =>
        {
            NGUIInvenEquipmentItem row = Part<NGUIInvenEquipmentItem>(item, "");
            row.compareLabels = Parts<UILabel>(item, "LabelCompare", 4);
            row.starTexture = Parts<UITexture>(item, "TextureStar", 5);
            PrefabButton(item, "", row, "OnClickItem");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Inven_GemsSell", sell =>
        {
            NGUIInvenGemsSell picker = Part<NGUIInvenGemsSell>(sell, "");
            PrefabButton(sell, "BtnSell", picker, "OnClickSell");
            PrefabButton(sell, "BtnClose", picker, "OnClickClose");
            PrefabButton(sell, "BtnTextureNext", picker, "OnClickNextBtn");
            PrefabButton(sell, "BtnTexturePre", picker, "OnClickPreBtn");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Inven_EquipSlot", typeof(NGUIInvenEquipSlot));
        // an option reset's price: gold or rubies
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_OptionResetPopup", popup =>
        {
            NGUIOptionResetPopup panel = Part<NGUIOptionResetPopup>(popup, "");
            PrefabButton(popup, "goldButton", panel, "OnUseGold");
            PrefabButton(popup, "rubyButton", panel, "OnUseRuby");
            PrefabButton(popup, "closeButton", panel, "OnClose");
        });
        // the promotion: a UI root of its own, the item before and after, the gems flying in
        // (their trail), the confirm, retry and take-apart buttons
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Promotion", promotion =>
        {
            NGUIPromition scene = Part<NGUIPromition>(promotion, "", typeof(UIRoot));
            scene.uiRoot = promotion.GetComponent<UIRoot>();
            scene.currentEuqipmentItem = EquipItemPart(promotion, "currentEuqipmentItem");
            scene.resultEquipmentItem = EquipItemPart(promotion, "resultEquipmentItem");
            scene.gemMaterialTexture = Parts<UITexture>(promotion, "TextureGem", stItem.MAX_GEM);
            scene.trailEffect = "FX_Promotion_Trail";
            scene.confirmButton = PrefabButton(promotion, "confirmButton", scene, "OnClickConfirm");
            scene.retryButton = PrefabButton(promotion, "retryButton", scene, "OnClickRetry");
            scene.desassembleButton = PrefabButton(promotion, "desassembleButton", scene, "OnClickDesassemble");
        });
        // the box telling what an item taken apart gave: its caption, message, the items' cards,
        // its confirm
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_AdjutantMessageBox", box =>
        {
            NGUIAdjutantMessageBox panel = Part<NGUIAdjutantMessageBox>(box, "");
            panel.rewardItemPrefab = Prefab("NGUIPrefabs/NGUI_PRF_RewardItem");
            PrefabButton(box, "confirmButton", panel, "OnClose");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Inven_GemsEquipment", equipment =>
        {
            NGUIInvenGemsEquipment panel = Part<NGUIInvenGemsEquipment>(equipment, "");
            panel.invenGemsSlot = new NGUIInvenGemsSlot[stItem.MAX_GEM];
            for (int i = 0; i < stItem.MAX_GEM; i++)
            {
                NGUIInvenGemsSlot slot = Part<NGUIInvenGemsSlot>(equipment, "GemsSlot" + i);
                slot.gemSlotNumber = i;
                PrefabButton(equipment, "GemsSlot" + i, slot, "OnClickSlot");
                panel.invenGemsSlot[i] = slot;
            }
            panel.optionContainer = new GameObject[3];
            for (int i = 0; i < 3; i++)
                panel.optionContainer[i] = OptionRow(equipment, "OptionContainer" + i).gameObject;
            // the tabs of the worn item and the one worn before (taking a touch where there is
            // one), one group (3), the worn item's on
            panel.tabPrevItem = Part<UIToggle>(equipment, "tabPrevItem", typeof(BoxCollider));
            panel.tabCurrItem = Part<UIToggle>(equipment, "tabCurrItem", typeof(BoxCollider));
            panel.tabPrevItem.group = panel.tabCurrItem.group = 3;
            panel.tabCurrItem.startsActive = true;
            // the promotion (shown once every gem socket is filled) and its scene, the old
            // item's promotion again
            PrefabButton(equipment, "upgradeButton", panel, "OnClickUpgrade");
            panel.promotionScenePrefab = Prefab("NGUIPrefabs/NGUI_PRF_Promotion");
            PrefabButton(equipment, "reupgradeButton", panel, "OnClickReupgrade");
            // the option reset: an option's own (the popup nested in the panel, with the tooltip
            // the editor nested in its button) and every option's (the price popup made as it
            // opens)
            UIButton reset = panel.resetOptionButton = PrefabButton(equipment, "resetOptionButton", panel, "OpenResetPopup");
            NGUI_ToolTip tip = Part<NGUI_ToolTip>(equipment, "resetOptionButton/NGUI_PRF_ToolTip");
            UnityEngine.Object.DestroyImmediate(tip.ClkTarget.gameObject);
            tip.ClkTarget = reset;
            Resources.PrefabChild(tip.tooltipUI, "Label", typeof(UILabel), typeof(UITexture));
            NGUIItemResetPopup resetPopup = Part<NGUIItemResetPopup>(equipment, "resetPopup");
            panel.resetPopup = resetPopup.gameObject;
            for (int i = 0; i < 3; i++)
            {
                NGUIOptionRenewer row = OptionRow(equipment, "resetPopup/OptionContainer" + i);
                row.resetButton = PrefabButton(equipment, "resetPopup/OptionContainer" + i + "/resetButton", row, "OnResetButton");
                resetPopup.optionContainer[i] = row.gameObject;
            }
            resetPopup.optionResetPopupPrefab = Prefab("NGUIPrefabs/NGUI_PRF_OptionResetPopup");
            resetPopup.closeBtn = PrefabButton(equipment, "resetPopup/closeBtn", panel, "CloseResetPopup");
            panel.resetOptionButton2 = PrefabButton(equipment, "resetOptionButton2", panel, "OnClickResetOptionAll");
            panel.optionResetPopupPrefab = Prefab("NGUIPrefabs/NGUI_PRF_OptionResetPopup");
            panel.optionResetPopupObj = null;
            // the worn item shown is drawn as an equipment slot
            panel.equipmentItemPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_EquipSlot");
            PrefabButton(equipment, "reinforceButton", panel, "OnClickReinforce");
            PrefabButton(equipment, "CloseButton", panel, "OnClickClose");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Inven_GemsInfo", info =>
        {
            NGUIInvenGemsInfo panel = Part<NGUIInvenGemsInfo>(info, "");
            panel.equipmentItemPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_EquipItem");
            panel.SellItemPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_GemsSell");
            PrefabButton(info, "equipGemsButton", panel, "OnClickEquipGems");
            PrefabButton(info, "releaseGemsButton", panel, "OnClickReleaseGems");
            PrefabButton(info, "sellButton", panel, "OnClickSellGems");
            PrefabButton(info, "receipeButton", panel, "OnClickRecipe");
            PrefabButton(info, "closeButton", panel, "OnClickClose");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Inven_GemsWayToGet", way =>
        {
            NGUIInvenGemsWayToGet panel = Part<NGUIInvenGemsWayToGet>(way, "");
            panel.equipmentItemPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_EquipItem");
            panel.wayToGetContainer = Parts<UIWidget>(way, "WayToGet", panel.wayToGetContainer.Length);
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Inven_GemsRecipe", recipe =>
        {
            NGUIInvenGemsRecipe panel = Part<NGUIInvenGemsRecipe>(recipe, "");
            panel.equipmentItemPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_EquipItem");
            PrefabButton(recipe, "craftButton", panel, "OnClickCraft");
            // the three materials' places, each with its count
            panel.materialPlace = Parts<UIWidget>(recipe, "MaterialPlace", 3);
            for (int i = 0; i < 3; i++)
                Part<UILabel>(recipe, "MaterialPlace" + i + "/LabelCount");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Inven_GemsReinforce", reinforce =>
        {
            NGUIInvenGemsReinforce panel = Part<NGUIInvenGemsReinforce>(reinforce, "");
            panel.equipmentItemPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_EquipItem");
            PrefabButton(reinforce, "CloseButton", panel, "OnClickClose");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Inven_Gems", gems =>
        {
            NGUIInvenGems screen = Part<NGUIInvenGems>(gems, "");
            screen.gemsEquipmentPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_GemsEquipment");
            screen.gemsInfoPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_GemsInfo");
            screen.gemsWayToGetPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_GemsWayToGet");
            screen.gemsRecipePrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_GemsRecipe");
            screen.gemsReinforcePrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_GemsReinforce");
            // the panels are made from the prefabs above as the screen wakes
            foreach (string panel in new[] { "gemsEquipment", "gemsInfo", "gemsWayToGet", "gemsRecipe", "gemsReinforce" })
                UnityEngine.Object.DestroyImmediate(gems.transform.Find(panel).gameObject);
        });
        // a worn weapon's model (ItemList's prefab column), in the weapons' bundle: its renderer
        // and material
        foreach (string name in TableColumn("ItemList", 67))
            Resources.RegisterPrefab("MobWeapon/" + name, weapon =>
            {
                weapon.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("TK/DiffuseAlpha")) { name = name };
            });

        // a picked item's info beside the info of the item worn in its slot (their equip and
        // release buttons are hooked by the inventory as they open)
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Inven_InfoSelected", info =>
        {
            NGUIInvenInfoSelected panel = Part<NGUIInvenInfoSelected>(info, "");
            panel.equipmentItemPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_EquipItem");
            Resources.PrefabChild(info, "equipButton", typeof(BoxCollider));
            PrefabButton(info, "closeButton", panel, "OnClickClose");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Inven_InfoMine", info =>
        {
            NGUIInvenInfoMine panel = Part<NGUIInvenInfoMine>(info, "");
            panel.equipmentItemPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_EquipItem");
            Resources.PrefabChild(info, "releaseButton", typeof(BoxCollider));
            PrefabButton(info, "closeButton", panel, "OnClickClose");
        });
        // the reinforce: the materials' cards fly to the smith, whose clip plays, then the result
        // and its confirm button show
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Reinforce", reinforce =>
        {
            NGUIReinforce scene = Part<NGUIReinforce>(reinforce, "");
            scene.equipmentItemPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_EquipItem");
            scene.smithAnimation.clip = new AnimationClip { name = "Smith", length = 1f };
            scene.cardEffect = "FX_Reinforce_Card";
            scene.reinforceResult.equipmentItemPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_EquipItem");
            scene.reinforceResult.gameObject.SetActive(false);
            scene.reinforceAdjutantItemResult.gameObject.SetActive(false);
            PrefabButton(reinforce, "resultButton", scene, "OnClickConfirm").gameObject.SetActive(false);
        });
        Resources.RegisterPrefab("UIScenes/NGUI_Inventory", inven =>
        {
            InventoryScene scene = Part<InventoryScene>(inven, "");
            scene.nguiWidget.tabs = Parts<UIToggle>(inven, "Tab", 3);
            scene.nguiWidget.tabContents = Parts<UIWidget>(inven, "TabContent", 3);
            scene.nguiWidget.equipSlots = new NGUIInvenEquipSlot[(int)InventoryScene.EquipPos.MAX];
            for (int i = 0; i < scene.nguiWidget.equipSlots.Length; i++)
            {
                NGUIInvenEquipSlot slot = Part<NGUIInvenEquipSlot>(inven, "TabContent2/EquipSlot" + i);
                PrefabButton(inven, "TabContent2/EquipSlot" + i, slot, "OnClickSlot");
                scene.nguiWidget.equipSlots[i] = slot;
            }
            Resources.PrefabChild(inven, "TabContent2/ItemScrollView", typeof(UIScrollView));
            scene.nguiWidget.itemScrollView = Part<AdvenceListContent>(inven, "TabContent2/ItemScrollView/itemScrollView");
            scene.nguiWidget.itemScrollView.itemPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_EquipItem");
            scene.nguiWidget.invenGemsPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_Gems");
            scene.nguiWidget.infoSelectedPrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_InfoSelected");
            scene.nguiWidget.infoMinePrefab = Prefab("NGUIPrefabs/NGUI_PRF_Inven_InfoMine");
            scene.nguiWidget.reinforcePrefab = Prefab("NGUIPrefabs/NGUI_PRF_Reinforce");
            // the reinforce's send button, shown while the inventory reinforces
            scene.nguiWidget.reinforceButton = PrefabButton(inven, "reinforceButton", scene, "OnClickReinforceItem");
            scene.nguiWidget.reinforceButton.gameObject.SetActive(false);
            // the adjutant tab's list and picked card (Screens.Adjutants.cs)
            scene.nguiWidget.selectAdjutantPrefab = Prefab("NGUIPrefabs/NGUI_SelectAdjutant");
            scene.nguiWidget.selectAdjutantEquipPrefab = null;
            scene.nguiWidget.adjutantInfoSelectedPrefab = Prefab("NGUIPrefabs/NGUI_InvenAdjutantInfoSelected");
            scene.nguiWidget.stageAdjutantInfoPrefab = null;
            // the label a changed stat floats up in (the lobby tutorial's equipped adjutant)
            Resources.PrefabChild(scene.nguiWidget.changeStatsPrefab, "", typeof(UILabel));
            // the gems screen and the adjutant info are made as they open
            UnityEngine.Object.DestroyImmediate(scene.invenGems.gameObject);
            UnityEngine.Object.DestroyImmediate(scene.inventory_first_party_info.gameObject);
            PrefabButton(inven, "BackButton", scene, "OnClickBackButton");
        });

        // the upgrade result and the skill screen
        Resources.RegisterPrefab("UIScenes/UpgradeResult", result =>
        {
            UpgradeResultScene scene = Part<UpgradeResultScene>(result, "");
            scene.LB_AvtiveSkillName = Parts<UILabel>(result, "LabelActiveSkillName", 3);
            scene.SPT_ActivateSkill = Parts<UIWidget>(result, "ActivateSkill", 3);
            scene.TEX_ActiveSkill = Parts<UITexture>(result, "TextureActiveSkill", 3);
            scene.TEX_DeActiveSkill = Parts<UITexture>(result, "TextureDeActiveSkill", 3);
            PrefabButton(result, "ButtonLobby", scene, "GotoLobby");
            // the hero's model is loaded as the screen starts
            NotSaved(scene, "playerAvatar");
        });
        Resources.RegisterPrefab("UIScenes/Skill", skill =>
        {
            SkillScene scene = Part<SkillScene>(skill, "");
            SkillScene.NGUIWidget w = scene.ngui;
            w.skillContainer = Parts<UIWidget>(skill, "SkillContainer", 3);
            // each container's icon, lock, select mark and labels, found by name (InitSkillData)
            for (int i = 0; i < 3; i++)
            {
                Resources.PrefabChild(w.skillContainer[i].gameObject, "", typeof(BoxCollider));
                foreach (string texture in new[] { "TextureSkillIcon", "TextureSkillLock", "TextureSelectFX" })
                    Part<UITexture>(skill, "SkillContainer" + i + "/" + texture);
                foreach (string label in new[] { "LabelLevel", "LabelName", "LabelNeedGrade" })
                    Part<UILabel>(skill, "SkillContainer" + i + "/" + label);
            }
            // the active, passive and special tabs, one group (ACTIVE_TAB), the active one on
            w.TabActiveToggle = Part<UIToggle>(skill, "TabActive");
            w.TabPassiveToggle = Part<UIToggle>(skill, "TabPassive");
            w.TabSpecialToggle = Part<UIToggle>(skill, "TabSpecial");
            foreach (UIToggle tab in new[] { w.TabActiveToggle, w.TabPassiveToggle, w.TabSpecialToggle })
            {
                tab.group = 1;
                Resources.PrefabChild(tab.gameObject, "", typeof(BoxCollider));
            }
            w.TabActiveToggle.startsActive = true;
            w.uiDescViewContainer = Resources.PrefabChild(skill, "DescView");
            w.skillDescNameLabel = Part<UILabel>(skill, "DescView/LabelSkillDescName");
            w.skillDescLabel = Part<UILabel>(skill, "DescView/LabelSkillDesc");
            w.remainSkillPointLabel = Part<UILabel>(skill, "LabelRemainSkillPoint");
            w.prevSkillLevelLabel = Part<UILabel>(skill, "LabelPrevSkillLevel");
            w.prevSkillInfoLabel = Part<UILabel>(skill, "LabelPrevSkillInfo");
            w.nextSkillLevelLabel = Part<UILabel>(skill, "LabelNextSkillLevel");
            w.nextSkillInfoLabel = Part<UILabel>(skill, "LabelNextSkillInfo");
            w.needSkillPointLabel = Part<UILabel>(skill, "LabelNeedSkillPoint");
            w.needMoneyLabel = Part<UILabel>(skill, "LabelNeedMoney");
            w.skillLevelUpLabel = Part<UILabel>(skill, "skillLevelUpButton/Label");
            w.skillLevelUpButton = PrefabButton(skill, "skillLevelUpButton", scene, "OnClickLevelUpSkill");
            w.initSkillButton = PrefabButton(skill, "initSkillButton", scene, "OnClickSkillReset");
            PrefabButton(skill, "BackButton", scene, "OnClickBackButton");
        });
    }
}
