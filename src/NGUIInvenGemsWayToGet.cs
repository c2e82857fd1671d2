/*
 * Shows a gem item's name and icon together with up to three stages whose rewards include it. Each
 * stage row is labeled with its difficulty and stage name, and has a button that is enabled only
 * for stages already cleared. SetGemsInfo wires the row buttons, looks up the item, spawns the
 * icon and fills the rows from FindWayToGet; RefreshWayToGet reruns it with the stored kind. Each
 * click handler rebuilds the same list, picks its own index and sends story, stage and mode upward
 * through OnClickGemsWayToGetMoveStage. OnClickClose clears the stored kind, destroys the icon and
 * notifies the parent through OnCloseGemsWayToGet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class NGUIInvenGemsWayToGet : MonoBehaviour {
    /// <summary>
    /// Number of result rows; it sizes every per-row array and must match the three
    /// OnClickMoveStage handlers bound in SetGemsInfo.
    /// </summary>
    private 
const int

kMaxWayToGet


=
3
;
public GameObject equipmentItemPrefab;


public UILabel			gemsNameLabel;
/// <summary>
/// SetGemsInfo reads indices 0 to 2 and finds children by name in each, so each widget needs
/// LabelEpisode, LabelStageName and ButtonMove with a LabelMove child.
/// </summary>
public UIWidget[]		wayToGetContainer = new UIWidget[kMaxWayToGet];
protected UILabel[]		episodeLabel = new UILabel[kMaxWayToGet];
protected UILabel[]		stageNameLabel = new UILabel[kMaxWayToGet];
protected UIButton[]	moveButton = new UIButton[kMaxWayToGet];
protected UILabel[]		moveButtonLabel = new UILabel[kMaxWayToGet];

public UIWidget			itemPlace;


protected NGUIInvenEquipmentItem		equipmentItem								=	null;
	private int								gemsItemKind;
	protected stItemList					gemsItemList;
	/// <summary>
	/// Kept so the next SetGemsInfo or OnClickClose can destroy the spawned icon.
	/// </summary>
	private NGUIInvenEquipmentItem			gemsItem		;
private void Awake()
{
	BroadcastMessage( "OnLocalize", SendMessageOptions.DontRequireReceiver );
}
public void SetGemsInfo( int equipmentItemKind )
{
	this.gemsItemKind = equipmentItemKind;
	
	// One callback per row, in row order, because the handlers take no arguments and each serves a
	// fixed list index.
	EventDelegate[] buttonCallback = new EventDelegate[]{
		new EventDelegate( this, "OnClickMoveStage01" ),
		new EventDelegate( this, "OnClickMoveStage02" ),
		new EventDelegate( this, "OnClickMoveStage03" )
	};
	
	for( int i = 0;i < kMaxWayToGet;++i )
	{
		episodeLabel[i]		= wayToGetContainer[i].transform.FindChild( "LabelEpisode"				).GetComponent<UILabel>();
		stageNameLabel[i]		= wayToGetContainer[i].transform.FindChild( "LabelStageName"			).GetComponent<UILabel>();
		moveButton[i]		= wayToGetContainer[i].transform.FindChild( "ButtonMove"				).GetComponent<UIButton>();		EventDelegate.Set( moveButton[i].onClick, buttonCallback[i] );		moveButtonLabel[i]	= moveButton[i].transform.FindChild( "LabelMove" ).GetComponent<UILabel>();		// Move/Lock버튼러블
	}
	
	// An unknown kind closes the panel at once, so no row is filled.
	if( !DataManager.GetItemList( gemsItemKind, out gemsItemList ) )
	{
		DataManager.DebugLogError( gemsItemKind.ToString() + " equipment item not found." );
		OnClickClose( null );
		return;
	}
	
	// 이름
	gemsNameLabel.text = DataManager.TEXT( gemsItemList.strItemNameKey );
	
	stItem	item		=	new stItem();
    item.itemKind       =   equipmentItemKind;
	
	// Destroying the old icon first keeps repeated calls, such as RefreshWayToGet, from stacking
	// icons under itemPlace.
	if( gemsItem != null )		NGUITools.DestroyImmediate( gemsItem.gameObject );
	gemsItem = NGUITools.AddChild( itemPlace.gameObject, equipmentItemPrefab )					.GetComponent<NGUIInvenEquipmentItem>();
	gemsItem.SetItemData( item, false );
	
	for( int i = 0;i < kMaxWayToGet;++i )
	{
		List<stWayToGetData>	wayToGet			=	new List<stWayToGetData>();
		FindWayToGet( gemsItemList.nID, ref wayToGet );
		
		// Once the list runs out, the current row is hidden and the loop stops, so rows after it
		// keep their previous active state.
		if( i >= wayToGet.Count )
		{
			wayToGetContainer[i].gameObject.SetActive( false );
			break;
		}
		
		if( wayToGet[i].storyNum != 0 )
		{
			if( wayToGet[i].stageNum != 0 )
			{
				wayToGetContainer[i].gameObject.SetActive( true );
				episodeLabel[i].text = ( wayToGet[i].mode == 0 ) ? DataManager.TEXT( "Difficulty Normal" ) : DataManager.TEXT( "Difficulty Hard" );
				
				// Story numbers map to letters: storyNum 1 gives 'A' and 3 gives 'C'. A value
				// outside A to Z hides the row; for example, 27 gives '['.
				char	episodeStoryString			=	(char)( 64 + wayToGet[i].storyNum );
				if( episodeStoryString < 'A' ||
					episodeStoryString > 'Z' )
				{
					wayToGetContainer[i].gameObject.SetActive( false );
					continue;
				}
				
				stageNameLabel[i].text = DataManager.TEXT( string.Format("StageName {0}{1}", episodeStoryString, wayToGet[i].stageNum ) );
				
				// 해당 스테이지가 클리어 돼 있는지
				bool	isClear		=	false;
				if( DataManager.IsClearEpisodeStage( wayToGet[i].mode, wayToGet[i].storyNum, wayToGet[i].stageNum ) )
				{
					isClear		=	true;
					
					// Hard stages stay locked unless the user's hard-episode progress is greater
					// than storyNum. For example, nHardEpisode 3 locks story 3 but unlocks story
					// 2.
					if( wayToGet[i].mode > 0 )
					{
						// 하드모드 몇단계까지 갔는지도 체크해야 한다
						if( (int)DataManager.g_UserData.nHardEpisode <= wayToGet[i].storyNum )		// 아직 해당 하드 스테이지까지 가지 않았다
							isClear		=	false;
					}
				}
				
				if( isClear )
				{
					moveButton[i].isEnabled = isClear;
					moveButtonLabel[i].text = DataManager.TEXT( "Move" );
				}
				else
				{
					moveButton[i].isEnabled = isClear;
					moveButtonLabel[i].text = DataManager.TEXT( "Lock" );
				}
			}
			else
			{
				wayToGetContainer[i].gameObject.SetActive( false );
			}
		}
		else
		{
			wayToGetContainer[i].gameObject.SetActive( false );
		}
	}
}

void OnClickMoveStage01()
{
	// A zero nID makes the click do nothing.
	if( gemsItemList.nID == 0 )		return;
	
	List<stWayToGetData>	wayToGet			=	new List<stWayToGetData>();
	FindWayToGet( gemsItemList.nID, ref wayToGet );
	
	// The list is rebuilt on each click, and one shorter than this row's position ignores the
	// click.
	if( wayToGet.Count < 1 )
		return;
	
	// Receivers read the payload by position: story number, stage number, then mode.
	ArrayList	sendData		=	new ArrayList();
	sendData.Add( wayToGet[0].storyNum );
	sendData.Add( wayToGet[0].stageNum );
	sendData.Add( wayToGet[0].mode );
	
	SendMessageUpwards( "OnClickGemsWayToGetMoveStage", sendData );
}

void OnClickMoveStage02()
{
	if( gemsItemList.nID == 0 )		return;
	
	List<stWayToGetData>	wayToGet			=	new List<stWayToGetData>();
	FindWayToGet( gemsItemList.nID, ref wayToGet );
	
	if( wayToGet.Count < 2 )
		return;
	
	ArrayList	sendData		=	new ArrayList();
	sendData.Add( wayToGet[1].storyNum );
	sendData.Add( wayToGet[1].stageNum );
	sendData.Add( wayToGet[1].mode );
	
	SendMessageUpwards( "OnClickGemsWayToGetMoveStage", sendData );
}

void OnClickMoveStage03()
{
	if( gemsItemList.nID == 0 )		return;
	
	List<stWayToGetData>	wayToGet			=	new List<stWayToGetData>();
	FindWayToGet( gemsItemList.nID, ref wayToGet );
	
	if( wayToGet.Count < 3 )
		return;
	
	ArrayList	sendData		=	new ArrayList();
	sendData.Add( wayToGet[2].storyNum );
	sendData.Add( wayToGet[2].stageNum );
	sendData.Add( wayToGet[2].mode );
	
	SendMessageUpwards( "OnClickGemsWayToGetMoveStage", sendData );
}

/// <summary>
/// Reruns SetGemsInfo with the stored kind, rebuilding the icon and every row's lock state.
/// </summary>
public void RefreshWayToGet()
{
	SetGemsInfo( gemsItemKind );
}

public void OnClickClose( GameObject slf = null )
{
	gemsItemKind		=	0;
	
	if( gemsItem != null )
	{
		NGUITools.DestroyImmediate( gemsItem.gameObject );
		gemsItem		=	null;
	}
	
	SendMessageUpwards( "OnCloseGemsWayToGet" );
}


#region getitemfrom
// 보석으로 얻을 수 있는 스테이지 찾아놓는다
public static void FindWayToGet( int itemIndex, ref List<stWayToGetData> lstWayToGet )
{
	// Scans every stage of every episode of every type and appends one entry per matching reward
	// slot, so a stage listing the item twice appears twice. The list is not cleared first, and
	// its order follows dictionary enumeration.
	foreach( KeyValuePair<string, Dictionary<KeyValuePair<int,int>, stEpisode>> episodeByType in DataManager.dicEpisodeDatas )
	{
		foreach( KeyValuePair<KeyValuePair<int,int>, stEpisode> episodeByNum in episodeByType.Value )
		{
			stEpisode	episode		=	episodeByNum.Value;
			
			for( int i = 0;i < episode.stageList.Count;++i )
			{
				stStage		stage		=	(stStage)episode.stageList[i];
				
				for( int j = 0;j < stage.rewardItemKind.Length;++j )
				{
					if( stage.rewardItemKind[j] == itemIndex )		// 보물보상이 해당 아이템이다
					{
						stWayToGetData	data;
						data	=	new stWayToGetData();
						
						data.storyNum	=	stage.storyNum;
						data.stageNum	=	stage.stageNum;
						data.mode		=	stage.mode;
						
						lstWayToGet.Add( data );
					}
				}
			}
		}
	}
}
#endregion


/// <summary>
/// One found stage; the episode, stage and chapter properties read and write storyNum, stageNum and
/// mode.
/// </summary>
public struct stWayToGetData
{
	public int		storyNum;
	public int		stageNum;
	public int		mode;

	public int		episode { get { return storyNum; } set { storyNum = value; } }
	public int		stage { get { return stageNum; } set { stageNum = value; } }
	public int		chapter { get { return mode; } set { mode = value; } }
}

	
}
