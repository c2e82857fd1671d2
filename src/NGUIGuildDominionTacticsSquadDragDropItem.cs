/*
 * Drag handle for a squad list item: when it is released on a surface, it finds the target list
 * type and asks the item to move there.
 */
using UnityEngine;

public class NGUIGuildDominionTacticsSquadDragDropItem: UIDragDropItem {
    public NGUIGuildDominionTacticsSquadItem squadItem = null;

    protected override void Start() {
        base.Start();
    }

    /// <summary>
    /// Copies the dragged squad item reference onto the generic event handler's matching component,
    /// if it has one, so that component also refers to the item being dragged.
    /// </summary>
    protected override void StartDragging() {
        base.StartDragging();
        if (UICamera.genericEventHandler != null && squadItem != null) {
            NGUIGuildDominionTacticsSquadDragDropItem genericEventDragDropItem = UICamera.genericEventHandler.GetComponent<NGUIGuildDominionTacticsSquadDragDropItem>();
            if (genericEventDragDropItem != null) {
                genericEventDragDropItem.squadItem = squadItem;
            }
        }
    }

    protected override void OnDragDropStart() {
        base.OnDragDropStart();
    }

    protected override void OnDragDropRelease(GameObject surface) {
        base.OnDragDropRelease(surface);
        if (surface != null) {
            NGUIGuildDominionTacticsSquadItem item = squadItem; // drop 되는 아이템
            // The target list comes from a drop place component on the surface; an item component
            // on the surface's parent, when present, overrides it with that item's list type.
            NGUIGuildDominionTacticsSquadDragDropPlace dragDropPlaceType = surface.GetComponent<NGUIGuildDominionTacticsSquadDragDropPlace>();
            NGUIGuildDominionTacticsSquadItem dstItem = null; // swapping 할 아이템이 없으면 null
            if (surface.transform.parent != null) {
                dstItem = surface.transform.parent.GetComponent<NGUIGuildDominionTacticsSquadItem>();
            }

            NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType itemType = NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType.NONE;
            NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType placeType = NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType.NONE;

            if(item != null) {
                itemType = item.GetSquadData().placeType;
            }

            if (dragDropPlaceType != null) {
                placeType = dragDropPlaceType.PlaceType;
            }

            if (dstItem != null) {
                placeType = dstItem.GetSquadData().placeType;
            }

            // 이동할 필요가 없을때
            if (itemType == placeType || itemType == NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType.NONE ||
                placeType == NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType.NONE) {
                return;
            }

            item.MoveItem(placeType);
        }
    }
}
