/// <summary>The campaign stage (mob event CampaignStage) and its summoned mobs.</summary>
public class CampaignManager : StageContentManager
{
}
