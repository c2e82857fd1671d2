/*
 * Shows one guild war field unit's nickname, battle points and HP bar, and forwards clicks on its
 * icon, with the unit's data, to a handler the caller sets.
 */
using UnityEngine;

public class NGUIGuildWarFieldUnit : MonoBehaviour 
{
	public delegate void OnClick(GuildWarFieldUnitData data);
	public OnClick _onClick;

	public UITexture iconTexture;
	public UILabel nickNameLabal;
	public UILabel battlePointLabel;
	public UIProgressBar hpProgressBar;

	public GuildWarFieldUnitData data;
	private string uid = string.Empty;

	public void Init(GuildWarFieldUnitData _data, bool isEnemy)
	{
		data = _data;
		uid	 = _data.UID;

		nickNameLabal.text 		= _data.NickName;
		battlePointLabel.text	= string.Format("{0:n0}", _data.BattlePoint);
		// HP over max HP as a float; for example, 300 of 1200 gives 0.25.
		hpProgressBar.value		= (float)_data.HP / (float)_data.HPMax;




		if (isEnemy)
			iconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Guildwar_REDUint") as Texture;
		else
			iconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Guildwar_REDUint") as Texture;
	}

	public void OnClickIcon(GameObject go)
	{
		DataManager.DebugLog("OnClickIcon");
		// Without a handler, the click is only logged.
		if (_onClick != null)
		{
			_onClick(data);
		}
	}
}
