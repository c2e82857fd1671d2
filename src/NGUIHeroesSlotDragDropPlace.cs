/*
 * A numbered team slot. On first use it creates an NGUIHeroesSlot card from the prefab and then
 * forwards display calls to it. heroesOrderNumber is the index the drag handlers report.
 */
using UnityEngine;

public class NGUIHeroesSlotDragDropPlace : MonoBehaviour 
{		
	public int heroesOrderNumber = 0;
	public GameObject heroesSlotPrefab;
	public UIWidget heroesSlotPlace;
	
	[SerializeField]protected NGUIHeroesSlot nguiHeroesSlot = null;
	
	public void SetInfo(stCharacter character , bool force = true)
	{
		// Initialize!
		if(nguiHeroesSlot == null)
		{
			GameObject heroesSlotObject = NGUITools.AddChild(heroesSlotPlace.gameObject, heroesSlotPrefab);
			nguiHeroesSlot = heroesSlotObject.GetComponent<NGUIHeroesSlot>();
		}
		
		nguiHeroesSlot.SetInfo(character);
		
		// The state marker is hidden after the card fills in, because the card would otherwise
		// show "Mounting" for saved team members.
		nguiHeroesSlot.SetOrderNumber(heroesOrderNumber);
		nguiHeroesSlot.EnableState(false);
	}
	
	public void TroopWarStyle()
	{
		nguiHeroesSlot.TroopWarStyle();
	}
	
	public void CorpsType()
	{
		nguiHeroesSlot.CorpsType();
	}
	
	public void SetDragMode()
	{
		if(nguiHeroesSlot != null)
		{
			nguiHeroesSlot.SetDragMode();
		}
	}
	
	/// <summary>
	/// Works only after SetInfo has created the card.
	/// </summary>
	public bool IsEmpty()
	{
		return nguiHeroesSlot.IsEmpty();
	}
}
