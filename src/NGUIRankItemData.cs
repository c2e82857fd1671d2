/*
 * Plain row record that NGUIRank.SetRankList fills from server rank entries.
 */
using UnityEngine;

public class NGUIRankItemData
{
    public EBattleMode eMode;

    public int nRanking;
    public string strProfileURL;
    public string strName;
    public int nBestRank;
    public int nLootCount;
    public int strPoint;
}
