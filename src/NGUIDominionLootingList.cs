/*
 * Runs the popup that lists dominion targets for looting, revenge or invasion. SetLootingListInfo
 * wraps each target in item data whose click delegates call back into OnClickRevenge and
 * OnClickDetailInfo, and it stores the enter and refresh delegates passed by the caller. Both
 * clicks record the chosen target in sData. Starting a fight goes through the protected-mode and
 * wounded-adjutant checks before StartDominion hands sData to the enter delegate. The detail
 * request shows a wait screen that TargetGeneralsCallback closes, and the public Enable methods
 * toggle the button grid and the reward frame.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

public class NGUIDominionLootingList : TKPopup
{
	private const int DELAY_TIME_FOR_WAIT_CHANGE = 3;

	public GameObject itemPref;

	public UILabel titleLabel;

	public UILabel NoneListLabel;

	public AdvenceListContent _list;

	public UIGrid uIButtonGrid;

	public UIButton refreshBtn;

	public UIButton reservedBtn;

	public UIButton closeBtn;

	public UILabel matchingGoldText;

	public UITexture _GoldTexture;

	public GameObject _TxtGoldPref;

	public UITexture goldFrame;

	public UIWidget detailInfoPlace;

	protected NGUIDominionLootingList.OnEnterDominion _dele;

	protected NGUIDominionLootingList.OnRefreshDominionList mRefreshDele;

	protected NGUIDominionLootingDetailInfo LootingDetailInfo;

	protected NGUIDominionCapitalReward _CapitalReward;

	protected GameObject _TxtGold;

	protected NGUIDominionLootingList.DominionContents[] Contents;

	protected List<DominionLootingScene.stDominionInfo> data;

	/// <summary>
	/// Target picked by the latest click; StartDominion reads it later, including after a message
	/// box answer.
	/// </summary>
	protected DominionLootingScene.stDominionInfo sData;

	/// <summary>
	/// Start position of the gold texture, saved in Awake and restored by DefaultGoldTexture.
	/// </summary>
	protected Vector3 _GoldVec;

	private void Awake()
	{
		base.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		this.EnableRefreshButton(true);
		// Called here so the reward object exists from the start and the gold frame begins hidden.
		this.EnableRewardFrame(false, 0, 0, 0, 0);
		DataManager.GetETC("Dominion", "MatchingGold");
		List<int> etc = DataManager.GetETC<int>("Dominion", "MatchingGold");
		// The matching gold cost is taken from the Dominion MatchingGold list at the player's
		// dominion slot, so the slot must be a valid index into that list.
		int num = etc[DataManager.PlayerData.m_nDominionSlot];
		this.matchingGoldText.text = num.ToString();
		this._GoldVec = this._GoldTexture.transform.localPosition;
		// If the gold texture's first child has a UILabel, it shows the same cost.
		UILabel component = this._GoldTexture.transform.GetChild(0).GetComponent<UILabel>();
		if (component != null)
		{
			component.text = this.matchingGoldText.text;
		}
	}

	public void EnableRewardFrame(bool visible, int itemCount = 0, int curDominionCount = 0, int gold = 0, int gamePoint = 0)
	{
		// The reward object is created under detailInfoPlace on the first call only; later calls
		// just refresh its data.
		if (null == this._CapitalReward)
		{
			this._CapitalReward = NGUITools.AddChild(this.detailInfoPlace.gameObject, this._TxtGoldPref.gameObject).GetComponent<NGUIDominionCapitalReward>();
		}
		this._CapitalReward.SetRewardData(itemCount, curDominionCount, gold, gamePoint);
		NGUITools.SetActive(this.goldFrame.gameObject, visible);
	}

	public void EnableButton(bool view)
	{
		NGUITools.SetActive(this.uIButtonGrid.gameObject, view);
	}

	private void Update()
	{
	}

	public bool UpdateKeyInput()
	{
		// Escape is ignored while the wait screen is up; the method returns true on every path.
		if (!NGUIWaitScreen.IsWait() && Input.GetKeyDown(KeyCode.Escape))
		{
			this.OnTkPopupCloseButton();
		}
		return true;
	}

	/// <summary>
	/// Wraps each target in item data that routes clicks back here. An empty list is handed over too,
	/// so no earlier entries stay, and shows the "none" label.
	/// </summary>
	public void SetLootingListInfo(GameObject panel, List<DominionLootingScene.stDominionInfo> List, NGUIDominionLootingList.OnEnterDominion enterDominionDele, NGUIDominionLootingList.OnRefreshDominionList mRefreshDele, NGUIDominionLootingList.EDominionListType type)
	{
		this._TxtGold = panel;
		this.data = List;
		List<object> list = new List<object>();
		foreach (DominionLootingScene.stDominionInfo current in List)
		{
			NGUIDominionLootingListItemData nGUIDominionLootingListItemData = new NGUIDominionLootingListItemData();
			nGUIDominionLootingListItemData.item = current;
			nGUIDominionLootingListItemData.ClickEvent = new NGUIDominionLootingListItemData.OnClickItemButton(this.OnClickRevenge);
			nGUIDominionLootingListItemData.DetailEvent = new NGUIDominionLootingListItemData.OnClickItemButton(this.OnClickDetailInfo);
			nGUIDominionLootingListItemData.type = type;
			list.Add(nGUIDominionLootingListItemData);
		}
		this._list.setData(list, false, true);
		if (list.Count > 0)
		{
			NGUITools.SetActive(this.NoneListLabel.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(this.NoneListLabel.gameObject, true);
		}
		this._dele = enterDominionDele;
		this.mRefreshDele = mRefreshDele;
		// The title follows the list type. For INVASION, the land name is put in front when the
		// selected land's data is found; otherwise the plain title stays.
		if (type == NGUIDominionLootingList.EDominionListType.LOOTING)
		{
			this.titleLabel.text = DataManager.TEXT("Dominion Looting");
		}
		else if (type == NGUIDominionLootingList.EDominionListType.REVENGE)
		{
			this.titleLabel.text = DataManager.TEXT("Revenge");
		}
		else if (type == NGUIDominionLootingList.EDominionListType.INVASION)
		{
			this.titleLabel.text = DataManager.TEXT("Conquest War");
			stDominionLandData stDominionLandData;
			if (DataManager.GetDominionLandData(SelectDominionScene3D.targetIndex, out stDominionLandData))
			{
				this.titleLabel.text = DataManager.TEXT(stDominionLandData.landName) + " " + DataManager.TEXT("Conquest War");
			}
		}
	}

	public void OnClickRevenge(NGUIDominionLootingListItemData item)
	{
		// Stored before any check, because the protected-mode path finishes later through
		// OnClickGotoDominionPlayOK.
		this.sData = item.item;
		// In protected mode the player must confirm first; a yes answer starts the fight directly,
		// without the wounded check below.
		if (MainController.dataMgr.IsProtectedMode())
		{
			string title = DataManager.TEXT("Dominion Looting");
			string message = DataManager.TEXT("Your Dominion Protected Mode is disabled. Do you want to continue?");
			NGUIMessageBox nGUIMessageBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			nGUIMessageBox.registerEvent(new EventDelegate(this, "OnClickGotoDominionPlayOK"), null, null, null);
			return;
		}
		int num = 0;
		string[] strArray = DataManager.UserData._strUserAdjutantData;
		int i = 0;
		stAdjutant stAdjutant;
		// Counts adjutants whose data is found and who are wounded; a single one is enough to
		// block the fight with a message.
		while (i < strArray.Length)
		{
			string tid = strArray[i];
			if (DataManager.GetAdjutant(tid, out stAdjutant) && stAdjutant.IsWound())
			{
				num++;
			}
			i++;
		}
		if (num > 0)
		{
			string title2 = DataManager.TEXT("Stage Info");
			string message2 = DataManager.TEXT("The wounded adjutant can not be fought.");
			NGUIMessageBox.CreateMessageBox(title2, message2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}
		this.StartDominion();
	}

	public void OnClickDetailInfo(NGUIDominionLootingListItemData item)
	{
		this.sData = item.item;
		this.OnProcessDetailInfo();
	}

	private void OnClickGotoDominionPlayOK()
	{
		this.StartDominion();
	}

	private void StartDominion()
	{
		if (this._dele != null)
		{
			this._dele(this.sData);
		}
	}

	public void EnableRefreshButton(bool visible)
	{
		NGUITools.SetActive(this.refreshBtn.gameObject, visible);
		// The reserved button is always shown and the close button always hidden, whatever visible
		// is; Reposition then lays out the grid again for the new set of active buttons.
		NGUITools.SetActive(this.reservedBtn.gameObject, true);
		NGUITools.SetActive(this.closeBtn.gameObject, false);
		this.uIButtonGrid.Reposition();
	}

	private void OnClickLootingDetailInfoBack()
	{
		if (null != this.LootingDetailInfo)
		{
			// Setting the field to null makes a repeated back call do nothing.
			NGUITools.DestroyImmediate(this.LootingDetailInfo.gameObject);
			this.LootingDetailInfo = null;
		}
	}

	private void OnClickInvasion()
	{
		// Closes any open detail panel before starting the fight with the stored target.
		this.OnClickLootingDetailInfoBack();
		this.StartDominion();
	}

	public void OnClickRefresh(GameObject obj)
	{
		if (this.mRefreshDele != null)
		{
			this.mRefreshDele();
		}
	}

	private void OnProcessDetailInfo()
	{
		// The wait screen stays up until TargetGeneralsCallback ends it.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqTargetGenerals(string.Empty, new DataManager.HttpCallback(this.TargetGeneralsCallback));
	}

	private void TargetGeneralsCallback(WWWProxy www)
	{
		// Ended first so the wait screen closes on every outcome, errors included.
		NGUIWaitScreen.End();
		if (www.error != null)
		{
			DataManager.DebugLog("<color=red>TargetGeneralsCallback : Cannot Connect to Server</color>");
			return;
		}
		if (!www.isDone)
		{
			return;
		}
		DataManager.DebugLog("TargetGeneralsCallback : " + www.text);
		JSONNode jSONNode = JSON.Parse(www.text);
		// The result field is parsed as an integer error code; int.Parse throws if its text is not
		// an integer.
		int num = int.Parse(jSONNode["result"]);
		DataManager.DebugLog("nValue : " + num);
		E_ERROR_TYPE nErr = (E_ERROR_TYPE)num;
		if (nErr != E_ERROR_TYPE.SUCCESS)
		{
			NGUIMessageBox.CreateMessageBoxForNetworkError(nErr, null, null, null);
		}
	}

	private void OnFinishedDetaInfo()
	{
	}

	public void OnRefreshStart()
	{
	}

	private void DefaultGoldTexture()
	{
		this._GoldTexture.transform.localPosition = this._GoldVec;
	}

	public enum EDominionListType
	{
		LOOTING,
		REVENGE,
		INVASION
	}

	/// <summary>
	/// UI parts of one dominion entry, the element type of Contents.
	/// </summary>
	protected class DominionContents
	{
		public UITexture _Bg;

		public UITexture _iconImage;

		public UILabel _nameLabel;

		public UILabel _buildingCnt;

		public UILabel buttonLabel;
	}

	/// <summary>
	/// Called by StartDominion with the chosen target.
	/// </summary>
	public delegate void OnEnterDominion(DominionLootingScene.stDominionInfo pData);

	/// <summary>
	/// Called by OnClickRefresh.
	/// </summary>
	public delegate void OnRefreshDominionList();
}
