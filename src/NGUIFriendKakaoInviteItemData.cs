using UnityEngine;

/// <summary>
/// Per-row record for the invite list; when bInvite is true the row's button is disabled.
/// </summary>
public class NGUIFriendKakaoInviteItemData
{
    public string           userID;
    public string           userName;
    public string           imgPath;

    public bool             bInvite;

    public delegate void OnClickInvite( NGUIFriendKakaoInviteItemData _info );
    public OnClickInvite    onClickInvite;
}
