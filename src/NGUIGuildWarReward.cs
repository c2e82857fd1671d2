/*
 * Fills the guild war reward popup when it starts: localized titles and descriptions, three
 * battle-result icons, a grid of daily rewards and a grid of season rank rewards. Each grid item
 * is built from a prefab and filled from DataManager tables. A coroutine downloads the special
 * reward image alongside this and puts it on specialTexture once it arrives. Tab changes are read
 * through NGUI's toggle group, and closing destroys the popup object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NGUIGuildWarReward : TKPopup
{
	/// <summary>
	/// Toggle group id that the tabs share; OnChangeTab asks for the active toggle of this group.
	/// </summary>
	private const int BtnNo				= 21;
	private const string baseUrl        = "http://assets.example/Event/";

	public UIToggle[] toggles;
	protected UIToggle lastActiveTab;
	public UIGrid dailyRewardGrid;
	public UILabel bottomDescLabel;

	public UIGrid seasonRewardGrid;
	public UITexture specialTexture;
	private Texture2D sssnRewardTex;
	//Season RankReward
	public UILabel seasonRewardTitleLabel;
	public UILabel seasonRewardDescLabel;

	/// <summary>
	/// Index 0, 1 and 2 hold victory, draw and defeat, in that order, as Start fills them.
	/// </summary>
	public UITexture[] iconTextures		= new UITexture[3];
	public UILabel[]   iconTitleLables	= new UILabel[3];
	public UILabel[]   iconDescLables	= new UILabel[3];

	// Use this for initialization
	void Start ()
	{
		StartCoroutine(LoadTexture());

		// Season RankReward.
		seasonRewardTitleLabel.text = DataManager.TEXT ("SeasonRewardTitle");
		seasonRewardDescLabel.text = DataManager.TEXT ("SeasonRewardDesc");

		//전투결과 보상 텍스쳐, 텍스트.
		iconTextures [0].mainTexture = Resources.Load ("Images/UI/New/UI_Battle_Mandate_Victory") as Texture2D;
		iconTextures [1].mainTexture = Resources.Load ("Images/UI/New/UI_Battle_Mandate_Draw") as Texture2D;
		iconTextures [2].mainTexture = Resources.Load ("Images/UI/New/UI_Battle_Mandate_Defeat") as Texture2D;
		iconTitleLables [0].text = DataManager.TEXT ("VictoryRewardTitle");
		iconTitleLables [1].text = DataManager.TEXT ("DrowRewardTitle");
		iconTitleLables [2].text = DataManager.TEXT ("DefeatRewardTitle");

		iconDescLables [0].text = DataManager.TEXT ("VictoryRewardDesc");
		iconDescLables [1].text = DataManager.TEXT ("DrowRewardDesc");
		iconDescLables [2].text = DataManager.TEXT ("DefeatRewardDesc");

		bottomDescLabel.text = DataManager.TEXT ("CorpsWarDailyRewarDesc");
		
		GameObject itemPrefab = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_AttendEvent_Reward_Item");
		// If the prefab or the grid is missing, no daily rewards are shown.
		if(itemPrefab != null && dailyRewardGrid != null)
		{
			// One child per daily reward entry, in list order; Reposition then lays out the grid
			// once, after all children are added.
			for(int i = 0; i < DataManager.m_GuildWarDailyRewardList.Count; i++)
			{
				GameObject item = NGUITools.AddChild(dailyRewardGrid.gameObject, itemPrefab);
				if(item != null)
				{
					NGUIAttendEventRewardItem itemScript = item.GetComponent<NGUIAttendEventRewardItem>();
					if(itemScript != null)
					{
						itemScript.SetInfo(DataManager.m_GuildWarDailyRewardList[i].szJobName, DataManager.m_GuildWarDailyRewardList[i].ushValue, 0);
						itemScript.EnableBG(false);
					}
				}	
			}

			dailyRewardGrid.Reposition();
		}

		// SeasonReward.
		GameObject seasonPrefab = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_GuildWarRankRewardItem");
		if(seasonPrefab != null)
		{
			// One season item for each entry in the ranking reward table, in the order its Values
			// enumerate.
			foreach(stRankingReward stRank in DataManager._rankingRewardTable.Values)
			{
				GameObject item = NGUITools.AddChild (seasonRewardGrid.gameObject, seasonPrefab);
				NGUI_GuildWarRewarRankItem seasonRewardItem = item.GetComponent<NGUI_GuildWarRewarRankItem>();
				seasonRewardItem.SetInfo(stRank);
			}
		}
	}

	IEnumerator LoadTexture()
	{
		WWW www = new WWW (baseUrl + "SSSPackage.jpg");
		www.threadPriority = ThreadPriority.Low;
		yield return www;
		// The texture starts at the widget's size; LoadImageIntoTexture then replaces its contents
		// with the downloaded image.
		sssnRewardTex = new Texture2D(specialTexture.width, specialTexture.height  ,TextureFormat.ARGB32,false, true);
		www.LoadImageIntoTexture(sssnRewardTex);
		if(sssnRewardTex != null && specialTexture != null)
		{
			specialTexture.mainTexture = sssnRewardTex;
		}
		// Once the image is on the widget, the request is disposed and the field cleared; the
		// widget keeps its own reference to the texture.
		www.Dispose();
		www = null;
		sssnRewardTex = null;
	}

	void OnChangeTab(){
		// Acts only when a toggle event is current and the active tab differs from lastActiveTab;
		// only the SpecialReward tab changes anything.
		if(UIToggle.current != null){
			UIToggle curToggle = UIToggle.GetActiveToggle(BtnNo);
			if(curToggle != lastActiveTab){
				switch(curToggle.name){
				case "DailyReward":{
					}break;
				case "SeasonReward":{
					}break;
				case "SpecialReward":{
						if(sssnRewardTex != null)
							specialTexture.mainTexture = sssnRewardTex;
					}break;
				}
			}
		}
	}

	public void OnClickClose(){
		// Closing destroys the whole popup object.
		Destroy (this.gameObject);
	}
}
