// The adjutants' gear part of the start's prefabs, as the engine's editor saved them: the gear layer
// an adjutant's item slot opens on its info (the list of the adjutant items it may wear, the info of
// the one picked with its equip and release buttons), the list and its rows. The info's sale and
// release buttons, its gear layer and the item slot's touch are set in the info's own registration
// (Screens.Adjutants.cs).
using UnityEngine;

public static partial class StartScene
{
    static partial void RegisterAdjutantGear()
    {
        // a row of the gear list: an adjutant item (its frame, icon, name and grade), touched to
        // show its info
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_SelectAdjutantEquipItem", prefab =>
        {
            NGUISelectAdjutantEquipItem item = Part<NGUISelectAdjutantEquipItem>(prefab, "", typeof(BoxCollider));
            UIEventListener.Get(prefab).onClick = item.OnClickAdjutantEquipItem;
        });
        // the adjutant items' list (a panel of its own): its scroll view of rows, the count owned,
        // the sort button
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_SelectAdjutantEquip", prefab =>
        {
            NGUISelectAdjutantEquip list = Part<NGUISelectAdjutantEquip>(prefab, "");
            Resources.PrefabChild(list.nguiWidget.scollViewPanel.gameObject, "", typeof(UIScrollView));
            list.nguiWidget.scrollViewContent = Part<AdvenceListContent>(list.nguiWidget.scollViewPanel.gameObject, "scrollViewContent");
            list.nguiWidget.scrollViewContent.itemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_SelectAdjutantEquipItem");
        });
        // an adjutant item's info: its name, frame and icon, its five stats and three added ones
        // (label and value), its class icons, the buttons (equip, release), closed with the layer
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_AdjutantEquipItemInfo", prefab =>
        {
            NGUIAdjutantEquipItemInfo info = Part<NGUIAdjutantEquipItemInfo>(prefab, "", typeof(UIPanel));
            NGUIAdjutantEquipItemInfo.NGUIWidget w = info.nguiwidget;
            w.defaultEFLabel = Parts<UILabel>(prefab, "defaultEfGrid/Label", 5);
            w.defaultEFValue = new UILabel[5];
            for (int i = 0; i < 5; i++)
                w.defaultEFValue[i] = Part<UILabel>(prefab, "defaultEfGrid/Label" + i + "/Value");
            w.additionEFLabel = Parts<UILabel>(prefab, "additionEfGrid/Label", 3);
            w.additionEFValue = new UILabel[3];
            for (int i = 0; i < 3; i++)
                w.additionEFValue[i] = Part<UILabel>(prefab, "additionEfGrid/Label" + i + "/Value");
            w.typeIconTexture = Parts<UITexture>(prefab, "typeGrid/TypeIcon", 2);
            w.typeIconContainer = new GameObject[2];
            for (int i = 0; i < 2; i++)
                w.typeIconContainer[i] = w.typeIconTexture[i].gameObject;
            // the reinforce and fusion panels it makes hidden as it wakes, and the adjutant info
            // its wearer button opens, made as they open
            info.adjutantItemReinforcePrefeb = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Inven_AdjutantItemReinforce");
            info.adjutantItemFusionPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Inven_AdjutantItemFusion");
            Object.DestroyImmediate(info.adjutantItemReinforce.gameObject);
            Object.DestroyImmediate(info.adjutantItemFusion.gameObject);
            Object.DestroyImmediate(info.stageAdjutantInfoPanel.gameObject);
            PrefabButton(prefab, "equipButton", info, "OnClickEquip");
            PrefabButton(prefab, "releaseButton", info, "OnClickRelease");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Inven_AdjutantItemReinforce", typeof(NGUIInvenAdjutantItemReinforce));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Inven_AdjutantItemFusion", typeof(NGUIInvenAdjutantItemFusion));
        // the gear layer (a panel of its own): the list's place, the info's place, the notice that no
        // item fits, the close button
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_AdjutantEquipItemLayer", prefab =>
        {
            NGUIAdjutantEquipItemLayer layer = Part<NGUIAdjutantEquipItemLayer>(prefab, "", typeof(UIPanel));
            layer.selectAdjutantEquipPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_SelectAdjutantEquip");
            PrefabButton(prefab, "ButtonClose", layer, "OnClose");
        });
    }
}
