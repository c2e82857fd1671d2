/*
 * Holds one guild record for a list item, along with its detail and info click callbacks. The
 * three ref properties return the data field itself, and onClickButton aliases
 * OnClickDetailCallback.
 */
using UnityEngine;
using SimpleJSON;

public class NGUIGuildDetailInfoData
{
    public delegate void OnClickDetailButton(NGUIGuildDetailInfoData data);
    public delegate void OnClickInfoButton(NGUIGuildDetailInfoData data);

    public stGuildData data;
    public OnClickDetailButton OnClickDetailCallback;
    public OnClickInfoButton OnClickInfoCallback;

    public ref stGuildData m_stGuildData { get { return ref data; } }
    public ref stGuildData basicInfo { get { return ref data; } }
    public ref stGuildData sInfo { get { return ref data; } }
    public OnClickDetailButton onClickButton { get { return OnClickDetailCallback; } set { OnClickDetailCallback = value; } }
}
