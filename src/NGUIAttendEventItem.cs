/*
 * Shows one day of an attendance event as a list row. SetInfo, reached through OnSetItemData,
 * fills the date label, rebuilds the reward icons in rewardGrid and sets the check mark, effect
 * and claim button from DataManager.DescriptObjectData.AttendEventDictionary. In that dictionary a
 * day's key marks it attended, and a true value marks its reward claimed. The claim button sends a
 * request for the day held in m_kAttendEvent; HttpCallbackRequestGetReward then closes the wait
 * screen and, on success, switches the row to the claimed state and sets that day's value to true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NGUIAttendEventItem : BaseListItem {

	public UILabel dayLabel;
	public GameObject rewardItemPrefab;
	public UIGrid rewardGrid;
	public UITexture rewardEffect;
	public UITexture checkTexture;
	public UIButton rewardButton;
	public UILabel rewardLabel;

	private stAttentEvent m_kAttendEvent;

	#region connect with Inspector
	/// <summary>
	/// Blocks input with the wait screen until HttpCallbackRequestGetReward calls
	/// NGUIWaitScreen.End. The request carries the day last bound by SetInfo.
	/// </summary>
	public void OnClickGetReward()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqEventAttendReward(m_kAttendEvent.m_Day, new DataManager.HttpCallback(HttpCallbackRequestGetReward));
	}
	#endregion

	void Awake()
	{
		// The effect and check mark start hidden; SetInfo shows them only for an attended day.
		NGUITools.SetActive(rewardEffect.gameObject, false);
		NGUITools.SetActive(checkTexture.gameObject, false);
	}


	#region implimentation BaseListItem

	public override void OnSetItemData (int index, object val)
	{
		base.OnSetItemData (index, val);
		
		SetInfo ((stAttentEvent)val);
	}

	#endregion

	public void SetInfo(stAttentEvent _AttendEvent)
	{
		// Without a grid nothing is drawn. Binding the same day again is skipped, so the reward
		// icons are not torn down and rebuilt; a bound m_Day of 0 counts as nothing bound yet.
		if (rewardGrid == null) {
			return;
		}
		else if (m_kAttendEvent.m_Day != 0 && m_kAttendEvent.m_Day == _AttendEvent.m_Day) {
			return;
		}

		m_kAttendEvent = _AttendEvent;
		
		System.DateTime date = new DateTime();
		// If parsing fails, date keeps its default value, the label keeps its old text and the
		// today check below never matches. The localized template receives month, day and weekday
		// text as {0}, {1} and {2}.
		if (System.DateTime.TryParse(_AttendEvent.date, out date)) {
			if (dayLabel != null) {
				dayLabel.text = string.Format(DataManager.TEXT("{0}Month {1}Day{2}"), date.Month, date.Day, GetWeekString(date.DayOfWeek));
			}
		}
		//--------------------------------------------
		
		List<Transform> childrens = rewardGrid.GetChildList();
		if (childrens.Count > 0)
		{
			// Old reward icons are removed first. DestroyImmediate deletes them at once, so the
			// Reposition at the end lays out only the new icons.
			for (int i = 0; i < childrens.Count; i++)
			{
				//Remove Child
				rewardGrid.RemoveChild(childrens[i]);
				DestroyImmediate (childrens[i].gameObject);
			}
		}
		    
		// At most two reward icons are added, and a null name or "NONE" leaves that slot out. The
		// id is passed as the shop number, which is used only for SHOP rewards, and the count is
		// passed as the quantity shown.
		if (_AttendEvent.m_RewardName != null && !_AttendEvent.m_RewardName.Equals("NONE")) {
			GameObject item = null;
			item = NGUITools.AddChild(rewardGrid.gameObject, rewardItemPrefab);
			
			NGUIAttendEventRewardItem Event = item.GetComponent<NGUIAttendEventRewardItem>();
			Event.SetInfo(_AttendEvent.m_RewardName, _AttendEvent.m_RewardId, _AttendEvent.m_RewardCount);
		}

		if (_AttendEvent.reward2 != null && !_AttendEvent.reward2.Equals("NONE")) {
			GameObject item = null;
			item = NGUITools.AddChild(rewardGrid.gameObject, rewardItemPrefab);
			
			NGUIAttendEventRewardItem Event = item.GetComponent<NGUIAttendEventRewardItem>();
			Event.SetInfo(_AttendEvent.reward2, _AttendEvent.num2, _AttendEvent.msgnum2);
		}

		// Both textures are needed to show any attendance state; without them the button is left
		// as it was.
		if (rewardEffect != null && checkTexture != null) {
			if (CheckAttend()) {
				NGUITools.SetActive(checkTexture.gameObject, true);
				NGUITools.SetActive(rewardEffect.gameObject, true);

				// The effect pops in only for the entry dated on the server's current day, and
				// only while isAttendEventPopup is false, a flag NGUIAttendEventPopup sets in
				// Awake. The scale snaps to 3, waits 0.5 s, then eases back to 1 over 0.5 s;
				// oneShot drops the delegate after it runs once.
				if (DataManager.s_kServerTime.Year == date.Year) {
					if (DataManager.s_kServerTime.Month == date.Month) {
						if (DataManager.s_kServerTime.Day == date.Day) {
							if (!DataManager.DescriptObjectData.isAttendEventPopup) {
							
								TweenScale.Begin (rewardEffect.gameObject, 0.0f, new Vector3 (3, 3, 3));
								TweenDelay tr = TweenDelay.Begin (rewardEffect.gameObject, 0.5f);
								EventDelegate ed = new EventDelegate (() => {
									TweenScale.Begin (rewardEffect.gameObject, 0.5f, new Vector3 (1, 1, 1)).method = UITweener.Method.EaseIn;
								});
							
								ed.oneShot = true;
								tr.AddOnFinished (ed);
							}
						}
					}
				}

				// A claimed day shows a disabled button with the completed text; an unclaimed
				// attended day shows an enabled claim button.
				if (CheckGetReward()) {
					FinishGetReward();
				}
				else {
					if (rewardButton != null) {
						NGUITools.SetActive(rewardButton.gameObject, true);
						rewardButton.isEnabled = true;
					}

					if (rewardLabel != null) {
						rewardLabel.text = DataManager.TEXT("Get Reward");
					}
				}
			}
			else {
				// Days not attended hide the mark, the effect and the claim button.
				NGUITools.SetActive(checkTexture.gameObject, false);
				NGUITools.SetActive(rewardEffect.gameObject, false);

				if (rewardButton != null) {
					NGUITools.SetActive(rewardButton.gameObject, false);
				}
			}
		}

		rewardGrid.Reposition();
	}

	void FinishGetReward()
	{
		if (rewardButton != null) {
			rewardButton.isEnabled = false;
		}

		if (rewardLabel != null) {
			rewardLabel.text = DataManager.TEXT("Attend Event Reward Complete");
		}
	}

	bool CheckAttend()
	{
		// A missing dictionary counts as not attended.
		if (DataManager.DescriptObjectData.AttendEventDictionary == null) {
			return false;
		}

		return DataManager.DescriptObjectData.AttendEventDictionary.ContainsKey (m_kAttendEvent.m_Day);
	}

	bool CheckGetReward()
	{
		// SetInfo reaches this only after CheckAttend returned true, so the dictionary exists at
		// that point.
		if (DataManager.DescriptObjectData.AttendEventDictionary.ContainsKey (m_kAttendEvent.m_Day)) {
			return DataManager.DescriptObjectData.AttendEventDictionary [m_kAttendEvent.m_Day];
		}

		return false;
	}

	string GetWeekString(System.DayOfWeek dayOfWeek)
	{
		// Maps the weekday to its localized text key. The empty string after the switch is only a
		// fallback for values outside the enum.
		switch(dayOfWeek)
		{
		case DayOfWeek.Sunday:
			return DataManager.TEXT("AttendEventSunday");
		case DayOfWeek.Monday:
			return DataManager.TEXT("AttendEventMonday");
		case DayOfWeek.Tuesday:
			return DataManager.TEXT("AttendEventTuesday");
		case DayOfWeek.Wednesday:
			return DataManager.TEXT("AttendEventWebnesday");
		case DayOfWeek.Thursday:
			return DataManager.TEXT("AttendEventThursday");
		case DayOfWeek.Friday:
			return DataManager.TEXT("AttendEventFriday");
		case DayOfWeek.Saturday:
			return DataManager.TEXT("AttendEventSaturday");

		}

		return string.Empty;
	}

	#region HTTP Callback

	void HttpCallbackRequestGetReward(WWWProxy www)
	{
		NGUIWaitScreen.End ();
		
		// The error case is checked first. If there is no error and the request is not done,
		// closing the wait screen is all that happens.
		if (www.error != null) {
			DataManager.DebugLog("<color=red>SCV_ReqEventAttendReward : Cannot Connect to Server</color>");
		}
		else if (www.isDone) {
			DataManager.DebugLog("ReqEventAttendRewardCallback : " + www.text);

			//---------------------------------------------------------------
			// 실패 or 성공
			//---------------------------------------------------------------
			var N = SimpleJSON.JSON.Parse(www.text);
			
			// The server's "result" arrives as a string and is cast to E_ERROR_TYPE. Any code
			// other than SUCCESS opens the network error box.
			int nValue = int.Parse((string)N["result"]);
			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;

			if (eError == E_ERROR_TYPE.SUCCESS) {
				
				FinishGetReward();

				// Only a day already present in the dictionary is updated, so a later SetInfo for
				// this day shows it as claimed.
				if (DataManager.DescriptObjectData.AttendEventDictionary.ContainsKey (m_kAttendEvent.m_Day)) {
					DataManager.DescriptObjectData.AttendEventDictionary[m_kAttendEvent.m_Day] = true;
				}
			}
			else {
				NGUIMessageBox.CreateMessageBoxForNetworkError(eError, null );
			}
		}
	}
	#endregion
}
