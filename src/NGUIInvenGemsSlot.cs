/*
 * Shows one of an equipment item's six gem sockets, picked by gemSlotNumber, and decides what it
 * offers from the recipe entry GemsForm[gemSlotNumber]. For an empty socket, SetInfo looks for a
 * matching gem in the inventory (Equip) or a craftable one (Craft), each with a plus marker that
 * reflects whether the user's level allows the gem; otherwise it draws the gem already set.
 * SetOwnedInfo instead marks the socket Owned when a count dictionary still holds the recipe gem,
 * so calling it for several slots with one dictionary shares the counts between them. Both begin
 * by clearing the item fields, and a locked socket ignores clicks.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIInvenGemsSlot : MonoBehaviour {
	
	public	int				gemSlotNumber;
	public	UITexture		bgGemsDefaultTexture;
	public	UITexture		bgGemsEmptyTexture;
	public	UITexture		bgGemsFrameTexture;
	public  UITexture		gemsTexture;
	public	UITexture		possibleEquipPlusTexture;
	public	UITexture		impossibleEquipPlusTexture;
	public	UILabel			gemsLabel;	
	public	UITexture		lockTexture;
	public	OnClickGemsSlot onClickGemsSlot;
	
	/// <summary>
	/// Table row of the equipment whose recipe is read, filled by the lookup in SetInfo or
	/// SetOwnedInfo.
	/// </summary>
	protected	stItemList			targetItemList = default(stItemList);
	/// <summary>
	/// Table row of the gem already in the socket, filled by SetInfo when targetItemNo is non-zero.
	/// </summary>
	protected	stItemList			gemsItemList = default(stItemList);	
	
	/// <summary>
	/// myGemsItem is the equipment and myGemsItemNo the number passed with it; slotGemsItem is the
	/// inventory gem matched to the recipe, or null when none was found.
	/// </summary>
	public		stItem				myGemsItem = null;		
	public		int					myGemsItemNo = 0;
	public		stItem				slotGemsItem = null;
	public		int					slotGemsItemNo = 0;
	
    protected bool isLockGems;

	// Other names the gem screens use for the slot's items
	public stItem equipmentItem { get { return myGemsItem; } set { myGemsItem = value; } }
	public stItem gemItem { get { return slotGemsItem; } set { slotGemsItem = value; } }
	public stItem gems { get { return slotGemsItem; } set { slotGemsItem = value; } }
	public int recipeGemId { get { return myGemsItemNo; } set { myGemsItemNo = value; } }
	public int lockState { get { return isLockGems ? 1 : 0; } }

    /// <summary>
    /// 잠금여부
    /// </summary>
    public bool IsLockGems
    {
        get { return isLockGems; }
        set
        {
            isLockGems = value;
            // Setting the flag also shows or hides the lock icon, keeping the two in step.
            lockTexture.gameObject.SetActive(value);
        }
    }
    /// <summary>
    /// Per-item counts of inventory entries, rebuilt by SetInfo for empty sockets; the scan stops
    /// at the first recipe match, so only entries up to it are counted.
    /// </summary>
    System.Collections.Generic.Dictionary<int, int> CountInfo = new System.Collections.Generic.Dictionary<int, int>();

    /// <summary>
    /// 보석 정보 입력 출력
    /// </summary>
    public void SetOwnedInfo(stItem getGem, int equip, System.Collections.Generic.Dictionary<int, int> lucky_list)
    {
		// Fields are cleared first so an early return leaves no item from a previous call.
		myGemsItem = null;
		myGemsItemNo = 0;
		slotGemsItem = null;
		slotGemsItemNo = 0;
		
		// Only indices 0 to 5 are valid; a bad index logs and returns without touching the
		// visuals.
		if((gemSlotNumber < 0) || (gemSlotNumber >= 6))
		{
			DataManager.DebugLogError("Wrong gem slot index. ["+gemSlotNumber+"]");
			return;
		}
		
		// A null item locks the socket; a missing equipment row below does the same.
		if(getGem == null)
		{
            IsLockGems = true;
			return;
		}

		myGemsItem = getGem;
		myGemsItemNo = equip;
		if(DataManager.GetItemList(myGemsItem.nItemID, out targetItemList) == false)
		{
            IsLockGems = true;
            DataManager.DebugLog(myGemsItem.nItemID.ToString() + " equipment item not found.");
			return;
		}

        // Starts from the empty-socket look with a D frame and blank label; it stays this way when
        // no owned gem matches.
        bgGemsDefaultTexture.gameObject.SetActive(true);
        bgGemsEmptyTexture.gameObject.SetActive(false);
        IsLockGems = false;
        gemsTexture.gameObject.SetActive(false);
        bgGemsFrameTexture.gameObject.SetActive(true);
        bgGemsFrameTexture.mainTexture = (Texture)MainController.dataMgr.LoadItemImages("UI_Gems_Frame_D");
        possibleEquipPlusTexture.gameObject.SetActive(false);
        impossibleEquipPlusTexture.gameObject.SetActive(false);
        gemsLabel.gameObject.SetActive(true);
        gemsLabel.text = string.Empty;

        // Takes the first inventory entry whose number equals the recipe gem and that still has a
        // count in lucky_list; entries without a table row or a remaining count are skipped.
        foreach (var item in DataManager.gItemData.GetItemData)
        {
            if (item.itemNo == targetItemList.upgrage.GemsForm[gemSlotNumber])
            {
                stItemList gemsItemList;

                if (DataManager.GetItemList(item.itemNo, out gemsItemList) == false)
                {
                    continue;
                }

                int count;
                if (lucky_list.TryGetValue(item.itemNo, out count) == false)
                {
                    continue;
                }

                // Each matched slot uses up one from the shared dictionary (once: the first
                // matching entry ends the search); at zero the key is removed, so later slots
                // asking for the same gem stop matching.
                --count;
                if (count <= 0)
                {
                    lucky_list.Remove(item.itemNo);
                }
                else
                {
                    lucky_list[item.itemNo] = count;
                }

                possibleEquipPlusTexture.gameObject.SetActive(false);
                impossibleEquipPlusTexture.gameObject.SetActive(false);
                gemsLabel.text = DataManager.TEXT("Owned");
                slotGemsItem = item;
                stItemList slotGemsItemList;
                if (DataManager.GetItemList(slotGemsItem.nItemID, out slotGemsItemList) == false)
                {
                    continue;
                }

                string texture_name = "UI_Gems_Frame_D";

                // Frame by gem grade: PLATINUM uses C, GOLD B, SPEACILA A, and any other grade
                // keeps D.
                if (gemsItemList.grade == DataManager.gem_grade.PLATINUM)
                {
                    texture_name = "UI_Gems_Frame_C";
                }
                else if (gemsItemList.grade == DataManager.gem_grade.GOLD)
                {
                    texture_name = "UI_Gems_Frame_B";
                }
                else if (gemsItemList.grade == DataManager.gem_grade.SPEACILA)
                {
                    texture_name = "UI_Gems_Frame_A";
                }
                bgGemsFrameTexture.mainTexture = (Texture)MainController.dataMgr.LoadItemImages(texture_name);
                gemsTexture.mainTexture = (Texture)MainController.dataMgr.LoadItemImages(slotGemsItemList.strIcon);
                // The gem icon is drawn at half its texture size, so 128 × 128 becomes 64 × 64; a
                // missing texture keeps the previous size.
                if (gemsTexture.mainTexture != null)
                {
                    gemsTexture.width = (int)(gemsTexture.mainTexture.width * 0.5f);
                    gemsTexture.height = (int)(gemsTexture.mainTexture.height * 0.5f);
                }

                bgGemsDefaultTexture.gameObject.SetActive(false);
                bgGemsEmptyTexture.gameObject.SetActive(true);
                IsLockGems = false;
                bgGemsFrameTexture.gameObject.SetActive(true);
                gemsTexture.gameObject.SetActive(true);
                possibleEquipPlusTexture.gameObject.SetActive(false);
                impossibleEquipPlusTexture.gameObject.SetActive(false);
                gemsLabel.gameObject.SetActive(true);
                return;
            }
        }
    }

	/// <summary>
	/// 보석 정보 입력 출력
	/// </summary>
	public void SetInfo(stItem equipItem, int targetItemNo)
	{
		myGemsItem = null;
		myGemsItemNo = 0;
		slotGemsItem = null;
		slotGemsItemNo = 0;
		
		if((gemSlotNumber < 0) || (gemSlotNumber >= 6))
		{
			DataManager.DebugLogError("Wrong gem slot index. ["+gemSlotNumber+"]");
			return;
		}
		
		if(equipItem == null)
		{
            IsLockGems = true;
			return;
		}

		myGemsItem = equipItem;
		myGemsItemNo = targetItemNo;
		if(DataManager.GetItemList(myGemsItem.nItemID, out targetItemList)==false)
		{
            IsLockGems = true;
            DataManager.DebugLog(myGemsItem.nItemID.ToString() + " equipment item not found.");
			return;
		}
		
		// A non-zero targetItemNo means a gem is already set: it is drawn with its grade frame and
		// no label, and a missing gem row locks the socket.
		if(targetItemNo != 0)
		{
			if(DataManager.GetItemList(myGemsItemNo, out gemsItemList) == false)
			{
                IsLockGems = true;
                DataManager.DebugLog(myGemsItemNo.ToString() + " gems item not found.");
				return;
			}

			string texture_name = "UI_Gems_Frame_D";

			if(gemsItemList.grade == DataManager.gem_grade.PLATINUM)
			{
				texture_name = "UI_Gems_Frame_C";
			}
			else if(gemsItemList.grade == DataManager.gem_grade.GOLD)
			{
				texture_name = "UI_Gems_Frame_B";
			}
			else if(gemsItemList.grade == DataManager.gem_grade.SPEACILA)
			{
				texture_name = "UI_Gems_Frame_A";
			}			
			bgGemsFrameTexture.mainTexture = (Texture)MainController.dataMgr.LoadItemImages(texture_name);
			gemsTexture.mainTexture = (Texture)MainController.dataMgr.LoadItemImages(gemsItemList.strIcon);
			gemsTexture.width = (int)(gemsTexture.mainTexture.width * 0.5f);
			gemsTexture.height = (int)(gemsTexture.mainTexture.height * 0.5f);			
			bgGemsDefaultTexture.gameObject.SetActive(false);
            bgGemsEmptyTexture.gameObject.SetActive(true);
            IsLockGems = false;
            bgGemsFrameTexture.gameObject.SetActive(true);
			gemsTexture.gameObject.SetActive(true);
			possibleEquipPlusTexture.gameObject.SetActive(false);
			impossibleEquipPlusTexture.gameObject.SetActive(false);
			gemsLabel.gameObject.SetActive(false);
		}
		else
		{
			// 텍스쳐
			bgGemsDefaultTexture.gameObject.SetActive(true);
            bgGemsEmptyTexture.gameObject.SetActive(false);
            IsLockGems = false;
            gemsTexture.gameObject.SetActive(false);
			bgGemsFrameTexture.gameObject.SetActive(true);
			bgGemsFrameTexture.mainTexture = (Texture)MainController.dataMgr.LoadItemImages("UI_Gems_Frame_D");
			possibleEquipPlusTexture.gameObject.SetActive(false);	
			impossibleEquipPlusTexture.gameObject.SetActive(false);		
			gemsLabel.gameObject.SetActive(true);
			gemsLabel.text = string.Empty;

            // Counts start fresh on each call.
            CountInfo.Clear();

            foreach (var item in DataManager.gItemData.GetItemData)
            {
                // 보석 보유수량 구하기
                if (!CountInfo.ContainsKey(item.itemNo))
                {
                    CountInfo.Add(item.itemNo, 1);
                }
                else
                {
                    ++CountInfo[item.itemNo];
                }

                // The first inventory entry matching the recipe gem gives the socket the Equip
                // label and is kept in slotGemsItem; the marker shows whether the user's level is
                // at least the gem's level, so level 20 against a level 25 gem shows the
                // impossible marker.
                if (item.itemNo == targetItemList.upgrage.GemsForm[gemSlotNumber])
                {
                    stItemList gemsItemList;

                    if (DataManager.GetItemList(item.itemNo, out gemsItemList) == false)
                    {
                        continue;
                    }

                    bool isPossibleEquip = (int)DataManager.user_info.Level >= gemsItemList.level;
                    possibleEquipPlusTexture.gameObject.SetActive(isPossibleEquip);
                    impossibleEquipPlusTexture.gameObject.SetActive(!isPossibleEquip);
                    gemsLabel.text = DataManager.TEXT("Equip");
                    slotGemsItem = item;
                    return;
                }

                // Non-matching entries clear both markers, so none shows unless a match or the
                // craft check below sets one.
                possibleEquipPlusTexture.gameObject.SetActive(false);
                impossibleEquipPlusTexture.gameObject.SetActive(false);
            }

            // 장착
            // 제작
            // 보석 없음
            bool isCraft = false;
            stItemList craftGem = new stItemList();

            // A recipe value of 0 means the socket needs no gem, so the craft check is skipped.
            if (targetItemList.upgrage.GemsForm[gemSlotNumber] != 0)
            {
                if (DataManager.GetItemList(targetItemList.upgrage.GemsForm[gemSlotNumber], out craftGem) == true)
                {
                    // FindCraftGem decides whether the recipe gem counts as craftable; only then
                    // does the socket get the Craft label, with the same level rule for the
                    // marker.
                    isCraft = DataManager.FindCraftGem(craftGem, false);
                }
            }

            if (isCraft)
            {
                bool isPossibleEquip = (int)DataManager.user_info.Level >= craftGem.level;
                possibleEquipPlusTexture.gameObject.SetActive(isPossibleEquip);
                impossibleEquipPlusTexture.gameObject.SetActive(!isPossibleEquip);
                gemsLabel.text = DataManager.TEXT("Craft");
            }
            else
            {
                // With neither an owned nor a craftable gem the socket stays empty, with a blank
                // label and no marker.
                possibleEquipPlusTexture.gameObject.SetActive(false);
                impossibleEquipPlusTexture.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 보석 슬롯 클릭
    /// </summary>
    public void OnClickSlot(GameObject obj)
    {
        // Locked sockets swallow clicks; otherwise the slot number goes to the assigned callback,
        // and nothing happens when none is set.
        if (isLockGems)
        {
            return;
        }

        if (onClickGemsSlot != null)
        {
            onClickGemsSlot(gemSlotNumber);
        }
    }
	
	/// <summary>
	/// Callback type that receives the clicked socket's index.
	/// </summary>
	public delegate void OnClickGemsSlot(int slotNum);
}
