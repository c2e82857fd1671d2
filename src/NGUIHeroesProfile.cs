/*
 * Fills a small hero profile: stars for the grade, a "Lv." label and the localized name. Awake
 * hides every star first; Init then shows the first nGrade stars and repositions the grid. Init
 * does nothing if the hero has no base data.
 */
using UnityEngine;

public class NGUIHeroesProfile : MonoBehaviour
{
	public UIGrid starGrid;
	public UIGrid adjutantGrid;
	public UITexture[] starTexture;
	public UILabel lvLabel;
	public UILabel nameLabel;
	
	public GameObject adjuCircleInfoPrefab;				

	void Awake()
	{
		for(int i = 0; i < starTexture.Length; ++i)
		{
			NGUITools.SetActive(starTexture[i].gameObject, false);
		}
	}
		
	public void Init(stCharacter myCharacter)
	{
		stCharacterBasic basic;
		if(DataManager.GetBasicCharacter(myCharacter.key, out basic))
		{
			// Initialize Star Texture
			for(int i = 0; i < (int)myCharacter.nGrade; ++i)
			{
				NGUITools.SetActive(starTexture[i].gameObject, true);
			}
			starGrid.Reposition();
			
			// Initialize Level Label
			lvLabel.text = string.Format("Lv.{0}", myCharacter.nLevel);
			
			// Initialize Name Label
			nameLabel.text = DataManager.TEXT(myCharacter.key);
		}
	}
}
