/*
 * Runs the attendance event popup. Awake localizes the children, fills the list from
 * DataManager.s_kRemoteData and raises isAttendEventPopup. SetInfo records which entry matches the
 * server date, so FinishMakeAttend can scroll the list there once the list is built. Closing asks
 * for confirmation while any attendance or accumulated reward is unclaimed. It then fades
 * currentBG before running onCloseCallback and the base close, and isClosePopup blocks a second
 * close in the meantime.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIAttendEventPopup : TKPopup {

	public delegate void OnCloseCallback();

	//------------------------------------------
	// connect with Inspector
	//------------------------------------------
	public AdvenceListContent advenceListContent;
	public UIButton accumButton;
	public UITexture newMark;
	public GameObject accumRewardObject;
	public UITexture currentBG;
	public UITexture bgTexture;
	public GameObject rewardPopupPrefab;
	public OnCloseCallback onCloseCallback;
	/// <summary>
	/// onClose and m_Callback both read and write onCloseCallback, so all three share one delegate.
	/// </summary>
	public OnCloseCallback onClose { get { return onCloseCallback; } set { onCloseCallback = value; } }
	public OnCloseCallback m_Callback { get { return onCloseCallback; } set { onCloseCallback = value; } }

	public void SetInfo()
	{
		if (advenceListContent == null) {
			return;
		}

		if (bgTexture != null) {
			Texture2D texture = MainController.dataMgr.LoadAttendEventImages();
			if (texture != null) {
				bgTexture.mainTexture = texture;
			}
		}

		if (accumButton != null) {
			// The accumulated-reward button appears only when this ETC setting equals 1.
			if (DataManager.GetETC("AttendEvent", "AttendEventAccrue") == 1) {
				accumButton.gameObject.SetActive(true);
			}
			else {
				accumButton.gameObject.SetActive(false);
			}
		}

		UpdateNewAccumRewardUI();

		List<object> objlist = new List<object> ();

		// Every entry is listed in dictionary order. currentDayAttend ends as the index of the
		// last entry dated on the server's current day, or stays 0 if none is.
		foreach (stAttentEvent attendEvent in DataManager.s_kRemoteData.Values) {
			objlist.Add (attendEvent);
			System.DateTime date = new System.DateTime();
			if (System.DateTime.TryParse(attendEvent.date, out date)) {
				if (DataManager.s_kServerTime.Year == date.Year) {
					if (DataManager.s_kServerTime.Month == date.Month) {
						if (DataManager.s_kServerTime.Day == date.Day) {
							currentDayAttend = objlist.Count - 1;
						}
					}
				}
			}
		}
		
		advenceListContent.setData(objlist, false, true);
		advenceListContent.onFinishedMakeList = FinishMakeAttend;
	}

	private void FinishMakeAttend()
	{
		// Runs through onFinishedMakeList to select today's row and pull the scroll view back
		// inside its bounds.
		advenceListContent.Index = currentDayAttend;
		advenceListContent.ScrollViewRestrictWithinBounds(true);
	}

	void Awake()
	{
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

		SetInfo ();

		DataManager.DescriptObjectData.isAttendEventPopup = true;
		isClosePopup = false;
	}

	public override void OnTkPopupCloseButton ()
	{
		// Either kind of unclaimed reward opens a confirmation box, and the delegate registered on
		// it performs the close; otherwise the popup closes at once.
		if (IsNewAttendReward () || IsNewAccumReward()) {
			string title = DataManager.TEXT ("Notice_title");
			string msg = DataManager.TEXT ("Attend Reward Confirm");
			
			NGUIMessageBox MsgBox = NGUIMessageBox.CreateMessageBox (title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			EventDelegate ed = new EventDelegate (() => {

				ClosePopup();
			});

			MsgBox.registerEvent(ed, null, null, null);
		}
		else {
			ClosePopup();
		}
	}

	public void OnClickAccumRward()
	{
		if (rewardPopupPrefab == null) {
			return;
		}

		NGUIAttendAccumRewardPopup AttendPopup = NGUITools.AddChild (gameObject, rewardPopupPrefab.gameObject).GetComponent<NGUIAttendAccumRewardPopup>();
		if (AttendPopup != null) {
			AttendPopup.SetInfo ();
		}
	}

	void UpdateNewAccumRewardUI()
	{
		if (newMark != null) {
			// Shows the new mark while any accumulated reward entry is false.
			NGUITools.SetActive(newMark.gameObject, IsNewAccumReward() && true);
		}
	}

	bool IsNewAttendReward()
	{
		if (DataManager.DescriptObjectData.AttendEventDictionary == null) {
			return false;
		}

		// A false value marks an attended day whose reward is still unclaimed, the same meaning
		// NGUIAttendEventItem uses.
		foreach (bool empty in DataManager.DescriptObjectData.AttendEventDictionary.Values) {
			if (empty == false) {
				return true;
			}
		}

		return false;
	}

	bool IsNewAccumReward()
	{
		if (DataManager.DescriptObjectData.AccumAttendEventDictionary == null) {
			return false;
		}

		foreach (bool empty in DataManager.DescriptObjectData.AccumAttendEventDictionary.Values) {
			if (empty == false) {
				return true;
			}
		}
		
		return false;
	}

	void ClosePopup()
	{
		// Ignores a second close while the fade is still running; the flag is cleared again after
		// the base close.
		if (isClosePopup) {
			return;
		}
		
		isClosePopup = true;

		if (currentBG != null) {
			// Fades the background to alpha 0 over 0.25 s. The oneShot delegate then calls the
			// callback and the base close, in that order.
			UITweener tween = TweenAlpha.Begin (currentBG.gameObject, 0.25f, 0);
			tween.style = UITweener.Style.Once;
			EventDelegate ed = new EventDelegate(() => {

				if (onCloseCallback != null) {
					onCloseCallback();
				}
				
				base.OnTkPopupCloseButton();

				isClosePopup = false;
			});
			
			ed.oneShot = true;
			tween.AddOnFinished(ed);
		}
		else {
			// With no background to fade, the same steps run at once.
			if (onCloseCallback != null) {
				onCloseCallback();
			}

			base.OnTkPopupCloseButton();
			
			isClosePopup = false;
		}
	}

	int currentDayAttend = 0;
	bool isClosePopup = false;
}
