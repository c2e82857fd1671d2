/// <summary>
/// Copies one reward's type, money, crystal, item, adjutant and equipment values from an
/// NGUIRewardItem at construction, with three properties aliasing fields under other names.
/// </summary>
public class stRewardData
{
	public NGUIRewardItem.ERewardType rewardType;

	public int money;

	public int m_nCrystal;

	public int item;

	public stAdjutant adjutant;

	public stAdjutantEquipItem adjutantEquip;

	public NGUIRewardItem.ERewardType eRewardType { get { return rewardType; } set { rewardType = value; } }
	public stAdjutantEquipItem m_kEquipItemInfo { get { return adjutantEquip; } set { adjutantEquip = value; } }
	public stAdjutant m_kAdjutantInfo { get { return adjutant; } set { adjutant = value; } }

	public stRewardData(NGUIRewardItem item)
	{
		// These defaults are overwritten by the getter calls below.
		money = 0;
		this.item = 0;
		adjutant = default(stAdjutant);
		money = item.GetMoney();
		m_nCrystal = item.GetCrystal();
		this.item = item.GetItem();
		adjutantEquip = item.GetEquipItem();
		adjutant = item.GetAdjutant();
		rewardType = item.GetRewardType();
	}
}
