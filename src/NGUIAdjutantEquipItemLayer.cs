/*
 * Lists the user's adjutant equipment items that fit one slot (weapon or armor) of a given
 * adjutant, and shows a detail panel for the picked item or the one already worn. Init fills a
 * selection list that is created only once. ShowInfo rebuilds the detail panel on every pick. The
 * panel's equip or release callback sends a message up the hierarchy and then destroys this layer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NGUIAdjutantEquipItemLayer : MonoBehaviour
{
	/// <summary>
	/// WEAPON pairs with EquipItem slot 0 and ARMOR with slot 1 when Init preselects the worn item.
	/// </summary>
	public enum EType { WEAPON = 0, ARMOR};

	public GameObject adjutantEquipItemPrefab;
	public GameObject selectAdjutantEquipPrefab;

	public Transform infoPosition;
	public Transform listPosition;
	public UILabel LabelNotice;

	protected NGUIAdjutantEquipItemInfo	_adjutantEquipItemInfo;
	protected NGUISelectAdjutantEquip	_selectAdjutantEquip;
	protected stAdjutant				_adjutant;

	protected UIPanel _panel;
		
	void Awake() 
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

		_panel = GetComponent<UIPanel>();

		NGUITools.SetActive(LabelNotice.gameObject, false);
	}

	/// <summary>
	/// Keeps the list layered above this panel: the list panel goes to depth+1 and its scroll view
	/// to depth+2. For example, depth 50 gives 51 and 52, the same pair Init sets on creation.
	/// </summary>
	void SetDepth(int depth)
	{
		if(_panel != null)
		{
			_panel.depth = depth;

			if(_selectAdjutantEquip != null)
			{
				_selectAdjutantEquip.nguiWidget.uiPanel.depth = depth + 1;
				_selectAdjutantEquip.SetScrollViewDepth(depth + 2);
			}
		}
	}

	public void Init(stAdjutant adjutant, EType type)
	{
		_adjutant = adjutant;

		// The widget is built on the first call only; later calls reuse it and just reset sort
		// order, callback and contents.
		if(_selectAdjutantEquip == null)
		{
			int startDepth = 51;

			var obj = NGUITools.AddChild(listPosition.gameObject, selectAdjutantEquipPrefab);
			_selectAdjutantEquip = obj.GetComponent<NGUISelectAdjutantEquip>();
			_selectAdjutantEquip.SetScrollViewCount(5);
			_selectAdjutantEquip.SetHideEmpty(true);
			_selectAdjutantEquip.EnableSortButton(true);
			_selectAdjutantEquip.SetScrollViewRect(0.0f, 0.0f, 700.0f, 510.0f);			
			_selectAdjutantEquip.SetSortButtonPos(275.0f, 253.0f, 0.0f);
			_selectAdjutantEquip.SetScrollViewoffset(-275.0f, -113.0f);
			_selectAdjutantEquip.SetOwnedAdjutantLabelPos(-330.0f, 255.0f, 0.0f);
			_selectAdjutantEquip.EnableOwnedAdjutantLabel(false);
			_selectAdjutantEquip.SetFrameSize(700.0f, 570.0f);
			_selectAdjutantEquip.nguiWidget.uiPanel.depth = startDepth;
			_selectAdjutantEquip.SetScrollViewDepth(startDepth + 1);
		}

		_selectAdjutantEquip.curSortMode = NGUISelectAdjutantEquip.ESortType.RATING;
		_selectAdjutantEquip.SetAccending(false);
		_selectAdjutantEquip.RegisterCallback(OnClickAdjutantEquipItem);

		stAdjutantData adjutantData = default(stAdjutantData);
		DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjutantData);

		System.Collections.ArrayList list = new System.Collections.ArrayList();

		// An item is kept only when its definition and the adjutant's class item list both
		// resolve, no other adjutant wears it, its grade is within the class limit, and it fits
		// the requested slot.
		foreach (stAdjutantEquipItem item in DataManager._userData.arrAdjutantItem)
		{
			stAdjutantItem adjutantItem = default(stAdjutantItem);
			if(DataManager.GetAdjutantItem(item.id, out adjutantItem) == false)
			        continue;

			stItemList itemList = default(stItemList);
			if(DataManager.GetItemList(adjutantData.classID, out itemList) == false)
			        continue;

			bool isSameEquip = false;
			// An item counts as taken when any adjutant with a different strID has an equip entry
			// with the same _id, so the edited adjutant's own items stay listed.
			for(int j = 0; j < DataManager._userData.m_listAdjutant.Count; j++)
			{
				stAdjutant iEquip = (stAdjutant)DataManager._userData.m_listAdjutant[j];

				if(iEquip.EquipItem == null)
			                continue;

				for(int iEquipValue = 0; iEquipValue < iEquip.EquipItem.Length; iEquipValue++ )
				{
					if(iEquip.EquipItem[iEquipValue] == null)
				                continue;

					if(iEquip.EquipItem[iEquipValue]._id == item._id && iEquip.strID != _adjutant.strID)
					{
						isSameEquip = true;
						break;
					}
				}

				if(isSameEquip)
				        break;
			}


			// Indexed by adjutantData.type, and an item passes when grade_default is not above
			// that entry: a limit of 3 admits grade 3 and drops grade 4.
			List<int> itemLimitList = DataManager.GetETC<int>("Adjutant_Item", "AdjutantItemEquipLimit");
			//ItemUseList, ItemEquipList 채크
			if(type == EType.WEAPON)
			{
				// Weapon slot: the use type or type must map to the same string define as the
				// class item position, or the use type must be ALL. ARMOR use types are still
				// excluded below.
				if(DataManager.GetStringDefine(adjutantItem.idxItemUseType) == DataManager.GetStringDefine(itemList.strPosition) || 
				   DataManager.GetStringDefine(adjutantItem.type) == DataManager.GetStringDefine(itemList.strPosition) ||
				   adjutantItem.idxItemUseType == "ALL")
				{
					if(adjutantItem.idxItemUseType != "ARMOR" && 
					   itemLimitList[(int)adjutantData.type] >= adjutantItem.grade_default && 
					   isSameEquip == false)
						list.Add(item);
				}
			}
			else
			{
				// Armor slot needs only a use type or type of ARMOR; the position check does not
				// apply.
				if(adjutantItem.idxItemUseType == "ARMOR" || 
				   adjutantItem.type == "ARMOR")
				{
					if(itemLimitList[(int)adjutantData.type] >= adjutantItem.grade_default && isSameEquip == false)
						list.Add(item);
				}
			}
		}

		_selectAdjutantEquip.MakeList(list);

		// Opens the detail panel on what the adjutant already wears in that slot; an empty slot
		// shows none.
		if(type == EType.WEAPON)
		{
			if(_adjutant.EquipItem[0] != null)
				ShowInfo(_adjutant.EquipItem[0]);
		}
		else
		{
			if(_adjutant.EquipItem[1] != null)
				ShowInfo(_adjutant.EquipItem[1]);
		}

		// The notice shows only when no item passed the filters.
		NGUITools.SetActive(LabelNotice.gameObject, (list.Count > 0) ? false : true);
	}

	public void OnClose()
	{
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Replaces any earlier detail panel with a new one. Its mode is RELEASE when the item sits in
	/// any of this adjutant's slots, otherwise EQUIP. If the prefab fails to load, the old panel
	/// stays.
	/// </summary>
	void ShowInfo(stAdjutantEquipItem item)
	{
		GameObject obj = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_AdjutantEquipItemInfo");
		if(obj != null)
		{
			if(_adjutantEquipItemInfo != null)
			{
				GameObject.Destroy(_adjutantEquipItemInfo.gameObject);
			}

			_adjutantEquipItemInfo = NGUITools.AddChild(infoPosition.gameObject, obj).GetComponent<NGUIAdjutantEquipItemInfo>();
			if(_adjutantEquipItemInfo != null)
			{
				_adjutantEquipItemInfo.Init(item, _adjutant.strID);
				_adjutantEquipItemInfo.EnableBlackBG(false);

				bool isEquipedItem = false;

				for(int j = 0; j < _adjutant.EquipItem.Length; j++)
				{
					if(_adjutant.EquipItem[j] == null)
						continue;

					if(_adjutant.EquipItem[j]._id == item._id)
					{
						isEquipedItem = true;
						break;
					}
				}

				if(isEquipedItem == true)
					_adjutantEquipItemInfo.SetMode(NGUIAdjutantEquipItemInfo.EMode.RELEASE);
				else
					_adjutantEquipItemInfo.SetMode(NGUIAdjutantEquipItemInfo.EMode.EQUIP);

				_adjutantEquipItemInfo.RegisterCallback(null, OnEquip, OnRelease);

				UIPanel panel = _adjutantEquipItemInfo.GetComponent<UIPanel>();
				// Ten above this layer's panel, so the detail draws over the list, which sits at
				// most two above.
				if(panel != null)
					panel.depth = _panel.depth + 10;
			}
		}
	}

	public void OnClickAdjutantEquipItem(NGUISelectAdjutantEquipItem curItem)
	{
		stAdjutantEquipItem item = curItem.GetAdjutantEquipItem();
		ShowInfo(item);
	}

	/// <summary>
	/// Each handler messages an ancestor with the item, then destroys this layer.
	/// </summary>
	void OnEquip(stAdjutantEquipItem item)
	{
		SendMessageUpwards("OnAdjutantEquipItemEquip", item);
		OnClose();
	}

	void OnRelease(stAdjutantEquipItem item)
	{
		SendMessageUpwards("OnAdjutantEquipItemRelease", item);
		OnClose();
	}
}
