/*
 * Plays the fusion result sequence for one main card and its material cards, then commits the
 * result to the user's data. SetFusionInfo must run before Start, since it builds the main card,
 * its white overlays and one card per material. Start fades the background in and slides the cards
 * together. Tween completions then chain OnFinished01 through OnFinished05 by method name: the
 * card spins faster, swaps to resultMainAdjutant, the consumed adjutants are removed and the
 * result is added, and finally the result card and button appear. OnClickResultButton charges
 * feathers and gold and reports the result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NGUIFusion : MonoBehaviour 
{
    #region FX Index
    /// <summary>
    /// Indices into effect: Start plays effect[0] behind the cards, OnFinished01 plays FX_GRADEUP
    /// and OnFinished03 plays FX_RESULT. The effect array therefore needs at least three entries.
    /// </summary>
    private const int FRONT_FX_MAX              = 3;

    private const int FRONT_FX_BACKCARD         = 0;
    private const int FX_GRADEUP                = 1;
    private const int FX_RESULT                 = 2;
    #endregion FX Index

    #region RenderType Index
    private const int BACK_FX_RESULT            = 0;
    private const int BACK_FX_CARD_FLISH        = 1;
    private const int BACK_FX_DARKCUBE          = 2;
    private const int BACK_FX_MAX               = 3;
    #endregion RenderType Index

    #region Public Object
    // 하늘의 카드
    public GameObject               adjutantCardPrefab;

    public GameObject               myCardPlace;
    public GameObject               materialCardPlace;
    public GameObject               cardWhitePrefab;
    public GameObject               cardBackPrefab;
    public UITexture                labelTexture;

    public Transform                cameraBack;
    
    public UITexture                bgTexture;

    public UIButton                 resultButton;
    #endregion Public Object

    #region Public FX
    public string                   attachedCardEffect;

    public string[]                 effect;

    public string[]                 resultEffect;

    public string                   failedEffect;

    public string                   glowEffect;
    #endregion Public FX
    
    /// <summary>
    /// Duration in seconds of each half-turn of the main card. OnFinished02_CardRot lowers it by
    /// 0.0333 on each turn, down to a floor of 0.1.
    /// </summary>
    private float                   delayCardSpeed                  = .5f;
    public  float                   delayLastFX                     = 1f;

    private int                     nCardRotCount;
    /// <summary>
    /// The result card's give-up grade, clamped to the range 0 to 3 in OnFinished03_CardWhite. It
    /// starts at 0.
    /// </summary>
    private int                     nGiveupGrade;

    #region Adjutant
    protected NGUIAdjutantCard      cardMainAdjutant;
    protected NGUIAdjutantCard[]    cardMaterialAdjutants;

    /// <summary>
    /// White overlay textures that SetFusionInfo attaches to the main card's front and back
    /// textures. The alpha of cardFxForVictory drives the timing of OnFinished01 and OnFinished03.
    /// </summary>
    protected UITexture             cardFxForVictory;
    protected UITexture             cardBackFxForVictory;

    protected stAdjutant            adjutantMain;
    protected List<stAdjutant>      adjutantMaterial;
    #endregion Adjutant

    #region Result Info
    /// <summary>
    /// The result that later steps show and commit. It is set through SetFusionResult, or by the
    /// sample setup in Awake.
    /// </summary>
    protected stAdjutant                     resultMainAdjutant;
    #endregion Result Info

    /// <summary>
    /// Invoked with resultMainAdjutant from OnClickResultButton; it may be null.
    /// </summary>
    protected OnFusionResult        onChangeClosed;

    /// <summary>
    /// Static flags that pick the code appended to the chat broadcast. The code is 1 by default, 2
    /// when bGameGull is set and 3 when bGameGull1 is set, and bGameGull1 wins if both are set.
    /// Both flags are cleared after a result that qualifies for broadcast.
    /// </summary>
    public static bool              bGameGull = false;
    public static bool              bGameGull1 = false;
    public static bool isEvo { get { return bGameGull; } set { bGameGull = value; } }			// evolution (GAIN place 2)
    public static bool isRefusion { get { return bGameGull1; } set { bGameGull1 = value; } }	// re-fusion (GAIN place 3)

    /// <summary>
    /// Keeps this instance from sending the chat broadcast more than once.
    /// </summary>
    protected bool                  bChatBroadcast = false;

    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

        resultButton.gameObject.SetActive(false);
        // When no DataManager exists yet, one is built here. It loads the tables, sets an episode,
        // and receives a fixed sample main adjutant, five materials and a result key, so the
        // sequence can play without a caller. The result key is assigned after SetFusionInfo.
        if( MainController.dataMgr == null )
        {
            GameObject goDataMan = new GameObject();
            goDataMan.name = "TEST_DATAMANAGER";
            goDataMan.transform.parent = transform;
            DataManager _dataManager = goDataMan.AddComponent<DataManager>();
            MainController.dataMgr = _dataManager;
            _dataManager.ReadTablesFromBundleOrLocal(false);
            DataManager.SetEpisode(DataManager.E_SCENARIO_MODE.NORMAL, DataManager.nDifficulty, 1);

            // TEST
            stAdjutant _main;
            _main = new stAdjutant();
            _main.strDefaultKey = "A_1Boss_Deungmu_Tier1";

            string[] _arr_mater = new string[5];
            _arr_mater[0] = "A_1Boss_Deungmu_Tier1";
            _arr_mater[1] = "A_1Boss_Deungmu_Tier1";
            _arr_mater[2] = "A_1Boss_Deungmu_Tier1";
            _arr_mater[3] = "A_1Boss_Deungmu_Tier1";
            _arr_mater[4] = "A_1Boss_Deungmu_Tier1";
            List<stAdjutant> _adjutants = new List<stAdjutant>();
            for(int i = 0; i < _arr_mater.Length; i++)
            {
                stAdjutant _sub;
                _sub = new stAdjutant();
                _sub.strDefaultKey = _arr_mater[i];
                _adjutants.Add(_sub);
            }
            SetFusionInfo(_main, _adjutants, null);
            resultMainAdjutant.strDefaultKey = "B_11Boss_Yeopo_Tier6";
        }
    }
	
	void Start () 
    {
        resultButton.gameObject.SetActive(false);
        // A zero-duration tween snaps alpha to 0 before the 1.5 s fade-in. Completion of the
        // fade-in starts the OnFinished chain.
        UITweener un = TweenAlpha.Begin(bgTexture.gameObject, 0f, 0f);
        un = TweenAlpha.Begin(bgTexture.gameObject, 1.5f, 1f);
        EventDelegate _ed = new EventDelegate(this, "OnFinished01_BGFadeIn");
        _ed.oneShot = true;
        un.AddOnFinished(_ed);
        un.method = UITweener.Method.easeInOutSine;

        // Start reads cardMainAdjutant and cardMaterialAdjutants, so SetFusionInfo must have
        // created them. The main card slides from x = -300 to the centre over 1.5 s.
        TweenPosition unPosition = TweenPosition.Begin( cardMainAdjutant.gameObject, 0, new Vector3(-300f, 0f, 0f) );
        unPosition = TweenPosition.Begin( cardMainAdjutant.gameObject, 1.5f, new Vector3(0f, 0f, 0f) );
        unPosition.method = UITweener.Method.Linear;

        for(int i = 0; i < cardMaterialAdjutants.Length; i++ )
        {
            // Material card i starts at x = 300 + 50i, so i = 2 starts at 400. It waits 0.25i s,
            // then slides to the centre over 2 s while fading out over 1.25 s.
            TweenPosition materialPosition = TweenPosition.Begin( cardMaterialAdjutants[i].gameObject, 0, new Vector3( 300f + (float)i * 50f, 0f, 0f) );
            materialPosition = TweenPosition.Begin( cardMaterialAdjutants[i].gameObject, 2f, new Vector3(0f, 0f, 0f) );
            materialPosition.method = UITweener.Method.easeInOutExpo;
            materialPosition.delay = 0.25f * (float)i;

            TweenAlpha materialFade = TweenAlpha.Begin( cardMaterialAdjutants[i].gameObject, 1.25f, 0f );
            materialFade.method = UITweener.Method.easeInExpo;
            materialFade.delay = 0.25f * (float)i;
        }

        GameObject goFX = NGUITools.AddChild( cameraBack.gameObject, MainController.dataMgr.LoadFXObj(effect[0]) );

        // The back effect is sorted against the face texture of the last material card, or the
        // main card's face when there are no materials, using the BACK render type.
        NGUIRenderQueueModifier _mod = goFX.AddComponent<NGUIRenderQueueModifier>();
        UIWidget _widget = cardMainAdjutant.imgFace.nguiWidget.faceTexture;
        if( cardMaterialAdjutants.Length > 0 )
        {
            _widget = cardMaterialAdjutants[cardMaterialAdjutants.Length-1].imgFace.nguiWidget.faceTexture;
        }
        _mod.m_target = _widget;
        _mod.m_type = NGUIRenderQueueModifier.RenderType.BACK;

        if( MainController.soundMgr != null )
        {
            MainController.soundMgr.PlaySoundInResource("FX/UI/Adjutant_Gradeup", 1);
        }
	}

    public void SetFusionResult( stAdjutant adt )
    {
        resultMainAdjutant = adt;
    }

    void OnFinished01_BGFadeIn()
    {
        // Runs when the background fade-in ends. It plays the grade-up effect at the main card's
        // position, hides every material card, starts a 5 s white fade-in whose completion calls
        // OnFinished03_CardWhite, and starts the spin.
        GameObject goFxFinish = NGUITools.AddChild(NGUITools.GetUIRoot(cardMainAdjutant.transform).gameObject, MainController.dataMgr.LoadFXObj(effect[FX_GRADEUP]) );
        goFxFinish.transform.localPosition = cardMainAdjutant.transform.localPosition;
        
        for(int i = 0; i < cardMaterialAdjutants.Length; i++ )
        {
            NGUITools.SetActive( cardMaterialAdjutants[i].gameObject, false );
        }

        // 여기서 FX1
        TweenAlpha.Begin( cardFxForVictory.gameObject, 0, 0f );
        UITweener un = TweenAlpha.Begin( cardFxForVictory.gameObject, 5f, 1f );
        un.style = UITweener.Style.Once;
        un.method = UITweener.Method.easeInSine;
        EventDelegate _ed = new EventDelegate(this, "OnFinished03_CardWhite");
        _ed.oneShot = true;
        un.AddOnFinished(_ed);

        OnFinished02_CardRot();
    }

    void OnFinished02_CardRot()
    {        
        // Each call turns the card 180 degrees in delayCardSpeed seconds and schedules itself
        // again, so turns speed up: 0.4667 s, then 0.4334 s and so on. Around the 13th call the
        // value drops below 0.1. It is then pinned at 0.1 and a looping tween replaces the chain.
        nCardRotCount++;
        delayCardSpeed -= 0.0333f;
        Quaternion _rot = Quaternion.Euler(0f, 180f, 0f);
        UITweener un = null;
        if( delayCardSpeed < .1f )
        {
            delayCardSpeed = .1f;
            un = TweenRotation.BeginBy(cardMainAdjutant.gameObject, delayCardSpeed, _rot);
            un.style = UITweener.Style.Loop;
            un.method = UITweener.Method.Linear;
        }
        else
        {
            un = TweenRotation.BeginBy(cardMainAdjutant.gameObject, delayCardSpeed, _rot);
            un.style = UITweener.Style.Once;
            un.method = UITweener.Method.Linear;
            EventDelegate _ed = new EventDelegate(this, "OnFinished02_CardRot");
            _ed.oneShot = true;
            un.AddOnFinished(_ed);
        }
    }

    void OnFinished03_CardWhite()
    {
        // 여기서 FX3
        UITweener un = TweenRotation.Begin(cardMainAdjutant.gameObject, 0, Quaternion.Euler(0f, 0f, 0f));
        un.style = UITweener.Style.Once;
        un.method = UITweener.Method.Linear;

        TweenAlpha.Begin( cardFxForVictory.gameObject, 1f, 0f );
        un = TweenAlpha.Begin(cardFxForVictory.gameObject, 1.5f, 0f);
        un.style = UITweener.Style.Once;
        un.method = UITweener.Method.easeOutSine;
        // The 1.5 s fade-out of the white overlay leads to OnFinished05_Result. The transform
        // tween below, lasting delayLastFX seconds, leads to OnFinished04_Grade.
        EventDelegate _ed = new EventDelegate(this, "OnFinished05_Result");
        _ed.oneShot = true;
        un.AddOnFinished(_ed);
        
        TweenTransform _trans = TweenTransform.Begin(cardFxForVictory.gameObject, delayLastFX, cardFxForVictory.transform);
        _trans.style = UITweener.Style.Once;
        _trans.method = UITweener.Method.Linear;
        _ed = new EventDelegate(this, "OnFinished04_Grade");
        _ed.oneShot = true;
        _trans.AddOnFinished(_ed);

        stAdjutantData adjData;
        // The swap happens only when the result key is set and found in the table. The main card
        // then shows the result, the main adjutant and every material are removed from the user's
        // data, and the result is added. On a failed lookup nothing is removed or added.
        if( !string.IsNullOrEmpty( resultMainAdjutant.strDefaultKey ) && DataManager.GetAdjutantData(resultMainAdjutant.strDefaultKey, out adjData) )
        {
            cardMainAdjutant.SetInfo(resultMainAdjutant, true, true);
            // Clamped to the range 0 to 3: a stored 5 becomes 3 and -1 becomes 0.
            nGiveupGrade = (int)adjData.nGiveupGrade;
            if( nGiveupGrade < 0 )
            {
                nGiveupGrade = 0;
            }
            if( nGiveupGrade >= 3 )
            {
                nGiveupGrade = 3;
            }
            DataManager.RemoveAdjutant(adjutantMain.strID);
            for(int i = 0; i < adjutantMaterial.Count; i++ )
            {
                DataManager.RemoveAdjutant(adjutantMaterial[i].strID);
            }
            DataManager.userData.m_listAdjutant.Add( resultMainAdjutant );
        }

        // The result frame effect plays only when the result's strID differs from the main
        // adjutant's strID.
        if( nGiveupGrade >= 0 && adjutantMain.strID != resultMainAdjutant.strID )
        {
            GameObject goFxFrame = NGUITools.AddChild(NGUITools.GetUIRoot(cardMainAdjutant.transform).gameObject, MainController.dataMgr.LoadFXObj(effect[FX_RESULT]) );
            goFxFrame.transform.localPosition = cardMainAdjutant.transform.localPosition;
        }
    }

    void OnFinished04_Grade()
    {       
        // When the result keeps the main adjutant's strID, labelTexture grows from a tenth of its
        // size to full size over 0.5 s.
        if( adjutantMain.strID == resultMainAdjutant.strID )
        {
            NGUITools.SetActive(labelTexture.gameObject, true);
            labelTexture.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
            UITweener _res = TweenScale.Begin(labelTexture.gameObject, 0.5f, new Vector3(1, 1, 1));
        }
    }

    void OnFinished05_Result()
    {
        resultButton.gameObject.SetActive(true);
        // A new card showing the result replaces the spinning main card. It copies that card's
        // position, rotation and scale, and the result button appears at the same time.
        NGUIAdjutantCard _card = NGUITools.AddChild(NGUITools.GetUIRoot(cardMainAdjutant.transform).gameObject, adjutantCardPrefab).GetComponent<NGUIAdjutantCard>();
        _card.SetInfo(resultMainAdjutant, true, false);
        _card.SetDepth( 45 );
        _card.transform.localPosition = cardMainAdjutant.transform.localPosition;
        _card.transform.localRotation = cardMainAdjutant.transform.localRotation;
        _card.transform.localScale = cardMainAdjutant.transform.localScale;

        NGUITools.SetActive( cardMainAdjutant.gameObject, false );

        // Chat Broad Casting
        stAdjutantData _adjData;
        // Broadcasts only outside the tutorial and only for results of grade 5 or higher. The
        // message joins GAIN-, the user name, the result key and the code with slashes; for
        // example, it ends in /3 when bGameGull1 is set.
        if( !Singleton<TutorialUIManager>.instance.IsTutorial() 
            && DataManager.GetAdjutantData( resultMainAdjutant.strDefaultKey, out _adjData ) 
            && (int)_adjData.grade >= 5 )
        {
            int _nHCD = 1;
            if( bGameGull )
                _nHCD = 2;
            if( bGameGull1 )
                _nHCD = 3;
            
            string msg = "GAIN-" + DataManager.userData.name + "/"
                + resultMainAdjutant.strDefaultKey + "/" + _nHCD;
            if( !bChatBroadcast )
            {
                bChatBroadcast = true;
                MainController.dataMgr.CHAT_BroadCast(msg);
            }
            bGameGull = false;
            bGameGull1 = false;
        }
    }

    /// <summary>
    /// Rebuilds the cards. An existing main card is destroyed immediately before a new one is
    /// added, then white overlays are attached to its front and back. The material list is copied
    /// into a new List, and material card i gets depth 44 - i, below the main card's 45.
    /// </summary>
    public void SetFusionInfo(stAdjutant _main, List<stAdjutant> _material, OnFusionResult OnFusionClosed)
    {
        adjutantMain            = _main;
        adjutantMaterial        = new List<stAdjutant>(_material);
        onChangeClosed          = OnFusionClosed;

        // 하늘의 카드
        if( cardMainAdjutant != null )
        {
            NGUITools.DestroyImmediate(cardMainAdjutant.gameObject);
            cardMainAdjutant = null;
        }
        cardMainAdjutant = NGUITools.AddChild( myCardPlace.gameObject, adjutantCardPrefab ).GetComponent<NGUIAdjutantCard>();
        cardMainAdjutant.SetInfo(_main, false, true);
        cardMainAdjutant.SetDepth(45);

        cardFxForVictory        = NGUITools.AddChild( cardMainAdjutant.cardFrontTexture.gameObject, cardWhitePrefab ).GetComponent<UITexture>();
        cardBackFxForVictory    = NGUITools.AddChild( cardMainAdjutant.cardBackTexture.gameObject, cardWhitePrefab ).GetComponent<UITexture>();
        Texture2D tex = Resources.Load<Texture2D>("Images/UI/New/UI_Fusion_BackCard_White");
        if(tex)
        {
            cardFxForVictory.mainTexture = (Texture)tex;
            cardBackFxForVictory.mainTexture = (Texture)tex;
        }

        cardMaterialAdjutants = new NGUIAdjutantCard[adjutantMaterial.Count];
        for(int i = 0; i < adjutantMaterial.Count; i++ )
        {
            cardMaterialAdjutants[i] = NGUITools.AddChild( materialCardPlace.gameObject, adjutantCardPrefab ).GetComponent<NGUIAdjutantCard>();
            cardMaterialAdjutants[i].SetInfo(adjutantMaterial[i], false, true);
            cardMaterialAdjutants[i].SetDepth( 44 - i );
        }
    }

    public void OnClickResultButton()
    {
        stAdjutantData _adjData;
        // Costs are charged only outside tutorial steps 7-4, 7-5 and 7-6, and only when the main
        // adjutant's data is found. The closed callback runs in every case.
        if( !Singleton<TutorialUIManager>.instance.IsTutorial(7, 4) && !Singleton<TutorialUIManager>.instance.IsTutorial(7, 5) && !Singleton<TutorialUIManager>.instance.IsTutorial(7, 6) )
        if( DataManager.GetAdjutantData( adjutantMain.strDefaultKey, out _adjData ) )
        {
            int _nFeatherCount = 0;
            int _nExpense = 0;
            InventoryScene.GetAdjutantFusionExpense(_adjData, out _nFeatherCount, out _nExpense);

            // One item with item id 300000 is removed per required feather; the loop breaks right
            // after Remove, so the collection is not enumerated again after it changes.
            for(int i = 0; i < _nFeatherCount; i++ )
            {
                bool _bFeather = false;
                foreach( stItem _item in DataManager.userData.items )
                {
                    if( _item.nItemID == 300000 )
                    {
                        _bFeather = true;
                        DataManager.userData.items.Remove(_item);
                        break;
                    }
                }
                
                if( !_bFeather )
                {
                    DataManager.DebugLogError("[NGUIFusion] A_FEATHER_OF_PHOENIX_ID not founds.");
                    break;
                }
            }

            // The gold expense is subtracted however many feathers were actually removed.
            DataManager.userData.gold -= _nExpense;
            MainController.dataMgr.RefreshUserMoney();
        }

        if( onChangeClosed != null )
        {
            onChangeClosed(resultMainAdjutant);
        }
    }

    #region Fusion
    /// <summary>
    /// Picks a random adjutant's strUniqueID by walking mapAdjutants up to the drawn index. With an
    /// empty map, Range(0, 0) returns 0, no entry matches and the method returns null.
    /// </summary>
    private string DoFusion()
    {
        DataManager.DebugLog("DoFusion");
        // Get count of all adjutants.
        int _cnt = DataManager.mapAdjutants.Count;
        // Get random index in [0, count).
        int _rand = UnityEngine.Random.Range(0, _cnt);
        int _nIndex = 0;

        DataManager.DebugLog("nDice : " + _rand);

        foreach( KeyValuePair<string, stAdjutantData> pair in DataManager.mapAdjutants )
        {
            if( _nIndex == _rand )
            {
                DataManager.DebugLog("nIndex : " + _nIndex);
                stAdjutantData adjutData = pair.Value;
                return adjutData.strUniqueID;
            }

            _nIndex++;
        }

        return null;
    }
    #endregion Fusion



    /// <summary>
    /// Callback that receives the result adjutant when the result button is pressed.
    /// </summary>
    public delegate void    OnFusionResult( stAdjutant _sid );
}
