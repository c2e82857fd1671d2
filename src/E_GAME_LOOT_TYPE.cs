/// <summary>
/// What a battle's loot is for (GamePlayScene.m_nPlayMode); 0 is a scenario stage.
/// </summary>
public enum E_GAME_LOOT_TYPE
{
    GAME_LOOT_DOMINION = 1,
    GAME_LOOT_INVASION,
    GAME_LOOT_SUPPRESS_REVOLT,
    GAME_LOOT_HEROES_DEFENCE,
}
