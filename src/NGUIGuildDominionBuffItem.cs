/*
 * Renders one corps buff as a single localized line in the buff list. OnSetItemData receives item
 * data built by NGUIGuildDominionBuff. SetBuffInfo maps the buff key to a numeric kind and chooses
 * the text. Percentage kinds and second-based kinds use the "Down" description, and every other
 * kind uses the "Up" description with a percent sign.
 */
using UnityEngine;
public class NGUIGuildDominionBuffItem : BaseListItem
{
	#region Private Value
	
	public UILabel nameLabel;

	#endregion
	
	#region UNITY_EVENT
	
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	// Use this for initialization
	void Start() 
	{
		
	}
	
	#endregion
	
	#region Private function
	
	void SetBuffInfo( NGUIGuildDominionBuffItemData data) 
	{
		if(data == null) return;
		// The key string is resolved to a numeric define, which is compared against the
		// WINCORPSBUFF constants below.
		int kind = DataManager.GetStringDefine(data.key);

		if(kind == DataManager.WINCORPSBUFF_Atk || kind == DataManager.WINCORPSBUFF_Def 
		   || kind == DataManager.WINCORPSBUFF_InDef || kind == DataManager.WINCORPSBUFF_RW	
		   || kind == DataManager.WINCORPSBUFF_LOST)	//비율형
		{
			if(nameLabel != null) 
			{
				// Example: key X with value 10 inserts the localized X followed by " 10%" into the
				// "Down" format string.
				nameLabel.text = string.Format(DataManager.TEXT("GuildDominion_LandBuffDescDown"), DataManager.TEXT(data.key)+" "+ data.value+"%");
			}
		}
		else if(kind == DataManager.WINCORPSBUFF_EXP ||  kind == DataManager.WINCORPSBUFF_Min 
		        || kind == DataManager.WINCORPSBUFF_Max)		//초형
		{
			if(nameLabel != null) 
			{
				// Time-based buffs use the localized "Seconds" text as the unit instead of a
				// percent sign.
				nameLabel.text = string.Format(DataManager.TEXT("GuildDominion_LandBuffDescDown"), DataManager.TEXT(data.key)+" "+ data.value+DataManager.TEXT("Seconds"));
			}
		}
		else	//단순 정수
		{
			if(nameLabel != null) 
			{
				nameLabel.text = string.Format(DataManager.TEXT("GuildDominion_LandBuffDescUp"), DataManager.TEXT(data.key)+" "+ data.value+"%");
			}
		}
	}
	
	#endregion
	
	#region BaseListItem
	
	public override void OnSetItemData( int pos, object data )
	{
		base.OnSetItemData( pos, data );
		
		// The list must supply NGUIGuildDominionBuffItemData; a null item leaves the label
		// unchanged.
		SetBuffInfo( (NGUIGuildDominionBuffItemData)data );
	}
	
	public override void OnStopedList()
	{
		base.OnStopedList();
	}
	
	#endregion
}

/// <summary>
/// One buff entry for the list: the buff kind key and its amount. The builder skips "NONE" kinds
/// before creating an entry.
/// </summary>
public class NGUIGuildDominionBuffItemData
{
	public string key = "NONE";
	public float value = 0;
}
