/// <summary>The mudam boss stage (mob event MudamBoss): its mount and its summoned mobs; the scene's input waits once it is over.</summary>
public class MudamBossManager : StageContentManager
{
}
