// The adjutants' part of the start's prefabs, as the engine's editor saved them: the owned adjutants'
// list and its rows (the inventory's adjutant tab), the card of the adjutant picked there with its
// buttons (equip on the hero, info), and the card those show.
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
            // touched, the row hands its own object to its click (a listener's, as the copy's own)
            Resources.PrefabChild(prefab, "", typeof(BoxCollider));
            UIEventListener.Get(prefab).onClick = item.OnClickAdjutant;
        });
        // the owned adjutants' list: its scroll view of rows, the count owned and the sort buttons
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_SelectAdjutant", prefab =>
        {
            NGUISelectAdjutant list = Resources.PrefabChild(prefab, "", typeof(NGUISelectAdjutant)).GetComponent<NGUISelectAdjutant>();
            Resources.PrefabChild(list.nguiWidget.scollViewPanel.gameObject, "", typeof(UIScrollView));
            list.nguiWidget.scrollViewContent = Resources.PrefabChild(list.nguiWidget.scollViewPanel.gameObject, "scrollViewContent", typeof(AdvenceListContent)).GetComponent<AdvenceListContent>();
            list.nguiWidget.scrollViewContent.itemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_SelectAdjutantItem");
        });
        // the card an adjutant's row shows beside the list: the card, and the buttons that equip it
        // on the hero and open its info
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_AdjutantCardFrame", prefab =>
        {
            NGUIAdjutantCard card = Resources.PrefabChild(prefab, "", typeof(NGUIAdjutantCard)).GetComponent<NGUIAdjutantCard>();
            card.adjutantCardNewPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantCard");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_InvenAdjutantInfoSelected", prefab =>
        {
            NGUIInvenAdjutantInfoSelected info = Resources.PrefabChild(prefab, "", typeof(NGUIInvenAdjutantInfoSelected)).GetComponent<NGUIInvenAdjutantInfoSelected>();
            info.adjutantCardPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantCardFrame");
            PrefabButton(prefab, "adjutantEquipButton", info, "OnClickEquipAdjutantStaff");
            PrefabButton(prefab, "adjutantEquip2ndButton", info, "OnClickEquipAdjutantGeneral");
        });
    }
}
