/// <summary>
/// A trials raid: the raid boss must be started before fRaidBossStartLimitTime (MainController
/// time); once that has run out, the overlap test looks at the raid's mobs.
/// </summary>
public class TrialsRaidManager : StageContentManager
{
	public float fRaidBossStartLimitTime;

	public TrialsRaidManager(float limitTime)
	{
		fRaidBossStartLimitTime = limitTime;
	}

	public bool isRaidBossStartLimitTimeOver { get { return MainController.curTime > fRaidBossStartLimitTime; } }
}
