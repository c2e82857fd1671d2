/*
 * Drives the forge panel of a dominion. SetInfo stores the dominion and its data, then fills the
 * cooldown notice and the storage and level labels from DataManager settings; Refresh reruns it
 * from the stored pair. An upgrade goes through a yes/no box, gold and level checks, a server
 * request and ForgeUpgradeCallback, which applies the new level and money and then refreshes this
 * panel and its ancestors. Collect and close clicks go upward through SendMessageUpwards. Reward
 * popups are built as one child under forgeResultPlace, and each new result replaces the last.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class NGUIDominionMainForge : MonoBehaviour
{
	//--------------------------------------------------------------------------------------------------//
	//Public Fields
	//------
	public UILabel				noticeLabel;		//!< noticeLabel
	public UILabel				upgradeLabel;		//!< upgradeLabel
	public UILabel				collectLabel;		//!< collectLabel
	public UIButton				upgradeButton;		//!< upgradeButton
	public UIButton				collectButton;		//!< collectButton
	public UIButton				allcollectButton;		//!< allcollectButton
	public UILabel				upgradeButtonLabel;		//!< upgradeButtonLabel
	public UILabel				descriptionLabel;		//!< descriptionLabel (1.75)

	public GameObject			forgeResultPrefab;		//!< forgeResultPrefab
	public UIWidget				forgeResultPlace;		//!< forgeResultPlace


	//--------------------------------------------------------------------------------------------------//
	//Protected Fields
	//------
	protected stDominion			mHandleDominion;		//!< mHandleDominion
	/// <summary>
	/// Holds nMaxForgeLevel, the cap that disables the upgrade button and blocks OnClickUpgradeOK;
	/// only SetInfo sets it.
	/// </summary>
	protected stDominionData		mHandleDominionData;		//!< mHandleDominionData
	/// <summary>
	/// The result popup now shown, or null. SetAllInfo and SetResult destroy it before creating a
	/// new one, and the result view's confirm message also destroys it.
	/// </summary>
	protected NGUIDominionMainForgeResult	mNGUIMain;			//!< mNGUIMain
	int mGainTime;

	void Awake() 
	{
		// Sends OnLocalize to this object and its children; DontRequireReceiver stops Unity from
		// logging an error when no component handles it.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	int GetGainTime()
	{
		// The cooldown is in seconds, since SetInfo turns it into a TimeSpan with FromSeconds.
		int iForgeCoolTime = DataManager.GetETC("Dominion", "Forge_CoolTime");
		return iForgeCoolTime;
	}

	int GetCharge()
	{
		int nInfluence = DataManager.GetETC("Dominion", "ForgeItemMaking");
		int charge = nInfluence;
		return charge;
	}

	public int GetUpgradeGold( int currentLevel )
	{
		int upgradePay = DataManager.GetETC("Dominion", "Forge_UpgradeNeedGold");
		// For example, level 3 with a configured step of 50 costs 100 + 3 * 50 = 250 gold, and
		// level 0 costs the base 100.
		int goldValue = 100 + currentLevel * upgradePay;
		return goldValue;
	}

	public static int GetMaxStore( int nLevel)
	{
		// Entry i holds the storage cap for level i + 1, so the level is clamped into 1..Count
		// before indexing: with five entries, level 0 reads entry 0 and level 9 reads entry 4.
		List<int> storeUpValues = DataManager.GetETC<int>("Dominion", "ForgeSaveUp");

		//nLevel -> index value can not be minus
		if( nLevel < 1 ){
			nLevel = 1;
		}

		//max level clamping
		if( storeUpValues.Count < nLevel ){
			nLevel = storeUpValues.Count;
		}

		//store 수치는 level이 0보다 작아지지 않도록함으로 -1함
		return storeUpValues[ nLevel - 1];
	}

	int GetNeedRewardValue()
	{
		List<float> commerceChargeUpList = DataManager.GetETC<float>("Dominion", "CommerceChargeUp");

		float onScheduleValue = 1.0f / commerceChargeUpList[0];
		int archive = Mathf.CeilToInt(NGUIDominionCapitalReward.CommerceRewardValue / onScheduleValue);

		return Mathf.FloorToInt(archive * onScheduleValue) + 1;
	}

	//--------------------------------------------------------------------------------------------------//
	//Public Methods
	//------
	public void SetInfo( stDominion a_HandleDominion, stDominionData a_HandleDominionData)
	{
		mHandleDominion = a_HandleDominion;
		mHandleDominionData = a_HandleDominionData;

		// The cooldown is shown as hours and minutes, as the notice text counts it in hours.
		TimeSpan time = TimeSpan.FromSeconds( GetGainTime() );
		// Casting TotalHours keeps cooldowns over a day in hours: 5400 seconds gives "01:30", and
		// 90000 seconds gives "25:00" rather than wrapping to 01.
		string sForgeCoolTime = string.Format("{0:D2}:{1:D2}", (int)time.TotalHours, time.Minutes);
		string noticeString = string.Format(DataManager.TEXT("Get {0} Forge Item At Every {1} Hours"), GetCharge().ToString(), sForgeCoolTime);
		string sUpgradeLabel = string.Format(DataManager.TEXT("Lv.{0} Store : Max {1} Store"), mHandleDominion.ForgeLevel, GetMaxStore(mHandleDominion.ForgeLevel));
		// The n0 format adds group separators, so 1200 of 5000 stored shows as 1,200 / 5,000 under
		// an en-US culture.
		string sCollectLabel = DataManager.TEXT("Saved item") + " : " + string.Format("{0:n0}", mHandleDominion.ForgeCount) + " / " + string.Format("{0:n0}", GetMaxStore(mHandleDominion.ForgeLevel));

		noticeLabel.text = noticeString;
		upgradeLabel.text = sUpgradeLabel;
		collectLabel.text = sCollectLabel;

		descriptionLabel.text = string.Format(DataManager.TEXT("The Higher forge value is obatained high quality item."));

		// At or above the cap, the upgrade button is switched off and its caption becomes a red
		// MAX using NGUI color tags.
		if( mHandleDominion.ForgeLevel >= mHandleDominionData.nMaxForgeLevel )
		{
			upgradeButton.isEnabled = false;

			upgradeButtonLabel.text = "[ff0000]"+DataManager.TEXT("MAX")+"[-]";
		}

		// A stock of zero or less disables both the single-collect and all-collect buttons.
		if(mHandleDominion.ForgeCount <= 0)
		{
			collectButton.isEnabled = false;
			allcollectButton.isEnabled = false;
		}
	}

	void Refresh()
	{
		// Reuses the stored dominion pair, so the labels pick up changes made to it, such as a new
		// ForgeLevel from OnFinishedUpgrade.
		SetInfo(mHandleDominion, mHandleDominionData);
	}

	public void SetAllInfo( List<ForgeItem> a_ItemList )
	{
		if( mNGUIMain != null )
		{
			// Removing the old popup first keeps forgeResultPlace to one result child;
			// DestroyImmediate removes it in this frame, before the new one is added.
			NGUITools.DestroyImmediate( mNGUIMain.gameObject );
			mNGUIMain = null;
		}

		GameObject obj = NGUITools.AddChild( forgeResultPlace.gameObject, forgeResultPrefab.gameObject );
		mNGUIMain = obj.GetComponent<NGUIDominionMainForgeResult>();
		mNGUIMain.SetAllInfo(a_ItemList);

		// The panel labels are rebuilt after the list popup is shown; SetResult does not do this.
		Refresh();
	}

	public void SetResult( NGUIDominionMainForgeResult.EKind kind, string adjutantGroupIndex, int arg1, int arg2)
	{
		if( mNGUIMain != null )
		{
			NGUITools.DestroyImmediate( mNGUIMain.gameObject );
			mNGUIMain = null;
		}

		GameObject obj = NGUITools.AddChild( forgeResultPlace.gameObject, forgeResultPrefab.gameObject );
		mNGUIMain = obj.GetComponent<NGUIDominionMainForgeResult>();

		// arg1 and arg2 pass straight through to NGUIDominionMainForgeResult.SetInfo, which reads
		// them according to kind.
		mNGUIMain.SetInfo( kind, adjutantGroupIndex, arg1, arg2);
	}

	public void OnClickClose( GameObject a_Object )
	{
		// Closing and confirming take the same path.
		OnClickConfirm(null);
	}

	public void OnClickConfirm( GameObject a_Object )
	{
		// An ancestor's OnClickDominionMainForgeClose handles the close; this component does not
		// remove itself.
		SendMessageUpwards("OnClickDominionMainForgeClose");
	}

	public void OnClickUpgrade( GameObject a_Object )
	{
		// The price shown comes from the current level; OnClickUpgradeOK works it out again when
		// the player confirms.
		int goldValue = GetUpgradeGold(mHandleDominion.ForgeLevel);

		string title = DataManager.TEXT("Forge");
		string message = string.Format(DataManager.TEXT("Are you sure want to upgrade forge at {0} gold?"), goldValue);


		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
		// The yes/no box calls OnClickUpgradeOK by name through the EventDelegate, so renaming
		// that method breaks the link.
		messageBox.registerEvent(new EventDelegate(this, "OnClickUpgradeOK"));
	}

	public void OnClickCollect( GameObject a_Object )
	{
		string title = DataManager.TEXT("Forge");
		// The count in the prompt is fixed at 1.
		string message = string.Format(DataManager.TEXT("Are you sure want to collect {0} item?"), 1);


		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
		messageBox.registerEvent(new EventDelegate(this, "OnClickCollectOK"));
	}

	public void OnClickUpgradeOK( GameObject a_Object )
	{
		int goldValue = GetUpgradeGold(mHandleDominion.ForgeLevel);

		// The gold check runs before the level check, so a player at max level without enough gold
		// sees the gold message.
		if( DataManager.Instance.m_Money < goldValue )
		{
			string title = DataManager.TEXT("Forge");
			string message = DataManager.TEXT("Not enough gold.");


			NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			return;
		}

		if( mHandleDominion.ForgeLevel >= mHandleDominionData.nMaxForgeLevel )
		{
			string title = DataManager.TEXT("Forge");
			string message = DataManager.TEXT("Already Max Level");


			NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			return;
		}

		// The wait screen stays up until ForgeUpgradeCallback ends it.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqForgeUpgrade( mHandleDominion._id, ForgeUpgradeCallback);
	}

	public void OnClickAllCollectOK()
	{
		// An ancestor handler does the collecting; this panel only forwards the confirmed request.
		SendMessageUpwards("OnProcessAllCollectForge");
	}

	public void OnClickCollectOK( GameObject a_Object )
	{
		SendMessageUpwards("OnProcessCollectForge");
	}

	public void ForgeUpgradeCallback( WWWProxy wwwInfo )
	{
		// Ending the wait screen before any branch means a failed connection or an error result
		// never leaves it up.
		NGUIWaitScreen.End();

		// A set error is a connection failure; only the other branch parses data.
		if(wwwInfo.error != null)
		{
			DataManager.DebugLog("<color=red>CommerceUpgradeCallback : Cannot Connect to Server</color>");
		}
		else if(wwwInfo.isDone)
		{
			DataManager.DebugLog("CommerceUpgradeCallback : " + wwwInfo.text);
			JSONNode jsonNode	= JSON.Parse(wwwInfo.text);

			// result is the server's status code, matched against E_ERROR_TYPE; any value other
			// than SUCCESS is shown as a network error box.
			int nValue		= int.Parse(jsonNode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE) nValue;
			if(errorType == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode dataNode = jsonNode["data"];
				JSONArray dataArray = dataNode as JSONArray;

				// Each entry in data carries the new ForgeLevel and the gold to deduct, and the
				// entries are applied in order.
				for (int i = 0; i < dataArray.Count; i++) 
				{
					JSONNode currentNode = dataArray[i] as JSONNode;

					if (currentNode != null) 
					{
						int nForgeLevel = currentNode["ForgeLevel"].AsInt;
						int nMinusMoney = currentNode["minusMoney"].AsInt;
						OnFinishedUpgrade(nForgeLevel, nMinusMoney);
					}
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	private void OnFinishedUpgrade(int a_nForgeLevel, int a_nMinusMoney)
	{
		// Money goes down by the amount the server reports, not by the GetUpgradeGold figure.
		DataManager.Instance.m_Money -= a_nMinusMoney;
		mHandleDominion.ForgeLevel = a_nForgeLevel;

		Refresh();
		// SendMessageUpwards starts at this GameObject, so this component's own Refresh runs again
		// along with any ancestor's.
		SendMessageUpwards("Refresh");
		SendMessageUpwards("RefreshTopContainer");
	}


	void OnClickDominionMainForgeResultConfirm()
	{
		if( mNGUIMain != null )
		{
			// This is reached by the message that the result view's OnClickConfirm sends upward.
			NGUITools.DestroyImmediate( mNGUIMain.gameObject );
			mNGUIMain = null;
		}
	}

	public void OnClickHelpBtn()
	{
		// The string FORGE goes to the ancestor handler as the message argument.
		SendMessageUpwards("OnClickDominionHelpBtn", "FORGE");
	}
}
