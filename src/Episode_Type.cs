/// <summary>
/// Kind of episode GamePlayScene plays (its m_nEpisode); it picks the music and the result flow.
/// </summary>
public enum Episode_Type
{
    EPISODE_MAIN,
    EPISODE_TUTORIAL,
    EPISODE_PVP,
    EPISODE_DOMINION,
    EPISODE_POINT_DOMINION,
    EPISODE_HERO,
    EPISODE_LIMITED,
    EPISODE_DAILY,
    EPISODE_RUSSIANROULETTE,
    EPISODE_CORPSWAR,
}
