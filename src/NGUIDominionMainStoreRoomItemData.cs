/*
 * Holds one store-room row: capital flag, tax, adjutant and land names.
 */
using UnityEngine;

public class NGUIDominionMainStoreRoomItemData
{
    public bool bCapital;
    public int nTax;
    public string strAdjutantName;
    public string strDominionLandName;
}
