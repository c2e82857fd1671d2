/// <summary>
/// Collects the damage from one tick into a single font and counts how many hits were summed.
/// </summary>
internal struct SumSameTickDamageFont
{
	public NGUIDamageFont damageFont;
	
	public float nSumSameTickDamage;
	
	public int sumCnt;

	public float fSumTick;		// the tick (MainController.curTime) whose damage is being summed

	public int nSumDamage { get { return (int)nSumSameTickDamage; } set { nSumSameTickDamage = value; } }
	
	public void Clear()
	{
		this.damageFont = null;
		this.nSumSameTickDamage = 0f;
		this.sumCnt = 0;
	}
}
