using UnityEngine;
using System;

/// <summary>
/// Per-row record for the friend list. The two UTC times drive NGUIFriendKakaoItem's online timer
/// and friendship countdown, and each delegate serves one row button.
/// </summary>
public class NGUIFriendKakaoItemData 
{
    #region KAKAO
    public string           KakaoUserId;
    public string           imagePath;
    public string           userName;

    public DateTime         OnlineUTC;
    /// <summary>
    /// The friend row adds 30 seconds to this value to find when its friendship button unlocks.
    /// </summary>
    public DateTime         LastPresentReceivedUTC;     // 친구랑 우정 ( 하트 패킷 ) 보낸 시간 
    #endregion KAKAO



    public delegate void    OnClickVisit( NGUIFriendKakaoItemData _info );
    public OnClickVisit     onClickVisit;

    public delegate void    OnClickFriendship( NGUIFriendKakaoItemData _info );
    public OnClickFriendship onClickFriendship;

    public delegate void    OnClickDelete( NGUIFriendKakaoItemData _info );
    public OnClickDelete    onClickDelete;
}
