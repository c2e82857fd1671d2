/*
 * Shows one friend in an invite list. Binding data enables the invite button unless m_NumInvite is
 * 1, and shows the name with a fixed last-connect label. A click passes the clicked object's own
 * row component to the data's OnClick callback.
 */
using UnityEngine;

public class NGUIGuardianFriendInviteItem : BaseListItem
{
	public UILabel m_FriendLastConnectTime;

	public UITexture m_InviteButton;

	public UILabel m_FriendName;

	public NGUIGuardianFriendInviteItemData _Data;
	public NGUIGuardianFriendInviteItemData m_InviteItemData { get { return _Data; } set { _Data = value; } }

	private void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public override void OnSetItemData(int nIndex, object data)
	{
		base.OnSetItemData(nIndex, data);
		_Data = (NGUIGuardianFriendInviteItemData)data;
		if (_Data.m_NumInvite == 1)
		{
			unAbleInvite();
		}
		else
		{
			AbleInvite();
		}
		m_FriendName.text = _Data.m_FriendName;
		m_FriendLastConnectTime.text = DataManager.TEXT("GuardianBattleFreind_LastConnectTime");
	}

	private void AbleInvite()
	{
		m_InviteButton.GetComponent<UIButton>().isEnabled = true;
	}

	private void unAbleInvite()
	{
		m_InviteButton.GetComponent<UIButton>().isEnabled = false;
	}

	public void OnInviteClick(GameObject go)
	{
		// Taken from the clicked GameObject rather than this, so it is null if that object carries
		// no such component.
		NGUIGuardianFriendInviteItem component = go.GetComponent<NGUIGuardianFriendInviteItem>();
		if (_Data.OnClick != null)
		{
			_Data.OnClick(component);
		}
	}
}
