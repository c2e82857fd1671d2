/*
 * Holds a user's id, nickname, honor point, account level and profile image URL, three player id
 * slots preset empty, and lists of characters and adjutants.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class VisitUserData
{
	public string userId			= string.Empty;
	public string nickname			= string.Empty;
	public int honorPoint;
	public int accountLevel;
	public string profileImgURL		= string.Empty;
	public string[] arrPlayerId		= new string[3] { string.Empty, string.Empty, string.Empty };
	public List<stCharacter> myCharArray	= new List<stCharacter>();
	public List<stAdjutant> myAdjutantArray = new List<stAdjutant>();
}
