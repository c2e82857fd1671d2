/*
 * Fills one store-room list row from the data object the list passes to OnSetItemData. The capital
 * row shows only the tax amount. A land row shows the amount, the localized land name and the
 * localized name of the adjutant found by its name key.
 */
using UnityEngine;

public class NGUIDominionMainStoreRoomItem : BaseListItem
{
    public UILabel contentLabel;

    protected NGUIDominionMainStoreRoomItemData itemData;

    private void SetInfo(NGUIDominionMainStoreRoomItemData itemData)
    {
        this.itemData = itemData;

        string adjutantName = string.Empty;

        if (itemData.bCapital)
        {
            adjutantName = string.Format(DataManager.TEXT("Collect tax {0:n0} from the capital"), itemData.nTax);
        }
        else
        {
            stAdjutantData adjutantData;
            DataManager.GetAdjutantData(itemData.strAdjutantName, out adjutantData);
            adjutantName = string.Format(DataManager.TEXT("Collect tax {0:n0} from {2} at {1}"), itemData.nTax, DataManager.TEXT(itemData.strDominionLandName), DataManager.TEXT(adjutantData.name));
        }

        contentLabel.text = adjutantName;
    }

    public override void OnSetItemData(int index, object data)
    {
        base.OnSetItemData(index, data);
        SetInfo((NGUIDominionMainStoreRoomItemData)data);
    }

    public override void OnStopedList()
    {
        base.OnStopedList();
    }
}
