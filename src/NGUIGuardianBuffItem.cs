/*
 * Draws one guardian buff row: the guardian's masked face, its name and description, its piece
 * cost, and a per-frame countdown while the buff runs. The list calls OnSetItemData, which feeds
 * Init. Update recomputes the remaining time each frame. When the expiry passes, it clears the
 * countdown, shows the locked icon again and sends RefreshBuff upward so the popup redraws its
 * effects.
 */
using System;
using UnityEngine;

public class NGUIGuardianBuffItem : BaseListItem
{
	public UITexture LockedIcon;

	public UITexture Face;

	public UILabel Name;

	public UILabel NeedNum;

	public UILabel ExpireDate;

	protected NGUIGuardianBuffItemData m_Data;

	private void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	private void Start()
	{
	}

	private void Update()
	{
		UpdateTime();
	}

	public void Init(NGUIGuardianBuffItemData data)
	{
		// A rebind with the same buff and the same flag is skipped to avoid building another
		// material; a changed expiry alone therefore leaves the earlier data in place.
		if (m_Data != null && m_Data.m_Data.strBuffString == data.m_Data.strBuffString && data.m_bEnableBuff == m_Data.m_bEnableBuff)
		{
			return;
		}
		m_Data = data;
		string strGuardianFaceName = string.Empty;
		if (data.m_Data.strBuffString == "Guardian_RedBird")
		{
			strGuardianFaceName = "redbird";
		}
		else if (data.m_Data.strBuffString == "Guardian_BlackTurtle")
		{
			strGuardianFaceName = "BlackTurtle";
		}
		else if (data.m_Data.strBuffString == "Guardian_WhiteTiger")
		{
			strGuardianFaceName = "WhiteTiger";
		}
		else if (data.m_Data.strBuffString == "Guardian_BlueDragon")
		{
			strGuardianFaceName = "BlueDragon";
		}
		stFaceAlpha faceData;
		if (DataManager.GetFaceAlphaData(strGuardianFaceName, out faceData))
		{
			// The shared material is copied so each row's face textures don't overwrite the
			// others'.
			Material material = new Material(Face.material);
			material.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(faceData.m_strFaceImage));
			material.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(faceData.m_strAlphaImage));
			material.SetFloat("_AlphaIndex", faceData.m_nAlphaIndex);
			Face.material = material;
		}
		Name.text = DataManager.TEXT(data.m_Data.strBuffString) + "[00ff00][" + DataManager.TEXT(data.m_Data.strBuffDesc) + "][-]";
		NeedNum.text = string.Format(DataManager.TEXT("Need Piece{0}"), data.m_Data.nPricePiece);
		NGUITools.SetActive(LockedIcon.gameObject, data.m_bEnableBuff);
	}

	public override void OnSetItemData(int itemIndex, object data)
	{
		Init((NGUIGuardianBuffItemData)data);
	}

	public void UpdateTime()
	{
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		if (m_Data.m_dtExpireDate != DateTime.MinValue)
		{
			// A negative span means time remains. For example, with NOW at 10:00 and expiry
			// 11:30:05, the label reads 1 Hours 30 Minutes 5 Seconds, and zero parts are left out.
			TimeSpan timeSpan = DataManager.NOW.Subtract(m_Data.m_dtExpireDate.ToLocalTime());
			if (timeSpan.TotalSeconds <= 0.0)
			{
				num = Mathf.Abs(timeSpan.Days);
				num2 = Mathf.Abs(timeSpan.Hours);
				num3 = Mathf.Abs(timeSpan.Minutes);
				num4 = Mathf.Abs(timeSpan.Seconds);
				m_Data.m_bEnableBuff = false;
			}
			else
			{
				// Clearing the expiry makes this branch run once; later frames skip the block and
				// show an empty remaining time.
				m_Data.m_dtExpireDate = DateTime.MinValue;
				m_Data.m_bEnableBuff = true;
				SendMessageUpwards("RefreshBuff", SendMessageOptions.DontRequireReceiver);
			}
		}
		string text = string.Empty;
		if (num > 0)
		{
			text += string.Format("{0}{1}", num, DataManager.TEXT("Days"));
		}
		if (num2 > 0)
		{
			text += string.Format("{0}{1}", num2, DataManager.TEXT("Hours"));
		}
		if (num3 > 0)
		{
			text += string.Format("{0}{1}", num3, DataManager.TEXT("Minutes"));
		}
		if (num4 > 0)
		{
			text += string.Format("{0}{1}", num4, DataManager.TEXT("Seconds"));
		}
		ExpireDate.text = DataManager.TEXT("Remain Time") + " : " + text;
		NGUITools.SetActive(LockedIcon.gameObject, m_Data.m_bEnableBuff);
	}
}
