/*
 * Shows toast messages from a static list, with up to three optional buttons. MakeText and
 * MakeTextWithButtons destroy any visible toast, clear the list and add one entry, so the list
 * holds at most one message. They display nothing, so callers must call Show afterwards. Show
 * spawns the prefab for the first entry when none is visible. It fades in over 0.5 s, waits
 * remainTime, then fades out over 0.5 s. OnFinishedToast then removes the entry, destroys the
 * instance and calls Show again; a button press ends the toast through that same path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NGUIToast : MonoBehaviour
{
    const int BUTTON_MAX = 3;

    public UIPanel toastPanel;
    public UITexture toastBGTexture;
    public UILabel textLabel;
    public UIGrid buttonGrid;
    public UIButton[] buttons = new UIButton[BUTTON_MAX];
    public UILabel[] buttonLabels = new UILabel[BUTTON_MAX];

    /// <summary>
    /// One queued toast: serial id, text, display time in seconds, and button texts and click
    /// handlers indexed by button slot.
    /// </summary>
    struct stToastInfo
    {
        public int id;
        public string strText;
        public float remainTime;
        public string[] arButtonText;
        public EventDelegate[] arOnClicked;
        public NGUIToast owner;
    }

    //instance
    private static NGUIToast toastInstance;

    //qMessages
    private static List<stToastInfo> m_qMessages = new List<stToastInfo>();
    /// <summary>
    /// Incremented before use, so the first toast gets id 1.
    /// </summary>
    private static int m_iSerial = 0;

    //init
    void Awake()
    {
        // The background starts fully transparent so the fade-in in Show tweens alpha from 0 to 1.
        toastBGTexture.color = new Color( 1.0f, 1.0f, 1.0f, 0 );
    }
    
    void OnDestroy()
    {
        for( int i = 0; i < m_qMessages.Count; i++ )
        {
            if( m_qMessages[ i ].owner == this )
            {
                m_qMessages.RemoveAt( i );
                break;
            }
        }
    }

    //set locations
    void SetText( string str )
    {
        textLabel.text = str;
    }

    //clear first
    static void Clear()
    {
        if( toastInstance != null )
        {
            NGUITools.Destroy( toastInstance.gameObject );
            toastInstance = null;
        }

        m_qMessages.Clear();
    }

    /// <summary>
    /// Text-only toast with a default of 3 seconds: all button texts and handlers are null, so Show
    /// hides every button.
    /// </summary>
    public static void MakeText( string text, float time = 3.0f )
    {
        MakeTextWithButtons( text, time, null, null );
    }

    public static void MakeTextWithButtons( string text, float time, string btnText1, EventDelegate onClick1,
        string btnText2 = null, EventDelegate onClick2 = null, string btnText3 = null, EventDelegate onClick3 = null )
    {
        Clear();

        stToastInfo newInfo = new stToastInfo();

        newInfo.id = ++m_iSerial;
        newInfo.strText = text;
        newInfo.remainTime = time;
        newInfo.arButtonText = new string[ BUTTON_MAX ];
        newInfo.arButtonText[ 0 ] = btnText1;
        newInfo.arButtonText[ 1 ] = btnText2;
        newInfo.arButtonText[ 2 ] = btnText3;

        newInfo.arOnClicked = new EventDelegate[ BUTTON_MAX ];
        newInfo.arOnClicked[ 0 ] = onClick1;
        newInfo.arOnClicked[ 1 ] = onClick2;
        newInfo.arOnClicked[ 2 ] = onClick3;

        m_qMessages.Add( newInfo );
    }

    /// <summary>
    /// Returns doing nothing while a toast is visible or the list is empty. It also returns if the
    /// prefab cannot be added or has no NGUIToast.
    /// </summary>
    public static void Show()
    {
        //already exist
        if( toastInstance != null )
            return;

        //still have stock
        if( m_qMessages.Count > 0 )
        {
            GameObject obj = NGUITools.AddChild( NGUITools.GetUIRoot(), MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_Toast" ) );
            if( obj == null ){ return; }

            toastInstance = obj.GetComponent<NGUIToast>();

            if( toastInstance == null ){ return; }
            
            stToastInfo info = m_qMessages[ 0 ];

            info.owner = toastInstance;

            // Placed 200 units above the parent's centre; depth 5000 draws it in front of panels
            // with lower depth.
            toastInstance.transform.localPosition = new Vector3( 0.0f, 200.0f, 0.0f );

            //set message
            toastInstance.SetText( info.strText );
            toastInstance.toastPanel.depth = 5000;

            NGUITools.SetActive( toastInstance.buttonGrid.gameObject, true );

            // A button is shown only when both its text and handler are non-null. The caller's
            // handler is set first, then OnClickToastButton is appended so the click also closes
            // the toast.
            for( int i = 0; i < BUTTON_MAX; i++ )
            {
                if( info.arButtonText[ i ] != null && info.arOnClicked[ i ] != null )
                {
                    toastInstance.buttonLabels[ i ].text = info.arButtonText[ i ];
                    EventDelegate.Set( toastInstance.buttons[ i ].onClick, info.arOnClicked[ i ] );
                    EventDelegate.Add( toastInstance.buttons[ i ].onClick, new EventDelegate( toastInstance, "OnClickToastButton" ) );
                }
                else
                {
                    NGUITools.SetActive( toastInstance.buttons[ i ].gameObject, false );
                }
            }

            //start tween
            TweenAlpha ta = TweenAlpha.Begin( toastInstance.toastBGTexture.gameObject, 0.5f, 1 );
            ta.method = UITweener.Method.easeOutQuad;
            ta.SetOnFinished( new EventDelegate( toastInstance, "OnFinishedFadeIn" ) );
        }
    }

    //button delegate
    void OnClickToastButton( GameObject sender )
    {
        OnFinishedToast();
    }

    //fade in done
    void OnFinishedFadeIn()
    {
        if( m_qMessages.Count <= 0 )
        {
            if( toastInstance != null )
            {
                NGUITools.DestroyImmediate( toastInstance.gameObject );
                toastInstance = null;
            }
            return;
        }

        stToastInfo info = m_qMessages[ 0 ];

        UITweener ut = TweenDelay.Begin( toastInstance.toastBGTexture.gameObject, info.remainTime );
        ut.SetOnFinished( new EventDelegate( toastInstance, "OnFinishedDelay" ) );
    }

    //delay done
    void OnFinishedDelay()
    {
        // Fades alpha to 0 over 0.5 s with ease-in, then ends the toast.
        UITweener ta = TweenAlpha.Begin( toastInstance.toastBGTexture.gameObject, 0.5f, 0 );
        ta.method = UITweener.Method.easeInQuad;
        ta.SetOnFinished( new EventDelegate( toastInstance, "OnFinishedToast" ) );
    }

    //fade out done
    void OnFinishedToast()
    {
        if( m_qMessages.Count > 0 )
        {
            m_qMessages.RemoveAt( 0 );
        }

        //destory
        if( toastInstance != null )
        {
            NGUITools.DestroyImmediate( toastInstance.gameObject );
            toastInstance = null;
        }

        //show if exist
        Show();
    }
}
