/// <summary>A stage's optional mission and the mobs it brings, which the overlap test looks at.</summary>
public class OptionalMissionManager : StageContentManager
{
}
