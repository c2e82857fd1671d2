/// <summary>
/// Holds one list target together with its list type and the two click callbacks a row calls.
/// </summary>
public class NGUIDominionLootingListItemData
{
	public DominionLootingScene.stDominionInfo item;

	public NGUIDominionLootingListItemData.OnClickItemButton ClickEvent;

	public NGUIDominionLootingListItemData.OnClickItemButton DetailEvent;

	public NGUIDominionLootingList.EDominionListType type;

	public delegate void OnClickItemButton(NGUIDominionLootingListItemData item);
}
