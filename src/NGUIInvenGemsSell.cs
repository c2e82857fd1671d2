/*
 * Runs the popup for selling a stack of gems. SetGems fills the price, currency icon and item
 * preview and starts the count at 1. The four arrow buttons move the count between 1 and the
 * item's overlap value, and each change recomputes the total and dims the buttons at a limit.
 * Selling and closing go to the NGUIInvenGemsInfo given through SetParants, which must be set
 * before either button is used.
 */
using UnityEngine;

public class NGUIInvenGemsSell : MonoBehaviour
{
	public	UILabel		LabelTitle;
	public	UITexture	gemsTexture;
	public	UILabel		LabelSellGold;
	public	UILabel		LabelgemsCountTitle;
	public	UILabel		LabelgemsCount;
	public	UILabel		LabelGainGoldTitle;
	public	UILabel		LabelGainGold;
	public	UILabel		LabelSellBtn;
	public	UIButton	BtnClose;
	
	public  UITexture	BtnTexturePre;    	
	public	UITexture	BtnTextureMaxPre;
	public	UITexture	BtnTextureNext;
	public	UITexture	BtnTextureMaxNext;
	public	UITexture	TexturePriceIcon;
	public	UITexture	TextureTotalPriceIcon;
	
	
	
	private stItem			selItem = null;
	private stItemList		itemList = default(stItemList);	
	
	private	int gemsCount = 0;
	
	private NGUIInvenEquipmentItem equipmentItem;
	/// <summary>
	/// Owner screen that receives the sell and close requests; set only through SetParants.
	/// </summary>
	private	NGUIInvenGemsInfo	parants;
	
	void Awake() {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	public void	SetParants(NGUIInvenGemsInfo rootObject)
	{
		parants = rootObject;
	}
	
	/// <summary>
	/// 보석스왑 정보 세팅
	/// </summary>
	public void	SetGems(stItem item)
	{
		selItem = item;

		// When the table lookup fails nothing is redrawn and the previous count stays.
		if(DataManager.GetItemList(selItem.nItemID, out itemList)==true)
		{
			gemsCount = 1;
			UISetting();
			ItemSetting();
		}
	}
	
	private void	UISetting()
	{
		LabelSellBtn.text = DataManager.TEXT("InvenSell_title");
		LabelTitle.text = DataManager.TEXT("invenSell_Sell");
		LabelgemsCountTitle.text = DataManager.TEXT("invenSell_SellCount");
		LabelGainGoldTitle.text = DataManager.TEXT("invenSell_SellGainGold");
		
		LabelSellGold.text = itemList.nSellMoney.ToString();

		// The currency icon is chosen by comparing the item's sell kind with the defined strings;
		// each currency has its own scale for the unit and total icons, and an unknown kind leaves
		// the icons as they were.
		if(itemList.sellkind == DataManager.GetStringDefine("GOLD"))
		{
			TexturePriceIcon.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Gold");
			TextureTotalPriceIcon.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Gold");
			TexturePriceIcon.MakePixelPerfect();
			TexturePriceIcon.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			TextureTotalPriceIcon.MakePixelPerfect();
			TextureTotalPriceIcon.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		}
		else if(itemList.sellkind == DataManager.GetStringDefine("JEWEL"))
		{
			TexturePriceIcon.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");
			TextureTotalPriceIcon.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");
			TexturePriceIcon.MakePixelPerfect();
			TexturePriceIcon.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			TextureTotalPriceIcon.MakePixelPerfect();
			TextureTotalPriceIcon.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		}
		else if(itemList.sellkind == DataManager.GetStringDefine("CRYSTAL"))
		{
			TexturePriceIcon.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Common_Crystal_Icon");
			TextureTotalPriceIcon.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Common_Crystal_Icon");
			TexturePriceIcon.MakePixelPerfect();
			TexturePriceIcon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			TextureTotalPriceIcon.MakePixelPerfect();
			TextureTotalPriceIcon.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		}
		else if(itemList.sellkind == DataManager.GetStringDefine("RICE"))
		{	
			TexturePriceIcon.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Rice");
			TextureTotalPriceIcon.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Rice");
			TexturePriceIcon.MakePixelPerfect();
			TexturePriceIcon.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
			TextureTotalPriceIcon.MakePixelPerfect();
			TextureTotalPriceIcon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		}
		
		// The preview is built from a new item carrying only the item ID, so it shows the gem type
		// rather than the owned stack's other fields.
		stItem tempItem = new stItem();		
		tempItem.nItemID = selItem.nItemID;
		
		// The preview prefab is loaded and attached once, then reused on later SetGems calls.
		if(equipmentItem == null)
		{
			GameObject item = MainController.dataMgr.LoadNGUIPrefab(("NGUI_PRF_Inven_EquipItem"));
			equipmentItem = NGUITools.AddChild(gemsTexture.gameObject, item).GetComponent<NGUIInvenEquipmentItem>();
		}	
		equipmentItem.SetItemData(tempItem, false);
	}	
	
	private void	ItemSetting()
	{
        LabelgemsCount.text	 = gemsCount.ToString();
		// The total is count × unit price; 3 gems at 50 give 150.
		LabelGainGold.text = (gemsCount * itemList.nSellMoney).ToString();
		btnState();
	}
	
	public void OnClickPreMaxBtn() 
	{
		gemsCount = 1;
		ItemSetting();		
	}
	
	public	void OnClickPreBtn() 
	{
		// Keeps the count from going below 1.
		if(gemsCount-1 == 0) return;
		
		gemsCount--;
		ItemSetting();
	}
	
	public	void OnClickNextMaxBtn()
	{
		// The count never goes above the item's overlap value; this button jumps straight to it.
		if(gemsCount >= selItem.overlap) return;
		
		gemsCount = selItem.overlap;
		ItemSetting();		
	}
	
	public	void OnClickNextBtn() 
	{
		if(gemsCount >= selItem.overlap) return;
		gemsCount++;
		ItemSetting();
		
	}
	
	public	void btnState()
	{
		// At the top limit the next buttons dim, at 1 the previous ones, otherwise all are bright;
		// the top test runs first.
		if(gemsCount == selItem.overlap)
		{
			PageBtnUnActive(BtnTextureNext);
			PageBtnUnActive(BtnTextureMaxNext);
			PageBtnActive(BtnTexturePre);
			PageBtnActive(BtnTextureMaxPre);
		}
		else if(gemsCount == 1)
		{
			PageBtnUnActive(BtnTexturePre);
			PageBtnUnActive(BtnTextureMaxPre);
			PageBtnActive(BtnTextureNext);
			PageBtnActive(BtnTextureMaxNext);
		}
		else
		{
			PageBtnActive(BtnTextureNext);
			PageBtnActive(BtnTextureMaxNext);
			PageBtnActive(BtnTexturePre);
			PageBtnActive(BtnTextureMaxPre);
		}
	}
	
	private	void PageBtnUnActive(UITexture tex)
	{
		// Dimming is only visual, grey at half alpha; the click handlers enforce the limits
		// themselves.
		Color color = tex.color;
		
		color.r = 0.5f;
		color.g = 0.5f;
		color.b = 0.5f;
		color.a = 0.5f;
		
		tex.color = color;	
	}
	
	private	void PageBtnActive(UITexture tex)
	{
		Color color = tex.color;

		color.r = 1.0f;
		color.g = 1.0f;
		color.b = 1.0f;
		color.a = 1.0f;
		
		tex.color = color;
	}
	
	public void OnClickSell() 
	{
		// Passes the total price, the currency kind and the count to the owner.
		parants.SellMessage(gemsCount * itemList.nSellMoney,  itemList.sellkind, gemsCount);
	}
	
	public	void OnClickClose()
	{
		parants.NGUIInvenGemsSellDestroy();
	}
}
