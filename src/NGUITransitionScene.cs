/*
 * Fades a black texture in over half the given duration, then activates the next object and fades
 * back out over the other half. When the fade-out ends, the transition destroys its own game
 * object.
 */
using UnityEngine;

public class NGUITransitionScene : MonoBehaviour 
{
    public UITexture blackTexture;

    protected GameObject m_goNextScene;
    float m_fDuration;

    public void FadeIn(GameObject goNextScene, float fDuration)
    {
        // The next object stays hidden until the screen is fully black.
        goNextScene.SetActive(false);

        m_goNextScene = goNextScene;
        m_fDuration = fDuration;

        blackTexture.color = new Color(0, 0, 0, 0);
		UITweener tween = TweenAlpha.Begin(blackTexture.gameObject, m_fDuration / 2, 1); 
        tween.style = UITweener.Style.Once;

        EventDelegate cbEnter = new EventDelegate(this, "OnEnterNextScene");
        // oneShot removes the callback after its first run.
        cbEnter.oneShot = true;
        tween.AddOnFinished(cbEnter);
    }

    void FadeOut()
    {
        UITweener tween = TweenAlpha.Begin(blackTexture.gameObject, m_fDuration / 2, 0);
        tween.style = UITweener.Style.Once;
        
        EventDelegate cbValue = new EventDelegate(this, "OnEndTransition");
        cbValue.oneShot = true;
        tween.AddOnFinished(cbValue);
    }

    void OnEnterNextScene()
    {
        if (m_goNextScene != null)
        {
            m_goNextScene.SetActive(true);
            FadeOut();
        }
    }

    void OnEndTransition()
    {
        Destroy(gameObject);
    }
}
