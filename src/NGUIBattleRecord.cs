/*
 * Fills the record list with the given attacks in reverse order and shows the empty label only
 * when there are none. A revenge click opens a yes/no dialog and remembers the row in revengeItem.
 * The dialog is given OnClickRevengeOK, which sends the request, and RevengeCallback then marks
 * that row on success or shows a network error.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Popup with a dominion's attack log, newest entry first. A row's revenge button asks the server
/// to start a revenge on that attack.
/// </summary>
public class NGUIBattleRecord : MonoBehaviour
{
	public AdvenceListContent list;
	public UILabel emptyLabel;

	protected stDominion dominion;
	protected stDominionData dominionData;
	/// <summary>
	/// Holds one pending row at a time; a second click before the reply replaces it, so the reply
	/// updates the later row.
	/// </summary>
	protected NGUIBattleRecordItem revengeItem;

	private void Awake()
	{
		// Lets child components localize their labels; with DontRequireReceiver, children without
		// an OnLocalize handler are skipped without error.
		base.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public void SetBattleRecordInfo(stDominion a_dominion, stDominionData a_dominionData, List<object> records)
	{
		dominion = a_dominion;
		dominionData = a_dominionData;

		// Reversed on a copy, so the caller's list keeps its order: records [a, b, c] are shown as
		// c, b, a.
		List<object> shown = new List<object>(records);
		shown.Reverse();

		if (emptyLabel != null)
			NGUITools.SetActive(emptyLabel.gameObject, shown.Count == 0);
		if (list != null)
			list.setData(shown, false, true);
	}

	public void OnClickClose(GameObject button)
	{
		NGUITools.Destroy(gameObject);
	}

	void OnClickBattleRecordItemRevenge(NGUIBattleRecordItem item)
	{
		if (item == null || item.data == null)
			return;

		revengeItem = item;
		string title = DataManager.TEXT("Dominion Looting");
		string message = string.Format(DataManager.TEXT("Do you want to take revenge on {0}?"), item.data.nickname);
		NGUIMessageBox box = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
		// The handler is found by the name OnClickRevengeOK, so renaming that method stops the
		// dialog from sending the request.
		box.registerEvent(new EventDelegate(this, "OnClickRevengeOK"), null, null, null);
	}

	void OnClickRevengeOK()
	{
		if (revengeItem == null)
			return;

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqRevengeDominion(revengeItem.data.dominionId, revengeItem.data.uid, RevengeCallback);
	}

	void RevengeCallback(WWWProxy proxy)
	{
		// The wait screen is ended before any early return, so a failed or empty reply never
		// leaves it up.
		NGUIWaitScreen.End();
		if (proxy == null || revengeItem == null)
			return;

		if (!string.IsNullOrEmpty(proxy.error))
		{
			DataManager.DebugLog("<color=red>RevengeCallback : Cannot Connect to Server</color>");
			return;
		}

		SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
		if (json == null)
			return;

		E_ERROR_TYPE errorType = (E_ERROR_TYPE)json["result"].AsInt;
		if (errorType == E_ERROR_TYPE.SUCCESS)
		{
			// The entry is marked so its revenge button turns off.
			revengeItem.data.revenge = 1;
			revengeItem.SetInfo(revengeItem.data);
			// Cleared only on success; after an error result, the row stays in revengeItem.
			revengeItem = null;
		}
		else
		{
			NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
		}
	}
}
