/*
 * Drives a two-sided battle panel in which each side shows one character portrait at a time, an HP
 * bar and label, and a row of sub-slot markers for its queued characters. SetInfo fills the name
 * queues and writes the level names, then calls SetNextSlot, which through SetFace pops the first
 * name of each queue into m_OwnCharCode or m_EnemyCharCode. Later SetHP, SetNextSlot and SetDie
 * calls pass -1 to leave a side untouched, and SetHP only accepts values tagged with the code of
 * the character now shown. A portrait slides in on playerFaceTexture, is copied to
 * currentPlayertexture when that slide ends, and leaves as a grayscale copy on diePlayerTexture.
 * InitSound rebuilds sound resource paths from the current character codes, and PlaySound picks
 * one of them at random.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class NGUIDominionBattleEntrust : MonoBehaviour 
{
	/// <summary>
	/// Length that SetInfo pads or cuts every name queue to; names past this index are dropped.
	/// </summary>
	private const int MAX_CHAR_SLOT         = 3;

	/// <summary>
	/// Current HP of the shown own character; SetHP computes damage as this value minus the
	/// incoming one before overwriting it.
	/// </summary>
	protected int m_nOwnHp;
	protected int m_nEnemyHp;
	protected int m_nOwnMaxHp;
	protected int m_nEnemyMaxHp;
	/// <summary>
	/// Own deaths counted by SetDie; when it reaches m_nOwnMaxNum the side is shown as defeated.
	/// </summary>
	protected int m_nOwnDieCount        = 0;
	/// <summary>
	/// Number of non-empty own names counted by SetInfo; SetNextSlot turns on this many sub-slot
	/// backgrounds and SetDie compares the death count against it.
	/// </summary>
	protected int m_nOwnMaxNum          = 0;
	protected int m_nEnemyDieCount      = 0;
	protected int m_nEnemyMaxNum        = 0;

	/// <summary>
	/// On each side, playerFaceTexture carries the incoming slide animation, currentPlayertexture
	/// holds the settled portrait, and diePlayerTexture holds the departing grayscale one.
	/// </summary>
	public UITexture playerFaceTexture01;
	public UITexture diePlayerTexture01;
	public UITexture currentPlayertexture01;
	public UIProgressBar hpProgress01; 
	public UILabel hpLabel01;
	public UILabel playerNameLabel01;
	/// <summary>
	/// SetNextSlot loops over subPlayeBG01.Length and indexes this array, subPlayeOn01 and both
	/// enemy arrays with the same index, so all four need at least that many entries.
	/// </summary>
	public UITexture[] subPlayeBG01;
	public UITexture[] subPlayeOn01;

	public UITexture playerFaceTexture02;
	public UITexture diePlayerTexture02;
	public UITexture currentPlayertexture02;
	public UIProgressBar hpProgress02; 
	public UILabel hpLabel02;
	public UILabel playerNameLabel02;
	public UITexture[] subPlayeBG02;
	public UITexture[] subPlayeOn02;

	public UITexture vsTexture;

	public GameObject damageFontPrefab;
	public UIWidget damageFontPlace01;
	public UIWidget damageFontPlace02;

	public GameObject hitEffectPrefab;
	public GameObject winEffectPrefab;
	public GameObject loseEffectPrefab;

	public UIWidget playerHitPlace01;
	public UIWidget playerHitPlace02;
	public UIWidget playerWinPlace01;
	public UIWidget playerWinPlace02;

	/// <summary>
	/// Starts at -1 so the first SetNextSlot makes it 0; it also counts how many own on-markers are
	/// switched off.
	/// </summary>
	protected int m_nCurOwnCharIdx      = -1;
	protected int m_nCurEnemyCharIdx    = -1;
	/// <summary>
	/// Start point of the incoming own face slide, which tweens from here to m_CurOwnPlyaerPos.
	/// </summary>
	protected Vector3 m_CurOwnFacePos      = new Vector3(-764.0f,	 19.0f, 0.0f);
	protected Vector3 m_CurEnemyFacePos    = new Vector3(764.0f,	 19.0f, 0.0f);
	protected Vector3 m_CurOwnPlyaerPos    = new Vector3(-307.0f,	 19.0f, 0.0f);
	protected Vector3 m_CurEnemyPlayerPos  = new Vector3(307.0f,	 19.0f, 0.0f);
	/// <summary>
	/// Target of the departing grayscale own portrait, at the same x as the shown position.
	/// </summary>
	protected Vector3 m_OutOwnPos          = new Vector3(-307.0f, -430.0f, 0.0f);
	protected Vector3 m_OutEnemyPos        = new Vector3(307.0f,  -430.0f, 0.0f);
	/// <summary>
	/// Empty until SetFace pops the first name; SetHP ignores updates tagged with any other code.
	/// </summary>
	protected string m_OwnCharCode         = string.Empty;
	protected string m_EnemyCharCode       = string.Empty;
	/// <summary>
	/// Queue of own character codes; SetFace removes index 0 each time it shows the next character.
	/// </summary>
	protected List<string> m_ltOwnName	    = new List<string>();
	protected List<string> m_ltEnemyName   = new List<string>();


	// 사운드 관련
	#region Data

	List<string> m_ltOwnAppear		= new List<string>();
	/// <summary>
	/// Resource paths for the own character, rebuilt by InitSound when the own code changes;
	/// PlaySound picks one entry at random.
	/// </summary>
	List<string> m_ltOwnAttack 		= new List<string>();
	List<string> m_ltOwnDie 		= new List<string>();
	List<string> m_ltOwnWin 		= new List<string>();
	List<string> m_ltOwnLose 		= new List<string>();

	List<string> m_ltEnemyAppear	= new List<string>();
	List<string> m_ltEnemyAttack 	= new List<string>();
	List<string> m_ltEnemyDie 		= new List<string>();
	List<string> m_ltEnemyWin 		= new List<string>();
	List<string> m_ltEnemyLose 		= new List<string>();

	/// <summary>
	/// Hit sounds shared by both sides, filled only while the list is empty, so they are added
	/// once.
	/// </summary>
	List<string> m_ltHit 		    = new List<string>();

	#endregion

	/// <summary>
	/// Sets up the queues and counts that SetNextSlot, SetHP and SetDie read. Example: aOwnNames
	/// {"A", ""} gives the queue A, empty, empty and m_nOwnMaxNum 1, while an array longer than
	/// three contributes only its first three entries.
	/// </summary>
	public void SetInfo(string[] aOwnNames, string[] aEnemyNames, int nOwnHp, int nEnemyHp)
	{
		for( int i = 0; i < MAX_CHAR_SLOT; i++ ) {
			if( i < aOwnNames.Length ) {
				if (!string.IsNullOrEmpty( aOwnNames[i] )) {
					m_nOwnMaxNum++;
				}
				m_ltOwnName.Add( aOwnNames[i] );
			}
			else {
				m_ltOwnName.Add( string.Empty );
			}
		}
		m_nOwnMaxHp = nOwnHp;
		for( int i = 0; i < MAX_CHAR_SLOT; i++ ) {
			if( i < aEnemyNames.Length ) {
				if (!string.IsNullOrEmpty( aEnemyNames[i] )) {
					m_nEnemyMaxNum++;
				}
				m_ltEnemyName.Add( aEnemyNames[i] );
			}
			else {
				m_ltEnemyName.Add( string.Empty );
			}
		}
		m_nEnemyMaxHp = nEnemyHp;

		// The level and display name of each side come from these objects, not from the name
		// arrays.
		var info1	= InvasionManager.it;
		var info2	= DataManager.enemyInfo;

		SetName (info1.strCharName, info2.strCharName, info1.nLevel, info2.nLevel);
		// Both codes are still empty here, so the code checks in SetHP pass. Because the stored HP
		// is still 0, the difference is not positive, so no hit effect fires and only the bars and
		// labels are set.
		SetHP (m_nOwnMaxHp, m_nEnemyMaxHp, m_OwnCharCode, m_EnemyCharCode);
		// Shows the first character of each side and gives m_OwnCharCode and m_EnemyCharCode their
		// first values, which InitSound below needs.
		SetNextSlot (m_nOwnMaxHp, m_nEnemyMaxHp);

		// The settled portraits start invisible at their shown positions; OnFinishedEnd01 and
		// OnFinishedEnd02 make them visible when the slide-in ends.
		TweenPosition.Begin (currentPlayertexture01.gameObject, 0, m_CurOwnPlyaerPos);
		TweenPosition.Begin (currentPlayertexture02.gameObject, 0, m_CurEnemyPlayerPos);
		TweenAlpha.Begin (currentPlayertexture01.gameObject, 0, 0);
		TweenAlpha.Begin (currentPlayertexture02.gameObject, 0, 0);
		
		InitSound (m_OwnCharCode, m_EnemyCharCode);
		
	}

	#region Animation
	/// <summary>
	/// An empty code leaves that side's lists as they were, which lets SetNextSlot refresh one side
	/// only. For a code X, attack and die paths are X/X_ plus a suffix, and voice lines also carry
	/// the selected language, as in X/X_&lt;language&gt;_Victory_1.
	/// </summary>
	void InitSound(string strOwnChar, string strEnemyChar){
		if (!string.IsNullOrEmpty (strOwnChar)) {

			string strOwnSoundName = strOwnChar + "/" + strOwnChar + "_";
			m_ltOwnAttack.Clear ();
			m_ltOwnAttack.Add (strOwnSoundName + "COMMON_Attack01");
			m_ltOwnAttack.Add (strOwnSoundName + "COMMON_Attack02");
			m_ltOwnAttack.Add (strOwnSoundName + "Attack01");
			m_ltOwnAttack.Add (strOwnSoundName + "Attack02");

			m_ltOwnDie.Clear ();
			m_ltOwnDie.Add (strOwnSoundName + "Die");

			// The language is appended only after the attack and die paths are built, so only the
			// lose, win and appear lines vary by language.
			strOwnSoundName = strOwnSoundName + DataManager.szSelectedLanguage.ToString() + "_";
			m_ltOwnLose.Clear ();
			m_ltOwnLose.Add (strOwnSoundName + "Death_1");
			m_ltOwnLose.Add (strOwnSoundName + "Death_2");
			m_ltOwnLose.Add (strOwnSoundName + "Death_3");

			m_ltOwnWin.Clear ();
			m_ltOwnWin.Add (strOwnSoundName + "Victory_1");
			m_ltOwnWin.Add (strOwnSoundName + "Victory_2");
			m_ltOwnWin.Add (strOwnSoundName + "Victory_3");

			m_ltOwnAppear.Clear ();
			m_ltOwnAppear.Add (strOwnSoundName + "Appear_1");
			m_ltOwnAppear.Add (strOwnSoundName + "Appear_2");
			m_ltOwnAppear.Add (strOwnSoundName + "Appear_3");
		}

		if( !string.IsNullOrEmpty(strEnemyChar) ) {
			string strEnemySoundName = strEnemyChar + "/" + strEnemyChar + "_";
			m_ltEnemyAttack.Clear();
			m_ltEnemyAttack.Add(strEnemySoundName + "COMMON_Attack01");
			m_ltEnemyAttack.Add(strEnemySoundName + "COMMON_Attack02");
			m_ltEnemyAttack.Add(strEnemySoundName + "Attack01");
			m_ltEnemyAttack.Add(strEnemySoundName + "Attack02");
			
			m_ltEnemyDie.Clear();
			m_ltEnemyDie.Add(strEnemySoundName + "Die");

			strEnemySoundName = strEnemySoundName + DataManager.szSelectedLanguage.ToString() + "_";
			m_ltEnemyLose.Clear();
			m_ltEnemyLose.Add(strEnemySoundName + "Death_1");
			m_ltEnemyLose.Add(strEnemySoundName + "Death_2");
			m_ltEnemyLose.Add(strEnemySoundName + "Death_3");
			
			m_ltEnemyWin.Clear();
			m_ltEnemyWin.Add(strEnemySoundName + "Victory_1");
			m_ltEnemyWin.Add(strEnemySoundName + "Victory_2");
			m_ltEnemyWin.Add(strEnemySoundName + "Victory_3");
			
			m_ltEnemyAppear.Clear();
			m_ltEnemyAppear.Add(strEnemySoundName + "Appear_1");
			m_ltEnemyAppear.Add(strEnemySoundName + "Appear_2");
			m_ltEnemyAppear.Add(strEnemySoundName + "Appear_3");
		}

		if (m_ltHit.Count <= 0) {
			m_ltHit.Add("FX/Character/Cha_HIT_1");
			m_ltHit.Add("FX/Character/Cha_HIT_2");
			m_ltHit.Add("FX/Character/Cha_HIT_3");
			m_ltHit.Add("FX/Character/Mob_HIT_1");
			m_ltHit.Add("FX/Character/Mob_HIT_2");
			m_ltHit.Add("FX/Character/Mob_HIT_3");
		}
	}

	enum ESoundKind {
		ATTACK,
		HIT,
		DIE,
		WIN,
		LOSE,
		APPEAR
	}

	/// <summary>
	/// nType 1 selects the own lists and 2 the enemy lists. Any other value plays nothing unless
	/// kind is HIT, whose shared list ignores nType. Random.Range with ints excludes its upper
	/// bound, so every index is valid, and empty lists are skipped.
	/// </summary>
	void PlaySound(int nType, ESoundKind kind){
		//Own
		if (nType == 1) {
			if( kind == ESoundKind.ATTACK && m_ltOwnAttack.Count > 0){
				MainController.soundMgr.PlaySoundInResource( m_ltOwnAttack[ Random.Range(0, m_ltOwnAttack.Count) ], 1f );
			}else if( kind == ESoundKind.DIE && m_ltOwnDie.Count > 0 ){
				MainController.soundMgr.PlaySoundInResource( m_ltOwnDie[ Random.Range(0, m_ltOwnDie.Count) ], 1f );
			}else if( kind == ESoundKind.LOSE && m_ltOwnLose.Count > 0 ){
				MainController.soundMgr.PlaySoundInResource( m_ltOwnLose[ Random.Range(0, m_ltOwnLose.Count) ], 1f );
			}else if( kind == ESoundKind.WIN && m_ltOwnWin.Count > 0 ) {
				MainController.soundMgr.PlaySoundInResource( m_ltOwnWin[ Random.Range(0, m_ltOwnWin.Count) ], 1f );
			}else if (kind == ESoundKind.APPEAR && m_ltOwnAppear.Count > 0) {
				MainController.soundMgr.PlaySoundInResource( m_ltOwnAppear[ Random.Range(0, m_ltOwnAppear.Count) ], 1f );
			}
		}

		// Enemy
		if (nType == 2) {
			if( kind == ESoundKind.ATTACK && m_ltEnemyAttack.Count > 0){
				MainController.soundMgr.PlaySoundInResource( m_ltEnemyAttack[ Random.Range(0, m_ltEnemyAttack.Count) ], 1f );
			}else if( kind == ESoundKind.DIE && m_ltEnemyDie.Count > 0 ){
				MainController.soundMgr.PlaySoundInResource( m_ltEnemyDie[ Random.Range(0, m_ltEnemyDie.Count) ], 1f );
			}else if( kind == ESoundKind.LOSE && m_ltEnemyLose.Count > 0 ){
				MainController.soundMgr.PlaySoundInResource( m_ltEnemyLose[ Random.Range(0, m_ltEnemyLose.Count) ], 1f );
			}else if( kind == ESoundKind.WIN && m_ltEnemyWin.Count > 0 ) {
				MainController.soundMgr.PlaySoundInResource( m_ltEnemyWin[ Random.Range(0, m_ltEnemyWin.Count) ], 1f );
			}else if( kind == ESoundKind.APPEAR && m_ltEnemyAppear.Count > 0 ) {
				MainController.soundMgr.PlaySoundInResource( m_ltEnemyAppear[ Random.Range(0, m_ltEnemyAppear.Count) ], 1f );
			}
		}

		if (kind == ESoundKind.HIT && m_ltHit.Count > 0) {
			MainController.soundMgr.PlaySoundInResource( m_ltHit[ Random.Range(0, m_ltHit.Count) ], 1f );
		}
	}
	#endregion

	/// <summary>
	/// Template material with the grayscale face shader, created on first use and cloned for each
	/// portrait so that each one gets its own textures.
	/// </summary>
	protected Material m_FaceMaterial = null;
	protected Material m_DieFaceMaterial;
	/// <summary>
	/// Applies a grayscale face of the character strCharCode to the given texture. It leaves
	/// the texture unchanged when that code has no table entry.
	/// </summary>
	void GrayScalePlayerTexture(UITexture player, string strCharCode){
		if( null == m_FaceMaterial ) {
			m_FaceMaterial = new Material( Shader.Find("TK/UnlitFace_GrayScale (TextureClip)") );
		}

		stCharacterBasic tableCharInfo;
		if( !DataManager.GetBasicCharacter(strCharCode, out tableCharInfo) ) {
			DataManager.DebugLogWarning ("CharacterBasic not founds. = "+strCharCode);
			return;
		}

		stFaceAlpha tableFaceInfo;
		// The face image, alpha mask, mask index, UV rect and flip all come from the face entry
		// named by the character's icon field.
		DataManager.GetFaceAlphaData (tableCharInfo.strIcon, out tableFaceInfo);
		
		Material tempFace = new Material (m_FaceMaterial);
		tempFace.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages (tableFaceInfo.m_strFaceImage));
		tempFace.SetTexture ("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages (tableFaceInfo.m_strAlphaImage));
		tempFace.SetFloat ("_AlphaIndex", (float)tableFaceInfo.m_nAlphaIndex);
		
		player.material = tempFace;
		player.uvRect = tableFaceInfo.UVReact;
		player.flip = tableFaceInfo.eFlip;
	}

	/// <summary>
	/// For each flagged side with a queued name, sends the previously shown character out as a
	/// grayscale copy, then pops the next name and slides its face in.
	/// </summary>
	void SetFace(bool bOwn, bool bEnemy){
		//Piece Own Face
		if (bOwn) {
			if( m_ltOwnName.Count > 0) {
				
				// The dying portrait is built from m_OwnCharCode before it is replaced below. It is
				// skipped when no character was shown yet.
				if( !string.IsNullOrEmpty(m_OwnCharCode) ) {
					// gray scale
					GrayScalePlayerTexture(diePlayerTexture01, m_OwnCharCode); 
					
					// Out Animatopn
					TweenAlpha.Begin (currentPlayertexture01.gameObject, 0, 0); 
					// Zero-duration tweens hide the settled portrait and snap the grayscale copy
					// to full alpha at the shown position, before the one-second tweens below move
					// it to m_OutOwnPos and fade it out.
					TweenAlpha.Begin (diePlayerTexture01.gameObject, 0, 1);
					TweenPosition.Begin (diePlayerTexture01.gameObject, 0, m_CurOwnPlyaerPos);
					
					UITweener tOut = TweenPosition.Begin (diePlayerTexture01.gameObject, 1, m_OutOwnPos);
					tOut.method = UITweener.Method.clerp;
					TweenAlpha.Begin (diePlayerTexture01.gameObject, 1, 0);
				}


				stCharacterBasic tableCharInfo;
				// A missing entry is only logged; the name is still popped and the face is built
				// from whatever tableCharInfo holds after the failed lookup.
				if( !DataManager.GetBasicCharacter(m_ltOwnName[0], out tableCharInfo) ) {
					DataManager.DebugLogWarning ("CharacterBasic not founds. = "+m_ltOwnName[0]);
				}
				
				stFaceAlpha tableFaceInfo;
				DataManager.GetFaceAlphaData (tableCharInfo.strIcon, out tableFaceInfo);

				// Each call consumes one queue entry, and once the queue is empty later calls
				// change nothing on this side.
				m_OwnCharCode = m_ltOwnName[0];
				m_ltOwnName.RemoveAt(0);

				// Clones the widget's current material so that the texture changes below apply to
				// a new material.
				Material tempFace = new Material (playerFaceTexture01.material);
				tempFace.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages (tableFaceInfo.m_strFaceImage));
				tempFace.SetTexture ("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages (tableFaceInfo.m_strAlphaImage));
				tempFace.SetFloat ("_AlphaIndex", (float)tableFaceInfo.m_nAlphaIndex);

				playerFaceTexture01.material = tempFace;
				playerFaceTexture01.uvRect = tableFaceInfo.UVReact;
				playerFaceTexture01.flip = tableFaceInfo.eFlip;
				
				// Snaps the face to its start point with zero alpha, then slides it for 1.5
				// seconds with a bounce while it fades in over 1 second; the end of the slide
				// calls OnFinishedEnd01.
				TweenPosition.Begin (playerFaceTexture01.gameObject, 0, m_CurOwnFacePos);
				TweenAlpha.Begin (playerFaceTexture01.gameObject, 0, 0);
				
				UITweener tFade = TweenPosition.Begin (playerFaceTexture01.gameObject, 1.5f, m_CurOwnPlyaerPos);
				tFade.method = UITweener.Method.easeOutBounce;
				tFade.SetOnFinished (OnFinishedEnd01);
				
				TweenAlpha.Begin (playerFaceTexture01.gameObject, 1, 1);
				
			}
		}
		
		
		//Piece Enemy Face
		if (bEnemy) {
			// Mirrors the own branch, using the 02 widgets, the enemy positions and
			// OnFinishedEnd02.
			if( m_ltEnemyName.Count > 0) {
				
				if( !string.IsNullOrEmpty(m_EnemyCharCode) ) {
					// gray scale
					GrayScalePlayerTexture(diePlayerTexture02, m_EnemyCharCode);
					
					// Out Animatopn
					TweenAlpha.Begin (currentPlayertexture02.gameObject, 0, 0); 
					TweenAlpha.Begin (diePlayerTexture02.gameObject, 0, 1);
					TweenPosition.Begin (diePlayerTexture02.gameObject, 0, m_CurEnemyPlayerPos);
					
					UITweener tOut = TweenPosition.Begin (diePlayerTexture02.gameObject, 1, m_OutEnemyPos);
					tOut.method = UITweener.Method.clerp;
					TweenAlpha.Begin (diePlayerTexture02.gameObject, 1, 0);
				}
				
				stCharacterBasic tableCharInfo;
				if( !DataManager.GetBasicCharacter(m_ltEnemyName[0], out tableCharInfo) ) {
					DataManager.DebugLogWarning ("CharacterBasic not founds. = "+m_ltEnemyName[0]);
				}
				
				stFaceAlpha tableFaceInfo;
				DataManager.GetFaceAlphaData (tableCharInfo.strIcon, out tableFaceInfo);

				m_EnemyCharCode = m_ltEnemyName[0];
				m_ltEnemyName.RemoveAt(0);

				Material tempFace = new Material (playerFaceTexture02.material);
				tempFace.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages (tableFaceInfo.m_strFaceImage));
				tempFace.SetTexture ("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages (tableFaceInfo.m_strAlphaImage));
				tempFace.SetFloat ("_AlphaIndex", (float)tableFaceInfo.m_nAlphaIndex);
				
				playerFaceTexture02.material = tempFace;
				playerFaceTexture02.uvRect = tableFaceInfo.UVReact;
				playerFaceTexture02.flip = tableFaceInfo.eFlip;
				
				TweenPosition.Begin (playerFaceTexture02.gameObject, 0, m_CurEnemyFacePos);
				TweenAlpha.Begin (playerFaceTexture02.gameObject, 0, 0);
				UITweener tFade = TweenPosition.Begin (playerFaceTexture02.gameObject, 1.5f, m_CurEnemyPlayerPos);
				tFade.method = UITweener.Method.easeOutBounce;
				tFade.SetOnFinished (OnFinishedEnd02);
				
				TweenAlpha.Begin (playerFaceTexture02.gameObject, 1, 1);
			}
		}
		
	}


	/// <summary>
	/// Runs when the own slide-in ends. It copies the arriving face onto currentPlayertexture01,
	/// then hides the slide and grayscale widgets and shows the settled one, so only one own
	/// portrait stays visible.
	/// </summary>
	void OnFinishedEnd01()
	{
		// Nothing to show while no own character has been popped yet.
		if (string.IsNullOrEmpty (m_OwnCharCode)) {
			return;	
		}

		stCharacterBasic tableCharInfo;
		if( !DataManager.GetBasicCharacter(m_OwnCharCode, out tableCharInfo) ) {
			DataManager.DebugLogWarning ("CharacterBasic not founds. = "+m_OwnCharCode);
		}
		
		stFaceAlpha tableFaceInfo;
		DataManager.GetFaceAlphaData (tableCharInfo.strIcon, out tableFaceInfo);
		
		// The base material is taken from playerFaceTexture01, which GrayScalePlayerTexture never
		// sets, rather than from currentPlayertexture01, which SetDie may have turned gray.
		Material tempFace = new Material (playerFaceTexture01.material);
		tempFace.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages (tableFaceInfo.m_strFaceImage));
		tempFace.SetTexture ("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages (tableFaceInfo.m_strAlphaImage));
		tempFace.SetFloat ("_AlphaIndex", (float)tableFaceInfo.m_nAlphaIndex);
		
		currentPlayertexture01.material = tempFace;
		currentPlayertexture01.uvRect = tableFaceInfo.UVReact;
		currentPlayertexture01.flip = tableFaceInfo.eFlip;

		TweenPosition.Begin (diePlayerTexture01.gameObject, 0, m_CurOwnPlyaerPos);
		TweenAlpha.Begin (diePlayerTexture01.gameObject, 0, 0);
		TweenAlpha.Begin (playerFaceTexture01.gameObject, 0, 0);
		TweenAlpha.Begin (currentPlayertexture01.gameObject, 0, 1);
		TweenPosition.Begin (currentPlayertexture01.gameObject, 0, m_CurOwnPlyaerPos);
	}

	/// <summary>
	/// Enemy counterpart of OnFinishedEnd01, using the 02 widgets and m_EnemyCharCode.
	/// </summary>
	void OnFinishedEnd02()
	{
		if (string.IsNullOrEmpty (m_EnemyCharCode)) {
			return;	
		}

		stCharacterBasic tableCharInfo;
		if( !DataManager.GetBasicCharacter(m_EnemyCharCode, out tableCharInfo) ) {
			DataManager.DebugLogWarning ("CharacterBasic not founds. = "+m_EnemyCharCode);
		}
		
		stFaceAlpha tableFaceInfo;
		DataManager.GetFaceAlphaData (tableCharInfo.strIcon, out tableFaceInfo);
		
		Material tempFace = new Material (playerFaceTexture02.material);
		tempFace.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages (tableFaceInfo.m_strFaceImage));
		tempFace.SetTexture ("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages (tableFaceInfo.m_strAlphaImage));
		tempFace.SetFloat ("_AlphaIndex", (float)tableFaceInfo.m_nAlphaIndex);
		
		currentPlayertexture02.material = tempFace;
		currentPlayertexture02.uvRect = tableFaceInfo.UVReact;
		currentPlayertexture02.flip = tableFaceInfo.eFlip;

		TweenPosition.Begin (diePlayerTexture02.gameObject, 0, m_CurEnemyPlayerPos);
		TweenAlpha.Begin (diePlayerTexture02.gameObject, 0, 0);
		TweenAlpha.Begin (playerFaceTexture02.gameObject, 0, 0);
		TweenAlpha.Begin (currentPlayertexture02.gameObject, 0, 1);
		TweenPosition.Begin (currentPlayertexture02.gameObject, 0, m_CurEnemyPlayerPos);
	}

	#region levelName
	/// <summary>
	/// Example: level 12 and name Name give the label text "Lv.12 Name".
	/// </summary>
	void SetName(string strOwnCharName, string strEnemyCharName, int nOwnLevel, int nEnemyLevel)
	{
		playerNameLabel01.text = "Lv."+nOwnLevel+" "+strOwnCharName;
		playerNameLabel02.text = "Lv."+nEnemyLevel+" "+strEnemyCharName;
	}
	#endregion

	#region levelHP
	/// <summary>
	/// Passing -1 leaves a side alone, and a side is also skipped when its code argument differs
	/// from the shown code. Example: stored own HP 1000, max 1000 and nOwnHp 850 give damage 150,
	/// bar value 0.85 and label 850/1000, followed by a shake, a damage number of 150, a hit effect
	/// and sounds. A heal or an unchanged value only updates the bar and label.
	/// </summary>
	public void SetHP(int nOwnHp, int nEnemyHp, string strOwn, string strEnemy)
	{
		// Own
		if (nOwnHp != -1 && m_OwnCharCode == strOwn) {
			int tempOldHp = m_nOwnHp - nOwnHp;

			m_nOwnHp = nOwnHp;
			
			// The bar shows the remaining fraction of the max HP that SetNextSlot last set.
			float fRate = (float)m_nOwnHp / (float)m_nOwnMaxHp;
			
			hpProgress01.value = fRate;
			hpLabel01.text = string.Format ("{0}/{1}", m_nOwnHp, m_nOwnMaxHp);
			
			if(tempOldHp > 0){
				// effect shake
				float fDamagedX			= Random.Range (-5f,5f);
				float fDamagedY			= Random.Range (-5f,5f);
				// One random offset in -5..5 per axis sets the shake, and the same pair multiplied
				// by 15, so within ±75, places both the damage number and the hit effect.
				UITweener tPlayer = TweenShake.Begin (currentPlayertexture01.gameObject, 0.35f, currentPlayertexture01.transform.localPosition, new Vector3 (fDamagedX, fDamagedY, 0), 2, 5, false);
				tPlayer.method = UITweener.Method.easeInSine;

				// damgage font
				ShowDamageFont(damageFontPlace01.gameObject, Vector3.zero, tempOldHp, fDamagedX*15f, fDamagedY*15f);
				
				// hit effect
				GameObject hitEffect = NGUITools.AddChild(playerHitPlace01.gameObject, hitEffectPrefab.gameObject );
				hitEffect.transform.localPosition = new Vector3(fDamagedX*15f, fDamagedY*15f, 0);
				// Makes the effect render in front of the portrait texture.
				NGUIRenderQueueModifier reanderQeueu = hitEffect.AddComponent<NGUIRenderQueueModifier>();
				reanderQeueu.m_target = currentPlayertexture01;
				reanderQeueu.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
				
				// Damage to the own side plays an enemy attack voice and a shared hit sound; the
				// enemy branch below plays the own attack voice instead.
				PlaySound(2, ESoundKind.ATTACK);
				PlaySound(1, ESoundKind.HIT);
			}
		}
		
		//Enemy
		if (nEnemyHp != -1 && m_EnemyCharCode == strEnemy) {
			int tempOldHp = m_nEnemyHp - nEnemyHp;
			
			m_nEnemyHp = nEnemyHp;
			
			float fRate = (float)m_nEnemyHp / (float)m_nEnemyMaxHp;
			
			hpProgress02.value = fRate;
			hpLabel02.text = string.Format ("{0}/{1}", m_nEnemyHp, m_nEnemyMaxHp);
			
			if(tempOldHp > 0){
				// effect shake
				float fDamagedX			= Random.Range (-5f,5f);
				float fDamagedY			= Random.Range (-5f,5f);
				UITweener tPlayer = TweenShake.Begin (currentPlayertexture02.gameObject, 0.35f, currentPlayertexture02.transform.localPosition, new Vector3 (fDamagedX, fDamagedY, 0), 2, 5, false);
				tPlayer.method = UITweener.Method.easeInSine;

				// damgage font
				ShowDamageFont(damageFontPlace02.gameObject, Vector3.zero, tempOldHp, fDamagedX*15f, fDamagedY*15f);
				
				// hit effect
				GameObject hitEffect = NGUITools.AddChild(playerHitPlace02.gameObject, hitEffectPrefab.gameObject );
				hitEffect.transform.localPosition = new Vector3(fDamagedX*15f, fDamagedY*15f, 0);
				NGUIRenderQueueModifier reanderQeueu = hitEffect.AddComponent<NGUIRenderQueueModifier>();
				reanderQeueu.m_target = currentPlayertexture02;
				reanderQeueu.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
				
				PlaySound(1, ESoundKind.ATTACK);
				PlaySound(2, ESoundKind.HIT);
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Any value other than -1 counts one death for that side. Only when the count equals the
	/// number of named characters from SetInfo does the side lose: its settled portrait turns gray,
	/// a lose effect goes to its place and a win effect to the other side's place.
	/// </summary>
	public void SetDie(int nDieOwn, int nDieEnemy, string strOwn, string strEnemy){
		if (nDieOwn != -1) {
			m_nOwnDieCount++;
			
			if(m_nOwnDieCount == m_nOwnMaxNum){
				GrayScalePlayerTexture(currentPlayertexture01, m_OwnCharCode);
				
				GameObject loseEffect = NGUITools.AddChild(playerWinPlace01.gameObject, loseEffectPrefab.gameObject );
				NGUIRenderQueueModifier reanderQeueu = loseEffect.AddComponent<NGUIRenderQueueModifier>();
				reanderQeueu.m_target = currentPlayertexture01;		
				reanderQeueu.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
				
				GameObject WinEffect = NGUITools.AddChild(playerWinPlace02.gameObject, winEffectPrefab.gameObject );
				NGUIRenderQueueModifier reanderQeueu2 = WinEffect.AddComponent<NGUIRenderQueueModifier>();
				reanderQeueu2.m_target = currentPlayertexture02;
				reanderQeueu2.m_type = NGUIRenderQueueModifier.RenderType.FRONT;

				// Own defeat plays the enemy's win voice.
				PlaySound(2, ESoundKind.WIN);
			}
		}
		
		if (nDieEnemy != -1) {
			m_nEnemyDieCount++;
			
			if(m_nEnemyDieCount == m_nEnemyMaxNum){
				GrayScalePlayerTexture(currentPlayertexture02, m_EnemyCharCode);

				GameObject WinEffect = NGUITools.AddChild(playerWinPlace01.gameObject, winEffectPrefab.gameObject );
				NGUIRenderQueueModifier reanderQeueu = WinEffect.AddComponent<NGUIRenderQueueModifier>();
				reanderQeueu.m_target = currentPlayertexture01;		
				reanderQeueu.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
				
				GameObject loseEffect = NGUITools.AddChild(playerWinPlace02.gameObject, loseEffectPrefab.gameObject );
				NGUIRenderQueueModifier reanderQeueu2 = loseEffect.AddComponent<NGUIRenderQueueModifier>();
				reanderQeueu2.m_target = currentPlayertexture02;
				reanderQeueu2.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
				
				// Enemy defeat plays the enemy's lose voice; no own voice plays here.
				PlaySound(2, ESoundKind.LOSE);
			}
		}
	}

	/// <summary>
	/// Advances each side whose HP is not -1 to its next queued character and resets that side's HP
	/// to the given value, used as both current and max.
	/// </summary>
	public void SetNextSlot(int nOwnHp, int nEnemyHp){
		// Runs first so that the codes used by SetHP and InitSound below already name the new
		// character.
		SetFace (nOwnHp != -1, nEnemyHp != -1);
		
		// For each advancing side, first turns every background off and every on-marker on; the
		// loops below then set the real state.
		for (int i = 0; i < subPlayeBG01.Length; i++) {
			if(nOwnHp != -1){
				NGUITools.SetActive (subPlayeBG01[i].gameObject, false);
				NGUITools.SetActive (subPlayeOn01[i].gameObject, true);
			}
			if(nEnemyHp != -1){
				NGUITools.SetActive (subPlayeBG02[i].gameObject, false);
				NGUITools.SetActive (subPlayeOn02[i].gameObject, true);
			}
		}

		if (nOwnHp != -1) {
			m_nOwnMaxHp = nOwnHp;
			m_nOwnHp = nOwnHp;
			// Example: with three named own characters, the second call makes the index 1, so
			// backgrounds 0 to 2 are on, on-marker 0 is off and on-markers 1 and 2 stay on.
			m_nCurOwnCharIdx++;

			for(int i=0;i<m_nOwnMaxNum;i++){
				NGUITools.SetActive(subPlayeBG01[i].gameObject, true);
			}
			
			for(int i=0;i<m_nCurOwnCharIdx;i++){
				NGUITools.SetActive(subPlayeOn01[i].gameObject, false);
			}

			// The stored HP now equals the value passed, so the difference is zero and this only
			// refreshes the bar and label, without hit effects.
			SetHP(m_nOwnHp, -1, m_OwnCharCode, m_EnemyCharCode);

			// Plays from the lists built for the previous character, before InitSound reloads them
			// for the new code; on the first call from SetInfo the lists are still empty, so
			// nothing plays.
			PlaySound(1, ESoundKind.DIE);
			InitSound(m_OwnCharCode, string.Empty);
			// The first own character gets no appear voice, while the enemy branch below plays one
			// for every character, including the first.
			if(m_nCurOwnCharIdx > 0){
				PlaySound (1, ESoundKind.APPEAR);
			}
		}
		
		if (nEnemyHp != -1) {
			m_nEnemyMaxHp = nEnemyHp;
			m_nEnemyHp = nEnemyHp;
			m_nCurEnemyCharIdx++;

			for(int i=0;i<m_nEnemyMaxNum;i++){
				NGUITools.SetActive(subPlayeBG02[i].gameObject, true);
			}
			
			for(int i=0;i<m_nCurEnemyCharIdx;i++){
				NGUITools.SetActive(subPlayeOn02[i].gameObject, false);
			}

			// Passes m_nEnemyMaxHp, which equals the HP just set, so again only the bar and label
			// change.
			SetHP(-1, m_nEnemyMaxHp, m_OwnCharCode, m_EnemyCharCode);

			PlaySound(2, ESoundKind.DIE);
			InitSound(string.Empty, m_EnemyCharCode);
			PlaySound (2, ESoundKind.APPEAR);
		}
	}

	/// <summary>
	/// Spawns one damage number under parent at vPos, shifted by the two offsets and 50 units down,
	/// fading from red to the class's default end color. The prefab needs an NGUIDamageFont
	/// component, and the new instance is returned.
	/// </summary>
	public NGUIDamageFont ShowDamageFont(GameObject parent, Vector3 vPos, int nAmout, float fPlusX, float fPlusY)
	{
		Color temStartColor = Color.red;
		Color tempEndColor = NGUIDamageFont.C_DEFAULT_END;
		
		// font text취득
		string tStrDamage = nAmout.ToString();
		
		// 프리팹에서 대미지폰트 생성
		GameObject objDamage = NGUITools.AddChild(parent, damageFontPrefab.gameObject);
		
		// 생성한 대미지폰트 컴포넌트 취득
		NGUIDamageFont tempDamageFontUI = objDamage.GetComponent<NGUIDamageFont>();
		
		// 생성한 객체에 포지션값 설정
		tempDamageFontUI.transform.localPosition = new Vector3(vPos.x + fPlusX, vPos.y + fPlusY - 50f, vPos.z);
		
		// 색상설정
		tempDamageFontUI.SetText(tStrDamage, string.Empty, temStartColor, tempEndColor, NGUIDamageFont.EDamageType.Noraml);
		
		return tempDamageFontUI;
	}
}
