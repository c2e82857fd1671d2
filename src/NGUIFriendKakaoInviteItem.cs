/*
 * Shows one row of the invite list. The list calls OnSetItemData with the row index and an
 * NGUIFriendKakaoInviteItemData, and SetInfo writes the name and disables the invite button once
 * bInvite is set. OnClickInvite hands the stored record back through its onClickInvite callback.
 */
using UnityEngine;

public class NGUIFriendKakaoInviteItem : BaseListItem
{
    public UITexture    imgUser;
    public UILabel      labelUserName;

    public UIButton     candInvite;

    NGUIFriendKakaoInviteItemData   data;

    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }
        
    public void SetInfo(NGUIFriendKakaoInviteItemData info)
    {
        data = info;

        if( !string.IsNullOrEmpty( data.imgPath ) )
        {
        }
        // The label is cleared first so that a reused row never keeps the previous entry's name
        // when userName is null or empty.
        labelUserName.text = string.Empty;
        if( !string.IsNullOrEmpty( data.userName ) )
        {
            labelUserName.text = data.userName;
        }

        candInvite.isEnabled = !data.bInvite;
    }

    public override void OnSetItemData(int _nItemIndex, object _info)
    {
        index = _nItemIndex;
        SetInfo((NGUIFriendKakaoInviteItemData)_info);
    }

    public override void OnStopedList()
    {
        base.OnStopedList();
    }

    public void OnClickInvite(GameObject _obj)
    {
        if( data != null && data.onClickInvite != null )
        {
            data.onClickInvite(data);
        }
    }
}
