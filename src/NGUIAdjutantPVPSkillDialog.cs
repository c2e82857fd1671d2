/*
 * Shows a speech balloon naming a skill. Init sets which side the tail sits on, and Awake hides
 * the balloon. SetSkillInfo looks up the skill, sets the label, fades the balloon in and shrinks
 * it from startBalloonScale to endBalloonScale, then starts a delay tween whose finish callback
 * fades it out.
 */
using UnityEngine;

public class NGUIAdjutantPVPSkillDialog : MonoBehaviour {
    public UITexture balloonTexture;
    public UITexture tailTexture;
    public UILabel skillNameLabel;

    protected int nShowingSkillIndex = 0;

    public float durationStartAlpha = 0.25f;
    public float durationScale = 0.25f;
    public float durationDelay = 0.5f;
    public float durationEndalpha = 0.25f;

    public float startBalloonScale = 3f;
    public float endBalloonScale = 1f;

    public UITweener.Method startMethod = UITweener.Method.EaseIn;
    public UITweener.Method scaleMethod = UITweener.Method.easeOutElastic;
    public UITweener.Method endMethod = UITweener.Method.easeOutSine;

    void Awake() {
        // A zero-duration fade to alpha 0 hides the balloon until a skill is shown.
        TweenAlpha.Begin(balloonTexture.gameObject, 0f, 0f);
    }

    public void Init(bool Left) {
        // For the left side the tail goes to x = -114 and is mirrored by an x scale of -1;
        // otherwise it sits at x = 114 unmirrored.
        tailTexture.transform.localPosition = new Vector3( (Left==true)?-114 : 114, -7, 0);
        tailTexture.transform.localScale = new Vector3( (Left == true) ? -1 : 1, 1, 1);
    }

    public void SetSkillInfo(int SkillIndex) {
        // A repeat of the index last marked as showing is ignored; nShowingSkillIndex is only ever reset to 0
        // here, so index 0 is always skipped.
        if(nShowingSkillIndex == SkillIndex)
            return;

        DataManager.DebugLog("<color=red>!!!!!!!!! SetSkillInfo = " + SkillIndex + "</color>");
        
        stSkillData skillData;
        // If the skill lookup fails, the balloon and label stay as they were.
        if (false == DataManager.GetSkillData(SkillIndex, out skillData))
            return;

        skillNameLabel.text = DataManager.TEXT(skillData.strSkillNameKey) + "!!";

        // The instant fade to 0 comes before the fade-in, so each showing starts from hidden even
        // if a previous one is still visible.
        UITweener uitween = TweenAlpha.Begin(balloonTexture.gameObject, 0f, 0f);
        uitween = TweenAlpha.Begin(balloonTexture.gameObject, durationStartAlpha, 1f);
        uitween.method = startMethod;

        // The instant jump to startBalloonScale (3 by default) sets where the shrink to
        // endBalloonScale (1 by default) starts.
        uitween = TweenScale.Begin(balloonTexture.gameObject, 0f, new Vector3(startBalloonScale, startBalloonScale, startBalloonScale));
        uitween = TweenScale.Begin(balloonTexture.gameObject, durationScale, new Vector3(endBalloonScale, endBalloonScale, endBalloonScale));
        uitween.method = scaleMethod;

        uitween = TweenDelay.Begin(balloonTexture.gameObject, durationDelay);
		uitween.SetOnFinished(OnFinisheSkillDialog);
    }

    private void OnFinisheSkillDialog() {
        // Fades the balloon out over durationEndalpha once the delay tween finishes.
        UITweener uitween = TweenAlpha.Begin(balloonTexture.gameObject, durationEndalpha, 0f);
        uitween.method = endMethod;

        nShowingSkillIndex = 0;
    }
}
