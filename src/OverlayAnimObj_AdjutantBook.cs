using System.Collections.Generic;
using UnityEngine;

public class UIUserAdjutant
{
	public stAdjutant stAdjutant;

	public int filterLevel;

	public int filterRank;
}

public class UICard
{
	public int category;

	public stAdjutantData nAdjutantData;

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
