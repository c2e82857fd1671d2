/*
 * Drag behavior for a hero in the list. During step 5 of the hero tutorial, only the object named
 * "TutorialHero" can be dragged. Dropping it on a team slot sends [slot index, hero key] upward as
 * RefreshParticipationHeroes and destroys the dragged object. Any other drop calls the base
 * release to undo the drag.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIHeroesSlotDragDropItem : UIDragDropItem 
{	
	protected override void StartDragging()
	{
		// In the tutorial step, any other hero triggers the tutorial's cancel event and does not
		// start dragging.
		if(Singleton<TutorialUIManager>.instance.IsTutorial((int)TutorialUIManager.TutorialType.HERO_UI, 5))
		{
			if(name != "TutorialHero")
			{
				Singleton<TutorialUIManager>.instance.TutorialEvent15_04_01();
				return;
			}
		}

		base.StartDragging();
	}
	
	//override
	protected override void OnDragDropStart()
	{
		base.OnDragDropStart();

		GameObject target = UICamera.currentTouch.current;

		if(target != null)
		{
			NGUIHeroesItem nguiHeroesItem = target.GetComponent<NGUIHeroesItem >();
			if(nguiHeroesItem != null)
			{
				nguiHeroesItem.SetDragMode();
			}
		}
	}
	
	//override
	protected override void OnDragDropRelease(GameObject target)
	{
		if(target != null)
		{
			NGUIHeroesItem nguiHeroItem = transform.GetComponent<NGUIHeroesItem>();
			if(nguiHeroItem != null && nguiHeroItem.GetData() != null)
			{
				NGUIHeroesSlotDragDropPlace dragDrop = target.GetComponent<NGUIHeroesSlotDragDropPlace>();
				if(dragDrop != null)
				{
					// Data validate!
					List<object> list = new List<object>();
					list.Add(dragDrop.heroesOrderNumber);
					list.Add(nguiHeroItem.GetData().myCharacterKey);
					

					// The message goes up the hierarchy from the slot to the first handler found,
					// which is NGUIHeroesManager when the slot sits under it.
					dragDrop.SendMessageUpwards("RefreshParticipationHeroes", list);
					
					NGUITools.Destroy(gameObject);

					// 마스터 튜토리얼
					if(Singleton<TutorialUIManager>.instance.IsTutorial((int)TutorialUIManager.TutorialType.HERO_UI, 5))
					{
						Singleton<TutorialUIManager>.instance.TutorialEvent15_05();
					}
					return;
				}
			}
		}
		
		// 튜토리얼에서 타 캐릭터 클릭시에는 취소 처리함.
		if(Singleton<TutorialUIManager>.instance.IsTutorial((int)TutorialUIManager.TutorialType.HERO_UI, 5))
		{
			Singleton<TutorialUIManager>.instance.TutorialEvent15_04_01();
		}
		
		// Undo
		base.OnDragDropRelease(target);
	}
}
