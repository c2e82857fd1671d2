/// <summary>
/// Row payload for NGUIDominionMainAuctionItem: the adjutant record, its gold price, and the buy
/// and view callbacks the row invokes.
/// </summary>
public class NGUIDominionMainAuctionItemData
{
    public NGUIDominionMainAuctionItemData.OnClickBuyButton onClickBuy;
    public NGUIDominionMainAuctionItemData.OnClickViewButton onClickView;
    public stAdjutantData _data;
    public int gold;

    public delegate void OnClickViewButton(string NO);

    public delegate void OnClickBuyButton(NGUIDominionMainAuctionItemData data);
}
