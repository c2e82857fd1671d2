/// <summary>The NPC assistants fighting beside the player, and the mobs they summon.</summary>
public class AssistantManager : StageContentManager
{
}
