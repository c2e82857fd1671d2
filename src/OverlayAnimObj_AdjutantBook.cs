using System.Collections.Generic;
using UnityEngine;

public class UIUserAdjutant
{
	public stAdjutant stAdjutant;

	public stAdjutant mStageAdjutant { get { return stAdjutant; } set { stAdjutant = value; } }

	public int Confirm;		// the server's "confirm": 0 until the player has seen this adjutant in the book

	public int GetReward;	// the server's "getReward": 0 until the book reward is taken

	public int filterLevel;

	public int filterRank;
}

public class UICard
{
	public int category;

	public stAdjutantData nAdjutantData;

	public stAdjutantData AdjutantData { get { return nAdjutantData; } set { nAdjutantData = value; } }

	public int Data;		// the level shown on the card

	public int Owned;		// how many of this adjutant the player owns

	public int Confirm = 1;	// 0 while the owned adjutant is still unseen in the book

	public int filterLevel = 1;

	public int filterRank = 1;
}

public class EpisodeAbjutant
{
	public int iSaveTerm;

	public int iTerm;

	public int iNotifyNewCheck;

	public AdjutantEpisodeTabUI AdjutantTabUI;

	public List<UICard> stAdjutantDataList = new List<UICard>();

	public List<UICard> EpisodeList { get { return stAdjutantDataList; } set { stAdjutantDataList = value; } }

	public int EpisodeIndex;			// the episode's number; special episodes count from 10000

	public int OwnAdjutantCount;		// cards of this episode the player owns

	public int SpecialNotiStatus = 1;	// 0 while a special episode has something unseen

	public int specialNotiAvailable;	// owned cards of a special episode whose reward is not taken

	public int iNotifyShotCheck = 1;

	public int iNotifyNewCount = 1;

	public void SetTabUI(GameObject EpisodeTab)
	{
		// The tab must be bound here before SetiNotifyNewCheck or EpisodeTabCheck runs, since both
		// reach through AdjutantTabUI.
		AdjutantTabUI = EpisodeTab.GetComponent<AdjutantEpisodeTabUI>();
	}

	/// <summary>
	/// The notify marker shows only when the count is exactly 0. iNotifyShotCheck mirrors this
	/// inversely: 0 means the marker is shown, 1 means it is hidden.
	/// </summary>
	public void EpisodeTabCheck()
	{
		if (iNotifyNewCount == 0)
		{
			iNotifyShotCheck = 0;
			AdjutantTabUI.EpisodeTabNotify.gameObject.SetActive(true);
		}
		else
		{
			iNotifyShotCheck = 1;
			AdjutantTabUI.EpisodeTabNotify.gameObject.SetActive(false);
		}
	}

	public int GetNotifyCheck()
	{
		return iNotifyShotCheck;
	}

	/// <summary>
	/// Storing the count refreshes the tab marker straight away, so callers need no separate
	/// refresh.
	/// </summary>
	public void SetiNotifyNewCheck(int iCount)
	{
		iNotifyNewCount = iCount;
		EpisodeTabCheck();
	}

	public void SetNameLabel(string EpisodeName)
	{
		AdjutantTabUI.EpisodeActiveLabel.text = EpisodeName;
		AdjutantTabUI.EpisodeLabel.text = EpisodeName;
	}
}
