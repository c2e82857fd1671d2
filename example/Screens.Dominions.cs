// The dominion part's screens, as the engine's editor saved them: the dominion map the lobby's
// dominion button opens (eSCENE_SELECT_DOMINION), with the capital's reward bar and a region's
// reward marker it adds; and the map's level, which the scene loads by name.
using UnityEngine;

public static partial class StartScene
{
    static T DominionPart<T>(GameObject prefab, string path) where T : Component
    {
        return Resources.PrefabChild(prefab, path, typeof(T)).GetComponent<T>();
    }

    static partial void RegisterDominions()
    {
        // the map's level: an engine scene whose root object the map scene takes over
        EngineLoop.RegisterScene("Map3D", () => new GameObject("RootObject"));

        // the capital's reward bar: rice, gold, hammers and books, in a grid
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_DominionCapitalReward", prefab =>
        {
            NGUIDominionCapitalReward bar = DominionPart<NGUIDominionCapitalReward>(prefab, "");
            bar.riceContainer = DominionPart<UIWidget>(prefab, "Grid/Rice");
            bar.goldContainer = DominionPart<UIWidget>(prefab, "Grid/Gold");
            bar.hammerContainer = DominionPart<UIWidget>(prefab, "Grid/Hammer");
            bar.bookContainer = DominionPart<UIWidget>(prefab, "Grid/Book");
            bar.riceLabel = DominionPart<UILabel>(prefab, "Grid/Rice/Label");
            bar.goldLabel = DominionPart<UILabel>(prefab, "Grid/Gold/Label");
            bar.hammerLabel = DominionPart<UILabel>(prefab, "Grid/Hammer/Label");
            bar.bookLabel = DominionPart<UILabel>(prefab, "Grid/Book/Label");
            bar.rewardGrid = DominionPart<UIGrid>(prefab, "Grid");
        });
        // a region's marker on the map: its rewards, event flag, exclamation, attack and support marks
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_DominionLandReward3D", prefab =>
        {
            NGUIDominionLandReward3D marker = DominionPart<NGUIDominionLandReward3D>(prefab, "");
            for (int i = 0; i < marker.rewardContainer.Length; i++)
                marker.rewardContainer[i] = Resources.PrefabChild(prefab, "Reward" + i);
            marker.landAllRewardContainer = Resources.PrefabChild(prefab, "Rewards");
            marker.eventFlagTexture = Resources.PrefabChild(prefab, "EventFlag");
            marker.exclamTexture = Resources.PrefabChild(prefab, "Exclam");
            marker.effectUnderAttack = Resources.PrefabChild(prefab, "UnderAttack");
            marker.supportTexture = Resources.PrefabChild(prefab, "Support");
        });

        scenes[E_SCENE.eSCENE_SELECT_DOMINION] = "UIScenes/SelectDominion";
        Resources.RegisterPrefab("UIScenes/SelectDominion", prefab =>
        {
            SelectDominionScene3D scene = DominionPart<SelectDominionScene3D>(prefab, "");
            SelectDominionScene3D.NGUIWidget w = scene.nguiWidget = new SelectDominionScene3D.NGUIWidget();
            w.selectDominionLabel = DominionPart<UILabel>(prefab, "LabelSelectDominion");
            w.dominionListLabel = DominionPart<UILabel>(prefab, "LabelDominionList");
            w.dominionUIPlace = DominionPart<UIWidget>(prefab, "DominionUIPlace");
            w.infoBoxContainer = DominionPart<UIWidget>(prefab, "InfoBoxContainer");
            w.uiRewardPlace = DominionPart<UIWidget>(prefab, "RewardPlace");
            w.uiStateRewardPlace = DominionPart<UIWidget>(prefab, "StateRewardPlace");
            w.uiCamera = DominionPart<UICamera>(prefab, "Camera");
            // the protection time: the shield's two textures and its time
            w.protectedObject = Resources.PrefabChild(prefab, "Protected");
            w.protectedTexture = DominionPart<UITexture>(prefab, "Protected/Texture");
            w.protectedTexture2 = DominionPart<UITexture>(prefab, "Protected/Texture2");
            w.protectedTimeLabel = DominionPart<UILabel>(prefab, "Protected/LabelTime");
            w.promotionButton = DominionPart<UIButton>(prefab, "ButtonPromotion");
            w.promotionLabel = DominionPart<UILabel>(prefab, "ButtonPromotion/Label");
            w.invasionButton = DominionPart<UIButton>(prefab, "ButtonInvasion");
            w.dominionCapitalRewardPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_DominionCapitalReward");
            w.dominionLandRewardPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_DominionLandReward3D");
            w.topContaninerPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_TopContainer");
            w.broadCastPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_BroadCast").GetComponent<UIWidget>();
        });
    }
}
