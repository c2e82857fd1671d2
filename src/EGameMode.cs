// The GamePlayScene.nGamePlayType values that the enemy code names (see DialogScene.Start for the full list).
public static class EGameMode
{
    /// <summary>The endless mob wave.</summary>
    public const int InfiniteFantasia = 1;

    /// <summary>The mob raid (its fixed time is MobRaid.RaidFixTime).</summary>
    public const int Heroic = 2;

    /// <summary>The dominion battle.</summary>
    public const int Dominion = 3;
}
