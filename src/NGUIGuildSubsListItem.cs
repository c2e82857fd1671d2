/*
 * A list row for one guild subscription entry. The list passes a GuildScene.stSubscriptionInfo to
 * OnSetItemData, which stores it and draws it into the labels, and the cancel click hands the
 * stored entry back through its SubscriptionCallback.
 */
using UnityEngine;
using System;

public class NGUIGuildSubsListItem : BaseListItem {
    public UILabel textNo;
    public UILabel textMaster;
    public UILabel textCount;
    public UIButton btnRelease;

	private GuildScene.stSubscriptionInfo m_sSubsInfo = new GuildScene.stSubscriptionInfo();

	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	// Use this for initialization
	void Start () {
	
	}

	private void SetSubscriptionInfo(GuildScene.stSubscriptionInfo Info)
	{
		// Redraw is skipped when the new entry has the same Name as the stored one. A recycled row
		// given a different entry with an equal Name keeps its old labels, even if the other
		// fields differ.
		if(m_sSubsInfo.Name != null)
		{
			if(m_sSubsInfo.Name.Equals(Info.Name))
			{
				return;
			}
		}

		m_sSubsInfo = Info;

		if(textNo != null)
		{
			textNo.text = Info.IconIndex;
		}

		if(textMaster != null)
		{
			textMaster.text = Info.Name;
		}

		if(textCount != null)
		{
			// A CharType of 1 shows "Receive"; any other value shows "Unreceive".
			if(Info.CharType == 1)
			{
				textCount.text = DataManager.TEXT("Receive");
			}
			else
			{
				textCount.text = DataManager.TEXT("Unreceive");
			}
		}

		if(btnRelease != null)
		{
			// The release button is disabled every time a row is drawn.
			btnRelease.isEnabled = false;
		}

	}

	public void OnClickCancelJoin()
	{
		// Does nothing when the stored entry has no callback.
		if(m_sSubsInfo.SubscriptionCallback != null)
		{
			m_sSubsInfo.SubscriptionCallback(m_sSubsInfo);
		}
	}


	#region LISTITEM
    
    public override void OnSetItemData(int index, object obj) 
	{
		base.OnSetItemData(index, obj);
		
		// The list must pass a GuildScene.stSubscriptionInfo; any other object fails this cast.
		SetSubscriptionInfo((GuildScene.stSubscriptionInfo)obj);
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}
	
	#endregion
}
