/*
 * Shows a slider bar whose fill texture is loaded from Resources as red or green; SetInfo picks
 * the texture and then sets the value, and SetDepth changes the UIPanel fetched in Awake.
 */
using UnityEngine;

public class NGUIMiniProgressBar : MonoBehaviour
{
	public UISlider progressBar;
	public UITexture mainTexture;
	
	protected UIPanel panel;
	
	private void Awake()
	{	
		this.panel = base.GetComponent<UIPanel>();	}

	public void SetInfo(EColorType eColor, float fValue)
	{
		// Any value other than RED loads the green texture, and a failed load keeps the current
		// texture.
		if ((EColorType.RED == eColor))
		{
			Texture2D m_tex = Resources.Load<Texture2D>("Images/UI/New/UI_InGame_HP_Bar_Red") as Texture2D;
			if (m_tex != null)
				mainTexture.mainTexture = m_tex;
		}
		else
		{
			Texture2D m_tex = Resources.Load<Texture2D>("Images/UI/New/UI_InGame_HP_Bar_Green") as Texture2D;
			if (m_tex != null)
				mainTexture.mainTexture = m_tex;
		}
		
		this.SetValue(fValue);
	}
	
	public void SetValue(float value)
	{
		progressBar.value = value;	}
	
	public void SetDepth(int value)
	{
		if (this.panel != null)
		{
			this.panel.depth = value;
		}
	}

	public enum EColorType
	{
		RED,
		GREEN
	}
}
