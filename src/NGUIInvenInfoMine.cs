/*
 * Shows one owned equipment item's icon, name, required grade and level, stats, reinforcement
 * progress and option lines, and can tint the stats against another item. SetInfo must run first:
 * it stores the item data and its item list, which SetCompareInfo, SetReinforceExp and
 * ApplyReinforce all read through ItemData. The static GetReinforceValue turns accumulated
 * reinforcement exp into a step count and a progress fraction, and it is shared with
 * NGUIInvenInfoSelected. SetReinforceExp adds points to a pending total and redraws;
 * ApplyReinforce then writes the resulting step and exp back onto the item.
 */
using UnityEngine;

public class NGUIInvenInfoMine : MonoBehaviour {
    /// <summary>
    /// Number of reinforcement steps; exp beyond the sum of all step costs reports step 5 with full
    /// progress.
    /// </summary>
    private 
const int

kMaxStep


=
5
;
public GameObject equipmentItemPrefab;

public UILabel				itemName;
public UIWidget				equipmentItemPlace;
public UILabel				reqGradeLabel;
public UILabel				reqLevelLabel;
public UILabel				attLabel;
public UILabel				defLabel;
public UILabel				hpLabel;
public UILabel				rngLabel;
public UILabel				reinfoceLabel;
public UIProgressBar		reinfoceProgress;
public UILabel				reinfoceProgressLabel;
public UILabel				optionLabel;
public UIButton				releaseButton;
public UIButton				reinforceButton;
public UIButton				addGemsButton;

protected NGUIInvenEquipItemData	equipItemData   =   null;
protected NGUIInvenEquipItemData	compareItemData;
protected bool						reinforceMode		=		false;
protected int						reinforceExp;
/// <summary>
/// Exp added through SetReinforceExp, kept apart from the stored reinforceExp until ApplyReinforce
/// writes their sum.
/// </summary>
protected int						addedReinforceExp		=		0;
/// <summary>
/// Set only by SetReinforceExp, so ApplyReinforce writes 0 unless SetReinforceExp ran first.
/// </summary>
protected int						reinforceStep;

public NGUIInvenEquipItemData			ItemData					{ get { return equipItemData; } }
public bool								IsReinforceMode									{ get { return reinforceMode; } }
public int								ReinforceExp									{ get { return reinforceExp; } }
public int								AddedReinforceExp									{ get { return addedReinforceExp; } }
	private void Awake()
{
	BroadcastMessage( "OnLocalize", SendMessageOptions.DontRequireReceiver );
}
public void SetInfo( NGUIInvenEquipItemData data )
{
	this.equipItemData					=	data;
	
	stItem	item			=	data.item;
	
	stItemList	itemList;
	// A failed lookup destroys the whole panel and leaves itemInfo unset.
	if( !DataManager.GetItemList( item.nItemID, out itemList ) )
	{
		NGUITools.Destroy( gameObject );
		return;
	}
	
	data.itemInfo				=	itemList;
	
	reinforceExp		=	(int)data.item.exp;

	this.reinfoceLabel.gameObject.SetActive( true );
	
	if( InventoryScene.IsWeapon( itemList.nType ) )
	{
		if( this.releaseButton != null )		this.releaseButton.gameObject.SetActive( false );
	}
	
	NGUIInvenEquipmentItem	item_		=	NGUITools.AddChild( equipmentItemPlace.gameObject, equipmentItemPrefab )		.GetComponent<NGUIInvenEquipmentItem>();
	item_.SetItemData( item, false );
	item_.EnableCompareLabel( false );
	
	itemName.text				=	DataManager.TEXT( itemList.strItemNameKey );
	
	// nNeedLevel packs grade and level in units of 30: a value of 65 shows grade 2, level 5.
	int		reqGrade			=	itemList.nNeedLevel / 30;
	int		reqLevel			=	itemList.nNeedLevel % 30;
	reqGradeLabel.text			=	reqGrade.ToString();
	reqLevelLabel.text			=	reqLevel.ToString();
	
	attLabel.text				=	itemList.nATT.ToString();
	defLabel.text				=	itemList.nDEF.ToString();
	hpLabel.text				=	itemList.nHP.ToString();
	rngLabel.text				=	itemList.fAttRange.ToString();
	
	
	int		step				=	0;
	float	progress			=	0.0f;
	
    GetReinforceValue( ItemData.itemInfo, reinforceExp, out step, out progress );
	this.reinfoceLabel.text		=	( step == 0 ) ? string.Empty : "+" + item.nRefine.ToString();
	
	reinfoceProgress.value		=	progress;
	// Clamps a negative ratio, which a negative stored exp would produce, before the percent text
	// is built.
	if( reinfoceProgress.value < 0.0f )
		reinfoceProgress.value	=	0.0f;
	reinfoceProgressLabel.text	=	string.Format( "{0:f1}%", reinfoceProgress.value * 100.0f );
	
	
	// Lines from the item's own 8 effect slots come first, then the 12 from its item list. Slots
	// whose type is 0 or below are skipped, and every line is appended to the label's current
	// text.
	for( int i = 0;i < 8;++i )
	{
		if( item.arrEffectType[i] <= 0 )			continue;
		
		string		optionString	=	DataManager.GetStringDefineFromValue( item.arrEffectType[i] );
		
		optionLabel.text			+=	optionString + " : " + item.arrEffectValue[i] + "\n";
	}
	for( int i = 0;i < 12;++i )
	{
		if( itemList.nEffect_Type[i] <= 0 )		continue;
		
		string		optionString	=	DataManager.GetStringDefineFromValue( itemList.nEffect_Type[i] );
		
		optionLabel.text			+=	optionString + " : " + itemList.fEffect_Value[i] + "\n";
	}
}
public void SetCompareInfo( NGUIInvenEquipItemData item )
{
	this.compareItemData					=	item;
	
	
	
	// Each difference only picks the color tag and arrow; the figure shown is this item's own
	// value. For example, ATT 50 against 40 gives a green arrow and 50.
	int		att_				=	(int)equipItemData.itemInfo.nATT	-	(int)item.itemInfo.nATT;
	int		def_				=	(int)equipItemData.itemInfo.nDEF	-	(int)item.itemInfo.nDEF;
	int		hp_					=	(int)equipItemData.itemInfo.nHP		-	(int)item.itemInfo.nHP;
	float	rng_				=	equipItemData.itemInfo.fAttRange			-	item.itemInfo.fAttRange;
	
	
	const string	upText		=	"[00ff00]▲ ";
	const string	downText	=	"[ff0000]▼ ";
	const string	sameText	=	"[aaaaaa]";
	
	attLabel.text				=	(( att_ > 0 ) ? upText : ((att_ < 0) ? downText : sameText)) + Mathf.Abs(equipItemData.itemInfo.nATT) + "[-]";
	defLabel.text				=	(( def_ > 0 ) ? upText : ((def_ < 0) ? downText : sameText)) + Mathf.Abs(equipItemData.itemInfo.nDEF) + "[-]";
	hpLabel.text				=	(( hp_  > 0 ) ? upText : ((hp_  < 0) ? downText : sameText)) + Mathf.Abs(equipItemData.itemInfo.nHP) + "[-]";
	rngLabel.text				=	(( rng_ > 0 ) ? upText : ((rng_ < 0) ? downText : sameText)) + string.Format( "{0:f1}", Mathf.Abs(equipItemData.itemInfo.fAttRange).ToString() ) + "[-]";
}
protected void enabledCompareIcon( bool flag )
{
	this.attLabel.gameObject.SetActive( flag );
	this.defLabel.gameObject.SetActive( flag );
	this.hpLabel.gameObject.SetActive( flag );
}

public void OnClickClose()
{
	// 비교창 지워고
	if( this.equipItemData != null && equipItemData.scene != null )
		this.equipItemData.scene.SendMessage( "CloseEquipmentInfo", SendMessageOptions.DontRequireReceiver );
}

/// <summary>
/// Hides the release, reinforce and add-gems buttons while reinforcement is on, and shows them when
/// it is off.
/// </summary>
public void SetReinfroceMode( bool enable )
{
	this.reinforceMode						=	enable;
	
	releaseButton.gameObject.SetActive( !enable );
	reinforceButton.gameObject.SetActive( !enable );
	addGemsButton.gameObject.SetActive( !enable );
}
// 강화경험치값 들어왔다
public static void GetReinforceValue( stItemList itemList, int reinforceExp, out int step, out float progress )
{
	// Step i costs multiplier × 30 × (i+1) × nNeedLevel. The multiplier is 1, 2, 3 or 5 by
	// reinforceType, and 5 for any other type.
	int[]		stepExp			=	new int[kMaxStep];
	for( int i = 0;i < kMaxStep;++i )
	{
		int		multiplier;
		if( itemList.reinforceType == DataManager.ReinforceTypeOwnedSingle )			multiplier	=	1;
		else if( itemList.reinforceType == DataManager.ReinforceTypeOwnedMulti )		multiplier	=	2;
		else if( itemList.reinforceType == DataManager.ReinforceTypeNoneSingle )		multiplier	=	3;
		else if( itemList.reinforceType == DataManager.ReinforceTypeNoneMulti )		multiplier	=	5;
		else																			multiplier	=	5;
		
        stepExp[i] = multiplier * 30 * (i + 1) * itemList.nNeedLevel;
	}
	
	float			exp				=	reinforceExp;
	
	// Full step costs are subtracted until the remainder no longer exceeds the next cost. For
	// example, multiplier 1 with nNeedLevel 10 gives costs 300, 600, 900, 1200 and 1500. Exp 700
	// yields step 1 with progress 400/600 ≈ 0.67, while exp exactly 300 stays at step 0 with
	// progress 1.0.
	for( step = 0;step < kMaxStep;step++ )
	{
		// 부족
		if( exp - stepExp[step] <= 0.0f )
			break;
		
		exp			-=	stepExp[step];
	}
	
	if( step >= kMaxStep )
	{
		// max
		step				=	kMaxStep;
		progress			=	1.0f;
	}
	else
	{
		progress			=	exp / stepExp[step];
	}
}

// 강화포인트 사용했다
public void SetReinforceExp( float point )
{
	// Points accumulate, and the step is recomputed from the stored exp plus the whole pending
	// total.
	addedReinforceExp						+=	(int)point;

	float	progress		=	0.0f;
	GetReinforceValue( ItemData.itemInfo, reinforceExp + addedReinforceExp, out reinforceStep, out progress );
	this.reinfoceLabel.text		=	( reinforceStep == 0 ) ? string.Empty : "+" + reinforceStep.ToString();
	
	reinfoceProgress.value		=	progress;
	if( reinfoceProgress.value < 0.0f )
		reinfoceProgress.value	=	0.0f;
    reinfoceProgressLabel.text = string.Format("{0:f1}%", reinfoceProgress.value * 100.0f);
}

public void ApplyReinforce()
{
	ItemData.item.plus			=	reinforceStep;
    ItemData.item.exp		            =   reinforceExp + addedReinforceExp;
}
}
