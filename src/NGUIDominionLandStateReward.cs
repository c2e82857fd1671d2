/*
 * Popup that shows up to three reward icons with counts, a title and a description for taking over
 * a whole region. Awake hides every slot and asks child components to localize. SetInfo then fills
 * slots from left to right, one for each positive field of the state, and formats the localized
 * labels with the region's name.
 */
using UnityEngine;

public class NGUIDominionLandStateReward : TKPopup 
{
	public UIWidget windowContainer;
	public UILabel actionLabel;
	public UILabel descLabel;
	public  UITexture[] rewardTextureArray = new UITexture[ 3 ];
	public  UILabel[] rewardPointLabelArray = new UILabel[ 3 ];

	/// <summary>
	/// Matches the length of both arrays; no slot past this index is touched.
	/// </summary>
	private	const int	cMAXCOUNT		= 3;
	protected NGUIDominionCapitalReward dominionScrollView;

	void Awake()
	{
		for( int i = 0; i < cMAXCOUNT; ++i )
		{
			NGUITools.SetActive( this.rewardTextureArray[ i ].gameObject, false );
			NGUITools.SetActive( this.rewardPointLabelArray[ i ].gameObject, false );
		}
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public void SetInfo( stDominionState dominionState )
	{
		// SetInfo only turns slots on; hiding them happens in Awake.
		int iIndex = 0;

		// The checks run in a fixed order (_curNum, _curLimit, gold, exp), and each positive value
		// takes the next free slot, so zero values leave no gap; e.g. _curNum 0, _curLimit 2, gold
		// 5, exp 3 fill slots 0 to 2 with "x2", "x5", "x3". When all four are positive, exp finds
		// iIndex at 3 and is not shown.
		if( dominionState._curNum > 0 && iIndex<cMAXCOUNT )
		{
			NGUITools.SetActive( this.rewardTextureArray[ iIndex ].gameObject, true );
			NGUITools.SetActive( this.rewardPointLabelArray[ iIndex ].gameObject, true );
			this.rewardTextureArray[ iIndex ].mainTexture = Resources.Load<Texture2D>( "Images/UI/Dominion/icon_Rice" );
			this.rewardPointLabelArray[ iIndex ].text = "x" + dominionState._curNum.ToString();
			iIndex ++;
		}
		
		if( dominionState._curLimit > 0 && iIndex<cMAXCOUNT )
		{
			NGUITools.SetActive( this.rewardTextureArray[ iIndex ].gameObject, true );
			NGUITools.SetActive( this.rewardPointLabelArray[ iIndex ].gameObject, true );
			this.rewardTextureArray[ iIndex ].mainTexture = Resources.Load<Texture2D>( "Images/UI/Dominion/icon_Gold" );
			this.rewardPointLabelArray[ iIndex ].text = "x" + dominionState._curLimit.ToString();
			iIndex ++;
		}
		
		if( dominionState.gold > 0 && iIndex<cMAXCOUNT )
		{
			NGUITools.SetActive( this.rewardTextureArray[ iIndex ].gameObject, true );
			NGUITools.SetActive( this.rewardPointLabelArray[ iIndex ].gameObject, true );
			this.rewardTextureArray[ iIndex ].mainTexture = Resources.Load<Texture2D>( "Images/UI/Dominion/icon_Hammer" );
			this.rewardPointLabelArray[ iIndex ].text = "x" + dominionState.gold.ToString();
			iIndex ++;
		}

		if( dominionState.exp > 0 && iIndex<cMAXCOUNT )
		{
			NGUITools.SetActive( this.rewardTextureArray[ iIndex ].gameObject, true );
			NGUITools.SetActive( this.rewardPointLabelArray[ iIndex ].gameObject, true );
			this.rewardTextureArray[ iIndex ].mainTexture = Resources.Load<Texture2D>( "Images/UI/Dominion/icon_Book" );
			this.rewardPointLabelArray[ iIndex ].text = "x" + dominionState.exp.ToString();
			iIndex ++;
		}

		// Both the format string and the region name pass through DataManager.TEXT, so each is
		// localized before the name is inserted.
		this.actionLabel.text = string.Format( DataManager.TEXT( "{0} Conquest" ), DataManager.TEXT( dominionState.strStateName ) );
		
		this.descLabel.text = string.Format( DataManager.TEXT( "You have taken over the whole region of {0}." ), DataManager.TEXT( dominionState.strStateName ) );
	}
}
