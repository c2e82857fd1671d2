using UnityEngine;

/// <summary>
/// Draws the renderers under this object (usually a particle effect) just in front of or just
/// behind a UI widget, by giving their materials the render queue next to the widget's: its
/// panel's starting queue plus the widget's depth, one more for FRONT, one less for BACK.
/// </summary>
public class NGUIRenderQueueModifier : MonoBehaviour
{
	public enum RenderType
	{
		FRONT,
		BACK,
	}

	public UIWidget m_target = null;
	public RenderType m_type = RenderType.FRONT;
	public int m_addQueueCount = 1;		// how far in front of (or behind) the target's queue the renderers go

	private int m_nLastQueue = int.MinValue;

	void LateUpdate()
	{
		if (m_target == null)
			return;

		UIPanel panel = NGUITools.FindInParents<UIPanel>(m_target.gameObject);
		int baseQueue = (panel != null) ? panel.startingRenderQueue : 3000;
		int queue = baseQueue + m_target.depth + (m_type == RenderType.FRONT ? m_addQueueCount : -m_addQueueCount);
		if (queue == m_nLastQueue)
			return;

		m_nLastQueue = queue;
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
		{
			foreach (Material material in renderer.materials)
			{
				if (material != null)
					material.renderQueue = queue;
			}
		}
	}
}
