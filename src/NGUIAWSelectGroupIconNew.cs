/*
 * Shows one team of five adjutants as a selectable icon. Awake puts an adjutant slot prefab into
 * each SlotPlace child of the grid, Init stores the team index, whether it can be touched and the
 * click callback, and then fills the slots from the player's deck. A click passes the team index
 * to the callback, and selection toggles the outline.
 */
using UnityEngine;

public class NGUIAWSelectGroupIconNew : MonoBehaviour {

	public UIGrid			AdjutantGrid;				// 자신의 슬롯 오브젝트를 관리할 그리드
	public GameObject[]		slots = new GameObject[5];	//슬롯 5개
	public UILabel			nameLabel;					// 용병단의 이름을 관리할 레이블
	public UITexture		outLineTexture;				// 용병단 선택시 활성화될 테두리

	public	NGUIAdjutantSlot[]	adjutantSlot = new NGUIAdjutantSlot[5];
	public	UITexture[]			defeatTexture = new UITexture[5];
	public	UIProgressBar[]		AdjutantHP	= new UIProgressBar[5];

	protected const int VALUE_ADJUTANTSLOT_COUNT = 5;

	private OnClickIcon			onClickIcon = null;

	protected int	nGroupIndex			= -1;		// 내가 몇번째 그룹인지

	protected	bool	canTouch		= false;

	void Awake()
	{
		BroadcastMessage( "OnLocalize", SendMessageOptions.DontRequireReceiver );
		for( int i=0; i<defeatTexture.Length; i++ )
		{
			if( defeatTexture[i] != null )
			{
				NGUITools.SetActive( defeatTexture[i].gameObject, false );
			}
		}
		
		GameObject	prefabAdjutant	= MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_AdjutantSlot");
		for( int i=0; i<adjutantSlot.Length; i++ )
		{
			// Slot i goes under the child named "SlotPlace" + (i + 1), so the children are
			// SlotPlace1 to SlotPlace5.
			Transform	trReward	= AdjutantGrid.transform.FindChild( "SlotPlace" + (i+1).ToString() );
			GameObject	objReward	= NGUITools.AddChild( trReward.gameObject, prefabAdjutant );
			adjutantSlot[i]			= objReward.GetComponent<NGUIAdjutantSlot>();
		}
	}

	//--------------------------------------
	// 자신이 몇번째 그룹이며 자신이 꽉차있는지 정보와 슬롯오브젝트에 등록된 선택 이벤트 후커를 등록
	public void Init( int nIndex, bool bCanTouch, OnClickIcon _onClickIcon )
	{
		nGroupIndex				= nIndex;
		onClickIcon				= _onClickIcon;

		canTouch				= bCanTouch;

		// The label is one-based, so index 0 shows as team 1.
		nameLabel.text			= string.Format(DataManager.TEXT("Team{0}"), nIndex + 1);
		SetAdjutantFace();
	}

	public void SetAdjutantFace()
	{
		for( int i=0; i<VALUE_ADJUTANTSLOT_COUNT; i++ )
		{
			// Each team takes five deck entries in a row; for example, team 2, slot 3 reads deck
			// entry 2 * 5 + 3 = 13.
			int nAdjutant  = nGroupIndex * VALUE_ADJUTANTSLOT_COUNT + i;

			stAdjutant	adjutant	= DataManager.instance.myDeck[nAdjutant];

			// An empty key or the literal text "null" marks an empty deck place, and its slot is
			// hidden.
			if( !string.IsNullOrEmpty( adjutant.strDefaultKey ) && adjutant.strDefaultKey != "null" )
			{
				stAdjutant	stadjutant;

				if( DataManager.GetAdjutant( adjutant.strID, out stadjutant ) == false)
					continue;

				adjutantSlot[i].SetAdjutant( stadjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE);

				int nMaxHp, nMaxAtt, nMaxDef;

				NGUISelectAdjutant.GetAddEquipStat ( stadjutant, out nMaxAtt, out nMaxDef, out nMaxHp, false);

				// The HP bar is the adjutant's current total HP divided by its maximum HP with
				// equipment.
				AdjutantHP[i].value	= (float)adjutant.iTotalHP / (float)nMaxHp;

				NGUITools.SetActive( slots[i], true );

				if( adjutant.iTotalHP == 0 )
				{
					if( defeatTexture[i] != null )
					{
						NGUITools.SetActive( defeatTexture[i].gameObject, true );
					}
				}
			}
			else
			{
				NGUITools.SetActive( slots[i], false );
			}
		}

		// Lays the grid out again after slots were shown or hidden.
		AdjutantGrid.Reposition();
	}

	public void OnClick()
	{
		// Clicks are ignored unless Init allowed touch.
		if( canTouch == false )
			return;

		if( onClickIcon != null )
		{
			onClickIcon( nGroupIndex );
		}
	}

	public void OnSelect( bool isSelected )
	{
		NGUITools.SetActive(outLineTexture.gameObject, isSelected);//선택일시 활성화된다.
	}

	//----------------------------------------
	public	delegate void	OnClickIcon( int nIndex );
}
