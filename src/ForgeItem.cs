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
}
