/*
 * Keeps static dictionaries of weapon and potion items, built from JSON inventory arrays and
 * looked up in DataManager. RefreshTroopItems empties both dictionaries before parsing,
 * UpdateTroopItems overwrites matching entries with the payload's counts, and AddTroopItems adds
 * the payload's counts to counts already held. All three entry points pass through one private
 * parser, which keys entries by the catalogue item's m_Id rather than by the JSON "id". The potion
 * helpers read the same shared state, so their results depend on which parse ran last.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public class MyGuildWarData
{
	public static Dictionary<Int32, stTroopsWeapon> m_dicArms = new Dictionary<Int32, stTroopsWeapon>();
	public static Dictionary<Int32, stTroopsPotion> m_dicPotion = new Dictionary<Int32, stTroopsPotion>();
	public static Dictionary<Int32, stTroopsWeapon> WeaponList { get { return m_dicArms; } }
	public static Dictionary<Int32, stTroopsPotion> PotionList { get { return m_dicPotion; } }

	/// <summary>
	/// Sums m_iPotionCount over every stored potion and returns 0 when the dictionary is empty.
	/// </summary>
	public static Int32 GetTotalPotionCount()
	{
		Int32 count = 0;
		foreach (stTroopsPotion potion in m_dicPotion.Values)
			count += potion.m_iPotionCount;

		return count;
	}

	/// <summary>
	/// Returns the first potion, in dictionary enumeration order, whose count is above zero; on
	/// false the out value is a freshly constructed default.
	/// </summary>
	public static Boolean TryGetUsablePotion( out stTroopsPotion usablePotion) {
		usablePotion = new stTroopsPotion();

		if (m_dicPotion == null || m_dicPotion.Count == 0)
			return false;

		foreach (stTroopsPotion potion in m_dicPotion.Values)
		{
			if(potion.m_iPotionCount > 0)
			{
				usablePotion = potion;
				return true;
			}
		}
		return false;
	}

	public static void ParseSCV_RefreshTroopItems(JSONArray inventoryMemberArray)
	{
		if (inventoryMemberArray == null)
			return;

		// Both dictionaries are emptied so that items missing from the payload disappear, which
		// UpdateTroopItems alone would keep.
		m_dicArms.Clear();
		m_dicPotion.Clear();
		MyGuildWarData.ParseSCV_UpdateTroopItems(inventoryMemberArray);
	}

    public static void ParseSCV_UpdateTroopItems(JSONArray inventoryMemberArray)
	{
		if (inventoryMemberArray == null)
			return;

		MyGuildWarData.ParseSCV_TroopItems(inventoryMemberArray);
	}

	public static void ParseSCV_AddTroopItems(JSONArray inventoryMemberArray)
	{
		if (inventoryMemberArray == null)
			return;

		MyGuildWarData.ParseSCV_TroopItems(inventoryMemberArray, true);
	}

	private static void ParseSCV_TroopItems(JSONArray inventoryMemberArray, Boolean isAdd = false)
	{
		if (inventoryMemberArray == null)
			return;

		// Entries with no "id", or whose id DataManager.GetCorpsItem cannot resolve, are skipped
		// without error.
		for (Int32 idx = 0; idx < inventoryMemberArray.Count; ++idx)
		{
			JSONNode arSCVData = inventoryMemberArray[idx] as JSONNode;
			if (arSCVData["id"] != null)
			{
				Int32 inventoryID = arSCVData["id"].AsInt;
				String itemMongoID = String.Empty;
				Int32 itemCount = 0;

				stTroopsItemData itemData;
				if (DataManager.GetCorpsItem(inventoryID, out itemData))
				{
					if (arSCVData["_id"] != null)
						itemMongoID = (String)arSCVData["_id"];

					if (arSCVData["count"] != null)
						itemCount = arSCVData["count"].AsInt;

					if (itemData.m_Type.Equals("EQUIPMENT")) // 장비. 무기
					{
						stTroopsWeapon Weapon = new stTroopsWeapon();
						// The entry is removed and re-added rather than edited, so the mongo id
						// and item data always come from this payload, and may be empty when "_id"
						// is absent.
						if (m_dicArms.ContainsKey(itemData.m_Id))
						{
							if (isAdd)
							{
								Weapon = MyGuildWarData.m_dicArms[itemData.m_Id];
								// With isAdd, a held count of 3 and an incoming count of 2 store
								// 5, while an update stores 2.
								itemCount += Weapon.m_iArmCount;
							}

							m_dicArms.Remove(itemData.m_Id);
						}

						Weapon.m_iArmCount = itemCount;
						Weapon.m_strMongoArmID = itemMongoID;
						Weapon.m_ItemData = itemData;
						m_dicArms.Add(itemData.m_Id, Weapon);
					}
					else if (itemData.m_Type.Equals("EXPENDABLES")) // 소모품. 물약
					{
						stTroopsPotion itemPotion = new stTroopsPotion();

						// Only the "POTION" subcategory is stored; other expendables and any other
						// item type are ignored.
						switch (itemData.subCategory)
						{
							case "POTION" :
							{
								if (m_dicPotion.ContainsKey(itemData.m_Id))
								{
									if (isAdd)
									{
										itemPotion = MyGuildWarData.m_dicPotion[itemData.m_Id];
										itemCount += itemPotion.m_iPotionCount;
									}

									m_dicPotion.Remove(itemData.m_Id);
								}

								itemPotion.m_iPotionCount = itemCount;
								itemPotion.m_strMongoPotionID = itemMongoID;
								itemPotion.m_ItemData = itemData;
								m_dicPotion.Add(itemData.m_Id, itemPotion);
							}
							break;
						}
					}
				}
			}
		}
    }
}
