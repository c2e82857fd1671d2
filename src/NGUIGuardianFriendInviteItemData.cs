/// <summary>
/// Row data for an invite entry. OnClick may be left null, in which case clicks do nothing.
/// </summary>
public class NGUIGuardianFriendInviteItemData
{
	public delegate void OnInviteClick(NGUIGuardianFriendInviteItem go);

	public string m_FriendTID = string.Empty;

	public string m_FriendCode = string.Empty;

	public string m_FriendName = "친구이름";

	public int m_NumInvite;

	public OnInviteClick OnClick;
}
