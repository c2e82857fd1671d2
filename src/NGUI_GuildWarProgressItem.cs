/*
 * One row of the progress list: the list calls OnSetItemData with an index and a boxed
 * stGuildWarProgressData, and SetInfo writes the row number, names and a victory or defeat
 * texture.
 */
using UnityEngine;

public class NGUI_GuildWarProgressItem : BaseListItem
{
	public UILabel numberLabel;
	public UILabel guildLabel;
	public UILabel nickLabel;
	public UITexture winTexture;

	private stGuildWarProgressData rowdata;
	/// <summary>
	/// Keeps the first SetInfo call from being compared against the field's initial value.
	/// </summary>
	private bool hasRowData = false;

	private void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}	

	private void SetInfo(stGuildWarProgressData data)
	{
		// A recycled row that already shows the same index, names and result skips reassigning labels
		// and reloading the texture.
		if(hasRowData && rowdata.nIndex == data.nIndex && rowdata.bVictory == data.bVictory
			&& rowdata.sNicname == data.sNicname && rowdata.sGuildName == data.sGuildName)
		{
			return;
		}
		
		rowdata = data;
		hasRowData = true;

		// The shown number is 1-based: index 0 displays 1.
		numberLabel.text = (rowdata.nIndex + 1).ToString();
		nickLabel.text = rowdata.sNicname;
		guildLabel.text = rowdata.sGuildName;

		if(rowdata.bVictory)
		{
			winTexture.mainTexture = Resources.Load("Images/UI/New/UI_Battle_Mandate_Victory") as Texture2D;
		}
		else
		{
			winTexture.mainTexture = Resources.Load("Images/UI/New/UI_Battle_Mandate_Defeat") as Texture2D;
		}
	}

	public override void OnSetItemData (int _nIndex, object _object)
	{
		base.OnSetItemData (_nIndex, _object);
		// The object must be a stGuildWarProgressData; any other type throws on this cast.
		SetInfo((stGuildWarProgressData)_object);		
	}

	public override void OnStopedList ()
	{
		base.OnStopedList();
	}
}
