/// <summary>
/// Holds one invite row: the friend's identity, an invite count where 1 disables the button, and
/// the click callback; userId and userNickName are aliases for the TID and name fields.
/// </summary>
public class NGUIGuardianFriendInviteItemData
{
	public delegate void OnInviteClick(NGUIGuardianFriendInviteItem go);

	public string m_FriendTID = string.Empty;

	public string m_FriendCode = string.Empty;

	public string m_FriendName = "친구이름";

	public int m_NumInvite;

	public int m_Active;	// 1 while the friend is picked for the invite

	public string userId { get { return m_FriendTID; } set { m_FriendTID = value; } }
	public string userNickName { get { return m_FriendName; } set { m_FriendName = value; } }

	public OnInviteClick OnClick;
}
