/*
 * Shows one adjutant's card in a popup and lets the user heal it or put it into or take it out of
 * battle. Start slides the frame in. Update refreshes the healing countdown and button states each
 * frame. Click handlers confirm through message boxes before sending server requests. On success
 * each response callback updates local user data and closes the popup, with a reverse tween or at
 * once. Terminate then notifies ancestors or the refresh delegate and destroys the object.
 */
using UnityEngine;
using System;
using SimpleJSON;


public class NGUIAdjutantInfo : MonoBehaviour 
{
	public delegate void OnRefreshAdjutantInfo();
	public GameObject adjutantCardPrefab;
	public UIWidget adjutantCardPlace;
	public UITexture bgTexture;
	public UITexture frameTexture;
	public UILabel adjutantEquipLabel;
	public UIButton adjutantBiographyButton;
	public UIButton healingButton;
	public UIButton enterTheBattleButton;
	public UITexture healingRemainTexture;
	public UILabel healingRemainLabel;
	public OnRefreshAdjutantInfo onRefreshAdjutantInfo;

	protected NGUIAdjutantCard _curCard;

	protected stAdjutant _curAdjutant = default(stAdjutant);
	protected stAdjutantData _curAdjutantData = default(stAdjutantData);

	/// <summary>
	/// _isRefresh makes Terminate broadcast OnRefreshAdjutantItem; _isBind makes it send
	/// OnAdjutantInfoEnterTheBattle upward instead.
	/// </summary>
	protected bool _isRefresh = false;
	protected bool _isBind = false;

	/// <summary>
	/// True while the adjutant is out of battle, so the main button enters battle; false when it is
	/// in battle, so the button releases it.
	/// </summary>
	protected bool _isReleaseState = true;

	void Awake() 
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	void Start () 
	{
		// The frame starts 600 units up and the background transparent; both tween in over 0.25s,
		// mirroring Close.
		frameTexture.transform.localPosition = new Vector3(0.0f, 600.0f, 0.0f);

		bgTexture.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

		TweenPosition tweenPos =  TweenPosition.Begin(frameTexture.gameObject, 0.25f, new Vector3(0.0f, 0.0f, 0.0f));
		tweenPos.method = UITweener.Method.EaseOut;

		TweenAlpha.Begin(bgTexture.gameObject, 0.25f, 1.0f);
	}

	void Update () 
	{
		// The countdown ends 30 seconds after timeEnable in local time: with timeEnable 12:00:00
		// and now 12:00:10, the label reads 00:00:20. While it runs, the button stays off out of
		// battle but is on for a normal adjutant that can be released.
		DateTime endTime = _curAdjutant.timeEnable.ToLocalTime().AddSeconds(30.0f);
		if(endTime > DataManager.dtNow)
		{
			TimeSpan diffTime = endTime.Subtract(DataManager.dtNow);

			healingRemainLabel.text = String.Format("{0:00}:{1:00}:{2:00}", Mathf.Abs(diffTime.Hours), Mathf.Abs(diffTime.Minutes), Mathf.Abs(diffTime.Seconds));

			if(_isReleaseState)
			{
				enterTheBattleButton.isEnabled = false;
			}
			else if(_curAdjutant.adjutantStatus == stAdjutant.Status.STATUS_NORMAL)
			{
				enterTheBattleButton.isEnabled = true;
			}		
		}
		else
		{
			// Zeroed on _curAdjutant only; unlike OnFinishedHealing, nothing is passed to
			// DataManager.SetAdjutant here.
			if(_curAdjutant.healingRemainSec != 0)
			        _curAdjutant.healingRemainSec = 0;
			                
			if(_curAdjutant.adjutantStatus == stAdjutant.Status.STATUS_NORMAL)
			{				
				enterTheBattleButton.isEnabled = true;
			}
		}

		healingRemainTexture.gameObject.SetActive(_curAdjutant.IsWound());
		healingButton.isEnabled = _curAdjutant.IsWound();
	}

	public void SetCardInfo(stAdjutant adjutant)
	{
		// With no adjutants at all, the popup closes at once without a card.
		if(DataManager._userData.m_listAdjutant.Count == 0)
		{
			Terminate();
			return;
		}

		_curAdjutant = adjutant;

		if(DataManager.GetAdjutantData(adjutant.strDefaultKey, out _curAdjutantData) == false)
		{
			DataManager.DebugLog("Can't find adjutant : " + adjutant.strDefaultKey);
			return;
		}

		var obj = NGUITools.AddChild(adjutantCardPlace.gameObject, adjutantCardPrefab);
		_curCard = obj.GetComponent<NGUIAdjutantCard>();
		_curCard.SetInfo(adjutant, true, true);

		UIWidget widget = obj.GetComponent<UIWidget>();
		if(widget != null)
		{
			widget.depth = 44;
		}

		// The adjutant in equip list slot 0, or any that IsEquipedAdjutant reports, gets the
		// Release label; others get Enter the battle.
		if(adjutant.strID != DataManager._userData.adjutantEquipList[0])
		{
			if(!DataManager.IsEquipedAdjutant(adjutant.strID))
			{
				_isReleaseState = true;
				adjutantEquipLabel.text = DataManager.TEXT("Enter the battle");
			}			
			else
			{
				_isReleaseState = false;
				adjutantEquipLabel.text = DataManager.TEXT("Release");
			}
		}
		else
		{
			_isReleaseState = false;
			adjutantEquipLabel.text = DataManager.TEXT("Release");
		}

		// Enabled only for an adjutant in normal status; Update keeps adjusting the button
		// afterwards.
		enterTheBattleButton.isEnabled = false;

		if(_curAdjutant.adjutantStatus == stAdjutant.Status.STATUS_NORMAL && true)
			enterTheBattleButton.isEnabled = true;
	}

	public void OnClickHealing(GameObject go)
	{
		String title = DataManager.TEXT("Adjutan Info");
		string message = String.Format(DataManager.TEXT("Are you sure want to healing with {0} golds?"), DataManager.GetHealingPrice(_curAdjutant));

		NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);		
		// EventDelegate binds by method name, so renaming OnClickHealingOK breaks this
		// confirmation without a compile error.
		msgBox.registerEvent( new EventDelegate(this, "OnClickHealingOK"), null, null);
	}

	public void OnClickAdjutantInfo(GameObject go)
	{
	}

	public void OnClickAdjutantBiography(GameObject go)
	{
	}

	public void OnClickEnterTheBattle(GameObject go)
	{
		int adjutantSlot = DataManager.GetAdjutantSlot(_curAdjutant.strID);

		// Entering battle first runs CheckEquipAdjutant against the current commander. On success,
		// _isBind is set and the bind confirmation leads to OnClickEnterTheBattleOK, which sends
		// the equip request. Releasing sends its request at once.
		if(_isReleaseState)
		{
			String title = DataManager.TEXT("Adjutant Info");
			bool success = NGUIGameUtils.CheckEquipAdjutant(adjutantSlot, DataManager.curCommander, _curAdjutant, title);


			if(success)
			{
				_isBind = true;
				NGUIGameUtils.CreateBindsAdjutantMessageBox(_curAdjutant.strID, new EventDelegate(OnClickEnterTheBattleOK));
			}
		}
		else
		{

			NGUIWaitScreen.Begin(true);				
			MainController.dataMgr.SCV_ReleaseAdjutant(_curAdjutant.strID, adjutantSlot, ReleaseAdjutantcallback);		
		}
	}

	public void OnClickEnterTheBattleOK()
	{
		int adjutantSlot = DataManager.GetAdjutantSlot(_curAdjutant.strID);

		NGUIWaitScreen.Begin(true);				
		MainController.dataMgr.SCV_EquipAdjutant(_curAdjutant.strID, adjutantSlot, EquipAdjutantcallback);		
	}

	public void OnClickHealingOK()
	{

		// Gold is checked locally before the request; the response decides the amount finally
		// deducted.
		if(DataManager._userData.gold < DataManager.GetHealingPrice(_curAdjutant))
		{
			String title = DataManager.TEXT("Adjutan Info");
			String message = DataManager.TEXT("Not enough gold.");
			NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			return;
		}

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_CureAdjutant(_curAdjutant.strID, CureAdjutantCallback);
	}


	public void EquipAdjutantcallback (WWWProxy _sender)
	{
		// The wait screen ends before any check, so it clears even on error.
		NGUIWaitScreen.End ();		

		if (_sender.error != null)
		{
			// 서버 에러.
			DataManager.DebugLog("<color=red>EquipAdjutantcallback : Server Error</color>");
		}
		else
		{
			if(_sender.isDone == true)
			{
				DataManager.DebugLog("EquipAdjutantcallback : " + _sender.www.text);


				// The response is comma-separated text whose first field holds the result code,
				// read with key result and cast to E_ERROR_TYPE.
				string result = _sender.www.text.Trim(new char[] { '\n' }); 
				string[] value = result.Split(new char[] { ',' });
				int nValue = int.Parse(DataManager.strParseValue(value[ 0 ], "result"));

				DataManager.DebugLog("nValue : " + nValue);



				E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;
				if(errorType == E_ERROR_TYPE.SUCCESS)
				{
					OnFinishedEnterTheBattle();
				}
				else
				{
					NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
				}
			}
		}
	}

	public void ReleaseAdjutantcallback(WWWProxy _sender)
	{
		NGUIWaitScreen.End();

		if(_sender.error != null)
		{
			// 서버 에러.
			DataManager.DebugLog("<color=red>ReleaseAdjutantcallback : Server Error</color>");
		}
		else
		{
			if(_sender.isDone == true)
			{
				DataManager.DebugLog("ReleaseAdjutantcallback : " + _sender.www.text);
				
				string result = _sender.www.text.Trim(new char[] { '\n' }); 
				string[] value = result.Split(new char[] { ',' });
				int nValue = int.Parse(DataManager.strParseValue(value[ 0 ], "result"));
				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;
				if(errorType == E_ERROR_TYPE.SUCCESS)
				{
					// Release success shares the equip finisher; OnFinishedEnterTheBattle tells
					// them apart by _isReleaseState.
					OnFinishedEnterTheBattle();
				}
				else
				{
					NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
				}
			}
		}
	}

	public void CureAdjutantCallback(WWWProxy _sender)
	{
		NGUIWaitScreen.End();

		if (_sender.error != null)
		{
			// 서버 에러.
			DataManager.DebugLog("<color=red>CureAdjutantCallback : Cannot Connect to Server</color>");
		}
		else
		{
			if(_sender.isDone == true)
			{
				DataManager.DebugLog("CureAdjutantCallback : " + _sender.www.text);
				
				// This response is JSON. result is the code, and data[0].minusMoney, when present,
				// replaces the locally computed healing price as the gold to deduct.
				JSONNode seraverData = JSON.Parse(_sender.www.text);
				
				int nValue = int.Parse((string)seraverData["result"] );				
				DataManager.DebugLog("nValue : " + nValue);
				
				E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;
				if(errorType == E_ERROR_TYPE.SUCCESS)
				{
					JSONArray data = (JSONArray)seraverData["data"];
					JSONNode node = data[0];
					
					if(node != null)
					{
						int diffPrice = DataManager.GetHealingPrice(_curAdjutant);

						if(node["minusMoney"] != null)
							diffPrice = int.Parse((string)node["minusMoney"]);

						OnFinishedHealing(diffPrice);
					}
				}
				else
				{
					NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
				}
			}			
		}
	}	

	/// <summary>
	/// Clears the healing timer, deducts gold locally, writes the adjutant back, then closes with
	/// the tween.
	/// </summary>
	private void OnFinishedHealing(int price)
	{
		_isRefresh = true;
		_curAdjutant.healingRemainSec = 0;
		_curAdjutant.timeEnable = DateTime.MinValue;

		DataManager._userData.gold -= price;
		DataManager.SetAdjutant(_curAdjutant.strID, _curAdjutant);			
		
		Close();
	}

	private void OnFinishedEnterTheBattle()
	{
		// Entering battle puts the adjutant into equip slot 0 unless it is already there, then
		// terminates without a tween. Releasing removes it locally and uses the animated Close.
		if(_isReleaseState)
		{
			if(_curAdjutant.strID != DataManager._userData.adjutantEquipList[0])
			{		
				_isRefresh = true;	
				_isBind = true;

				DataManager._userData.adjutantEquipList[0] = _curAdjutant.strID;
				_curAdjutant.isChanged = true;

				DataManager.SetAdjutant(_curAdjutant.strID, _curAdjutant);
			}
			
			Terminate();
		}
		else
		{			
			if(DataManager.ReleaseAdjutant(_curAdjutant.strID))
				_isRefresh = true;

			Close();
		}	
	}

	public void OnClickClose(GameObject go)
	{
		Close();
	}


	public void Close()
	{
		TweenPosition tweenPos =  TweenPosition.Begin(frameTexture.gameObject, 0.25f, new Vector3(0.0f, 600.0f, 0.0f));
		tweenPos.method = UITweener.Method.EaseIn;

		TweenAlpha tweenAlpha = TweenAlpha.Begin(bgTexture.gameObject, 0.25f, 0.0f);
		
		// Bound by name and one-shot, so Terminate runs once, when the fade-out finishes.
		EventDelegate onFinish = new EventDelegate(this, "Terminate");
		onFinish.oneShot = true;					
		
		tweenAlpha.AddOnFinished(onFinish);
	}

	protected void Terminate()
	{
		// When _isBind is set, ancestors are told of the battle entry and no refresh happens.
		// Otherwise the delegate runs, and OnRefreshAdjutantItem reaches the parent and all its
		// children if data changed.
		if(_isBind)
		{
			SendMessageUpwards("OnAdjutantInfoEnterTheBattle");
		}
		else
		{
			if(onRefreshAdjutantInfo != null)
				onRefreshAdjutantInfo();

			if (_isRefresh)
			{
				transform.parent.BroadcastMessage("OnRefreshAdjutantItem");
			}
		}

		NGUITools.Destroy(gameObject);
	}
}
