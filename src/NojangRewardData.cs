/// <summary>
/// A row of the growth package reward list: the reward id that the account's receive list
/// (NojangReward.idx) names, the reward kind ("JEWEL" or a product), its amount, the text key of
/// the amount and the product key.
/// </summary>
public class NojangRewardData
{
	public int iD;
	public string rewardType = string.Empty;
	public int param;
	public string paramName = string.Empty;
	public string key = string.Empty;
}
