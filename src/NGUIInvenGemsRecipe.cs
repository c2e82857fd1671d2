/*
 * Shows the crafting recipe of a gem: up to three materials from its craftData, with owned and
 * needed counts, a connector texture matching the material count, and the gold price. SetGemsInfo
 * fills the parallel arrays materialIndexList, materialList and myMaterialCount, and sets
 * materialKindCount. IsHaveAllMaterial and the craft flow then read them. Crafting asks for
 * confirmation, checks gold and materials, and sends a map of material id to needed count. A
 * successful reply updates the inventory, subtracts the price locally, asks the parent to refresh,
 * and closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIInvenGemsRecipe : MonoBehaviour
{
	private const int MAX_MATERIAL_COUNT = 3;

	public GameObject equipmentItemPrefab;
	public UILabel gemsNameLabel;
	/// <summary>
	/// Each slot object needs a child named "LabelCount"; SetGemsInfo fetches the count label from
	/// it.
	/// </summary>
	public UIWidget[] materialPlace = new UIWidget[MAX_MATERIAL_COUNT];
	public UIWidget itemPlace;
	protected UILabel[] materialCount = new UILabel[MAX_MATERIAL_COUNT];
	public UIButton craftButton;
	public UILabel craftPriceLabel;
	public UITexture comboLineTexture;
	public UIGrid materialGrid;
	
	private int skillIndex = 0;
	private stItemList gems;
	private int[] materialIndexList = new int[MAX_MATERIAL_COUNT];
	private stItemList[] materialList = new stItemList[MAX_MATERIAL_COUNT];
	private int[] myMaterialCount = new int[MAX_MATERIAL_COUNT];
	private NGUIInvenEquipmentItem[] materialicon = new NGUIInvenEquipmentItem[MAX_MATERIAL_COUNT];
	private NGUIInvenEquipmentItem gemsIcon;

	private Dictionary<int, int> removeMaterialList = new Dictionary<int, int>();

	/// <summary>
	/// Number of nonzero material ids among the first three. Later loops use indices 0 to this
	/// count minus 1.
	/// </summary>
	private int materialKindCount;
	public void SetGemsInfo(int gemsIndex)
	{
		materialKindCount = 0;
		skillIndex = gemsIndex;
		
		//get gems info
		if(DataManager.GetItemList(skillIndex, out gems) == false)
		{
			DataManager.DebugLog(skillIndex.ToString() + " equipment item not found.");
			OnClickClose(null);
			return;
		}

		//disable material UI
		for( int i = 0; i < materialPlace.Length; ++ i )
		{
			materialPlace[i].gameObject.SetActive(false);
		}
		
		
		
		gemsNameLabel.text = DataManager.TEXT(gems.strItemNameKey);
		
		//콤보 구성 물질 추가
		for( int i = 0; i < gems.craftData.materialItem.Length; ++ i )
		{
			if(i >= MAX_MATERIAL_COUNT)
				break;
			
			materialIndexList[i] = gems.craftData.materialItem[i];
			
			if(materialIndexList[i] == 0)
				continue;
			
			if(DataManager.GetItemList(materialIndexList[i], out materialList[i]) == false)
			{
				DataManager.DebugLogError(materialIndexList[i].ToString() + " equipment item not found.");
				OnClickClose(null);
				return;
			}
			
			materialKindCount++;
		}
		
		// One material loads Comb_01 and two load Comb_02. Any other count, including 0 or 3,
		// loads Comb_03.
		if(materialKindCount == 1)
		{
			comboLineTexture.mainTexture	= (Texture)Resources.Load("Images/UI/New/UI_Inven_Gems_Comb_01", typeof(Texture2D));
		}
		else if(materialKindCount == 2)
		{
			comboLineTexture.mainTexture	= (Texture)Resources.Load("Images/UI/New/UI_Inven_Gems_Comb_02", typeof(Texture2D));
		}
		else
		{
			comboLineTexture.mainTexture	= (Texture)Resources.Load("Images/UI/New/UI_Inven_Gems_Comb_03", typeof(Texture2D));
		}
		
		// When the load succeeds, the widget is resized to the texture's own size.
		if(comboLineTexture.mainTexture != null)
		{
			comboLineTexture.width		= comboLineTexture.mainTexture.width;
			comboLineTexture.height	= comboLineTexture.mainTexture.height;
		}
		
		//output gems
		stItem iconData	= new stItem();	
		iconData.nItemID = skillIndex;
		
		//만들 아이템 출력
		if (gemsIcon != null)
		{
			NGUITools.DestroyImmediate(gemsIcon.gameObject);
		}
		GameObject gameObject	= (GameObject)NGUITools.AddChild(itemPlace.gameObject, equipmentItemPrefab);
		gemsIcon = gameObject.GetComponent<NGUIInvenEquipmentItem>();

		gemsIcon.SetItemData(iconData, false);
		
		//재료 출력
		for( int i = 0; i < materialKindCount; ++ i )
		{
			materialPlace[i].gameObject.SetActive(true);
			iconData	= new stItem();	
			iconData.nItemID = materialIndexList[i];
			
			
			if (materialicon[i] != null)
			{
				NGUITools.DestroyImmediate(materialicon[i].gameObject);
			}

			GameObject gameObject2	= (GameObject)NGUITools.AddChild(materialPlace[i].gameObject, equipmentItemPrefab);
			materialicon[i] = gameObject2.GetComponent<NGUIInvenEquipmentItem>();
			materialicon[i].SetItemData(iconData, false);
			
			//클릭 이벤트
			UIEventListener.Get(materialicon[i].gameObject).onClick	= OnClickMaterialItem;
			
			materialCount[i] = materialPlace[i].transform.FindChild("LabelCount").GetComponent<UILabel>();
			materialCount[i].gameObject.SetActive(i < materialKindCount && true);
		}
		materialGrid.Reposition();
		
		
		
		//나의 재료 리스트 확인
		Dictionary<int, int> myItemList = new Dictionary<int, int>();
		foreach(stItem item in DataManager.myServerUserInfo.arrItem)
		{
			
			//없을 경우 추가
			if(!myItemList.ContainsKey(item.nItemID))
			{
				myItemList.Add(item.nItemID, item.count);
			}
			else
			{
				myItemList[item.nItemID] += item.count;
			}
		}
		
		//내가 가진 재료 확인
		for( int i = 0; i < materialKindCount; ++ i )
		{
			if(myItemList.ContainsKey(materialIndexList[i]))
			{
				myMaterialCount[i] = myItemList[materialIndexList[i]];
			}
			else
			{
				myMaterialCount[i] = 0;
			}
			
			
			//수량 갯수
			materialCount[i].text = (myMaterialCount[i] < gems.craftData.needCount[i] ? "[ff0000]" : "[00ff00]") + myMaterialCount[i].ToString() + "[-]" + "/" + gems.craftData.needCount[i].ToString();

			stItemList materials;
			
			if(DataManager.GetItemList(materialIndexList[i], out materials) == false)
				continue;
			
			// When the player owns any of the material, the craft-possible marker is cleared. When
			// they own none, DataManager.FindCraftGem decides it.
			if(myMaterialCount[i] > 0)
			{
				materialicon[i].EnableCraftPossible(false);
			}
			else
			{
				materialicon[i].EnableCraftPossible(DataManager.FindCraftGem(materials, false));
			}
			
		}
		
		craftButton.isEnabled = IsHaveAllMaterial();
		
		craftPriceLabel.text = DataManager.TEXT("Craft Price") + " : " + GetCraftPrice();
	}
	/// <summary>
	/// The price is the gem's required level times the configured mix gold, e.g. 10 × 100 = 1000.
	/// The same value drives the confirmation text, the gold check and the local deduction.
	/// </summary>
	private int GetCraftPrice()
	{
		return gems.nNeedLevel * DataManager.GetETC("Inventory", "ItemMixNeedGold");
	}

	/// <summary>
	/// True only when each counted slot still matches the recipe id and owned is at least needed.
	/// With zero material kinds it returns true.
	/// </summary>
	private bool IsHaveAllMaterial()
	{
		bool isAll = true;
		
		for( int i = 0; i < materialKindCount; ++ i )
		{
			if(materialIndexList[i] != gems.craftData.materialItem[i] || myMaterialCount[i] < gems.craftData.needCount[i] )
				isAll = false;
		}

		return isAll;
	}

	public void Refresh()
	{
		SetGemsInfo(skillIndex);
	}

	/// <summary>
	/// Finds which slot's icon was clicked and passes that material id to the parent. A click that
	/// matches no slot is ignored.
	/// </summary>
	public void OnClickMaterialItem(GameObject obj)
	{
		int clickIndex = -1;
		for( int i = 0; i < materialicon.Length; ++ i )
		{
			if(materialicon[i].gameObject == null)
				continue;
			if(materialicon[i].gameObject == obj)
			{
				clickIndex = i;
				break;
			}
		}
		
		if(clickIndex < 0)
			return;

		//부모에게 메시지 보내기
		SendMessageUpwards("OnClickGemsRecipeMarerialItem", materialIndexList[clickIndex]);
	}
	
	public void OnClickCraft(GameObject obj)
	{
	
		string title	= DataManager.TEXT("Craft Gem");

		string message	= string.Format(DataManager.TEXT("Are you sure want to craft with {0} gold?"), GetCraftPrice());
		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox( 
			title,
			message,
			NGUIMessageBox.EMessageBoxType.eMBT_YESNO
			);
		messageBox.registerEvent(new EventDelegate(this, "OnClickCraftOK"));

	}
	
	/// <summary>
	/// Resets the gem and material ids and destroys all icons. Counts are left as they are, since
	/// SetGemsInfo recomputes them.
	/// </summary>
	public void OnClickClose(GameObject obj = null)
	{
		skillIndex = 0;
		gems = new stItemList();
		
		
		if (gemsIcon != null)
		{            
			NGUITools.DestroyImmediate(gemsIcon.gameObject);
			gemsIcon = null;
		}
		for(int i = 0; i < MAX_MATERIAL_COUNT; ++i)
		{
			materialIndexList[i] = 0;
			materialList[i] = new stItemList();
			
			if (materialicon[i] != null)
			{
				NGUITools.DestroyImmediate(materialicon[i].gameObject);
				materialicon[i] = null;
			}
		}
		
		SendMessageUpwards("OnCloseGemsRecipe");
	}
	
	/// <summary>
	/// Too little gold shows a message and stops. Missing materials end the call silently.
	/// </summary>
	public void OnClickCraftOK(GameObject obj)
	{
		//골이 없다
		if(DataManager.myServerUserInfo.gold < GetCraftPrice())
		{
			string title	= DataManager.TEXT("Craft Gem");
			string message = DataManager.TEXT("Not enough gold.");
			NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox( 
				title,
				message,
				NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM
				);
			return;
		}

		// 요청하여 받아 처리 했다.
		if( IsHaveAllMaterial() )
		{
			removeMaterialList.Clear();
			for( int i = 0; i < materialKindCount; ++i )
			{
				if( materialIndexList[i] == 0 )
					continue;

				// Dictionary.Add needs each material id to appear only once in the recipe.
				removeMaterialList.Add( gems.craftData.materialItem[i], gems.craftData.needCount[i] );
			}
			// MixItemCallback ends this wait screen.
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_MixItem(
				this.skillIndex,
				removeMaterialList,
				MixItemCallback);
		}
	}

	/// <summary>
	/// On an HTTP error it only logs and returns. On success without "retItemList" nothing is
	/// refreshed and the panel stays open.
	/// </summary>
	public void MixItemCallback(WWWProxy http)
	{
		NGUIWaitScreen.End();
		
		// Check Http Error
		if (http.error != null)
		{
			DataManager.DebugLog("<color=red>MixItemCallback : Cannot Connect to Server</color>");
			return;
		}
		
		if (http.isDone)
		{
			DataManager.DebugLog("MixItemCallback : " + http.text);
			
			SimpleJSON.JSONNode jsonNode		= SimpleJSON.JSON.Parse(http.text);
			int value	= int.Parse(jsonNode["result"]);
			
			DataManager.DebugLog("nValue : " + value);
			
			E_ERROR_TYPE receivedErrType = (E_ERROR_TYPE)value;
			if (receivedErrType == E_ERROR_TYPE.SUCCESS) // Success
			{
				if( jsonNode["retItemList"] != null )
				{
					SimpleJSON.JSONArray jsonItemList	= (SimpleJSON.JSONArray)jsonNode["retItemList"];
					List<stItem> additemList = new List<stItem>();
					for (int i = 0; i < jsonItemList.Count; ++i)
					{
						SimpleJSON.JSONNode item	= jsonItemList[i];
						
						stItem mr = new stItem();
						mr.ParseSCV(item);
						additemList.Add(mr);
					}
					
					// The used set is the material ids sent in the request.
					HashSet<int> usedSet = new HashSet<int>();
					foreach( KeyValuePair<int, int> datas in removeMaterialList )
						usedSet.Add(datas.Key);
					
					OnFinishedCraft(additemList, usedSet);
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(receivedErrType);
			}
		}
	}

	private void OnFinishedCraft(List<stItem> removeItemList, HashSet<int> usedSet)
	{
		// InventoryScene applies the returned items and used ids and returns any entries to drop.
		// Each entry goes to the parent's removeScrollViewItem in order.
		List<stItem> removedEquipmentList = 
			InventoryScene.OnRefreshInventoryItemList_Deprecated(removeItemList, usedSet);
		
		// 기존 아이템으로 이동할 게 있으면 장착을 풀어가면서 이동한다
		if(removedEquipmentList != null && removedEquipmentList.Count > 0)
		{
			while( removedEquipmentList.Count > 0 )
			{
				SendMessageUpwards("removeScrollViewItem", removedEquipmentList[0]);
				removedEquipmentList.RemoveAt(0);
			}
		}
		
		// GetCraftPrice reads gems, so the deduction must run before OnClickClose resets gems to
		// an empty entry.
		DataManager.myServerUserInfo.gold -= GetCraftPrice();
		
		SendMessageUpwards("RefreshTopContainer");
		SendMessageUpwards("RefreshGemsPanels");
		SendMessageUpwards("Refresh", true);
		OnClickClose(null);
	}
	
	/// <summary>
	/// For each nonzero material, subtracts the owned count from the first matching stack and sends
	/// removeScrollViewItem when that stack falls to zero or below. It adds a crafted stack of one
	/// only if every material was found. It then deducts the price and asks the parent to refresh.
	/// </summary>
	private void OnFinishedCraft()
	{
		if(IsHaveAllMaterial())
		{
			//보유 재료 감소 시키기
			int _materialCnt = 0;	
			int _removeCnt = 0;
			for( int i = 0; i < materialIndexList.Length; ++i )
			{
				if( materialIndexList[i] == 0 )
					continue;

				_materialCnt++;
				foreach(stItem item in DataManager.myServerUserInfo.arrItem)
				{
					if(item.nItemID == materialIndexList[i])
					{
						_removeCnt++;
						item.count -= myMaterialCount[i];	// 서버 전송하고 결과 처리 했다.
						
						if(item.count <= 0)
						{
							//교체 할것해제
							SendMessageUpwards("removeScrollViewItem", item);
						}
						break;
					}
				}
			}
			
			if( _materialCnt == _removeCnt )
			{
				stItem craftItem = new stItem();
				craftItem.nItemID = this.skillIndex;
				craftItem.count = 1;
				
				
				
				DataManager.myServerUserInfo.arrItem.Add(craftItem);
				
				SendMessageUpwards("OnClickGemsRecipeCraft", craftItem);
			}
			else DataManager.DebugLogError("myMaterialCount != removeMaterialCount");
			
			
			//내 물질 감소
			DataManager.myServerUserInfo.gold -= GetCraftPrice();
			
			SendMessageUpwards("RefreshTopContainer");
			SendMessageUpwards("Refresh", true);
		}
	}
}
