/*
 * Turns drag-and-drop gestures on slots into messages sent up the parent hierarchy. Dropping one
 * slot onto another requests a slot change and an arrow reposition. Releasing a press over
 * anything other than a drop zone asks for this slot to be removed.
 */
using UnityEngine;

public class NGUIAdjutantSelectDropZone : MonoBehaviour
{
    public void OnDrop( GameObject go )
    {
        NGUIAdjutantSlot dragNslot = go.GetComponent<NGUIAdjutantSlot>();
        if (dragNslot != null)
        {
            NGUIAdjutantSlot dropSlot = gameObject.GetComponent<NGUIAdjutantSlot>();
            if(dropSlot != null)
            {
                string slotUpdate = string.Empty;
                // Dragging slot "A" onto slot "B" gives "A/B".
                slotUpdate = dragNslot.slotName + "/" + dropSlot.slotName;
                SendMessageUpwards("ChangeSlot", slotUpdate);            
                SendMessageUpwards("RePositionMyArrow");
            }
        }
    }

    void OnPress(bool pressed)
    {
        DataManager.DebugLog("pressed");
        if (!pressed)
        {
            Collider hitObject = UICamera.lastHit.collider;
            // Releasing over another drop zone sends no message from here.
            if (hitObject != null && hitObject.GetComponent<NGUIAdjutantSelectDropZone>() != null) {
            }
            else
            {                   
                NGUIAdjutantSlot slot = gameObject.GetComponent<NGUIAdjutantSlot>();
                SendMessageUpwards("RemoveSlotContainer", slot.slotName);
                
            }
        }
    }
}
