/// <summary>The event boss mode stage (mob event EventBossMode) and its summoned mobs.</summary>
public class BossModeManager : StageContentManager
{
}
