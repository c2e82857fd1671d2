/*
 * Runs the screen where the player decides what happens to a defeated rebel adjutant: recruit it
 * for gold or behead it. SetInfo looks up the child widgets and shows the adjutant card. It also
 * prepares a render texture, which UpdateRenderTexture copies into a Texture2D to build the sprite
 * that beheading shatters. Recruiting goes through a Yes/No box and a server call, then a timed
 * progress bar driven from Update, with a repeating card-pulse tween, until OnFinished02_Result
 * shows success or failure. Beheading calls the server, or in test mode shatters at once, then
 * updates the adjutant list and reveals the close button. m_nTryCount, m_bRecruitSucccess and
 * m_eUpdateState carry results between the callbacks and across frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using SimpleJSON;

public class NGUIRevoltGameResult : MonoBehaviour
{
	/// <summary>
	/// Starts true so Start builds a self-contained test setup. SetInfo clears it, so a caller that
	/// calls SetInfo before Start skips the test branch.
	/// </summary>
	[HideInInspector]
	public bool isOnlyTest = true;

	public UIWidget adjutantRecruitContainer;
	public GameObject adjutantCardPrefab;
	public UIWidget effectPlace;
	public UIWidget recruitCollider;
	public UIButton closeButton;

	public GameObject[] beginEffect;
	public GameObject[] endEffect;

	public UILabel titleLabel;

	private stAdjutant m_Adjutant;
	private NGUIAdjutantCard m_AdjutantCard;

	/// <summary>
	/// The label shows MaxRecruitCount minus m_nTryCount, and the recruit button is enabled only
	/// while that is above zero.
	/// </summary>
	private const int MaxRecruitCount = 3;

	/// <summary>
	/// Seconds the progress bar takes to go from 0 to 1 in UpdateRecruit.
	/// </summary>
	private const float DURATION_PROGRESSBAR = 3.5f;

	/// <summary>
	/// Child widgets cached by name in SetupWidget, so later code does not search the hierarchy
	/// again.
	/// </summary>
	private struct stAdjutantRecruit
	{
		public UIWidget root;
		public UIWidget cardPlace;
		public UIPanel panelRecruit;
		public UIProgressBar progressRecruit;
		public UIPanel panelRecruitComplete;
		public UITexture textureSuccess;
		public UITexture textureFailed;
		public UIButton btnBeheading;
		public UIButton btnRecruit;
		public UILabel labelRecruit;
	}

	private stAdjutantRecruit m_AdjutantRecruit;
	private stScoutData m_RewardInfo;

	private GameObject[] m_EffectBegin;
	private GameObject[] m_EffectEnd;

	/// <summary>
	/// Changed only by the server's TryCount after a failed try. It drives both the remaining-tries
	/// label and the gold cost.
	/// </summary>
	private int m_nTryCount = 0;
	/// <summary>
	/// Chooses the success or failed texture in OnFinished02_Result, and whether the close button
	/// appears there.
	/// </summary>
	private bool m_bRecruitSucccess = false;

	enum EUpdateState
	{
		NONE,
		RECRUIT
	}

	/// <summary>
	/// RECRUIT while the progress bar runs. The card-pulse tween chain also keeps going only in
	/// this state.
	/// </summary>
	private EUpdateState m_eUpdateState = EUpdateState.NONE;
	private float m_fRecruitStartTime = 0f;
	private int m_nUpdateCount = 0;

	/// <summary>
	/// Length of each pulse tween. Each pulse takes 0.02 off it, down to a floor of 0.04, so the
	/// pulses speed up: 0.48, 0.46, and so on, reaching the floor after about 23 pulses.
	/// </summary>
	private float m_fZoomTimeRate = 0.5f;
	private Vector3 m_vCardScale = new Vector3(1f, 1f, 1f);
	private int m_nOutlineItemID = -1;

	private bool m_bOutlineTextureUpdated = false;

	public Camera outlineCamera;
	public RenderTexture outlineRenderTexture;
	public Texture2D outlineTexture;
	public UIPanel outlinePanel;

	public Vector3 sliceTextureSize;
	public UIWidget sliceTexturePlace;
	public SpriteRenderer sliceSpriteRenderer;

	public GameObject[] beheadingEffect;
	/// <summary>
	/// Counts frames in Update so the capture coroutine is started only a limited number of times.
	/// </summary>
	private int m_CountForUpdateRenderTexture = 0;
	public UIWidget beheadingEffectPlace;
	/// <summary>
	/// Makes the sprite be created from outlineTexture only once, even though captures run several
	/// times.
	/// </summary>
	private bool m_bAnimationFinished = false;

	void Awake()
	{
		// Children with an OnLocalize handler set their text before Start. DontRequireReceiver
		// avoids an error when no child handles it.
		BroadcastMessage( "OnLocalize", SendMessageOptions.DontRequireReceiver );
	}

	// Use this for initialization
	void Start()
	{
		// Creates its own DataManager child, loads the tables, and then passes a sample reward and
		// adjutant through SetInfo. isOnlyTest is set back to true afterwards because SetInfo
		// clears it, and OnClickBeheadingOK needs it true to skip the server.
		if( isOnlyTest )
		{
			GameObject dataManager = new GameObject();
			dataManager.name = "TEST_DATAMANAGER";
			dataManager.transform.parent = base.transform;
			DataManager dm = dataManager.AddComponent<DataManager>();
			dm.ReadTablesFromBundleOrLocal( false );
			DataManager.SetEpisode( DataManager.CurrentCharacterData.strNation, DataManager.nEpisodeMode, 1 );

			stScoutData rewardInfo = new stScoutData();
			rewardInfo.itemBundleID = 74;	// yeopo
			rewardInfo.itemResource = "B_11Boss_Yeopo_Tier6";
			rewardInfo.nGoldReward = 0;
			rewardInfo.fTryRate = 0;
			rewardInfo.nAdjutantTier = 6;
			rewardInfo.nRecruitGold = 50;
			rewardInfo.m_nIntelligenceAmount = 100;

			stAdjutant adjutant;
			adjutant = new stAdjutant();
			adjutant.EventTag = string.Empty;
			adjutant.AdjutantID = "B_11Boss_Yeopo_Tier6";
			SetInfo( rewardInfo, adjutant );
			isOnlyTest = true;
		}
	}

	/// <summary>
	/// Fixed child names are used. If a child is renamed, FindChild returns null and the chained
	/// GetComponent call throws. EventDelegate.Set replaces the existing handlers, so the repeated
	/// calls through Refresh do not stack clicks.
	/// </summary>
	public void SetupWidget()
	{
		m_AdjutantRecruit.root = adjutantRecruitContainer;
		m_AdjutantRecruit.cardPlace = m_AdjutantRecruit.root.transform.FindChild( "UIAdjutantCardPlace" ).GetComponent<UIWidget>();
		m_AdjutantRecruit.panelRecruit = m_AdjutantRecruit.cardPlace.transform.FindChild( "PanelRecruit" ).GetComponent<UIPanel>();
		m_AdjutantRecruit.progressRecruit = m_AdjutantRecruit.panelRecruit.transform.FindChild( "ProgressRecruit" ).GetComponent<UIProgressBar>();
		m_AdjutantRecruit.panelRecruitComplete = m_AdjutantRecruit.cardPlace.transform.FindChild( "PanelRecruitComplete" ).GetComponent<UIPanel>();
		m_AdjutantRecruit.textureSuccess = m_AdjutantRecruit.panelRecruitComplete.transform.FindChild( "TextureSuccess" ).GetComponent<UITexture>();
		m_AdjutantRecruit.textureFailed = m_AdjutantRecruit.panelRecruitComplete.transform.FindChild( "TextureFailed" ).GetComponent<UITexture>();
		m_AdjutantRecruit.btnBeheading = m_AdjutantRecruit.root.transform.FindChild( "ButtonBeheading" ).GetComponent<UIButton>();
		m_AdjutantRecruit.btnRecruit = m_AdjutantRecruit.root.transform.FindChild( "ButtonRecruit" ).GetComponent<UIButton>();
		m_AdjutantRecruit.labelRecruit = m_AdjutantRecruit.btnRecruit.transform.FindChild( "LabelRecruit" ).GetComponent<UILabel>();

		EventDelegate eDelegate = new EventDelegate( this, "OnClickBeheading" );
		// Binds the button's GameObject as the argument the handler receives.
		eDelegate.parameters[0].obj = m_AdjutantRecruit.btnBeheading.gameObject;
		EventDelegate eDelegate2 = new EventDelegate( this, "OnClickRecruit" );
		eDelegate2.parameters[0].obj = m_AdjutantRecruit.btnRecruit.gameObject;

		EventDelegate.Set( m_AdjutantRecruit.btnBeheading.onClick, eDelegate );
		EventDelegate.Set( m_AdjutantRecruit.btnRecruit.onClick, eDelegate2 );
	}

	int GetRecruitGold( int nItemBundleID, int nTryCount )
	{
		// Cost doubles with each failed try, e.g. nRecruitGold 50 at tries 0, 1, 2 gives 50, 100,
		// 200 gold. Only the reward info and the try count affect it.
		return m_RewardInfo.nRecruitGold * Mathf.CeilToInt( Mathf.Pow( 2, nTryCount ) );
	}

	/// <summary>
	/// Runs again through Refresh after each recruit reply. The card is instantiated only the first
	/// time and then reused, and the textures are created only while they are null.
	/// </summary>
	public void SetInfo( stScoutData rewardInfo, stAdjutant adjutant )
	{
		isOnlyTest = false;

		SetupWidget();

		NGUITools.SetActive( m_AdjutantRecruit.panelRecruit.gameObject, false );
		NGUITools.SetActive( m_AdjutantRecruit.panelRecruitComplete.gameObject, false );
		NGUITools.SetActive( m_AdjutantRecruit.textureSuccess.gameObject, false );
		NGUITools.SetActive( m_AdjutantRecruit.textureFailed.gameObject, false );

		if( m_AdjutantCard == null )
		{
			m_AdjutantCard = NGUITools.AddChild( sliceTexturePlace.gameObject, adjutantCardPrefab.gameObject ).GetComponent<NGUIAdjutantCard>();
		}

		m_RewardInfo = rewardInfo;
		m_Adjutant = adjutant;
		m_AdjutantCard.SetInfo( m_Adjutant, true, true );

		// For example, with one failed try the label reads the localized "Recruit" followed by
		// "(2)".
		m_AdjutantRecruit.labelRecruit.text = DataManager.TEXT( "Recruit" ) + "(" + (MaxRecruitCount - m_nTryCount).ToString() + ")";
		// Recruiting is allowed only while tries remain.
		m_AdjutantRecruit.btnBeheading.isEnabled = true;
		m_AdjutantRecruit.btnRecruit.isEnabled = (MaxRecruitCount - m_nTryCount > 0);

		NGUITools.SetActive( recruitCollider.gameObject, false );

		stAdjutantData adjData;
		if( DataManager.GetAdjutantData( m_Adjutant.AdjutantID, out adjData ) )
		{
			titleLabel.text = string.Format( DataManager.TEXT( "Make decide the fate of the rebel adjutant." ), DataManager.TEXT( adjData.name ) );
		}

		NGUITools.SetActive( closeButton.gameObject, false );

		// The capture size comes from the card's back texture, so the render texture, the
		// ReadPixels rect and the sprite rect all match the card.
		sliceTextureSize.x = m_AdjutantCard.cardBackTexture.mainTexture.width;
		sliceTextureSize.y = m_AdjutantCard.cardBackTexture.mainTexture.height;

		if( outlineRenderTexture == null )
		{
			// No depth buffer, no mips and point filtering, so the read-back pixels are copied as
			// they are.
			outlineRenderTexture = new RenderTexture((int)sliceTextureSize.x,(int)sliceTextureSize.y,0,RenderTextureFormat.ARGB32);
			outlineRenderTexture.generateMips = false;
			outlineRenderTexture.filterMode = FilterMode.Point;
		}

		if( outlineTexture == null )
		{
			outlineTexture = new Texture2D((int)sliceTextureSize.x,(int)sliceTextureSize.y,TextureFormat.ARGB32,false);
			outlineTexture.filterMode = FilterMode.Point;
			// The camera draws into outlineRenderTexture, which UpdateRenderTexture then reads
			// back.
			outlineCamera.targetTexture = outlineRenderTexture;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if( m_eUpdateState == EUpdateState.RECRUIT )
		{
			UpdateRecruit();
		}

		if( m_bOutlineTextureUpdated == false )
		{
			// The pre-increment means values 1 to 9 pass, so at most nine captures start while the
			// flag stays false.
			if( (m_CountForUpdateRenderTexture += 1) < 10 )
			{
				StartCoroutine( UpdateRenderTexture() );
			}
		}
	}

	void Refresh()
	{
		SetInfo( m_RewardInfo, m_Adjutant );
	}

	/// <summary>
	/// Waits for the end of the frame before rendering the outline camera. ReadPixels reads from
	/// RenderTexture.active, so that is set for the copy and cleared afterwards.
	/// </summary>
	IEnumerator UpdateRenderTexture()
	{
		yield return new WaitForEndOfFrame();
		outlineCamera.Render();

		if( outlineRenderTexture != null && outlineCamera != null )
		{
			RenderTexture.active = outlineRenderTexture;
			outlineTexture.ReadPixels( new Rect(0,0,sliceTextureSize.x,sliceTextureSize.y), 0, 0 );
			outlineTexture.Apply();
			RenderTexture.active = null;
		}

		if(m_bAnimationFinished == false)
		{
			// The pivot is at the centre with one pixel per unit. Later captures refresh the
			// pixels of outlineTexture but create no new sprite.
			sliceSpriteRenderer.sprite = Sprite.Create( outlineTexture, new Rect(0,0,sliceTextureSize.x,sliceTextureSize.y), new Vector2(0.5f, 0.5f), 1.0f );
			m_bAnimationFinished = true;
		}
	}

	/// <summary>
	/// Only asks for confirmation, showing the cost of the current try. The server request is sent
	/// only on Yes, through OnClickRecruitOK.
	/// </summary>
	public void OnClickRecruit(GameObject button)
	{
		string header = DataManager.TEXT( "Suppress" );
		string messages = string.Format( DataManager.TEXT( "Are you sure want to recruit at {0} gold?" ), GetRecruitGold( m_nOutlineItemID, m_nTryCount ) );

		NGUIMessageBox msg = NGUIMessageBox.CreateMessageBox( header, messages, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false );
		msg.registerEvent( new EventDelegate( this, "OnClickRecruitOK" ), null, null, null );
	}

	/// <summary>
	/// Beheading has no confirmation step.
	/// </summary>
	public void OnClickBeheading(GameObject button)
	{
		OnClickBeheadingOK();
	}

	public void OnClickClose( GameObject button )
	{
		// Passes the quit request to a parent's RunQuit handler.
		SendMessageUpwards( "RunQuit" );
	}

	/// <summary>
	/// Starts the recruit animation. The state must already be RECRUIT when OnFinished01_CardZoom
	/// runs, or no tween starts and the pulse chain never begins.
	/// </summary>
	public void OnFinishedRecruit()
	{
		NGUITools.SetActive( m_AdjutantRecruit.panelRecruit.gameObject, true );
		NGUITools.SetActive( m_AdjutantRecruit.panelRecruitComplete.gameObject, false );

		m_AdjutantRecruit.progressRecruit.value = 0f;
		m_fRecruitStartTime = Time.time;
		m_eUpdateState = EUpdateState.RECRUIT;

		m_nUpdateCount = 0;
		m_fZoomTimeRate = 0.5f;
		m_vCardScale = new Vector3(1f, 1f, 1f);

		// Clears the end effects left by an earlier try before the new begin effects are added.
		if( m_EffectEnd != null )
		{
			for( int i = 0; i < m_EffectEnd.Length; i++ )
			{
				NGUITools.DestroyImmediate( m_EffectEnd[i].gameObject );
			}
		}
		OnFinished01_CardZoom();

		if( beginEffect.Length > 0 )
		{
			m_EffectBegin = new GameObject[beginEffect.Length];
			for( int i = 0; i < beginEffect.Length; i++ )
			{
				m_EffectBegin[i] = NGUITools.AddChild( effectPlace.gameObject, beginEffect[i] );
				m_EffectBegin[i].transform.localPosition = new Vector3( 91f, -25f, 0f );
			}
		}
	}

	/// <summary>
	/// recruitCollider stays on while the request is pending. It is turned off again at the end of
	/// PersuadeAdjutantCallback.
	/// </summary>
	void OnClickRecruitOK()
	{
		NGUIWaitScreen.Begin( true );
		MainController.dataMgr.SCV_PersuadeAdjutant( PersuadeAdjutantCallback );

		NGUITools.SetActive( recruitCollider.gameObject, true );
	}

	/// <summary>
	/// On a connection error it only logs. When the call succeeds, the reply data decides the
	/// outcome and the animation starts; a non-success result code shows a network error box. The
	/// collider is turned off on every path.
	/// </summary>
	private void PersuadeAdjutantCallback( WWWProxy proxy )
	{
		NGUIWaitScreen.End();

		if( proxy.www.error != null )
		{
			DataManager.DebugLog( "<color=red>PersuadeAdjutantCallback : Cannot Connect to Server</color>" );
		}
		else
		{
			if( proxy.isDone )
			{
				DataManager.DebugLog( "PersuadeAdjutantCallback : " + proxy.www.text );
				JSONNode root = SimpleJSON.JSON.Parse( proxy.www.text );
				// The result arrives as a string. int.Parse throws a FormatException if it is not
				// numeric.
				int nValue = int.Parse( (string)root["result"] );
				DataManager.DebugLog( "nValue : " + nValue );
				E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
				if( error.Equals( E_ERROR_TYPE.SUCCESS ) == true )
				{
					JSONNode data = root["data"];
					if( data != null )
					{
						// A ScoutResult field means the try failed and the server reports the new
						// try count. Without it, the data is parsed as dominion land and counts as
						// a success.
						if( data["ScoutResult"] != null)
						{
							m_nTryCount = data["TryCount"].AsInt;
							m_bRecruitSucccess = false;
						}
						else
						{
							stDominionLand landData;
							landData = new stDominionLand();
							landData.ParseSCV( data );
							DataManager.SetDominionLand( landData );
							m_bRecruitSucccess = true;		// scout success
						}
					}
					// Refresh re-runs SetInfo, which rebuilds the label with the server's try
					// count and resets both buttons' enabled state. For that reason the two buttons are
					// disabled after this call, not before it.
					Refresh();
					OnFinishedRecruit();

					m_AdjutantRecruit.btnBeheading.isEnabled = false;
					m_AdjutantRecruit.btnRecruit.isEnabled = false;
				}
				else
				{
					NGUIMessageBox.CreateMessageBoxForNetworkError( error );
				}
			}
		}

		NGUITools.SetActive( recruitCollider.gameObject, false );
	}

	/// <summary>
	/// Outside test mode the server decides. In test mode the sprite is shattered locally with the
	/// value 2 and the beheading effects are spawned.
	/// </summary>
	void OnClickBeheadingOK()
	{
		if( !isOnlyTest )
		{
			NGUIWaitScreen.Begin( true );
			MainController.dataMgr.SCV_DecapitateAdjutant( DecapitateAdjutantCallback );
		}
		else
		{
			Rigidbody2D rigid2d = sliceSpriteRenderer.GetComponent<Rigidbody2D>();
			if( rigid2d != null )
			{
				// Turning off kinematic hands the body to the physics simulation, which can then
				// move the shattered pieces.
				rigid2d.isKinematic = false;
			}

			SpriteSlicer2D.ShatterSprite( sliceSpriteRenderer.gameObject, 2f );

			for(int i = 0; i < beheadingEffect.Length; ++i)
			{
				NGUITools.AddChild(beheadingEffectPlace.gameObject,beheadingEffect[i]);
			}
		}
	}

	/// <summary>
	/// On success, the adjutant parsed from AdjutantUID is added and the rebel is removed by its
	/// ID. The sprite is then shattered and the close button shown; failure codes show a network
	/// error box.
	/// </summary>
	void DecapitateAdjutantCallback( WWWProxy proxy )
	{
		NGUIWaitScreen.End();

		if( proxy.www.error != null )
		{
			DataManager.DebugLog( "<color=red>DecapitateAdjutantCallback : Cannot Connect to Server</color>" );
		}
		else
		{
			if( proxy.isDone )
			{
				DataManager.DebugLog( "DecapitateAdjutantCallback : " + proxy.www.text );
				JSONNode root = SimpleJSON.JSON.Parse( proxy.www.text );
				int nValue = int.Parse( (string)root["result"] );
				DataManager.DebugLog( "nValue : " + nValue );
				E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
				if( error.Equals( E_ERROR_TYPE.SUCCESS ) == true )
				{
					JSONNode data = root["data"];

					JSONNode adjData = data["AdjutantUID"];
					stAdjutant getAdj = new stAdjutant();
					getAdj.ParseSCV( adjData );

					DataManager.AddAdjutant( getAdj );
					DataManager.RemoveAdjutant( m_Adjutant.AdjutantID );

					Rigidbody2D rigid2d = sliceSpriteRenderer.GetComponent<Rigidbody2D>();
					if( rigid2d != null )
					{
						rigid2d.isKinematic = false;
					}

					SpriteSlicer2D.ShatterSprite( sliceSpriteRenderer.gameObject, 3f );

					NGUITools.SetActive( closeButton.gameObject, true );
				}
				else
				{
					NGUIMessageBox.CreateMessageBoxForNetworkError( error );
				}
			}
		}
	}

	#region Recruit Update

	/// <summary>
	/// Alternates the card scale by the parity of the count: the first call gives count 1, scale
	/// 0.95 and duration 0.48. It registers itself as a one-shot finish callback, so the chain
	/// repeats until UpdateRecruit sets the state to NONE, after which the next call starts no
	/// tween.
	/// </summary>
	void OnFinished01_CardZoom()
	{
		m_nUpdateCount++;

		m_fZoomTimeRate -= 0.02f;
		UITweener eTween = null;
		if( m_nUpdateCount % 2 == 0 )
		{
			m_vCardScale = new Vector3( 1.05f, 1.05f, 1f );
		}
		else
		{
			m_vCardScale = new Vector3( 0.95f, 0.95f, 1f );
		}

		if( m_fZoomTimeRate < 0.04f )
		{
			m_fZoomTimeRate = 0.04f;
		}

		if( m_eUpdateState == EUpdateState.RECRUIT )
		{
			eTween = TweenScale.Begin( m_AdjutantCard.gameObject, m_fZoomTimeRate, m_vCardScale );
			eTween.style = UITweener.Style.Once;
			eTween.method = UITweener.Method.Linear;

			EventDelegate eDelegate = new EventDelegate( this, "OnFinished01_CardZoom" );
			eDelegate.oneShot = true;
			eTween.AddOnFinished( eDelegate );
		}
	}

	/// <summary>
	/// Panels and effects change only when endEffect has entries. In that case the begin effects
	/// spawned by OnFinishedRecruit are destroyed and replaced by end effects.
	/// </summary>
	void OnFinished02_Result()
	{
		NGUITools.SetActive( recruitCollider.gameObject, false );
		if( endEffect.Length > 0 )
		{
			NGUITools.SetActive( m_AdjutantRecruit.panelRecruit.gameObject, false );
			NGUITools.SetActive( m_AdjutantRecruit.panelRecruitComplete.gameObject, true );
			if( m_bRecruitSucccess )
			{
				NGUITools.SetActive( m_AdjutantRecruit.textureSuccess.gameObject, true );
				NGUITools.SetActive( m_AdjutantRecruit.textureFailed.gameObject, false );
			}
			else
			{
				NGUITools.SetActive( m_AdjutantRecruit.textureSuccess.gameObject, false );
				NGUITools.SetActive( m_AdjutantRecruit.textureFailed.gameObject, true );
			}

			for( int i = 0; i < m_EffectBegin.Length; i++ )
			{
				NGUITools.DestroyImmediate( m_EffectBegin[i].gameObject );
			}

			m_EffectEnd = new GameObject[endEffect.Length];
			for( int i = 0; i < endEffect.Length; i++ )
			{
				m_EffectEnd[i] = NGUITools.AddChild( effectPlace.gameObject, endEffect[i] );
				m_EffectEnd[i].transform.localPosition = new Vector3( 90f, 71f, 0f );
			}
		}

		// After a failure the close button stays hidden.
		if( m_bRecruitSucccess )
		{
			NGUITools.SetActive( closeButton.gameObject, true );
		}
	}

	/// <summary>
	/// Turns elapsed time into the bar's fraction. For example, 1.75 s / 3.5 gives 0.5. Once the
	/// bar reaches 1 the state drops to NONE, so OnFinished02_Result runs exactly once.
	/// </summary>
	void UpdateRecruit()
	{
		float deltaTime = ( Time.time - m_fRecruitStartTime ) / DURATION_PROGRESSBAR;
		if( deltaTime > 1f )
		{
			deltaTime = 1f;
		}

		m_AdjutantRecruit.progressRecruit.value = deltaTime;

		if( deltaTime >= 1f )
		{
			m_eUpdateState = EUpdateState.NONE;
			OnFinished02_Result();
		}
	}

	#endregion
}
