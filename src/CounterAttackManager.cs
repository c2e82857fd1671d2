/// <summary>The counter attack on a dominion (mob event CounterAttackDominion), fought on its day nDay of the counter attack days.</summary>
public class CounterAttackManager : StageContentManager
{
	public int nDay;

	public CounterAttackManager(int day)
	{
		nDay = day;
	}
}
