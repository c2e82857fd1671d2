/*
 * Shows one hero card: face, grade stars, level, a name colored by grade, a 1st/2nd/3rd badge and
 * a "Mounting" marker for heroes on the saved team. An empty card shows emptyTexture in place of
 * bgTexture. NGUIHeroesSlotDragDropPlace creates these cards and drives them. The other methods
 * switch the card between its empty, dragging and alternate layout states.
 */
using UnityEngine;

using SimpleJSON;

[System.Serializable]
public class NGUIHeroesSlot : MonoBehaviour
{
	public UITexture bgTexture;
	public UITexture emptyTexture;
	public UITexture faceTeture;
	public UITexture orderNumberTexture;
	public UITexture stateTexture;
	public UILabel stateLabel;
	public UILabel levelLabel;
	public UILabel nameLabel;
	public UIGrid starGrid;
	public UITexture[] starTexture;

	protected stCharacter m_myCharacter = null;
	protected stCharacterBasic m_myCharacterBasic;
	
	void Awake()
	{
		SetOrderNumber(-1);
		SetEmpty(true);
	}
	
	/// <summary>
	/// Unless forceMode is set, passing the hero the card already shows does nothing. A null hero,
	/// or one with no base data, turns the card empty.
	/// </summary>
	public void SetInfo(stCharacter myCharacter, bool forceMode = false)
	{
		// Prevent Same Key!
		if(forceMode == false && myCharacter != null && m_myCharacter != null && myCharacter.key == m_myCharacter.key)
		{
			return;
		}
		
		// Fill Field!
		m_myCharacter = myCharacter;
		if(m_myCharacter == null || !DataManager.GetBasicCharacter(m_myCharacter.key, out m_myCharacterBasic) )
		{
			SetEmpty(true);
			return;
		}
		
		// Begin - Fill Common
		SetEmpty(false);
		
		// Initialize Face Texture
		stFaceAlpha alphaInfo;
		if(DataManager.GetFaceAlphaData(m_myCharacterBasic.strIcon, out alphaInfo))
		{
			// The material is copied so that setting this face's textures does not change other
			// cards that share the original material.
			Material copyMat = new Material(faceTeture.material);					
			copyMat.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(alphaInfo.m_strFaceImage));
			copyMat.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(alphaInfo.m_strAlphaImage));
			copyMat.SetFloat("_AlphaIndex", (float)alphaInfo.m_nAlphaIndex);
			faceTeture.material = copyMat;
		}
		else
		{
			DataManager.DebugLogError("FaceAlpha not founds = " + m_myCharacter.key);
		}
		
		// Initialize Star Texture		
		for(int i = 0; i < starTexture.Length; ++i)
		{
			// Shows stars 0 to nGrade-1; for example grade 3 shows the first three stars.
			NGUITools.SetActive(starTexture[i].gameObject, (i < (int)m_myCharacter.nGrade));
		}
		starGrid.Reposition();
		// End - Fill Common
		
		// State
		NGUITools.SetActive(stateTexture.gameObject, false);
		// The "Mounting" marker reflects the user's saved selection, not the team being edited on
		// screen.
		for(int i=0; i<DataManager.ActiveMainUser.SelectedPlayerCharIds.Length; ++i)
		{
			if( DataManager.ActiveMainUser.SelectedPlayerCharIds[i] == m_myCharacter.key)
			{
				NGUITools.SetActive(stateTexture.gameObject, true);
				stateLabel.text = DataManager.TEXT("Mounting");
				break;
			}
		}
		
		// Level
		levelLabel.text = "Lv." + m_myCharacter.nLevel;
		
		// Name Color
		Color nameColor = Color.white;
		
		// Grades up to 2 are white, 3–4 green, 5 blue, and 6 and 7 take NGUIGameUtils colors; any
		// grade above 7 stays white.
		if((int)m_myCharacter.nGrade <= 2)
		{
			nameColor = Color.white;
		}
		else if((int)m_myCharacter.nGrade <= 4)
		{
			nameColor = Color.green;
		}
		else if((int)m_myCharacter.nGrade <= 5)
		{
			nameColor = Color.blue;
		}
		else if((int)m_myCharacter.nGrade <= 6)
		{
			nameColor = NGUIGameUtils.hexToDec;
		}
		else if((int)m_myCharacter.nGrade <= 7)
		{
			nameColor = NGUIGameUtils.decToHex;
		}
		
		nameLabel.text = DataManager.TEXT(m_myCharacter.key);
		nameLabel.color = nameColor;
	}
	
	public void TroopWarStyle()
	{
		NGUITools.SetActive(emptyTexture.gameObject, false);
		NGUITools.SetActive(stateTexture.gameObject, false);
	}
	
	public void SetEmpty(bool isEmpty)
	{
		NGUITools.SetActive(bgTexture.gameObject, (!isEmpty));
		NGUITools.SetActive(emptyTexture.gameObject, isEmpty);
	}
	
	/// <summary>
	/// Counts as empty when a child named "TextureBG" exists and is inactive, or when emptyTexture
	/// is active.
	/// </summary>
	public bool IsEmpty()
	{
		Transform bgTexureObj = transform.FindChild("TextureBG");
		if(bgTexureObj != null)
		{
			if(bgTexureObj.gameObject.activeSelf == false || emptyTexture.gameObject.activeSelf == true)
			{
				return true;
			}
		}
		else
		{
			if(emptyTexture.gameObject.activeSelf == true)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void EnableState(bool enable)
	{
		NGUITools.SetActive(stateTexture.gameObject, enable);
	}
	
	/// <summary>
	/// Indexes 0–2 load the matching badge image; any other value, such as the -1 set in Awake,
	/// hides the badge.
	/// </summary>
	public void SetOrderNumber(int myOrderNumber)
	{
		if(myOrderNumber == 0)
		{
			orderNumberTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Hero_1st");
		}
		else if(myOrderNumber == 1)
		{
			orderNumberTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Hero_2nd");
		}
		else if(myOrderNumber == 2)
		{
			orderNumberTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Hero_3rd");
		}

		NGUITools.SetActive(orderNumberTexture.gameObject, (myOrderNumber >= 0 && myOrderNumber <= 2));
	}
	
	public void SetDragMode()
	{
		SetEmpty(false);
		SetOrderNumber(-1);
		EnableState(false);
	}
	
	public void CorpsType()
	{
		NGUITools.SetActive(orderNumberTexture.gameObject, false);
		NGUITools.SetActive(stateTexture.gameObject, false);
	}
}
