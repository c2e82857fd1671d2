/*
 * Gives tutorial code control of the arrow panel's draw depth and lets it show or hide the arrow
 * and its effect texture separately.
 */
using UnityEngine;

public class NGUITutorialArrow : MonoBehaviour
{
    public UIPanel arrowPanel;
    public UITexture arrowFXTexture;
    public UITexture arrowTexture;

    public void PanelDepth(int depth)
    {
        arrowPanel.depth = depth;
    }

    public void EnableFX(bool enable)
    {
        NGUITools.SetActive(arrowFXTexture.gameObject, enable);
    }

    public void EnableArrow(bool visible)
    {
        NGUITools.SetActive(arrowTexture.gameObject, visible);
    }
}
