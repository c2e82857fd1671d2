/*
 * Provides the shared purchase and close flow for growth-package screens; each subclass supplies a
 * tab index, an item-receive handler and a post-purchase step. Awake picks the shop row for the
 * subclass's tab and the active store. A buy goes through a yes/no box, then a server eligibility
 * check, then the store purchase, and finally ProcessBuyItem and OnFinishPurchase.
 * m_nCheckComplete is shared across these steps so that a second confirm is ignored while one
 * purchase is running. Closing either calls OnCloseEvent or notifies the parent and destroys the
 * screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using static NGUIGameUtils;
using SimpleJSON;

public abstract class NGUIGrowthPakageBase : NGUIPakageBase
{
	//<------------- 패키지 ------------->
	protected int m_ShopTableIdx;//상점리스트의 인덱스
	/// <summary>
	/// Same value as m_ShopTableIdx under another name, so it is 0 whenever GetShopIndex found no
	/// row.
	/// </summary>
	protected int m_productKey { get { return m_ShopTableIdx; } }
	public System.Action OnCloseEvent;//닫기를 대신 처리할 곳 (none: the package closes itself)
	/// <summary>
	/// Holds 0 when idle and 1 from the moment OnClickBuyOK starts until a failure path or
	/// OnPurchaseComplete sets it back to 0.
	/// </summary>
	protected int m_nCheckComplete = 0;//구매 중일때는 호출 안되게



	protected abstract int GetTabIndex();
	protected abstract void OnFinishPurchase();
    protected abstract void OnClickItemReceive(NGUIGrowthPakageItem a_Item);

	protected override void Awake()
	{
		base.Awake();
		// GetShopIndex calls the abstract GetTabIndex from inside Awake, so a subclass's
		// GetTabIndex must not depend on anything the subclass sets up in its own Awake.
		m_ShopTableIdx = GetShopIndex();
	}
	protected override void Start()
	{
		base.Start();
		// Clears the guard each time the screen starts, so a purchase left unfinished earlier
		// cannot block this one.
		m_nCheckComplete = 0;
	}
	protected virtual string GetPakageName()
	{
		stShopData data;
		if(DataManager.GetShopData(m_ShopTableIdx, out data))
		{
			return DataManager.TEXT(data.strNameKey);
		}

		return string.Empty;
	}

	public void OnClickBuy()
	{
		NGUIMessageBox messageBox;
		stShopData eachData;
		if(DataManager.GetShopData(m_ShopTableIdx, out eachData))
		{
			string strTitle = DataManager.TEXT("Notice_title");
			string strText = string.Empty;

			// The price format depends on the selected currency: KRW prints a whole number with
			// group separators, for example 33000 as 33,000. USD keeps up to two decimals, so 9.9
			// prints as $9.9 and 10 as $10. With any other currency the text stays empty.
			if(DataManager.SelectMarketingCurrencyName == "KRW")
			{
				strText = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] {1:n0} won?"), GetPakageName(), eachData.dPrice);
			}
			else if(DataManager.SelectMarketingCurrencyName == "USD")
			{
				strText = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] ${1:0.##}?"), GetPakageName(), eachData.dPrice);
			}
			strText = HangulUtil.Replace(strText, "$NAME", GetPakageName());

			messageBox = NGUIMessageBox.CreateMessageBox(strTitle, strText, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			// Only the YES button leads to OnClickBuyOK. Repeated taps on Buy can open more boxes,
			// but the guard there lets only one purchase through.
			messageBox.registerEvent(new EventDelegate(() => {OnClickBuyOK();}));
		}
	}

	protected void OnClickBuyOK()
	{
		// Ignores the confirm while an earlier purchase is still waiting on the server or the
		// store.
		if(m_nCheckComplete > 0)
		{
			return;
		}

		m_nCheckComplete = 1;

		stShopData data;
		if(DataManager.GetShopData(m_ShopTableIdx, out data))
		{
			// The wait screen stays up through both requests. Every failure branch below ends it,
			// and on success OnPurchaseComplete ends it.
			NGUIWaitScreen.Begin();

			MainController.dataMgr.SCV_CheckBuyGoods(data.strInAppID,
				(a_Proxy) =>
				{
					if(a_Proxy.error != null)
					{
						m_nCheckComplete = 0;
						NGUIWaitScreen.End();
						DataManager.DebugLog("<color=red>BuyItemAtStoreCallback : Cannot Connect to Server</color>");
					}
					else
					{
						if(a_Proxy.isDone)
						{
							DataManager.DebugLog("SCV_CheckBuyGoods : " + a_Proxy.text);
							JSONNode jsonNode = JSON.Parse(a_Proxy.text);

							int nValue = int.Parse(jsonNode["result"]);
							DataManager.DebugLog("nValue : " + nValue);

							E_ERROR_TYPE eValue = (E_ERROR_TYPE)nValue;
							DataManager.DebugLog("eValue : " + eValue);

							if(eValue == E_ERROR_TYPE.SUCCESS)
							{
								// Only a SUCCESS result from the check starts the store purchase.
								// It passes productId and price_krw as text, and the outcome
								// arrives in OnPurchaseComplete.
								MainController.dataMgr.WEB_PurchaseProduct(data.productId, data.price_krw.ToString(), OnPurchaseComplete);
							}
							else
							{
								m_nCheckComplete = 0;
								NGUIWaitScreen.End();
								// CANT_BUY_MONTH shows the limit text filled with the row's
								// limitation. Any other error code goes to the shared
								// network-error box.
								if(eValue == E_ERROR_TYPE.CANT_BUY_MONTH)
								{
									string strTitle = DataManager.TEXT("Notice_title");
									string strText = string.Format(DataManager.TEXT("package limit message"), data.limitation);

									NGUIMessageBox.CreateMessageBox(strTitle, strText,
										NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
								}
								else
								{
									NGUIMessageBox.CreateMessageBoxForNetworkError(eValue);
								}
							}
						}
						else
						{
							m_nCheckComplete = 0;
							NGUIWaitScreen.End();
						}
					}
				}
			);
		}
	}

	private void OnPurchaseComplete(bool passedInValue, string JSONString)
	{
		NGUIWaitScreen.End();

		string strTitle = DataManager.TEXT("Notice_title");
		string strText = string.Empty; 

		// Resets the guard before branching, so the player can buy again whether this purchase
		// succeeded or failed.
		m_nCheckComplete = 0;
		if(passedInValue)
		{
			// A successful store result with no IAP.ObsanorChargeResult is still reported to the player as a
			// failure.
			if(IAP.ObsanorChargeResult != null)
			{
				ProcessBuyItem(IAP.ObsanorChargeResult);

				if(string.IsNullOrEmpty(IAP.m_curIapCode) == false)
				{
					stShopData stData;
					// Looks for the shop row whose in-app ID matches the code just charged,
					// skipping rows whose ID is "0", and sends the analytics purchase events for
					// it. The loop stops only when it adds a new nID to m_listMaintainStage. If
					// the ID is already listed, it keeps scanning, and any later row with the same
					// code is logged again.
					for(Dictionary<int, stShopData>.ValueCollection.Enumerator it = DataManager.m_ShopTable.Values.GetEnumerator();it.MoveNext();)
					{
						stData = it.Current;

						if(stData.strInAppID == IAP.m_curIapCode && stData.strInAppID != "0")
						{
							FacebookLogger.Instance.SendLoggerEvent_PURCHASED("1", stData.group.ToString(), stData.strInAppID, DataManager.SelectMarketingCurrencyName);
							FacebookLogger.Instance.SendLoggerPurchase(stData.dPrice, DataManager.SelectMarketingCurrencyName);

							if(DataManager.instance.m_listMaintainStage.Contains(stData.nID) == false)
							{
								DataManager.instance.m_listMaintainStage.Add(stData.nID);
								break;
							}
						}
					}
				}

				LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
				if(lobbyScene)
				{
					lobbyScene.ReqMailList();
				}
				IgaworksUnityPluginAOS.Adbrix.buy(IAP.m_curIapCode);
				// Clears the charged code so a later completion cannot log this purchase a second
				// time.
				IAP.m_curIapCode = string.Empty;
				DataManager.DebugLog("[ShopScene] Billing succeeded. = " + JSONString);
				// Lets the subclass react, for example by marking its rewards open, once the
				// balances are updated.
				OnFinishPurchase();
			}
			else
			{
				stShopData data;
				if(DataManager.GetShopData(m_ShopTableIdx, out data))
				{
					// If the shop row is missing, strText stays empty and the box shows only the
					// title.
					strText = string.Format(DataManager.TEXT("[{0}] bought failed."), DataManager.TEXT(data.strNameKey));
				}

				NGUIMessageBox.CreateMessageBox(strTitle, strText, 
					NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
				DataManager.DebugLog("[ShopScene] Billing failed. IAP.ObsanorChargeResult == null : " + JSONString);
			}
		}
		else
		{
			stShopData data;
			if(DataManager.GetShopData(m_ShopTableIdx, out data))
			{
				strText = string.Format(DataManager.TEXT("[{0}] bought failed."), DataManager.TEXT(data.strNameKey));
			}

			NGUIMessageBox.CreateMessageBox(strTitle, strText, 
				NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			DataManager.DebugLog("[ShopScene] Billing failed. = " + JSONString);
		}

	}

	protected void ProcessBuyItem(JSONNode jsonNode)
	{
		if(jsonNode != null)
		{
			// Reads totals from the reply and overwrites the local ones rather than adding to
			// them. Any balance field missing from the reply leaves its local at 0, so that
			// balance is stored as 0.
			int friPoint = jsonNode[JsonLabel.friendPoint.ToString()].AsInt;
			//티켓
			int nObscureTicket = 0;
			int nArenaTicket = 0;
			int nAdvenceTicket = 0;
			JSONNode ticket = jsonNode[JsonLabel.ticket.ToString()];
			if(ticket != null)
			{
				if(ticket[JsonLabel.ticket_0_count.ToString()] != null)
				{
					nObscureTicket = ticket[JsonLabel.ticket_0_count.ToString()].AsInt;
				}
				if(ticket[JsonLabel.ticket_1_count.ToString()] != null)
				{
					nArenaTicket = ticket[JsonLabel.ticket_1_count.ToString()].AsInt;
				}
				if(ticket[JsonLabel.ticket_2_count.ToString()] != null)
				{
					nAdvenceTicket = ticket[JsonLabel.ticket_2_count.ToString()].AsInt;
				}
			}

			///추가 기간제 버프
			if(jsonNode[JsonLabel.accountBuff.ToString()] != null)
			{
				JSONArray jArr = jsonNode[JsonLabel.accountBuff.ToString()].AsArray;

				// The buff list is replaced only when the reply has a non-empty array. Null
				// entries are skipped but still take up a position, so [a, null, c] gives nIndex
				// values 0 and 2.
				if(jArr != null && jArr.Count > 0)
				{
					DataManager.instance.m_ListAccountBuff.Clear();
					for(int i = 0; i < jArr.Count; i++)
					{
						JSONNode temp = jArr[i];

						if(temp == null || temp.ToString() == "null")
							continue;
						
						stAccountBuff accBuf = new stAccountBuff();
						accBuf.nIndex = i;
						accBuf.EffectValue = temp["efValue"].AsInt;
						accBuf.ExpireTime = temp["expireTime"].AsDateTime;
						accBuf.runtime = temp["overlapTime"].AsInt;
						accBuf.OverlapType = temp["overlapType"].AsInt;
						accBuf.OverlapRank = temp["overlapRank"].AsInt;
						accBuf.strBuffType = temp["efType"];

						DataManager.instance.m_ListAccountBuff.Add(accBuf);
					}

					LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
					if(lobbyScene != null)
						lobbyScene.OnDrawAccountBuffer();
				}
			}

			int gold = 0;
			int ruby = 0;
			int realRuby = 0;
			int FreeRuby = 0;
			int crystal = 0;
			int exArena = 0;
			int HonorRuby = 0;

			if(jsonNode[JsonLabel.gold.ToString()] != null)
			{
				gold = jsonNode[JsonLabel.gold.ToString()].AsInt;
			}
			if(jsonNode[JsonLabel.ruby.ToString()] != null)
			{
				ruby = jsonNode[JsonLabel.ruby.ToString()].AsInt;
			}
			if(jsonNode[JsonLabel.realRuby.ToString()] != null)
			{
				realRuby = jsonNode[JsonLabel.realRuby.ToString()].AsInt;
			}
			if(jsonNode[JsonLabel.bonusRuby.ToString()] != null)
			{
				FreeRuby = jsonNode[JsonLabel.bonusRuby.ToString()].AsInt;
			}
			if(jsonNode[JsonLabel.crystal.ToString()] != null)
			{
				crystal = jsonNode[JsonLabel.crystal.ToString()].AsInt;
			}
			if(jsonNode[JsonLabel.mileage.ToString()] != null)
			{
				exArena = jsonNode[JsonLabel.mileage.ToString()].AsInt;
			}
			if(jsonNode[JsonLabel.honorPoint.ToString()] != null)
			{
				HonorRuby = jsonNode[JsonLabel.honorPoint.ToString()].AsInt;
			}

			if(GPGSManager.Instance != null)
			{
				// Must run before ruby is overwritten below, because it needs the old balance. For
				// example, going from 100 to 600 reports 500.
				int nBought = ruby - DataManager.instance.m_myInfo.ruby;
				GPGSManager.Instance.Send_AchievementHidden05(nBought);
			}

			DataManager.instance.m_myInfo.gold = gold;
			DataManager.instance.m_myInfo.ruby = ruby;
			DataManager.instance.m_myInfo.realRuby = realRuby;
			DataManager.instance.m_myInfo.bonusRuby = FreeRuby;
			DataManager.instance.m_myInfo.crystal = crystal;
			DataManager.instance.m_myInfo.friPoint = friPoint;
			DataManager.instance.m_myInfo.mileage = exArena;
			DataManager.instance.m_myInfo.honorPoint = HonorRuby;
			DataManager.instance.m_myInfo.tickets[0] = nObscureTicket;
			DataManager.instance.m_myInfo.tickets[1] = nArenaTicket;
			DataManager.instance.m_myInfo.tickets[2] = nAdvenceTicket;

		// Redraws the currency bar once all balances hold their new values.
		if(NGUITopContainer.ms_cInstance != null)
			{
				NGUITopContainer.ms_cInstance.Refresh();
			}
		}

	}




	//구입에 대한 버튼 동작이 다른경우 override
	public override void OnClickClose()
	{
		// A handler set by the owner replaces the default close entirely. Otherwise the parent
		// receives PakageClose before the object is destroyed, because the message cannot be sent
		// once it is gone.
		if(OnCloseEvent != null)
		{
			OnCloseEvent();
		}
		else
		{
			SendMessageUpwards("PakageClose");
			DestroyImmediate(this.gameObject);
		}
	}






	#region Pakcage
	/// <summary>
	/// Returns the nID of the first row, in the dictionary's enumeration order, whose group equals
	/// GetTabIndex and whose nObsanorKind matches the store for m_nDebugStoreVersion. Version 29
	/// pairs with "ANDROID", 31 with "NSTORE" and 32 with "ONE_STORE". Any other version, or no
	/// matching row, returns 0.
	/// </summary>
	private int GetShopIndex()
	{
		int nShopIndex = 0;

		foreach(stShopData stData in DataManager.m_ShopTable.Values)
		{
			if(stData.group == GetTabIndex())
			{
				if(DataManager.m_nDebugStoreVersion == 29 && stData.nObsanorKind == "ANDROID")
				{
					nShopIndex = stData.nID;
					break;
				}
				else if(DataManager.m_nDebugStoreVersion == 31 && stData.nObsanorKind == "NSTORE")
				{
					nShopIndex = stData.nID;
					break;
				}
				else if(DataManager.m_nDebugStoreVersion == 32 && stData.nObsanorKind == "ONE_STORE")
				{
					nShopIndex = stData.nID;
					break;
				}
			}
		}

		return nShopIndex;
	}
	#endregion Pakcage
}
