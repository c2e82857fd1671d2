/*
 * Plays a round-number intro. The label is set, the container snaps to transparent at roundScale
 * times its size, then fades in and shrinks to normal size together, waits durationDelay and fades
 * out. With the defaults, the number drops from 15x to 1x over 0.5 seconds with an elastic ease,
 * holds, then fades out over 0.25 seconds.
 */
using UnityEngine;

public class NGUIPVPRound : MonoBehaviour
{
	public UIWidget uiRoundContainer;

	public UILabel uiRoundLabel;

	public float durationShowAlpha = 0.5f;

	public float roundScale = 15f;

	public float durationShowScale = 0.5f;

	public float durationDelay = 0.8f;

	public float durationDisappearAlpha = 0.25f;

	public UITweener.Method alphaMethod = UITweener.Method.EaseIn;

	public UITweener.Method scaleMethod = UITweener.Method.easeOutElastic;

	public UITweener.Method disappearMethod = UITweener.Method.easeOutSine;

	public void SetRoundInfo(int round)
	{
		this.uiRoundLabel.text = round.ToString();
		// A zero-duration tween applies the start value at once, and the second Begin on the same
		// object then tweens onward from it.
		UITweener uITweener = TweenAlpha.Begin(this.uiRoundContainer.gameObject, 0f, 0f);
		uITweener = TweenAlpha.Begin(this.uiRoundContainer.gameObject, this.durationShowAlpha, 1f);
		uITweener.method = this.alphaMethod;
		uITweener = TweenScale.Begin(this.uiRoundContainer.gameObject, 0f, new Vector3(this.roundScale, this.roundScale, this.roundScale));
		uITweener = TweenScale.Begin(this.uiRoundContainer.gameObject, this.durationShowScale, new Vector3(1f, 1f, 1f));
		uITweener.method = this.scaleMethod;
		uITweener = TweenDelay.Begin(this.uiRoundContainer.gameObject, this.durationDelay);
		uITweener.SetOnFinished(new EventDelegate.Callback(this.OnFinishedRound));
	}

	private void OnFinishedRound()
	{
		UITweener uITweener = TweenAlpha.Begin(this.uiRoundContainer.gameObject, this.durationDisappearAlpha, 0f);
		uITweener.method = this.disappearMethod;
	}
}
