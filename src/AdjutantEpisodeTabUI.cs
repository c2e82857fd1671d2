/*
 * Shows or hides a notification texture on this tab and passes tab clicks on to the
 * onClickEpisodeTab handler.
 */
using UnityEngine;

public class AdjutantEpisodeTabUI : MonoBehaviour {
	public delegate void OnClickEpisodeTab (GameObject go);
	public OnClickEpisodeTab onClickEpisodeTab = null;

	public UITexture EpisodeTabNotify;

	public UILabel EpisodeActiveLabel;
	public UILabel EpisodeLabel;
	
	public void Start () {
	}

	public void SetEpisodeNotify (  bool a) {
		EpisodeTabNotify.gameObject.SetActive ( a);
	}
	public bool GetNotfyAcvie() {
		return EpisodeTabNotify.gameObject.activeSelf;
	}

	public void OnClickEpisodeObjTap(GameObject go)
	{
		// The handler is optional; with none assigned, a click does nothing.
		if(onClickEpisodeTab != null)
			onClickEpisodeTab(go);
	}
}
