/*
 * Shows the player's lead character against a 3D lobby backdrop, along with its adjutants, stars,
 * leadership, stats and equipped items. The player can swap in the other slotted characters, spin
 * models by dragging, and open detail or gem popups. Awake creates the loading UI. Start fills the
 * account header, builds the character view when any character exists, and starts the async
 * background load; the load's completion removes the loading UI. InitPlayers must run before
 * UpdateCharInfo, RefreshCharInfo and UpdateEquipItem, because it sets m_VisitChar, which they all
 * read, and back navigation goes to the scene chosen in SetInfo.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using E_CHANGE = UIController.BACK_TYPE;

public class VisitScene : UIController
{
	/// <summary>
	/// Groups the scene's NGUI references so they can be assigned together in the inspector;
	/// characterButton and characterFace are indexed by character slot minus one.
	/// </summary>
	[System.Serializable]
	public class NGUIWidget
	{
		public VisitScene.NGUIWidget	characterNameContainer;

		public UITexture				characterNameTexture;
		public UILabel					characterLevelLabel;
		public UILabel					leadershipLabel;

		public UIGrid					starGrid;
		public UITexture[]				starTexture;
		public UITexture[]				bigStarTexture;

		public UILabel					accountNameLabel;
		public UILabel					accountLevelLabel;
		public UITexture				profileImage;

		public UIGrid					characterGrid;
		public UIButton[]				characterButton;
		public UITexture[]				characterFace;

		public GameObject				charDetailInfoPrefab;
		public UIWidget					charInfoContainer;
		public UITexture				charInfoBGTexture;
		public UIButton					charInfoButton;
		public UILabel					charInfoATTLabel;
		public UILabel					charInfoDEFLabel;
		public UILabel					charInfoHPLabel;
		public UILabel					charInfoLeadershipLabel;

		public GameObject				slotPrefab;
		public UIGrid					slotGrid;
		public GameObject				invenGemsPrefab;
	}

	public VisitScene.NGUIWidget	nguiWidget;

	protected LoadingUI				VisitLoading;
	public GameObject				rightContainer;

	protected NGUIInvenGemsEquipment	_equipNGUIInvenGems;
	protected GameObject			m_goBGParent;

	/// <summary>
	/// Placement tables: vecCharPos is indexed by the slot index passed to LoadMob, while
	/// vecAdjutantPos and vecAdjutantEulerRot are indexed by the hero's adjutant index.
	/// </summary>
	public Vector3[]				vecCharPos;
	public Vector3[]				vecAdjutantPos;
	public Vector3[]				vecAdjutantEulerRot;
	public Player[]					m_CharList					= null;

	/// <summary>
	/// Character shown as hero, taken from character slot 0; every info and equipment refresh reads
	/// it, so it must be set before those run.
	/// </summary>
	protected stCharacter			m_VisitChar					= null;
	protected TweenPosition			_tpCharacterInfo;
	protected bool					_bShowCharacterInfo			= false;
	protected NGUIInvenCharInfo		_charDetailInfo;
	protected bool					_bAutomove					= false;
	/// <summary>
	/// Model grabbed by the last press on the Human layer; dragging rotates it until a release
	/// clears it.
	/// </summary>
	protected GameObject			m_HeroCharacter				= null;
	protected E_SCENE				_prevScene;
	/// <summary>
	/// Adjutant models by adjutant index, filled asynchronously by LoadAdjutantCallback.
	/// </summary>
	protected Adjutant[]			m_AdjPlayer					= new Adjutant[2];
	/// <summary>
	/// Four equipment slot widgets, created on the first UpdateEquipItem and reused afterwards.
	/// </summary>
	protected NGUIInvenEquipSlot[]	m_invenEquipSlots			= new NGUIInvenEquipSlot[4];
	protected Vector3				vecDefaultLocPos			= new Vector3 (-371f, -13f, 0f);
	/// <summary>
	/// Character slot (1 or 2) to swap into slot 0, set by the character buttons.
	/// </summary>
	protected int					m_nChangeChar				= -1;

	override public void Awake()
	{
		// The loading UI stays up until OnLoadBGComplete destroys it.
		VisitLoading						= (LoadingUI)Instantiate(MainController.Instance.uiScenePrefab[8], new Vector3(0, 0, 0), Quaternion.identity);
		// Keeps this controller alive across the async background level load started in Start.
		DontDestroyOnLoad(gameObject);

		DataManager.DebugLog("VisitScene Awake");
		m_eSceneType							= E_SCENE.eSCENE_VISIT;

		InitLocalize();

		// All side buttons start hidden; InitPlayers shows those whose slot holds a character.
		for ( int i = 0; i < nguiWidget.characterButton.Length; ++i )
		{
			NGUITools.SetActive(nguiWidget.characterButton [i].gameObject, false );
		}
	}

	private void Start()
	{
		UpdateUserInfo ();

		// With no character there is no hero to show, so the right panel and stat box are hidden,
		// while the background still loads.
		if (DataManager.GetInstance().PUBLIC_CHARACTER.Count > 0)
		{
			// Order matters: InitPlayers sets m_VisitChar, which the three refreshes read.
			InitPlayers();
			UpdateCharInfo();
			RefreshCharInfo();
			UpdateEquipItem();
		}
		else
		{
			NGUITools.SetActive(rightContainer, false);
			NGUITools.SetActive(nguiWidget.charInfoContainer.gameObject, false);
		}

		LoadScene ();
	}

	/// <summary>
	/// Maps the back type this scene was opened with to the scene the back button returns to; any
	/// unlisted value falls back to the lobby.
	/// </summary>
	override public void SetInfo(int _nUIScene)
	{
		if ( (int)E_CHANGE.E_CHANGE_COMMON == _nUIScene)
		{
			_prevScene = E_SCENE.eSCENE_FRIEND;
		}
		else if ( (int)E_CHANGE.EC_SELECTSTAGE == _nUIScene )
		{
			_prevScene = E_SCENE.eSCENE_SELECT_DOMINION;
		}
		else if ( (int)E_CHANGE.E_CHANGE_GUILD == _nUIScene )
		{
			_prevScene = E_SCENE.eSCENE_GUILD;
		}
		else
		{
			_prevScene = E_SCENE.eSCENE_LOBBY;
		}
	}

	private void Update()
	{
		// Escape acts as the back button only while no wait screen is up and no child controller
		// is open.
		if ( NGUIWaitScreen.IsWait() == false && null == childController )
		{
			if ( Input.GetKeyDown( KeyCode.Escape ) == true )
				OnClickBackButton();
		}
	}

	private void LoadScene( params float[] _pLoadPercent )
	{
		// Loads the lobby background asynchronously and calls OnLoadBGComplete when done; the
		// optional percentages are passed straight to the loader.
		VisitLoading.LoadLevelAsync( "Assets/Editor/Resources/BG/Lobby/Lobby", OnLoadBGComplete, _pLoadPercent );
	}

	private void OnLoadBGComplete()
	{
		// Takes the loaded scene's RootObject, renames it so GameObject.Find("RootObject") no
		// longer returns it, and parents it here so it lives and dies with this controller.
		m_goBGParent					= GameObject.Find("RootObject");
		m_goBGParent.gameObject.SetActive(true);
		m_goBGParent.name = "lobbyBG";
		m_goBGParent.transform.parent = transform;


		// Restarts the stand animation on any adjutant whose model loaded before the background
		// finished.
		for(int i = 0; i<m_AdjPlayer.Length; i++){			
			if(m_AdjPlayer[i] != null)
				m_AdjPlayer[i].anim[0].Play(Attacker.STATE_NAME_STAND);
		}

		// Removes the loading UI once and clears the reference.
		if(VisitLoading != null)
		{
			Destroy(VisitLoading.gameObject);
			VisitLoading				= null;
		}
	}

	private void InitPlayers()
	{
		// 플레이어 초기화 앞서 세팅된 플레이어가 존재할시 삭제
		for(int i = 0; i < m_CharList.Length; ++i)
		{
			if( m_CharList[i] != null )
			{
				DestroyImmediate(m_CharList[i].gameObject);
			}
		}
		// Reallocated to one entry per character slot, so indices match the slot index passed to
		// LoadMob.
		m_CharList = new Player[DataManager.GetInstance().PUBLIC_CHARACTER_SLOT.Length];
		for (int i = 0; i < DataManager.GetInstance().PUBLIC_CHARACTER_SLOT.Length; ++i)
		{
			// Slot 0 is the hero: its model is loaded and it becomes m_VisitChar. Each other slot
			// i only shows a face button, using button i - 1.
			if ( i == 0 )
			{
				int nCharIndex = GetCharSlot (DataManager.GetInstance().PUBLIC_CHARACTER_SLOT [i]);
				// A slot key with no matching character skips the model, leaving m_VisitChar as it
				// was, or uses the first character when none has been set yet.
				if (nCharIndex < 0 && m_VisitChar != null) continue;
				if (nCharIndex < 0) nCharIndex = 0;

				stCharacter kChar = DataManager.GetInstance().PUBLIC_CHARACTER[nCharIndex];
				m_VisitChar					= kChar;
				// Builds a path such as Mob/K/K_parts_05 for key K and grade 5: the key twice and
				// the grade padded to two digits.
				string strResourceName = string.Format("Mob/{0}/{0}_{1}{2:D2}", kChar.strKey, "parts_", kChar.nGrade);
				DataManager.DebugLog("Player::Init() strResourceName : " + strResourceName);
				// Passes the slot index through so LoadPlayerCallback knows where to store and
				// place the clone.
				MainController.dataMgr.LoadMob(strResourceName, kChar.strKey, string.Empty, null, i, LoadPlayerCallback);
			}
			else
			{
				int nIndex				= i - 1;
				if(string.IsNullOrEmpty (DataManager.GetInstance().PUBLIC_CHARACTER_SLOT[i]))
				{
					NGUITools.SetActive( nguiWidget.characterButton[nIndex].gameObject, false );
				}
				else
				{
					NGUITools.SetActive(nguiWidget.characterButton[nIndex].gameObject, true);
					
					stCharacterBasic charBasic;
					if( DataManager.GetBasicCharacter(DataManager.GetInstance().PUBLIC_CHARACTER_SLOT[i], out charBasic ) == false )
					{
						DataManager.DebugLogWarning("CharacterBasic not founds. = " + DataManager.GetInstance().PUBLIC_CHARACTER_SLOT[i] );
						// A missing basic record returns from InitPlayers entirely, so later
						// slots, the grid reposition, adjutant loading and the profile fallback
						// are skipped.
						return;
					}
					
					stFaceAlpha charFace;
					if( DataManager.GetFaceAlphaData(charBasic.strIcon, out charFace ) == true)
					{
						// Each button gets its own material copy, so setting face textures on one
						// leaves the others that share the original unchanged.
						Material NGUIFaceMaterial				= new Material(nguiWidget.characterFace[nIndex].material );
						NGUIFaceMaterial.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(charFace.m_strFaceImage));
						NGUIFaceMaterial.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(charFace.m_strAlphaImage));
						NGUIFaceMaterial.SetFloat("_AlphaIndex", (float)charFace.m_nAlphaIndex);
						
						nguiWidget.characterFace[nIndex].material = NGUIFaceMaterial;
					}	
				}
			}
		}
		
		// Repositions after buttons were shown or hidden so the grid closes the gaps.
		nguiWidget.characterGrid.Reposition();
		// Replaces the previous hero's adjutant models with the current hero's.
		EnableAdjutant(true);

		// Without a profile image URL the profile picture shows the hero's face instead; otherwise
		// UpdateUserInfo downloads the image.
		if (string.IsNullOrEmpty(DataManager.GetInstance().strProfileImage) || DataManager.GetInstance().strProfileImage == "NONE")
		{
			SetMaterial(m_VisitChar.strKey);
		}
	}

	/// <summary>
	/// Receives the loaded hero model: the clone gets a Player component, is placed at vecCharPos
	/// for its slot and is turned 127 degrees about y. A null load result does nothing.
	/// </summary>
	public void LoadPlayerCallback(GameObject _object, string strCharKey, string strExtra, GameObject goParent, int nIndexPos )
	{
		if( _object != null )
		{
			GameObject goClone			= (GameObject)Instantiate(_object, Vector3.zero, Quaternion.identity);
			m_CharList[nIndexPos]		= goClone.AddComponent<Player>();
			m_CharList[nIndexPos].name	= strCharKey;
			m_CharList[nIndexPos].strCharKey	= strCharKey;
			m_CharList[nIndexPos].transform.localRotation = Quaternion.Euler( new Vector3(0f, 127f, 0f) );
			m_CharList[nIndexPos].transform.parent			= transform;

			// The collider gives OnMouse1Down's raycast something to hit so the model can be
			// dragged to rotate; with center 2 and height 3.8 it spans about y 0.1 to 3.9.
			CapsuleCollider collider_ = goClone.AddComponent<CapsuleCollider>();
			collider_.center	= new Vector3(0,2f,0);
			collider_.radius	= 0.8f;
			collider_.height	= 3.8f;
			
			m_CharList[nIndexPos].transform.position		= vecCharPos[nIndexPos];
			// Character data is applied before Init.
			m_CharList[nIndexPos].UpdateCharInfo( m_VisitChar );
			m_CharList[nIndexPos].nHumanControlType		= 4;
			m_CharList[nIndexPos].Init(true);
			
			// Slot 0 stands; any other slot plays the victory pose.
			if(0 == nIndexPos) {
				m_CharList[nIndexPos].anim[0].Play(Attacker.STATE_NAME_STAND);
			} else {
				m_CharList[nIndexPos].anim[0].Play(Attacker.STATE_NAME_VICTORY);
			}
		}
	}

	/// <summary>
	/// The adjutant is resolved from m_VisitChar as it is when the load finishes, not when it was
	/// requested; if either lookup fails, nothing is instantiated.
	/// </summary>
	public void LoadAdjutantCallback(GameObject _object, string strCharKey, string strExtra, GameObject goParent, int nIndexPos ) {
		stCharacter charValue = m_VisitChar;
		stAdjutant AdjutantData;
		stAdjutantData AdjDetailData;
		if(GetAdjutant(charValue.Adjutant[nIndexPos],out AdjutantData) && 
		   DataManager.GetAdjutantData(AdjutantData.strDefaultKey, out AdjDetailData))
		{
			GameObject goClone			= (GameObject)Instantiate(_object, Vector3.zero, Quaternion.identity);
			m_AdjPlayer[nIndexPos]		= goClone.AddComponent<Adjutant>();
			m_AdjPlayer[nIndexPos].InitMesh();
			m_AdjPlayer[nIndexPos].name	= strCharKey;
			m_AdjPlayer[nIndexPos].strCharKey	= strCharKey;
			m_AdjPlayer[nIndexPos].transform.position = vecAdjutantPos[nIndexPos];
			m_AdjPlayer[nIndexPos].transform.rotation = Quaternion.Euler(vecAdjutantEulerRot[nIndexPos]);
			m_AdjPlayer[nIndexPos].transform.parent	= transform;
			
			m_AdjPlayer[nIndexPos].SetAdjutantData(AdjutantData, charValue);
			m_AdjPlayer[nIndexPos].colRim = SceneState.COLOR_RIMLIGHT;
			
			CapsuleCollider collider_ = goClone.AddComponent<CapsuleCollider>();
			collider_.center	= new Vector3(0,2f,0);
			collider_.radius	= 0.8f;
			collider_.height	= 3.8f;
			
			m_AdjPlayer[nIndexPos].anim[0].Play(Attacker.STATE_NAME_STAND);
		}	
	}

	/// <summary>
	/// Destroys any adjutant models at the hero's adjutant indices. When _enable is true, it then
	/// requests a model for each adjutant whose records resolve, tagged with its index, and
	/// LoadAdjutantCallback finishes each load.
	/// </summary>
	void EnableAdjutant(bool _enable){
		stCharacter charValue			= m_VisitChar;
		
		for(int i = 0; i<charValue.Adjutant.Length; i++)
		{
			if(m_AdjPlayer[i] != null){
				DestroyImmediate(m_AdjPlayer[i].gameObject);
				m_AdjPlayer[i]				= null;
			}
		}
		
		if(_enable)
		{
			for(int i = 0; i<charValue.Adjutant.Length; i++){
				stAdjutant AdjutantData;				
				stAdjutantData AdjDetailData;

				if(GetAdjutant(charValue.Adjutant[i],out AdjutantData) && 
					DataManager.GetAdjutantData(AdjutantData.strDefaultKey, out AdjDetailData))
				{
					// Adjutant meshes are loaded from Mob/Enemy, named by the data's skin field.
					string strMeshName = "Mob/Enemy/" + AdjDetailData.skin;
					DataManager.DebugLog("strMeshName : " + strMeshName);
					MainController.dataMgr.LoadMob(strMeshName, AdjDetailData.strKey, string.Empty, null, i, LoadAdjutantCallback);
				}
			}
		}
	}

	/// <summary>
	/// Fills the account name and level; the profile image is downloaded only when its URL is set
	/// and is not the literal NONE.
	/// </summary>
	protected void UpdateUserInfo()
	{
		
		nguiWidget.accountNameLabel.text		=  DataManager.GetInstance().strUserName;
		nguiWidget.accountLevelLabel.text		= "Lv." + DataManager.GetInstance().PublicUserLevel;

		if (!string.IsNullOrEmpty(DataManager.GetInstance().strProfileImage) && DataManager.GetInstance().strProfileImage != "NONE")
		{
			StartCoroutine(LoadProfile(DataManager.GetInstance().strProfileImage));
		}
	}

	IEnumerator LoadProfile( string strUrl )
	{
		// Downloads at low thread priority and waits for completion before reading the image.
		WWW www = new WWW(strUrl);
		www.threadPriority = ThreadPriority.Low;
		yield return www;

		// The texture starts at the widget's size; LoadImageIntoTexture replaces its contents and
		// size with the downloaded image.
		Texture2D texLoad = new Texture2D(nguiWidget.profileImage.width, nguiWidget.profileImage.height, TextureFormat.ARGB32, false, true);
		www.LoadImageIntoTexture (texLoad);

		if (texLoad != null && nguiWidget.profileImage != null) {
						nguiWidget.profileImage.mainTexture = texLoad;
				}
		www.Dispose();
		www					= null;
		texLoad				= null;
	}

	protected void UpdateCharInfo()
	{
		// Loads the name image by hero key. When it is found, the widget takes the texture's pixel
		// size, and the level label moves to the name's position shifted right by half the name
		// width, with y set to 0.
		nguiWidget.characterNameTexture.mainTexture	= (Texture)Resources.Load("Images/UI/UI_Name_" + m_VisitChar.strKey + "_Tw", typeof(Texture2D));
		if (null != nguiWidget.characterNameTexture.mainTexture)
		{
			nguiWidget.characterNameTexture.width	= nguiWidget.characterNameTexture.mainTexture.width;
			nguiWidget.characterNameTexture.height	= nguiWidget.characterNameTexture.mainTexture.height;
			Vector3 vec								= nguiWidget.characterNameTexture.transform.localPosition;
			vec.x									+= nguiWidget.characterNameTexture.width * 0.5f;
			vec.y									= 0f;
			nguiWidget.characterLevelLabel.transform.localPosition	= vec;
		}
		
		string strCharLevel				= DataManager.TEXT("Lv.") + " " + m_VisitChar.nLevel.ToString();
		nguiWidget.characterLevelLabel.text			= strCharLevel;
		
		// Grades of 8 and up use big stars worth five each, plus small stars for the remainder:
		// grade 8 gives 1 big and 3 small, grade 12 gives 2 and 2. Below 8 the grade counts small
		// stars only, so grade 7 shows 7 small.
		int nBigStar					= (m_VisitChar.nGrade >= 8) ? m_VisitChar.nGrade / 5 : 0;
		int nStar						= m_VisitChar.nGrade;
		nStar							= (m_VisitChar.nGrade >= 8) ? m_VisitChar.nGrade % 5 : nStar;
		
		if (null != nguiWidget.bigStarTexture)
		{
			for (int i = 0; i < nguiWidget.bigStarTexture.Length; ++i)
			{
				if (null == nguiWidget.bigStarTexture[i])
					continue;
				
				if (i < nBigStar)
				{
					NGUITools.SetActive(nguiWidget.bigStarTexture[i].gameObject, true);
				}
				else
				{
					NGUITools.SetActive(nguiWidget.bigStarTexture[i].gameObject, false);
				}
			}
		}
		
		if (null != nguiWidget.starTexture)
		{
			for (int i = 0; i < nguiWidget.starTexture.Length; ++i)
			{
				if (null == nguiWidget.starTexture[i])
					continue;
				
				if (i < nStar)
				{
					NGUITools.SetActive(nguiWidget.starTexture[i].gameObject, true);
					nguiWidget.starTexture[i].mainTexture = (Texture)Resources.Load("Images/UI/New/UI_Common_Star_Icon_01", typeof(Texture2D));
				}
				else
				{
					// Unfilled small stars use the empty icon and are hidden when any big star
					// shows.
					NGUITools.SetActive(nguiWidget.starTexture[i].gameObject, (nBigStar > 0) ? false : true);
					nguiWidget.starTexture[i].mainTexture = (Texture)Resources.Load("Images/UI/New/UI_Common_Star_Icon_02", typeof(Texture2D));
				}
			}
			
			// This loop sets the final active state: the first MaximumGrade stars are shown and
			// the rest hidden, whatever was set above, while the filled or empty textures stay.
			int max = DataManager.GetETC ("Account", "MaximumGrade");
			for (int i = 0; i < nguiWidget.starTexture.Length; i++) 
			{
				if(i < max)
				{
					nguiWidget.starTexture[i].gameObject.SetActive(true);				
				}else{
					nguiWidget.starTexture[i].gameObject.SetActive(false);
				}
			}		
			
		}
		
		if (null != nguiWidget.starGrid)
			nguiWidget.starGrid.Reposition();
		
		
		
		// Cleared first so a hero without resolvable adjutants shows no leadership text.
		nguiWidget.leadershipLabel.text			= string.Empty;
		
		stCharacter kCharacter		= m_VisitChar;
		if (null != kCharacter)
		{
			string strLabel			= string.Empty;
			// Index 0 is labelled staff and any other index general. Each line shows the hero's
			// leadership effect plus the stat percent for the adjutant's LDS, truncated to an
			// integer. A newline follows index 0 only when that adjutant produced a line.
			for (int i = 0; i < kCharacter.Adjutant.Length; ++i)
			{
				if (false == string.IsNullOrEmpty(m_VisitChar.Adjutant[i]))
				{
					stAdjutant adjutant;
					bool adjFind	= false;
					string strDataKey		= string.Empty;
					foreach( stAdjutant adjIndex in DataManager.GetInstance().PUBLIC_ADJUTANT )
					{
						if (adjIndex.strID == m_VisitChar.Adjutant[i])
						{
							adjutant = adjIndex;
							strDataKey = adjIndex.strDefaultKey;
							adjFind = true;
							break;
						}
					}
					
					if(!adjFind)
					{
						// An unknown adjutant gets an empty data key, and GetAdjutantData then
						// decides whether the entry is skipped.
						adjutant			= new stAdjutant();
						adjutant.strID		= string.Empty;
						adjutant.strDefaultKey	= string.Empty;
						strDataKey			= adjutant.strDefaultKey;
					}
					
					stAdjutantData data;
					if (!DataManager.GetAdjutantData(strDataKey, out data))
						continue;
					
					
					float fPercent			= kCharacter.GetEffect(DataManager.KEY_CAHRACTER_LEADERSHIP);
					int nLeadership			= (int)(fPercent + kCharacter.GetStatPercent((int)data.LDS));
					strLabel				+= ((0 == i) ? DataManager.TEXT("Leadership(Staff)") : DataManager.TEXT("Leadership(General)"));
					strLabel				+= " " + nLeadership.ToString() + "%";	
					
					if (0 == i)
					{
						strLabel			+= "\n";
					}
				}
			}
			
			nguiWidget.leadershipLabel.text		= strLabel;
		}
	}
	/// <summary>
	/// Closes open popups one at a time, the gem popup first, then character detail; only when
	/// neither is open does it leave. Friend and guild return by popping this scene, and anything
	/// else loads _prevScene.
	/// </summary>
	public void OnClickBackButton ()
	{
		if ( null != _equipNGUIInvenGems )
		{
			_equipNGUIInvenGems.OnClickClose( null );
		}
		else if ( null != _charDetailInfo )
		{
			_charDetailInfo.OnClickClose( null );
		}
		else 
		{
			if ( _prevScene == E_SCENE.eSCENE_FRIEND ) {
				PopScene();			
		
			}else if(_prevScene == E_SCENE.eSCENE_GUILD){
				PopScene();
			}else{
				NextScene(_prevScene, 0);
			}
		}
	}

	public void OnClickCharacterInfo( GameObject go )
	{
		// The tween is created on the first click, targeting the background's position shifted 500
		// to the left with y and z set to 0. Later clicks play it forward or in reverse depending
		// on the current state.
		if (null == _tpCharacterInfo)
		{
			Vector3 vecPos						= nguiWidget.charInfoBGTexture.transform.position;
			Vector3 vecTo						= new Vector3(vecPos.x - 500f, 0f, 0f);
			_tpCharacterInfo					= TweenPosition.Begin(nguiWidget.charInfoBGTexture.gameObject, 0.5f, vecTo);
			// The finish handler is bound by method name, so renaming OnFinishCharInfoTweener
			// breaks this binding.
			_tpCharacterInfo.AddOnFinished(new EventDelegate(this, "OnFinishCharInfoTweener"));
		}
		
		if (false == _bShowCharacterInfo)
		{
			_tpCharacterInfo.method				= UITweener.Method.EaseOut;
			_tpCharacterInfo.PlayForward();
		}
		else
		{
			_tpCharacterInfo.method				= UITweener.Method.EaseOut;
			_tpCharacterInfo.PlayReverse();
		}
		
		// The button stays disabled until OnFinishCharInfoTweener re-enables it, so a click cannot
		// start a new slide mid-tween.
		nguiWidget.charInfoButton.enabled		= false;
		_bShowCharacterInfo						= !_bShowCharacterInfo;
	}
	
	/// <summary>
	/// Replaces any open detail panel with a new one under the UI root, then fills it from the
	/// first loaded model whose class key matches the hero's key.
	/// </summary>
	public void OnClickCharDetailInfo( GameObject go )
	{
		if (null != _charDetailInfo)
		{
			NGUITools.DestroyImmediate(_charDetailInfo.gameObject);
		}
		
		_charDetailInfo			= NGUITools.AddChild(NGUITools.GetUIRoot(), nguiWidget.charDetailInfoPrefab).GetComponent( typeof(NGUIInvenCharInfo) ) as NGUIInvenCharInfo;
		_charDetailInfo.transform.localPosition = vecDefaultLocPos;
		
		for ( int i = 0; i < m_CharList.Length; ++i )
		{
			Player ch = m_CharList[i];
			if ( ch.charInfo.CLASS_KEY == m_VisitChar.strKey )
			{
				_charDetailInfo.SetCharDetailInfo( ch );
				break;
			}
		}
	}
	protected void OnFinishCharInfoTweener()
	{
		// Mirrors the button texture when the panel is hidden and resets it when shown, then
		// allows clicks again.
		UITexture texture = nguiWidget.charInfoButton.GetComponent<UITexture>();
		if (null != texture)
		{
			texture.flip				= (false == _bShowCharacterInfo) ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing;
		}
		
		nguiWidget.charInfoButton.enabled		= true;
	}
	
	void RefreshCharInfo()
	{
		int nHP					= 0;
		int nATT				= 0;
		int nDEF				= 0;
		float nPVP				= 0f;
		CharacterStatsObserver observer		= CharacterStatsObserver.Instance;
		// Attack, defence and HP for the hero come from CharacterStatsObserver.
		observer.GetStats(m_VisitChar, out nHP, out nATT, out nDEF, out nPVP);
		
		nguiWidget.charInfoATTLabel.text		= nATT.ToString();
		nguiWidget.charInfoDEFLabel.text		= nDEF.ToString();
		nguiWidget.charInfoHPLabel.text			= nHP.ToString();
		nguiWidget.charInfoLeadershipLabel.text	= "0%";
		
		// Leadership starts at 0% and is overwritten by each adjutant that resolves, so the last
		// one wins; the integer is formatted with one decimal, so 12 shows as 12.0%.
		for (int i = 0; i < m_VisitChar.Adjutant.Length; ++i)
		{
			if (false == string.IsNullOrEmpty(m_VisitChar.Adjutant[i]))
			{
				stAdjutant adjutant;
				if (false == GetAdjutant(m_VisitChar.Adjutant[i], out adjutant))
					continue;
				
				stAdjutantData data;
				if (false == DataManager.GetAdjutantData(adjutant.strDefaultKey, out data))
					continue;
				
				
				float fPercent			= m_VisitChar.GetEffect(DataManager.KEY_CAHRACTER_LEADERSHIP);
				int nLeadership			= (int)(fPercent + m_VisitChar.GetStatPercent((int)data.LDS));
				nguiWidget.charInfoLeadershipLabel.text	= string.Format("{0:f1}%", nLeadership);
			}
		}
	}
	
	void UpdateEquipItem()
	{
		// Creates each slot widget once under the slot grid and reuses it on later calls; slot i
		// shows the hero's curEquip[i] and opens the gem popup on click.
		for ( int i = 0; i < m_invenEquipSlots.Length; ++i )
		{
			if (null == m_invenEquipSlots[i])
			{
				m_invenEquipSlots[i]					= NGUITools.AddChild(nguiWidget.slotGrid.gameObject, nguiWidget.slotPrefab).GetComponent( typeof(NGUIInvenEquipSlot) ) as NGUIInvenEquipSlot;
			}
			
			stItem item				= m_VisitChar.curEquip[i];
			m_invenEquipSlots[i].SetEquipItem( i, item );
			m_invenEquipSlots[i].EnableNotice(false);
			m_invenEquipSlots[i].onClickEquipItem			= OnClickEquipItem;
		}
		
		nguiWidget.slotGrid.Reposition();
	}
	
	/// <summary>
	/// Replaces any open gem popup with a new one at a fixed position, showing the clicked item.
	/// </summary>
	void OnClickEquipItem( stItem item )
	{
		if ( null != _equipNGUIInvenGems )
		{
			NGUITools.DestroyImmediate( _equipNGUIInvenGems.gameObject );
			_equipNGUIInvenGems				= null;
		}

		_equipNGUIInvenGems	= NGUITools.AddChild(NGUITools.GetUIRoot(), nguiWidget.invenGemsPrefab).GetComponent( typeof(NGUIInvenGemsEquipment) ) as NGUIInvenGemsEquipment;
		_equipNGUIInvenGems.transform.localPosition = new Vector3( -270, 100, 0 );
		_equipNGUIInvenGems.SetEquipmentInfo( item, false, true );
	}
	
	/// <summary>
	/// Button 01 swaps slot 1 into the hero slot; button 02 swaps slot 2.
	/// </summary>
	public void OnClickCharacterButton01( GameObject go )
	{
		m_nChangeChar			= 1;
		ChangeCharacter ();
	}
	
	public void OnClickCharacterButton02( GameObject go )
	{
		m_nChangeChar			= 2;
		ChangeCharacter ();
	}
	
	/// <summary>
	/// Swaps the chosen slot with slot 0 in DataManager's shared slot array, so the change is
	/// visible outside this scene, then rebuilds the view in the same order as Start. For example,
	/// slots A, B, C with button 02 become C, B, A.
	/// </summary>
	void ChangeCharacter()
	{
		string strHeroSlot		= DataManager.GetInstance().PUBLIC_CHARACTER_SLOT[0];
		DataManager.GetInstance().PUBLIC_CHARACTER_SLOT[0]	= DataManager.GetInstance().PUBLIC_CHARACTER_SLOT[m_nChangeChar];
		DataManager.GetInstance().PUBLIC_CHARACTER_SLOT[m_nChangeChar]	= strHeroSlot;
		
		InitPlayers();
		UpdateCharInfo();
		RefreshCharInfo();
		UpdateEquipItem();
	}
	
	/// <summary>
	/// Searches the player's adjutants by ID in order. On a miss it returns false with an empty
	/// adjutant and logs the ID, unless the ID is empty or the literal text null.
	/// </summary>
	bool GetAdjutant(string strAdjUID, out stAdjutant adjutant)
	{
		foreach( stAdjutant adj in DataManager.GetInstance().PUBLIC_ADJUTANT ) {
			if( adj.strID == strAdjUID )
			{
				adjutant = adj;
				return true;
			}			
		}
		
		adjutant					= new stAdjutant();
		adjutant.strID				= string.Empty;
		adjutant.strDefaultKey			= string.Empty;
		
		if(!string.IsNullOrEmpty(strAdjUID) && strAdjUID != "null")
		{
			DataManager.DebugLog("<color=lime>Can't find Adjutant : " + strAdjUID + "</color>");
		}
		return false;
	}
	
	/// <summary>
	/// Returns the list index of the first character with this key, or -1 when none matches or the
	/// list is empty.
	/// </summary>
	public static int GetCharSlot( string charKey )
	{
		for ( int ch = 0; ch < DataManager.GetInstance().PUBLIC_CHARACTER.Count; ++ch )
		{
			stCharacter c = DataManager.GetInstance().PUBLIC_CHARACTER[ch];
			if ( c.strKey == charKey )
			{
				return ch;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Subscribes to the static touch events while enabled; OnDisable removes the same handlers so
	/// a disabled or destroyed scene receives none.
	/// </summary>
	void OnEnable()
	{
		TouchEventHandler.onTouchDownHandler	+= OnTouchDown;
		TouchEventHandler.onTouchUpHandler		+= OnTouchUp;
		TouchEventHandler.onMouse1DownHandler	+= OnMouse1Down;
		TouchEventHandler.onMouse1UpHandler		+= OnMouse1Up;
		TouchEventHandler.onDraggingHandler		+= OnDragging;
	}
	
	void OnDisable()
	{
		TouchEventHandler.onTouchDownHandler	-= OnTouchDown;
		TouchEventHandler.onTouchUpHandler		-= OnTouchUp;
		TouchEventHandler.onMouse1DownHandler	-= OnMouse1Down;
		TouchEventHandler.onMouse1UpHandler		-= OnMouse1Up;
		TouchEventHandler.onDraggingHandler		-= OnDragging;
	}
	
	/// <summary>
	/// Touches are handled as mouse presses at the touch position.
	/// </summary>
	void OnTouchDown(Touch t)
	{
		OnMouse1Down( t.position );
	}
	
	void OnTouchUp(Touch t)
	{
		OnMouse1Up( t.position );
	}
	
	/// <summary>
	/// A press grabs the object hit on the Human layer, if any; every press first clears the
	/// previous grab.
	/// </summary>
	void OnMouse1Down( Vector2 pos )
	{
		if ( m_CharList == null )
		{
			return;
		}

		m_HeroCharacter					= null;
		
		Ray ray							= Camera.main.ScreenPointToRay( new Vector3( pos.x, pos.y, 0 ) );
		Debug.DrawRay ( ray.origin, ray.direction );
		RaycastHit hit;
		if ( Physics.Raycast( ray, out hit, float.PositiveInfinity ) )
		{
			if ( hit.collider.gameObject.layer == LayerMask.NameToLayer("Human") )
			{
				m_HeroCharacter			= hit.collider.gameObject;
			}
		}
	}
	
	void OnMouse1Up( Vector2 pos )
	{
		m_HeroCharacter					= null;
	}
	
	void OnDragging( TouchEventHandler.DragInfo di )
	{
		if ( null != m_HeroCharacter )
		{
			// Rotates about y by half a degree per unit of horizontal drag delta, opposite to the
			// drag direction: a delta of 100 turns it by -50 degrees.
			m_HeroCharacter.transform.Rotate(0f, -di.delta.x * 0.5f, 0f);
		}
	}

	/// <summary>
	/// Builds a profile face material from NGUI_MAT_Face01 with the hero's face image, alpha mask
	/// and alpha index, then clears the widget's own mainTexture. An empty key or a missing basic
	/// record leaves the picture unchanged.
	/// </summary>
	public void SetMaterial( string strCharKey )
	{
		if(string.IsNullOrEmpty(strCharKey))
		{
			return;
		}

		if( null == nguiWidget.profileImage )
		{
			// Falls back to a UITexture on this object when the profile widget is unassigned.
			nguiWidget.profileImage			= gameObject.GetComponent<UITexture>();
		}
		stCharacterBasic charBasic;
		if( DataManager.GetBasicCharacter(strCharKey, out charBasic ) == false )
		{
			DataManager.DebugLogWarning("CharacterBasic not founds. = " + strCharKey );
			return;
		}
		
		stFaceAlpha charFace;
		DataManager.GetFaceAlphaData(charBasic.strIcon, out charFace );
		
		Material currentProfileImage	 = new Material(Resources.Load("NGUIPrefabs/NGUI_MAT_Face01", typeof(Material)) as Material );
		currentProfileImage.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(charFace.m_strFaceImage));
        currentProfileImage.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(charFace.m_strAlphaImage));
        currentProfileImage.SetFloat("_AlphaIndex", (float)charFace.m_nAlphaIndex);
		
		nguiWidget.profileImage.material = currentProfileImage;
		nguiWidget.profileImage.mainTexture = null;
	}
}
