/*
 * Displays one battlefield slot. SetMode toggles the two team textures, and SetBattleFieldInfo
 * stores the slot's data and writes the squad's total battle power to the red-team label. The
 * click handlers forward to the callbacks held in that stored data, so clicks do nothing until
 * data is set.
 */
using UnityEngine;

public class NGUIGuildDominionTacticsBattlefield : MonoBehaviour
{
	public enum EMODE
	{
		NONE = 0,
		ONLY_MYTEAM = 1,
		WITH_ENEMY = 2
	}

	public UITexture blueTeamTexture;
	public UITexture redTeamTexture;

	public UILabel blueTeamBattlePowerLabel;
	public UILabel redTeamBattlePowerLabel;

	/// <summary>
	/// Holds ONLY_MYTEAM until SetMode is first called.
	/// </summary>
	private NGUIGuildDominionTacticsBattlefield.EMODE mode = NGUIGuildDominionTacticsBattlefield.EMODE.ONLY_MYTEAM;
	private NGUIGuildDominionTacticsBattlefieldData battlefieldData;

	private void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	private void Start()
	{

	}

	/// <summary>
	/// Each member with a non-empty heroId adds level + floor(attack × 1.3) + floor(heroGrade /
	/// 40). For example, level 10, attack 15 and grade 85 give 10 + 19 + 2 = 31.
	/// </summary>
	public void SetBattleFieldInfo( NGUIGuildDominionTacticsBattlefieldData newBattlefieldData )
	{
		battlefieldData = newBattlefieldData;
		int BattlePowerVal=0;

		if ( newBattlefieldData.stMyTeam.m_Members != null )
		{
			for ( int i = 0; i < newBattlefieldData.stMyTeam.m_Members.Count; i++ )
			{
				stSquadMember szMember = (stSquadMember)newBattlefieldData.stMyTeam.m_Members[i];
				if ( string.IsNullOrEmpty( szMember.heroId ) ) {
					continue;
				}

				BattlePowerVal += ( ( szMember.level )+ Mathf.FloorToInt( ( float )szMember.attack * 1.3f ) + Mathf.FloorToInt( (float)szMember.heroGrade / 40.0f ) );
			}
		}

		// Only the red label is written; the total is inserted into the localized template.
		if ( redTeamBattlePowerLabel != null ) {
			redTeamBattlePowerLabel.text = (string.Format( DataManager.TEXT( "GuildDominionTactics_BattlePowerValue2" ), BattlePowerVal ));
			redTeamBattlePowerLabel.AssumeNaturalSize();
		}
	}

	/// <summary>
	/// NONE hides both textures, ONLY_MYTEAM shows only the red one, and WITH_ENEMY shows both.
	/// </summary>
	public void SetMode( NGUIGuildDominionTacticsBattlefield.EMODE newMode )
	{
		mode = newMode;
		switch ( mode )
		{
			case NGUIGuildDominionTacticsBattlefield.EMODE.NONE:
				NGUITools.SetActive( blueTeamTexture.gameObject, false );
				NGUITools.SetActive( redTeamTexture.gameObject, false );
				break;

			case NGUIGuildDominionTacticsBattlefield.EMODE.ONLY_MYTEAM:
				NGUITools.SetActive( blueTeamTexture.gameObject, false );
				NGUITools.SetActive( redTeamTexture.gameObject, true );
				break;

			case NGUIGuildDominionTacticsBattlefield.EMODE.WITH_ENEMY:
				NGUITools.SetActive( blueTeamTexture.gameObject, true );
				NGUITools.SetActive( redTeamTexture.gameObject, true );
				break;
		}
	}

	/// <summary>
	/// Does nothing until SetBattleFieldInfo has stored data, or when that data has no red-team
	/// callback.
	/// </summary>
	public void OnClickRedTeam()
	{
		if ( battlefieldData == null ) {
			return;
		}

		if ( battlefieldData.OnClickRedTeamCallBack != null ) {
			battlefieldData.OnClickRedTeamCallBack( battlefieldData );
		}
	}

	public void OnClickBlueTeam()
	{
		if ( battlefieldData == null ) {
			return;
		}

		if ( battlefieldData.OnClickBlueTeamCallBack != null ) {
			battlefieldData.OnClickBlueTeamCallBack( battlefieldData );
		}
	}
}
