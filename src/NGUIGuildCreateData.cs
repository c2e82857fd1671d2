/*
 * Pairs one guild flag record with the callback run when it's clicked.
 */
using UnityEngine;
using SimpleJSON;

public class NGUIGuildCreateData
{
    public delegate void OnClickFlag(NGUIGuildCreateData data);

    public stGuildFlag data;
    public OnClickFlag OnClickFlagCallback;
}
