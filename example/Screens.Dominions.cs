// The dominion part's screens, as the engine's editor saved them: the dominion map the lobby's
// dominion button opens (eSCENE_SELECT_DOMINION), with the capital's reward bar and a region's
// reward marker it adds; the dominion's main screen (eSCENE_DOMINION_MAIN) with its buildings'
// buttons, farm and commerce; and the levels these scenes load by name.
using UnityEngine;

public static partial class StartScene
{
    static partial void RegisterDominions()
    {
        // the map's level: an engine scene whose root object the map scene takes over
        EngineLoop.RegisterScene("Map3D", () => new GameObject("RootObject"));

        // the capital's reward bar: rice, gold, hammers and books, in a grid
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_DominionCapitalReward", typeof(NGUIDominionCapitalReward));
        // a region's marker on the map: its four rewards (rice, gold, hammer, book), event flag,
        // exclamation, attack and support marks
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_DominionLandReward3D", prefab =>
        {
            NGUIDominionLandReward3D marker = Resources.PrefabChild(prefab, "", typeof(NGUIDominionLandReward3D)).GetComponent<NGUIDominionLandReward3D>();
            for (int i = 0; i < marker.rewardContainer.Length; i++)
                marker.rewardContainer[i] = Resources.PrefabChild(prefab, "Reward" + i);
        });

        // the dominion's main screen: its level, whose root object holds the buildings and their
        // camera (DominionMainComponent, saved in the engine scene); a building's button (its name,
        // opening the building, with the tooltip the editor nested in it, and its reward icon,
        // collecting what the building made); the farm and the commerce
        EngineLoop.RegisterScene("Dominion", () => new GameObject("RootObject"));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_DominionMainButton", prefab =>
        {
            NGUIDominionMainButton button = Resources.PrefabChild(prefab, "", typeof(NGUIDominionMainButton)).GetComponent<NGUIDominionMainButton>();
            Resources.PrefabChild(button.nameButton.gameObject, "", typeof(BoxCollider));
            // the tooltip shows over the name button its window, a label with a texture
            NGUI_ToolTip tip = Resources.PrefabChild(button.nameButton.gameObject, "NGUI_PRF_ToolTip(Clone)", typeof(NGUI_ToolTip)).GetComponent<NGUI_ToolTip>();
            Object.DestroyImmediate(tip.ClkTarget.gameObject);
            tip.ClkTarget = button.nameButton;
            Resources.PrefabChild(tip.tooltipUI, "Label", typeof(UILabel), typeof(UITexture));
            button.nameButton.onClick.Add(new EventDelegate(button, "OnClickOfficeButton") { parameters = { [0] = { obj = button.nameButton.gameObject } } });
            UIButton reward = Resources.PrefabChild(button.rewardTexture.gameObject, "", typeof(BoxCollider), typeof(UIButton)).GetComponent<UIButton>();
            reward.onClick.Add(new EventDelegate(button, "OnClickObtainRewardButton") { parameters = { [0] = { obj = reward.gameObject } } });
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_DominionMainFarm", typeof(NGUIDominionMainFarm));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_DominionMainCommerce", typeof(NGUIDominionMainCommerce));
        scenes[E_SCENE.eSCENE_DOMINION_MAIN] = "UIScenes/DominionMain";
        Resources.RegisterPrefab("UIScenes/DominionMain", prefab =>
        {
            DominionMainScene scene = Resources.PrefabChild(prefab, "", typeof(DominionMainScene)).GetComponent<DominionMainScene>();
            scene.nguiWidget.dominionButtonPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_DominionMainButton");
            scene.dominionMainFarm = Resources.Load<GameObject>("NGUIPrefabs/NGUI_DominionMainFarm");
            scene.dominionMainCommerce = Resources.Load<GameObject>("NGUIPrefabs/NGUI_DominionMainCommerce");
            scene.dominionCapitalRewardPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_DominionCapitalReward");
            scene.topContainerPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_TopContainer");
            scene.broadCastPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_BroadCast");
        });

        scenes[E_SCENE.eSCENE_SELECT_DOMINION] = "UIScenes/SelectDominion";
        Resources.RegisterPrefab("UIScenes/SelectDominion", prefab =>
        {
            SelectDominionScene3D.NGUIWidget w = Resources.PrefabChild(prefab, "", typeof(SelectDominionScene3D)).GetComponent<SelectDominionScene3D>().nguiWidget;
            w.dominionCapitalRewardPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_DominionCapitalReward");
            w.dominionLandRewardPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_DominionLandReward3D");
            w.topContaninerPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_TopContainer");
            w.broadCastPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_BroadCast").GetComponent<UIWidget>();
        });
    }
}
