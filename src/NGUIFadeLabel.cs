/*
 * Fades two labels once: both start transparent, tween to opaque over fadeDuration once
 * MainController.deltaTime adds up past fadeInTime, and tween back to transparent past
 * fadeOutTIme.
 */
using UnityEngine;

public class NGUIFadeLabel : MonoBehaviour
{
    public float fadeInTime;
    public float fadeOutTIme;
    public float fadeDuration;
    public UILabel fadeLabel;
    public UILabel fadeLabel2;
    protected float updateTime = 0f;

    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
        fadeLabel.color = new Color(1, 1, 1, 0);
        fadeLabel2.color = new Color(1, 1, 1, 0);
    }

	void Start()
	{
	}
    void Update()
    {
        updateTime += MainController.deltaTime;
        // Fade-out is checked first; each threshold is set to float.MaxValue after it fires so
        // each tween starts once.
        if (updateTime > fadeOutTIme)
        {
            TweenAlpha.Begin(fadeLabel.gameObject, fadeDuration, 0f);
            TweenAlpha.Begin(fadeLabel2.gameObject, fadeDuration, 0f);
            fadeOutTIme = float.MaxValue;
        }
        else if (updateTime > fadeInTime)
        {
            TweenAlpha.Begin(fadeLabel.gameObject, fadeDuration, 1f);
            TweenAlpha.Begin(fadeLabel2.gameObject, fadeDuration, 1f);
            fadeInTime = float.MaxValue;
        }
    }
  
}
