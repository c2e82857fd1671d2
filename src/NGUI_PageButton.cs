/*
 * A numbered page button: Init stores a zero-based index and callback and shows index plus one. A
 * click reports the stored index, and SetActive toggles the highlight texture.
 */
using UnityEngine;

public class NGUI_PageButton : MonoBehaviour {

	public UILabel numberLabel;
	public UITexture activeTexture;

	public delegate void	OnCallback(int idx);
	public OnCallback		onClick;

	int _idx = -1;

	public void Init(int idx, OnCallback callback)
	{
		_idx = idx;
		onClick = callback;
		if(null != numberLabel)
		{
			numberLabel.text = (_idx+1).ToString();
		}
	}

	public void SetActive(bool active)
	{
		if(null != activeTexture)
		{
			NGUITools.SetActive(activeTexture.gameObject, active);
		}
	}
	
	public void OnClickButton()
	{
		if(null != onClick)
		{
			onClick(_idx);
		}
	}
}
