/*
 * Shows a scrollable list of every adjutant of one grade, lets the player check one, previews it
 * on a card and hands the choice back. Init fills m_arrAdjutants from the adjutant table and
 * builds the scroll view. Clicks go through OnClickAdjutantItem, which keeps the preview card in
 * step with the check. OnSelectOk first checks for roster room, then passes the broken UUID and
 * the chosen ID to the caller's callback and destroys the popup.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class NGUIAdjutantTierSelect : MonoBehaviour
{
	public delegate void OnSelectCallback(string strBrokenUUID, string adjutantUUID);

	/// <summary>
	/// Receives the broken UUID given to Init first and the chosen adjutant's ID second.
	/// </summary>
	public OnSelectCallback onSelectedCallback;
	public UILabel itmeNameLabel;
	public GameObject selectAdjutantPrefab;
	protected NGUISelectAdjutant m_scvSelectAdjutant;
	public GameObject adjutantListPlace;
	public GameObject cardPrefab;
	public UIWidget cardPlace;
	protected NGUIAdjutantCardNew m_adjutantCard;
	public GameObject resultPrefabs;

	protected ArrayList m_arrAdjutants = new ArrayList();
	protected ArrayList m_arrCheckedAdjutants = new ArrayList();

	private string m_BrokenUUID = string.Empty;
	public static NGUIGotchaAdjutantResult s_uiResult = null;
	
	public void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public void Init(string itemUUID, string _strBrokenUUID, int tier, OnSelectCallback cb)
	{
		itmeNameLabel.text = itemUUID;

		m_BrokenUUID = _strBrokenUUID;
		onSelectedCallback = cb;

		m_arrAdjutants.Clear();

		// Example: with tier 3, only table entries whose grade casts to 3 are listed, each as an
		// active single copy whose strID is the table key.
		foreach (string key in DataManager.ms_dicAdjutants.Keys)
		{
			stAdjutantData _data;
			if (DataManager.GetAdjutantData(key, out _data) == false)
				continue;

			if ((int)(_data.grade) != tier)
				continue;

			stAdjutant _adj = new stAdjutant();

			_adj.strDefaultKey = _data.strKey;
			_adj.m_iCount = new ObscuredInt(1);
			_adj.strID = _data.strKey;
			_adj.m_bActive = new ObscuredBool(true);

			m_arrAdjutants.Add(_adj);
		}

		SetList();
	}

	protected void SetList()
	{
		// The scroll view is built and filled only on the first call; later calls leave the
		// existing list as it is.
		if (m_scvSelectAdjutant == null)
		{
			GameObject obj = NGUITools.AddChild(adjutantListPlace, selectAdjutantPrefab);
			if (obj != null)
			{
				m_scvSelectAdjutant = obj.GetComponent<NGUISelectAdjutant>();
				m_scvSelectAdjutant.RegisterCallback(OnClickAdjutantItem);
				m_scvSelectAdjutant.SetScrollViewCount(5);
				m_scvSelectAdjutant.SetHideEmpty(true);
				m_scvSelectAdjutant.SetOnlyScollViewMode(true);
				m_scvSelectAdjutant.SetSortMode(NGUISelectAdjutant.ESortMode.DEFAULT);
				m_scvSelectAdjutant.EnableSortButton(false);
				m_scvSelectAdjutant.SetScrollViewRect(0f, 0f, 700f, 480f);
				m_scvSelectAdjutant.isKeepCheck = true;
				m_scvSelectAdjutant.SetScrollViewDepth(60);
				m_scvSelectAdjutant.MakeList(m_arrAdjutants, true);
			}
		}
	}

	protected void OnClickAdjutantItem(NGUISelectAdjutantItem item)
	{
		// Holds at most one entry, since every click clears it before adding.
		m_arrCheckedAdjutants.Clear();

		// ToggleCheckOne returns true when the item ends up checked, so a second click on the same
		// item unchecks it and closes the card.
		if (item.ToggleCheckOne(m_scvSelectAdjutant))
		{
			stAdjutant _adj = item.GetAdjutant();
			m_arrCheckedAdjutants.Add(_adj);
			SetCard(_adj);
		}
		else
		{
			CloseCard();
		}
	}

	protected void SetCard(stAdjutant _data)
	{
		// Removes any earlier card so only one preview exists under cardPlace.
		CloseCard();

		GameObject obj = NGUITools.AddChild(cardPlace.gameObject, cardPrefab);
		m_adjutantCard = obj.GetComponent<NGUIAdjutantCardNew>();
		m_adjutantCard.SetDepth(60);
		m_adjutantCard.SetInfo(_data, true, false);
	}

	protected void CloseCard()
	{
		if (m_adjutantCard != null)
		{
			Destroy(m_adjutantCard.gameObject);
			m_adjutantCard = null;
		}
	}

	public void OnCancel()
	{
		Destroy(gameObject);
	}

	public void OnSelectOk()
	{
		// A full roster, for example 50 of 50 slots, blocks the pick: the box offers a jump to the
		// inventory's adjutant tab and the popup stays open.
		if(DataManager.ms_userData.m_iAdjutantMaxCount <= DataManager.ms_userData.m_pAdjutantList.Count)
		{
			string title = DataManager.TEXT("Notice_title");
			string message = DataManager.TEXT("AdjutantSlot_Limit_Gacha");
			NGUIMessageBox mb = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			mb.registerEvent(new EventDelegate(delegate () {
				GotoInventory(InventoryScene.EStartState.ADJUTANT_TAB);
			}), null, null, null);

			return;
		}

		// With no helper checked the popup stays open for a pick or a cancel; else it takes the
		// checked one.
		if (m_arrCheckedAdjutants.Count == 0)
			return;

		// The ID comes from the scroll view's own checked set, not from m_arrCheckedAdjutants.
		string uuid = m_scvSelectAdjutant.CollectCheckedAdjutant()[0].strID;

		// The callback runs only when both IDs are non-empty, but the popup closes either way.
		if (onSelectedCallback != null && !string.IsNullOrEmpty(uuid) && !string.IsNullOrEmpty(m_BrokenUUID))
			onSelectedCallback(m_BrokenUUID, uuid);

		OnCancel();
	}

	public void GotoInventory(InventoryScene.EStartState state = InventoryScene.EStartState.NONE)
	{
		LobbyScene _scene = MainController.Instance.GetLobbyScene();
		if (_scene != null)
			_scene.InvenSceneMove(state);
	}
}
