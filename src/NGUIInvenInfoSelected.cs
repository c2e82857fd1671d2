/*
 * Shows an inventory item for the first selected character: icon, name, required grade and level,
 * whether that character can equip it, stats, reinforcement progress and option lines. SetInfo
 * loads the character, its basic data and the item list. On any failed lookup it destroys the
 * panel and returns false; otherwise it fills every widget and returns true. Reinforcement step
 * and progress come from NGUIInvenInfoMine.GetReinforceValue. SetCompareInfo tints the stat labels
 * against another item and needs SetInfo to have stored equipItemData first.
 */
using UnityEngine;

public class NGUIInvenInfoSelected : MonoBehaviour {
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
public UILabel				availableLabel;
public UILabel				attLabel;
public UILabel				defLabel;
public UILabel				hpLabel;
public UILabel				rngLabel;
public UILabel				reinfoceLabel;
public UIProgressBar		reinfoceProgress;
public UILabel				reinfoceProgressLabel;
public UILabel				optionLabel;
public UIButton				sellButton;
public UIButton				reinforceButton;
public UIButton				addGemsButton;
public UIButton				equipButton;

public GameObject BtnObj;
public UITexture[] UIBtnList;

// consts & buffers just to minimize cost

protected stCharacter			character;
protected stCharacterBasic      characterBasic;
protected NGUIInvenEquipItemData	equipItemData;
protected NGUIInvenEquipItemData	compareItemData;
protected bool					reinforceMode		=	false;
protected int					reinforceExp;

protected float					reinforceValue;
protected int					addedReinforceExp     =   0;
/// <summary>
/// Per-step costs that SetInfo fills with the same formula GetReinforceValue uses.
/// </summary>
protected float[]				stepExp			=	new float[kMaxStep];

public NGUIInvenEquipItemData			ItemData				{ get { return equipItemData; } }
public bool								IsReinforceMode							{ get { return reinforceMode; } }
private void Awake()
{
	BroadcastMessage( "OnLocalize", SendMessageOptions.DontRequireReceiver );
}
public bool SetInfo( NGUIInvenEquipItemData data )
{

    // Selected character 0 decides availability. A missing character or basic record destroys the
    // panel and returns false before the item is stored.
    character = DataManager.GetSelectedChar( 0 );
    if (character == null)
    {
        NGUITools.Destroy( gameObject );
        return false;
    }
    if (!DataManager.GetBasicCharacter(character.strKey, out characterBasic))
    {
        NGUITools.Destroy( gameObject );
        return false;
    }

    equipItemData					=	data;
	
	stItem	item		=	data.item;
	
	stItemList	itemList;
	if( !DataManager.GetItemList( item.nItemID, out itemList ) )
	{
		NGUITools.Destroy( gameObject );
        return false;
	}
	
	reinforceExp				=	(int)data.item.exp;
	
	reinfoceLabel.gameObject.SetActive( true );
	
	
	// 강화수치 미리해두자
	for( int i = 0;i < kMaxStep;++i )
	{
		int		multiplier;
		// Reads data.itemInfo, which this method does not fill, so the caller must set it. For
		// example, OwnedSingle with nNeedLevel 10 gives costs 300, 600, 900, 1200 and 1500.
		if( data.itemInfo.reinforceType == DataManager.ReinforceTypeOwnedSingle )			multiplier	=	1;
		else if( data.itemInfo.reinforceType == DataManager.ReinforceTypeOwnedMulti )		multiplier	=	2;
		else if( data.itemInfo.reinforceType == DataManager.ReinforceTypeNoneSingle )		multiplier	=	3;
		else if( data.itemInfo.reinforceType == DataManager.ReinforceTypeNoneMulti )		multiplier	=	5;
		else																				multiplier	=	5;
		
        stepExp[i] = multiplier * 30 * (i + 1) * data.itemInfo.nNeedLevel;
	}


	NGUIInvenEquipmentItem	item_			=	NGUITools.AddChild( equipmentItemPlace.gameObject, equipmentItemPrefab )	.GetComponent<NGUIInvenEquipmentItem>();
	item_.SetItemData( item, false );
	item_.EnableCompareLabel( false );
	
	itemName.text				=	DataManager.TEXT( itemList.strItemNameKey );
	
	// The same 30-based split as the owned view: nNeedLevel 65 reads grade 2, level 5.
	int		reqGrade			=	itemList.nNeedLevel / 30;
	int		reqLevel			=	itemList.nNeedLevel % 30;
	reqGradeLabel.text			=	reqGrade.ToString();
	reqLevelLabel.text			=	reqLevel.ToString();
	
	
	// 장착가능여부
	bool	available		=	false;
	// The item is equipable when it has no class requirement or matches the character's class, and
	// the character's level reaches nNeedLevel. For example, nNeedLevel 40 with a level 35
	// character disables and greys the equip button and shows red text.
	if( itemList.nNeedClass == DataManager.GetStringDefine( "CL_NONE" ) || itemList.nNeedClass == (int)characterBasic.nClass )		// 빈칸이거나 같은 클래스 무기
	{
		if( itemList.nNeedLevel <= (int)character.nLevel )	// 장착가능레벨이 되는지
			available		=	true;
	}
	
	if( available )
	{
		this.equipButton.isEnabled		=	true;
		availableLabel.text				=	"[ffffff]" + DataManager.TEXT( "Available" ) + "[-]";
	}
	else
	{
		this.equipButton.isEnabled		=	false;
		this.equipButton.defaultColor	=	new Color( 0.8f, 0.8f, 0.8f );
		availableLabel.text				=	"[ff0000]" + DataManager.TEXT( "Not Available" ) + "[-]";
	}
	
	
	attLabel.text				=	itemList.nATT.ToString();
	defLabel.text				=	itemList.nDEF.ToString();
	hpLabel.text				=	itemList.nHP.ToString();
	rngLabel.text				=	itemList.fAttRange.ToString();
	
	
	int		step				=	0;
	float	progress			=	0.0f;
	
	NGUIInvenInfoMine.GetReinforceValue( ItemData.itemInfo, reinforceExp, out step, out progress );
	// The label shows the computed step, blank at step 0, and the bar gets the remaining fraction
	// clamped at zero.
	this.reinfoceLabel.text		=	( step == 0 ) ? string.Empty : "+" + step.ToString();
	
	reinfoceProgress.value		=	progress;
	if( reinfoceProgress.value < 0.0f )
		reinfoceProgress.value	=	0.0f;
	reinfoceProgressLabel.text	=	string.Format( "{0:f1}%", reinfoceProgress.value * 100.0f );
	
	// Item effect slots (8) come before item-list effects (12). Non-positive types are skipped,
	// and lines are appended to the label's text.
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

	return true;
}
public void SetCompareInfo( NGUIInvenEquipItemData item )
{
	this.compareItemData					=	item;
	
	
	int		att_				=	equipItemData.itemInfo.nATT - item.itemInfo.nATT;
	int		def_				=	equipItemData.itemInfo.nDEF - item.itemInfo.nDEF;
	int		hp_					=	equipItemData.itemInfo.nHP  - item.itemInfo.nHP;
	float	rng_				=	equipItemData.itemInfo.fAttRange - item.itemInfo.fAttRange;
	
	
	const string	upText		=	"[00ff00]▲ ";
	const string	downText	=	"[ff0000]▼ ";
	const string	sameText	=	"[aaaaaa]";
	
	// The sign of each difference chooses green up, red down or grey; the figure shown is this
	// item's own value.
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

/// <summary>
/// Asks the owning scene to close the equipment info; DontRequireReceiver means a scene without
/// CloseEquipmentInfo raises no error.
/// </summary>
public void OnClickClose()
{
	// 비교창 지워고
	
	equipItemData.scene.SendMessage( "CloseEquipmentInfo", SendMessageOptions.DontRequireReceiver );
}
}
