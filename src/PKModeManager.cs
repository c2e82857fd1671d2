/// <summary>The PK game mode stage (mob event PKGameMode) and its summoned mobs.</summary>
public class PKModeManager : StageContentManager
{
}
