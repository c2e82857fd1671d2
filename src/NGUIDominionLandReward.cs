/*
 * Drives a land tile's NGUI display. SetLandRewardInfo hides every reward icon and shows only the
 * one for the largest of four resource points. It then clears the event flag, re-lays out the grid
 * and switches to the castle view. SelectView switches between the castle art, the all-rewards
 * container or nothing. The castle view reads the capital flag that EnableCapitalCastle stores, so
 * the flag set beforehand decides which castle texture appears.
 */
using UnityEngine;

public class NGUIDominionLandReward : MonoBehaviour 
{
	public UITexture castleTexture;
	public UITexture castleCapitalTexture;
	public UITexture eventFlagTexture;
	public UIWidget landAllRewardContainer;
	/// <summary>
	/// Indexed by ERewardType values, so the slot order must match RICE, GOLD, HAMMER, BOOK.
	/// </summary>
	public UIWidget[] rewardContainer = new UIWidget[ 4 ];
	public UIGrid rewardGrid;
	public UITexture supportTexture;
	public GameObject effectUnderAttack;

	public enum ERewardType
	{
		RICE = 0,
		GOLD,
		HAMMER,
		BOOK,
		MAX
	};

	public enum EViewType
	{
		NONE = 0,
		CASTLE, // 성
		RESOURCE // 자원
	};

	/// <summary>
	/// Kept so SelectView(CASTLE) can bring back the right castle texture after another view hid
	/// both.
	/// </summary>
	protected bool capitalCastle = false;

	public void SetLandRewardInfo( int _ricePoint, int _goldPoint, int _hammerPoint, int _bookPoint )
	{
		for( int i = 0; i < this.rewardContainer.Length; ++i )
		{
			NGUITools.SetActive( this.rewardContainer[ i ].gameObject, false );
		}

		int maxPoint = Mathf.Max( _ricePoint, _goldPoint );
		maxPoint = Mathf.Max( maxPoint, _hammerPoint );
		maxPoint = Mathf.Max( maxPoint, _bookPoint );

		int rewardContainerIndex = 0;

		// Ties go to the first match in RICE, GOLD, HAMMER, BOOK order; e.g. rice 3, gold 5,
		// hammer 5, book 1 gives max 5 and picks GOLD (index 1).
		if( _ricePoint == maxPoint )
		{
			rewardContainerIndex = (int)ERewardType.RICE;
		}
		else if( _goldPoint == maxPoint )
		{
			rewardContainerIndex = (int)ERewardType.GOLD;
		}
		else if( _hammerPoint == maxPoint )
		{
			rewardContainerIndex = (int)ERewardType.HAMMER;
		}
		else if( _bookPoint == maxPoint )
		{
			rewardContainerIndex = (int)ERewardType.BOOK;
		}
		
		NGUITools.SetActive( this.rewardContainer[ rewardContainerIndex ].gameObject, true );

		NGUITools.SetActive( this.eventFlagTexture.gameObject, false );

		// Re-laid out after the activation changes so the grid positions only the visible reward.
		rewardGrid.Reposition();
		SelectView( EViewType.CASTLE );
	}

	public void SelectView( EViewType _viewType )
	{
		if( _viewType == EViewType.NONE )
		{
			NGUITools.SetActive( this.castleCapitalTexture.gameObject, false );
			NGUITools.SetActive( this.castleTexture.gameObject, false );
			NGUITools.SetActive( this.landAllRewardContainer.gameObject, false );
		}
		else if( _viewType == EViewType.CASTLE )
		{
			// Exactly one of the two castle textures is shown, chosen by the stored capital flag.
			NGUITools.SetActive( this.castleCapitalTexture.gameObject, this.capitalCastle );
			NGUITools.SetActive( this.castleTexture.gameObject, !this.capitalCastle );
			NGUITools.SetActive( this.landAllRewardContainer.gameObject, false );
		}
		else if( _viewType == EViewType.RESOURCE )
		{
			NGUITools.SetActive( this.castleCapitalTexture.gameObject, false );
			NGUITools.SetActive( this.castleTexture.gameObject, false );
			NGUITools.SetActive( this.landAllRewardContainer.gameObject, true );
		}
	}

	// 수도 여부
	public void EnableCapitalCastle( bool _isCapital )
	{
		this.capitalCastle = _isCapital;
		NGUITools.SetActive( this.castleCapitalTexture.gameObject, this.capitalCastle );
		NGUITools.SetActive( this.castleTexture.gameObject, !this.capitalCastle );
	}

	public void EnableEventFlag( bool _isEnable )
	{
		NGUITools.SetActive( this.eventFlagTexture.gameObject, _isEnable );
	}

	public void EnableUnderAttack( bool _isEnable, bool _isSupport )
	{
		NGUITools.SetActive( this.effectUnderAttack.gameObject, _isEnable );
		NGUITools.SetActive( this.supportTexture.gameObject, _isSupport );
	}
}
