/*
 * Shows a land tile with plain GameObjects and spawned map meshes. SetLandRewardInfo picks the
 * reward icon for the largest resource count and loads a map asset whose name comes from the total
 * count. It instantiates that mesh and a capital mesh once, reuses them on later calls, and names
 * and tags both by land id before showing the castle view. SelectView and EnableCapitalCastle
 * toggle these spawned meshes, so SetLandRewardInfo must run before either of them. Capital, event
 * and exclamation flags are stored so SelectView(CASTLE) can restore them after another view hid
 * them.
 */
using UnityEngine;

public class NGUIDominionLandReward3D : MonoBehaviour 
{
	public GameObject eventFlagTexture;
	public GameObject landAllRewardContainer;
	public GameObject[] rewardContainer = new GameObject[ 4 ];
	public GameObject supportTexture;
	public GameObject effectUnderAttack;

	public GameObject exclamTexture;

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
	/// These flags let SelectView(CASTLE) restore the capital mesh, event flag and exclamation icon
	/// after a NONE or RESOURCE view turned them off.
	/// </summary>
	protected bool _capitalCastle = false;
	protected bool _bEvet         = false;

	/// <summary>
	/// Null until SetLandRewardInfo spawns them; the view and capital methods dereference them
	/// without a check.
	/// </summary>
	protected GameObject mapObj;
	protected GameObject mapCapital3DObj;

	protected bool _HaveCastle   = false;

	void Awake()
	{
		// Starts hidden; after this only EnableExclam and SelectView turn it on or off.
		exclamTexture.SetActive( false );
	}

	public void SetLandRewardInfo( stDominionLandData _dominionLandData)
	{
		int _ricePoint  = _dominionLandData.riceCount;
		int _goldPoint  = _dominionLandData.goldCount;
		int _bookPoint = _dominionLandData.bookCount;
		int _hammerPoint = _dominionLandData.hammerCount;

		for( int i = 0; i < this.rewardContainer.Length; ++i )
		{
			rewardContainer[i].SetActive( false );
		}

		int maxPoint = Mathf.Max( _ricePoint, _goldPoint );
		maxPoint = Mathf.Max( maxPoint, _bookPoint );
		maxPoint = Mathf.Max( maxPoint, _hammerPoint );

		int rewardContainerIndex = 0;

		// Ties resolve in RICE, GOLD, HAMMER, BOOK order, the same order as the enum values used
		// to index rewardContainer.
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

		int _ReWardimgIndex = 0;
		
		// Sum of all four counts, used below to build the map asset name.
		_ReWardimgIndex =  (_ricePoint + _goldPoint + _bookPoint +  _hammerPoint);
		
		rewardContainer[rewardContainerIndex].SetActive(true);

		eventFlagTexture.SetActive( false );
		
		// The asset name is the fixed prefix followed by the total minus two; e.g. counts 1, 1, 1,
		// 1 give total 4, iA 2 and "Icon_Dominion02".
		int iA = _ReWardimgIndex - 2;				
		string imgName = "Icon_Dominion0" + iA.ToString();

		GameObject ObjImage = MainController.dataMgr.LoadFXObj(imgName);
		
		// Instantiated only on the first call; later calls re-parent, re-center and rename the
		// existing instance.
		if(mapObj == null)//clone
		{
			mapObj=GameObject.Instantiate(ObjImage) as GameObject;
		}
		
		mapObj.transform.parent=this.transform;
		mapObj.transform.localPosition=new Vector3(0,0,0);
		
		int idx=_dominionLandData.m_Id;
		
		// The land id is zero-padded to two digits, e.g. id 7 gives "Map_07" and id 12 gives
		// "Map_12"; the capital mesh below gets the same name.
		mapObj.name="Map_"+(((idx<10)? "0":string.Empty)+idx.ToString());		
		mapObj.tag="Map";	//impt! tag 台荐 function! ///colaider	
		mapObj.AddComponent<MeshCollider>();
			
		GameObject _Capital = MainController.dataMgr.LoadFXObj("Icon_Dominion03");
							
		if(mapCapital3DObj == null)//clone
		{
			mapCapital3DObj=GameObject.Instantiate(_Capital) as GameObject;
		}
		
		mapCapital3DObj.transform.parent=this.transform;
		mapCapital3DObj.transform.localPosition=new Vector3(0,0,0);
		mapCapital3DObj.tag="Map";	//impt! tag 台荐 function! ///colaider	
		mapCapital3DObj.AddComponent<MeshCollider>();
		mapCapital3DObj.name="Map_"+(((idx<10)? "0":string.Empty)+idx.ToString());		
		mapCapital3DObj.tag="Map";	//impt! tag 台荐 function! ///colaider	
		mapCapital3DObj.AddComponent<MeshCollider>();
		
		SelectView( EViewType.CASTLE );
	}

	public void SelectView( EViewType _viewType )
	{
		if( _viewType == EViewType.NONE )
		{
			mapCapital3DObj.SetActive(false);
			mapObj.SetActive(false);
			landAllRewardContainer.SetActive(false);
			eventFlagTexture.SetActive(false);
			exclamTexture.SetActive(false);
		}
		else if( _viewType == EViewType.CASTLE )
		{
			// The two map meshes are shown one at a time, chosen by the stored capital flag.
			mapCapital3DObj.SetActive(_capitalCastle);
			mapObj.SetActive(!_capitalCastle);			
			landAllRewardContainer.SetActive(false);
			eventFlagTexture.SetActive(_bEvet);
			exclamTexture.SetActive( _HaveCastle );
		}
		else if( _viewType == EViewType.RESOURCE )
		{
			mapCapital3DObj.SetActive(false);
			mapObj.SetActive(false);			
			landAllRewardContainer.SetActive(true);
			eventFlagTexture.SetActive(false);
			exclamTexture.SetActive( false );
		}
	}

	// 수도 여부
	public void EnableCapitalCastle( bool _isCapital )
	{
		
		this._capitalCastle=_isCapital;
		
		mapCapital3DObj.SetActive(_capitalCastle);
		mapObj.SetActive(!_capitalCastle);

	}

	public void EnableEventFlag( bool _isEnable )
	{
		this._bEvet=_isEnable;
		eventFlagTexture.SetActive(_bEvet);
	}

	public void EnableUnderAttack( bool _isEnable, bool _isSupport )
	{
		effectUnderAttack.SetActive(_isEnable);
		supportTexture.SetActive(_isSupport);
	}


	public void EnableExclam( bool _isEnable )
	{
		_HaveCastle = _isEnable;
		exclamTexture.SetActive( _HaveCastle );
	}
}
