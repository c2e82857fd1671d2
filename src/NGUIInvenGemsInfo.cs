/*
 * Shows one gem's details in the inventory (name, icon, owned count, effect text, required level)
 * and chooses which single action button the panel offers. Equip, release, recipe, way-to-get and
 * close actions are passed up to the parent with SendMessageUpwards. Selling goes through a
 * confirmation box, or first through a quantity panel when the stack holds more than one, then a
 * server request. SetGemsInfo must run before SetGemsButton, because the equip case reads the item
 * table row it loads. The static sell_countTmp carries the chosen quantity from SellMessage to the
 * request and to the result message.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIInvenGemsInfo : MonoBehaviour
{
	public enum EButtonType
	{
		EQUIP = 0,
		RELEASE,
		SELL,
		RECIPE,
		WAYTOGET,
		CLOSE
	}

	public GameObject equipmentItemPrefab;
	public UILabel gemsNameLabel;
	public UILabel gemsCountLabel;
	public UIWidget itemPlace;
	public UILabel gemsAbilityLabel;
	public UILabel needLevelLabel;

	public GameObject SellItemPrefab;
	NGUIInvenGemsSell equipSell = null;

	/// <summary>
	/// Static, so every instance shares it: SellMessage writes it, OnClickSellGemsOK sends it,
	/// SaleItemCallback multiplies the price by it, and OnFinishedSellGem resets it to 0.
	/// </summary>
	public static int sell_countTmp;

	protected int gemsItemIndex = 0;
	protected NGUIInvenEquipmentItem iconItem;
	protected stItem gemsItemInfo;
	public stItem GemsItemInfo { get { return gemsItemInfo; } }
	protected stItemList itemList;
	/// <summary>
	/// Stores the given stack first, so the quantity shown is that stack's count rather than one
	/// looked up from the user's items.
	/// </summary>
	public void SetGemsInfo(stItem gemsItemInfo)
	{
		this.gemsItemInfo	= gemsItemInfo;

		SetGemsInfo(gemsItemInfo.nItemID);
	}

	/// <summary>
	/// On a failed table lookup the panel closes at once and no label is updated. The count comes
	/// from gemsItemInfo if it is already set; otherwise it is looked up from the owned items.
	/// </summary>
	public void SetGemsInfo(int gemsIndex)
	{
		gemsItemIndex = gemsIndex;

		if(DataManager.GetItemList(gemsItemIndex, out itemList) == false)
		{
			DataManager.DebugLogError(gemsItemIndex.ToString() + " equipment item not found.");
			OnClickClose(null);
			return;
		}
		
		gemsNameLabel.text = DataManager.TEXT(itemList.strItemNameKey);

		stItem iconData	= new stItem();	
		iconData.nItemID = gemsIndex;
		
		// The icon is created on the first call only and reused on later calls.
		if (iconItem == null) // 새로 생성
		{
			GameObject newObject	= (GameObject)NGUITools.AddChild(itemPlace.gameObject, equipmentItemPrefab);
			iconItem = newObject.GetComponent<NGUIInvenEquipmentItem>();	
		}
		
		iconItem.SetItemData(iconData, false);

		//보석개수
		int gemsCount = 0;
		// Stops at the first owned stack with this id, so the count is that one stack's count.
		// Stacks of 3 and 4 show 3, not 7.
		if(gemsItemInfo == null)
		{
			foreach(stItem gem in DataManager.myServerUserInfo.arrItem)
			{
				if(gemsIndex == gem.nItemID)
				{
					gemsItemInfo = gem;
					gemsCount += gem.count;
					break;
				}
			}
		}
		else
		{
			gemsCount += gemsItemInfo.count;
		}
		// If no owned stack was found, the quantity label is left blank.
		if(gemsItemInfo == null)
		{
			gemsCountLabel.text = string.Empty;
		}
		else
		{
			gemsCountLabel.text = DataManager.TEXT("Quantity") + " : " + gemsCount.ToString();
		}

		//보석 옵션
		string abilityString = "[00ff00]";
		// Effect lines are joined with newlines inside one green color tag. For lines "A" and "B"
		// the result is "[00ff00]A\nB[-]".
		string[] desciption = itemList.GetEffectDesciption();
		
		for( int i = 0; i < desciption.Length; ++ i )
		{
			abilityString += desciption[i];
			if( i < desciption.Length-1 )
				abilityString	+= "\n";
		}
		abilityString += "[-]";
		gemsAbilityLabel.text	= abilityString;

		//레벨
		string needLevelColor = (DataManager.myUserInfo.accountLevel < itemList.nNeedLevel) ? "[ff0000]" : "[ffffff]";
		string needLevelString = needLevelColor;
			needLevelString += DataManager.TEXT("Req Level") + " : " + itemList.nNeedLevel.ToString() + "[-]";
		needLevelLabel.text = needLevelString;
	}

	// 사용는 Equip 하기 전에만사용하고
	// 장착한 업가 수정하기 때문에 그후에는 새로고침?보다는 닫기를 누르면 밖에서 알아서 다시 그려주도록 되어 있다.
	public UIButton equipGemsButton;
	public UIButton releaseGemsButton;
	public UIButton sellButton;
	public UIButton receipeButton;
	public UIButton wayToGetButton;

	public UIButton closeButton;
	public UIButton closeCenterButton;

	/// <summary>
	/// Hides every action button and shows the side close button, then reveals the one button that
	/// matches the type. CLOSE swaps the side close button for the centered one. For EQUIP, the
	/// button is enabled only when the account level meets itemList.nNeedLevel.
	/// </summary>
	public void SetGemsButton(EButtonType buttonType)
	{
		equipGemsButton.gameObject.SetActive(false);
		releaseGemsButton.gameObject.SetActive(false);
		sellButton.gameObject.SetActive(false);
		receipeButton.gameObject.SetActive(false);
		wayToGetButton.gameObject.SetActive(false);

		closeButton.gameObject.SetActive(true);
		closeCenterButton.gameObject.SetActive(false);
		switch(buttonType)
		{
			case EButtonType.EQUIP:
				equipGemsButton.gameObject.SetActive(true);
				equipGemsButton.isEnabled = DataManager.myUserInfo.accountLevel >= itemList.nNeedLevel;
				break;
			case EButtonType.RELEASE:
				releaseGemsButton.gameObject.SetActive(true);
				break;
			case EButtonType.SELL:
				sellButton.gameObject.SetActive(true);
				break;
			case EButtonType.RECIPE:
				receipeButton.gameObject.SetActive(true);
				break;
			case EButtonType.WAYTOGET:
				wayToGetButton.gameObject.SetActive(true);
				break;
			case EButtonType.CLOSE:
				closeCenterButton.gameObject.SetActive(true);
				closeButton.gameObject.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// Yes in the confirmation box calls OnClickEquipGemsOK by name. Nothing happens when no owned
	/// stack is set.
	/// </summary>
	public void OnClickEquipGems(GameObject obj)
	{
		if( gemsItemInfo == null )
		{
			return;
		}

		#region mymessage
		string message = "[" + DataManager.TEXT(itemList.strItemNameKey) + "]" + "\n\n";
		message += string.Format(DataManager.TEXT("Binds when equipped. Are you sure you want to equip?"));
		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox( 
			DataManager.TEXT("Equip Gems"),
			message,
			NGUIMessageBox.EMessageBoxType.eMBT_YESNO,
			false
			);
		messageBox.registerEvent(new EventDelegate(this, "OnClickEquipGemsOK"));
		#endregion
	}

	/// <summary>
	/// Release skips confirmation and goes straight to the OK handler.
	/// </summary>
	public void OnClickReleaseGems(GameObject obj)
	{
		OnClickReleaseGemsOK();
	}

	/// <summary>
	/// The sell button stays disabled until the flow ends. NGUIInvenGemsSellDestroy, the message
	/// box's No and close delegates, or SaleItemCallback turn it back on.
	/// </summary>
	public void OnClickSellGems(GameObject shortcutNGUIButton)
	{
		if (gemsItemInfo == null)
		{
			return;
		}
		
		if (gemsItemInfo.count > 1)
		{
			GameObject obj = NGUITools.AddChild(gameObject, SellItemPrefab.gameObject);	
			equipSell = obj.GetComponent<NGUIInvenGemsSell>();
			equipSell.SetParants(this);
			equipSell.SetGems(gemsItemInfo);
		}
		else//하나 팔려고함
		{
			// A single gem goes straight to confirmation with quantity 1 at the table price.
			SellMessage(itemList.nSellMoney, itemList.itemPriceKind, 1);
		}
		
		sellButton.isEnabled	= false;
	}


	/// <summary>
	/// Chooses the wording by price kind. If the kind matches none of the four defines, the box
	/// shows an empty message. The second and fourth delegates re-enable the sell button.
	/// </summary>
	public void SellMessage( int price, int kind, int count )
	{
		sell_countTmp = count;
		
		string message = string.Empty;
		if (kind == DataManager.GetStringDefine("GOLD"))
		{
			message = string.Format(DataManager.TEXT("Are you sure you want to {0} gold sell {1}?"), price, DataManager.TEXT(itemList.strItemNameKey));
		}
		else if (kind == DataManager.GetStringDefine("JEWEL"))
		{
			message = string.Format(DataManager.TEXT("Are you sure you want to {0} jewel sell {1}?"), price, DataManager.TEXT(itemList.strItemNameKey));
		}
		else if (kind == DataManager.GetStringDefine("CRYSTAL"))
		{
			message = string.Format(DataManager.TEXT("Are you sure you want to {0} crystal sell {1}?"), price, DataManager.TEXT(itemList.strItemNameKey));
		}
		else if (kind == DataManager.GetStringDefine("RICE"))
		{
			message = string.Format(DataManager.TEXT("Are you sure you want to {0} rice sell {1}?"), price, DataManager.TEXT(itemList.strItemNameKey));
		}

		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox( 
			DataManager.TEXT("sell material"),
			message,
			NGUIMessageBox.EMessageBoxType.eMBT_YESNO
			);
		
		messageBox.registerEvent(
			new EventDelegate(this, "OnClickSellGemsOK"),
			new EventDelegate(()=>{ sellButton.isEnabled = true; }),
			null,
			new EventDelegate(()=>{ sellButton.isEnabled = true; })
			);
	}

	public void OnClickRecipe(GameObject obj)
	{
		SendMessageUpwards("OnClickGemsInfoRecipe");
	}

	public void OnClickWayToGet(GameObject obj)
	{
		SendMessageUpwards("OnClickGemsInfoWayToGet");
	}

	/// <summary>
	/// Clears the index and stack so the next SetGemsInfo(int) looks the count up fresh.
	/// </summary>
	public void OnClickClose(GameObject obj)
	{
		gemsItemIndex = 0;
		gemsItemInfo = null;
		SendMessageUpwards("OnCloseGemsInfo");
	}

	/// <summary>
	/// While tutorial step (8, 3) is active, confirming does nothing and the panel stays open.
	/// </summary>
	public void OnClickEquipGemsOK()
	{
		if(Singleton<TutorialUIManager>.Instance.IsTutorial(8, 3)) 
			return;
		SendMessageUpwards("OnClickGemsInfoEquipGems");
		OnClickClose(null);
	}

	public void OnClickReleaseGemsOK()
	{
		SendMessageUpwards("OnClickGemsInfoReleaseGems");
		OnClickClose(null);
	}

	public void NGUIInvenGemsSellDestroy()
	{
		if(equipSell != null)
		{
			GameObject.DestroyImmediate(equipSell.gameObject);
			equipSell = null;
		}
		sellButton.isEnabled = true;
	}

	/// <summary>
	/// The quantity panel is destroyed before the request. SaleItemCallback ends the wait screen
	/// begun here.
	/// </summary>
	public void OnClickSellGemsOK()
	{
		NGUIWaitScreen.Begin(true);
		NGUIInvenGemsSellDestroy();
		MainController.dataMgr.SCV_SaleItem(gemsItemInfo.nItemID, sell_countTmp, SaleItemCallback);
	}

	/// <summary>
	/// On an HTTP error the sale is only logged. On success, the "data" array becomes the list of
	/// removed items, and each money field present in "myMoney" overwrites the local value. The
	/// sell button is re-enabled on every path.
	/// </summary>
	public void SaleItemCallback(WWWProxy http)
	{
		NGUIWaitScreen.End();

		// Check Http Error
		if (http.error != null)
		{
			DataManager.DebugLog("<color=red>SaleItemCallback : Server Error</color>");
		}
		else if (http.isDone)
		{
			DataManager.DebugLog("SaleItemCallback : " + http.text);

			SimpleJSON.JSONNode jsonNode		= SimpleJSON.JSON.Parse(http.text);
			int value	= int.Parse(jsonNode["result"]);

			DataManager.DebugLog("nValue : " + value);

			E_ERROR_TYPE receivedErrType = (E_ERROR_TYPE)value;
			if (receivedErrType == E_ERROR_TYPE.SUCCESS) // Success
			{
				//find item & remove
				SimpleJSON.JSONArray jsonItemList	= (SimpleJSON.JSONArray)jsonNode["data"];
				List<stItem> removeItemList = new List<stItem>();
				for (int i = 0; i < jsonItemList.Count; ++i)
				{
					SimpleJSON.JSONNode item	= jsonItemList[i];
					
					stItem gemData	= new stItem();
					gemData.ParseSCV(item);
					removeItemList.Add(gemData);
				}
				
				//돈 변경
				{
					SimpleJSON.JSONNode jsonParse	= jsonNode["myMoney"];

					//데이터 변경 돈돈돈
					if (jsonParse != null)
					{
						if (jsonParse["gold"] != null)
						{
							DataManager.myServerUserInfo.gold = jsonParse["gold"].AsInt;
						}
						if (jsonParse["ruby"] != null)
						{
							DataManager.myServerUserInfo.ruby = jsonParse["ruby"].AsInt;
						}
						if (jsonParse["crystal"] != null)
						{
							DataManager.myServerUserInfo.infinityGem = jsonParse["crystal"].AsInt;
						}
						if (jsonParse["rice"] != null)
						{
							// Rice is stored in the first energy slot.
							DataManager.myServerUserInfo.energy[0] = jsonParse["rice"].AsInt;
						}
					}
				}

				//팔려고하는 물건잇다
				if (itemList.nSellMoney > 0)
				{
					
					string message = string.Empty;
					if (itemList.itemPriceKind == DataManager.GetStringDefine("GOLD"))
					{
						message = string.Format(DataManager.TEXT("{0} was sold for {1} gold."), DataManager.TEXT(itemList.strItemNameKey), itemList.nSellMoney * sell_countTmp);
					}
					else if (itemList.itemPriceKind == DataManager.GetStringDefine("JEWEL"))
					{
						message = string.Format(DataManager.TEXT("{0} was sold for {1} jewel."), DataManager.TEXT(itemList.strItemNameKey), itemList.nSellMoney * sell_countTmp);
					}
					else if (itemList.itemPriceKind == DataManager.GetStringDefine("CRYSTAL"))
					{
						message = string.Format(DataManager.TEXT("{0} was sold for {1} crystal."), DataManager.TEXT(itemList.strItemNameKey), itemList.nSellMoney * sell_countTmp);
					}
					else if (itemList.itemPriceKind == DataManager.GetStringDefine("RICE"))
					{
						message = string.Format(DataManager.TEXT("{0} was sold for {1} rice."), DataManager.TEXT(itemList.strItemNameKey), itemList.nSellMoney * sell_countTmp);
					}

					NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox( 
						DataManager.TEXT("sell material"),
						message,
						NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);

				}
				SellItemInven(removeItemList);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(receivedErrType);
			}

		}
		
		if(sellButton != null)
			sellButton.isEnabled = true;
	}

	/// <summary>
	/// Puts the sold gem's id into the used set before handing both collections on.
	/// </summary>
	public void SellItemInven(List<stItem> removeItemList)
	{
		HashSet<int> usedSet	= new HashSet<int>();
		
		//착용하고잇는거 해제
		usedSet.Add(gemsItemInfo.nItemID);
		
		OnFinishedSellGem(removeItemList, usedSet);
	}

	/// <summary>
	/// Uses the first returned item for the table lookup, or the current stack when none came back.
	/// If the lookup fails, it returns without refreshing or closing. Otherwise it resets the
	/// shared quantity, sends the removed items to the parent for an inventory refresh, and closes.
	/// </summary>
	private void OnFinishedSellGem(List<stItem> removeItemList, HashSet<int> usedSet)
	{
		
		stItem saleItem = gemsItemInfo;
		if(removeItemList.Count > 0)
			saleItem = removeItemList[0];
		
		stItemList iteminfoForKind;
		if(DataManager.GetItemList(saleItem.nItemID, out iteminfoForKind) == false)
			return; // error

		sell_countTmp = 0;
		SendMessageUpwards("OnRefreshInventoryItemListForSaleItem", removeItemList);
		OnClickClose(null);
		gemsItemInfo = null;
		gemsItemIndex = 0;
	}

}
