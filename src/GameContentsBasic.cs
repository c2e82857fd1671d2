/*
 * Base for game-mode content that holds the play scene and two adjutant deck lists, with Init and
 * Update left empty for subclasses to override. GetDeck gathers every team buff whose named
 * members are all among the given adjutants. SetDeck then applies each gathered buff to one
 * adjutant or to an array of them.
 */
using UnityEngine;
using System.Collections;

public class GameContentsBasic {
	protected GamePlayScene	m_kGamePlayScene;
	
	protected ArrayList	m_kActiveAdjutantDeck = new ArrayList();
	protected ArrayList	m_kAllActiveAdjutantDeck = new ArrayList();
	
	public GameContentsBasic()
	{
	}
	
	public virtual void Init( GamePlayScene kGamePlayScene )
	{
	}
	
	public virtual void Update()
	{
	}
	
	/// <summary>
	/// True when the number of adjutant matches equals the count of real keys in the deck. Each
	/// key counts once when any adjutant matches it, and a deck with no real keys matches only
	/// when nothing matches.
	/// </summary>
	protected bool IncludedAdjutant( stTeamBuff kDeck, stAdjutant[] akAdjutant )
	{
		// The first pass counts the real member keys and the second counts deck entries that find
		// a matching adjutant. The break stops one entry from counting twice when several
		// adjutants match it. For example, deck {"A","B","NONE"} has 2 real keys: adjutants
		// resolving to A and B give 2 matches and true, while A alone gives 1 and false.
		int	iValidAdjutantCount = 0;
		for( int iDeckOp = 0 ; iDeckOp < kDeck.m_MemberName.Length ; iDeckOp++ )
		{
			//none이면 체크하지 않고도 통과시킴.
			if( kDeck.m_MemberName[iDeckOp] == string.Empty || kDeck.m_MemberName[iDeckOp] == "NONE" || kDeck.m_MemberName[iDeckOp] == null )
				continue;
				
			iValidAdjutantCount++;
		}
		
		stAdjutantData	stData;
		int	iMatch = 0;
		for( int iDeckOp = 0 ; iDeckOp < kDeck.m_MemberName.Length ; iDeckOp++ )
		{
			for( int iAdjutant = 0 ; iAdjutant < akAdjutant.Length ; iAdjutant++ )
			{
				// Adjutants whose default key has no data are skipped. The deck name is compared
				// with the looked-up strKey, not with strDefaultKey.
				if( DataManager.GetAdjutantData( akAdjutant[iAdjutant].strDefaultKey, out stData ) )
				{
					if( kDeck.m_MemberName[iDeckOp] == stData.strKey )
					{
 						iMatch++;
						break;
					}
				}
			}
		}
		
		if( iMatch == iValidAdjutantCount )
		{
			return true;
		}
		return false;
	}
	
	protected void GetDeck( ArrayList kResultArray, stAdjutant[] akAdjutant )
	{
		// Results are appended without clearing kResultArray, in the dictionary's enumeration
		// order.
		foreach( stTeamBuff kDeck in DataManager.s_dicTeamBuff.Values )
		{
			if( IncludedAdjutant( kDeck, akAdjutant ) )
			{
				kResultArray.Add( kDeck );
			}
		}
	}
	
	protected void SetDeck( ArrayList akArray, Adjutant[] aAdjutant )
	{
		// Null slots are skipped. Each deck gets SetDeckEffect and then UpdateDeckEffect, in list
		// order. Every element must be an stTeamBuff or the cast throws InvalidCastException.
		for( int iAdjutant = 0 ; iAdjutant < aAdjutant.Length ; iAdjutant++ )
		{
			for( int iOp = 0 ; iOp < akArray.Count ; iOp++ )
			{
				stTeamBuff kDeck = (stTeamBuff) akArray[iOp];
				if( aAdjutant[iAdjutant] != null )
				{
					aAdjutant[iAdjutant].SetDeckEffect( kDeck );
					aAdjutant[iAdjutant].UpdateDeckEffect( kDeck );
				}
			}
		}		
	}
	
	protected void SetDeck( ArrayList akArray, Adjutant aAdjutant )
	{
		for( int iOp = 0 ; iOp < akArray.Count ; iOp++ )
		{
			stTeamBuff kDeck = (stTeamBuff) akArray[iOp];
			if( aAdjutant != null )
			{
				aAdjutant.SetDeckEffect( kDeck );
				aAdjutant.UpdateDeckEffect( kDeck );
			}
		}		
	}
}
