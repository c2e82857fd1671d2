/// <summary>
/// Row data that pairs one guild member with the click callback for that row.
/// </summary>
public class NGUIGuildDominionGiftLandItemData
{
	public delegate void OnClickGiftLandItemDelegate(NGUIGuildDominionGiftLandItemData itemData);
	public stGuildMemberData guildMemberData;
	public OnClickGiftLandItemDelegate giftLandItemDelegate = null;
}
