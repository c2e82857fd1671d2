/*
 * Popup showing a player's main adjutants. Awake caches the panel, and SetInfo then sets the
 * localized title and instantiates one card prefab under each slot texture, rendering each card
 * above the panel.
 */
using System.Collections.Generic;
using static NGUIGameUtils;
using UnityEngine;

public class NGUIMainAdjutantPopup : TKPopup
{
	private const int MAX_ADJUTANT = 5;

	public GameObject m_Card;

	public UITexture[] m_texture_Adjutant = new UITexture[5];

	public UILabel m_label_Title;

	protected UIPanel mPanel;

	private void Awake()
	{
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		this.mPanel = base.GetComponent<UIPanel>();
	}

	public void SetDepth(int add)
	{
		this.mPanel.depth = add;
	}

	public void SetInfo(string a, List<stAdjutant> b)
	{
		this.m_label_Title.text = string.Format(DataManager.TEXT("Main AdjutantList"), a);
		// b.Count must not exceed the length of m_texture_Adjutant, which is five as initialized;
		// each card's depth is the panel depth plus 10.
		for (int i = 0; i < b.Count; i++)
		{
			GameObject gameObject = NGUITools.AddChild(this.m_texture_Adjutant[i].gameObject, this.m_Card);
			NGUIAdjutantCardNew component = gameObject.GetComponent<NGUIAdjutantCardNew>();
			if (this.mPanel != null)
			{
				component.SetDepth(this.mPanel.depth + 10);
			}
			component.SetInfo(b[i], true, false);
			gameObject.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		}
	}
}
