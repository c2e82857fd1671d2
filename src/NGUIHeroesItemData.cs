/*
 * Holds one hero row's data: a character key, the matching stCharacter from
 * DataManager.DataInfo.arrChar, a name, a troop-war flag and a click callback. Setup compares keys
 * and keeps the first match; an empty key or no match leaves the character unchanged.
 */
using UnityEngine;

[System.Serializable]
public class NGUIHeroesItemData {

	protected stCharacter m_Character;
	public stCharacter Character
	{
		get { return m_Character; }
	}
	public stCharacter characterInfo { get { return m_Character; } set { m_Character = value; } }
	public stCharacter myCharacter { get { return m_Character; } set { m_Character = value; } }

	public string itemName;
	public string myCharacterKey;

	public delegate void OnClickHeroItem(NGUIHeroesItemData _itemData);
	public OnClickHeroItem onClickHeroItem;
	
	public bool corpType;
	
	public NGUIHeroesItemData(string _myCharacterKey)
	{
		myCharacterKey = _myCharacterKey;
		Setup();
	}

	public void Setup()
	{
		if(string.IsNullOrEmpty(myCharacterKey))	return;
		
		for(int i=0; i<DataManager.DataInfo.arrChar.Count; ++i)
		{
			stCharacter character = (stCharacter)DataManager.DataInfo.arrChar[i];
			if(myCharacterKey == character.strKey)
			{
				m_Character = character;
				break;
			}
		}
	}
}
