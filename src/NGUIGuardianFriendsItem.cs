/*
 * Shows one guardian battle in a friend list. OnSetItemData stores the data and sets ItemState,
 * whose setter shows or hides the cancel, reward and result-mask controls and draws the boss HP
 * bar and text. It then fills the friend name, summon id and member count, and loads the
 * guardian's face. LateUpdate keeps a countdown to m_Data._dt running while that time is in the
 * future. The click handlers hand the row to callbacks stored on its data.
 */
using System;
using UnityEngine;

public class NGUIGuardianFriendsItem : BaseListItem
{
	public enum EItemState
	{
		eIS_PARTICIPATE,
		eIS_INVITE,
		eIS_RESLUT
	}

	protected EItemState m_eItemState;

	public NGUIGuardianFriendsItemData m_Data;
	public NGUIGuardianFriendsItemData item { get { return m_Data; } set { m_Data = value; } }

	public UITexture Name;

	public UITexture Face;

	public UILabel SummonID;

	public UILabel ScheduledDeletionTime;

	public UILabel RaidBossCount;

	public UILabel FriendName;

	public UIProgressBar SkillBar;

	public UILabel RaidBossCurrentHP;

	public UIButton Cancel;

	public UILabel FriendResult;

	public UIButton Reward;

	public UITexture ResultMask;

	private DateTime NowTime;

	private Material m_FaceMaterial;

	private void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public EItemState ItemState
	{
		get
		{
			return m_eItemState;
		}
		set
		{
			m_eItemState = value;
			switch (value)
			{
			case EItemState.eIS_PARTICIPATE:
				NGUITools.SetActive(Reward.gameObject, true);
				NGUITools.SetActive(ResultMask.gameObject, false);
				// Only the player who summoned the battle, with room still left, gets Cancel
				// enabled, and their own code is written into the summon id; otherwise Cancel is
				// only disabled, not hidden.
				if (DataManager.m_kMyPlayer.nTID == m_Data._strTID && m_Data._nCurPlayer < m_Data._nMaxPlayer)
				{
					m_Data._strSummonID = DataManager.m_kMyPlayer.m_strCode;
					Cancel.isEnabled = true;
					NGUITools.SetActive(Cancel.gameObject, true);
				}
				else
				{
					Cancel.isEnabled = false;
				}
				// This is float division, so a max HP of 0 gives infinity or NaN rather than an
				// exception.
				float progress = (float)m_Data.m_Guardian.m_nBossHP / (float)m_Data.m_Guardian.m_nMaxBossHP;
				SkillBar.value = progress;
				RaidBossCurrentHP.text = m_Data.m_Guardian.m_nBossHP.ToString() + "  / " + m_Data.m_Guardian.m_nMaxBossHP.ToString();
				break;
			case EItemState.eIS_INVITE:
				NGUITools.SetActive(Cancel.gameObject, false);
				NGUITools.SetActive(Reward.gameObject, true);
				NGUITools.SetActive(ResultMask.gameObject, false);
				float progress4 = (float)m_Data.m_Guardian.m_nBossHP / (float)m_Data.m_Guardian.m_nMaxBossHP;
				SkillBar.value = progress4;
				RaidBossCurrentHP.text = m_Data.m_Guardian.m_nBossHP.ToString() + "  / " + m_Data.m_Guardian.m_nMaxBossHP.ToString();
				break;
			case EItemState.eIS_RESLUT:
				Cancel.isEnabled = false;
				NGUITools.SetActive(Cancel.gameObject, false);
				NGUITools.SetActive(ResultMask.gameObject, true);
				NGUITools.SetActive(Reward.gameObject, true);
				float progress3 = (float)m_Data.m_Guardian.m_nBossHP / (float)m_Data.m_Guardian.m_nMaxBossHP;
				SkillBar.value = progress3;
				// From here the countdown counts to the battle's end date, not to the previous
				// target.
				m_Data._dt = m_Data._Enddate;
				// A boss at 0 HP shows the success text; any other value shows the fail text with
				// the remaining HP.
				if (m_Data.m_Guardian.m_nBossHP == 0)
				{
					RaidBossCurrentHP.text = DataManager.TEXT("GuardianFriend_Success");
				}
				else
				{
					RaidBossCurrentHP.text = DataManager.TEXT("GuardianBattleFailFreind") + m_Data.m_Guardian.m_nBossHP.ToString() + "  / " + m_Data.m_Guardian.m_nMaxBossHP.ToString();
				}
				break;
			}
		}
	}

	public override void OnSetItemData(int nIndex, object data)
	{
		base.OnSetItemData(nIndex, data);
		m_Data = (NGUIGuardianFriendsItemData)data;
		ItemState = m_Data._eItemState;
		UILabel friendName = FriendName;
		string text;
		// Without a friend code the label gets a single space instead of a looked-up name.
		if (m_Data.m_Guardian.friendData.strCode != null)
		{
			text = DataManager.TEXT(m_Data.m_Guardian.friendData.strName);
		}
		else
		{
			text = " ";
		}
		friendName.text = text;
		// This runs after ItemState, so a summon id the participate state replaced with the
		// player's own code is the one shown.
		SummonID.text = string.Format(DataManager.TEXT("SummonID"), m_Data._strSummonID);
		RaidBossCount.text = string.Format(DataManager.TEXT("GuardianFriend_JoinMember"), m_Data._nCurPlayer, m_Data._nMaxPlayer);
		GuardianFace();
	}

	private void GuardianFace()
	{
		if (m_Data.m_Guardian.guardianData.strName == null)
		{
			return;
		}
		stFaceAlpha faceData;
		if (!DataManager.GetFaceAlphaData(m_Data.m_Guardian.guardianData.strName, out faceData))
		{
			DataManager.DebugLogError("Adjutant face alpha not found. = " + m_Data.m_Guardian.friendData.strCode);
			return;
		}
		// Each call builds a new material and destroys the one from the previous call. The
		// material first assigned to Name is not destroyed, because m_FaceMaterial starts null.
		Material material = new Material(Name.material);
		material.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(faceData.m_strFaceImage));
		material.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(faceData.m_strAlphaImage));
		material.SetFloat("_AlphaIndex", faceData.m_nAlphaIndex);
		Name.material = material;
		if (m_FaceMaterial != null)
		{
			Destroy(m_FaceMaterial);
		}
		m_FaceMaterial = material;
		NGUITools.SetActive(Name.gameObject, true);
	}

	private void LateUpdate()
	{
		// The label updates only while _dt lies ahead; once it passes, the last text stays as it
		// was.
		TimeSpan timeSpan = DataManager.NOW.Subtract(m_Data._dt);
		if (timeSpan.TotalSeconds < 0.0)
		{
			UpdateTime();
		}
	}

	private void UpdateTime()
	{
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		TimeSpan timeSpan = DataManager.NOW.Subtract(m_Data._dt);
		// Days are not shown, so a remaining 1 day 2 hours displays as 2 Hours.
		num = Mathf.Abs(timeSpan.Hours);
		num2 = Mathf.Abs(timeSpan.Minutes);
		num3 = Mathf.Abs(timeSpan.Seconds);
		if (ScheduledDeletionTime != null)
		{
			ScheduledDeletionTime.text = string.Empty;
			ScheduledDeletionTime.text += string.Format("{0}{1}", num, DataManager.TEXT("Hours"));
			ScheduledDeletionTime.text += string.Format("{0}{1}", num2, DataManager.TEXT("Minutes"));
			ScheduledDeletionTime.text += string.Format("{0}{1}", num3, DataManager.TEXT("Seconds"));
			// Finished battles get the delete-time suffix, and the whole label is colored red with
			// an NGUI color tag.
			if (ItemState == EItemState.eIS_RESLUT)
			{
				ScheduledDeletionTime.text = ScheduledDeletionTime.text + "  " + DataManager.TEXT("DeleteTime_H_M_S");
				ScheduledDeletionTime.text = "[ff2525]" + ScheduledDeletionTime.text;
			}
		}
	}

	public void OnEnterClick(GameObject go)
	{
		// Unlike OnInviteClick, the callback is not checked for null.
		m_Data.OnClick(this);
	}

	public void OnInviteClick(GameObject go)
	{
		if (m_Data.OnClickedInviteButton != null)
		{
			m_Data.OnClickedInviteButton(this);
		}
	}
}
