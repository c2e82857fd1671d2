/// <summary>
/// Kind of battle GamePlayScene runs; SetInfo builds the UI for it.
/// </summary>
public enum GameScene
{
    Scenario,
    Dominion,
    Revolt,
    Invasion,
    Wave,
    Raid,
    PVPReal,
    Tutorial,
    AdjutantBattle,
    HeroBattle,
    AdjutantWave,
    GuildWar,
    PVPBoss,
}
