/*
 * Shows the adjutant reward slots in three difficulty tabs and lets the player claim an adjutant
 * once a slot's collected soul reaches its requirement. SetSlotList stores the slot data and opens
 * the easy tab. ClickTab rebuilds the visible slots for the active tab and dims reward buttons
 * that cannot be claimed yet. A reward click maps the button to a slot and sends the request. Its
 * callback updates the slot's soul, adds the new adjutant to the player data, shows a reward box
 * and redraws the same tab. strValidTab, slotNum and slotRealNum are shared between the click, the
 * callback and the retry.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIHeroBattleCollect : MonoBehaviour
{
	/// <summary>
	/// Prefab placed as a child of each visible slot texture when a tab is drawn.
	/// </summary>
	public GameObject adjutantSlot;
	public List<HeroBattleSlot> slotList;
	UITexture rewardBtnTexture;
	
	/// <summary>
	/// These three arrays run in parallel and are indexed by on-screen position 0 to 6 within the
	/// current tab, not by slotList index.
	/// </summary>
	public UITexture[] UISlotList = new UITexture[7];
	public UIProgressBar[] UISlotBarList = new UIProgressBar[7];
	public UILabel[] UISlotContLabelList = new UILabel[7];
	public UILabel tipLabel;
	
	/// <summary>
	/// Holds "Easy", "Intermediate" or "Hard"; it is matched against heroBattleInfo.difficulty and
	/// also sent with the reward request.
	/// </summary>
	string strValidTab = string.Empty;
	/// <summary>
	/// slotNum is the 0-based on-screen position of the last clicked reward button; slotRealNum is
	/// the matching index into slotList.
	/// </summary>
	int slotNum;
	int slotRealNum;
	
	public void Awake()
	{
		// Calls OnLocalize on every component of this object and its children that defines it,
		// without an error when none does.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	void Start ()
	{
		strValidTab = "Easy";
	}
	
	public void SetSlotList(List<HeroBattleSlot> list)
	{
		slotList = list;
		
		// Must run before any tab or reward click, since both index into slotList.
		ClickTab("TabEasy");
	}

	void ReFreshSlotList()
	{
	}
	
	public void OnClickClose(){

		SendMessageUpwards("HeroBattleCollertClose");
	}

	public void OnClickReWardBtn(GameObject target){
		// Reads only the last character of the button name as a 1-based digit, so a name ending in
		// 3 gives slotNum 2.
		slotNum = int.Parse( target.name.Substring( target.name.Length - 1 , 1 )) - 1;

		// The tab offsets expect slotList to hold seven easy, then seven intermediate, then seven
		// hard entries; slot 3 on Hard gives 2 + 14 = 16.
		if( strValidTab == "Easy")
		    slotRealNum = slotNum;

		if( strValidTab == "Intermediate")
			slotRealNum = slotNum + 7;

		if( strValidTab == "Hard")
			slotRealNum = slotNum + 14;
        
        // Sends nothing unless remainSoul has reached needSoul, the same test ClickTab uses to dim
        // the button.
        if( slotList[slotRealNum].heroBattleInfo.needSoul > slotList[slotRealNum].remainSoul)
            return;
	
		NGUIWaitScreen.Begin(true);
		
		MainController.dataMgr.SCV_ReqHerosBattleReward(strValidTab, slotList[slotRealNum].heroBattleInfo.adjutantKey, HerosBattleRewardCallback);
	}

	public void HerosBattleRewardCallback(WWWProxy proxy){
		
        // Closed first so the wait screen goes away on the error, failure and success paths alike.
        NGUIWaitScreen.End();
		if (proxy.has_error == true) 
		{
			DataManager.DebugLog("<color=red>HerosBattleRewardCallback : Cannot Connect to Server</color>");
			// The retry resends with whatever strValidTab and slotRealNum hold when OK is pressed.
			RetryConnectMessageBox(new EventDelegate(delegate() 
			                                         {
				MainController.dataMgr.SCV_ReqHerosBattleReward(strValidTab, slotList[slotRealNum].heroBattleInfo.adjutantKey, HerosBattleRewardCallback);
			}));
			return;
		}
		
		if (proxy.isDone == true) 
		{
			DataManager.DebugLog("DiceCallback : " + proxy.text);
			SimpleJSON.JSONNode js1 = SimpleJSON.JSON.Parse(proxy.text);
			
			// The result arrives as a string, is parsed to an int and then cast to E_ERROR_TYPE.
			int nValue = int.Parse((string)js1["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;
			if(errorType == E_ERROR_TYPE.SUCCESS) 
			{
                // The server's remaining soul replaces the local count before the button state is
                // checked.
                slotList[slotRealNum].remainSoul = js1["remainSoul"].AsInt;

				SimpleJSON.JSONNode info = js1["Adjutant"];
				stAdjutant stOut = new stAdjutant();
				stOut.ParseSCV(info);
				
				DataManager.DataInfo.m_listAdjutant.Add(stOut);

				// Uses slotNum, the on-screen position, to find the button; 0.7 gives a gray,
				// partly transparent tint.
				if( slotList[slotRealNum].remainSoul < slotList[slotRealNum].heroBattleInfo.needSoul )
				{
					rewardBtnTexture =  UISlotList[slotNum].gameObject.transform.parent.FindChild("rewardBtn").GetComponent<UITexture>();
					PageBtnUnActive( rewardBtnTexture, 0.7f, 0.7f);
				}
				
                string title = DataManager.TEXT("Reward");
                stAdjutantData tempData;
                // If the adjutant data lookup fails, the method returns before the reward box and
                // the tab redraw, although the adjutant has already been added.
                if (DataManager.GetAdjutantData(slotList[slotRealNum].heroBattleInfo.adjutantKey, out tempData) == false)
                    return;
                string message = string.Format(DataManager.TEXT("Get {0}"), DataManager.TEXT(tempData.name));
                string message2 = string.Format(DataManager.TEXT("chat_gain_gain1"), tempData.name);

                NGUIAdjutantMessageBox.Create(title, message, stOut);
				
				// Maps the difficulty back to the tab button name that ClickTab expects.
				string ClickBtnName = string.Empty;
                if (strValidTab == "Easy")
                    ClickBtnName = "TabEasy";
                if (strValidTab == "Intermediate")
                    ClickBtnName = "TabNormal";
                if (strValidTab == "Hard")
                    ClickBtnName = "TabHard";
				
				ClickTab( ClickBtnName );
			}
			else 
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}
	
	/// <summary>
	/// Builds a confirm box with its close button disabled and a wait time of 60000 milliseconds
	/// (one minute), and registers OkDelegate in the third event position.
	/// </summary>
	public static void RetryConnectMessageBox(EventDelegate OkDelegate)
	{
		string category = DataManager.TEXT("Error");
		string title = DataManager.TEXT("Disconnect server. retry connect.");
		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(category, title, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
		messageBox.EnableCloseButton(false);
		messageBox.waitTimeByMilliseconds = 60000;
		messageBox.registerEvent(null, null, OkDelegate, null);
	}

	public void OnClickTab(GameObject target)
	{
		ClickTab(target.name);
	}
	
	/// <summary>
	/// A tab name other than the three known ones leaves strValidTab as it was and itemPanelBG
	/// empty.
	/// </summary>
	void ClickTab(string myTabName)
	{
		
		int slotIndex = 0;
		
		string itemPanelBG = string.Empty;
		if(myTabName == "TabEasy"){
			strValidTab = "Easy";
			itemPanelBG = "ItemPanel_C_Frame";
		}
		if(myTabName == "TabNormal"){
			strValidTab = "Intermediate";
			itemPanelBG = "ItemPanel_B_Frame";
		}
		
		if(myTabName == "TabHard"){
			strValidTab = "Hard";
			itemPanelBG = "ItemPanel_R_Frame";
		}
		
		// Clears the previous tab's slot objects so new ones do not stack on top of them.
		SlotRemove();
		// Matching entries fill positions 0 upward in list order, so no more than seven entries
		// may match one tab, the size of the UI arrays.
		for(int i=0; i< slotList.Count; i++)
			if(slotList[i].heroBattleInfo.difficulty == strValidTab )
			{
				GameObject slotObject = NGUITools.AddChild(UISlotList[slotIndex].gameObject, adjutantSlot);
				NGUIAdjutantSlot slotComponent = slotObject.GetComponent<NGUIAdjutantSlot>();
                stAdjutantData adjData;
                if(DataManager.GetAdjutantData(slotList[i].heroBattleInfo.adjutantKey, out adjData))
                {
                    slotComponent.SetAdjutantData(adjData);
                    // remainSoul 3 and needSoul 10 show "3 / 10" and a bar value of 0.3; the float
                    // cast avoids integer division.
                    UISlotContLabelList[slotIndex].text =  slotList[i].remainSoul.ToString() + " / " +  slotList[i].heroBattleInfo.needSoul.ToString();
    				UISlotBarList[slotIndex].value = slotList[i].remainSoul / (float)slotList[i].heroBattleInfo.needSoul;
                }
				
				// The reward button is found by the name "rewardBtn" under the same parent as the
				// slot texture.
				rewardBtnTexture =  UISlotList[slotIndex].gameObject.transform.parent.FindChild("rewardBtn").GetComponent<UITexture>();
				
				UISlotList[slotIndex].mainTexture = MainController.dataMgr.LoadItemImages(itemPanelBG);
				
                // Full color 1 when the slot can be claimed, 0.7 gray otherwise.
                if (slotList[i].heroBattleInfo.needSoul <= slotList[i].remainSoul)
                {
                    PageBtnUnActive(rewardBtnTexture, 1f, 1f);
                } else
                {
                    PageBtnUnActive(rewardBtnTexture, 0.7f, 0.7f);
                }
					
				slotIndex++;
			}
	}

	void SlotRemove()
	{
		// DestroyImmediate removes each slot at once, so the loop in ClickTab that follows cannot
		// find it again.
		foreach (UITexture slotObj in UISlotList)
		{
			if (slotObj.GetComponentInChildren<NGUIAdjutantSlot>() != null)
			{
				NGUIAdjutantSlot slot = slotObj.GetComponentInChildren<NGUIAdjutantSlot>();
				DestroyImmediate(slot.gameObject);
			}
		}
	}

    /// <summary>
    /// Sets r, g and b to one value, which gives a gray level, and alpha separately; it only
    /// changes color, and the click handler checks the soul itself.
    /// </summary>
    void PageBtnUnActive(UITexture _Texture, float _Color, float _alpha)
    {
        Color textColor0 = _Texture.color;
        textColor0.r = _Color;
        textColor0.g = _Color;
        textColor0.b = _Color;
        textColor0.a = _alpha;
        _Texture.color = textColor0;
    }

	void OnChangeOptionBattleReason(){
		// Resends the reward request for the last chosen tab and slot.
		MainController.dataMgr.SCV_ReqHerosBattleReward(strValidTab, slotList[slotRealNum].heroBattleInfo.adjutantKey, HerosBattleRewardCallback);
	}
}
