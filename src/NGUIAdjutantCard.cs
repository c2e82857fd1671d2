/*
 * Hosts an NGUIAdjutantCardNew created under uiCardNewPlace and forwards card operations to it.
 * SetInfo replaces any earlier instance with a fresh one from the prefab, and Close tears it down
 * at once. Most other methods do nothing when no card is hosted. cardBase and imgFace both return
 * the same hosted card.
 */
using UnityEngine;

public class NGUIAdjutantCard : MonoBehaviour
{
	public GameObject adjutantCardNewPrefab;
	public UIWidget uiCardNewPlace;

	public UITexture cardFrontTexture;
	public UITexture cardBackTexture;
	public BoxCollider frontCollider;
	public BoxCollider backCollider;
	public UITexture faceTexture;
	public UILabel levelLabel;
	public UILabel frontNameLabel;
	public UILabel classLabel;
	public UILabel backNameLabel;
	public UILabel ATTLabel;
	public UILabel HPLabel;
	public UILabel RNGLabel;
	public UILabel DEFLabel;
	public UILabel LDSLabel;
	public UILabel STRLabel;
	public UILabel INTLabel;
	public UILabel POLLabel;
	public UIGrid starGrid;
	public UITexture[] starTexture = new UITexture[6];

	public UITexture skillIcon01Texture;
	public UITexture skillIcon02Texture;
	public UITexture skillIcon03Texture;
	public UITexture skillToolTipTxture;
	public UILabel skillToolTipNameLabel;
	public UILabel skillToolTipDescLabel;

	public NGUIUpDownArrow compATTArrow;
	public NGUIUpDownArrow compDEFArrow;
	public NGUIUpDownArrow compHPArrow;

	public UILabel compATTLabel;
	public UILabel compDEFLabel;
	public UILabel compHPLabel;

	public UITexture biographyTexture;
	public UILabel biographyLabel;

	public UIPanel cardPanel;

	protected stAdjutant mAdjutant;
	protected stAdjutant mAdjutantOrigin;
	protected stAdjutantData mAdjutantData;

	public delegate void OnClickAdjutantCard(GameObject goButton);

	public OnClickAdjutantCard onClickAdjutantCard;

	protected bool mbSimple;

	public NGUIAdjutantCardNew nguiCardNew;
	public NGUIAdjutantCardNew cardBase { get { return nguiCardNew; } }
	public NGUIAdjutantCardNew imgFace { get { return nguiCardNew; } }
	

	enum ECardGrade
	{
		eCG_D,
		eCG_C,
		eCG_B,
		eCG_A,
		eCG_MAX
	}

	protected bool mIsCardFront = true;
	public bool IsCardFront
	{
		get
		{
			return mIsCardFront;
		}
	}

	protected int mInfoButtonCount = -1;


	// Use this for initialization
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public bool SetInfo(stAdjutant adjutantInfo, bool bCardFront = true, bool bInfoButton = true)
	{
		if (nguiCardNew != null)
		{
			// Destroy takes effect at the end of the frame, so the old card may still exist
			// briefly beside the new one.
			UnityEngine.Object.Destroy(nguiCardNew.gameObject);
		}

		nguiCardNew = NGUITools.AddChild(uiCardNewPlace.gameObject, adjutantCardNewPrefab.gameObject).GetComponent<NGUIAdjutantCardNew>();

		// Returns true in every case; the two flags go straight to the hosted card.
		nguiCardNew.SetInfo(adjutantInfo, bCardFront, bInfoButton);

		return true;
	}

	public stAdjutant GetAdjutant()
	{
		return nguiCardNew.GetAdjutant();
	}

	internal void SetDepth(int depth)
	{
		UIPanel panel = this.GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = depth;
		}
		if (nguiCardNew != null)
		{
			// The hosted card gets one depth above this panel so it draws on top, e.g. depth 5
			// puts the card at 6.
			nguiCardNew.SetDepth(depth + 1);
		}
	}
	internal void OnClickInfoButton()
	{
		if (nguiCardNew != null)
		{
			nguiCardNew.OnInfoButtonClick();
		}
	}
	
	internal void OnClickInfoSelectedTab(int nTabInfo)
	{
		if (nguiCardNew != null)
		{
			nguiCardNew.SetCardInfoTab(nTabInfo);
		}
	}

	/// <summary>
	/// Parameterless form for UI events; it acts the same as OnClickInfoButton and selects no tab.
	/// </summary>
	public void OnClickInfoSelectedTab()
	{
		OnClickInfoButton();
	}

	public void Close()
	{
		if (nguiCardNew != null)
		{
			// Lets the card clean up before its object is destroyed at once; clearing the field
			// sends later calls into the null checks.
			nguiCardNew.Close();

			NGUITools.DestroyImmediate(nguiCardNew.gameObject);

			nguiCardNew = null;
		}
	}

	public void EnableInput(bool bEnable)
	{
		if (nguiCardNew != null)
		{
			nguiCardNew.EnableInput(bEnable);
		}
	}

	public void SetAuctionStyle()
	{
		nguiCardNew.SetAuctionStyle();
	}

	public bool GetActiveAdjutantInfo()
	{
		// Reports false when no card is hosted.
		if (nguiCardNew == null )
		{
			return false;
		}

		return nguiCardNew.GetActiveAdjutantInfo();
	}

	public void CloseStageAdjutantInfo()
	{
		if (nguiCardNew == null)
		{
			return;
		}

		nguiCardNew.OnClickStageAdjutantInfoClose();
	}
}
