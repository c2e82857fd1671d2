/*
 * Fills one row of a guild join-request list from an NGUIGuildManagementData object with the
 * applicant's name, level and win count. The accept and reject buttons pass that same data object
 * to the OnAcceptButton or OnRejectButton callback it carries, so the screen that built the data
 * does the actual handling.
 */
using UnityEngine;

public class NGUIGuildManagementSubscriptionListItem : BaseListItem
{
	public UITexture profileTexture;

	public UILabel nameLabel;

	public UILabel levelLabel;

	public UILabel armyLabel;

	private NGUIGuildManagementData m_kData;

	private void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	private void Start()
	{
	}

	private void SetSubscriptionInfo(NGUIGuildManagementData _data)
	{
		// Same member memberId as already shown: nothing is redrawn.
		if (this.m_kData != null && this.m_kData.Target.memberId != null && this.m_kData.Target.memberId == _data.Target.memberId)
		{
			return;
		}
		this.m_kData = _data;
		if (this.nameLabel != null)
		{
			this.nameLabel.text = _data.Target.nickname;
		}
		if (this.levelLabel != null)
		{
			this.levelLabel.text = string.Format(DataManager.TEXT("Guild_Level"), _data.Target.level);
		}
		if (this.armyLabel != null)
		{
			this.armyLabel.text = _data.Target.winCount.ToString();
		}
	}

	/// <summary>
	/// Does nothing when no data is bound or no accept handler (OnAcceptButton) is set.
	/// </summary>
	public void OnClickAcceiptButton()
	{
		if (this.m_kData == null)
		{
			return;
		}
		if (this.m_kData.OnAcceptButton != null)
		{
			this.m_kData.OnAcceptButton(this.m_kData);
		}
	}

	/// <summary>
	/// Works like the accept handler: nothing happens when no data is bound or OnRejectButton is
	/// unset.
	/// </summary>
	public void OnClickRejectButton()
	{
		if (this.m_kData == null)
		{
			return;
		}
		if (this.m_kData.OnRejectButton != null)
		{
			this.m_kData.OnRejectButton(this.m_kData);
		}
	}

	/// <summary>
	/// _data must be a non-null NGUIGuildManagementData; any other type throws
	/// InvalidCastException.
	/// </summary>
	public override void OnSetItemData(int index, object _data)
	{
		base.OnSetItemData(index, _data);
		this.SetSubscriptionInfo((NGUIGuildManagementData)_data);
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}
}
