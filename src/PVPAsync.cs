/// <summary>
/// Keeps the scene and the enemy attack and defence lineups for an asynchronous PvP match.
/// </summary>
public class PVPAsync
{
    protected GamePlayScene _gameSceneController;

    public Player[]         _EnemyAttackPlayers;     // 적 공격 플레이어
    public Adjutant[]       _EnemyAttackAdjutants;   // 적 공격 집사

    public Player[]         _EnemyDefendPlayers;     // 적 방어 플레이어
    public Adjutant[]       _EnemyDefendAdjutants;   // 적 방어 집사

    /// <summary>
    /// Only the scene reference is set here; the enemy arrays stay null until something else
    /// assigns them.
    /// </summary>
    public void Init(GamePlayScene gamePlayController)
    {
        _gameSceneController = gamePlayController;
    }
}
