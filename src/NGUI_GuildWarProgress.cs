/*
 * Two-team war progress popup: Init fills index 0 of each widget array with the player's guild and
 * index 1 with the enemy's. OnRefresh fills the scroll list of individual results, and
 * ProgressListCallback reads a reply in the same result-code form as the other guild war handlers.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class NGUI_GuildWarProgress : MonoBehaviour
{
	public enum ETeam
	{
		A,
		B,
	}
	
	public AdvenceListContent scrollview;
	/// <summary>
	/// Each widget array is indexed by side: 0 for the own guild, 1 for the enemy.
	/// </summary>
	public UITexture[] flagTextures = new UITexture[2];
	public UILabel[] guildNameLabels = new UILabel[2];
	public UIProgressBar[] progressBars = new UIProgressBar[2];
	public UILabel[] progressValueLabels = new UILabel[2];

	private void Awake()
	{
		// Lets every child with an OnLocalize handler update its text when the popup is created.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public void Init(stSimpleGuildInfo ownGuild, stSimpleGuildInfo emeyGuild)
	{
		stGuildFlag guildFlag;
		// A guild missing from m_GuildFlagList keeps the flag texture the prefab already has.
		if(DataManager.m_GuildFlagList.TryGetValue(ownGuild.nGuildIndex, out guildFlag))
		{
			flagTextures[0].mainTexture = MainController.dataMgr.LoadGuildImages(guildFlag.sImageResourceName);
		}
		if(DataManager.m_GuildFlagList.TryGetValue(emeyGuild.nGuildIndex, out guildFlag))
		{
			flagTextures[1].mainTexture = MainController.dataMgr.LoadGuildImages(guildFlag.sImageResourceName);
		}

		guildNameLabels[0].text = ownGuild.sGuildName;
		guildNameLabels[1].text = emeyGuild.sGuildName;

		// The label shows the used count (max − remain) while the bar shows the remaining
		// fraction: max 10 and remain 4 give label 6 and bar 0.4.
		progressValueLabels[0].text = (ownGuild.nMaxNum - ownGuild.nRemain).ToString();
		progressValueLabels[1].text = (emeyGuild.nMaxNum - emeyGuild.nRemain).ToString();

		progressBars[0].value = (float)ownGuild.nRemain / (float)ownGuild.nMaxNum;
		progressBars[1].value = (float)emeyGuild.nRemain / (float)emeyGuild.nMaxNum;
	}

	public void OnClose()
	{
		// Destroys the whole popup object, children included.
		GameObject.Destroy(this.gameObject);
	}

	public void OnRefresh()
	{
		OnLoadProgressList();
	}

	private void OnLoadProgressList()
	{
		List<object> list = new List<object>();

		for(int i = 0; i < 100; ++i)
		{
			stGuildWarProgressData data = new stGuildWarProgressData();
			data.nIndex = i;
			
			data.sGuildName = "asdasd_" + i.ToString();
			data.sNicname = "poiui_" + i.ToString();
			data.bVictory = (UnityEngine.Random.Range(0,2) == 1) && true;
			
			list.Add(data);
		}

		scrollview.setData(list, false, true);
	}

	private void ProgressListCallback(WWWProxy resp)
	{
		// The wait screen ends before any check, so an error reply still clears it.
		NGUIWaitScreen.End();
		
		if(resp.error != null)
		{
			DataManager.DebugLog("<color=red>ProgressListCallback : Cannot Connect to Server</color>");
			return;
		}
		else if(resp.isDone == true)
		{
			DataManager.DebugLog("ProgressListCallback : " + resp.text);
			JSONNode node = JSON.Parse(resp.text);
			
			int result = int.Parse((string)node["result"]);
			DataManager.DebugLog("nValue : " + result);
			E_ERROR_TYPE nError = (E_ERROR_TYPE)result;
			
			if( nError == E_ERROR_TYPE.SUCCESS )
			{
				List<object> list = new List<object>();

				scrollview.setData(list, false, true);

			}
		}
	}
}
