/*
 * Shows the up arrow for a positive sign, the down arrow for a negative one, and neither for zero.
 */
using UnityEngine;

public class NGUIUpDownArrow : MonoBehaviour
{
	public UITexture upArrowTexture;
	public UITexture downArrowTexture;

	// Use this for initialization
	void Start()
	{

	}

	public void SetArrow(float sign)
	{
		if (sign < 0)
		{
			upArrowTexture.gameObject.SetActive(false);
			downArrowTexture.gameObject.SetActive(true);
		}
		else if (sign > 0)
		{
			upArrowTexture.gameObject.SetActive(true);
			downArrowTexture.gameObject.SetActive(false);
		}
		else
		{
			upArrowTexture.gameObject.SetActive(false);
			downArrowTexture.gameObject.SetActive(false);
		}
	}
}
