/*
 * Lists every adjutant item definition of one tier that has a positive limit count, lets the user
 * pick one at a time, and reports the pick for a slot through a callback. Init builds the data and
 * SetList creates the widget. Clicks toggle a single selection and a read-only detail panel.
 * OnSelectOk checks the user's item capacity before calling back and destroying the window.
 */
using UnityEngine;
using System;
using System.Collections;


public class NGUIAdjutantEquipTierSelect : MonoBehaviour 
{
	public delegate void OnSelectCallback(string strEquipSlot, string strEquipItemID);
	public OnSelectCallback onSelectedCallback;

	public UILabel itmeNameLabel;
	public GameObject selectAdjutantEquipPrefab;
	protected NGUISelectAdjutantEquip _selectAdjutantEquip;

	public GameObject adjutantListPlace;

	public GameObject adjutantEquipInfoPrefab;
	public UIWidget adjutantEquipPlace;
	protected NGUIAdjutantEquipItemInfo _adjutantEquipItemInfo;

	public GameObject resultPrefabs = null;
	public static NGUIGotchaAdjutantResult _sResultPrefabs;

	protected NGUISelectAdjutantEquipData	_selectedData = null;
	protected ArrayList 					_listItemData = new ArrayList();

	private string mstrSelectedSlot = string.Empty;

	public void Awake() 
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}


	public void Init(string name, string slot, int tier, OnSelectCallback callback)
	{
		itmeNameLabel.text = name;
		mstrSelectedSlot = slot;

		onSelectedCallback = callback;

		_listItemData.Clear();

		foreach( var item in DataManager._itemAdjutantData.Values)
		{
			if(item.itemTier == tier)
			{
				if (item.itemLimitCount > 0)
				{
					// Wraps the definition as an stAdjutantEquipItem whose id and _id both hold
					// itemIndex, the latter as a string.
					stAdjutantEquipItem addItem = new stAdjutantEquipItem();
					addItem.id = item.itemIndex;
					addItem._id = item.itemIndex.ToString();
					_listItemData.Add(addItem);
				}
			}			
		}

		SetList();
	}



	protected void SetList()
	{
		// MakeList runs only when the widget is first created; later calls only clear the
		// selection.
		if(_selectAdjutantEquip == null)
		{
			GameObject obj = NGUITools.AddChild(adjutantListPlace, selectAdjutantEquipPrefab);
			if(obj != null)
			{
				_selectAdjutantEquip = obj.GetComponent<NGUISelectAdjutantEquip>();
				_selectAdjutantEquip.RegisterCallback(OnClickAdjutantEquipItem);
				_selectAdjutantEquip.SetScrollViewCount(5);
				_selectAdjutantEquip.SetHideEmpty(true);
				_selectAdjutantEquip.SetOnlyScollViewMode(true);
				_selectAdjutantEquip.EnableSortButton(false);
				_selectAdjutantEquip.SetScrollViewRect(0.0f, 0.0f, 700.0f, 480.0f);			
				_selectAdjutantEquip.SetScrollViewDepth(60);
				_selectAdjutantEquip.MakeList(_listItemData);
			}
		}

		_selectedData = null;
	}

	protected void OnClickAdjutantEquipItem(NGUISelectAdjutantEquipItem curItem)
	{
		// Single selection: picking an unchecked entry unchecks the previous one and shows its
		// details. Clicking the checked entry unchecks it and closes the details.
		if(curItem.IsChecked() == false)
		{
			if(_selectedData != null)
			{
				_selectedData.isChecked = false;
				if( _selectedData.item != null)
				{
					_selectedData.item.SetCheck(false);
				}
			}

			curItem.SetCheck(true);
			_selectedData = curItem.GetData();

			stAdjutantEquipItem item = curItem.GetAdjutantEquipItem();
			SetAdjutantEquipInfo(item);

		}
		else
		{
			curItem.SetCheck(false);
			CloseAdjutantEquipInfo();
			_selectedData = null;
		}
	}

	protected void SetAdjutantEquipInfo(stAdjutantEquipItem item)
	{
		// Only one detail panel exists at a time. It is shown in INFO mode with no adjutant ID, at
		// depth 61, one above the scroll view's 60.
		if(_adjutantEquipItemInfo  != null)
		{
			GameObject.Destroy(_adjutantEquipItemInfo.gameObject);
			_adjutantEquipItemInfo = null;
		}

		var obj = NGUITools.AddChild(adjutantEquipPlace.gameObject, adjutantEquipInfoPrefab);
		_adjutantEquipItemInfo = obj.GetComponent<NGUIAdjutantEquipItemInfo>();
		_adjutantEquipItemInfo.SetDepth(61);
		_adjutantEquipItemInfo.Init(item, string.Empty);
		_adjutantEquipItemInfo.SetMode(NGUIAdjutantEquipItemInfo.EMode.INFO);
		_adjutantEquipItemInfo.EnableBlackBG(false);
	}

	protected void CloseAdjutantEquipInfo()
	{
		if(_adjutantEquipItemInfo != null)
		{
			GameObject.Destroy(_adjutantEquipItemInfo.gameObject);
			_adjutantEquipItemInfo = null;
		}
	}

	public void OnCancel()
	{
		Destroy(this.gameObject);
	}

	public void OnSelectOk()
	{
		if(_selectedData== null)
			return;

		// When the user's item capacity is not above the items already held (for example 20 slots
		// and 20 items), a yes/no box offers the inventory's adjutant item tab. The callback is
		// then skipped and the window stays open.
		if(DataManager._userData.adjutantEuqipItemCount <= DataManager._userData.arrAdjutantItem.Count)
		{
			string title = DataManager.TEXT("Notice_title");
			string msg = DataManager.TEXT("GotoAdjutantItemSlot");
			
			NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
			msgBox.registerEvent( new EventDelegate(() =>{
				
				GotoInventory(InventoryScene.EStartState.ADJUTANTITEM_TAB);
				
			}), null, null);
			
			return;
		}

		string strEquipItemID = _selectedData.equipItem.adjutantItemID.ToString();

		// The callback gets the slot given to Init and the picked adjutantItemID as a string. The
		// window closes afterwards whether or not a callback was set.
		if(onSelectedCallback != null && string.IsNullOrEmpty(strEquipItemID) == false && string.IsNullOrEmpty(mstrSelectedSlot) == false)
			onSelectedCallback(mstrSelectedSlot, strEquipItemID);

		OnCancel();
	}

	/// <summary>
	/// Does nothing when no lobby scene is available.
	/// </summary>
	public void GotoInventory(InventoryScene.EStartState _idxStartState = InventoryScene.EStartState.NONE)
	{
		LobbyScene lobby = MainController.Instance.GetLobbyScene();

		if(lobby != null)
		{
			lobby.InvenSceneMove(_idxStartState);
		}
	}
}
