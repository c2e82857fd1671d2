/// <summary>A trials investigation stage: its own mobs are the ones the overlap test looks at.</summary>
public class TrialsInvestigateManager : StageContentManager
{
}
