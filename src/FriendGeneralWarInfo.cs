/*
 * Holds a friend's id, nickname, image, boss-open flag and hard progress; Clear puts every field
 * back to its start value, with -1 progress.
 */
using UnityEngine;

public class FriendGeneralWarInfo
{
	public bool bBossOpen;								// 보스 오픈 여부
	public string strUserID					= string.Empty;
	public string strUserNickname			= string.Empty;
	public string strUserImage				= string.Empty;
	public int nHardEpisode					= -1;				// 하드 진행도

	public void Clear()
	{
		strUserID			= string.Empty;
		strUserNickname		= string.Empty;
		bBossOpen			= false;
		strUserImage		= string.Empty;
		nHardEpisode		= -1;
	}
}
