// The hero battle's part of the start's prefabs, as the engine's editor saved them: the gates'
// level (the HerosGate table's level path ends in its name) and the battle's result (the battle
// screen's HeroResultPrefab): the won panel (the gate's hero, its souls of those it needs,
// confirm, again) and the lost one (revive and its price, give up).
using UnityEngine;

public static partial class StartScene
{
    static partial void RegisterHeroBattle()
    {
        // the gates' level: its objects under RootObject, which the battle takes over
        EngineLoop.RegisterScene("HerosGate", () => new GameObject("RootObject"));

        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_HeroResult", prefab =>
        {
            // the panels, their slot place, labels and buttons where the editor put them
            NGUI_HeroResultUI result = prefab.AddComponent<NGUI_HeroResultUI>();
            result.nguiWidget = new NGUI_HeroResultUI.NGUIWidget
            {
                adjutantSlot = Prefab("NGUIPrefabs/NGUI_PRF_AdjutantSlot"),
                HeroBattleWinPanel = Part<UIWidget>(prefab, "HeroBattleWinPanel"),
                HeroBattleAdjutantSlotPlace = Part<UITexture>(prefab, "HeroBattleWinPanel/SlotPlace"),
                HeroBattleAdjutantGainLabel = Part<UILabel>(prefab, "HeroBattleWinPanel/LabelGain"),
                LabelHeroConfirm = Part<UILabel>(prefab, "HeroBattleWinPanel/ButtonConfirm/Label"),
                LabelHeroRestart = Part<UILabel>(prefab, "HeroBattleWinPanel/ButtonRestart/Label"),
                HeroBattleLosePanel = Part<UIWidget>(prefab, "HeroBattleLosePanel"),
                LabelrestartPrice = Part<UILabel>(prefab, "HeroBattleLosePanel/ButtonRebirth/LabelPrice"),
                TextureRestart = Part<UITexture>(prefab, "HeroBattleLosePanel/ButtonRebirth/Texture"),
            };
            Part<NGUI_HeroResultUI>(prefab, "");
            PrefabButton(prefab, "HeroBattleWinPanel/ButtonConfirm", result, "OnClickConFirm");
            PrefabButton(prefab, "HeroBattleWinPanel/ButtonRestart", result, "OnClickHeroReStart");
            PrefabButton(prefab, "HeroBattleLosePanel/ButtonRebirth", result, "OnReBirth");
            PrefabButton(prefab, "HeroBattleLosePanel/ButtonGiveUp", result, "OnClickConFirm");
        });
    }
}
