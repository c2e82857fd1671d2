/*
 * Shows the pre-battle dialogue for a scenario stage, then hands control to the game play scene.
 * Start branches on GamePlayScene.nGamePlayType: an uncleared scenario stage (type 0) outside
 * chapter 1 aims the camera at the stage, loads the dialog and portraits, plays BGM and shows page
 * 0, while the other listed types and any failed lookup go straight to GotoNextScene. OnClickNext
 * advances pages through SetPage, which switches to game play once the index passes the last item.
 * Update links a child GamePlayScene to this dialog, handles the Escape skip, and finishes by
 * detaching from that scene, starting its play and destroying this object.
 */
using UnityEngine;

public class DialogScene : UIController {
	/// <summary>
	/// Aliases the inherited childController; RunOverlapScene assigns it and Update links it back
	/// to this dialog.
	/// </summary>
	private UIController uiController { get { return childController; } set { childController = value; } }
	[System.Serializable]
	public class NGUIWidget {
		public UILabel captionLabel;
		public UILabel textLabel;

		public UILabel nameLabel;

		public UITexture		face1texture;
		public UITexture		face2texture;

		public GameObject 		uiCamera;

		public GameObject 		gamePlayScenePrefab;
	}

	public NGUIWidget NGUI;



	public Camera mainCamera;


	/// <summary>
	/// Filled by GetDialog in OnStartScenario; SetPage and UpdateFaceTexture both read its
	/// speakers, faces and items.
	/// </summary>
	protected stDialog 		m_stDialog;

	/// <summary>
	/// Index of the page on screen; it starts at 0 and OnClickNext increments it before each
	/// SetPage.
	/// </summary>
	private int	m_nCount;


	protected GameCutScene 							m_GameCutScene;
	protected GamePlayScene 						m_GamePlayScene;

	/// <summary>
	/// Update calls GotoNextScene_Internal on any frame where this holds a value other than
	/// default(E_SCENE).
	/// </summary>
	private E_SCENE								m_eNextScene;
	/// <summary>
	/// Stays -1 unless SetInfo runs, and is passed to every GotoNextScene call.
	/// </summary>
	protected int									m_nNextArgument = -1;

	/// <summary>
	/// Added to the stage start position in OnStartScenario to place the camera above and behind
	/// it.
	/// </summary>
	public float									cameraOffsetX = 9.0f;
	public float									cameraOffsetY = 12.3f;
	public float									cameraOffsetZ = -9.5f;

	/// <summary>
	/// The speaking portrait tweens to normalScale and the other to smallScale, so the speaker
	/// looks larger.
	/// </summary>
	Vector3										normalScale = new Vector3( 0.9f, 0.9f, 0.9f);
	Vector3										smallScale = new Vector3( 0.8f, 0.8f, 0.8f);
	int												m_nPrevNameCheck = -1;


	public override void Awake() {
		DataManager.DebugLog( "DialogScene Awake");
		m_eScene = E_SCENE.eSCENE_DIALOG;
	}
	// Use this for initialization
	void Start () {

		// Each branch records a retention event and then calls its handler; types 10 and 11 record
		// none. A type not listed here starts nothing, so the scene then waits for Escape or the
		// skip button.
		if( GamePlayScene.nGamePlayType == 0) {
			IgaworksUnityPluginAOS.Adbrix.retention("GamePlay_SCENARIO");
			OnStartScenario();
		}
		else if( GamePlayScene.nGamePlayType == 1) {
			IgaworksUnityPluginAOS.Adbrix.retention("GamePlay_MOBWAVE");
			OnStartMobWave();
		}
		else if( GamePlayScene.nGamePlayType == 2) {
			IgaworksUnityPluginAOS.Adbrix.retention("GamePlay_MOBRAID");
			OnStartMobRaid();
		}
		else if( GamePlayScene.nGamePlayType == 3) {
			IgaworksUnityPluginAOS.Adbrix.retention("GamePlay_DOMINION");
			OnStartDominion();
		}
		else if( GamePlayScene.nGamePlayType == 5) {
			IgaworksUnityPluginAOS.Adbrix.retention("GamePlay_REVOLT");
			OnStartRevolt();
		}
		else if( GamePlayScene.nGamePlayType == 7) {     //INVASION
			IgaworksUnityPluginAOS.Adbrix.retention("GamePlay_INVASION");
			OnStartInvasion();
		}
		else if( GamePlayScene.nGamePlayType == 4) {
			IgaworksUnityPluginAOS.Adbrix.retention("GamePlay_PVP_REAL");
			OnStartPVPReal();
		}
		else if( GamePlayScene.nGamePlayType == 6) {
			IgaworksUnityPluginAOS.Adbrix.retention("GamePlay_TUTORIAL");
			OnStartTutorial();
		}
		else if (GamePlayScene.nGamePlayType == 8)
		{
			IgaworksUnityPluginAOS.Adbrix.retention("GamePlay_ADJUTANT_BATTLE");
			OnStartAdjutantBattle();
		}
		else if (GamePlayScene.nGamePlayType == 9)
		{
			IgaworksUnityPluginAOS.Adbrix.retention("GamePlay_HEROS_GATE");
			OnStartHerosGate();
		}
		else if (GamePlayScene.nGamePlayType == 10)
		{
			OnStartAdjutantWave();
		}
		//	길드전 추가
		else if (GamePlayScene.nGamePlayType == 11)
		{
			OnStartGuildWar();
		}
	}
	void PlayBGM( string strBGM = null) {
		// BGM plays only for scenario (0) and tutorial (6); every other type returns at once.
		if( GamePlayScene.nGamePlayType != 0 && GamePlayScene.nGamePlayType != 6) {
			return;
		}

		string strBGMFileName = strBGM;
		if( string.IsNullOrEmpty( strBGMFileName)) {
			// With no name given, episode 3 gives "Episode3_BGM".
			strBGMFileName = "Episode" + DataManager.m_nCurrentEpisode + "_BGM";
		}

		// The tutorial always uses its own track, even when a name was passed in.
		if( GamePlayScene.nGamePlayType == 6 ) {
			strBGMFileName = "Tutorial_Direction_BGM";
		}


		string 	strCurBGMName = "BGM/" + strBGMFileName;
		// Compared with the "BGM/" prefixed name so the track that is already playing is not
		// restarted; the third argument is 1 for the tutorial and 0.5 otherwise.
		if( !MainController.soundMgr.IsPlayingBGM() || MainController.soundMgr.GetBGMFileName() != strCurBGMName) {
			if( GamePlayScene.nGamePlayType != 6) {
				MainController.soundMgr.PlayBGMInResource( strBGMFileName, true, 0.5f);
			}
			else {
				MainController.soundMgr.PlayBGMInResource( strBGMFileName, true, 1f);
			}
		}
	}
	void OnStartScenario() {
		stStage stStageInfo =  DataManager.GetStageInfo( MainController.m_nLoadingStageID);

		// With an index of zero or less the method returns with no dialog and no switch to game
		// play.
		if( stStageInfo.nIndex <= 0) {
			return;		// 던전
		}
			
		// Stages already cleared, and every stage of chapter 1, skip the dialog.
		if( DataManager.IsClearEpisodeStage( DataManager.m_nCurrentChapter, DataManager.m_nCurrentEpisode, stStageInfo.nIndex) || DataManager.m_nCurrentChapter == 1) {
			GotoNextScene( E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
			return;
		}

		Vector3 stagePos = new Vector3( stStageInfo.fStartX, stStageInfo.fStartY, stStageInfo.fStartZ);
		// A start of (0,0,0) places the camera at (9, 12.3, -9.5) with the default offsets.
		mainCamera.transform.position = new Vector3( stagePos.x + cameraOffsetX, stagePos.y + cameraOffsetY, stagePos.z + cameraOffsetZ);
		Vector3 pos = mainCamera.transform.position;
		Vector3 middlePos = pos;
		middlePos.y = middlePos.y - 1f;
		// Aims from a point 1 unit below the camera toward the stage start, i.e. along (-9, -11.3,
		// 9.5) in the example, which tilts the view slightly upward compared with looking from the
		// camera itself.
		mainCamera.transform.rotation = Quaternion.LookRotation( stagePos - middlePos);

		NGUI.captionLabel.text = DataManager.TEXT( stStageInfo.strStageNameKey);




		// The dialog key is the stage name key, a dash, then the selected entry's third GUID.
		string 	strDialogID = stStageInfo.strStageNameKey + "-" + DataManager.m_SelectedMobRaidEntry.m_strThirdGUID;
		if( !DataManager.GetDialog( strDialogID, out m_stDialog)) {
			DataManager.DebugLog( "<color=lime>Can't find Dialog : " + strDialogID + "</color>");
			GotoNextScene( E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
			return;	// 에러 처리를 하면 GotoNextScene 호출하고 GamePlayScene  갈 수 있도록 한다. (대화가 제대로 되어 있지 않을경우 )
		}

		// Portraits must be loaded before the first page, because SetPage only rescales them.
		UpdateFaceTexture();

		// bCutScene is fixed false here, so BGM and page 0 start directly in this method.
		bool bCutScene = false;

		if( !bCutScene) {
			// CutScene 이 없으면 여기서 BGM 재생 하도록 한다.
			PlayBGM();
			SetPage( 0);
		}
	}
	void OnStartMobWave() {

		GotoNextScene( E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
	}

	void OnStartMobRaid() {

		GotoNextScene( E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
	}
	void OnStartDominion() {
		GotoNextScene( E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
	}
	void OnStartRevolt() {
		GotoNextScene( E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
	}
	void OnStartInvasion() {
		GotoNextScene( E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
	}
	void OnStartPVPReal() {
		GotoNextScene( E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
	}
	void OnStartTutorial() {
		GotoNextScene( E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
	}
	void OnStartAdjutantBattle()
	{
		GotoNextScene(E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
	}

	void OnStartHerosGate()
	{
		GotoNextScene(E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
	}

	void OnStartAdjutantWave()
	{
		GotoNextScene(E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
	}

	//	길드전 추가
	void OnStartGuildWar()
	{
		GotoNextScene(E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
	}

	void SetPage( int nPos) {
		DataManager.DebugLog( "SetPage : " + nPos);
		// With no items the page is left unchanged and no scene switch happens.
		if( m_stDialog.m_Items == null ) {
			return;
		}

		if( nPos < 0) {
			DataManager.DebugLogError( "SetPage : " + nPos);
			GotoNextScene( E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
			return;
		}
		// Stepping past the last item ends the dialog and moves to game play.
		if( nPos >= m_stDialog.m_Items.Length ) {
			GotoNextScene( E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
			return;
		}
		


		var	characterBasic 				= new stCharacterBasic();
		// On failure the default struct is kept, so PLAYER names below come from its empty fields.
		if( !DataManager.GetBasicCharacter( DataManager.m_stMyCharacterInfo.nCharacterBasicID, out characterBasic)) {
			DataManager.DebugLogWarning( "CharacterBasic not faounds = " + DataManager.m_stMyCharacterInfo.nCharacterBasicID);
		}

		// DialogPos 1 marks the left speaker: face1 gets mChecker 3 and the larger scale, face2
		// gets -1 and the smaller; any other value reverses this.
		if( m_stDialog.m_Items[nPos].DialogPos == 1 ) {
			NGUI.face1texture.mChecker = 3;
			NGUI.face2texture.mChecker = -1;
			TweenScale.Begin( NGUI.face1texture.gameObject, 0.25f, normalScale);
			TweenScale.Begin( NGUI.face2texture.gameObject, 0.25f, smallScale);

			if( m_stDialog.LeftName == "PLAYER") {
				NGUI.nameLabel.text 	= DataManager.TEXT( characterBasic.strNickName);	
			}			
			else {
				NGUI.nameLabel.text 	= DataManager.TEXT( m_stDialog.LeftName);			
			}
		}
		else {
			NGUI.face1texture.mChecker = -1;
			NGUI.face2texture.mChecker = 3;

			TweenScale.Begin( NGUI.face1texture.gameObject, 0.25f, smallScale);
			TweenScale.Begin( NGUI.face2texture.gameObject, 0.25f, normalScale);


			if( m_stDialog.RightName == "PLAYER") {
				NGUI.nameLabel.text 	= DataManager.TEXT( characterBasic.strNickName);	
			}
			else {
				NGUI.nameLabel.text 	= DataManager.TEXT( m_stDialog.RightName);			
			}
		}


		DataManager.DebugLog( "strArgument : " + m_stDialog.m_Items[nPos].STRARGUMENT); 
		string			strText = string.Empty;

		// NAME fills {0} with the right side's name (or the player's nickname) whichever side is
		// speaking.
		if( m_stDialog.m_Items[nPos].STRARGUMENT == "NAME") {
			string 	strNameID = m_stDialog.RightName;
			if( m_stDialog.RightName == "PLAYER") {
				strNameID = characterBasic.strNickName;
			}
				
			strText = string.Format( DataManager.TEXT( m_stDialog.m_Items[ nPos].STRTEXTID), DataManager.TEXT( strNameID));
		}
        else if (m_stDialog.m_Items[nPos].STRARGUMENT == "NICKNAME")
        {
            string nickName = m_stDialog.RightName;
            if (m_stDialog.RightName == "PLAYER")
            {
                nickName = characterBasic.strNickName;
            }

            // NICKNAME looks up the text key formed from the name plus " Nickname".
            strText = string.Format(DataManager.TEXT(m_stDialog.m_Items[nPos].STRTEXTID), DataManager.TEXT(nickName + " Nickname"));
        }
        else if( m_stDialog.m_Items[nPos].STRARGUMENT != "NONE") {
			// Any other value except NONE is itself used as a text key for the argument.
			strText = string.Format( DataManager.TEXT( m_stDialog.m_Items[ nPos].STRTEXTID), DataManager.TEXT( m_stDialog.m_Items[nPos].STRARGUMENT));
		}
		else {
			strText = string.Format( DataManager.TEXT( m_stDialog.m_Items[ nPos].STRTEXTID));
		}

		NGUI.textLabel.text 	=  strText;

	}
	void Update() {
		// Runs once per new child: setting parentController stops it repeating on later frames.
		if( uiController != null && uiController.parentController == null) {
			uiController.parentController = this;
			m_GamePlayScene = uiController as GamePlayScene;
			if( m_GamePlayScene != null) {
				m_GamePlayScene.InitWithDialogScene();
				m_GamePlayScene.SetDialogScene( this);
			}
		}

		if( m_eNextScene != default(E_SCENE)) {
			GotoNextScene_Internal();
		}
		else {
			// Escape skips the dialog only while no wait screen is shown.
			if( !NGUIWaitScreen.IsWait() && Input.GetKeyDown(KeyCode.Escape)) {		// SKIP
				GotoNextScene( E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
			}
		}
	}

	void UpdateFaceTexture() {

		var	characterBasic 				= new stCharacterBasic();
		if( !DataManager.GetBasicCharacter( DataManager.m_stMyCharacterInfo.nCharacterBasicID, out characterBasic)) {
			DataManager.DebugLogWarning( "CharacterBasic not faounds = " + DataManager.m_stMyCharacterInfo.nCharacterBasicID);
		}
			
		// A face of PLAYER is replaced by the player character's icon.
		string strLeftFace = m_stDialog.LeftFace;
		if( m_stDialog.LeftFace == "PLAYER") {
			strLeftFace 	= characterBasic.strIcon;
		}

		string strRightFace = m_stDialog.RightFace;
		if( m_stDialog.RightFace == "PLAYER") {
			strRightFace 	= characterBasic.strIcon;			
		}

		stFaceAlpha left;
		DataManager.GetFaceAlphaData( strLeftFace, out left);

		stFaceAlpha right;
		DataManager.GetFaceAlphaData( strRightFace, out right);

		// A new Material copied from the current one gives each portrait its own textures and
		// alpha index, so changing one does not affect the other.
		Material uiMaterial = new Material( NGUI.face1texture.material);
		uiMaterial.SetTexture( "_MainTex", MainController.dataMgr.LoadFaceImages( left.m_strFaceImage));
		uiMaterial.SetTexture( "_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages( left.m_strAlphaImage));
		uiMaterial.SetFloat( "_AlphaIndex", left.m_nAlphaIndex);

		NGUI.face1texture.material 	= uiMaterial;
		NGUI.face1texture.offsetX		= left.OffsetX;
		NGUI.face1texture.offsetY		= left.m_UVRect_Y;

		Material uiMaterial2 = new Material( NGUI.face2texture.material);
		uiMaterial2.SetTexture( "_MainTex", MainController.dataMgr.LoadFaceImages( right.m_strFaceImage));
		uiMaterial2.SetTexture( "_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages( right.m_strAlphaImage));
		uiMaterial2.SetFloat( "_AlphaIndex", right.m_nAlphaIndex);

		NGUI.face2texture.material 	= uiMaterial2;
		NGUI.face2texture.offsetX		= right.OffsetX;
		NGUI.face2texture.offsetY		= right.m_UVRect_Y;

	}

	public override void SetInfo(int nArgument)
	{
		// Stored here and forwarded to the next scene on every GotoNextScene call.
		m_nNextArgument = nArgument;
	}

	public void OnClickSkip( GameObject target) {
		GotoNextScene( E_SCENE.eSCENE_GAME_PLAY, m_nNextArgument);
	}
		
	public void OnClickNext( GameObject target) {
		// With three items the first two clicks show pages 1 and 2, and the third gives index 3,
		// which ends the dialog.
		m_nCount++;
		SetPage( m_nCount);
	}

	void FinishCutScene() {
		// Removes the cut scene object before music and the first page start.
		if( m_GameCutScene != null) {
			NGUITools.DestroyImmediate( m_GameCutScene.gameObject);
			m_GameCutScene = null;
		}

		PlayBGM();	// Stop BGM 이 패치 되면서 BGM 을 플레이 중인지 알아야 됨..
		SetPage( 0);
	}



	void GotoNextScene( E_SCENE eScene, int nArgument) {
		// Passes the target scene and argument to the inherited NextScene.
		NextScene( eScene, nArgument);
	}

	void GotoNextScene_Internal() {
		// Clears this dialog from the play scene before starting play, so it keeps no reference to
		// the object destroyed next.
		if( m_GamePlayScene != null) {
			m_GamePlayScene.SetDialogScene( null);
			m_GamePlayScene.StartGamePlayWithDialogScene();
		}

		Destroy( gameObject);

	}


	void RunOverlapScene( GameObject scenePrefab) {
		// The new object's UIController becomes the child that Update then links to this dialog.
		GameObject go = Instantiate( scenePrefab) as GameObject;
		uiController = go.GetComponent<UIController>();
	}

}
