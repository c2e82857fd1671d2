/// <summary>
/// What a battle's loot is for (GamePlayScene.m_nPlayMode, the play type); 0 is a scenario stage.
/// </summary>
public enum E_GAME_LOOT_TYPE
{
    GAME_LOOT_DOMINION = 3,
    GAME_LOOT_INVASION = 7,
    GAME_LOOT_SUPPRESS_REVOLT = 5,
    GAME_LOOT_HEROES_DEFENCE = 9,
}
