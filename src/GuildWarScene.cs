using System;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

public class GuildWarScene : UIController
{
	[Serializable]
	public class NGUIWidget
	{
		public UIRoot uiRoot;
		public GameObject rankPrefab;
		public GameObject detailInfoPrefab;
		public GameObject guildWarRewardPrefab;
		public GameObject guildWarFieldPrefab;
		public UIButton readyButton;
		public UILabel readyLabel;
	}

	public GuildWarScene.NGUIWidget eid;

	public NGUIGuildRankMode ࢁ;

	private NGUIGuildWarTroopsHeroSelect troopsHeroSelect;

	// Guild Battle Period
	DateTime GuildWarReadyBegin;
	DateTime GuildWarReadyEnd;
	DateTime GuildWarOpenBegin;
	DateTime GuildWarOpenEnd;

	private Stack<TKPopup> popupStack = new Stack<TKPopup>();

	// Use this for initialization
	public override void Awake ()
	{
		m_eSceneType = E_SCENE.eSCENE_ADJUTENT_PVP;

		GameObject gameObject = NGUITools.AddChild(eid.uiRoot.gameObject, eid.rankPrefab);
		ࢁ = gameObject.GetComponent<NGUIGuildRankMode>();
		ࢁ.SetScene(this);

		InitLocalize();
	}

	// Use this for initialization
	void Start ()
	{
		eid.detailInfoPrefab = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_GuildDetailInfo");
        eid.guildWarRewardPrefab = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_GuildWarReward");

        GuildWarReadyBegin = DataManager.m_GuildWarTimeTable["ReadyCorpswar"].week_start_time;
        GuildWarReadyEnd = DataManager.m_GuildWarTimeTable["ReadyCorpswar"].week_end_time;
        GuildWarOpenBegin = DataManager.m_GuildWarTimeTable["BeginCorpswar"].week_start_time;
        GuildWarOpenEnd = DataManager.m_GuildWarTimeTable["BeginCorpswar"].week_end_time;
    }

	// Update is called once per frame
	void Update ()
	{
		if (!NGUIWaitScreen.IsWait () && Input.GetKeyDown (KeyCode.Escape)) {
			// 게임 중에는 ESC 금지!
            if (childController != null && childController.GetSceneType() == E_SCENE.eSCENE_GUILDWARFIELD)
            {
                return;
            }

            if (popupStack.Count > 0) {
				OnPopupClose ();
			} else {
				OnClickBackButton (null);
			}
		}

		if (DataManager.dtNow > GuildWarReadyBegin && DataManager.dtNow < GuildWarReadyEnd)
		{
            // 준비 상태
            if (eid.readyLabel != null)
            {
                eid.readyLabel.text = DataManager.TEXT("GuildWar Ready");
            }
        }
		else if (DataManager.dtNow > GuildWarOpenBegin && DataManager.dtNow < GuildWarOpenEnd)
		{
            // 입장 가능
            if (eid.readyLabel != null)
            {
                eid.readyLabel.text = DataManager.TEXT("GuildWar Enter");
            }

            if (eid.readyButton != null)
            {
                eid.readyButton.enabled = true;
            }
        }
		else
		{
            // 대기 상태
            if (eid.readyLabel != null)
            {
                eid.readyLabel.text = DataManager.TEXT("GuildWar Wait");
            }
        }
	}

	public override void SetInfo(int eVALUE)
	{
		if (eVALUE == -701)
		{
			OnClickReady(null);
		}
	}

	public override bool ReturnPrevScene()
	{
		if (childController != null)
		{
			UIController luiController = childController.GetComponent<UIController>();
			if (luiController && luiController.GetSceneType() == E_SCENE.eSCENE_GUILDWARFIELD)
			{
				NGUITools.SetActive(eid.uiRoot.gameObject, true);
				UnityEngine.Object.Destroy(childController.gameObject);
                
                if (NGUITopContainer.ms_cInstance != null)
                {
                    NGUITopContainer.ms_cInstance.SetMode(NGUITopContainer.EMode.DEFAULT);
                }

                return true;
			}
		}
		return false;
	}

	public void OnClickBackButton (GameObject sender)
	{
		if (parentController == null || !parentController.ReturnPrevScene ())
		{
			NextScene(E_SCENE.eSCENE_LOBBY, 0);
		}
	}

	public void OnClickGuildWarReward ()
	{
        if (eid.guildWarRewardPrefab != null)
        {
            NGUIGuildWarReward guildWarReward = NGUITools.AddChild(eid.uiRoot.gameObject, eid.guildWarRewardPrefab).GetComponent<NGUIGuildWarReward>();
            guildWarReward._btnDelegate = (OnPopupClose);
            popupStack.Push(guildWarReward);
        }
	}

	public void OnClickTroopSetting ()
	{
		DataManager.DebugLog ("OnClickTroopSetting");

		GameObject gameObject = MainController.dataMgr.LoadNGUIPrefab ("NGUI_PRF_GuildWarTroopsHeroSelect");
		GameObject child = NGUITools.AddChild (eid.uiRoot.gameObject, gameObject);
		troopsHeroSelect = child.GetComponent<NGUIGuildWarTroopsHeroSelect> ();
	}

	public void OnClickReady (GameObject sender)
	{
		DataManager.DebugLog ("OnClickReady");
		RunOverlapScene(eid.guildWarFieldPrefab);
	}

	public void onGuildDetailInfo(NGUIGuildDetailInfoData data)
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_OtherGuildDetailInfo(data.data.guildId, new DataManager.HttpCallback (RequestGuildDetailCallback));
	}

	private void RequestGuildDetailCallback(WWWProxy proxy){
		NGUIWaitScreen.End ();

		if (proxy.error != null) {
			DataManager.DebugLog("<color=red>RequestGuildDetailCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone) {
			DataManager.DebugLog ("RequestGuildDetailCallback : " + proxy.text);
			
			JSONNode root = SimpleJSON.JSON.Parse(proxy.text);
			int nValue = int.Parse ((string) root ["result"]);
			DataManager.DebugLog ("nValue : "+nValue);
			
			E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;
			if (eError == E_ERROR_TYPE.SUCCESS) {
				// 정상
                JSONNode data = root["data"];
                if ((data != null) && (eid.detailInfoPrefab != null))
                {
                    NGUIGuildDetailInfo obj = NGUITools.AddChild(eid.uiRoot.gameObject, eid.detailInfoPrefab).GetComponent<NGUIGuildDetailInfo>();
                    stGuildData info = new stGuildData();
                    info.Init();
                    info.ParseSCV(data, true);
                    obj.SetDetailInfo(info);
                    obj._btnDelegate = (OnPopupClose);
                    popupStack.Push(obj);
                }
			} else {
				NGUIMessageBox.CreateMessageBoxForNetworkError(eError, null, null, null);
			}
		}
	}

	private void OnPopupClose()
	{
		if (popupStack.Count > 0)
		{
			TKPopup popupSafe = popupStack.Pop();
			if (popupSafe != null)
			{
				Destroy(popupSafe.gameObject);
			}
			DataManager.DebugLog("GuildScene:New Popup Close!");
		}
	}

	protected void RunOverlapScene(GameObject prefab)
	{
		childController = NGUITools.AddChild(base.gameObject, prefab).GetComponent<UIController>();
		childController.parentController = this;
		NGUITools.SetActive(eid.uiRoot.gameObject, false);
	}
}
