/*
 * Drag behavior for a filled team slot. Empty slots cannot be dragged. On release it sends [from
 * index, to index] upward as SwapParticipationHeroes; the to index is -1 when the drop target is
 * not a slot, which takes the hero off the team. A drop on the same slot, or on nothing, calls the
 * base release to undo the drag.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIHeroesSlotPlaceDragDropItem : UIDragDropItem
{
	protected override void StartDragging()
	{
		NGUIHeroesSlotDragDropPlace dragDrop = transform.GetComponent<NGUIHeroesSlotDragDropPlace>();
		
		if(dragDrop.IsEmpty())
		{
			// skip drag
			return;
		}
		
		base.StartDragging();
	}
	
	protected override void OnDragDropStart()
	{
		base.OnDragDropStart();
		
		GameObject target = UICamera.currentTouch.current;
		
		if(target != null)
		{
			NGUIHeroesSlotDragDropPlace dragDrop = target.GetComponent<NGUIHeroesSlotDragDropPlace>();
			if(dragDrop != null)
			{
				dragDrop.SetDragMode();
			}
		}
	}
	
	protected override void OnDragDropRelease(GameObject target)
	{
		if(target != null)
		{
			NGUIHeroesSlotDragDropPlace fromDragDrop = transform.GetComponent<NGUIHeroesSlotDragDropPlace>();
			
			if(fromDragDrop != null)
			{
				NGUIHeroesSlotDragDropPlace toDragDrop = target.GetComponent<NGUIHeroesSlotDragDropPlace>();
				
				int fromOrderNumber = fromDragDrop.heroesOrderNumber;
				int toOrderNumber = ((toDragDrop != null) ? toDragDrop.heroesOrderNumber : -1);
				
				if(fromOrderNumber != toOrderNumber)
				{
					// Data validate!
					List<object> list = new List<object>();
					list.Add(fromOrderNumber);
					list.Add(toOrderNumber);
					
					// DontRequireReceiver means no error is raised if nothing above the target
					// handles the message.
					target.SendMessageUpwards("SwapParticipationHeroes", list, SendMessageOptions.DontRequireReceiver);
					
					NGUITools.Destroy(gameObject);
					return;
				}
			}
		}
		
		// Undo
		base.OnDragDropRelease(target);
	}
}
