/// <summary>
/// Battle kinds as GamePlayScene.dgi holds them: 3 a dominion battle, 4 a real-time PVP battle
/// in a dominion (NGUIDominionLandInfoNew sets these).
/// </summary>
public enum E_BATTLE_TYPE
{
    eBT_DOMINION = 3,
    eBT_PVP = 4,
}
