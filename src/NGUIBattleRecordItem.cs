using UnityEngine;

/// <summary>
/// Row of the attack log: who attacked, when, and what was lost, with a revenge button. The
/// buttons send OnClickBattleRecordItemRevenge / OnClickBattleRecordItemDetail up with the row.
/// </summary>
public class NGUIBattleRecordItem : BaseListItem
{
	/// <summary>
	/// The attacker as the detail info screen shows it.
	/// </summary>
	public class stTargetInfo
	{
		public string pszUserName = string.Empty;
		public int iMemberLv = 0;
	}

	public UILabel nameLabel;
	public UILabel timeLabel;
	public UILabel lostLabel;
	public UIButton revengeButton;
	public UIButton detailButton;

	public NGUIBattleRecordItemData data;
	public stTargetInfo _targetInfo = new stTargetInfo();

	private void Awake()
	{
		base.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public override void OnSetItemData(int itemIndex, object itemData)
	{
		base.OnSetItemData(itemIndex, itemData);
		SetInfo((NGUIBattleRecordItemData)itemData);
	}

	public void SetInfo(NGUIBattleRecordItemData recordData)
	{
		data = recordData;
		_targetInfo.pszUserName = recordData.nickname;
		_targetInfo.iMemberLv = recordData.accountLevel;

		if (nameLabel != null)
			nameLabel.text = string.Format("[FE6021]Lv.{0}[-] {1}", recordData.accountLevel, recordData.nickname);
		if (timeLabel != null)
			timeLabel.text = recordData.time.ToLocalTime().ToString("yyyy-MM-dd HH:mm");
		if (lostLabel != null)
			lostLabel.text = string.Format("{0:n0}", recordData.lostMoney);

		// Revenge is offered once, and only against an attacker who won.
		if (revengeButton != null)
			revengeButton.isEnabled = (recordData.revenge == 0 && recordData.result != 0);
	}

	public void OnClickRevenge(GameObject button)
	{
		if (data != null)
			SendMessageUpwards("OnClickBattleRecordItemRevenge", this);
	}

	public void OnClickDetail(GameObject button)
	{
		if (data != null)
			SendMessageUpwards("OnClickBattleRecordItemDetail", this);
	}
}
