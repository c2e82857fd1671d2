/*
 * Shows one guardian in a selection list. Init looks the guardian up by strTID in the player's
 * guardian and reward maps. An owned guardian is selectable once its cool time has passed in UTC;
 * an unowned one is covered and locked. It also fills the member bar and count, the name text and
 * image, and the masked face. LateUpdate runs the cool-time countdown each frame while the row is
 * locked and unlocks it when time runs out. Select forwards the row's data to SelectEvent.
 */
using System;
using UnityEngine;

public partial class NGUIGuardianPlaceItem : BaseListItem
{
	protected bool _SelectButtonEnable;

	// Whether the row can be picked: kept, and the select button switched with it.
	public bool SelectButtonEnable
	{
		get { return _SelectButtonEnable; }
		set
		{
			_SelectButtonEnable = value;
			if (SelectButton != null)
				SelectButton.isEnabled = value;
		}
	}

	protected NGUIGuardianPlaceItemData _Data;

	public GuardianInfo m_kGuardian;

	public GuardianRewardList m_kReward;

	public UILabel GuardianCount;

	public UILabel GuardianName;

	public UILabel CoolTime;

	public UIProgressBar SkillBar;

	public UIButton SelectButton;

	public UITexture NameTexture;

	public UITexture LockedIcon;

	public UITexture WCoverIcon;

	public UITexture Face;

	private void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void LateUpdate()
	{
		UpdateTime();
	}

	public void Init(NGUIGuardianPlaceItemData Data)
	{
		_Data = Data;
		if (DataManager.m_kMyPlayer.m_kGuardianData.ContainsKey(_Data.strTID))
		{
			WCoverIcon.gameObject.SetActive(false);
			m_kGuardian = DataManager.m_kMyPlayer.m_kGuardianData[_Data.strTID];
			// The reward map is read with the indexer, so it throws if the guardian map holds the
			// TID but the reward map does not.
			m_kReward = DataManager.m_kMyPlayer.m_mapGuardianReward[_Data.strTID];
			// Cool time is compared against UTC now; a cool time equal to now still counts as
			// locked.
			if (m_kGuardian.CoolTimeSpan < DateTime.UtcNow)
			{
				NGUITools.SetActive(LockedIcon.gameObject, false);
				SelectButtonEnable = true;
			}
			else
			{
				NGUITools.SetActive(LockedIcon.gameObject, true);
				SelectButtonEnable = false;
			}
		}
		else
		{
			m_kGuardian = null;
			NGUITools.SetActive(LockedIcon.gameObject, true);
			SelectButtonEnable = false;
			WCoverIcon.gameObject.SetActive(true);
		}
		float progress = 0f;
		if (m_kGuardian != null)
		{
			// Members over the combined member limit; for example, 3 members with limits 4 and 2
			// gives 3/6 = 0.5.
			progress = (float)m_kGuardian.GetStat().nFriend / (float)(m_kGuardian.GetStat().nMaxFriend + m_kGuardian.GetStat().nOutSideMemberMax);
		}
		SkillBar.value = progress;
		// An unowned guardian has no stats, so its count is left blank.
		GuardianCount.text = (m_kGuardian == null) ? string.Empty : string.Format("{0}/{1}", m_kGuardian.GetStat().nFriend, m_kGuardian.GetStat().nMaxFriend + m_kGuardian.GetStat().nOutSideMemberMax);
		// A null name is only logged; it is still used for the text and the name image below.
		if (_Data.strName == null)
		{
			DataManager.DebugLogError("[NGUIGuardianPlaceItem] [Data.strName] = " + _Data.strName);
		}
		GuardianName.text = DataManager.TEXT(_Data.strName);
		NameTexture.mainTexture = MainController.dataMgr.LoadNameImages(_Data.strName);
		NGUITools.SetActive(NameTexture.gameObject, true);
		if (m_kGuardian != null)
		{
			m_kGuardian.GetStat();
		}
		// The shared face material is copied so rows don't share textures.
		Material material = new Material(Face.material);
		material.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(_Data.strFaceTextureName));
		material.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(_Data.strAlphaMaskTextureName));
		material.SetFloat("_AlphaIndex", (float)_Data.nAlphaIndex);
		Face.material = material;
	}

	public override void OnSetItemData(int itemIndex, object data)
	{
		Init((NGUIGuardianPlaceItemData)data);
	}

	public void OnSelectClick(GameObject go)
	{
		if (_Data.SelectEvent != null)
		{
			_Data.SelectEvent(_Data);
		}
	}

	private void UpdateTime()
	{
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		CoolTime.text = string.Empty;
		// The label is cleared first, so selectable or unowned rows always show it empty.
		if (SelectButtonEnable || m_kGuardian == null)
		{
			return;
		}
		// A MinValue cool time on a locked row skips the countdown and shows only the label with
		// no time.
		if (m_kGuardian.CoolTimeSpan != DateTime.MinValue)
		{
			TimeSpan timeSpan = DateTime.UtcNow.Subtract(m_kGuardian.CoolTimeSpan);
			if (timeSpan.TotalSeconds <= 0.0)
			{
				num = Mathf.Abs(timeSpan.Days);
				num2 = Mathf.Abs(timeSpan.Hours);
				num3 = Mathf.Abs(timeSpan.Minutes);
				num4 = Mathf.Abs(timeSpan.Seconds);
				SelectButtonEnable = false;
			}
			else
			{
				// Resetting the cool time and re-enabling selection makes later frames return
				// early above.
				m_kGuardian.CoolTimeSpan = DateTime.MinValue;
				SelectButtonEnable = true;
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
		// English text drops the " : " separator between label and time.
		if (DataManager.ENGLISH)
		{
			CoolTime.text = DataManager.TEXT("RefreshTime") + text;
		}
		else
		{
			CoolTime.text = DataManager.TEXT("RefreshTime") + " : " + text;
		}
	}
}
