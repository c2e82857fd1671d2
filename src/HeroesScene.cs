/*
 * Drives the hero screen, where the player picks up to three owned characters for the party. The
 * scroll list shows every owned character, sorted by the chosen sub-tab, and the three drag-drop
 * slots show currHeroesSelect. Drag-drop handlers edit currHeroesSelect, pack it to the front and
 * redraw the slots and list. Leaving through the back button makes slot 0 the selected hero and,
 * if the selection changed, sends it to the server. SelectCharCallback then writes the confirmed
 * keys into DataManager and tells the parent scene to rebuild its players when they differ from
 * the snapshot taken at Start. Tutorial steps block most input and point a finger from a marked
 * list item to the second slot.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class HeroesScene : UIController
{
	/// <summary>
	/// Another name for parentController, the scene this screen returns to.
	/// </summary>
	private UIController pScene { get { return parentController; } set { parentController = value; } }
	private const int HERO_MAX = 3;
	private const int HERO_MIN = 2;
	private const int HERO_ONE = 0;
	private const int HERO_TWO = 1;
	private const int HERO_THREE = 2;
	private const int HERO_TAB_LEVEL = 3;
	private const int HERO_TAB_COUNT = 4;
	public const string TUTORIAL_HERO = "TutorialHero";
	// How far below the second hero slot (in world units, as the tween runs in world space) the tutorial finger points.
	private const float FINGER_OFFSET = 0.05f;
	public HeroesScene.NGUIWidget widget;
	/// <summary>
	/// Three entries, one per party slot.
	/// </summary>
	public Vector3[] heroSlotPosition = new Vector3[3];
	protected Player[] heroPlayers = new Player[3];
	protected int DEF_PLAYER_LAYER = 256;
	protected bool isChangedHeroesSelect;
	/// <summary>
	/// The selection when the screen started, kept so SelectCharCallback can tell whether the party
	/// really changed.
	/// </summary>
	public List<string> prevHeroesSelect = new List<string>();
	/// <summary>
	/// Character keys by slot; a null or empty string marks an empty slot.
	/// </summary>
	private string[] currHeroesSelect = new string[3];
	protected UIToggle currSubTab;
	protected RenderTexture heroRenderTexture;
	protected NGUIHeroesInfo heroesInfoPanel;
	protected NGUIHeroesUpgrade heroesUpgradePanel;
	
	[Serializable]
	public class NGUIWidget
	{
		public GameObject heroesInfoPrefab;
		public GameObject heroesUpgradePrefab;
		public AdvenceListContent scrollViewContents;
		public UIToggle[] tabSubs;
		public UIWidget heroesInfoPlace;
		public NGUIHeroesSlotDragDropPlace[] heroesSlotDragDropPlace;
		public UIRoot uiRoot;
		public UIButton confirmBtn;
		public UIWidget tutorialDialogPlace;
		public UIPanel tutorialViewContainer;
		public UITexture tutorialFingerTexture;
	}
	
	public NGUIHeroesUpgrade HeroesUpgradePanel
	{
		get
		{
			return this.heroesUpgradePanel;
		}
	}
	
	public override void Awake()
	{
		DataManager.DebugLog("Heroes Awake");
		this.m_eScene = E_SCENE.eSCENE_HEROES;
		this.InitLocalize();
		// Registers the same handler on all four sub-tabs, so tabSubs must hold at least four
		// toggles.
		for (int i = 0; i < 4; i++)
		{
			this.widget.tabSubs[i].onChange.Add(new EventDelegate(this, "OnChangeSubTab"));
		}
		// currSubTab is still null here, so the first list keeps the order of
		// DataManager.Info.arrChar unsorted.
		this.InitHeroesList();
		this.RefreshHeroesDragDropPlace();
		DataManager.DebugLog(string.Format("<color=lime>Player Level = {0}, EXP = {1}</color>", DataManager.SelectedHero.nLevel, DataManager.SelectedHero.nExp));
		NGUITools.SetActive(this.widget.confirmBtn.gameObject, false);
		NGUITools.SetActive(this.widget.tutorialViewContainer.gameObject, false);
	}
	
	private void OnEnable()
	{
		if (TutorialUIManager.Instance)
		{
			// Registered only while enabled, so tutorial steps can reach this screen without
			// holding on to a disabled one.
			TutorialUIManager.Instance.heroesScene = this;
		}
	}
	
	private void OnDisable()
	{
		if (TutorialUIManager.Instance)
		{
			TutorialUIManager.Instance.heroesScene = null;
		}
	}
	
	private void Start()
	{
		for (int i = 0; i < DataManager.Info.SelectedPlayerCharIds.Length; i++)
		{
			this.prevHeroesSelect.Add(DataManager.Info.SelectedPlayerCharIds[i]);
		}
		// The character-creation tutorial starts only when exactly one character is owned and that
		// tutorial is neither running nor completed.
		if (DataManager.Info.arrChar.Count == 1)
		{
			LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
			if (lobbyScene != null)
			{
				lobbyScene.bPopupCharacterView = false;
				if (lobbyScene.bPopupCharacterView)
				{
					return;
				}
			}
			if (!TutorialUIManager.Instance.IsTutorial() && !TutorialUIManager.Instance.IsCompletedTutorial(TutorialStageDataTable.TUTORIAL_ID.CREATE_CHARACTER))
			{
				TutorialUIManager.Instance.Init(this.widget.tutorialDialogPlace.gameObject);
				TutorialUIManager.Instance.BeginTutorial(TutorialStageDataTable.TUTORIAL_ID.CREATE_CHARACTER);
				TutorialUIManager.Instance.NextStage(null);
			}
		}
	}
	
	private void InitHeroesList()
	{
		// SelectedPlayerCharIds may hold at most three keys, or this copy indexes past
		// currHeroesSelect.
		for (int i = 0; i < DataManager.Info.SelectedPlayerCharIds.Length; i++)
		{
			this.currHeroesSelect[i] = DataManager.Info.SelectedPlayerCharIds[i];
		}
		List<object> list = new List<object>();
		foreach (stCharacter stCharacter in DataManager.Info.arrChar)
		{
			NGUIHeroesItemData nguiheroesItemData = new NGUIHeroesItemData(stCharacter.strKey);
			nguiheroesItemData.onClickHeroItem = new NGUIHeroesItemData.OnClickHeroItem(this.OnClickHeroItem);
			if (TutorialUIManager.Instance.IsTutorial(TutorialStageDataTable.TUTORIAL_ID.CREATE_CHARACTER, TutorialStageDataTable.CREATE_CHARACTER_STAGE.EQUIP) || TutorialUIManager.Instance.IsTutorial(TutorialStageDataTable.TUTORIAL_ID.CREATE_CHARACTER, TutorialStageDataTable.CREATE_CHARACTER_STAGE.CLOSE))
			{
				// In the EQUIP and CLOSE tutorial steps this character's item gets the
				// TUTORIAL_HERO name, which EnableTutorialView looks up with GameObject.Find to
				// place the finger.
				if (stCharacter.strKey == "Jangryo")
				{
					nguiheroesItemData.itemName = "TutorialHero";
				}
			}
			list.Add(nguiheroesItemData);
		}
		// Each tab sorts by its stat from highest to lowest, with character key as the
		// tie-breaker; with no tab chosen the list is not sorted.
		if (this.currSubTab == this.widget.tabSubs[0])
		{
			list.Sort(new Comparison<object>(HeroesScene.SortByATT));
		}
		else if (this.currSubTab == this.widget.tabSubs[1])
		{
			list.Sort(new Comparison<object>(HeroesScene.SortByDEF));
		}
		else if (this.currSubTab == this.widget.tabSubs[2])
		{
			list.Sort(new Comparison<object>(HeroesScene.SortByHP));
		}
		else if (this.currSubTab == this.widget.tabSubs[3])
		{
			list.Sort(new Comparison<object>(HeroesScene.SortByLevel));
		}
		this.widget.scrollViewContents.setData(list, false, true);
	}
	
	/// <summary>
	/// Redraws each slot from its key, passing null when the slot is empty or the key matches no
	/// owned character; slots beyond the number of drag-drop places are skipped.
	/// </summary>
	private void RefreshHeroesDragDropPlace()
	{
		for (int i = 0; i < this.currHeroesSelect.Length; i++)
		{
			stCharacter info = null;
			for (int j = 0; j < DataManager.Info.arrChar.Count; j++)
			{
				stCharacter stCharacter = (stCharacter)DataManager.Info.arrChar[j];
				if (this.currHeroesSelect[i] == stCharacter.strKey)
				{
					info = stCharacter;
					break;
				}
			}
			if (i < this.widget.heroesSlotDragDropPlace.Length)
			{
				this.widget.heroesSlotDragDropPlace[i].SetInfo(info, true);
			}
		}
	}
	
	private void Update()
	{
		if (!NGUIWaitScreen.IsWait())
		{
			// Escape works like the back button, but not while the wait screen is up.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				this.OnClickBackButton(null);
			}
		}
	}
	
	private void CreateHeroesInfoPanel(stCharacter info)
	{
		// Only one info panel exists at a time: any open one is destroyed before a new one is
		// built.
		if (this.heroesInfoPanel != null)
		{
			NGUITools.DestroyImmediate(this.heroesInfoPanel.gameObject);
			this.heroesInfoPanel = null;
		}
		this.heroesInfoPanel = (NGUITools.AddChild(this.widget.heroesInfoPlace.gameObject, this.widget.heroesInfoPrefab.gameObject).GetComponent<NGUIHeroesInfo>() as NGUIHeroesInfo);
		if (NGUITopContainer.ms_cInstance != null)
		{
			// Drawn 10 above the top container so the panel covers it.
			this.heroesInfoPanel.SetDepth(NGUITopContainer.ms_cInstance.depth + 10);
		}
		stCharacterBasic characterBasic;
		if (DataManager.GetBasicCharacter(info.strKey, out characterBasic))
		{
			this.heroesInfoPanel.SetInfo(info, characterBasic);
		}
	}
	
	public void CreateHeroesUpgradePanel(stCharacter info)
	{
		if (this.heroesUpgradePanel != null)
		{
			NGUITools.DestroyImmediate(this.heroesUpgradePanel.gameObject);
			this.heroesUpgradePanel = null;
		}
		this.heroesUpgradePanel = (NGUITools.AddChild(this.widget.heroesInfoPlace.gameObject, this.widget.heroesUpgradePrefab.gameObject).GetComponent<NGUIHeroesUpgrade>() as NGUIHeroesUpgrade);
		// Shares the info panel's parent, raised 58 units; the info panel's player model is hidden
		// while the upgrade panel is open and shown again by OnClickHeroesUpgradeClose.
		this.heroesUpgradePanel.transform.localPosition = new Vector3(0f, 58f, 0f);
		stCharacterBasic characterBasic;
		if (DataManager.GetBasicCharacter(info.strKey, out characterBasic))
		{
			this.heroesUpgradePanel.SetInfo(info);
		}
		if (this.heroesInfoPanel != null)
		{
			this.heroesInfoPanel.EnablePlayer(false);
		}
	}
	
	public void SelectCharCallback(WWWProxy wp)
	{
		NGUIWaitScreen.End();
		// A request that has neither failed nor finished does nothing here, though the wait screen
		// is already closed.
		if (wp.error != null)
		{
			DataManager.DebugLog("<color=red>SelectCharCallback : Cannot Get Info from Server</color>");
		}
		else if (wp.isDone)
		{
			JSONNode jsonnode = JSON.Parse(wp.text);
			int num = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				// The local choice is stored first, then overwritten by the server's
				// selectedPlayer list when the reply has one, so the server's keys win.
				for (int i = 0; i < this.currHeroesSelect.Length; i++)
				{
					DataManager.Info.SelectedPlayerCharIds[i] = this.currHeroesSelect[i];
				}
				JSONNode jsonnode2 = jsonnode["data"];
				if (jsonnode2 != null)
				{
					JSONArray jsonarray = jsonnode2["selectedPlayer"].AsArray;
					if (jsonarray != null)
					{
						for (int j = 0; j < jsonarray.Count; j++)
						{
							DataManager.Info.SelectedPlayerCharIds[j] = (string)jsonarray[j];
						}
					}
				}
				// One slot that differs from the snapshot taken at Start is enough to make the
				// parent rebuild its players once.
				for (int k = 0; k < this.prevHeroesSelect.Count; k++)
				{
					if (this.prevHeroesSelect[k] != DataManager.Info.SelectedPlayerCharIds[k])
					{
						this.pScene.SendMessage("InitPlayers");
						break;
					}
				}
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}
	
	private void OnChangeSubTab()
	{
		if (UIToggle.current != null)
		{
			// onChange is registered on all four toggles, so one switch can call this more than
			// once; comparing with currSubTab rebuilds the list only when the active tab really
			// changed.
			UIToggle activeToggle = UIToggle.GetActiveToggle(2);
			if (activeToggle != this.currSubTab)
			{
				this.currSubTab = activeToggle;
				if (this.currSubTab == this.widget.tabSubs[0])
				{
					DataManager.DebugLog("TAB_ATT");
				}
				else if (this.currSubTab == this.widget.tabSubs[1])
				{
					DataManager.DebugLog("TAB_DEF");
				}
				else if (this.currSubTab == this.widget.tabSubs[2])
				{
					DataManager.DebugLog("TAB_HP");
				}
				else if (this.currSubTab == this.widget.tabSubs[3])
				{
					DataManager.DebugLog("TAB_LEVEL");
				}
				this.InitHeroesList();
			}
		}
	}
	
	private void OnClickHeroItem(NGUIHeroesItemData item)
	{
		// Item taps are ignored during any tutorial so the info panel cannot cover the tutorial's
		// targets.
		if (TutorialUIManager.Instance.IsTutorial())
		{
			return;
		}
		this.CreateHeroesInfoPanel(item.characterInfo);
	}
	
	public void OnClickPurchaseHero(GameObject a_oObj)
	{
		// Buying a hero needs the MISSION_COMPL tutorial completed; the tutorial path uses
		// OnClickPurchaseHero_Tutorial, which skips this check.
		if (!TutorialUIManager.Instance.IsCompletedTutorial(TutorialStageDataTable.TUTORIAL_ID.MISSION_COMPL))
		{
			string text = DataManager.TEXT("Character");
			string text2 = DataManager.TEXT("You have to need completed the tutorial.");
			NGUIMessageBox.CreateMessageBox(text, text2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}
		this.NextScene(E_SCENE.eSCENE_CREATE_PLAYER, 1);
	}
	
	public void OnClickPurchaseHero_Tutorial()
	{
		this.NextScene(E_SCENE.eSCENE_CREATE_PLAYER, 1);
	}
	
	public void OnClickBackButton(GameObject obj)
	{
		if (TutorialUIManager.Instance.IsTutorial())
		{
			return;
		}
		bool flag = false;
		// While the shop is open, back only closes the shop and the screen stays.
		if (NGUITopContainer.ms_cInstance != null && NGUITopContainer.ms_cInstance.IsShopSceneEnable())
		{
			NGUITopContainer.ms_cInstance.OnCloseShopScene();
			return;
		}
		if (this.pScene != null)
		{
			// Makes the hero in slot 0 the selected hero; this relies on slot 0 never being empty,
			// which SwapParticipationHeroes and FillSelectedCharacterSlot maintain.
			int charSlot = DataManager.GetCharSlot(this.currHeroesSelect[0]);
			DataManager.SelectedHero = (stCharacter)DataManager.Info.arrChar[charSlot];
			flag = this.pScene.ReturnPrevScene();
			// The selection goes to the server only when the parent could go back and a drag-drop
			// changed the slots; with no parent, or when the parent cannot go back, the lobby is
			// opened instead.
			if (flag && this.isChangedHeroesSelect)
			{
				NGUIWaitScreen.Begin(true);
				MainController.dataMgr.SCV_SelectCharacter(new DataManager.HttpCallback(this.SelectCharCallback), this.currHeroesSelect[0], this.currHeroesSelect[1], this.currHeroesSelect[2]);
			}
		}
		if (!flag)
		{
			this.NextScene(E_SCENE.eSCENE_LOBBY, 0);
		}
	}
	
	/// <summary>
	/// list[0] is the target slot index and list[1] the character key. A key already in another
	/// slot swaps places with the target's key; a new key replaces the target's key. With selection
	/// {A, B, empty}, dropping A on slot 1 gives {B, A, empty}; dropping C on slot 2 gives {A, B,
	/// C}.
	/// </summary>
	private void RefreshParticipationHeroes(List<object> list)
	{
		int num = (int)list[0];
		string text = (string)list[1];
		UnityEngine.Debug.Log("orderNumber:: " + num.ToString() + "   characterKey:: " + text.ToString());
		int i = -1;
		for (int j = 0; j < this.currHeroesSelect.Length; j++)
		{
			if (this.currHeroesSelect[j] == text)
			{
				i = j;
				break;
			}
		}
		// With only two characters owned, slot 2 is treated as slot 1, so a party of two never
		// reaches the third slot.
		if (DataManager.Info.arrChar.Count == 2 && num == 2)
		{
			num = 1;
		}
		if (i == num)
		{
			return;
		}
		if (i >= 0)
		{
			// With a single owned character, moving it between slots is refused.
			if (DataManager.Info.arrChar.Count == 1)
			{
				return;
			}
			this.currHeroesSelect[i] = this.currHeroesSelect[num];
			this.currHeroesSelect[num] = text;
		}
		else
		{
			this.currHeroesSelect[num] = text;
		}
		this.FillSelectedCharacterSlot();
		this.RefreshHeroesDragDropPlace();
		this.widget.scrollViewContents.BroadcastMessage("RefreshItem");
		this.isChangedHeroesSelect = true;
	}
	
	/// <summary>
	/// list[0] is the source slot and list[1] the target slot; a negative target means the hero was
	/// dragged out of the slots.
	/// </summary>
	private void SwapParticipationHeroes(List<object> list)
	{
		int num = (int)list[0];
		int num2 = (int)list[1];
		if (num == num2)
		{
			return;
		}
		if (num2 >= 0)
		{
			if (DataManager.Info.arrChar.Count == 1)
			{
				return;
			}
			// With two characters owned, slot 2 cannot be used, so swaps into it are refused.
			if (DataManager.Info.arrChar.Count == 2 && num2 == 2)
			{
				return;
			}
			string text = this.currHeroesSelect[num];
			this.currHeroesSelect[num] = this.currHeroesSelect[num2];
			this.currHeroesSelect[num2] = text;
		}
		else
		{
			string text2 = this.currHeroesSelect[num];
			this.currHeroesSelect[num] = string.Empty;
			// Removing the last hero puts it back into slot 0, so at least one slot stays filled.
			if (this.IsAllEmptySelectedCharacterSlot())
			{
				this.currHeroesSelect[0] = text2;
			}
		}
		this.FillSelectedCharacterSlot();
		this.RefreshHeroesDragDropPlace();
		this.widget.scrollViewContents.BroadcastMessage("RefreshItem");
		this.isChangedHeroesSelect = true;
	}
	
	/// <summary>
	/// Packs the filled slots to the front and keeps their order; num2 tracks the first empty slot.
	/// For {empty, B, C}: i 0 sets num2 to 0, i 1 moves B to slot 0 and num2 becomes 1, i 2 moves C
	/// to slot 1, giving {B, C, empty}.
	/// </summary>
	private void FillSelectedCharacterSlot()
	{
		int num = this.currHeroesSelect.Length;
		int num2 = -1;
		for (int i = 0; i < num; i++)
		{
			if (num2 >= 0 && !string.IsNullOrEmpty(this.currHeroesSelect[i]))
			{
				this.currHeroesSelect[num2] = this.currHeroesSelect[i];
				this.currHeroesSelect[i] = string.Empty;
				num2 = i;
			}
			else if (num2 < 0 && string.IsNullOrEmpty(this.currHeroesSelect[i]))
			{
				num2 = i;
			}
		}
	}
	
	private bool IsAllEmptySelectedCharacterSlot()
	{
		bool flag = true;
		for (int i = 0; i < this.currHeroesSelect.Length; i++)
		{
			flag &= string.IsNullOrEmpty(this.currHeroesSelect[i]);
		}
		return flag;
	}
	
	private void OnClickHeroesInfoClose()
	{
		if (this.heroesInfoPanel != null)
		{
			NGUITools.DestroyImmediate(this.heroesInfoPanel.gameObject);
			this.heroesInfoPanel = null;
		}
	}
	
	private void OnClickHeroesUpgradeClose()
	{
		if (this.heroesUpgradePanel != null)
		{
			NGUITools.DestroyImmediate(this.heroesUpgradePanel.gameObject);
			this.heroesUpgradePanel = null;
		}
		if (this.heroesInfoPanel != null)
		{
			this.heroesInfoPanel.EnablePlayer(true);
		}
	}
	
	private void GotoUpgradeResult()
	{
		this.NextScene(E_SCENE.eSCENE_UPGRADE_RESULT, 0);
	}
	
	/// <summary>
	/// The -1 turns the ascending CompareTo into highest-first; SortByDEF and SortByHP do the same
	/// with their stats.
	/// </summary>
	public static int SortByATT(object x, object y)
	{
		NGUIHeroesItemData nguiheroesItemData = (NGUIHeroesItemData)x;
		NGUIHeroesItemData nguiheroesItemData2 = (NGUIHeroesItemData)y;
		int num = -1 * nguiheroesItemData.characterInfo.GetATT().CompareTo(nguiheroesItemData2.characterInfo.GetATT());
		if (num == 0)
		{
			num = HeroesScene.SortLastStuff(nguiheroesItemData, nguiheroesItemData2);
		}
		return num;
	}
	
	public static int SortByDEF(object x, object y)
	{
		NGUIHeroesItemData nguiheroesItemData = (NGUIHeroesItemData)x;
		NGUIHeroesItemData nguiheroesItemData2 = (NGUIHeroesItemData)y;
		int num = -1 * nguiheroesItemData.characterInfo.GetDEF().CompareTo(nguiheroesItemData2.characterInfo.GetDEF());
		if (num == 0)
		{
			num = HeroesScene.SortLastStuff(nguiheroesItemData, nguiheroesItemData2);
		}
		return num;
	}
	
	public static int SortByHP(object x, object y)
	{
		NGUIHeroesItemData nguiheroesItemData = (NGUIHeroesItemData)x;
		NGUIHeroesItemData nguiheroesItemData2 = (NGUIHeroesItemData)y;
		int num = -1 * nguiheroesItemData.characterInfo.GetMaxHP().CompareTo(nguiheroesItemData2.characterInfo.GetMaxHP());
		if (num == 0)
		{
			num = HeroesScene.SortLastStuff(nguiheroesItemData, nguiheroesItemData2);
		}
		return num;
	}
	
	/// <summary>
	/// Highest level first, then the higher current EXP among equal levels, then key order.
	/// </summary>
	public static int SortByLevel(object x, object y)
	{
		NGUIHeroesItemData nguiheroesItemData = (NGUIHeroesItemData)x;
		NGUIHeroesItemData nguiheroesItemData2 = (NGUIHeroesItemData)y;
		int num = (int)nguiheroesItemData.characterInfo.level;
		int num2 = -1 * num.CompareTo((int)nguiheroesItemData2.characterInfo.level);
		if (num2 == 0)
		{
			int num3 = (int)nguiheroesItemData.characterInfo.curExp;
			num2 = -1 * num3.CompareTo((int)nguiheroesItemData2.characterInfo.curExp);
		}
		if (num2 == 0)
		{
			num2 = HeroesScene.SortLastStuff(nguiheroesItemData, nguiheroesItemData2);
		}
		return num2;
	}
	
	/// <summary>
	/// Orders by character key, ascending, so equal stats always sort the same way.
	/// </summary>
	private static int SortLastStuff(NGUIHeroesItemData x, NGUIHeroesItemData y)
	{
		int num = x.myCharacterKey.CompareTo(y.myCharacterKey);
		return num;
	}
	
	public void InitPvPHeroManager()
	{
		// Awake hides the confirm button; it is shown only when this screen is used to set up PvP
		// heroes.
		NGUITools.SetActive(this.widget.confirmBtn.gameObject, true);
	}
	
	public void OnClose()
	{
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}
	
	public void EnableTutorialView(bool a_bIsEnable)
	{
		NGUITools.SetActive(this.widget.tutorialViewContainer.gameObject, a_bIsEnable);
		if (a_bIsEnable)
		{
			// The finger starts on the marked tutorial item and then loops in world space, eased
			// over 2 seconds, to just below the second slot.
			GameObject gameObject = GameObject.Find("TutorialHero");
			GameObject gameObject2 = GameObject.Find("TextureHeroSlot02");
			Vector3 position = gameObject2.transform.position;
			position.y -= FINGER_OFFSET;
			this.widget.tutorialFingerTexture.transform.position = gameObject.transform.position;
			UITweener uitweener = TweenPosition.Begin(this.widget.tutorialFingerTexture.gameObject, 2f, position, true);
			uitweener.method = UITweener.Method.easeInOutSine;
			uitweener.style = UITweener.Style.Loop;
		}
		else
		{
			UnityEngine.Object.Destroy(base.GetComponent<TweenPosition>());
			// Rebuilds the list and slots, which applies or drops the TutorialHero name according
			// to the current tutorial step.
			this.InitHeroesList();
			this.RefreshHeroesDragDropPlace();
		}
	}
	
	public void OnClickHelpBtn()
	{
		GameObject original = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_TEXTPopup");
		NGUITextPopup nguitextPopup = NGUITools.AddChild(this.widget.uiRoot.gameObject, original).GetComponent<NGUITextPopup>();
		nguitextPopup.SetText(DataManager.TEXT("HeroSceneHelp"));
	}
}
