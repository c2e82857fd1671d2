/// <summary>
/// How an adjutant wave ended (AdjutantWave.waveWinOrLose); 0 while it runs.
/// </summary>
public enum E_WAVE_RESULT
{
    WIN = 1,
    LOSE = 2,
}
