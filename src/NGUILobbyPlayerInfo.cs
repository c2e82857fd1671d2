/*
 * Shows the player's localized name and lights one star per level, capped at ten.
 */
using UnityEngine;

public class NGUILobbyPlayerInfo : MonoBehaviour
{
	private const int MAX_STAR =10;
	public UILabel nameLabel;
	
	public UIGrid starLabel;
	
	/// <summary>
	/// Needs at least ten entries, since every star is cleared first.
	/// </summary>
	public UITexture[] starTexture;
	
	public void SetInfo(string playername, int level)
	{
		nameLabel.text = DataManager.TEXT(playername);
		for(int i = 0; i < MAX_STAR; i++)
		{
			NGUITools.SetActive(starTexture[i].gameObject,false);
		}
		
		for(int i = 0; i < level && i < MAX_STAR; i++)
		{
			NGUITools.SetActive(starTexture[i].gameObject,true);
		}
	}
}
