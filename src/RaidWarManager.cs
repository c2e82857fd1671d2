/// <summary>
/// The raid war stage: the raid's assistants and bosses summon for both sides, and while the
/// player jumps or teleports across the raid map the scene reports no ground height.
/// </summary>
public class RaidWarManager : StageContentManager
{
	public bool bJumping;

	public bool bTeleport;
}
