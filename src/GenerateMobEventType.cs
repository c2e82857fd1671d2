/// <summary>
/// What a mob generation in GamePlayScene is for.
/// </summary>
public enum GenerateMobEventType
{
    Scenario,
    MudamBoss,
    HwangBoss,
    EventBossMode,
    CounterAttackDominion,
    ArmyDominion,
    PKGameMode,
    RaidWar,
    CampaignStage,
}
