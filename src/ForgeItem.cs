using UnityEngine;
using SimpleJSON;

/// <summary>
/// Holds one forge reward entry: count, kind and id.
/// </summary>
public class ForgeItem
{
    public int itemCnt = 0;
    public NGUIDominionMainForgeResult.EKind m_kind;
    public string m_itemKind;
    public int mID = 0;
    // The adjutant key of an ADJUTANT reward.
    public string adjutant;

    // The names the forge reply handler and the reward row use.
    public NGUIDominionMainForgeResult.EKind kind { get { return m_kind; } set { m_kind = value; } }
    public int count { get { return itemCnt; } set { itemCnt = value; } }
}
