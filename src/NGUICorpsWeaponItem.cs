/*
 * Draws one troop weapon entry in a list: grade-based panel and frame images, the item icon at its
 * own pixel size, the localized name and an "x"-prefixed count. The list passes a
 * NGUICorpsWeaponItemData to OnSetItemData, which keeps its troops in m_Troops for Refresh and
 * draws them. Clicks go back through that data's onClickSlot. InfoType and RewardType hide the
 * selection highlight, and RewardType also hides the count.
 */
using UnityEngine;

public class NGUICorpsWeaponItem : BaseListItem
{
	public NGUICorpsWeaponItemData ItemData
	{
		get
		{
			return this.m_itemData;
		}
	}

	private void Awake()
	{
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	private void Start()
	{
	}

	public void Refresh()
	{
		// Redraws m_Troops with the selection highlight shown, whatever the data's
		// bSelectItemImage holds.
		this.SetItemData(this.m_Troops, true, false); 
	}

	public void SetItemData(stTroopsWeapon troops, bool bSelectItemImage = false, bool bItem = false)
	{
		stTroopsItemData itemData = troops.CommonTroops;
		if (this.imgItemSelect != null)
		{
			this.imgItemSelect.gameObject.SetActive(false);
		}
		string path = string.Empty;
		string path2 = string.Empty;
		// The grade code picks the panel and frame image names. RT_S pairs the S panel with the G
		// frame, and an unlisted grade leaves both names empty.
		if (itemData.m_Grade == "RT_C")
		{
			path2 = "ItemPanel_C";
			path = "ItemPanel_C_Frame";
		}
		else if (itemData.m_Grade == "RT_B")
		{
			path2 = "ItemPanel_B";
			path = "ItemPanel_B_Frame";
		}
		else if (itemData.m_Grade == "RT_A")
		{
			path2 = "ItemPanel_A";
			path = "ItemPanel_A_Frame";
		}
		else if (itemData.m_Grade == "RT_D")
		{
			path2 = "ItemPanel_D";
			path = "ItemPanel_D_Frame";
		}
		else if (itemData.m_Grade == "RT_S")
		{
			path2 = "ItemPanel_S";
			path = "ItemPanel_G_Frame";
		}
		this.labelCount.text = "x" + troops.Count.ToString();
		this.labelName.text = DataManager.TEXT(itemData.m_Name);
		this.texPanel.mainTexture = MainController.dataMgr.LoadItemImages(path2);
		this.texFrame.mainTexture = MainController.dataMgr.LoadItemImages(path);
		this.texTroops.mainTexture = MainController.dataMgr.LoadCorpsItemImages(itemData.m_Icon);
		if (this.texTroops.mainTexture != null)
		{
			// The icon widget takes the texture's pixel size, and its z becomes -0.01 while x and
			// y are kept.
			this.texTroops.width = this.texTroops.mainTexture.width;
			this.texTroops.height = this.texTroops.mainTexture.height;
			this.texTroops.transform.localPosition = new Vector3(this.texTroops.transform.localPosition.x, this.texTroops.transform.localPosition.y, -0.01f);
		}
		if (bSelectItemImage)
		{
			this.imgItemSelect.gameObject.SetActive(true);
		}
	}

	public override void OnSetItemData(int nIndex, object itemData)
	{
		base.OnSetItemData(nIndex, itemData);
		// itemData must be a NGUICorpsWeaponItemData, since the cast throws on any other type.
		this.m_itemData = (NGUICorpsWeaponItemData)itemData;
		this.m_Troops = this.m_itemData.troops;

		this.SetItemData(this.m_itemData.troops, this.m_itemData.bSelectItemImage, false);
	}

	public void OnClickItem(GameObject obj)
	{
		if (this.m_itemData != null)
		{
			this.m_itemData.onClickSlot(this);
		}
	}

	public void InfoType()
	{
		if (this.imgItemSelect != null)
		{
			this.imgItemSelect.gameObject.SetActive(false);
		}
	}

	public void RewardType()
	{
		if (this.imgItemSelect != null)
		{
			this.imgItemSelect.gameObject.SetActive(false);
		}

		if (this.labelCount != null)
		{
			this.labelCount.gameObject.SetActive(false);
		}
	}

	public UITexture texPanel; 
	public UITexture texFrame; 
	public UITexture texTroops; 
	public UITexture imgItemSelect;
	public UILabel labelCount; 
	public UILabel labelName; 
	/// <summary>
	/// The last entry drawn through OnSetItemData, reused by Refresh.
	/// </summary>
	public stTroopsWeapon m_Troops;

	protected NGUICorpsWeaponItemData m_itemData;
	public NGUICorpsWeaponItemData _Info { get { return m_itemData; } }
	public UITexture mainTexture { get { return texTroops; } }
	// The second picture effects are layered behind: the item's frame.
	public UITexture mainTexture2 { get { return texFrame; } }
}
