/*
 * A character slot on the creation screen. SetInfo stores the index, the data and a click
 * delegate. It then gives the slot its own material, holding the face image, the alpha mask and
 * the alpha index from face-alpha data found by icon name. Hiding makes the face transparent,
 * shows a question mark and ignores clicks.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.ObjectModel; // Collection


public class NGUICreateCharSlot : MonoBehaviour
{
	public UITexture bgTexture;
	public UITexture characterTexture;
	public UITexture questionTexture;
	
	public delegate void OnClickCharacterSlot_Delegate(NGUICreateCharSlot inSlot);
	protected OnClickCharacterSlot_Delegate onClickCharacterSlot;
	
	protected stCharacterBasic mCharData;
	protected int slotIndex = -1;
	protected bool mHide = false;
	protected bool mbSetAlpha = false;

	protected UIRect mRect			= null;
	protected SpriteRenderer mSprite = null;
	protected Material mtrl			= null;
	
	public stCharacterBasic chaData { get { return mCharData; } }
	public int index { get { return slotIndex; } }
	/// <summary>
	/// bOver and nSlotIndex return the same values as chaData and index.
	/// </summary>
	public stCharacterBasic bOver { get { return mCharData; } }
	public int nSlotIndex { get { return slotIndex; } }
	
	public void SetInfo(int inIndex, stCharacterBasic inData, OnClickCharacterSlot_Delegate onClickCharacterButton = null, bool isHide = false )
	{
		slotIndex = inIndex;
		mCharData = inData;
		onClickCharacterSlot = onClickCharacterButton;
		
		mHide = isHide;
		
		stFaceAlpha faceAlpha;
		DataManager.GetFaceAlphaData(inData.strIcon, out faceAlpha);
		// new Material copies the current material, so setting textures here leaves the material
		// shared by other slots unchanged.
		Material curMaterial = new Material(characterTexture.material);
		curMaterial.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(faceAlpha.m_strFaceImage));
		curMaterial.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(faceAlpha.m_strAlphaImage));		
		curMaterial.SetFloat("_AlphaIndex", faceAlpha.m_nAlphaIndex);
		
		characterTexture.material = curMaterial;
		
		SetHide(isHide);
	}

	public void SetAlpha(float alpha)
	{
		// The alpha target is found once and cached: first a UIRect, then a SpriteRenderer, then a
		// Renderer's material, then a UIRect in the children. Later calls set alpha on the first
		// one found.
		if(!mbSetAlpha)
		{
			mRect	 = bgTexture.GetComponent<UIRect>();
			mSprite	 = bgTexture.GetComponent<SpriteRenderer>();

			if(mRect == null && mSprite == null)
			{
				Renderer curRenderer = bgTexture.GetComponent<Renderer>();
				if(curRenderer != null)
				{
					mtrl = curRenderer.material;
				}

				if( mtrl == null)
				{
					mRect = bgTexture.GetComponentInChildren<UIRect>();
				}
			}
			mbSetAlpha = true;
		}
		if(mRect != null)
			mRect.alpha = alpha;
		else if(mSprite != null)
		{
			Color color1 = mSprite.color;
			color1.a  = alpha;
			mSprite.color = color1;
		}
		else if(mtrl != null)
		{
			Color color1 = mtrl.color;
			color1.a  = alpha;
			mtrl.color = color1;
		}
		
	}

	public void SetHide(bool isHide)
	{
		mHide = isHide;
		
		// Hidden means fully transparent; shown means opaque white.
		if(isHide)
		{
			characterTexture.color = new Color(0f, 0f, 0f, 0f);
		}
		else
		{
			characterTexture.color = new Color(1f, 1f, 1f, 1f);
		}

		NGUITools.SetActive(questionTexture.gameObject, isHide);
	}
	
	public void EnableSilhouette(bool isSiHide)
	{
		// True draws an opaque black silhouette; false makes the face transparent rather than
		// restoring white.
		if(isSiHide)
		{
			characterTexture.color = new Color(0f, 0f, 0f, 1f);
		}
		else
		{
			characterTexture.color = new Color(0f, 0f, 0f, 0f);
		}
	}
	
	public void OnClickCharacterSlot()
	{		
		if(mHide)
			return;
		
		if(onClickCharacterSlot != null)
			onClickCharacterSlot(this);
	}
}
