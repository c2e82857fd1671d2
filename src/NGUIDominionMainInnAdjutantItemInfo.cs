/*
 * Fills a popup describing one adjutant item: its name, an icon, up to five stat lines, which
 * adjutants may use it, and up to two weapon-type icons. Awake hides every optional widget, and
 * SetInfo then shows only the ones the item's table data calls for, so one prefab serves any item.
 * The close button runs OnCloseCallback if an owner such as the packman window has set it, and
 * otherwise destroys the popup. OnClickOnlyAdjutant toggles the popup that lists usable adjutants.
 */
using UnityEngine;
using System;

public class NGUIDominionMainInnAdjutantItemInfo : MonoBehaviour 
{
	#region property
	public Action OnCloseCallback;

	private const int ITEM_OPTION_EFFECT_COUNT = 4;
	private const int ITEM_ONLY_ADJUTANT_COUNT = 3;

	public NGUIWidget nguiwidget;

	[Serializable]
	public class NGUIWidget
	{
		public UIPanel panel;
		public UILabel[] 		defaultEFLabel = new UILabel[5];
		public UILabel[] 		defaultEFValue = new UILabel[5];
		public UILabel 			LabelEquipItemName;
		public GameObject  		selectAdjutantEquipItemPrefab;
		public UIWidget			UIAdjutantItemPlace;
		public UIGrid			DefaultEFContainer;
		public UITexture		onlyAdjutantPopupTexture;
		public UIButton			onlyAdjutantButton;
		public UITexture[]		onlyAdjutantCellTexture;
		public UILabel[]		onlyAdjutantCellNameLabel;
		public UIGrid			onlyAdjutantNameGrid;

		public UITexture[]		typeIconContainer 				= new UITexture[2];
		public UITexture[]		typeIconTexture					= new UITexture[2];
		public UIGrid			weaponTypeGrid;

	}

	public stAdjutantItem myAdjutantItem;

	#endregion

	void Awake()
	{
		// Asks every child with an OnLocalize handler to refresh its text; DontRequireReceiver
		// keeps this silent when none has one.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

		// Hide all stat labels, the usable-adjutant button, popup and cells, and the type icons,
		// so that only the widgets SetInfo turns back on are seen.
		for( int i=0; i<nguiwidget.defaultEFLabel.Length; ++i)
		{
			if(nguiwidget.defaultEFLabel[i] != null)
			{
				NGUITools.SetActive(nguiwidget.defaultEFLabel[i].gameObject, false);
			}
		}
		NGUITools.SetActive(nguiwidget.onlyAdjutantButton.gameObject, false);
		NGUITools.SetActive(nguiwidget.onlyAdjutantPopupTexture.gameObject, false);
		for(int i=0; i<nguiwidget.onlyAdjutantCellTexture.Length; ++i)
		{
			NGUITools.SetActive(nguiwidget.onlyAdjutantCellTexture[i].gameObject, false);
		}

		for( int i=0; i<nguiwidget.typeIconContainer.Length; ++i)
		{
			NGUITools.SetActive( nguiwidget.typeIconContainer[i].gameObject, false);
		}
	}

	public void SetInfo ( stAdjutantItem adjutantItem) 
	{
		stAdjutantItem myData;
		// Nothing is shown when the id is missing from the item table. On success the table entry
		// myData supplies every displayed value, and the passed item is kept as myAdjutantItem.
		if(DataManager.GetAdjutantItem(adjutantItem.id , out myData))
		{
			myAdjutantItem = adjutantItem;
			nguiwidget.LabelEquipItemName.text = DataManager.TEXT(myData.name);
			// The icon prefab takes an equip item, so a one-count wrapper is built from the id and
			// placed under UIAdjutantItemPlace with no click callbacks.
			stAdjutantEquipItem myAdjutantEquipItem = new stAdjutantEquipItem();
			myAdjutantEquipItem.id = myAdjutantItem.id;
			myAdjutantEquipItem.Amount =1;
			var foo = NGUITools.AddChild(nguiwidget.UIAdjutantItemPlace.gameObject, nguiwidget.selectAdjutantEquipItemPrefab);
			NGUISelectAdjutantEquipItem itemInfo = foo.GetComponent<NGUISelectAdjutantEquipItem>();
			itemInfo.SetAdjutantEquipItem(myAdjutantEquipItem ,  NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM , null ,null);

			for( int i=0; i<5; ++i)
			{
				// A zero amount marks an empty stat slot, and its label stays hidden from Awake.
				if(myData.StatAmount[i] == 0)
				{
					continue;
				}

				float myValue = myData.StatAmount[i];

				// For example, a stat with amount 12 becomes "<localized name>+ 12", and a
				// StatType containing RATE gives "<localized name>+ 12%".
				string description = DataManager.TEXT(myData.StatType[i]) +"+ " +Mathf.RoundToInt(myValue).ToString();
				if(myData.StatType[i].Contains("RATE"))
				{
					description += "%"; 
				}
				if(description != null)
				{
					NGUITools.SetActive(nguiwidget.defaultEFLabel[i].gameObject, true);
					// The last '+' splits this into "<localized name>" for the label and "+ 12"
					// for the value.
					string[] itemOptionDescs = SplitOptionText(description);
					if(nguiwidget.defaultEFLabel[i] != null)
					{
						nguiwidget.defaultEFLabel[i].text = itemOptionDescs[0];
					}

					string tempValue = itemOptionDescs[1];
					if(myData.type == DataManager.IT_ADJUTANT || myData.type == DataManager.IT_EXCLUSIVE_ADJUTANT )
					{
						// Adjutant items also show the enhancement bonus in green NGUI colour
						// markup: with EnhanceRate 20 and amount 50, 1.2 × 50 − 50 rounds to 10,
						// so the value reads "+ 50 [00ff00](+10)[-]".
						float oldItemValueRate = 1 + myData.EnhanceRate[i]/100f;
						float addValue = Mathf.RoundToInt(oldItemValueRate*myValue - myValue);
						tempValue = tempValue + string.Format(" [00ff00](+{0})[-]", addValue);
					}

					if(nguiwidget.defaultEFValue[i] != null)
					{
						nguiwidget.defaultEFValue[i].text = tempValue;
					}
				}
			}
			nguiwidget.DefaultEFContainer.Reposition();

			if( myData.type == DataManager.IT_ADJUTANT)
			{
				NGUITools.SetActive( nguiwidget.onlyAdjutantButton.gameObject ,true);
				// Each arrayCode entry drives the cell at the same index; "NONE" hides the cell,
				// and any other code is shown by its localized name.
				for( int i=0; i<myData.arrayCode.Length; ++i)
				{
					if( myData.arrayCode[i].Equals("NONE"))
					{
						NGUITools.SetActive( nguiwidget.onlyAdjutantCellTexture[i].gameObject ,false);
					}
					else
					{
						NGUITools.SetActive( nguiwidget.onlyAdjutantCellTexture[i].gameObject ,true);
						nguiwidget.onlyAdjutantCellNameLabel[i].text = DataManager.TEXT(myData.arrayCode[i]);
					}
				}
				nguiwidget.onlyAdjutantNameGrid.Reposition();
			}
			if( myData.type == DataManager.IT_EXCLUSIVE_ADJUTANT)
			{
				NGUITools.SetActive( nguiwidget.onlyAdjutantButton.gameObject ,true);
				NGUITools.SetActive( nguiwidget.onlyAdjutantCellTexture[0].gameObject ,true);
				nguiwidget.onlyAdjutantCellNameLabel[0].text = DataManager.TEXT("All Adjutant");

			}
				
			//검, 창, 대검...
			string weaponType = string.Empty;
			// Slot 0 shows ittribe and slot 1 shows ittribe2; a slot with no texture widget is
			// skipped.
			for( int i=0; i<2; ++i)
			{
				if(nguiwidget.typeIconTexture[i] == null)
				{
					continue;
				}
				if( i == 0)
				{
					weaponType = myData.ittribe;
				}
				else
				{
					weaponType = myData.ittribe2;
				}

				string textureName = string.Empty;

				if( weaponType.Equals(stAdjutantItem.EItemType.AXE.ToString()))
				{
					textureName = "UI_CL_AXE_Icon";
				}
				else if( weaponType.Equals(stAdjutantItem.EItemType.BOOK.ToString()))
				{
					textureName = "UI_CL_MAGICIAN_Icon";
				}
				else if( weaponType.Equals(stAdjutantItem.EItemType.BOW.ToString()))
				{
					textureName = "UI_CL_ARCHER_Icon";
				}
				else if( weaponType.Equals(stAdjutantItem.EItemType.MACE.ToString()))
				{
					textureName = "UI_CL_MACE_Icon";
				}
				else if( weaponType.Equals(stAdjutantItem.EItemType.SPEAR.ToString()))
				{
					textureName = "UI_CL_WARRIOR_Icon";
				}
				else if( weaponType.Equals(stAdjutantItem.EItemType.SWORD.ToString()))
				{
					textureName = "UI_CL_ASSASSIN_Icon";
				}
				else if( weaponType.Equals(stAdjutantItem.EItemType.SWORD_SHIELD.ToString()))
				{
					textureName = "UI_CL_SHEILD_Icon";
				}
				
				// A type that matches no case leaves the name empty. The icon and its container
				// are shown only when a Texture2D loads from Resources, and otherwise stay hidden.
				Texture2D tempTexture = Resources.Load( "Images/UI/CharCard/" + textureName) as Texture2D;
				if(tempTexture != null)
				{
					nguiwidget.typeIconTexture[i].mainTexture = tempTexture;
					nguiwidget.typeIconTexture[i].enabled = true;
					NGUITools.SetActive( nguiwidget.typeIconContainer[i].gameObject ,true);
				}
			}
			nguiwidget.weaponTypeGrid.Reposition();
			
			
			
			
		}
	}


	#region Widget event handler.
	public void OnClickClose() 
	{
		if( OnCloseCallback != null)
		{
			OnCloseCallback();
		}
		else
		{
			Destroy(gameObject);
		}
	}
	public void OnClickOnlyAdjutant() 
	{
		bool visible = nguiwidget.onlyAdjutantPopupTexture.gameObject.activeSelf;
		NGUITools.SetActive(nguiwidget.onlyAdjutantPopupTexture.gameObject, !visible);
	}
	#endregion


	#region Utility
	/// <summary>
	/// Splits at the last '+', or at the last '-' if there is no '+', and keeps the sign with the
	/// second part. The Split result is only a holder whose first two entries are overwritten, and
	/// callers read only those two.
	/// </summary>
	protected string[] SplitOptionText(string text)
	{
		const char splitter = '+';
		char[] charSeparators = new char[] { splitter, '-' };

		string[] resultStrings = text.Split(charSeparators);

		int indexOfPlusSymbol = text.LastIndexOf('+');

		if (indexOfPlusSymbol < 0)					indexOfPlusSymbol = text.LastIndexOf('-');

		resultStrings[0] = text.Substring(0, indexOfPlusSymbol);
		resultStrings[1] = text.Substring(indexOfPlusSymbol, text.Length - indexOfPlusSymbol);

		return resultStrings;
	}

	protected string GetDescription (int option, float val)
	{
		if (option <= 0) {
			return null;
		}

		foreach (stOptionData optionData in DataManager.optionDataList) {
			if (optionData.EffectValue[0] == option) {
				string desc = DataManager.TEXT(optionData.strDesc);
				if (desc.Contains("@Effect1_Value"))
					desc = desc.Replace("@Effect1_Value", string.Format("{0:G}", val));
				return desc;
			}
		}

		DataManager.DebugLogError (string.Format ("OptionList description not founds. [{0}, {1}]", DataManager.GetStringDefineFromValue (option), val));

		return null;
	}
	#endregion

	public void SetDepth( int depth)
	{
		nguiwidget.panel.depth = depth;
	}
}
