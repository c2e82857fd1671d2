// The friend battles' part of the start's prefabs, as the engine's editor saved them: the hero war
// against a friend opens the PVP part's wait screen (NGUI_PRF_PvPWaitLoading) from the friend screen,
// and the adjutant war the adjutant part's select (NGUI_AdjutantPVPSelect): both named by the friend
// screen's fields (Screens.Social.cs). The wait screen shows each side's winning streak, which the
// friend battles' record carries, with the streak's number prefab: its script and its label.
using UnityEngine;

public static partial class StartScene
{
    static partial void RegisterFriendBattles()
    {
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_WinningStreakFont", typeof(NGUIWinningStreakFont));
    }
}
