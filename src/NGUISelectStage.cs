/*
 * On Awake, replaces each stage button placed in the scene with a fresh prefab instance that keeps
 * the old button's name, parent and local position.
 */
using UnityEngine;

public class NGUISelectStage : MonoBehaviour
{
	// Public
	public GameObject				stageButtonPrefab;
	
	public NGUIStageButton[] stageButtons;
	public UITexture[]				roadTexture;

	private void Awake()
	{
		for (int i = 0; i < stageButtons.Length; ++i)
		{
			// These values are read before the immediate destroy, because the old object cannot be
			// used afterwards.
			string btnName = stageButtons[i].name;
			Vector3 originPos = stageButtons[i].transform.localPosition;
			Transform btnParent = stageButtons[i].gameObject.transform.parent;
			
			NGUITools.DestroyImmediate(stageButtons[i].gameObject);
			
			stageButtons[i] = null;
			stageButtons[i] = (NGUITools.AddChild(btnParent.gameObject, stageButtonPrefab)).GetComponent<NGUIStageButton>();
			stageButtons[i].name = btnName;
			stageButtons[i].transform.localPosition = originPos;
		}
	}
}
