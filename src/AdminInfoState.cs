/*
 * Shows one dominion entry on a selection panel. Awake hides all four state widgets. SetInfo names
 * the entry from DataManager.DominionLandDatas and switches on the widgets matching the state. A
 * click reports the dominion up the hierarchy through SendMessageUpwards.
 */
using UnityEngine;

public class AdminInfoState : MonoBehaviour 
{
	public enum EState
	{
		OccupyState,
		AttackState,
		DeclareEnable,	//선전포고 가능
		NotLinkedState,	//인접하지 않음
	}

	public UIWidget onTexture;
	public UIWidget offTexture;
	public UIWidget offTexture2;
	public UIWidget glowTexture;
	public UILabel stateNameLabel;


	EState mState;
	int mDominionNumber;

	void Awake()
	{
		NGUITools.SetActive( onTexture.gameObject, false );
		NGUITools.SetActive( offTexture.gameObject, false );
		NGUITools.SetActive( offTexture2.gameObject, false );
		NGUITools.SetActive( glowTexture.gameObject, false );
	}

	/// <summary>
	/// Only activates widgets and never hides them, so it relies on Awake having turned all four
	/// off. An unknown dominion leaves the label text as it was.
	/// </summary>
	public void SetInfo( EState state_, int dominion_ )
	{
		mState = state_;
		mDominionNumber = dominion_;

		stDominionLandData dominionData;
		if( DataManager.DominionLandDatas.TryGetValue( dominion_, out dominionData ) )
		{
			stateNameLabel.text = DataManager.TEXT( dominionData.landName );
		}

		if( mState == EState.OccupyState )
		{
			NGUITools.SetActive( onTexture.gameObject, true );
		}
		else if( mState == EState.AttackState )
		{
			NGUITools.SetActive( offTexture2.gameObject, true );
		}
		else if( mState == EState.DeclareEnable )
		{
			NGUITools.SetActive( offTexture.gameObject, true );
			NGUITools.SetActive( glowTexture.gameObject, true );
		}
		else if( mState == EState.NotLinkedState )
		{
			NGUITools.SetActive( offTexture.gameObject, true );
		}		
	}

	public void OnButtonClicked()
	{
		// An ancestor needs a PickDominion(int) method to receive this; for example, dominion 3
		// arrives as 2.
		SendMessageUpwards( "PickDominion", mDominionNumber - 1 ); //dominion은 1~6이 순서대로 오지 않음.. 그래서 1을 빼줌
	}
	
}
