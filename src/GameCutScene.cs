/*
 * Hosts a cutscene on top of the running game and puts the game back when the cutscene ends. Awake
 * ensures the dialog UI exists and assigns the cutscene managers. Init, which is expected before
 * Start runs, saves the caller's scene roots and hides them, and turns off the game camera and
 * audio listener. Start then runs a coroutine that parses the cutscene JSON, may load a level
 * additively, may spawn mobs and player characters, and starts the cutscene unless auto-start is
 * off. Skip fades to black and kills the cutscene from Update, and Finish undoes everything Init
 * and loading changed, then calls the callback or destroys this object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameCutScene : MonoBehaviour
{    
    /// <summary>
    /// Name handed to LoadCutsceneTable. Init's filename only supplies m_strScene, the scene name
    /// to compare against.
    /// </summary>
    public string sceneJsonFilename;
    
    /// <summary>
    /// The caller's existing scene object, kept with its parent and name so FinishCutScene can put
    /// it back. m_trRoot is the root of a newly loaded level.
    /// </summary>
    private Transform   m_trOldRoot;
    private Transform   m_trRoot;
    private Transform   m_trOldRootOldParent;
    private Transform   m_trRootOldParent;
    private string      m_strRootOldName;
    private RenderSettingManager m_kRenderSettingManager = new RenderSettingManager();
    
    private GameObject  m_goFadeCamera;
    private GameObject  m_goMainCamera;
    private AudioListener m_kAudioListener;

    private Action     callback;
    
    private string      m_strScene;
    private string      m_strCurrentScene;
    private string      m_strAreaName;
    
    /// <summary>
    /// m_bLoaded turns on level loading and the lightmap swap, and m_bOriginalAreaScene turns on
    /// mob and character spawning. Both are set from Init.
    /// </summary>
    private bool        m_bLoaded = false;
    private bool        m_bOriginalAreaScene = false;

    private List<TKCutscene.stCutsceneObject> m_aNpcObjects = new List<TKCutscene.stCutsceneObject>();
    private List<TKCutscene.stCutsceneObject> m_aMobObjects = new List<TKCutscene.stCutsceneObject>();
    
    /// <summary>
    /// Zero means no skip is running. Skip stores Time.time here, and Update measures the fade from
    /// it.
    /// </summary>
    private float m_fFadeOutTime = 0f;
    private GameObject m_goTopCamera = null;
    private ImageEffectFade m_imageEffectFadeLocal = null;
    
    /// <summary>
    /// Makes RunCutscene start the cutscene only once, whether auto-start or an outside caller gets
    /// there first.
    /// </summary>
    private bool m_bCutscenePlayed = false;

    public AsyncOperation async
    {
        get { return m_async; }
        set { m_async = value; }
    }
    private AsyncOperation m_async;
    /// <summary>
    /// A second name for the same m_async as the async property.
    /// </summary>
    public AsyncOperation operation { get { return m_async; } set { m_async = value; } }
    private TKCutscene.stRenderSetting m_stRenderSetting;
    
    private bool m_bAutoStart = true;

    private void Awake()
    {
        Transform transform = this.transform.FindChild( "_UI" );
        if( transform != null )
        {
            // The dialog prefab is added only when _UI is empty, so a prefilled _UI keeps its own
            // children.
            if( transform.childCount == 0 )
            {
                GameObject goUIPrefab = Resources.Load<GameObject>( "NGUIPrefabs/NGUI_PRF_Cutscene_Dialog" );
                GameObject go = (GameObject) Instantiate( goUIPrefab );
                if( go != null )
                {
                    go.transform.parent = transform;
                }
            }
        }

        AC.ManagerPackage kManagerPackage = Resources.Load<AC.ManagerPackage>( "Managers/TheHerosWay_ManagerPackage" );
        if( kManagerPackage != null )
        {
            // If the package is missing, an error is logged and setup carries on without assigned
            // managers.
            kManagerPackage.AssignManagers();
        }
        else
        {
            Debug.LogError( "managerPackage not founds." );
        }
    }
    
    public void Init( Transform _rootObject, Transform _sceneObject, string _filename, Action _cb, bool _bLoadScene = false, bool _bLoadNPC = false, bool isAutoStart = true )
    {
        // MainListener 찾기
        GameObject goMainObj = GameObject.Find( "MainObject" );
        if( goMainObj == null )
        {
            // Fallback when no object is named "MainObject". The listener found here stays off
            // until FinishCutScene.
            MainController kMainController = GameObject.FindObjectOfType<MainController>();
            if( kMainController != null )
            {
                goMainObj = kMainController.gameObject;
            }
        }
        
        if( goMainObj != null )
        {
            m_kAudioListener = goMainObj.GetComponent<AudioListener>();
            if( m_kAudioListener != null )
            {
                m_kAudioListener.enabled = false;
            }
        }
        
        // Find MainCamera
        m_goMainCamera = GameObject.Find( "Main Camera" );
        if( m_goMainCamera == null )
        {
            // Picks the first MainCamera-tagged object without AC.MainCamera, which is the game
            // camera. Skip searches the opposite way, for the AC one.
            GameObject[] cameras = GameObject.FindGameObjectsWithTag( "MainCamera" );
            if( cameras != null )
            {
                int iCountOp;
                for( iCountOp = 0 ; iCountOp < cameras.Length ; iCountOp++ )
                {
                    if( cameras[iCountOp].GetComponent<AC.MainCamera>() == null )
                    {
                        m_goMainCamera = cameras[iCountOp];
                        break;
                    }
                }
            }
        }
       
		if( m_goMainCamera != null )
        {
            m_goMainCamera.SetActive( false );
        }
        
        // Only the last path segment is kept, so "Scenes/Area/Town01" gives "Town01", which is
        // compared with the scene name from the JSON.
        string[] transitionFullPath = _filename.Split( new char[] { '/' } );
        
        m_trRootOldParent = _rootObject;
        m_trOldRoot = _sceneObject;
        m_strScene = transitionFullPath[ transitionFullPath.Length - 1 ];
        
        if( _sceneObject != null )
        {
            m_trOldRootOldParent = _sceneObject.transform.parent;
            m_strRootOldName = _sceneObject.name;
        }
        
        callback = _cb;
        m_bLoaded = _bLoadScene;
        m_bOriginalAreaScene = _bLoadNPC;
        
        if( m_trRootOldParent != null )
        {
            // The caller's root stays hidden until FinishCutScene reactivates it and sends it
            // "FinishCutScene".
            m_trRootOldParent.gameObject.SetActive( false );
        }
        
        m_bAutoStart = isAutoStart;
    }

    void Start()
    {
        _Start();
    }

    private void _Start()
    {
        StartCoroutine( LoadCutsceneAsync() );
    }

    public void RunCutscene()
    {
        // Also makes a late call after auto-start harmless.
        if( m_bCutscenePlayed == true )
        {
            return;
        }

        m_bCutscenePlayed = true;
        // Needs an AC.Cutscene in the loaded scenes. FindObjectOfType returns the first one it
        // finds.
        AC.Cutscene cutscene = MonoBehaviour.FindObjectOfType<AC.Cutscene>();
        cutscene.Interact();
    }
    
    IEnumerator LoadCutsceneAsync()
    {
        // Saves the current render settings so FinishCutScene can Restore them.
        m_kRenderSettingManager.Set();
        
        // 컷씬 JSON 파일 불러오기
        TextAsset kCutsceneText = MainController.dataMgr.LoadCutsceneTable( sceneJsonFilename );
        // Fills the target scene name, area name, render settings and the NPC and mob lists from
        // the JSON. The yield gives one frame before any loading.
        TKCutscene.LoadCutscene( kCutsceneText.text, out m_strCurrentScene, out m_strAreaName,
                out m_stRenderSetting, out m_aNpcObjects, out m_aMobObjects );
        yield return null;
        
        // 씬 불러오기
        if( m_bLoaded )
        {
            // Paired with RestoreLightMap in FinishCutScene, which also runs only when m_bLoaded
            // is set.
            m_kRenderSettingManager.BackLightMap();
            
            // The caller's scene is reused by reparenting its root under this object. No load
            // starts, so m_async stays null unless set through a property, and no new root is
            // recorded below.
            if( m_strCurrentScene == m_strScene && m_trOldRoot != null )
            {
                // 이미 해당 씬이 불러와져 있을 경우
                m_trOldRoot.parent = transform;
            }
            else
            {
                // 해당 씬이 안 불러와져 있을 경우
                if( m_trOldRoot != null )
                {
                    m_trOldRoot.gameObject.SetActive( false );
                    // The rename ensures the "RootObject" lookup below cannot return the old root
                    // instead of the new level's root.
                    m_trOldRoot.name = "OriginalRootObject";
                }
                
                m_async = Application.LoadLevelAdditiveAsync( m_strCurrentScene );
            }

            while( m_async != null && m_async.isDone == false )
            {
                // Yields the operation each frame until the additive load reports isDone.
                yield return m_async;
            }
        }
        
        GameObject rootObj;
        
        // Kept so FinishCutScene can destroy the loaded level root; only a newly loaded level is recorded.
        rootObj = ( m_bLoaded && m_async != null ) ? GameObject.Find( "RootObject" ) : null;
        if( rootObj != null )
        {
            m_trRoot = rootObj.transform;
        }

        // 해당 지역에 NPC가 있을 경우 처리.
        if( m_bOriginalAreaScene )
        {
            
            // Spawned characters go under an "NPCs" object parented to this one.
            GameObject npcParent = new GameObject();
            npcParent.name = "NPCs";
            npcParent.transform.parent = transform;
            
            // Fog and ambient light from the JSON are applied only when characters are spawned.
            RenderSettings.fog = m_stRenderSetting.m_fog;
            RenderSettings.fogMode = ( FogMode ) m_stRenderSetting.fogMode;
            RenderSettings.fogColor = m_stRenderSetting.fogColor;
            RenderSettings.fogDensity = m_stRenderSetting.fogDensity;
            RenderSettings.fogEndDistance = m_stRenderSetting.fogEndDistance;
            RenderSettings.fogStartDistance = m_stRenderSetting.fogStartDistance;
            RenderSettings.ambientLight = m_stRenderSetting.ambientLight;
            
            for( int iCountOp = 0 ; iCountOp < m_aMobObjects.Count ; iCountOp++ )
            {
                stMobData kMobData;
                // Mobs with no mesh data for their name are skipped. The rest load from
                // "Mob/Enemy/<mesh>" and are set up in LoadNPCCallback.
                if( DataManager.GetMobDataByMeshname( m_aMobObjects[iCountOp].strMobName, out kMobData ) )
                {
                    string strMeshName = "Mob/Enemy/" + kMobData.strMeshName;
                    DataManager.DebugLog( "strMeshName : " + strMeshName );
                    MainController.dataMgr.LoadMob( strMeshName, kMobData, m_aMobObjects[iCountOp], npcParent, LoadNPCCallback );
                }
            }
            
            // 캐릭터 로드 (플레이어 메쉬)
            for( int nActorOp = 0 ; nActorOp < m_aNpcObjects.Count ; nActorOp++ )
            {
                // 현재 캐릭터 정보가 없을 경우 default값을 갖게 됨.
                string	strCharKey;
                // With no current character, a default is built from the first slot's mesh name,
                // or from the fixed basic key if nothing matches. It is registered as the current
                // character, so later loop passes reuse it.
                stCharacter	kCharacterData = DataManager.s_kCurrentCharacter;
                if( kCharacterData == null )
                {
                    kCharacterData = new stCharacter();

                    strCharKey = m_aNpcObjects[nActorOp].strMobName;

                    stCharacterBasic	kCharacterBasic;
                    if( GetPlayerCharKeyFromMeshName( strCharKey, out kCharacterBasic ) == false )
                    {
                        DataManager.GetBasicCharacter( "Kwanwoo", out kCharacterBasic );
                    }

                    // 도구 리스트 추가 (디폴드 탈 것)
                    stItem kFoot = new stItem();
                    kFoot.nItemID = ( int )kCharacterBasic.n_Vehicle;
                    kCharacterData.aUsingItem[ 0 ] = kFoot;

                    kCharacterData.strPCClassType = kCharacterBasic.strPCClassType;
                    kCharacterData.strMeshKey = kCharacterBasic.strMeshKey;

                    DataManager.s_kAccountInfo.liCharacter.Add( kCharacterData );
                    DataManager.s_kCurrentCharacter = kCharacterData;
                }

                string strParts;
                // Builds "Mob/<class>/<class>_parts_<key>", where D2 pads an integer key to two
                // digits, for example 5 becomes "05".
                strParts = string.Format( @"Mob/{0}/{0}_{1}{2:D2}", kCharacterData.strPCClassType, "parts_", kCharacterData.strMeshKey );

                // Every player slot loads the current character's class. LoadPlayerCallback
                // finishes each one.
                MainController.dataMgr.LoadMob( strParts, kCharacterData.strPCClassType, m_aNpcObjects[nActorOp], npcParent, LoadPlayerCallback );
            }

            AC.KickStarter.mainGameCursor.GatherObjects( false );
        }

        // With auto-start off, the caller must call RunCutscene itself.
        if( m_bAutoStart == true )
        {
            RunCutscene();
        }
    }
    
    private bool GetPlayerCharKeyFromMeshName( string strMeshName, out stCharacterBasic kResult )
    {
        foreach( KeyValuePair<string, stCharacterBasic> iter in DataManager.s_dicCharacter )
        {
            // Case-insensitive substring test, and the first dictionary entry whose key appears
            // wins. For example, mesh "Hero_Knight_A" matches key "knight".
            if( strMeshName.ToLower().Contains( iter.Key.ToLower() ) )
            {
                kResult = iter.Value;
                return true;
            }
        }
        
        kResult = default( stCharacterBasic );
        return false;
    }
    
    private void LoadNPCCallback( GameObject obj, stMobData data, TKCutscene.stCutsceneObject cutsceneObj, GameObject npcParent )
    {
        GameObject go = ( GameObject )Instantiate( obj );
        // AC.NPC goes on the Animator's object, while Enemy goes on the instantiated root.
        Animator objAnimator = SetDefaultComponent( go, cutsceneObj, npcParent );        
        
        AC.NPC npc = objAnimator.gameObject.AddComponent<AC.NPC>();
        npc.animationEngine = AC.AnimationEngine.Mecanim;
        npc.talkParameter = string.Empty;
        // The label is localized through DataManager.TEXT unless it is "NONE".
        npc.speechLabel = ( data.szSpeechLabel != "NONE" ? DataManager.TEXT( data.szSpeechLabel ) : "NONE" );
        npc.walkSpeedScale = cutsceneObj.fWalkSpeedScale;
        npc.runSpeedScale = cutsceneObj.fRunSpeedScale;
        npc.turnSpeed = cutsceneObj.fTurnSpeed;
        npc.acceleration = cutsceneObj.fAcceleration;
        npc.deceleration = cutsceneObj.fDeceleration;
        npc.runDistanceThreshold = cutsceneObj.fMinimumRunDistance;
        npc.turnBeforeWalking = cutsceneObj.bTurnBeforeWalking;
        npc.Init();
        
        Enemy enemy = go.AddComponent<Enemy>();
        enemy.InitMesh();
        if( cutsceneObj.bEquipWeapon == true )
        {
            enemy.SetWeapon( data.nWeaponType );
            enemy.SetWeaponTransform( cutsceneObj.v3WeaponPos, cutsceneObj.qWeaponRot, cutsceneObj.v3WeaponScale );
        }
        else
        {
            // Without a weapon, skinned meshes on children named Bow, Book or Spear are hidden
            // instead.
            Transform[] trs = objAnimator.GetComponentsInChildren<Transform>();
            if( trs != null )
            {
                for( int i = 0 ; i < trs.Length ; i++ )
                {
                    if( trs[i].name.Contains( "Bow" ) || trs[i].name.Contains( "Book" ) || trs[i].name.Contains( "Spear" ) )
                    {
                        SkinnedMeshRenderer skin = trs[i].GetComponent<SkinnedMeshRenderer>();
                        if( skin != null )
                        {
                            skin.enabled = false;
                        }
                    }
                }
            }
        }
        
        // Every spawned mob gets level 60.
        enemy.nLevel = 60;
        
        AnimEventHandler oldAnimEventHandler = objAnimator.GetComponent<AnimEventHandler>();
        if( oldAnimEventHandler != null )
        {
            // Only an existing handler is swapped for NullAnimEventHandler, so the animator still
            // has a component of that kind.
            Destroy( oldAnimEventHandler );
            objAnimator.gameObject.AddComponent<NullAnimEventHandler>();
        }
    }
    
    private void LoadPlayerCallback( GameObject _a, string _strPCClass, TKCutscene.stCutsceneObject _stCutsceneObj,  GameObject _goNPCParentObj )
    {
        // Set before SetDefaultComponent so the "<class>_cutscene" controller is the one it loads.
        _stCutsceneObj.m_strAnimCtlFilename = _strPCClass + "_cutscene";
        
        GameObject go = ( GameObject )Instantiate( _a );
        Animator objAnimator = SetDefaultComponent( go, _stCutsceneObj, _goNPCParentObj );        
        
        AC.Player player = objAnimator.gameObject.AddComponent<AC.Player>();
        player.animationEngine = AC.AnimationEngine.Mecanim;
        player.talkParameter = string.Empty;
        player.doingAct = string.Empty;
        player.speechLabel = DataManager.TEXT( _strPCClass );
        player.walkSpeedScale = _stCutsceneObj.fWalkSpeedScale;
        player.runSpeedScale = _stCutsceneObj.fRunSpeedScale;
        player.turnSpeed = _stCutsceneObj.fTurnSpeed;
        player.acceleration = _stCutsceneObj.fAcceleration;
        player.deceleration = _stCutsceneObj.fDeceleration;
        player.runDistanceThreshold = _stCutsceneObj.fMinimumRunDistance;
        player.turnBeforeWalking = _stCutsceneObj.bTurnBeforeWalking;
        player.Init();
        
        // The game-side Player on the root is named and keyed by the class string.
        Player add_player = go.AddComponent<Player>();
        add_player.name = _strPCClass;
        add_player.strCharKey = _strPCClass;
        add_player.Init( _stCutsceneObj.bEquipWeapon );
        
        AnimEventHandler oldAnimEventHandler = objAnimator.GetComponent<AnimEventHandler>();
        if( oldAnimEventHandler != null )
        {
            UnityEngine.Object.Destroy( oldAnimEventHandler );
            objAnimator.gameObject.AddComponent<NullAnimEventHandler>();
        }
    }
    
    /// <summary>
    /// Places the object under the NPC parent with the cutscene's local transform. It returns the
    /// first Animator in its hierarchy, and the callers add their components to that Animator's
    /// object.
    /// </summary>
    private Animator SetDefaultComponent( GameObject _a, TKCutscene.stCutsceneObject cutsceneObj, GameObject _goNPCParentObj ) {
        _a.transform.parent = _goNPCParentObj.transform;
        _a.transform.localPosition = cutsceneObj.v3Pos;
        _a.transform.localRotation = cutsceneObj.qRot;
        _a.transform.localScale = cutsceneObj.v3Scale;

        // Animation
        Animator objAnimator = _a.GetComponentInChildren<Animator>();
        if( objAnimator != null )
        {
            if( string.IsNullOrEmpty( cutsceneObj.m_strAnimCtlFilename ) == false )
            {
                RuntimeAnimatorController ctl = MainController.dataMgr.LoadCutsceneController( cutsceneObj.m_strAnimCtlFilename );
                if( ctl != null )
                {
                    objAnimator.runtimeAnimatorController = ctl;
                }
                else
                {
                    Debug.LogWarning( "AnimatorController not founds. " + cutsceneObj.m_strAnimCtlFilename );
                }
            }

            // Root motion follows the cutscene data even when no controller file is named.
            objAnimator.applyRootMotion = cutsceneObj.bApplyRootmotion;
        }

        // A manual ConstantID is added only for positive IDs.
        if( cutsceneObj.nConstantID > 0 )
        {
            AC.ConstantID constantID = objAnimator.gameObject.AddComponent<AC.ConstantID>();
            constantID.constantID = cutsceneObj.nConstantID;
            constantID.autoManual = AC.AutoManual.Manual;
            constantID.retainInPrefab = false;
        }

        Rigidbody rd = objAnimator.gameObject.GetComponent<Rigidbody>();
        if( rd == null ) {
            rd = objAnimator.gameObject.AddComponent<Rigidbody>();
        }
        // Kinematic, so physics does not move the character, which the animation and AC drive.
        rd.useGravity = true;
        rd.isKinematic = true;

        return objAnimator;
    }
    
    public void Finish()
    {
        StartCoroutine( FinishCutScene() );
    }
    
    IEnumerator FinishCutScene()
    {
        // Teardown order: stop sounds, drop the loaded level, restore the old root, cameras and
        // listener, restore render settings, then hand off and free memory.
        MainController.soundMgr.SoundAllStop();
        
        if( m_trRoot != null )
        {
            // m_trRoot is set only for a newly loaded level, so a reused caller root is never
            // destroyed here.
            DestroyImmediate( m_trRoot.gameObject );
            m_trRoot = null;
        }
        
        if( m_trOldRoot != null )
        {
            // 기존 씬 되돌리기
            m_trOldRoot.parent = m_trOldRootOldParent;
            // Puts back the name changed in LoadCutsceneAsync and the parent changed there or kept
            // from Init.
            m_trOldRoot.name = m_strRootOldName;
            m_trOldRoot.gameObject.SetActive( true );
        }
        
        if( m_trRootOldParent != null )
        {
            m_trRootOldParent.gameObject.SetActive( true );
            // Lets the caller's root react to the cutscene ending. No receiver is required.
            m_trRootOldParent.SendMessage( "FinishCutScene", SendMessageOptions.DontRequireReceiver );
        }
        
        // 원래 카메라로 되돌리기
        if( m_goMainCamera != null )
        {
            m_goMainCamera.SetActive( true );
        }
        
        if( m_kAudioListener != null ) {
            m_kAudioListener.enabled = true;
        }
        
        m_kRenderSettingManager.Restore();
        if( m_bLoaded )
        {
            // Only a run that called BackLightMap restores the lightmap.
            m_kRenderSettingManager.RestoreLightMap();
        }
        
        if( m_goTopCamera != null )
        {
            // A fade component is added to the camera given through SetTopCamera.
            ImageEffectFade kImageEffectFade = m_goTopCamera.AddComponent<ImageEffectFade>();
            if( kImageEffectFade != null )
            {
                kImageEffectFade.Tween( 1.0f, Color.black, 1F, 0F );
            }
        }
        
        // With a callback, this object is not destroyed here. Without one, it destroys itself.
        if( callback != null ) {
            callback();
        }
        else
        {
            Destroy( gameObject );
        }

        Resources.UnloadUnusedAssets();
        GC.Collect();
        yield return null;
    }
    
    void Update()
    {
        // Zero means no skip is in progress.
        if( m_fFadeOutTime == 0f )
        {
            return;
        }
        
        // The fade rises from 0 to 1 over one second after Skip, so 0.4 s later the fade is 0.4.
        float interTime = Time.time - m_fFadeOutTime;
        if( interTime > 1 )
        {
            interTime = 1.0f;
        }

        if( m_imageEffectFadeLocal != null )
        {
            m_imageEffectFadeLocal.fade = interTime;
        }
        else
        {
            // With no fade component, the cutscene ends on the first Update after Skip.
            interTime = 1.0f;
        }

        if( interTime >= 1.0f )
        {
            // When the fade is full, the cutscene is registered as finished, killed, and the timer
            // is cleared so this runs once.
            AC.Cutscene cutscene = MonoBehaviour.FindObjectOfType<AC.Cutscene>();
            AC.KickStarter.stateHandler.AddFinishCutscene( cutscene );
            cutscene.Kill();
            m_fFadeOutTime = 0;
        }
    }
    
    public void Skip()
    {
        if( m_goFadeCamera == null )
        {
            // Prefers the UI main camera. Otherwise it uses the first MainCamera-tagged object
            // that has AC.MainCamera.
            m_goFadeCamera = UICamera.mainCamera.gameObject;
            if( m_goFadeCamera == null )
            {
                GameObject[] cameras = GameObject.FindGameObjectsWithTag( "MainCamera" );
                if( cameras != null )
                {
                    for( int i = 0; i < cameras.Length; i++ )
                    {
                        if( cameras[i].GetComponent<AC.MainCamera>() != null )
                        {
                            m_goFadeCamera = cameras[i];
                            break;
                        }
                    }
                }
            }
        }

        if( m_goFadeCamera != null )
        {
            // The fade starts at 0 in black, and Update raises it.
            m_imageEffectFadeLocal = m_goFadeCamera.AddComponent<ImageEffectFade>();
            if( m_imageEffectFadeLocal != null )
            {
                m_imageEffectFadeLocal.fadeColor = Color.black;
                m_imageEffectFadeLocal.fade = 0f;
            }
        }
        
        // A nonzero time is what makes Update begin the fade.
        m_fFadeOutTime = Time.time;
    }
    
    public void SetTopCamera( GameObject go )
    {
        // FinishCutScene fades in from black on this camera.
        m_goTopCamera = go;
    }
}
