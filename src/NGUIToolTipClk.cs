/*
 * Click-triggered tooltip: Start localises Str into LabelDes, sizes TextureBG around it and hides
 * the label. OnClkToolTip then shows the label for 3 seconds and ignores clicks while it is
 * visible.
 */
using UnityEngine;

public class NGUIToolTipClk : MonoBehaviour
{
    public string Str = string.Empty;
    public UILabel LabelDes;
    public float Delay;
    public UITexture TextureBG;
    bool isShow = false;

    // Use this for initialization
    void Start ()
    {
        LabelDes.text = DataManager.TEXT( Str );
        LabelDes.AssumeNaturalSize();
        TextureBG.width = LabelDes.width + 40;
        TextureBG.height = LabelDes.height + 20;

        // Integer arithmetic: a 200-wide label gives background width 240 and label x of -240/2 -
        // 50 = -170.
        float pn = -TextureBG.width / 2 - 50;
        LabelDes.transform.localPosition = new Vector3( pn, LabelDes.transform.localPosition.y, 0 );

        NGUITools.SetActive( LabelDes.gameObject, false );
    }

    public void OnClkToolTip()
    {
        if( isShow ) return;
        isShow = true;
        NGUITools.SetActive( LabelDes.gameObject, true );
        // Invoke calls Close by name after 3 seconds, which clears isShow so the next click works
        // again.
        Invoke( "Close", 3.0f );
    }

    public void Close()
    {
        NGUITools.SetActive( LabelDes.gameObject, false );
        isShow = false;
    }
}
