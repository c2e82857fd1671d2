/*
 * On wake, creates a card from the prefab under adjutantCardPlace. When adjutantKey is set, it
 * shows that adjutant with input turned off, attaches an optional front effect and plays a sound.
 */
using UnityEngine;

public class NGUIAdjutantCardAttacher : MonoBehaviour
{
	public GameObject adjutantCardPrefab;
	public string adjutantKey;
	public GameObject adjutantCardPlace;
	public GameObject frontEffect;
	public Camera fxCamera;
	protected float mFxRatio = 1.0f;

	protected NGUIAdjutantCardNew nguiCard;

	// Use this for initialization
	void Awake()
	{
		mFxRatio = NGUIGameUtils.RecalcCameraSize(fxCamera);

		nguiCard = NGUITools.AddChild(adjutantCardPlace, adjutantCardPrefab).GetComponent<NGUIAdjutantCardNew>();

		if (string.IsNullOrEmpty(adjutantKey) == false)
		{
			stAdjutant adju = new stAdjutant();
			adju.strDefaultKey = adjutantKey;
			nguiCard.SetInfo(adju, false, false);
			nguiCard.EnableInput(false);

			if (frontEffect != null)
			{
				// The effect is parented to the card's front texture and moved to the effect
				// camera's layer so that camera renders it; the modifier ties its render queue to
				// the front widget.
				GameObject fx = (GameObject)Instantiate(frontEffect);
				fx.transform.parent = nguiCard.nguiWidget.frontTexture.transform;
				fx.layer = fxCamera.gameObject.layer;
				NGUITools.SetChildLayer(fx.transform, fxCamera.gameObject.layer);

				NGUIRenderQueueModifier modifier = fx.AddComponent<NGUIRenderQueueModifier>();
				modifier.m_target = nguiCard.nguiWidget.frontWidget;
				modifier.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
			}

			MainController.soundMgr.PlaySoundInResource("FX/UI/UI_AdjustantGachaSet_01", 1.0f);
		}


		// Runs last so the newly added card is localized too.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
}
