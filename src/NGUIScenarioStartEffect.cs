/*
 * Shows a title and subtitle for a stage or an adjutant wave, waits, fades the panel's alpha to 0
 * and then destroys its own object.
 */
using UnityEngine;
using System.Collections;

public class NGUIScenarioStartEffect : MonoBehaviour {
	const float kWaitingTimeToFadeout = 1.5f;

	public UILabel episodeName;
	public UILabel stageName;
	public UIPanel _panel;

	public void Init(stStage stage, float waitingTimeToDestroy)
	{
		// Without a panel, no coroutine starts and the object is not destroyed.
		if ( _panel == null )
		{
			return;
		}		

		if ( episodeName != null )
		{
            episodeName.text = DataManager.GetEpisodeName(stage.episode_ID);
		}

		if ( stageName != null )
		{
            stageName.text = DataManager.TEXT(stage.strStageNameKey);
		}

		StartCoroutine(FadeOutAndDestroy(waitingTimeToDestroy));
	}



    public void Init(stAdjutantMobWaveData data, float waitingTimeToDestroy)
    {
        if (_panel == null)
        {
            return;
        }

        if (episodeName != null)
        {
            episodeName.text = DataManager.TEXT("AdjutantWave");
        }

        if (stageName != null)
        {
            // e.g. wave 3 shows the localized "Stage" text followed by " 3".
            stageName.text = DataManager.TEXT("Stage") + " " + data.wave.ToString();
        }

        StartCoroutine(FadeOutAndDestroy(waitingTimeToDestroy));
    }


	/// <summary>
	/// Waits 1.5 s, then fades over half the remaining time and destroys the object. With
	/// totalDuration 4, the fade lasts (4 - 1.5) / 2 = 1.25 s, so the object goes at about 2.75 s.
	/// </summary>
	IEnumerator FadeOutAndDestroy(float totalDuration)
	{
		yield return new WaitForSeconds(kWaitingTimeToFadeout);
		UITweener tweener = TweenAlpha.Begin(_panel.gameObject, (totalDuration-kWaitingTimeToFadeout)/2, 0);
		tweener.AddOnFinished(delegate(){
			Destroy(gameObject);
		});
	}
}
