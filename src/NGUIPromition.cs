/*
 * Plays an equipment promotion animation, then shows the buttons that report the player's choice
 * back to the caller. SetInfo stores the before and after items and the callbacks, and shows the
 * before item. It also places one gem icon per resolvable socket gem, spread evenly on a circle,
 * each with a trail effect. Update spins the icons while shrinking the circle, with both steps
 * growing exponentially over time. Once the radius passes zero, it swaps in the result item,
 * spawns front, back and grade effects, shows the buttons and stops. Retry and disassembly first
 * go through a yes/no message box, then call the stored delegates.
 */
using UnityEngine;

public class NGUIPromition : MonoBehaviour
{
	private const int INDEX_UI		= 0;
	private const int INDEX_BACK_FX	= 1;
	private const int INDEX_FRONT_FX= 2;
	private const int INDEX_COUNT	= 3;

	/// <summary>
	/// 승급에서 재시도 버튼을 눌렀을때 콜벡이다 
	/// </summary>
	public delegate void OnClickPromotionRetry(stItem item);

	/// <summary>
	/// 승급에서 승급 버튼을 눌렀을때 콜벡이다 
	/// </summary>
	public delegate void OnClickPromotionConfirm();

	/// <summary>
	/// 승급 재료로 쓰인 이전 아이템을 사용자가 직접 분해했을때 콜벡이다 
	/// </summary>
	public delegate void OnClickPromotionOldItemDesassemble(stItem item);

	/// <summary>
	/// Also gates the retry button: Update shows that button only when this is set.
	/// </summary>
	public OnClickPromotionRetry 					onClickPromotionRetry = null;
	public OnClickPromotionConfirm 					onClickPromotionConfirm = null;
	/// <summary>
	/// Reuses the parameterless confirm delegate type; OnClickConfirm calls this instead of
	/// onClickPromotionConfirm when bOldEquip is set.
	/// </summary>
	public OnClickPromotionConfirm 					onClickPromotionOldItemEquip = null;
	/// <summary>
	/// Also gates the disassemble button: Update shows that button only when this is set.
	/// </summary>
	public OnClickPromotionOldItemDesassemble 		onClickPromotionOldItemDesassemble = null;

	public NGUIInvenEquipmentItem	currentEuqipmentItem = null;
	public NGUIInvenEquipmentItem	resultEquipmentItem = null;

	/// <summary>
	/// Indexed by socket: SetInfo writes the icon of item.arrGemID[socket] into the same index, so
	/// this needs at least as many entries as the gem array.
	/// </summary>
	public UITexture[]	gemMaterialTexture;
	public UIButton		confirmButton = null;
	public UIButton		retryButton = null;
	public UIButton		desassembleButton = null;
	public GameObject	backPlace = null;
	public UITexture	bgTexture = null;
	public UIGrid		buttonGrid = null;
	public string[]		frontEffect = null;
	public string[]		backEffect = null;
	public string		trailEffect = null;
	public string[]		resultEffect = null;
	public UIRoot		uiRoot = null;

	/// <summary>
	/// Starting circle radius in local UI units; SetInfo resets innerRadius to it on every call.
	/// </summary>
	public float 	beginRadius = 500f;
	public float 	rotationSpeed = 2f;
	public float 	radiusSpeed = 50f;
	/// <summary>
	/// Base of the exponential speed-up: the angle and radius steps are multiplied by
	/// radiusAccel^elapsedTime, so with 2 they are 8 times their starting size after 3 seconds.
	/// </summary>
	public float 	radiusAccel = 2f;
	
	protected int 		materialGemNum = 0;
	/// <summary>
	/// Current angle in radians of each orbiting gem icon, one entry per counted gem.
	/// </summary>
	protected float[]	randomPosition = null;
	/// <summary>
	/// Set once the animation ends; Update returns at once while it is true, and SetInfo clears it
	/// to start over.
	/// </summary>
	protected bool		bWillLeaveThis = false;

	// 바뀔때 0에서 한없이 멀어진다 
	protected float 	innerRadius = 0f;
	
	/// <summary>
	/// One trail per counted gem, parented to that gem's icon so it follows the orbit.
	/// </summary>
	private GameObject[]	effectTrail = null;
	private GameObject[] 	effectUpgrade = null;
	private GameObject[] 	effectUpgradeBack = null;
	private GameObject		effectGrade = null;
	
	private float			elapsedTime = 0f;
	// ------------------------------------------------
	// 개발용 : 개발중에 단독으로 테스트할때만 필요하다. 
	private bool			debugMode = false;

	// ------------------------------------------------
	// 이전 아이템 목록을 위해 이전 상황을 저장해두는 부분 

	// 승급 테스트를 위한 cheet. 
	public stItem		item = null;
	public stItemList	itemList;

	public stItem		targetItem = null;
	public stItem		itemCurrent { get { return item; } }
	public stItem		itemNext { get { return targetItem; } }

	// 이전 장비인가?
	// 상황에 따라 버튼모습이 변하고 처리도 달라진다. 
	private bool		bOldEquip = false;
	
	// -------------------------------------
	// 등급업했을때 붙이는 표식 
	private int 		newGrade = 0;
	// -------------------------------------

	void Awake()
	{
		// Asks every component on this object and its children to refresh localized text; objects
		// without a receiver are skipped.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	// Use this for initialization
	void Start () 
	{
		// With no target item set, Start builds its own source and target items and calls SetInfo
		// with no callbacks. It also sets debugMode, so retry replays the animation locally.
		if(targetItem == null)
		{
			debugMode = true;
			DataManager tempDM = new DataManager();
			tempDM.ReadStringTable(false);
			tempDM.ReadItemListTable(false);
			item = new stItem();
			item.nItemID = 101001;
			item.idx = 1;
			item.arrGemID[0] = 200001;
			item.arrGemID[1] = 200002;
			item.arrGemID[2] = 200002;
			item.arrGemID[3] = 200007;
			item.arrGemID[4] = 200009;
			item.arrGemID[5] = 200016;
			
			targetItem = new stItem();
			// Random.Range with ints excludes the upper bound, so one of three IDs is picked.
			targetItem.nItemID = Random.Range(101011, 101014);
			targetItem.idx = 1;
			SetInfo(item, targetItem, null, null, bOldEquip,null,null);		// 디버깅용으로 되어있다. 
		}

		// The buttons stay hidden during the animation; Update shows them when it ends.
		confirmButton.gameObject.SetActive(false);
		retryButton.gameObject.SetActive(false);
		desassembleButton.gameObject.SetActive(false);
		
		// The zero-duration call sets the background alpha to 0 at once. The second call reuses
		// the same TweenAlpha component to fade to 1 over one second, so the easing set on btAlpha
		// applies to that fade.
		TweenAlpha btAlpha = TweenAlpha.Begin(bgTexture.gameObject, 0f, 0f);
		TweenAlpha.Begin(bgTexture.gameObject, 1f, 1f);
		btAlpha.method = UITweener.Method.easeInOutSine;

        // The sound plays only when a MainController instance exists.
        if ( MainController.Instance != null )
            MainController.soundMgr.PlaySoundInResource("FX/UI/Item_Mix", 1.0f);
	}

	// 정보를 세팅한다.
	// itemFrom	: idx를 기존 인덱스로 세팅해서 넘어온다. 
	// itemTo	: idx = 0으로 넘어온다. 
	//			  인벤업데이트된 아이템을 실어서 넘어오는 것이 중요하다. 
	public void SetInfo(stItem itemFrom, stItem itemTo, 
				OnClickPromotionConfirm cbOnClickPromotionConfirm, OnClickPromotionRetry cbOnClickPromotionRetry, bool bOldEquip = false, 
				OnClickPromotionOldItemDesassemble cbOnClickPromotionOldItemDesassemble = null, OnClickPromotionConfirm cbOnClickPromotionOldItemEquip = null)
	{
		item = itemFrom;
		targetItem = itemTo;
		
		onClickPromotionRetry = cbOnClickPromotionRetry;
		onClickPromotionConfirm = cbOnClickPromotionConfirm;
		onClickPromotionOldItemDesassemble = cbOnClickPromotionOldItemDesassemble;
		onClickPromotionOldItemEquip = cbOnClickPromotionOldItemEquip;

		this.bOldEquip = bOldEquip;

		// 장비아이템의 종류를 얻어낸다. 
		DataManager.GetItemList(item.nItemID, out itemList);

		bWillLeaveThis = false;			// 이상태에서 아이템 정보를 얻어야 한다. 
		elapsedTime = 0f;
		innerRadius = beginRadius;

		// The target's grade picks the resultEffect entry. A target missing from the item table
		// keeps 0, and the clamp holds it in 0..3, e.g. grade 5 becomes 3.
		newGrade = 0;
		stItemList nextItemList;
		if(DataManager.GetItemList(targetItem.nItemID, out nextItemList))
			newGrade = nextItemList.grade;

		if(newGrade < 0)
			newGrade = 0;
		if(newGrade > 3)
			newGrade = 3;
		
		// The before item is shown now; the result item is filled in but stays hidden until Update
		// ends the animation.
		currentEuqipmentItem.SetItemData(item, true);
		NGUITools.SetActive(currentEuqipmentItem.gameObject, true);
		
		resultEquipmentItem.SetItemData(targetItem, true);
		NGUITools.SetActive(resultEquipmentItem.gameObject, false);
		
		// Counts the sockets whose gem ID resolves in the item table, loading that gem's icon into
		// the texture with the same socket index.
		materialGemNum = 0;
		for(int socket = 0 ; socket < item.arrGemID.Length ; socket++)
		{
			stItemList tempItemList = default(stItemList);
			if(DataManager.GetItemList(item.arrGemID[socket], out tempItemList) == false)
				continue;
			materialGemNum++;
			gemMaterialTexture[socket].mainTexture = MainController.dataMgr.LoadItemImages(tempItemList.strIcon);
		}
		
		// Hides every gem texture first; the next loop turns on only the first materialGemNum of
		// them.
		for(int i = 0 ; i < gemMaterialTexture.Length ; i++)
		{
			gemMaterialTexture[i].gameObject.SetActive(false);
		}
		
		randomPosition = new float[materialGemNum];
		
		effectTrail = new GameObject[materialGemNum];
		
		innerRadius = beginRadius;
		for(int i = 0 ; i < materialGemNum ; i++)
		{
			// Spreads the icons evenly: with 4 gems the angles are π/2, π, 3π/2 and 2π. Sin gives
			// x and cos gives y, so angle 2π sits straight above the centre.
			randomPosition[i] = Mathf.PI * 2.0f * ((float)(i +1) / (float)(materialGemNum));
			
			gemMaterialTexture[i].gameObject.SetActive(true);
			gemMaterialTexture[i].transform.localPosition = new Vector3(Mathf.Sin(randomPosition[i]) * innerRadius, Mathf.Cos(randomPosition[i]) * innerRadius, 0f);
			
			effectTrail[i] = NGUITools.AddChild(gemMaterialTexture[i].gameObject, MainController.dataMgr.LoadFXObj(trailEffect));
		}
	}

	void Update()
	{
		if(bWillLeaveThis == true)
			return;
		
		elapsedTime += Time.deltaTime;
		
		// With the defaults (speed 50, accel 2) at 60 fps, the radius drops about 0.83 per frame
		// at the start and about 3.3 per frame after 2 seconds.
		float tempAngle = Time.deltaTime * rotationSpeed * Mathf.Pow(radiusAccel, elapsedTime);
		innerRadius -= Time.deltaTime * radiusSpeed * Mathf.Pow(radiusAccel, elapsedTime);
		
		// Runs once: reaching the centre swaps to the result item, spawns the effects and sets
		// bWillLeaveThis, so every later frame returns at the top.
		if(innerRadius < 0f && bWillLeaveThis == false)
		{
			innerRadius = 0f;
			NGUITools.SetActive(currentEuqipmentItem.gameObject, false);
			NGUITools.SetActive(resultEquipmentItem.gameObject, true);
			
			effectUpgrade = new GameObject[frontEffect.Length];
			effectUpgradeBack = new GameObject[backEffect.Length];
			
			for(int i = 0 ; i < frontEffect.Length ; i++)
				effectUpgrade[i] = NGUITools.AddChild(resultEquipmentItem.gameObject, MainController.dataMgr.LoadFXObj(frontEffect[i]));
			
			for(int i = 0 ; i < backEffect.Length ; i++)
				effectUpgradeBack[i] = NGUITools.AddChild(backPlace.gameObject, MainController.dataMgr.LoadFXObj(backEffect[i]));

			// The grade effect is parented to the UI root, not the item, and is spawned only if
			// resultEffect has an entry for newGrade.
			if(newGrade < resultEffect.Length)
				effectGrade = NGUITools.AddChild(NGUITools.GetUIRoot(resultEquipmentItem.transform).gameObject, MainController.dataMgr.LoadFXObj(resultEffect[newGrade]));
			
			for(int i = 0 ; i < gemMaterialTexture.Length ; i++)
			{
				NGUITools.SetActive(gemMaterialTexture[i].gameObject, false);
			}
			
			// Confirm always appears. Retry and disassemble appear only when their callbacks were
			// given, and the grid is repositioned after these visibility changes.
			confirmButton.gameObject.SetActive(true);
			if(onClickPromotionRetry != null)
				retryButton.gameObject.SetActive(true);
			if(onClickPromotionOldItemDesassemble != null)
				desassembleButton.gameObject.SetActive(true);
			
			EnableButton(true);
			
			buttonGrid.Reposition();
			
			bWillLeaveThis = true;
		}
		
		// Moves each icon to its advanced angle on the current radius; this also runs on the frame
		// that ends the animation, with radius 0.
		for(int i = 0; i < materialGemNum; i++)
		{
			randomPosition[i] += tempAngle;
			gemMaterialTexture[i].transform.localPosition = new Vector3(Mathf.Sin(randomPosition[i]) * innerRadius, Mathf.Cos(randomPosition[i]) * innerRadius, 0f);
		}
	}

	/// <summary>
	///  승급 버튼을 눌렀을때 
	/// </summary>
	public void OnClickConfirm()
	{
		// Requires onClickPromotionConfirm even for an old item; an old item then calls the equip
		// callback and resets the stored item's Level to 0.
		if(onClickPromotionConfirm != null)
		{
			if(bOldEquip == true)
			{
				onClickPromotionOldItemEquip();
				item.Level = 0;
			}
			else
			{
				onClickPromotionConfirm();
			}
		}
	}
	
	/// <summary>
	/// 승급 재시도 버튼을 눌렀을때 
	/// </summary>
	public void OnClickRetry()
	{
		// 테스트를 위해 가상으로 돌리고 있을때는 전후 effect가 아이템에 붙게 되어있다.
		// effect가 기존 effect가 있기때문이다 
		if(debugMode == true)
		{
			for(int i = 0 ; i < effectTrail.Length ; i++)
				NGUITools.DestroyImmediate(effectTrail[i]);
			for(int i = 0 ; i < effectUpgrade.Length ; i++)
				NGUITools.DestroyImmediate(effectUpgrade[i]);
			for(int i = 0 ; i < effectUpgradeBack.Length ; i++)
				NGUITools.DestroyImmediate(effectUpgradeBack[i]);
			NGUITools.DestroyImmediate(effectGrade);
			
			// SetInfo rebuilds the gem icons and trails and restarts the animation from
			// beginRadius.
			SetInfo(item, targetItem, null, null,bOldEquip,null,null);
		}
		else
		{
			int		enhanceNeedPrice = 0;
			int		enhanceNeedRuby = 0;
			
			// The price lookup follows the old-item flag; OnClickRetryOK repeats the same choice
			// for its balance check.
			if(bOldEquip == false)
			{
				NGUIInvenGemsEquipment.GetPromotionPrice(item.nItemID, item.Level, out enhanceNeedPrice, out enhanceNeedRuby);
			}
			else
			{
				NGUIInvenGemsEquipment.GetPromotionOldPrice(item.nItemID, item.Level, out enhanceNeedPrice, out enhanceNeedRuby);
			}
			
			string strTitle = DataManager.TEXT("Upgrade");
			if(bOldEquip == true)
				strTitle = DataManager.TEXT("Reupgrade");
			
			string strMessage;
			// Gold takes precedence: any positive gold price shows the gold prompt, otherwise the
			// ruby amount is shown.
			if(enhanceNeedPrice > 0)
				strMessage = string.Format(DataManager.TEXT("Try again with {0} gold?"), enhanceNeedPrice);
			else
				strMessage = string.Format(DataManager.TEXT("Try again with {0} ruby?"), enhanceNeedRuby, enhanceNeedRuby);
			
			NGUIMessageBox msgbox = NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, uiRoot.gameObject);
			// Choosing yes calls OnClickRetryOK on this component by method name.
			msgbox.registerEvent(new EventDelegate(this, "OnClickRetryOK"));
		}
	}

	/// <summary>
	/// 승급 재시도 확인을 눌렀을때 
	/// </summary>
	public void OnClickRetryOK()
	{		
		int enhanceNeedPrice;
		int enhanceNeedRuby;
		// The check uses the price the prompt showed: the old-item price for an old item.
		if(bOldEquip == false)
			NGUIInvenGemsEquipment.GetPromotionPrice(item.nItemID, item.Level, out enhanceNeedPrice, out enhanceNeedRuby);
		else
			NGUIInvenGemsEquipment.GetPromotionOldPrice(item.nItemID, item.Level, out enhanceNeedPrice, out enhanceNeedRuby);

		// Gold is checked first, and only when a gold price exists; otherwise CheckRuby decides
		// for the ruby amount. Either shortage shows a notice and stops.
		if(DataManager.AccountData.Money < enhanceNeedPrice && enhanceNeedPrice > 0)
		{
			string strTitle = DataManager.TEXT("Upgrade");
			string strMessage = DataManager.TEXT("Not enough gold.");
			NGUIMessageBox.CreateMessageBox(strTitle, strMessage,NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, uiRoot.gameObject);
			return;
		}
		else if(DataManager.AccountData.CheckRuby(enhanceNeedRuby) == false)
		{
			string strTitle = DataManager.TEXT("Upgrade");
			string strMessage = DataManager.TEXT("SenarioGacha_RuBy_Lack");
			NGUIMessageBox.CreateMessageBox(strTitle, strMessage,NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, uiRoot.gameObject);
			return;
		}

		// A normal promotion retries from the result item; an old item retries from the source
		// item.
		if(onClickPromotionRetry != null)
		{
			// 이전 장비인가 아닌가?
			if(bOldEquip == false)
				onClickPromotionRetry(targetItem);
			else
				onClickPromotionRetry(item);
		}
	}
	
	/// <summary>
	/// 분해버튼을 눌렀을때 
	/// </summary>
	public void OnClickDesassemble(GameObject clicked)
	{
		// The prompt appears only when a disassemble callback was set; choosing yes calls
		// OnClickDesassembleOK.
		if(onClickPromotionOldItemDesassemble != null)
		{
			string strTitle = DataManager.TEXT("Desassemble");
			string strMessage = DataManager.TEXT("Are you sure want to desassemble?");
			NGUIMessageBox msgbox = NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, NGUITools.GetUIRoot(bgTexture.transform).gameObject);
			msgbox.registerEvent(new EventDelegate(OnClickDesassembleOK));
		}
	}

	/// <summary>
	/// 분해확인을 눌렀을때 
	/// </summary>
	public void OnClickDesassembleOK()
	{
		// Passes the result item, not the source item.
		onClickPromotionOldItemDesassemble(targetItem);
	}

	/// <summary>
	/// 네트워크에서 에러가 발생했을때 창을 만든다.	
	/// </summary>
	/// <param name="error_type">Error_type.</param>
	public void CreateMessageBoxForNetworkError(E_ERROR_TYPE error_type)
	{
		// The shared network error box is parented to the UI root above the background texture.
		NGUIMessageBox.CreateMessageBoxForNetworkError(error_type, null, null, NGUITools.GetUIRoot(bgTexture.transform).gameObject);
	}
	
	/// <summary>
	/// 버튼을 활성화, 비활성화 시킨다.
	/// </summary>
	/// <param name="bEnable">If set to <c>true</c> b enable.</param>
	public void EnableButton(bool bEnable)
	{
        // Toggles interactivity only; visibility is set separately in Start and Update.
        confirmButton.isEnabled = bEnable;
        retryButton.isEnabled = bEnable;
        desassembleButton.isEnabled = bEnable;
	}
}
