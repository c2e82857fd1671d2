/*
 * Shows an NPC speech balloon that fades in over one second, stays for five seconds, then fades
 * out over one second. Setting empty text hides the balloon and the label.
 */
using System;
using UnityEngine;

public class NGUIDominionNPCTalk : MonoBehaviour
{
    public UITexture talkBalloonTexture;
    public UILabel talkLabel;

    public void SetText( string text )
    {
        talkLabel.text = text;

        // The balloon widens when the label is wider than its local size. A width of 200 against a
        // local size of 150 gives a balloon of 48 + 50 = 98.
        int nLimitSize = talkLabel.width - (int)talkLabel.localSize.x;
        if( nLimitSize > 0 )
        {
            talkBalloonTexture.width = 48 + nLimitSize;
        }

        if( String.IsNullOrEmpty(text) )
        {
            // Alpha is set to 0 at once before the objects are hidden.
            TweenAlpha.Begin(talkBalloonTexture.gameObject, 0.0f, 0.0f);
            NGUITools.SetActive(talkBalloonTexture.gameObject, false);
            NGUITools.SetActive(talkLabel.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(talkBalloonTexture.gameObject, true);
            NGUITools.SetActive(talkLabel.gameObject, true);

            // Alpha is reset to 0 so each new text fades in from nothing; OnFinishedAppear runs
            // when the fade ends.
            TweenAlpha.Begin(talkBalloonTexture.gameObject, 0.0f, 0.0f);
            UITweener callback = TweenAlpha.Begin(talkBalloonTexture.gameObject, 1.0f, 1.0f);
            callback.SetOnFinished( new EventDelegate(this, "OnFinishedAppear") );
        }
    }

    void OnFinishedAppear()
    {
        // After the five-second delay, OnFinishedDelay fades the balloon out.
        UITweener callback = TweenDelay.Begin(talkBalloonTexture.gameObject, 5.0f);
        callback.SetOnFinished( new EventDelegate(this, "OnFinishedDelay") );
    }

    void OnFinishedDelay()
    {
        TweenAlpha.Begin(talkBalloonTexture.gameObject, 1.0f, 0.0f);
    }
}
