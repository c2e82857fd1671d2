/*
 * Shows one row of the friend list and keeps its two timers live. SetInfo stores an
 * NGUIFriendKakaoItemData, and UpdateTime runs from SetInfo and then every frame. It shows how
 * long ago the friend was online and how long until the friendship button unlocks, each as its
 * largest nonzero time unit. Click handlers pass the stored data to the matching callback on that
 * data.
 */
using UnityEngine;
using System;

public class NGUIFriendKakaoItem : BaseListItem 
{
    public enum EButtonKind
    {
        DELETE,
        VISIT,
        FRIENDSHIP,
        MAX
    }

    /// <summary>
    /// Indexed by EButtonKind. MAX sizes the default arrays to three entries, one per button kind.
    /// </summary>
    public UIButton[]                   buttons = new UIButton[(int)EButtonKind.MAX];

    public UILabel[]                    labelButtons = new UILabel[(int)EButtonKind.MAX];

    // KAKAO
    public UITexture                    imgUser;

    public UILabel                      labelUserName;
    public UILabel                      labelConnectBefore;

    NGUIFriendKakaoItemData             data;

    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }
    
    // Update is called once per frame
	void Update()
    {
        // Both countdowns are recomputed each frame, so the row ticks without the list sending new
        // data. UpdateTime reads data, so SetInfo must have stored it first.
        UpdateTime();
	}
        
    public void SetInfo(NGUIFriendKakaoItemData _info)
    {
        data = _info;

        if( !string.IsNullOrEmpty( data.imagePath ) )
        {
        }

        labelUserName.text = string.Empty;
        if( !string.IsNullOrEmpty( data.userName ) )
        {
            labelUserName.text = data.userName;
        }

        UpdateTime();
    }

    public void UpdateTime()
    {
        // Elapsed time is the current online time minus the local-time form of OnlineUTC. Each
        // component is taken as an absolute value, so the sign of diff has no effect on the text.
        TimeSpan diff = DataManager.OnlineNowUTC.Subtract(data.OnlineUTC.ToLocalTime());
        int iDays = Mathf.Abs( diff.Days );
        int iHours = Mathf.Abs( diff.Hours );
        int iMinute = Mathf.Abs( diff.Minutes );
        int iSeconds = Mathf.Abs( diff.Seconds );

        string _timeUnit = string.Empty;
        // Only the largest nonzero unit is shown: 1 day 5 hours shows just 1 plus the Days text.
        // If all four units are zero, _timeUnit stays empty and the label shows only the
        // surrounding text.
        if( iDays > 0 )
        {
            _timeUnit = string.Format("{0}{1}", iDays, DataManager.TEXT("Days"));
        }
        else if( iHours > 0 )
        {
            _timeUnit = string.Format("{0}{1}", iHours, DataManager.TEXT("Hours"));
        }
        else if( iMinute > 0 )
        {
            _timeUnit = string.Format("{0}{1}", iMinute, DataManager.TEXT("Minutes"));
        }
        else if( iSeconds > 0 )
        {
            _timeUnit = string.Format("{0}{1}", iSeconds, DataManager.TEXT("Seconds"));
        }

        labelConnectBefore.text = string.Format(DataManager.TEXT("Last Connected Before {0}"), _timeUnit);


        // The second timer always targets the FRIENDSHIP button; DELETE and VISIT are not touched
        // here.
        EButtonKind eKind = EButtonKind.FRIENDSHIP;
        
        // The unlock moment is 30 seconds after the local form of the last present time, and _diff
        // is positive while that moment is still ahead. Example: if the present was received 10 s
        // ago, _diff is +20 s, so the label shows 20 plus the Seconds text and the button stays
        // disabled.
        DateTime _LastDate = data.LastPresentReceivedUTC.ToLocalTime().AddSeconds(30);
        TimeSpan _diff = _LastDate.Subtract(DataManager.OnlineNowUTC);
        iDays = Mathf.Abs( _diff.Days );
        iHours = Mathf.Abs( _diff.Hours );
        iMinute = Mathf.Abs( _diff.Minutes );
        iSeconds = Mathf.Abs( _diff.Seconds );
        _timeUnit = string.Empty;
        if( iDays > 0 )
        {
            _timeUnit = string.Format("{0}{1}", iDays, DataManager.TEXT("Days"));
        }
        else if( iHours > 0 )
        {
            _timeUnit = string.Format("{0}{1}", iHours, DataManager.TEXT("Hours"));
        }
        else if( iMinute > 0 )
        {
            _timeUnit = string.Format("{0}{1}", iMinute, DataManager.TEXT("Minutes"));
        }
        else if( iSeconds > 0 )
        {
            _timeUnit = string.Format("{0}{1}", iSeconds, DataManager.TEXT("Seconds"));
        }

        labelButtons[(int)eKind].text = _timeUnit;
        // The button is enabled only after the unlock moment has passed, meaning _diff is
        // negative. The countdown label is visible exactly while the button is disabled, and that
        // includes a _diff of exactly zero.
        buttons[(int)eKind].isEnabled = _diff.TotalSeconds < 0;

        NGUITools.SetActive( labelButtons[(int)eKind].gameObject, !(_diff.TotalSeconds < 0) );
    }

    /// <summary>
    /// Records the row index and casts the payload, so the list must pass an
    /// NGUIFriendKakaoItemData.
    /// </summary>
    public override void OnSetItemData(int _nItemIndex, object _info)
    {
        index = _nItemIndex;
        SetInfo((NGUIFriendKakaoItemData)_info);
    }

    public override void OnStopedList()
    {
        base.OnStopedList();
    }
    
    /// <summary>
    /// Each click handler does nothing until SetInfo has stored data, and nothing if the matching
    /// callback is null.
    /// </summary>
    public void OnClickVisit(GameObject _obj)
    {
        if( data != null && data.onClickVisit != null )
        {
            data.onClickVisit(data);
        }
    }

    public void OnClickFriendship(GameObject _obj)
    {
        if( data != null && data.onClickFriendship != null )
        {
            data.onClickFriendship(data);
        }
    }

    public void OnClickDelete(GameObject _obj)
    {
        if( data != null && data.onClickDelete != null )
        {
            data.onClickDelete(data);
        }
    }
}
