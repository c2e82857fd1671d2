/*
 * Plays the equipment fusion animation and reports the fused item back to the caller.
 * SetFusionInfo must run before Start, because it builds the main card, its white and back
 * overlays, and the material cards that Start animates. After that, tween completion callbacks
 * drive the sequence in order: background fade, card spin, white flash, result card, then the
 * result button. SetFusionResult must supply the fused item before the white flash finishes, since
 * fusionResult.id is read from then on. Clicking the result button deducts the fusion price
 * outside certain tutorial steps and passes fusionResult to the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGUIFusionAdjutantEquipItem : MonoBehaviour
{
	/// <summary>
	/// Receives the fused item when the result button is clicked.
	/// </summary>
	public delegate void OnFusionResult(stAdjutantEquipItem a_fusionResult);

	/// <summary>
	/// Duration of the timer tween started in OnFinished03_CardWhite, which then calls
	/// OnFinished04_Grade.
	/// </summary>
	public float				delayLastFX = 1.0f;		//연출 딜레이.

	public GameObject			adjutantEquipItemPrefab;
	public GameObject			myCardPlace;
	public GameObject			materialCardPlace;

	public GameObject			cardWhitePrefab;
	public GameObject			cardBackPrefab;

	public Transform			cameraBack;					//다른 이펙트들이 깔리는 카메라.
	public UITexture			bgTexture;

	public UIButton				resultButton;

	protected NGUISelectAdjutantEquipItem myCard;			//내 카드.
	protected NGUISelectAdjutantEquipItem[] materialCards;	//재료 카드들.

	protected UITexture			cardWhite;
	protected UITexture			cardBack;

	protected stAdjutantEquipItem myAdjutantEquipItem;			//합성할 대상 정보.
	protected List<stAdjutantEquipItem> materialAdjutantEquipItems;	//재료 장비들 정보.

	protected stAdjutantEquipItem fusionResult;					//합성된 대상 정보.
	protected OnFusionResult onFusionResult;					//합성 완료 후 동작.

	public string	attachedCardEffect;

	public string[]	effect;							//아이콘 떠있는 이펙트.
	public string[]	resultEffect;					//결과에서 - 연속해서 나오는 이펙트.
	public string	failedEffect;					//실패했을때.
	public string	glowEffect;

	/// <summary>
	/// Keeps the gold-result chat broadcast to one per instance, even if OnFinished05_Result runs
	/// again.
	/// </summary>
	protected bool resultShowd = false;				//채팅등록은 한번만 하자.

	//====================
	public static	bool	isGoldSlot1 = false;		//재료 장비1 이 골드등급.
	/// <summary>
	/// These static flags are shared by every instance and are only read and cleared in
	/// OnFinished05_Result, where they pick the chat slot number.
	/// </summary>
	public static	bool	isGoldSlot2 = false;		//재료 장비2 이 골드등급.
	//====================

	private const int		UnitLRMNumberPos = 3;

	private const int		CrystalPenaltyRate0 = 0;
	private const int		CrystalPenaltyRate1 = 1;
	private const int		CrystalPenaltyRate2 = 2;
	private const int		BetterThanOriginal0 = 0;
	private const int		BetterThanOriginal1 = 1;
	private const int		BetterThanOriginal2 = 2;
	private const int		CrystalPenaltyRate3 = 3;

	/// <summary>
	/// card_rotate_time starts at 0.5 s and shrinks by 0.0333 on each half-turn in
	/// OnFinished02_CardRot, so the spin speeds up.
	/// </summary>
	int						card_rotate_num = 0;
	int						mergeGrade = 0;
	float					card_rotate_time = 0.5f;

	//====================
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		resultButton.gameObject.SetActive(false);
	}

	void Start()
	{
		resultButton.gameObject.SetActive(false);

		// Alpha is set to 0 at once, and the 1.5 s fade to 1 reuses the same tween, so bg_ta
		// carries the finish callback that starts the sequence.
		TweenAlpha bg_ta = TweenAlpha.Begin(bgTexture.gameObject, 0.0f, 0.0f);
		TweenAlpha.Begin(bgTexture.gameObject, 1.5f, 1.0f);
		EventDelegate callback_card01 = new EventDelegate(this, "OnFinished01_BGFadeIn");
		callback_card01.oneShot = true;
		bg_ta.AddOnFinished(callback_card01);
		bg_ta.method = UITweener.Method.easeInOutSine;

		//====================
		TweenPosition tp = TweenPosition.Begin(myCard.gameObject, 0.0f, new Vector3(-300, 0, 0));
		
		tp = TweenPosition.Begin(myCard.gameObject, 1.5f, new Vector3(0, 0, 0));
		tp.method = UITweener.Method.Linear;

		myCard.transform.localScale = new Vector3(2,2,1);
		//====================
		for (int i = 0; i < materialCards.Length; ++i)
		{
			// Each material card starts further right (300, 350, 400…) and is staggered by 0.25 s,
			// so the cards arrive one after another while fading out.
			tp = TweenPosition.Begin(materialCards[i].gameObject, 0.0f, new Vector3(300.0f + i * 50, 0, 0));
			
			tp = TweenPosition.Begin(materialCards[i].gameObject, 2.0f, new Vector3(0, 0, 0));
			tp.method = UITweener.Method.easeInOutExpo;
			tp.delay = 0.25f * i;

			TweenAlpha ta = TweenAlpha.Begin(materialCards[i].gameObject, 1.25f, 0);
			ta.method = UITweener.Method.easeInExpo;
			ta.delay = 0.25f * i;

			materialCards[i].transform.localScale = new Vector3(2,2,1);
		}
		//====================
		GameObject effObj = NGUITools.AddChild(cameraBack.gameObject, MainController.dataMgr.LoadFXObj(effect[0]));
		NGUIRenderQueueModifier rqMod = effObj.AddComponent<NGUIRenderQueueModifier>() as NGUIRenderQueueModifier;
		// The back effect is layered against the last material card, or against the main card when
		// there are no materials.
		UIWidget uiTarget = myCard.cardBack;
		if(materialCards.Length > 0)
			uiTarget = materialCards[materialCards.Length -1].cardBack;
		
		rqMod.m_target = uiTarget;
		rqMod.m_type = NGUIRenderQueueModifier.RenderType.BACK;
		//====================
		if(null != MainController.Instance)
			MainController.soundMgr.PlaySoundInResource("FX/UI/Adjutant_Gradeup");
	}

	public void SetFusionResult( stAdjutantEquipItem val )
	{
		fusionResult	= val;
	}

	//BackGround Fadein.
	void OnFinished01_BGFadeIn()
	{
		//====================
		//이펙트.
		GameObject workerObj = NGUITools.AddChild(NGUITools.GetUIRoot(myCard.transform).gameObject, MainController.dataMgr.LoadFXObj(effect[1]));	// 카드 이펙트.
		// The effect is parented to the UI root, so it is placed at the card's local position
		// rather than following the card.
		workerObj.transform.localPosition = myCard.transform.localPosition;
		//====================
		for(int i = 0; i < materialCards.Length; ++i)
		{
			// The material cards have faded out by now and are deactivated.
			NGUITools.SetActive(materialCards[i].gameObject, false);
		}
		//====================

		TweenAlpha ta = TweenAlpha.Begin(cardWhite.gameObject, 0.0f, 0);
		// The white overlay brightens over 5 s, and its end triggers OnFinished03_CardWhite while
		// the spin keeps running.
		UITweener tp1 = TweenAlpha.Begin(cardWhite.gameObject, 5.0f, 1.0f);
		tp1.style = UITweener.Style.Once;
		tp1.method = UITweener.Method.easeInSine;
		EventDelegate callback_card03 = new EventDelegate(this, "OnFinished03_CardWhite");
		callback_card03.oneShot = true;
		tp1.AddOnFinished(callback_card03);
		//====================

		OnFinished02_CardRot();
	}


	//merge 이펙트.
	void OnFinished02_CardRot()
	{
		// Each call starts one 180° half-turn of the card. From 0.5, the time reaches 0.1004 after
		// 12 calls. On the 13th call it is 0.0671, so it is clamped to 0.1 and becomes an endless
		// Loop with no further callback.
		card_rotate_num++;
		card_rotate_time -= 0.0333f;

		Quaternion rot = Quaternion.Euler(0.0f, 180.0f, 0.0f);

		UITweener tp = null;
		if(card_rotate_time < 0.1f)
		{
			card_rotate_time = 0.1f;

			tp = TweenRotation.BeginBy(myCard.gameObject, card_rotate_time, rot);
			tp.style = UITweener.Style.Loop;
			tp.method = UITweener.Method.Linear;
		}
		else
		{
			// Until then, each Once half-turn chains back into this method when it finishes.
			tp = TweenRotation.BeginBy(myCard.gameObject, card_rotate_time, rot);
			tp.style = UITweener.Style.Once;
			tp.method = UITweener.Method.Linear;
			EventDelegate callback_card02 = new EventDelegate(this, "OnFinished02_CardRot");
			callback_card02.oneShot = true;
			tp.AddOnFinished(callback_card02);
		}
	}

	//Card WhiteFX.
	void OnFinished03_CardWhite()
	{
		//====================
		UITweener tp = TweenRotation.Begin(myCard.gameObject, 0.0f, Quaternion.Euler(0.0f, 0.0f, 0.0f));
		// The rotation tween is reused with a zero-length target of no rotation and style Once,
		// which ends the looping spin and squares the card.
		tp.style = UITweener.Style.Once;
		tp.method = UITweener.Method.Linear;
		//====================
		TweenAlpha.Begin(cardWhite.gameObject, 1.0f, 0.0f);
		//====================
		tp = TweenAlpha.Begin(cardWhite.gameObject, 1.5f, 0.0f);
		tp.style = UITweener.Style.Once;
		tp.method = UITweener.Method.easeOutSine;
		EventDelegate callback_card05 = new EventDelegate(this, "OnFinished05_Result");
		callback_card05.oneShot = true;
		tp.AddOnFinished(callback_card05);
		//====================

		tp = TweenTransform.Begin(cardWhite.gameObject, delayLastFX, cardWhite.transform);
		tp.style = UITweener.Style.Once;
		tp.method = UITweener.Method.Linear;

		EventDelegate callback_card04 = new EventDelegate(this, "OnFinished04_Grade");
		callback_card04.oneShot = true;
		tp.AddOnFinished(callback_card04);

		stAdjutantItem tmpAInfo;
		if(DataManager.GetAdjutantItem(fusionResult.id, out tmpAInfo))
		{
			// The main card switches to showing the fused item while the white flash covers it.
			myCard.SetAdjutantEquipItem(fusionResult, NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM, null, null);

			// The item's default grade is clamped to 0..3. If the lookup fails, mergeGrade keeps
			// its previous value (0 at first).
			mergeGrade = tmpAInfo.grade_default;

			if(mergeGrade < 0)
			{
				mergeGrade = 0;
			}
			if(mergeGrade >= CrystalPenaltyRate3)
			{
				mergeGrade = CrystalPenaltyRate3;
			}
		}

		if(mergeGrade >= 0)
		{
			GameObject go = NGUITools.AddChild(NGUITools.GetUIRoot(myCard.transform).gameObject, MainController.dataMgr.LoadFXObj(effect[2]));	// 카드 이펙트.
			go.transform.localPosition = myCard.transform.localPosition;
		}
	}

	void OnFinished04_Grade()
	{
	}

	void OnFinished05_Result()
	{
		resultButton.gameObject.SetActive(true);

		// A fresh card for the fused item takes the main card's position, rotation and scale, and
		// the main card is hidden.
		NGUISelectAdjutantEquipItem adjutantEquipItem = NGUITools.AddChild(NGUITools.GetUIRoot(myCard.transform).gameObject, adjutantEquipItemPrefab).GetComponent<NGUISelectAdjutantEquipItem>();
		adjutantEquipItem.SetAdjutantEquipItem(fusionResult, NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM, null, null);
		UIPanel		up		= adjutantEquipItem.gameObject.AddComponent<UIPanel>();
		up.depth	= 45;
		adjutantEquipItem.transform.localPosition	= myCard.transform.localPosition;
		adjutantEquipItem.transform.localRotation	= myCard.transform.localRotation;
		adjutantEquipItem.transform.localScale		= myCard.transform.localScale;

		NGUITools.SetActive(myCard.gameObject, false);

		stAdjutantItem resultA;
		if(!Singleton<TutorialUIManager>.Instance.IsTutorial()
			&& DataManager.GetAdjutantItem(fusionResult.id, out resultA)
			&& resultA.grade_default >= DataManager.cAdjutantEquipMergeGradeGold)
		{
			// Slot is 1 by default, 2 if isGoldSlot1 is set and 3 if isGoldSlot2 is set, so slot 2
			// wins when both are set. For example, id 1203 with isGoldSlot2 set broadcasts
			// "GAIN-<userName>/1203/3".
			int slot = 1;

			if( NGUIFusionAdjutantEquipItem.isGoldSlot1 == true )
				slot = 2;

			if( NGUIFusionAdjutantEquipItem.isGoldSlot2 == true )
				slot = 3;
			
			string chattingDesc = "GAIN-" + DataManager.GetUserData().userName + "/" + fusionResult.id + "/" +slot;
			if(!resultShowd)
			{
				resultShowd = true;
				MainController.dataMgr.CHAT_BroadCast( chattingDesc );
			}
			
			NGUIFusionAdjutantEquipItem.isGoldSlot1 = false;
			NGUIFusionAdjutantEquipItem.isGoldSlot2 = false;
		}
	}		


	//====================
	public void SetFusionInfo( stAdjutantEquipItem a_myItemInfo, List<stAdjutantEquipItem> a_materialItemInfos, OnFusionResult a_resultFunc)
	{
		/// 중복해서 한번 더 SetFusionInfo가 호출될수 있으니 검사.
		myAdjutantEquipItem = a_myItemInfo;
		// The materials list is copied, so later changes to the caller's list do not affect this
		// screen.
		materialAdjutantEquipItems = new List<stAdjutantEquipItem>(a_materialItemInfos);
		onFusionResult = a_resultFunc;

		// Rebuilds the main card when this method is called again.
		if(myCard != null)
		{
			NGUITools.DestroyImmediate(myCard.gameObject);
			myCard = null;
		}
		myCard = NGUITools.AddChild(myCardPlace.gameObject, adjutantEquipItemPrefab).GetComponent<NGUISelectAdjutantEquipItem>();
		myCard.SetAdjutantEquipItem(a_myItemInfo, NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM, null, null);
		UIPanel		up		= myCard.gameObject.AddComponent<UIPanel>();
		up.depth	= 45;

		// Both overlays are children of the main card's cardBack widget, so they turn with the
		// card. The white overlay is sized to match that widget.
		cardWhite = NGUITools.AddChild(myCard.cardBack.gameObject, cardWhitePrefab).GetComponent<UITexture>();
		cardBack = NGUITools.AddChild(myCard.cardBack.gameObject, cardBackPrefab).GetComponent<UITexture>();

		cardWhite.width = myCard.cardBack.width;
		cardWhite.height = myCard.cardBack.height;

		Texture2D tx2D = MainController.dataMgr.LoadItemImages("ItemPanel_Empty");
		if(tx2D)
		{
			cardWhite.mainTexture = tx2D;
		}

		stAdjutantItem tmpAInfo;
		if(DataManager.GetAdjutantItem(a_myItemInfo.id, out tmpAInfo))
		{
			// Items below the gold grade get the silver back, others the gold back.
			if(tmpAInfo.grade_default < DataManager.cAdjutantEquipMergeGradeGold)
			{
				cardBack.mainTexture = Resources.Load("Images/UI/CharCard/UI_CharCard_Silver") as Texture2D;
			}
			else
			{
				cardBack.mainTexture = Resources.Load("Images/UI/CharCard/UI_CharCard_Gold") as Texture2D;
			}
			// The back is turned 180° on Y, so it faces the viewer only when the card is
			// half-turned during the spin.
			cardBack.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
		}

		materialCards = new NGUISelectAdjutantEquipItem[materialAdjutantEquipItems.Count];
		for(int i=0;i < materialAdjutantEquipItems.Count; ++i)
		{
			materialCards[i] = NGUITools.AddChild(materialCardPlace.gameObject, adjutantEquipItemPrefab).GetComponent<NGUISelectAdjutantEquipItem>();
			materialCards[i].SetAdjutantEquipItem(materialAdjutantEquipItems[i], NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM, null, null);
			up		= materialCards[i].gameObject.AddComponent<UIPanel>();
			// Panel depths 44, 43, … keep earlier material cards above later ones, and all of them
			// below the main card at 45.
			up.depth	= 44 - i;
		}
	}
	//====================

	//돌아가기.
	public void OnClickResultButton()
	{
		stAdjutantItem baseAItem;
		// Outside tutorial steps 7-4 to 7-6, the fusion price for the result item is subtracted
		// from the locally held money and the money display is refreshed.
		if(!Singleton<TutorialUIManager>.Instance.IsTutorial(7, 4) &&
			!Singleton<TutorialUIManager>.Instance.IsTutorial(7, 5) &&
			!Singleton<TutorialUIManager>.Instance.IsTutorial(7, 6) &&
			DataManager.GetAdjutantItem(fusionResult.id, out baseAItem))
		{
			int fustionPrice = 0;
			InventoryScene.GetAdjutantEquipItemFusionExpense(baseAItem, out fustionPrice);
			DataManager.GetUserData().userMoney -= fustionPrice;	/// 돈 갱신.
			MainController.dataMgr.RefreshUserMoney();
		}

		// The callback gets fusionResult even when the price step was skipped.
		if(onFusionResult != null)
		{
			onFusionResult(fusionResult);	
		}
	}
}
