/*
 * Floating text that fades out over SHOW_TIME seconds and then destroys its own GameObject.
 * SetText must run first, because it stores the font's colors. SetPosition then sets the start
 * time, and without it Update does nothing.
 */
using UnityEngine;

public class UIDamageFont : MonoBehaviour
{
    bool m_bDestroyed = false;

    private const float SHOW_TIME = 1;
    private Vector3 vecPos = Vector3.zero;// position;
	private Vector3	vecTarget = Vector3.zero;
    private float fStartTime = 0;
    private Color colorFont;
    private Color colorOutline;
    private Color colorShadow;
    public T3DynamicFont font;

	// Use this for initialization
	void Start () {
		
	}
    private void DestroyThis()
    {
        // The flag makes repeated calls harmless after the first destroy.
        if (m_bDestroyed)
            return;
		if (this.gameObject != null) {
			DestroyImmediate(this.gameObject);
        } 

        m_bDestroyed = true;
    }

	public void SetText( string str ) {
		font.SetText( str );
        // These are copies, and Update changes only their alpha before writing them back, so the
        // hues set on the font are kept.
        colorFont = font.colorFont;
        colorOutline = font.colorOutline;
        colorShadow = font.colorShadow;
	}

    public void SetPosition(Vector3 pos)
    {
        vecPos = pos;
		vecTarget = vecPos;
		vecTarget.y += 200;

        fStartTime = MainController.curTime;
    }

    // Update is called once per frame
    void Update()
    {
        float fGap = SHOW_TIME;                    //보여주는 시간 

		if(fStartTime == 0) return;

        float dT = MainController.curTime - fStartTime;
        // At 0.5 s in, rate is 0.5 and every alpha is 0.5; once rate reaches 1 the object is
        // destroyed.
        float rate = dT / fGap;

        colorFont.a = 1 - rate;
        colorOutline.a = 1 - rate;
        colorShadow.a = 1 - rate;

        font.colorFont = colorFont;
        font.colorOutline = colorOutline;
        font.colorShadow = colorShadow;

        font.PrintText();

        if (rate >= 1)
        {
            DestroyThis();
			fStartTime = 0;
        }
    }
}
