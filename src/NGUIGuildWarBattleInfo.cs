/*
 * Shows a two-sided guild war summary. InitGuildBattleInfo stores the player's and opponent's IDs
 * and powers, resets both panels, then requests the war state from the server behind a wait
 * screen. GetCorpsLandWarInfoCallback parses the JSON reply and fills each side's name, flag,
 * progress bars, numeric labels and lead marker. The stored IDs and powers are shared state
 * between the two calls, so the callback reads whatever the last InitGuildBattleInfo set. Slot 0
 * of uiGuild is the player's panel and slot 1 the opponent's.
 */
using UnityEngine;
using SimpleJSON;

public class NGUIGuildWarBattleInfo : UIController
{
	/// <summary>
	/// Indexes the uiGuild slots; MAX is the slot count used as the loop bound in
	/// InitGuildBattleInfo.
	/// </summary>
	public enum EGuildPosition
	{
		LEFT = 0,
		RIGHT = 1,
		MAX = 2
	}

	/// <summary>
	/// Inspector-assigned widgets for one side's panel; each widget is checked before use, so any
	/// of them may be left unset.
	/// </summary>
	[System.Serializable]
	public class GuildBattleUI
	{
		public UITexture		guildFlag;
		public UITexture		guildLead;
		public UILabel			guildName;
		public UIProgressBar	guildStateProg;
		public UIProgressBar	guildKillCountProg;
		public UIProgressBar	guildRemainMemeberProg;
		public UILabel			guildStateValue;
		public UILabel			guildKillCountValue;
		public UILabel			guildRemainMemeberValue;
	}

	/// <summary>
	/// Powers handed in by InitGuildBattleInfo; the callback uses them in place of the server's
	/// power for the squad member whose user ID matches.
	/// </summary>
	private int					myPower	= 0;
	private int					vsPower	= 0;

	public GuildBattleUI[]		uiGuild	= new GuildBattleUI[2];

	private string				myUserID	= string.Empty;
	private string				vsUserID	= string.Empty;

	public override void Awake() 
	{
		// Asks every component on this object and its children to run OnLocalize;
		// DontRequireReceiver stops objects without that method from logging an error.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Must run before the reply arrives, since the callback reads the IDs and powers stored here.
	/// Every non-null panel gets the flag for key 1, a hidden lead marker, an empty name and zeroed
	/// bars and labels, so no stale values show while the request is pending.
	/// </summary>
	public void InitGuildBattleInfo(string myID, int myPoint, string vsID, int vsPoint)
	{
		myUserID = myID;
		vsUserID = vsID;
		myPower = myPoint;
		vsPower = vsPoint;

		for (int i = 0; i < (int)EGuildPosition.MAX; ++i)
		{
			GuildBattleUI guild = uiGuild[i];
			if (guild == null)
				continue;

			stGuildFlag userFlagData;
			if (DataManager.m_GuildFlagList.TryGetValue(1, out userFlagData) == true)
			{
				if (guild.guildFlag)
				{
					guild.guildFlag.mainTexture = (Texture)MainController.dataMgr.LoadGuildImages(userFlagData.imageName);
				}
			}

			if (guild.guildLead)
				NGUITools.SetActive(guild.guildLead.gameObject, false);

			if (guild.guildName)
				guild.guildName.text = string.Empty;

			if (guild.guildStateProg)
			{
				guild.guildStateProg.value = .0f;
			}

			if (guild.guildKillCountProg)
				guild.guildKillCountProg.value = .0f;

			if (guild.guildRemainMemeberProg)
			{
				guild.guildRemainMemeberProg.value = .0f;
			}

			if (guild.guildStateValue)
				guild.guildStateValue.text = "0";

			if (guild.guildKillCountValue)
				guild.guildKillCountValue.text = "0";

			if (guild.guildRemainMemeberValue)
				guild.guildRemainMemeberValue.text = "0";
		}

		RequestGetCorpsLandWarInfo();
	}

	public void OnClickCloseButton()
	{
		Destroy(gameObject);
	}

	private void RequestGetCorpsLandWarInfo()
	{
		// The wait screen begun here is ended at the top of the callback, on both the error and
		// success paths.
		NGUIWaitScreen.Begin(true);

		// Requests the war info with argument 1; the reply is delivered to
		// GetCorpsLandWarInfoCallback.
		MainController.dataMgr.SCV_GetCorpsLandWarInfo(1, GetCorpsLandWarInfoCallback);
	}

	public void GetCorpsLandWarInfoCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();

		// On a connection error only a log line is written, and the panels keep the zeroed values
		// from InitGuildBattleInfo.
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>SCV_GetCorpsLandWarInfo : Cannot Connect to Server</color>");
			
			return;
		}

		// If the request is not done, nothing is drawn.
		if (proxy.isDone)
		{
			DataManager.DebugLog("GetCorpsLandWarInfoCallback : " + proxy.text);

			JSONNode mappage = JSON.Parse(proxy.text);

			// The numeric result field is read as a string and mapped to E_ERROR_TYPE.
			int value = int.Parse((string)mappage["result"]);

			DataManager.DebugLog("nValue : " + value);

			E_ERROR_TYPE type = (E_ERROR_TYPE)value;

			// CANNOT_START_WAR is drawn like a success; NO_CORPS_LAND_WAR_INFO shows nothing, and
			// any other code opens a network error box.
			if (type == E_ERROR_TYPE.SUCCESS ||
				type == E_ERROR_TYPE.CANNOT_START_WAR)
			{
				if (mappage["corpsLandWar"] != null)
				{
					JSONNode node = mappage["corpsLandWar"];

					GuildBattleUI myGuildUI = uiGuild[0];
					GuildBattleUI vsGuildUI = uiGuild[1];

					string myCorpsName = string.Empty;
					string vsCorpsName = string.Empty;

					if (node["corpsName"] != null)
					{
						myCorpsName = (string)node["corpsName"];
					}

					if (node["vsCorpsName"] != null)
					{
						vsCorpsName = (string)node["vsCorpsName"];
					}

					if (myGuildUI.guildName != null)
					{
						myGuildUI.guildName.text = myCorpsName;
					}

					if (vsGuildUI.guildName != null)
					{
						vsGuildUI.guildName.text = vsCorpsName;
					}

					// A missing image field leaves key 0; the flag changes only if the flag list
					// has that key, otherwise the flag set during init remains.
					int myImage = 0;
					int vsImage = 0;

					if (node["corpsImage"] != null)
					{
						myImage = node["corpsImage"].AsInt;
					}

					if (node["vsCorpsImage"] != null)
					{
						vsImage = node["vsCorpsImage"].AsInt;
					}

					stGuildFlag userFlagData;
					if (DataManager.m_GuildFlagList.TryGetValue(myImage, out userFlagData) == true
					    && uiGuild[0].guildFlag != null)
					{
						myGuildUI.guildFlag.mainTexture = (Texture)MainController.dataMgr.LoadGuildImages(userFlagData.imageName);
					}

					stGuildFlag userFlagData2;
					if (DataManager.m_GuildFlagList.TryGetValue(vsImage, out userFlagData2) == true
					    && uiGuild[1].guildFlag != null)
					{
						vsGuildUI.guildFlag.mainTexture = (Texture)MainController.dataMgr.LoadGuildImages(userFlagData2.imageName);
					}

					int myKillCount = 0,
					    vsKillCount = 0;
					// Starting soldier totals default to 100 when the reply omits them.
					int myMaxPower = 100, vsMaxPower = 100;
					int myTotalBattlePower = 0, vsTotalBattlePower = 0;
					int nMySquadCount = 0, nMyDieSquadCount = 0;
					int nVsSquadCount = 0, nVsDieSquadCount = 0;

					if (node["initMySumSoldiers"] != null)
						myMaxPower = node["initMySumSoldiers"].AsInt;

					if (node["initVSSumSoldiers"] != null)
						vsMaxPower = node["initVSSumSoldiers"].AsInt;

					// MySquad is an array of arrays of members; a null inner array ends the whole
					// scan, not just that group.
					if (node["MySquad"] != null)
					{
						JSONArray mySquadArray = (JSONArray)node["MySquad"];

						if (mySquadArray != null)
						{
							for (int i = 0; i < mySquadArray.Count; ++i)
							{
								JSONArray mySquadArray2 = (JSONArray)mySquadArray[i];

								if (mySquadArray2 == null) break;

								for (int j = 0; j < mySquadArray2.Count; ++j)
								{
									JSONNode node2 = mySquadArray2[j];

									if (node2 != null)
									{
										stSquadMember data = new stSquadMember();
										data.Parse(node2);

										// The player's own entry uses the power passed to
										// InitGuildBattleInfo instead of the parsed value.
										if (myUserID.Equals(data.userID))
										{
											data.power = myPower;
										}

										nMySquadCount++;

										// Counts members whose power is above zero; zero-power
										// members add only to nMySquadCount.
										if (data.power > 0)
											nMyDieSquadCount++;

										myTotalBattlePower += data.power;
									}
								}
							}
						}
					}

					// Same scan for the opponent, with vsUserID and vsPower overriding the
					// matching member.
					if (node["OtherSquad"] != null)
					{
						JSONArray mySquadArray = (JSONArray)node["OtherSquad"];

						if (mySquadArray != null)
						{
							for (int i = 0; i < mySquadArray.Count; ++i)
							{
								JSONArray mySquadArray2 = (JSONArray)mySquadArray[i];

								if (mySquadArray2 == null) break;

								for (int j = 0; j < mySquadArray2.Count; ++j)
								{
									JSONNode node2 = mySquadArray2[j];

									if (node2 != null)
									{
										stSquadMember data = new stSquadMember();
										data.Parse(node2);

										if (vsUserID.Equals(data.userID))
										{
											data.power = vsPower;
										}

										nVsSquadCount++;

										if (data.power > 0)
											nVsDieSquadCount++;

										vsTotalBattlePower += data.power;
									}
								}
							}
						}
					}

					// Each side's kill count is what the other side lost from its starting total.
					// Example: vsMaxPower 1000 and vsTotalBattlePower 600 give myKillCount 400.
					myKillCount = vsMaxPower - vsTotalBattlePower;
					vsKillCount = myMaxPower - myTotalBattlePower;

					// Each ratio is guarded against a zero divisor. With myTotalBattlePower 600
					// and myMaxPower 1000 the state bar is 0.6 and the label reads 600/1,000 under
					// a comma-grouping culture, since {0:n0} adds group separators and drops
					// decimals.
					if (myGuildUI.guildStateProg != null)
						myGuildUI.guildStateProg.value = myMaxPower == 0 ? .0f : (float)myTotalBattlePower / (float)myMaxPower;

					if (myGuildUI.guildKillCountProg != null)
						myGuildUI.guildKillCountProg.value = vsMaxPower == 0 ? .0f : (float)myKillCount / (float)vsMaxPower;

					// Share of squad members with positive power; 3 of 4 gives 0.75.
					if (myGuildUI.guildRemainMemeberProg != null)
						myGuildUI.guildRemainMemeberProg.value = nMySquadCount == 0 ? .0f : (float)nMyDieSquadCount / (float)nMySquadCount;
					
					if (myGuildUI.guildStateValue != null)
						myGuildUI.guildStateValue.text = string.Format("{0:n0}/{1:n0}", myTotalBattlePower, myMaxPower);

					if (myGuildUI.guildKillCountValue != null)
						myGuildUI.guildKillCountValue.text = string.Format("{0:n0}", myKillCount);

					if (myGuildUI.guildRemainMemeberValue)
						myGuildUI.guildRemainMemeberValue.text = string.Format("{0:n0}", nMyDieSquadCount);

					// The opponent's bars mirror the player's, with the roles of the two starting
					// totals swapped.
					if (vsGuildUI.guildStateProg != null)
						vsGuildUI.guildStateProg.value = vsMaxPower == 0 ? .0f : (float)vsTotalBattlePower / (float)vsMaxPower;

					if (vsGuildUI.guildKillCountProg != null)
						vsGuildUI.guildKillCountProg.value = myMaxPower == 0 ? .0f : (float)vsKillCount / (float)myMaxPower;

					if (vsGuildUI.guildRemainMemeberProg != null)
						vsGuildUI.guildRemainMemeberProg.value = nVsSquadCount == 0 ? .0f : (float)nVsDieSquadCount / (float)nVsSquadCount;

					if (vsGuildUI.guildStateValue != null)
						vsGuildUI.guildStateValue.text = string.Format("{0:n0}/{1:n0}", vsTotalBattlePower, vsMaxPower);
					
					if (vsGuildUI.guildKillCountValue != null)
						vsGuildUI.guildKillCountValue.text = string.Format("{0:n0}", vsKillCount);
					
					if (vsGuildUI.guildRemainMemeberValue != null)
						vsGuildUI.guildRemainMemeberValue.text = string.Format("{0:n0}", nVsDieSquadCount);

					// The lead marker shows only on the side with the strictly larger remaining
					// total; a tie hides both.
					if (myTotalBattlePower > vsTotalBattlePower)
					{
						if (myGuildUI.guildLead != null)
							myGuildUI.guildLead.gameObject.SetActive(true);

						if (vsGuildUI.guildLead != null)
							vsGuildUI.guildLead.gameObject.SetActive(false);
					}
					else if (myTotalBattlePower < vsTotalBattlePower)
					{
						if (myGuildUI.guildLead != null)
							myGuildUI.guildLead.gameObject.SetActive(false);

						if (vsGuildUI.guildLead != null)
							vsGuildUI.guildLead.gameObject.SetActive(true);
					}
					else
					{
						if (myGuildUI.guildLead != null)
							myGuildUI.guildLead.gameObject.SetActive(false);

						if (vsGuildUI.guildLead != null)
							vsGuildUI.guildLead.gameObject.SetActive(false);
					}
				}
			}
			else if (type != E_ERROR_TYPE.NO_CORPS_LAND_WAR_INFO)
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(type);
			}
		}
	}
}
