/// <summary>
/// The condition a stage is played under (GamePlayScene.currentPlayCondition), by its number of
/// waves; the title sends the tutorial's first play in with six.
/// </summary>
public enum EStageConditionResult
{
    WAVE_6 = 6,
}
