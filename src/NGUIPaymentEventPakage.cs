/*
 * Shows the payment event package. On Start it opens a wait screen and requests account info; the
 * callback parses that info, then fills a scroll list with one entry per payment event package.
 * Each entry carries OnClickItemReceive, which remembers the clicked row and requests its reward.
 * OnCompletedReceive then updates the ruby count, marks the package as received, plays the row's
 * completion effect and refreshes alarms and mail. receiveBtnItem is the state shared between the
 * click and the response, and a second click before the answer replaces it.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

//-------------------------------------------------------------------
// 충전 이벤트 패키지
public class NGUIPaymentEventPakage : NGUIPakageBase {
	//-------------------------------------------------------------------
	[System.Serializable]
	public class NGUIWidget {
		public AdvenceListContent scrollViewContent;
		public UITexture packageTexture;
		public UILabel accumPayLabel;
		public UILabel noticeUSD;
	}

	public NGUIWidget ngw;

	/// <summary>
	/// Set on click, read in OnCompletedReceive, and cleared there after the stamp effect and again
	/// on Start.
	/// </summary>
	NGUIPaymentEventPakageItem receiveBtnItem = null;

	//-------------------------------------------------------------------
	protected override void SetPackageImage() {
		if (ngw.packageTexture == null)
			return;
		ngw.packageTexture.mainTexture = MainController.dataMgr.LoadPackageImages("UI_Payment_Event");
	}

	protected override void Awake() {
		base.Awake();
	}

	protected override void Start() {
		base.Start();

		receiveBtnItem = null;

		// show waitscreen
		NGUIWaitScreen.Begin (true);
		// SetData runs only from this callback, so the list stays empty until the server answers
		// SUCCESS.
		MainController.dataMgr.SCV_ReqAccountInfo (AccountInfoCallback);
	}

	//-------------------------------------------------------------------
	public void SetData() {
		if(ngw.accumPayLabel != null) {
			if(DataManager.m_AssetName == "KRW") {
				// Shown with thousands separators and no decimals, e.g. 1234567 becomes 1,234,567
				// under the current culture's separator.
				ngw.accumPayLabel.text = string.Format("{0:n0}", DataManager.myInfo.payment.accumPayment);
			} else if(DataManager.m_AssetName == "USD") {
				// Divides the stored amount by the configured rate and shows at most two decimals:
				// 11000 at a rate of 1100 gives $10, and 11550 gives $10.5.
				ngw.accumPayLabel.text = string.Format("${0:0.##}", (float)DataManager.myInfo.payment.accumPayment/(float)DataManager.GetETC("Account", "PayEventExchangeRate"));
			}
		}

		if(DataManager.m_AssetName == "USD" && ngw.noticeUSD != null) {
			ngw.noticeUSD.text = string.Format(DataManager.TEXT("PayEvent_Notice_IOS"), DataManager.GetETC("Account", "PayEventExchangeRate"));
		}

		NGUIPaymentEventPakageItemData itemData;
		List<object> items = new List<object>();
		
		// Order follows the dictionary's enumeration; the list receives plain objects that each
		// row casts back in OnSetItemData.
		foreach(PaymentEventPackage rewardData in DataManager.m_paymentEventPackages.Values) {
			itemData = new NGUIPaymentEventPakageItemData();
			itemData.eventPakage = rewardData;
			itemData.onClick = OnClickItemReceive;
			items.Add(itemData);
		}
		
		ngw.scrollViewContent.setData(items, false, true);
	}

	//-------------------------------------------------------------------
	protected void OnClickItemReceive(NGUIPaymentEventPakageItem item) {
		receiveBtnItem = item;
		
		// 배달
		// show waitscreen
		NGUIWaitScreen.Begin (true);
		// The request is keyed by the package id; OnCompletedReceive closes the wait screen.
		MainController.dataMgr.SCV_RequestPayEventPackageReward(OnCompletedReceive, receiveBtnItem.data.eventPakage.id);
	}

	// 수령 완료
	private void OnCompletedReceive( WWWProxy www ) {
		// hide waitscreen
		NGUIWaitScreen.End();
		if( www.error != null ) {
			DataManager.DebugLog("<color=red>OnCompletedReceive : Cannot Connect to Server</color>");
		}
		else if( www.isDone ) {
			DataManager.DebugLog ("OnCompletedReceive : " + www.text);
			
			JSONNode jsonNode = JSON.Parse (www.text);
			// result must be a numeric string, or int.Parse throws.
			int nValue = int.Parse((string)jsonNode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;

			if( errorType == E_ERROR_TYPE.SUCCESS ) {
				JSONNode jsonArray = jsonNode["data"];
				
				// The ruby count is overwritten only when the server sends curRuby.
				if(jsonArray["curRuby"] != null) {
					DataManager.myInfo.rubyCnt = jsonArray["curRuby"].AsInt;
				}

				if( NGUITopContainer.ms_cInstance != null )
				{
					NGUITopContainer.ms_cInstance.Refresh();
				}

				int id;
				// With no remembered row, id 0 is looked up, so the state changes only if a
				// package with id 0 exists.
				if(receiveBtnItem != null) {
					id = receiveBtnItem.data.eventPakage.id;
				} else {
					id = 0;
				}
				if(DataManager.m_paymentEventPackages.ContainsKey(id) == true) {
					// This changes the shared package data, so a later OnSetItemData call sees a
					// different receiveState and redraws the row as claimed.
					DataManager.m_paymentEventPackages[id].receiveState = 1;
									
					// 수령 완료 연출
					if(receiveBtnItem != null) {
						receiveBtnItem.CompleteReward();
						receiveBtnItem = null;
					}

					// The alarm check goes both up the hierarchy and to the manager, when one was
					// set.
					SendMessageUpwards("PackageAlarmCheck");
					
					if(packageManage != null) {
						packageManage.CheckPackageAlarm();
					}

					LobbyScene lobby = MainController.Instance.GetLobbyScene();
					if(lobby != null) {
						lobby.ReqMailList();
					}
				}
				
			}
			else {
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
			
		}
	}


	//-------------------------------------------------------------------
	public override void OnClickClose() {
		if (onClickClose != null) {
			// With a manager callback, closing is left to that callback; otherwise the parents are
			// told and the object is destroyed at once.
			onClickClose ();
		} else {
			SendMessageUpwards ("PakageClose");
			DestroyImmediate (gameObject);
		}
	}

	//-------------------------------------------------------------------
	public void AccountInfoCallback(WWWProxy www) {
		// hide waitscreen
		NGUIWaitScreen.End();
		if(www.error != null) {
			DataManager.DebugLog("<color=red>AccountInfoCallback : Cannot Get Account Info from Server</color>");
		}
		else if(www.isDone) {
			DataManager.DebugLog ("AccountInfoCallback : " + www.text);
			// The result code is read from the parsed JSON, and only this newline-trimmed text
			// goes to ParseSCV.
			string xmlBuffer = www.text.Trim(new char[]{'\n'});
			// 1. 최상위 Wrapper Check
			JSONNode jsonNode = JSON.Parse (www.text);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)(int.Parse((string)jsonNode["result"]));
			DataManager.DebugLog("nValue : " + errorType);

			// 이하 Result 값으로 인식한다. Wrapper의 Result는 서버 자체와 패킷에 대한 결과 값이다.
			if (errorType == E_ERROR_TYPE.SUCCESS) {
				DataManager.myInfo.ParseSCV(xmlBuffer);

				SetData();
			}
			else {
				// 로그인 실패, 서버 점검중 등등...
				// hide waitscreen
				NGUIWaitScreen.End();
			}


		}
	}
}

//-------------------------------------------------------------------
public class NGUIPaymentEventPakageItemData {
	/// <summary>
	/// Per-row data: the package the row shows and the handler its receive button calls, with the
	/// row itself as the argument.
	/// </summary>
	public delegate void OnReceiveClick(NGUIPaymentEventPakageItem item);
	public OnReceiveClick onClick = null;

	public PaymentEventPackage eventPakage = null;
}
