/*
 * Shows up to three option rows for an item and runs a paid reset of one row. A row's reset button
 * opens a price popup, then a yes/no box, then a balance check that either offers the shop or
 * sends the reset request. A successful reply writes the two new effects into the item, deducts
 * the cost locally, refreshes the top bar and starts that row's animation. The close button is
 * hidden from the request until every flagged row finishes animating. SetInfo must run before any
 * reset, since it stores the item and wires the row delegates.
 */
using UnityEngine;


using SimpleJSON;

using static NGUIGameUtils;
using System;

public class NGUIItemResetPopup : MonoBehaviour
{
	
	/// <summary>
	/// Row count; optionContainer, isAnimating and the loops in Update, SetInfo and Skip all assume
	/// it.
	/// </summary>
	private const int MAX_OPTION = 3;
	
	public GameObject optionResetPopupPrefab;
	
	public UIButton closeBtn;
	
	/// <summary>
	/// One flag per row, set when that row's reset animation starts and cleared in
	/// OnResetCompleted; the close button stays hidden while any flag is true.
	/// </summary>
	public bool[] isAnimating;
	
	public GameObject skipObject;
	
	[HideInInspector]
	public GameObject[] optionContainer = new GameObject[MAX_OPTION];
	
	protected stItem _vo = null;
	
	/// <summary>
	/// Row index (0 to 2) of the reset in progress, -1 until OnReset runs; it picks which rf keys
	/// are read and which effect slots are overwritten.
	/// </summary>
	protected int _resetEffectPos = -1;	

	/// <summary>
	/// Its nCount scales the gold cost.
	/// </summary>
	protected stItemList _vol = default(stItemList);

	/// <summary>
	/// Currency chosen for the current request, -1 until OnProcessResetOption;
	/// OnFinishedResetOption uses it to decide what to deduct locally.
	/// </summary>
	protected int _resetType = -1;
	
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		
		isAnimating = new bool[MAX_OPTION];
	}
	
	void Update()
	{
		// The skip button is visible only while at least one row reports IsAnimating, polled every
		// frame.
		if(skipObject != null)
		{
			bool bAnimating = false;
			for(int i = 0; i < MAX_OPTION; i++)
			{
				if(optionContainer[i].GetComponent<NGUIOptionRenewer>().IsAnimating())
				{
					bAnimating = true;
					break;
				}
			}
			
			NGUITools.SetActive(skipObject, bAnimating);
		}
	}
	
	/// <summary>
	/// Rows past the number of effect descriptions get SetInfoNot and no delegates, so they cannot
	/// start a reset; with two descriptions, rows 0 and 1 are live and row 2 is empty.
	/// </summary>
	public void SetInfo(stItem vo, stItemList vol)
	{
		_vo = vo;
		_vol = vol;
		
		string[] effectText = _vo.GetEffectDesciptionFromOption();
		
		for(int i=0 ; i<MAX_OPTION; ++i)
		{
			if(i < effectText.Length)
			{
				optionContainer[i].GetComponent<NGUIOptionRenewer>().SetInfo(i, effectText[i]);
				
				optionContainer[i].GetComponent<NGUIOptionRenewer>()._resetButtonDelegate = OnReset;
				optionContainer[i].GetComponent<NGUIOptionRenewer>()._completedDelegate = OnResetCompleted;
			}
			else
			{
				optionContainer[i].GetComponent<NGUIOptionRenewer>().SetInfoNot(i);
			}
		}
	}
	
	void OnReset(int resetEffectPos)
	{
		// Clearing the currency here keeps a previous reset's type from being applied if this one
		// never reaches OnProcessResetOption.
		_resetType = -1;
		_resetEffectPos = resetEffectPos;
		
		GameObject popup = NGUITools.AddChild(NGUITools.GetUIRoot(), optionResetPopupPrefab);
		NGUIOptionResetPopup optionResetPopup = popup.GetComponent<NGUIOptionResetPopup>();
		
		if(optionResetPopup != null)
		{
			// These costs only feed the popup's text; OnClickResetOptionOK recomputes them for the
			// balance check.
			int nRuby = GetResetOptionNeedRuby();
			int nGold = GetResetOptionNeedGold();
			
			optionResetPopup.Init(nGold, nRuby);
			
			optionResetPopup.onUseGold = createResetOptionMessageBoxGold;
			optionResetPopup.onUseRuby = createResetOptionMessageBoxRuby;
		}
	}
	
	void createResetOptionMessageBoxGold(GameObject popup)
	{
		NGUIOptionResetPopup optionResetPopup = popup.GetComponent<NGUIOptionResetPopup>();
		
		if(optionResetPopup != null)
		{
			// The price popup closes before the yes/no box opens; only the yes action is
			// registered, so no simply dismisses.
			optionResetPopup.OnClose();
			
			string title_text = DataManager.TEXT("Reset Option");
			string message_text = string.Format("{0} ({1} : {2})", DataManager.TEXT("Are you sure want to reset option?"), DataManager.TEXT("Gold"), optionResetPopup.nGold);
			NGUIMessageBox msg = NGUIMessageBox.CreateMessageBox(title_text, message_text, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			msg.registerEvent(new EventDelegate(() => {
				OnClickResetOptionOK((int)E_OPTION_RESET_TYPE.GOLD);
			}), null, null, null);
		}
	}
	
	void createResetOptionMessageBoxRuby(GameObject popup)
	{
		NGUIOptionResetPopup optionResetPopup = popup.GetComponent<NGUIOptionResetPopup>();
		
		if(optionResetPopup != null)
		{
			optionResetPopup.OnClose();
			
			string title_text = DataManager.TEXT("Reset Option");
			string message_text = string.Format("{0} ({1} : {2})", DataManager.TEXT("Are you sure want to reset option?"), DataManager.TEXT("Ruby"), optionResetPopup.nRuby);
			NGUIMessageBox msg = NGUIMessageBox.CreateMessageBox(title_text, message_text, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			msg.registerEvent(new EventDelegate(() => {
				OnClickResetOptionOK((int)E_OPTION_RESET_TYPE.RUBY);
			}), null, null, null);
		}
	}
	
	void OnClickResetOptionOK(int nValue)
	{
		// Gold is compared directly with mkGold, ruby goes through CheckRuby; on a shortfall the
		// player is offered the matching shop tab and no request is sent.
		if(nValue == (int)E_OPTION_RESET_TYPE.GOLD)
		{
			if(DataManager.instance.mkGold < GetResetOptionNeedGold())
			{
				string title_text = DataManager.TEXT("Shop");
				string message_text = DataManager.TEXT("Go to the shop");
				message_text = HangulUtil.Replace(message_text, "$Name", DataManager.TEXT("Gold"));
				
				NGUIMessageBox msg = NGUIMessageBox.CreateMessageBox(title_text, message_text, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
				msg.registerEvent(new EventDelegate(() => {
					GoToShop(ShopScene.EShopKind.GOLD);
				}), null, null, null);
			}
			else
			{
				OnProcessResetOption(nValue);
			}
		}
		else if(nValue == (int)E_OPTION_RESET_TYPE.RUBY)
		{
			if(DataManager.instance.CheckRuby(GetResetOptionNeedRuby()))
			{
				OnProcessResetOption(nValue);
			}
			else
			{
				string title_text = DataManager.TEXT("Shop");
				string message_text = DataManager.TEXT("Go to the shop");
				message_text = HangulUtil.Replace(message_text, "$Name", DataManager.TEXT("Ruby"));
				
				NGUIMessageBox msg = NGUIMessageBox.CreateMessageBox(title_text, message_text, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
				msg.registerEvent(new EventDelegate(() => {
					GoToShop(ShopScene.EShopKind.RUBY);
				}), null, null, null);
			}
		}
	}
	
	void GoToShop(ShopScene.EShopKind shopKind)
	{
		if(NGUITopContainer.ms_cInstance != null)
		{
			NGUITopContainer.ms_cInstance.OnClickShopButton(shopKind);
		}			
	}
	
	int GetResetOptionNeedGold()
	{
		// Example: nCount 3 and an ETC value of 1000 give 3000 gold; the ruby cost does not scale
		// with count.
		return _vol.nCount * DataManager.GetETC("Inventory", "ItemOptionResetNeedGold");
	}
	
	int GetResetOptionNeedRuby()
	{
		return DataManager.GetETC("Inventory", "JewelOptionExpense");
	}
	
	void OnProcessResetOption(int nValue)
	{
		// Hidden so the popup cannot be closed while the request is pending; it returns on a
		// network error, a server error, or when all animations finish.
		NGUITools.SetActive(closeBtn.gameObject, false);
		
		_resetType = nValue;
		NGUIWaitScreen.Begin(true);
		
		// The server picks the new options; nothing local changes until ResetItemOptionCallback
		// runs.
		MainController.dataMgr.SCV_ResetItemOption(DataManager.CheckSelectedChar.strKey, _resetEffectPos, _vo.nItemID, nValue, ResetItemOptionCallback);
	}
	
	public void ResetItemOptionCallback(WWWProxy www)
	{
		// The wait screen ends first on every path.
		NGUIWaitScreen.End();
		
		if(www.error != null)
		{
			DataManager.DebugLog("<color=red>ResetItemOptionCallback : Cannot Connect to Server</color>");
			NGUITools.SetActive(closeBtn.gameObject, true);
		}
		else if(www.isDone == true)
		{
			DataManager.DebugLog("ResetItemOptionCallback : " + www.text);
			
			JSONNode json = SimpleJSON.JSON.Parse(www.text);
			// The result code is cast to E_ERROR_TYPE; anything but SUCCESS shows the network
			// error box.
			int nValue = int.Parse(json["result"]);
			
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if(result == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode data = json["data"];
				if(data != null)
				{
					// rf carries two effects per row: row 0 reads ET0/EV0 and ET1/EV1, row 1 reads
					// ET2 and ET3, row 2 reads ET4 and ET5; type strings become ints through
					// GetStringDefine.
					JSONNode rf = data["rf"];
					if(rf != null)
					{
						int[] Eval = new int[2];
						float[] Evalvalue = new float[2];
						
						// -100 marks a type that was not received; values default to 0.
						Eval[0] = -100;
						Eval[1] = -100;
						
						if(_resetEffectPos == 0)
						{

							if(rf["ET0"] != null)	Eval[0] = DataManager.GetStringDefine(rf["ET0"]);
							if(rf["EV0"] != null)	Evalvalue[0] = float.Parse(rf["EV0"]);
							if(rf["ET1"] != null)	Eval[1] = DataManager.GetStringDefine(rf["ET1"]);
							if(rf["EV1"] != null)	Evalvalue[1] = float.Parse(rf["EV1"]);
						}
						else if(_resetEffectPos == 1)
						{
							if(rf["ET2"] != null)	Eval[0] = DataManager.GetStringDefine(rf["ET2"]);
							if(rf["EV2"] != null)	Evalvalue[0] = float.Parse(rf["EV2"]);
							if(rf["ET3"] != null)	Eval[1] = DataManager.GetStringDefine(rf["ET3"]);
							if(rf["EV3"] != null)	Evalvalue[1] = float.Parse(rf["EV3"]);
						}
						else if(_resetEffectPos == 2)
						{
							if(rf["ET4"] != null)	Eval[0] = DataManager.GetStringDefine(rf["ET4"]);
							if(rf["EV4"] != null)	Evalvalue[0] = float.Parse(rf["EV4"]);
							if(rf["ET5"] != null)	Eval[1] = DataManager.GetStringDefine(rf["ET5"]);
							if(rf["EV5"] != null)	Evalvalue[1] = float.Parse(rf["EV5"]);
						}
						
						
						// The item is changed and the animation started only when both types
						// arrived.
						if(Eval[0] != -100 &&Eval[1] != -100 )
							OnFinishedResetOption(Eval,Evalvalue);
						
					}
					
					// These server balances overwrite ruby and crystal after OnFinishedResetOption
					// has already deducted locally; gold is not in this set, so the local gold
					// deduction stands.
					JSONNode moneyData = data["money"];
					if(moneyData != null)
					{
						DataManager.instance.mnRuby = moneyData["ruby"].AsInt;
						DataManager.instance.mnRealRuby = moneyData["realRuby"].AsInt;
						DataManager.instance.mnBonusRuby = moneyData["bonusRuby"].AsInt;
						
						DataManager.instance.mnCrystal = moneyData["crystal"].AsInt;
						
						if(NGUITopContainer.ms_cInstance != null)
							NGUITopContainer.ms_cInstance.Refresh();
					}
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(result, null, null, null);
				NGUITools.SetActive(closeBtn.gameObject, true);
			}
		}
	}

	void OnFinishedResetOption(int[] n_Eval, float[] n_Evalvalue)
	{
		if(_resetEffectPos < 0)
		{
			Debug.LogError("resetEffectPos = " + _resetEffectPos);
			return;
		}

		// Each row owns two consecutive effect slots, so row 1 writes slots 2 and 3.
		int nPos = _resetEffectPos * 2;
		_vo.arrEffectType[nPos] = n_Eval[0];
		_vo.arrEffectValue[nPos] = n_Evalvalue[0];
		
		_vo.arrEffectType[nPos+1] = n_Eval[1];
		_vo.arrEffectValue[nPos+1] = n_Evalvalue[1];
		
		if(_resetType == (int)E_OPTION_RESET_TYPE.GOLD)
		{
			DataManager.instance.mkGold -= GetResetOptionNeedGold();
		}
		else if(_resetType == (int)E_OPTION_RESET_TYPE.RUBY)
		{
			DataManager.instance.UseRuby(GetResetOptionNeedRuby());
		}
		
		if(NGUITopContainer.ms_cInstance != null)
			NGUITopContainer.ms_cInstance.Refresh();
		
		SendMessageUpwards("RefreshCharInfo");

		// The renewer later calls _completedDelegate, which is OnResetCompleted, with its row
		// index.
		isAnimating[_resetEffectPos] = true;
		optionContainer[_resetEffectPos].GetComponent<NGUIOptionRenewer>().OnResetStart(n_Eval, n_Evalvalue);
	}
	
	void OnResetCompleted(int tabIdx)
	{
		// The close button returns only after this loop finds no flagged row.
		isAnimating[tabIdx] = false;
		SendMessageUpwards("RefreshCurrItem");
		if(NGUITopContainer.ms_cInstance != null)
			NGUITopContainer.ms_cInstance.Refresh();

		for(int i = 0; i < isAnimating.Length; i++)
		{
			if(isAnimating[i] == true)
				return;
		}

		NGUITools.SetActive(closeBtn.gameObject, true);
	}

	public void Skip()
	{
		// Rows still animating jump to their end, then SetInfo redraws every row from _vo, which
		// already holds the new effects.
		string[] effectText = _vo.GetEffectDesciptionFromOption();
		
		for(int i=0 ; i<MAX_OPTION; ++i)
		{
			if(i < effectText.Length)
			{
				if(optionContainer[i].GetComponent<NGUIOptionRenewer>().IsAnimating())
					optionContainer[i].GetComponent<NGUIOptionRenewer>().SkipAction();
			}
		}

		SetInfo(_vo, _vol);
	}
}
