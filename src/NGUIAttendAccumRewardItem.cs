/*
 * List cell for one accumulated-attendance reward. It shows the day requirement, the reward icon
 * and amount, and whether the reward is claimed, claimable or unavailable, and it sends the claim
 * request. SetInfo draws the cell from a stAttendEventAccum. SetRewardState reads the claimed
 * flags in DataManager.DescriptObjectData.AccumAttendEventDictionary, keyed by the parsed day
 * count. A successful claim animates the golden check and sets that flag to true, so a later
 * redraw shows the cell as claimed.
 */
using UnityEngine;
using SimpleJSON;

public class NGUIAttendAccumRewardItem : BaseListItem
{
	public enum ERewardType
	{
		GOLD,
		JEWEL,
		CRYSTAL,
		TICKET,
		BATTLETICKET,
		RICE,
		SHOP
	}

	public UILabel maxDayValue;
	public UILabel rewardCountValue;
	public UITexture rewardIconImage;

	public UITexture accum_golden_Check;
	public UITexture accumCheck;
	public UIButton accum_Icon_Check;
	
	private stAttendEventAccum attend_info = new stAttendEventAccum();
	
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		if(accum_golden_Check != null) NGUITools.SetActive(accum_golden_Check.gameObject, false);
		if(accumCheck != null) NGUITools.SetActive(accumCheck.gameObject, false);
	}	
	
	public override void OnSetItemData (int itemSerialNumber, object obj_data)
	{		
		base.OnSetItemData (itemSerialNumber, obj_data);
		
		SetInfo((stAttendEventAccum)obj_data);
	}
	
	public void SetInfo(stAttendEventAccum info)
	{
		// Skips the redraw when the cell already holds this nonzero ID, so a recycled cell given
		// the same entry keeps its current check state.
		if (attend_info.m_Id != 0 && attend_info.m_Id == info.m_Id)
			return;

		attend_info = info;


		if(maxDayValue != null)
		{
			maxDayValue.text = string.Format(DataManager.TEXT("AttendAccumulation_Day"), attend_info.m_strDayCount);
		}

		SetRewardInfo(attend_info.m_RewardType, attend_info.m_RewardId, attend_info.m_RewardCount);
	
		SetRewardState();
	}
	
	private void SetRewardInfo(string strRewardType, int value, int Count)
	{
		if(rewardIconImage == null || rewardCountValue == null)
			return;

		string itemName = string.Empty;
		bool isCount = false;

		// Reward types are matched by enum name, so the data's type string must equal a name such
		// as "GOLD" exactly; SHOP looks up the shop entry by value to get its icon and name.
		if(strRewardType == ERewardType.GOLD.ToString())
		{
			rewardIconImage.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Gold_200000");
			itemName = DataManager.TEXT("Gold");
		}
		else if(strRewardType == ERewardType.JEWEL.ToString())
		{
			rewardIconImage.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Jewel_100");
			itemName = DataManager.TEXT("Ruby");
		}
		else if (strRewardType == ERewardType.CRYSTAL.ToString())
		{
			rewardIconImage.mainTexture = (Texture2D)Resources.Load("Images/UI/New/UI_Common_Crystal_Icon");
			itemName = DataManager.TEXT("Crystal");
		}
		else if(strRewardType == ERewardType.RICE.ToString())
		{
			rewardIconImage.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Rice_SuperBig");
			itemName = DataManager.TEXT("Ration");
			isCount = true;
		}
		else if(strRewardType == ERewardType.TICKET.ToString())
		{
			rewardIconImage.mainTexture = (Texture2D)Resources.Load("Images/UI/New/UI_Common_Icon_Scroll");
			itemName = DataManager.TEXT("Shop_TICKET1");
			isCount = true;
		}
		else if(strRewardType == ERewardType.BATTLETICKET.ToString())
		{
			rewardIconImage.mainTexture = (Texture2D)Resources.Load("Images/UI/New/UI_Common_Icon_Sword");
			itemName = DataManager.TEXT("Shop_TICKET1");
			isCount = true;
		}
		else if(strRewardType == ERewardType.SHOP.ToString())
		{
			stShopData shop_data;
			if(DataManager.GetShopData(value,out shop_data))
			{
				rewardIconImage.mainTexture = MainController.dataMgr.LoadShopImages(shop_data.strIcon);
				itemName = DataManager.TEXT(shop_data.strNameKey);
			}
			isCount = true;
		}

		// The icon takes its texture's native size and is then scaled to 70%, so a 100x80 texture
		// shows at 70x56.
		rewardIconImage.aspectRatio = UIWidget.AspectRatioSource.Free;
		rewardIconImage.MakePixelPerfect();
		rewardIconImage.width = rewardIconImage.mainTexture.width;
		rewardIconImage.height = rewardIconImage.mainTexture.height;

		rewardIconImage.transform.localScale = new Vector3(0.7f, 0.7f, 1f); 

		if(rewardCountValue != null)
		{
			// With a localized name N, count-style rewards read "N x 3", while the others, such as
			// gold, read "N 200,000" under a culture that groups digits with commas.
			if(isCount)
				rewardCountValue.text = string.Format("{0} x {1}", itemName, Count);
			else
				rewardCountValue.text = string.Format("{0} {1:n0}", itemName, Count);
		}
	}

	private void SetRewardState()
	{
		if(DataManager.DescriptObjectData.AccumAttendEventDictionary == null) 
			return;

		// True means claimed: the claim button hides and both checks show. False means claimable:
		// only the button shows. A day with no entry shows none of them.
		if(DataManager.DescriptObjectData.AccumAttendEventDictionary.ContainsKey(int.Parse(attend_info.m_strDayCount)))
		{
			if(DataManager.DescriptObjectData.AccumAttendEventDictionary[int.Parse(attend_info.m_strDayCount)])
			{
				if(accum_Icon_Check != null)
				{
					NGUITools.SetActive(accum_Icon_Check.gameObject,false);
				}

				if(accumCheck != null)
				{
					NGUITools.SetActive(accumCheck.gameObject,true);
				}

				if(accum_golden_Check != null)
				{
					NGUITools.SetActive(accum_golden_Check.gameObject, true);
				}
			}
			else
			{
				if(accum_Icon_Check != null)
				{
					NGUITools.SetActive(accum_Icon_Check.gameObject,true);
				}

				if(accumCheck != null)
				{
					NGUITools.SetActive(accumCheck.gameObject,false);
				}

				if(accum_golden_Check != null)
				{
					NGUITools.SetActive(accum_golden_Check.gameObject, false);
				}
			}
		}
		else
		{
			if(accum_Icon_Check != null)
			{
				NGUITools.SetActive(accum_Icon_Check.gameObject,false);
			}

			if(accumCheck != null)
			{
				NGUITools.SetActive(accumCheck.gameObject,false);
			}

			if(accum_golden_Check != null)
			{
				NGUITools.SetActive(accum_golden_Check.gameObject,false);
			}
		}
	}

	public void OnClickGetRward()
	{
		// The wait screen begun here is ended at the start of OnGetAccumulationReward, whatever
		// the outcome.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_GetAccumulationReward(int.Parse(attend_info.m_strDayCount), new DataManager.HttpCallback(OnGetAccumulationReward));
	}

	private void OnGetAccumulationReward(WWWProxy proxy)
	{
		NGUIWaitScreen.End();

		if( proxy.error != null)
		{
			DataManager.DebugLog("<color=red>SCV_GetAccumulationReward : Cannot Connect to Server</color>");
		}
		else if( proxy.isDone )
		{
			DataManager.DebugLog("GetAccumulationRewardCallback : " + proxy.text);
			
			JSONNode kNode = JSON.Parse(proxy.text);
			
			// A missing or non-numeric result field makes int.Parse throw.
			int nValue = int.Parse(kNode["result"].Value);
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE kResult = (E_ERROR_TYPE)nValue;
			if (kResult == E_ERROR_TYPE.SUCCESS)
			{
				if(accumCheck != null)
				{
					NGUITools.SetActive(accumCheck.gameObject, true);
				}

				if(accum_golden_Check != null)
				{
					NGUITools.SetActive(accum_golden_Check.gameObject, true);
				}

				// Jumps the golden check to three times its size at once, waits 0.5 s, then eases
				// it back to normal size over 0.5 s; oneShot stops the shrink from running again
				// if the delay tween finishes again.
				TweenScale.Begin(accum_golden_Check.gameObject, 0, new Vector3(3f, 3.0f, 3f));
				
				UITweener tween = TweenDelay.Begin(accum_golden_Check.gameObject, 0.5f);

				EventDelegate click = new EventDelegate(delegate () {
					TweenScale twScale = TweenScale.Begin(accum_golden_Check.gameObject, 0.5f, new Vector3(1f, 1f, 1f));
					twScale.method = UITweener.Method.EaseIn;
				});
				
				click.oneShot = true;
				tween.AddOnFinished(click);
				
				if(accum_Icon_Check != null)
				{
					NGUITools.SetActive(accum_Icon_Check.gameObject,false);
				}
				
				// Updating the shared flag makes later SetRewardState calls show this day as
				// claimed.
				if(DataManager.DescriptObjectData.AccumAttendEventDictionary.ContainsKey(int.Parse(attend_info.m_strDayCount)))
				{
					DataManager.DescriptObjectData.AccumAttendEventDictionary[int.Parse(attend_info.m_strDayCount)] = true;
				}
			}
			else
			{
				// Any result code other than success is shown through the network-error message
				// box, and the cell stays claimable.
				NGUIMessageBox.CreateMessageBoxForNetworkError(kResult);
			}
		}
	}

	private void HideMesg()
	{
		TweenScale.Begin(accum_golden_Check.gameObject, 0.5f, new Vector3(1f, 1f, 1f)).method = UITweener.Method.EaseIn;
	}
	
}
