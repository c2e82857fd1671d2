/*
 * Fades a UI texture with NGUI tweens. Init sets the starting alpha for the chosen type, and
 * Action runs the fade.
 */
using UnityEngine;

public class FadeScene : MonoBehaviour
{
	public enum eType
	{
		FADEIN,
		FADEOUT,
		FADEOUTIN,
	}
	
	public UITexture blackTexture = null;
	public eType type = eType.FADEOUT;
	public float duration = 1f;
	public Color fadeColor = Color.black;
	
	public void Init(eType _type)
	{
		if(blackTexture == null)
		{
			return;
		}
		
		type = _type;
		if(type == eType.FADEOUT)
		{
			blackTexture.alpha = 0f;
		}
		else
		{
			blackTexture.alpha = 1f;
		}
	}
	
	public void Action()
	{
		blackTexture.color = fadeColor;
		if(type == eType.FADEIN)
		{
			blackTexture.alpha = 1f;
			TweenAlpha.Begin(blackTexture.gameObject, duration, 0f);
		}
		else if(type == eType.FADEOUT)
		{
			blackTexture.alpha = 0f;
			TweenAlpha.Begin(blackTexture.gameObject, duration, 1f);
		}
		else if(type == eType.FADEOUTIN)
		{
			blackTexture.alpha = 0f;
			// Each half takes duration/2: with duration 1, it reaches opaque in 0.5 s, then the
			// finished callback fades back over 0.5 s.
			UITweener tween = TweenAlpha.Begin(blackTexture.gameObject, duration / 2f, 1f);
			tween.AddOnFinished(new EventDelegate(() =>
			{
				TweenAlpha.Begin(blackTexture.gameObject, duration / 2f, 0f);
			}));
		}
	}
}
