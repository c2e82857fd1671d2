/*
 * Handles the player's combat input, the on-screen battle feedback and the server settlement of
 * dominion battles. Button presses reach the handlers either directly or through
 * OnClickInputImmediate. The common attack first tries a dash toward the nearer enemy or trigger,
 * and otherwise advances the attack combo from the character's current animation state. HitCombo
 * and UpdateCombo share isShowingCombo and fShowCombolTime to keep the combo counter up for three
 * seconds, and a combo count equal to runDeathBlow enables the death blow button.
 * SetDeathBlowCamera and EndDeathBlow work as a pair around the death blow, and the three Finish
 * callbacks parse the server's dominion result, resend the same request after a network error, and
 * then open the result scene.
 */
using UnityEngine;
using SimpleJSON;

public partial class GamePlayScene : UIController
{
	/// <summary>The enemies, as the death blow's layer change walks them.</summary>
	protected Enemy[] aEnemys { get { return enemies; } set { enemies = value; } }

	/// <summary>The human's joystick input and its animation driver, stopped while the death blow camera plays.</summary>
	protected UIJoystickScript cnEventInputManager { get { return joystick; } set { joystick = value; } }

	/// <summary>
	/// Disabled together with the joystick when the death blow camera starts, and enabled again by
	/// EndDeathBlow. Both calls use it without a null check, so it must be assigned.
	/// </summary>
	public MonoBehaviour cnAninimationController;

	/// <summary>The full-screen death blow image, hidden while the death blow camera plays.</summary>
	public UIWidget cnFullScreenImage;

	/// <summary>The game-play time taken again when the death blow ends.</summary>
	protected float curTime;

	/// <summary>The auto play button's own shader, put back when the button is enabled.</summary>
	protected Shader defaultShader { get { return originalShader; } set { originalShader = value; } }

	/// <summary>The combo count at which the death blow button is enabled.</summary>
	public int runDeathBlow;

	/// <summary>The portal being walked into; input is ignored while it stands.</summary>
	protected GameObject goToPortal { get { return portalInstance; } }

	/// <summary>The real-time PVP battle, which decides dashes itself.</summary>
	protected PVPRealTime localHuman2 { get { return pvpRealTime; } }

	/// <summary>The distance each skill slot needs to its target (0: none).</summary>
	protected float[] fSkillDistance = new float[5];

	/// <summary>The dominion result request's game mode (nGamePlayType: 3 a dominion battle, 4 real-time PVP).</summary>
	protected int nDomGameMode { get { return nGamePlayType; } }

	/// <summary>The dominion result and last wave as sent (and resent on retry) to the server.</summary>
	protected int nOtherDominionNo { get { return nWin; } set { nWin = value; } }

	protected int nDontAcceptForceAI { get { return lastWave; } set { lastWave = value; } }

	/// <summary>
	/// Read only by the defender callback, which uses it to choose the win or lose message and to
	/// set the final win flag.
	/// </summary>
	protected bool isWinner { get { return isWin; } }

	/// <summary>When the guild war result was last checked.</summary>
	protected float fWarResultCheckTimer;

	/// <summary>Whether the domain battle may take the next character, and auto attack may stop.</summary>
	protected bool DomainBattle_CanGetNextChar;

	protected bool canStopAndAutoAttack;

	/// <summary>The text of the damage font being shown.</summary>
	protected string strFontLabel = string.Empty;

	/// <summary>Set while the combo shows, once options changed, and flags of the result flow.</summary>
	protected bool isShowingCombo;

	protected bool isSetChangedOption;

	protected bool isBossKillExit;

	protected bool isCallResultWebService;

	protected bool isPVP_Retry;

	/// <summary>Combo hits of the death blow, and how long the combo count has shown.</summary>
	protected int iPlayComboCount;

	protected float fShowCombolTime;

	/// <summary>The death blow camera effect of the player's character.</summary>
	protected GameObject fxCameraDeathBlow;

	/// <summary>When the last dash attack began.</summary>
	protected float fDashAttackTime;

	/// <summary>The sprite text of the damage font being shown (e.g. "Critical Attack").</summary>
	protected string strFontSpriteLabel = string.Empty;

	/// <summary>
	/// A box that is set but not Activated blocks every press in OnClickInputImmediate. A box that
	/// is set at all, in any state, blocks trigger dashes in DashAttack.
	/// </summary>
	protected NGUIMessageBox myMessageBox;

	/// <summary>
	/// Changes the layer of the renderer objects only, not of the enemy roots or of children
	/// without a renderer. Null slots in the enemy array are skipped, but the array itself must not
	/// be null.
	/// </summary>
	public void SetEnemyLayer(int nLayer)
	{
		for (int i = 0; i < aEnemys.Length; i++)
		{
			if (aEnemys[i] == null)
				continue;

			Renderer[] list = aEnemys[i].GetComponentsInChildren<Renderer>();
			foreach (Renderer child in list)
			{
				child.gameObject.layer = nLayer;
			}	
		}
	}

	// 결정타 코루틴 도착
	public void EndDeathBlow()
	{
		// Human1의 조이스틱 제어 계속 가능
		iPlayComboCount = 0;
		// Undoes the two disables in SetDeathBlowCamera. The combo reset just above lets HitCombo
		// count up to runDeathBlow again from zero.
		cnAninimationController.enabled = true;
		cnEventInputManager.enabled = true;

		// Prefab에서 결정타Camera 제거
		if (objDeathBlowCam != null)
		{
			Destroy(objDeathBlowCam);
		}
		// Set to null explicitly, so the next SetDeathBlowCamera finds no earlier camera to
		// destroy.
		objDeathBlowCam = null;

		// 결정타 UI 다시 보임
		if (cnFullScreenImage != null)
			NGUITools.SetActive(cnFullScreenImage.gameObject, true);

		curTime = MainController.curTime;

		Debug.Log("==========================================================EndDeathBlow()");

	}

	// 결정타 시작
	// 캐릭터 머리에 붙임
	public void SetDeathBlowCamera()
	{
		// Prefab load
		fxCameraDeathBlow = MainController.dataMgr.LoadFXObj("Camera/DeathBlow_Cam_" + myChar.strCharKey);
		// Falls back to the Kwanwoo camera prefab when this character has none of its own. If that
		// prefab is also missing, the method returns before input is touched, so no state needs to
		// be undone.
		if (fxCameraDeathBlow == null)
		{
			fxCameraDeathBlow = MainController.dataMgr.LoadFXObj("Camera/DeathBlow_Cam_Kwanwoo");
			if (fxCameraDeathBlow == null)
			{
				return;
			}
		}

		// 조이스틱 제어 중지
		cnAninimationController.enabled = false;
		cnEventInputManager.enabled = false;

		// 기존 결정타Camera 제거
		if (objDeathBlowCam != null)
		{
			// Destroys a camera left over from an earlier death blow, so only one camera ever
			// hangs on the character. The reference is then overwritten by the new instance.
			Destroy(objDeathBlowCam);
		}

		// 모든 몹 안보이게
		SetVisibleAllMobExceptMyChar(false);

		// Spawned at the character's position and rotation, so it starts aligned with the
		// character. It is parented to the character at the end of the method, so it then follows
		// the character's movement.
		objDeathBlowCam = (GameObject)Instantiate(fxCameraDeathBlow, myChar.transform.position, myChar.transform.rotation);

		Debug.Log("==========================================================camDeathBlow 생김");

		// 결정타 UI 안보임
		if (cnFullScreenImage != null)
			NGUITools.SetActive(cnFullScreenImage.gameObject, false);

		// Only a prefab that has a SmoothLookAtCam is aimed at the neck bone. A prefab without one
		// keeps its own aim.
		SmoothLookAtCam vSmoothLookAtCam = objDeathBlowCam.GetComponentInChildren<SmoothLookAtCam>();
		if (vSmoothLookAtCam != null)
		{
			// Human1 의 Bip01 Neck 을 바라봄.
			Transform target = myChar.FindBone("Bip01 Neck");

			vSmoothLookAtCam.target = target;
		}

		// Attacker에 결정타 카메라를 붙임
		objDeathBlowCam.transform.parent = myChar.transform;

	}

	/// <summary>
	/// An nType of -1 hides the button and its effect, 0 shows the button grayed at 33% alpha
	/// without the effect, and 1 shows it in full colour with the effect. Any other value only
	/// loads the textures. The textures are loaded only while the button has none, so they are
	/// loaded once.
	/// </summary>
	public void EnableTutorialAutoPlayButton(int nType)
	{
		if (NGUITools_AllActiveFalse.AutoPlayButton.mainTexture == null)
		{
			NGUITools_AllActiveFalse.AutoPlayButton.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_InGame_Autobattle_Btn");
			NGUITools_AllActiveFalse.AutoPlayFXTexture01.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_InGame_Autobattle_Fx_001");
			NGUITools_AllActiveFalse.AutoPlayFXTexture02.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_InGame_Autobattle_Fx_002");
		}

		// Hide
		if (nType == -1)
		{
			NGUITools.SetActive(NGUITools_AllActiveFalse.AutoPlayButton.gameObject, false);
			NGUITools.SetActive(NGUITools_AllActiveFalse.AutoPlayFXContainer.gameObject, false);
		}
		// Grayscale
		else if (nType == 0)
		{
			NGUITools_AllActiveFalse.AutoPlayButton.shader = Shader.Find("TK/UnlitGrayscale");
			NGUITools_AllActiveFalse.AutoPlayButton.color = new Color(1f, 1f, 1f, 0.33f);

			NGUITools.SetActive(NGUITools_AllActiveFalse.AutoPlayButton.gameObject, true);
			NGUITools.SetActive(NGUITools_AllActiveFalse.AutoPlayFXContainer.gameObject, false);
		}
		// Default
		else if (nType == 1)
		{
			NGUITools_AllActiveFalse.AutoPlayButton.shader = defaultShader;
			NGUITools_AllActiveFalse.AutoPlayButton.color = new Color(1f, 1f, 1f, 1f);

			NGUITools.SetActive(NGUITools_AllActiveFalse.AutoPlayButton.gameObject, true);
			NGUITools.SetActive(NGUITools_AllActiveFalse.AutoPlayFXContainer.gameObject, true);
		}
	}

	// 오토플레이 버튼 활성화
	private void EnableAutoPlayButton(EAutoPlayType eType)
	{
		// DISABLE grays the button but keeps its current textures. AUTOPLAY and AUTOSKILL reload
		// their own button and effect textures on every call and put back the shader. Only HIDE
		// changes the button's active state, so the other types never show a hidden button.
		if (eType == EAutoPlayType.DISABLE)
		{
			NGUITools_AllActiveFalse.AutoPlayButton.shader = Shader.Find("TK/UnlitGrayscale");
			NGUITools_AllActiveFalse.AutoPlayButton.color = new Color(1f, 1f, 1f, 0.33f);
		}
		else if (eType == EAutoPlayType.AUTOPLAY)
		{
			NGUITools_AllActiveFalse.AutoPlayButton.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_InGame_Autobattle_Btn");
			NGUITools_AllActiveFalse.AutoPlayFXTexture01.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_InGame_Autobattle_Fx_001");
			NGUITools_AllActiveFalse.AutoPlayFXTexture02.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_InGame_Autobattle_Fx_002");

			NGUITools_AllActiveFalse.AutoPlayButton.shader = defaultShader;
			NGUITools_AllActiveFalse.AutoPlayButton.color = new Color(1f, 1f, 1f, 1f);
		}
		else if (eType == EAutoPlayType.AUTOSKILL)
		{
			NGUITools_AllActiveFalse.AutoPlayButton.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_InGame_AutoSkill_Btn");
			NGUITools_AllActiveFalse.AutoPlayFXTexture01.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_InGame_Autobattle_Fx_004");
			NGUITools_AllActiveFalse.AutoPlayFXTexture02.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_InGame_Autobattle_Fx_003");

			NGUITools_AllActiveFalse.AutoPlayButton.shader = defaultShader;
			NGUITools_AllActiveFalse.AutoPlayButton.color = new Color(1f, 1f, 1f, 1f);
		}
		else if (eType == EAutoPlayType.HIDE)
		{
			// These two flags are cleared only here in this code. After the button is hidden,
			// DashAttack passes false to FindNearTrigger.
			DomainBattle_CanGetNextChar = false;
			canStopAndAutoAttack = false;

			NGUITools.SetActive(NGUITools_AllActiveFalse.AutoPlayButton.gameObject, false);
			NGUITools.SetActive(NGUITools_AllActiveFalse.AutoPlayFXContainer.gameObject, false);
		}

		// This final line overrides the container state set above. The container is off for
		// DISABLE and HIDE.
		NGUITools_AllActiveFalse.AutoPlayFXContainer.gameObject.SetActive(!(eType == EAutoPlayType.DISABLE || eType == EAutoPlayType.HIDE));
	}

	/// <summary>
	/// Counts one hit and restarts the three-second display that UpdateCombo times. The button
	/// fires only on the hit equal to runDeathBlow: with runDeathBlow at 10 it fires on the tenth
	/// hit, and not on later hits until EndDeathBlow resets the count.
	/// </summary>
	public void HitCombo()
	{
		NGUITools_AllActiveFalse.ComboTexture.gameObject.SetActive(true);

		UITweener monsterTween = NGUITools_AllActiveFalse.ComboTexture.GetComponent<TweenPosition>();
		if (monsterTween != null)
		{
			monsterTween.gameObject.SetActive(true);
			monsterTween.PlayForward();
			// Removes the hide handler that UpdateCombo adds for the reverse play. Without this,
			// the end of this forward play would hide the combo texture.
			monsterTween.RemoveOnFinished(new EventDelegate(this, "OnComboTweenerFinished"));
		}

		isShowingCombo = true;
		// Resetting the timer keeps the combo on screen for three seconds after the latest hit,
		// not after the first one.
		fShowCombolTime = 0f;

		iPlayComboCount++;

		// 결전기 발동 조건이 충족될 때 결전기 버튼 활성화
		if (runDeathBlow == iPlayComboCount)
		{
			EnableDeathBlowButton();
		}

		if (NGUITools_AllActiveFalse.ComboLabel != null)
		{
			NGUITools_AllActiveFalse.ComboLabel.text = iPlayComboCount.ToString();

			monsterTween = NGUITools_AllActiveFalse.ComboLabel.GetComponent<TweenScale>();
			if (monsterTween != null)
			{
				monsterTween.gameObject.SetActive(true);
				// ResetToBeginning before PlayForward replays the pop on every hit, even while the
				// previous pop is still running.
				monsterTween.ResetToBeginning();
				monsterTween.PlayForward();
			}

			monsterTween = NGUITools_AllActiveFalse.ComboLabel.GetComponent<TweenAlpha>();
			if (monsterTween != null)
			{
				monsterTween.gameObject.SetActive(true);
				monsterTween.ResetToBeginning();
				monsterTween.PlayForward();
			}
		}
	}

	/// <summary>
	/// Each call adds MainController.deltaTime to the timer. Once more than three seconds have
	/// passed since the last hit, the combo tweens are played backwards. The texture is hidden only
	/// when the reverse of the position tween finishes, so without a TweenPosition it stays active.
	/// </summary>
	public void UpdateCombo()
	{
		if (isShowingCombo == false)
			return;

		fShowCombolTime += MainController.deltaTime;

		if (fShowCombolTime > 3f)
		{
			isShowingCombo = false;
			fShowCombolTime = 0f;

			UITweener monsterTween = NGUITools_AllActiveFalse.ComboTexture.GetComponent<TweenPosition>();
			if (monsterTween != null)
			{
				monsterTween.PlayReverse();
				// Added after PlayReverse, so the hide handler runs when the reverse play ends.
				monsterTween.AddOnFinished(new EventDelegate(this, "OnComboTweenerFinished"));
			}

			monsterTween = NGUITools_AllActiveFalse.ComboLabel.GetComponent<TweenScale>();
			if (monsterTween != null)
			{
				monsterTween.PlayReverse();
			}

			monsterTween = NGUITools_AllActiveFalse.ComboLabel.GetComponent<TweenAlpha>();
			if (monsterTween != null)
			{
				monsterTween.PlayReverse();
			}
		}

	}

	/// <summary>
	/// Hides the combo texture and removes itself from the position tween's finish list, so it runs
	/// once per fade-out.
	/// </summary>
	public void OnComboTweenerFinished() 
	{
		NGUITools_AllActiveFalse.ComboTexture.gameObject.SetActive(false);

		UITweener monsterTween = NGUITools_AllActiveFalse.ComboTexture.GetComponent<TweenPosition>();
		if (monsterTween != null)
		{
			monsterTween.gameObject.SetActive(false);
			monsterTween.RemoveOnFinished(new EventDelegate(this, "OnComboTweenerFinished"));
		}
	}


	/// <summary>
	/// Routes a press to the handler of the matching button object, and both rolling objects lead
	/// to OnDoubleClickRolling. A press is dropped while a portal stands, while a message box is
	/// set but not Activated, or while the loading progress is shown. Objects that match no button
	/// are ignored.
	/// </summary>
	public void OnClickInputImmediate(GameObject ObejectName, int nId)
	{
		if (goToPortal != null)
		{
			return;
		}

		if (myMessageBox != null && !myMessageBox.Activated)
		{
			return;
		}

		if (MainController.curLoadingProgress.gameObject.activeSelf)
		{
			return;
		}

		if (ObejectName == NGUITools_AllActiveFalse.SkillButtonContainer[0].gameObject)
		{
			OnPressSkill1(null, true);
		}
		else if (ObejectName == NGUITools_AllActiveFalse.SkillButtonContainer[1].gameObject)
		{
			OnPressSkill2(null, true);
		}
		else if (ObejectName == NGUITools_AllActiveFalse.SkillButtonContainer[2].gameObject)
		{
			OnPressSkill3(null, true);
		}
		else if (ObejectName == NGUITools_AllActiveFalse.SkillButtonContainer[3].gameObject)
		{
			OnPressSkill4(null, true);
		}
		else if (ObejectName == NGUITools_AllActiveFalse.AttackButton.gameObject)
		{
			OnPressCommonAttack();
		}
		else if (ObejectName == NGUITools_AllActiveFalse.RunningCommandBegin.gameObject)
		{
			OnDoubleClickRolling(null);
		}
		else if (ObejectName == NGUITools_AllActiveFalse.RunningCommandEnd.gameObject)
		{
			OnDoubleClickRolling(null);
		}
	}

	/// <summary>
	/// A dash needs at least one second since the last dash, a character that is not coming back,
	/// no mount, a non-null enemy, a distance from 8 to 15 inclusive, and a bow line to the enemy.
	/// For example, a distance of 7.9 fails and a distance of 15 passes.
	/// </summary>
	private bool CanDashToMob(Human enemy, float distMob)
	{
		if (MainController.curTime < fDashAttackTime + 1f)
		{
			return false;
		}

		if (myChar.iComeBack > 0)
		{
			return false;
		}

		if (distMob > 15f)
		{
			return false;
		}

		if (distMob < 8f)
		{
			return false;
		}

		if (myChar.myMount != null)
		{
			return false;
		}

		if (enemy == null)
		{
			return false;
		}

		if (myChar.CanAttackByBow(enemy.transform.position, 0f) == false)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Samples points roughly one unit apart along the line from vStart toward vEnd and fails at
	/// the first point that IsBlockMask flags. fLeaveDistance lowers the number of samples, but
	/// each sample is still a fraction i / fDistTarget of the full segment. For example, a 10-unit
	/// line with fLeaveDistance 4 gives 6, so the checks fall at 1/6 through 5/6 of all 10 units. A
	/// distance below 1 becomes 2, so only the midpoint is checked, and a distance of exactly 1
	/// checks nothing.
	/// </summary>
	public bool CanGoTarget(Vector3 vStart, Vector3 vEnd, float fLeaveDistance = 0)
	{
		Vector3 vDirTarget = (vEnd - vStart);
		float fDistTarget = vDirTarget.magnitude;
		float fPercent = 0f;
		fDistTarget -= fLeaveDistance;

		if (fDistTarget < 1f)
			fDistTarget = 2f;

		for (float i = 1f; i < fDistTarget; i++)
		{
			fPercent = i / fDistTarget;

			vDirTarget = ((vEnd * fPercent) + (vStart * (1f - fPercent)));

			if (IsBlockMask(vDirTarget))
				return false;
		}

		return true;
	}


	/// <summary>
	/// Applies the same time, comeback, distance and mount rules as CanDashToMob, but to
	/// goTriggers[nIndex]. An out-of-range index returns false, and the bow check is passed 2
	/// instead of 0.
	/// </summary>
	private bool CanDashToTrigger(int nIndex, float fDist)
	{
		if (MainController.curTime < fDashAttackTime + 1f)
		{
			return false;
		}

		if (myChar.iComeBack > 0)
		{
			return false;
		}

		if (fDist > 15f)
		{
			return false;
		}

		if (fDist < 8f)
		{
			return false;
		}

		if (myChar.myMount != null)
		{
			return false;
		}

		if (nIndex < 0 || nIndex >= goTriggers.Length)
		{
			return false;
		}

		if (myChar.CanAttackByBow(goTriggers[nIndex].transform.position, 2f) == false)
		{
			return false;
		}
		DataManager.DebugLog("Can Dash to Trigger");
		return true;
	}

	// Dash 할 수 있으면 수행
	private bool DashAttack()
	{
		// Allows at most one dash per second, because fDashAttackTime is stamped only when a dash
		// actually starts.
		if (MainController.curTime < fDashAttackTime + 1f)
		{
			return false;
		}

		// 도중 끼어들어 캐릭터가 사망이면 수행할 수 없음
		if (myChar.iComeBack > 0)
		{
			return false;
		}

		if (myChar.GetHP() == 0)
		{
			return false;
		}

		// In a real-time PVP battle the PVP object decides, and its answer is returned unchanged,
		// so none of the distance rules below apply.
		if (localHuman2 != null)
		{
			return localHuman2.DashAttack();
		}

		float fMobDist = float.MaxValue;
		float fTriggerDist = float.MaxValue;
		Human nearEnemy = myChar.FindNearMob(out fMobDist);
		int nTriggerIndex = myChar.FindNearTrigger(out fTriggerDist, DomainBattle_CanGetNextChar);

		// 둘중 무조건 가까운놈으로 처리
		if (fMobDist > 15f && fTriggerDist > 15f)
		{
			return false;
		}

		// A dash needs at least one target within 15 units and no target closer than 8 units. For
		// example, a mob at 12 and a trigger at 5 gives no dash.
		if (fMobDist < 8f || fTriggerDist < 8f)
		{
			return false;
		}

		// 몹 또는 함정 둘중에 가까운놈으로 처리함
		if (fMobDist < fTriggerDist && nearEnemy != null)
		{
			// The closer of the two targets is taken. For example, a mob at 12 and a trigger at 20
			// dashes to the mob, while a mob at 20 and a trigger at 12 dashes to the trigger.
			fDashAttackTime = MainController.curTime;

			Vector3 tempPos2 = Vector3.zero;

			// The direction is measured to the enemy's first anim entry and then flattened to y =
			// 0, so the character turns only around the vertical axis.
			tempPos2 = nearEnemy.anim[0].transform.position - myChar.transform.position;
			tempPos2.y = 0;

			myChar.SetCharDir(tempPos2);

			myChar.StartDash();

			return true;
		}
		else if (nTriggerIndex >= 0 && nTriggerIndex < goTriggers.Length)
		{
			// A trigger dash is refused whenever myMessageBox is set, whether or not it is
			// Activated.
			if (myMessageBox != null && myMessageBox != null)
			{
				return false;
			}

			fDashAttackTime = MainController.curTime;

			Vector3 tempPos2 = Vector3.zero;

			tempPos2 = goTriggers[nTriggerIndex].transform.position - myChar.transform.position;
			tempPos2.y = 0;

			myChar.SetCharDir(tempPos2);

			myChar.StartDash();

			return true;
		}

		return false;
	}

	/// <summary>
	/// Projects the world hit point into the damage panel and spawns a damage font there. Hitted is
	/// drawn red, Critical yellow with a sprite label, Heal light blue, StaticDam orange, and
	/// StealHP purple with "Steal". Any other type keeps the default colours. The secondary colour
	/// is always the default, and the two label fields are rewritten on every call, so they hold
	/// only the latest font's text.
	/// </summary>
	public NGUIDamageFont ShowDamageFont(Vector3 vWorldPosition, int nDamage, NGUIDamageFont.EDamageType eDamageType)
	{
		Vector3 vPosition = Position3DTo2D(vWorldPosition);

		Color colorFontPrimary = NGUIDamageFont.defaultPrimaryColor;
		Color colorFontSecondary = NGUIDamageFont.defaultSecondaryColor;

		strFontLabel = nDamage.ToString();
		strFontSpriteLabel = string.Empty;

		if (eDamageType == NGUIDamageFont.EDamageType.Hitted)
		{
			colorFontPrimary = new Color(1f, 0f, 0f, 1f);
		}
		else if (eDamageType == NGUIDamageFont.EDamageType.Critical)
		{
			colorFontPrimary = new Color(1f, 1f, 0f, 1f);

			strFontSpriteLabel = DataManager.TEXT("Critical Attack");
		}
		else if (eDamageType == NGUIDamageFont.EDamageType.Heal)
		{
			colorFontPrimary = new Color(0.7f, 0.7f, 1f, 1f);
		}
		else if (eDamageType == NGUIDamageFont.EDamageType.StaticDam)
		{
			colorFontPrimary = new Color(1f, 0.7f, 0f, 1f);
		}
		else if (eDamageType == NGUIDamageFont.EDamageType.StealHP)
		{
			colorFontPrimary = new Color(0.84f, 0.12f, 0.87f, 1f);

			strFontSpriteLabel = "Steal";
		}


		NGUIDamageFont font = NGUITools.AddChild(NGUITools_AllActiveFalse.DamagePanel.gameObject, NGUITools_AllActiveFalse.DamageFontPrefab).GetComponent<NGUIDamageFont>();

		font.transform.localPosition = vPosition;
		font.SetText(strFontLabel, strFontSpriteLabel, colorFontPrimary, colorFontSecondary, eDamageType);

		return font;
	}

	/// <summary>
	/// Builds the font through the plain overload and then adds a gradient between the top and
	/// bottom colours.
	/// </summary>
	public NGUIDamageFont ShowDamageFont(Vector3 vWorldPosition, int nDamage, NGUIDamageFont.EDamageType eDamageType, Color colorPrimary, Color colorSecondary, Color gradientTopColor, Color gradientBottomColor)
	{
		NGUIDamageFont font = ShowDamageFont(vWorldPosition, nDamage, eDamageType);
		font.SetGradientColor(gradientTopColor, gradientBottomColor);

		return font;
	}

	/// <summary>
	/// Fires at most one skill per call and returns true if it did. The enemy must be non-null,
	/// because its position is read first. When mounted, only the mount skill in slot 3 is tried,
	/// and only if Skill[6] has an id with loadable data. On foot, slots 0 to 2 are tried in order.
	/// </summary>
	public bool OnAutoSkill(Human enemy)
	{
		Vector3 vEnemyPos = Vector3.zero;
		vEnemyPos = enemy.anim[0].transform.position - myChar.transform.position;
		vEnemyPos.y = 0;

		// Bow Skill
		if (myChar.myMount != null)
		{
			if (MainController.curTime > fSkillStartTime[3] + myChar.fTermSkillCool[3])
			{
				stSkillData tempSkillData;

				if (myChar.stCharData.Skill[6].nId > 0)
				{
					if (DataManager.GetSkillData(myChar.stCharData.Skill[6].nId, out tempSkillData))
					{
						OnPressSkill4(null, true);
						return true;
					}
				}
			}
		}
		else
		{
			for (int i = 0; i < 3; ++i)
			{
				// A slot is ready only when the current time is strictly past its start time plus
				// its cooldown. A skill started at 10.0 with a 5-second cooldown first qualifies
				// above 15.0. The slot also needs a skill id and a zero fSkillDistance.
				if (MainController.curTime > fSkillStartTime[i] + myChar.fTermSkillCool[i] && myChar.stCharData.Skill[i].nId > 0 && fSkillDistance[i] == 0f)
				{
					stSkillData tempSkillData;

					// If the skill data cannot be loaded, the range check is skipped and the skill
					// still fires. If the data loads and the enemy is out of its nAttackDistance,
					// the next slot is tried.
					if (DataManager.GetSkillData(myChar.stCharData.Skill[i].nId, out tempSkillData))
					{
						float distMobnMe = vEnemyPos.magnitude;
						if (distMobnMe > tempSkillData.nAttackDistance)
						{
							continue;
						}
					}

					if (i == 0)
					{
						OnPressSkill1(null, true);
						return true;
					}
					else if (i == 1)
					{
						OnPressSkill2(null, true);
						return true;
					}
					else if (i == 2)
					{
						OnPressSkill3(null, true);
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Characters using a staff or sniping weapon, and mounted characters, never dash. For everyone
	/// else, a successful dash uses up the press. Chained combo steps need
	/// canNextAttackByInputManager, so a press outside that window does nothing, and so does a
	/// press in any state not listed below.
	/// </summary>
	public void OnPressCommonAttack()
	{
		if (!IsPossibleButtonClick(-1))
			return;

		if (CheckMount() == true)
			return;

		// 기본 공격 ( 나에게서 적 방향으로 이동 징검다리 공격 )
		if (DataManager.WEAPON_STAFF != myChar.weapon
			&& DataManager.WEAPON_SNIPING != myChar.weapon && myChar.myMount == null)
		{
			if (DashAttack())
			{
				return;
			}
		}


		int nState = myChar.GetAniState();

		// 무기 시전 상태 (Idle/Walk/Run + 무기 시전 중 => 기본 공격)
		if (nState == Attacker.STATE_NAME_READY)
		{
			myChar.SetAttack(1, 0);
		}

		// 무기 1단 시전 (무기 시전 중 => 다음 연계 공격)
		else if (nState == Attacker.STATE_NAME_ATTACK1 && myChar.canNextAttackByInputManager == true)
		{
			myChar.SetAttack(2, 0);
		}

		// 무기 2단 시전 (무기 시전 중 => 다음 연계 공격)
		else if (nState == Attacker.STATE_NAME_ATTACK2 && myChar.canNextAttackByInputManager == true)
		{
			myChar.SetAttack(3, 0);
		}

		// 무기 3번째 콤보 시전 (무기 시전 중 => 다음 연계 공격)
		else if (nState == Attacker.STATE_NAME_ATTACK3 && myChar.canNextAttackByInputManager == true)
		{
			myChar.SetAttack(4, 0);
		}

		// 무기 4번째 콤보 시전 (무기 시전 중 => 다음 연계 공격)
		else if (nState == Attacker.STATE_NAME_ATTACK4 && myChar.canNextAttackByInputManager == true)
		{
			// Only the step from ATTACK4 to ATTACK5 switches the attack type to 1. ATTACK3_1 and
			// ATTACK5_1 set it back to 0 and restart at step 1.
			myChar.SetAniAttackType(1);
			myChar.SetAttack(5, 0);
		}

		// 무기 6번째 콤보 시전 (무기 시전 중 => 다음 연계 공격)
		else if (nState == Attacker.STATE_NAME_ATTACK6 && myChar.canNextAttackByInputManager == true)
		{
			myChar.SetAttack(6, 0);
		}

		// 무기 7번째 콤보 시전 (무기 시전 중 => 다음 연계 공격)
		else if (nState == Attacker.STATE_NAME_ATTACK7 && myChar.canNextAttackByInputManager == true)
		{
			myChar.SetAttack(7, 0);
		}

		// 무기 8번째 콤보 시전 (무기 시전 중 => 다음 연계 공격)
		else if (nState == Attacker.STATE_NAME_ATTACK8 && myChar.canNextAttackByInputManager == true)
		{
			myChar.SetAttack(8, 0);
		}


		// 기본 시전 4단 시전 (기본 시전 중 => 기본 공격)
		else if (nState == Attacker.STATE_NAME_ATTACK3_1 && myChar.canNextAttackByInputManager == true)
		{
			myChar.SetAniAttackType(0);
			myChar.SetAttack(1, 0);
		}

		// 기본 공격 상태 (기본 공격 중 => 기본 공격)
		else if (nState == Attacker.STATE_NAME_ATTACK5_1 && myChar.canNextAttackByInputManager == true)
		{
			myChar.SetAniAttackType(0);
			myChar.SetAttack(1, 0);
		}
	}

	/// <summary>
	/// fSkillStartTime[0] is stamped after PlaySkill1 has been called, whatever PlaySkill1 did. A
	/// press refused by the button or wound checks leaves the time unchanged, so the cooldown in
	/// OnAutoSkill does not restart.
	/// </summary>
	public void OnPressSkill1(GameObject go, bool p)
	{
		if (!IsPossibleButtonClick(0))
			return;

		if (myChar.IsWound() || myChar.IsDeath())
			return;

		myChar.PlaySkill1();

		fSkillStartTime[0] = MainController.curTime;
		DataManager.DebugLog("tickSkillStart[0] : " + fSkillStartTime[0]);
	}

	public void OnPressSkill2(GameObject go, bool p)
	{
		if (!IsPossibleButtonClick(1))
			return;

		if (myChar.IsWound() || myChar.IsDeath())
			return;

		myChar.PlaySkill2();

		fSkillStartTime[1] = MainController.curTime;
		DataManager.DebugLog("tickSkillStart[1] : " + fSkillStartTime[1]);
	}

	public void OnPressSkill3(GameObject go, bool p)
	{
		if (!IsPossibleButtonClick(2))
			return;

		if (myChar.IsWound() || myChar.IsDeath())
			return;

		myChar.PlaySkill3();

		fSkillStartTime[2] = MainController.curTime;
		DataManager.DebugLog("tickSkillStart[2] : " + fSkillStartTime[2]);
	}

	/// <summary>
	/// Slot 3 plays the mount skill and stamps fSkillStartTime[3], the time OnAutoSkill compares
	/// with the cooldown while the character is mounted.
	/// </summary>
	public void OnPressSkill4(GameObject go, bool p)
	{
		if (!IsPossibleButtonClick(3))
			return;

		if (myChar.IsWound() || myChar.IsDeath())
			return;

		myChar.PlayMountSkill();

		fSkillStartTime[3] = MainController.curTime;
		DataManager.DebugLog("tickSkillStart[3] : " + fSkillStartTime[3]);
	}


	/// <summary>
	/// While mounted, the press dismounts instead of rolling. It releases the mount, applies the
	/// first adjutant's values again when one exists, and refreshes the dominion effect.
	/// </summary>
	public void OnDoubleClickRolling(GameObject go)
	{
		if (!IsPossibleButtonClick(-1))
			return;

		if (myChar.myMount != null)
		{
			myChar.ReleaseMount();
			if (vMyAdjutant[0] != null)
				myChar.SetAdjutantValue(vMyAdjutant[0].GetAdjutant(), true);
			myChar.UpdateAddDominionEffect(true);
			return;
		}

		// 발을 땅에 딛고 있던가 기본 공격 만동적일때만 동작가능
		if (myChar.GetAniState() == Attacker.STATE_NAME_READY ||
			(myChar.IsCommonAttack() && myChar.fStiffenMaintenanceTime == 0f))
		{
			myChar.StartRolling();
		}
	}

	public void OnClickEventPopupClose()
	{
		OnMessageBoxGameOverClose();
	}

	public void OnClickMessageBoxGameOver(GameObject go)
	{
		OnMessageBoxGameOverClose();
	}

	/// <summary>
	/// Mode 3 always quits. In a real-time PVP with status 1 and at least one joined member, the
	/// method sets isBossKillExit and clears isPVP_Retry instead of quitting. Every other case
	/// quits.
	/// </summary>
	public void OnClickMessageBoxGameOverDominion(GameObject objChooseLevel)
	{
		if (nDomGameMode == 3)
		{
			RunQuit();
		}
		else if (PVPRealTime.myPVPStatus == 1 && DataManager.m_v_join_member.Length > 0)
		{
			isBossKillExit = true;
			isPVP_Retry = false;
		}
		else
		{
			RunQuit();
		}
	}

	public void OnClickMessageBoxGameOverRevolt(GameObject channelObj)
	{
		// 결산 하기전, 영토 종료 처리
		MainController.dataMgr.SCV_FinishSuppressRevolt(DataManager.kindomInfo.nDominionconst, 0, FinishSuppressRevoltCallback);
	}

	/// <summary>
	/// On a network error, offers a retry that resends the attacker AI finish with the same
	/// dominion, universe, result and wave, with this method as the callback again, and returns
	/// without showing the result. Only a SUCCESS reply fills dominionResult, and
	/// bIsResultDomination becomes true only when EarnMoney is present.
	/// </summary>
	public void FinishAttackDominionCallback(WWWProxy p)
	{
		bIsResultDomination = false;
		fWarResultCheckTimer = 0f;		// 리부팅 시점을 0초로 잡아주고

		if (p.error != null)
		{
			DataManager.DebugLog("<color=red>FinishAttackDominionCallback : Cannot Connect to Server</color>");

			RetryConnectMessageBox(new EventDelegate(delegate()
			{
				MainController.dataMgr.SCV_FinishDominionAttackerAI(DataManager.kindomInfo.nDominionconst, DataManager.worldObjectList.sDuniverseConst, nOtherDominionNo, nDontAcceptForceAI, FinishAttackDominionCallback);
			}));

			return;
		}

		// A request that is neither failed nor done skips the parsing, but the result scene below
		// still opens.
		if (p.isDone)
		{
			DataManager.DebugLog("FinishAttackDominionCallback : " + p.text);
			JSONNode json = JSON.Parse(p.text);

			int nValue = json["result"].AsInt;
			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE eResult = (E_ERROR_TYPE)nValue;

			if (eResult == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode nodeDataMain = json["data"];

				if (nodeDataMain != null)
				{
					// 영토 획득 머니
					if (nodeDataMain["EarnMoney"] != null)
					{
						// int.Parse throws on a value that is not an integer, which would stop the
						// rest of this callback, the result scene included.
						dominionResult.issueMoney = int.Parse(nodeDataMain["EarnMoney"]);
						bIsResultDomination = true;
					}

					// 영토전에서 획득한 머니
					if (nodeDataMain["getMoney"] != null)
					{
						dominionResult.getMoney = int.Parse(nodeDataMain["getMoney"]);
					}

					// 내 영토 정복 수
					if (nodeDataMain["conquerCount"] != null)
					{
						dominionResult.conquerCount = int.Parse(nodeDataMain["conquerCount"]);
					}

					// 쟁탈전에서 획득한 명성
					if (nodeDataMain["attackScore"] != null)
					{
						dominionResult.conquerScore = int.Parse(nodeDataMain["attackScore"]);
					}

					DataManager.heroCharacterInfo.nMoney += dominionResult.issueMoney;
				}
			}
		}

		DominionResultScene(nOtherDominionNo);

		DataManager.DebugLog("DominionLootingScene.lootingDominionInfo.account = " + DominionLootingScene.lootingDominionInfo.account);

		// 결산 완료 호출 후, 대화창에 데이터 보냄
		if (!string.IsNullOrEmpty(DominionLootingScene.lootingDominionInfo.account))
		{
			// 승리/패배 시 적용되는 갱신 Notice
			MainController.dataMgr.CHAT_RefreshDominion(DominionLootingScene.lootingDominionInfo.account, bIsResultDomination);

			// 침략자 승리 했을 때, 퇴장 Notice 보냄
			if (!bIsResultDomination)
				MainController.dataMgr.CHAT_NoticeDominionWar(DominionLootingScene.lootingDominionInfo.account, "Quit Game");

			// 승리 메시지
			if (bIsResultDomination)
				InvasionManager.instance.AddMessage(InvasionManager.stMessage.EMessgeType.MYWIN, null, null, null, null);

			// The looting account is cleared after the chat refresh and notices are sent, so a
			// later result does not send them again.
			DominionLootingScene.lootingDominionInfo.account = string.Empty;
		}

		isSetChangedOption = true;

		if (nDomGameMode == 4)
		{
			// 갱신을 위해 선언
			SelectDominionScene3D.bLoadInvasionDatas = true;
		}
	}

	/// <summary>
	/// Follows the same flow as FinishAttackDominionCallback and retries with itself as the
	/// callback. It sends no "Quit Game" notice when bIsResultDomination is false.
	/// </summary>
	public void FinishAttackDominionAttackerCallback(WWWProxy p)
	{
		bIsResultDomination = false;
		fWarResultCheckTimer = 0f;

		if (p.error != null)
		{
			DataManager.DebugLog("<color=red>FinishAttackDominionAttackerCallback : Cannot Connect to Server</color>");

			RetryConnectMessageBox(new EventDelegate(delegate()
			{
				MainController.dataMgr.SCV_FinishDominionAttackerAI(DataManager.kindomInfo.nDominionconst, DataManager.worldObjectList.sDuniverseConst, nOtherDominionNo, nDontAcceptForceAI, FinishAttackDominionAttackerCallback);
			}));

			return;
		}

		if (p.isDone)
		{
			DataManager.DebugLog("FinishAttackDominionAttackerCallback : " + p.text);
			JSONNode json = JSON.Parse(p.text);

			int nValue = json["result"].AsInt;
			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE eResult = (E_ERROR_TYPE)nValue;

			if (eResult == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode nodeDataMain = json["data"];

				if (nodeDataMain != null)
				{
					// 영토 획득 머니
					if (nodeDataMain["EarnMoney"] != null)
					{
						dominionResult.issueMoney = int.Parse(nodeDataMain["EarnMoney"]);
						bIsResultDomination = true;
					}

					// 영토전에서 획득한 머니
					if (nodeDataMain["getMoney"] != null)
					{
						dominionResult.getMoney = int.Parse(nodeDataMain["getMoney"]);
					}

					// 내 영토 정복 수
					if (nodeDataMain["conquerCount"] != null)
					{
						dominionResult.conquerCount = int.Parse(nodeDataMain["conquerCount"]);
					}

					// 쟁탈전에서 획득한 명성
					if (nodeDataMain["attackScore"] != null)
					{
						dominionResult.conquerScore = int.Parse(nodeDataMain["attackScore"]);
					}

					DataManager.heroCharacterInfo.nMoney += dominionResult.issueMoney;
				}
			}
		}

		DominionResultScene(nOtherDominionNo);

		DataManager.DebugLog("DominionLootingScene.lootingDominionInfo.account = " + DominionLootingScene.lootingDominionInfo.account);

		// 결산 완료 호출 후, 대화창에 데이터 보냄
		if (!string.IsNullOrEmpty(DominionLootingScene.lootingDominionInfo.account))
		{
			// 승리 시 적용되는 갱신 Notice
			MainController.dataMgr.CHAT_RefreshDominion(DominionLootingScene.lootingDominionInfo.account, bIsResultDomination);

			// 승리 메시지
			if (bIsResultDomination)
				InvasionManager.instance.AddMessage(InvasionManager.stMessage.EMessgeType.MYWIN, null, null, null, null);

			DominionLootingScene.lootingDominionInfo.account = string.Empty;
		}

		isSetChangedOption = true;

		if (nDomGameMode == 4)
		{
			// 갱신을 위해 선언
			SelectDominionScene3D.bLoadInvasionDatas = true;
		}
	}

	public void FinishAttackDominionDefencerCallback(WWWProxy p)
	{
		// Cleared on every reply, an error reply included.
		isCallResultWebService = false;

		bIsResultDomination = false;
		fWarResultCheckTimer = 0f;		// 리부팅 시점을 0초로 잡아주고

		if (p.error != null)
		{
			DataManager.DebugLog("<color=red>FinishAttackDominionDefencerCallback : Cannot Connect to Server</color>");

			// The dominion and account are read into locals before the retry is built, so every
			// retry sends these same values. The invader's account is used, or the owner's account
			// when no invader is recorded.
			string strDominionNo = DataManager.heroCharacterInfo.kindomInfo.nDominionconst;
			string strAccount = InvasionManager.instance.invaderAccount;
			if (string.IsNullOrEmpty(strAccount))
				strAccount = DataManager.heroCharacterInfo.kindomInfo.strOwnerUID;

			RetryConnectMessageBox(new EventDelegate(delegate()
			{
				MainController.dataMgr.SCV_FinishDominionDefencerAI(strDominionNo, strAccount, nOtherDominionNo, nDontAcceptForceAI, FinishAttackDominionDefencerCallback);
			}));

			return;
		}

		if (p.isDone)
		{
			DataManager.DebugLog("FinishAttackDominionDefencerCallback : " + p.text);
			JSONNode json = JSON.Parse(p.text);

			int nValue = json["result"].AsInt;
			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE eResult = (E_ERROR_TYPE)nValue;

			if (eResult == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode nodeDataMain = json["data"];

				if (nodeDataMain != null)
				{
					// 영토 획득 머니
					if (nodeDataMain["EarnMoney"] != null)
					{
						dominionResult.issueMoney = int.Parse(nodeDataMain["EarnMoney"]);
						bIsResultDomination = true;
					}

					// 영토전에서 획득한 머니
					if (nodeDataMain["getMoney"] != null)
					{
						dominionResult.getMoney = int.Parse(nodeDataMain["getMoney"]);
					}

					// 내 영토 정복 수
					if (nodeDataMain["conquerCount"] != null)
					{
						dominionResult.conquerCount = int.Parse(nodeDataMain["conquerCount"]);
					}

					// 쟁탈전에서 획득한 명성
					if (nodeDataMain["attackScore"] != null)
					{
						dominionResult.conquerScore = int.Parse(nodeDataMain["attackScore"]);
					}

					DataManager.heroCharacterInfo.nMoney += dominionResult.issueMoney;
				}
			}
		}

		DominionResultScene(nOtherDominionNo);

		SelectDominionScene3D.bInvasionScene = true;

		// The win flag is overwritten here from isWinner, so in this callback EarnMoney affects
		// only dominionResult and the hero's money.
		if (isWinner)
		{
			bIsResultDomination = true;		// WIN or LOSE 뿐임..;
			InvasionManager.instance.AddMessage(InvasionManager.stMessage.EMessgeType.DEFENCER_AI_WIN, null, null, null, null);
		}
		else
		{
			bIsResultDomination = false;
			InvasionManager.instance.AddMessage(InvasionManager.stMessage.EMessgeType.DEFENCER_AI_LOSE, null, null, null, null);
		}

		DominionLootingScene.lootingDominionInfo.account = string.Empty;
		isSetChangedOption = true;

		if (nDomGameMode == 4)
		{
			// 갱신을 위해 선언
			SelectDominionScene3D.bLoadInvasionDatas = true;
		}

		// EndInvasion is reached only after a reply. An error returns earlier and leaves the
		// invasion open until a retry gets through.
		InvasionManager.instance.EndInvasion();
	}
}
