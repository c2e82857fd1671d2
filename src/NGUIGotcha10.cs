/*
 * Runs an eleven-slot card reveal. SetInfo takes either adjutants or equipment items, orders them
 * so the highest grade sits in the last slot, and picks silver or gold card backs. Start tweens
 * each card from below to its slot, and once all have arrived the slots accept clicks or drags.
 * Revealing a slot spawns the real card or item over it, attaches a grade effect, crossfades the
 * back to a white overlay and may pass a message to CHAT_BroadCast. When every entry is shown, the
 * confirm button replaces the get-all button, and the mode chosen by SetInfo decides which lists
 * every handler reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NGUIGotcha10 : MonoBehaviour
{
	/// <summary>
	/// Number of card slots; every per-slot array and the loops in Init and CheckOpenAllCard assume
	/// this size.
	/// </summary>
	private const int MAX_CHANGE_COUNT = 11;


	private enum EMode
	{
		ADJUTANT,
		ADJUTANT_ITEM,
	}

	public GameObject adjutantCardPrefab;
	public GameObject adjutantItemPrefab;
	public UIPanel	mainPanel;
	public UITexture blackTexture;
	/// <summary>
	/// Face-down card per slot; revealing fades it out while the matching whiteCardTexture entry
	/// fades in.
	/// </summary>
	public UITexture[] cardTexture = new UITexture[MAX_CHANGE_COUNT];
	public UITexture[] whiteCardTexture = new UITexture[MAX_CHANGE_COUNT];
	public UIPanel cardPlace;
	public UIWidget colliderContainer;
	public UIPanel touchContainerPanel;
	public UIButton buttonGetAll;
	public UIButton buttonConfirm;
	public string[] frontEffectName;
	public string[] frontEffectName_Item;
	
	public UITweener.Method tweenMethod = UITweener.Method.easeOutCirc;
	public float delay = 0.05f;
	public float duration = 0.65f;
	public float whiteCardDuration = 0.5f;
	public float cardDisappearDelay = 0.4f;
	public float cardDisapperDuration = 0.2f;

	/// <summary>
	/// Spawned reveal effect per slot; once set, a non-null entry stops a repeat reveal from
	/// redoing the effect, message and fade.
	/// </summary>
	protected GameObject[] effect = new GameObject[MAX_CHANGE_COUNT];

	private EMode	mode;
	/// <summary>
	/// Base depth for the layering in SetDepth; spawned adjutant cards draw at depth + 3.
	/// </summary>
	int depth = 30;
	protected Vector3 shuffleCardPositionFrom;
	protected Vector3[] shuffleCardPositionTo;
	/// <summary>
	/// Counts finished intro tweens and is reset to zero once it reaches the entry count.
	/// </summary>
	protected int cardAnimCount = 0;
	protected NGUIAdjutantCardNew[] adjutantCards;
	protected NGUISelectAdjutantEquipItem[] adjutantItems;
	protected stAdjutant[] adjutantList;
	protected stAdjutantEquipItem[] adjutantItemList;
	/// <summary>
	/// Set by OnClickGetAll so repeated presses start no further reveals; only Init clears it.
	/// </summary>
	protected bool opened;
	protected Action gachaCallback;
	protected stShopData shopInfo;
	/// <summary>
	/// Camera drag threshold to restore on disable; the flag keeps a later save from overwriting it
	/// with the lowered value.
	/// </summary>
	private float m_orgUIDragThreshold = 40f;
	private bool m_orgUIDragThresholdSaved = false;
	void Awake()
	{
		//테스트
		if( MainController.dataMgr == null )
		{
			// Without a data manager, builds one as a child of this object, registers it globally
			// and fills all eleven slots with sample entries so the screen can run on its own.
			GameObject obj = new GameObject();
			obj.name = "TEST_DATAMANAGER";
			obj.transform.parent = transform;
			DataManager dataController = obj.AddComponent<DataManager>();
			MainController.dataMgr = dataController;

			bool isAdjutant = true;
			if( isAdjutant )
			{
				string[] adjutants = new string[]{
					"A_8Boss_Sonha_Tier1",
					"A_8Boss_Sonha_Tier2",
					"B_7Boss_Hwaung_Tier3",
					"B_7Boss_Hwaung_Tier4",
					"B_7Boss_Hwaung_Tier5",
					"B_7Boss_Hwaung_Tier6"
				};

				stAdjutant[] test = new stAdjutant[MAX_CHANGE_COUNT];
				for( int i = 0; i < test.Length; ++i )
				{
					test[i] = default(stAdjutant);
					test[i].strID = "123";
					test[i].strDefaultKey = adjutants[UnityEngine.Random.Range(0, adjutants.Length - 1)];
				}

				SetInfo(default(stShopData), test, null );
			}
			else{

				int[] itmes = new int[]{
					10019,
					10031,
					10035,
					10041,
					233
				};

				stAdjutantEquipItem[] test = new stAdjutantEquipItem[MAX_CHANGE_COUNT];
				for( int i = 0; i < test.Length; ++i )
				{
					test[i] = new stAdjutantEquipItem();
					test[i].nIndex = itmes[UnityEngine.Random.Range(0, itmes.Length - 1)];
				}

				SetInfo(default(stShopData), test, null );
			}           
		}
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		NGUITools.SetActive(colliderContainer.gameObject, false);
		NGUITools.SetActive(this.buttonConfirm.gameObject, false);
		NGUITools.SetActive(buttonGetAll.gameObject, false);
		// These positions must be set before Init, which snaps every card to
		// shuffleCardPositionFrom; the eleven targets form a ring, with the last slot at the
		// centre (0,0).
		shuffleCardPositionFrom = new Vector3(0, -640);
		shuffleCardPositionTo = new Vector3[]
		{
			new Vector3(-549, 0),
			new Vector3(-366, 182),
			new Vector3(-183, 182),
			new Vector3(183, 182),
			new Vector3(366, 182),
			new Vector3(549, 0),
			new Vector3(366, -182),
			new Vector3(183, -182),
			new Vector3(-183, -182),
			new Vector3(-366, -182),
			new Vector3(0, 0)
		};

		Init();
	}

	/// <summary>
	/// Lowers the touch drag threshold to 4 so a short swipe on a card counts as a drag; the
	/// original value is saved only on the first enable after a disable.
	/// </summary>
	void OnEnable()
	{
		UICamera cam = UICamera.first;
		if( cam != null )
		{
			if( !m_orgUIDragThresholdSaved )
				m_orgUIDragThreshold = cam.touchDragThreshold;
			m_orgUIDragThresholdSaved = true;
			cam.touchDragThreshold = 4;
		}

	}

	void OnDisable()
	{
		UICamera cam = UICamera.first;
		if( cam != null )
		{
			cam.touchDragThreshold =  m_orgUIDragThreshold;
		}
		m_orgUIDragThresholdSaved = false;
	}

	/// <summary>
	/// Returns the screen to its pre-reveal state: destroys spawned cards or items, clears effect
	/// references, and uses zero-duration tweens to snap each back to the start point at full
	/// opacity with its white overlay hidden.
	/// </summary>
	void Init()
	{
		// Also saves and lowers the threshold when a camera is handling an event, overwriting any
		// value OnEnable saved.
		if( UICamera.current != null )
		{
			m_orgUIDragThreshold = UICamera.current.touchDragThreshold;
			m_orgUIDragThresholdSaved = true;
			UICamera.current.touchDragThreshold = 4;
		}
		NGUITools.SetActive(colliderContainer.gameObject, false);
		NGUITools.SetActive(this.buttonConfirm.gameObject, false);
		NGUITools.SetActive(buttonGetAll.gameObject, false);
		for (int i = 0; i < MAX_CHANGE_COUNT; i++)
		{
			effect[i] = null;
			if (adjutantCards != null && adjutantCards[i] != null)
			{
				NGUITools.DestroyImmediate(adjutantCards[i].gameObject);
				adjutantCards[i] = null;
			}
			if (adjutantItems != null && adjutantItems[i] != null)
			{
				NGUITools.DestroyImmediate(adjutantItems[i].gameObject);
				adjutantItems[i] = null;
			}
			TweenPosition.Begin(cardTexture[i].gameObject, 0, shuffleCardPositionFrom);
			TweenAlpha.Begin(cardTexture[i].gameObject, 0, 1f);
			TweenAlpha.Begin(whiteCardTexture[i].gameObject, 0, 0);
		}
		opened = false;
	}

	/// <summary>
	/// Switches to adjutant mode and fixes slot order: entries are sorted by grade ascending, all
	/// but the last are shuffled, and the top-graded entry stays in the final slot. With eleven
	/// entries, the best card lands in slot 10, whose target is the centre. The list needs at least
	/// one entry, because GetRange is asked for Count - 1 items.
	/// </summary>
	public void SetInfo(stShopData info, stAdjutant[] adjutantInfoList, Action callback )
	{
		shopInfo = info;
		adjutantCards = new NGUIAdjutantCardNew[MAX_CHANGE_COUNT];

		this.mode = EMode.ADJUTANT;
		gachaCallback = callback;
		List<stAdjutant> adjutants = new List<stAdjutant>(adjutantInfoList);
		adjutants.Sort((x, y) =>
		               {
			stAdjutantData dataX;
			DataManager.GetAdjutantData(x.strDefaultKey, out dataX);
			
			stAdjutantData dataY;
			DataManager.GetAdjutantData(y.strDefaultKey, out dataY);
			return ((int)dataX.grade).CompareTo((int)dataY.grade);
		});

		List<stAdjutant> frontList = adjutants.GetRange(0, adjutants.Count - 1);
		List<stAdjutant> randomList = new List<stAdjutant>();
		System.Random random = new System.Random(); 

		// Each pass draws a random remaining element, giving a uniform shuffle of the front part.
		while (frontList.Count > 0)
		{
			int	index = random.Next(0, frontList.Count);
			randomList.Add(frontList[index]);
			frontList.RemoveAt(index);
		}      
		randomList.Add(adjutants[adjutants.Count - 1]);
		this.adjutantList = randomList.ToArray();

		for (int i = 0; i < adjutantList.Length; i++)
		{
			stAdjutantData data;
			// An entry with no data row keeps whatever back texture the slot already had.
			if (!DataManager.GetAdjutantData(adjutantList[i].strDefaultKey, out data))
				continue;
			// Grades below 5 get a silver back and 5 and above get gold; for example, grade 4
			// gives silver.
			if ((int)data.grade < 5)
				cardTexture[i].mainTexture = Resources.Load<Texture2D>("Images/UI/CharCard/UI_CharCard_Silver");
			else
				cardTexture[i].mainTexture = Resources.Load<Texture2D>("Images/UI/CharCard/UI_CharCard_Gold");
		}

		// Slots beyond the entry count are hidden, so fewer than eleven entries leave the trailing
		// slots empty.
		for (int i = 0; i < MAX_CHANGE_COUNT; i++)
		{
			NGUITools.SetActive(this.cardTexture[i].gameObject, i < adjutantList.Length && true);
			NGUITools.SetActive(whiteCardTexture[i].gameObject, i < adjutantList.Length && true);
		}
	}

	/// <summary>
	/// Item counterpart of the adjutant overload: the same sort, shuffle and last-slot rule, keyed
	/// by item index and default grade, with gold backs from GRADE_4_PURPLE upward.
	/// </summary>
	public void SetInfo(stShopData info, stAdjutantEquipItem[] adjutantInfoList, Action callback)
	{
		shopInfo = info;
		adjutantItems = new NGUISelectAdjutantEquipItem[MAX_CHANGE_COUNT];

		this.mode = EMode.ADJUTANT_ITEM;
		gachaCallback = callback;

		List<stAdjutantEquipItem> adjutants = new List<stAdjutantEquipItem>(adjutantInfoList);
		adjutants.Sort((x, y) =>
		               {
			stAdjutantItem dataX;
			DataManager.GetAdjutantItem(x.nIndex, out dataX);
			
			stAdjutantItem dataY;
			DataManager.GetAdjutantItem(y.nIndex, out dataY);
			return dataX.grade_default.CompareTo(dataY.grade_default);
		});

		List<stAdjutantEquipItem> frontList = adjutants.GetRange(0, adjutants.Count - 1);
		List<stAdjutantEquipItem> randomList = new List<stAdjutantEquipItem>();
		System.Random random = new System.Random(); 

		while (frontList.Count > 0)
		{
			int	index = random.Next(0, frontList.Count);
			randomList.Add(frontList[index]);
			frontList.RemoveAt(index);
		}      
		randomList.Add(adjutants[adjutants.Count - 1]);
		this.adjutantItemList = randomList.ToArray();
		for (int i = 0; i < adjutantItemList.Length; i++)
		{
			stAdjutantItem data;
			if (!DataManager.GetAdjutantItem(adjutantItemList[i].nIndex, out data))
				continue;
			if (data.grade_default < DataManager.GRADE_4_PURPLE)
				cardTexture[i].mainTexture = Resources.Load<Texture2D>("Images/UI/CharCard/UI_CharCard_Silver");
			else
				cardTexture[i].mainTexture = Resources.Load<Texture2D>("Images/UI/CharCard/UI_CharCard_Gold");
		}

		for (int i = 0; i < MAX_CHANGE_COUNT; i++)
		{
			NGUITools.SetActive(this.cardTexture[i].gameObject, i < adjutantItemList.Length && true);
			NGUITools.SetActive(whiteCardTexture[i].gameObject, i < adjutantItemList.Length && true);
		}
	}


	/// <summary>
	/// Card colliders stay off until every intro tween has finished, so nothing can be revealed
	/// mid-flight. Each slot starts delay * i seconds later; at 0.05, slot 10 starts at 0.5 s.
	/// </summary>
	void Start()
	{
		NGUITools.SetActive(this.buttonConfirm.gameObject, false);
		NGUITools.SetActive(buttonGetAll.gameObject, false);

		for (int i = 0; i < cardTexture.Length; i++)
		{
			cardTexture[i].gameObject.collider.enabled = false;
			UIEventListener listener = UIEventListener.Get(cardTexture[i].gameObject);
			listener.onClick = OnClickCard;
			listener.onDragStart = OnDragStartCard;
			listener.onDragEnd = OnDragEndCard;
			StartCoroutine(this.PerformCardTween(i, this.delay * i));
		}
	}

	/// <summary>
	/// Waits, then moves the slot from the start point to its ring position with the configured
	/// easing; each finished tween reports to OnFinishedCardMove.
	/// </summary>
	IEnumerator PerformCardTween(int index, float waitSeconds)
	{
		yield return NGUIGameUtils.Yielders.Get(waitSeconds);
		TweenPosition tween = TweenPosition.Begin(cardTexture[index].gameObject, this.duration, shuffleCardPositionTo[index]);
		tween.method = this.tweenMethod;
		tween.SetOnFinished(new EventDelegate(this.OnFinishedCardMove));
	}

	/// <summary>
	/// When the finished count reaches the entry count, shows the get-all button and enables every
	/// card collider; slots past the count are hidden, so their colliders cannot be hit.
	/// </summary>
	void OnFinishedCardMove()
	{
		cardAnimCount++;
		bool isFinish = false;
		if (this.mode == EMode.ADJUTANT)
		{
			if (cardAnimCount >= adjutantList.Length)
				isFinish = true;
		}
		else if (this.mode == EMode.ADJUTANT_ITEM)
		{
			if (cardAnimCount >= adjutantItemList.Length)
				isFinish = true;
		}
		if (isFinish)
		{
			this.cardAnimCount = 0;
			NGUITools.SetActive(this.buttonConfirm.gameObject, false);
			NGUITools.SetActive(this.buttonGetAll.gameObject, true);
			for (int i = 0; i < cardTexture.Length; i++)
			{
				cardTexture[i].gameObject.collider.enabled = true;
			}
		}
	}

	/// <summary>
	/// Reveals every unopened slot, spacing them 0.2 s apart by counting only the slots actually
	/// queued. For example, with slots 0 and 3 already open, slots 1, 2 and 4 start at 0, 0.2 and
	/// 0.4 s.
	/// </summary>
	public void OnClickGetAll()
	{
		if (opened) return;
		opened = true;
		int wait = 0;
		if (this.mode == EMode.ADJUTANT)
		{
			for (int i = 0; i < adjutantList.Length; i++)
			{
				if (adjutantCards[i] != null)
					continue;
				StartCoroutine(PerformGetAll(i, 0.2f * wait++));
			}
		}
		else if (this.mode == EMode.ADJUTANT_ITEM)
		{
			for (int i = 0; i < adjutantItemList.Length; i++)
			{
				if (adjutantItems[i] != null)
					continue;
				StartCoroutine(PerformGetAll(i, 0.2f * wait++));
			}
		}
	}

	/// <summary>
	/// Goes through OnClickCard so queued slots follow the same path as a player's click.
	/// </summary>
	IEnumerator PerformGetAll(int index, float waitSeconds)
	{
		yield return NGUIGameUtils.Yielders.Get(waitSeconds);
		OnClickCard(cardTexture[index].gameObject);
	}

	/// <summary>
	/// Hands control to the caller's callback; with none set, the screen destroys itself.
	/// </summary>
	public void OnClickConfirm()
	{
		if (gachaCallback != null)
		{
			gachaCallback();
		}
		else
		{
			NGUITools.DestroyImmediate(this.gameObject);
		}
	}

	/// <summary>
	/// A click performs both halves of a drag, so clicking and dragging reveal a card the same way.
	/// </summary>
	public void OnClickCard(GameObject obj)
	{
		OnDragStartCard(obj);
		OnDragEndCard(obj);
	}

	void OnDragStartCard(GameObject obj)
	{
		int idx = -1;
		for (idx = 0; idx < cardTexture.Length; idx++)
		{
			if (cardTexture[idx].gameObject == obj)
				break;
		}

		// An object matching no slot leaves idx at cardTexture.Length and is ignored.
		if (idx < 0 || idx >= cardTexture.Length) return;

		if (mode == EMode.ADJUTANT)
		{
			// A slot that already holds a spawned card returns here, so this can safely run more
			// than once per slot.
			if (adjutantCards[idx] != null) return;
			// Places the real card at the slot's current position at half scale, above the card
			// backs via depth + 3.
			adjutantCards[idx] = NGUITools.AddChild(cardPlace.gameObject, adjutantCardPrefab)
				.GetComponent<NGUIAdjutantCardNew>();

			adjutantCards[idx].SetInfo(adjutantList[idx], true, false );
			adjutantCards[idx].transform.localPosition = cardTexture[idx].transform.localPosition;
			adjutantCards[idx].transform.localScale = new Vector3(0.5f, 0.5f, 1);
			adjutantCards[idx].SetDepth(depth + 3);
			adjutantCards[idx].SetInfoViewSortOrder(1);
		}
		else if (mode == EMode.ADJUTANT_ITEM)
		{
			if (adjutantItems[idx] != null) return;
			adjutantItems[idx] = NGUITools.AddChild(cardPlace.gameObject, adjutantItemPrefab)
				.GetComponent<NGUISelectAdjutantEquipItem>();

			adjutantItems[idx].SetAdjutantEquipItem(adjutantItemList[idx], NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM, null, null );
			adjutantItems[idx].transform.localPosition = cardTexture[idx].transform.localPosition;
			adjutantItems[idx].transform.localScale = new Vector3(1, 1, 1);
		}
	}

	/// <summary>
	/// Adds the reveal effect for the slot's grade, crossfades the back to the white overlay and,
	/// after the last reveal, swaps get-all for confirm. It reads the card or item spawned by
	/// OnDragStartCard for the same slot, so that call must come first.
	/// </summary>
	public void OnDragEndCard(GameObject obj)
	{
		int idx = -1;
		for (idx = 0; idx < cardTexture.Length; idx++)
		{
			if (cardTexture[idx].gameObject == obj)
				break;
		}

		if (idx < 0 || idx >= cardTexture.Length) return;

		if (mode == EMode.ADJUTANT)
		{
			if (frontEffectName !=	null)
			{
				// Grades 1 to 3 pick effects 0 to 2, grades 4 and 5 share effect 3, and any other
				// grade keeps 0.
				int effectIndex	=	0;
				stAdjutantData adjutantData;
				DataManager.GetAdjutantData(adjutantList[idx].strDefaultKey, out adjutantData );
				if ((int)adjutantData.grade == DataManager.GRADE_1_WHITE)
				{
					effectIndex		=	0;
				}
				else if ((int)adjutantData.grade == DataManager.GRADE_2_GREEN)
				{
					effectIndex		=	1;
				}
				else if ((int)adjutantData.grade == DataManager.GRADE_3_BLUE)
				{
					effectIndex		=	2;
				}
				else if ((int)adjutantData.grade == DataManager.GRADE_4_PURPLE)
				{
					effectIndex		=	3;
				}
				else if ((int)adjutantData.grade == DataManager.GRADE_5_LPURPLE)
				{
					effectIndex		=	3;
				}

				// Caps at the last configured effect: with three names, a grade 4 card uses index
				// 2.
				if (effectIndex	>=	frontEffectName.Length)
				{
					effectIndex	=	frontEffectName.Length-1;
				}


				// A slot that already has an effect stops here, which also skips the message and
				// the fade.
				if (effect[idx] != null) return;
				effect[idx] = (GameObject)Instantiate(MainController.dataMgr.LoadFXObj(frontEffectName[effectIndex]));
				effect[idx].transform.parent = adjutantCards[idx].nguiWidget.frontTexture.transform;
				effect[idx].transform.localPosition = Vector3.zero;
				effect[idx].transform.localScale = new Vector3(360, 360, 360);

				// Attaches a render queue modifier aimed at the card's front widget, with a queue
				// offset of 100.
				NGUIRenderQueueModifier temp = effect[idx].AddComponent<NGUIRenderQueueModifier>();
				temp.m_target = adjutantCards[idx].nguiWidget.frontWidget;
				temp.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
				temp.m_addQueueCount = 100;

				ScaleParticles particle = effect[idx].AddComponent<ScaleParticles>();
				particle.UpdateScale( 0.42f );

				// Grade 5 and up sends a message joined as GAIN-nickname/key/price, using the
				// current user's nickname, the adjutant key and the shop price.
				if( (int)adjutantData.grade >= 5 )
				{
					int currentPurchasePrice =	this.shopInfo.nPrice;
					
					string szMessage = "GAIN-" + DataManager.CurrentUser.nickname + "/" + adjutantList[idx].strDefaultKey + "/" + currentPurchasePrice;
					MainController.dataMgr.CHAT_BroadCast( szMessage );
				}
			}
		}
		else if (mode == EMode.ADJUTANT_ITEM)
		{   
			int effectIndex	=	0;
			stAdjutantItem itemData;
			DataManager.GetAdjutantItem(adjutantItemList[idx].nIndex, out itemData );
			// Unlike adjutants, item grade 5 gets its own effect index 4; the cap below again
			// limits it to the last configured name.
			if (itemData.grade_default == DataManager.GRADE_1_WHITE)
			{
				effectIndex		=	0;
			}
			else if (itemData.grade_default == DataManager.GRADE_2_GREEN)
			{
				effectIndex		=	1;
			}
			else if (itemData.grade_default == DataManager.GRADE_3_BLUE)
			{
				effectIndex		=	2;
			}
			else if (itemData.grade_default == DataManager.GRADE_4_PURPLE)
			{
				effectIndex		=	3;
			}
			else if (itemData.grade_default == DataManager.GRADE_5_LPURPLE)
			{
				effectIndex		=	4;
			}

			if (effectIndex	>=	frontEffectName_Item.Length)
			{
				effectIndex	=	frontEffectName_Item.Length-1;
			}
			
			if (effect[idx] != null) return;
			effect[idx] = (GameObject)Instantiate(MainController.dataMgr.LoadFXObj(frontEffectName_Item[effectIndex]));
			effect[idx].transform.parent = adjutantItems[idx].iconTexture.transform;
			effect[idx].transform.localPosition = Vector3.zero;
			effect[idx].transform.localScale = new Vector3(360, 360, 360);
			
			NGUIRenderQueueModifier temp	=	effect[idx].AddComponent<NGUIRenderQueueModifier>();
			temp.m_target = adjutantItems[idx].m_widgetGrade;
			temp.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
			temp.m_addQueueCount = 100;
			
			ScaleParticles particle = effect[idx].AddComponent<ScaleParticles>();
			particle.UpdateScale( 0.412f );
			
			// Items from GRADE_4_PURPLE up send the same kind of message, with the item id in
			// place of a key.
			if( itemData.grade_default >= DataManager.GRADE_4_PURPLE )
			{
				int currentPurchasePrice =	this.shopInfo.nPrice;
				
				string szMessage = "GAIN-" + DataManager.CurrentUser.nickname + "/" + itemData.id + "/" + currentPurchasePrice;
				MainController.dataMgr.CHAT_BroadCast( szMessage );
			}
		}


		// The back fades out while the white overlay fades in, both over whiteCardDuration
		// seconds.
		TweenAlpha.Begin(cardTexture[idx].gameObject, whiteCardDuration, 0f);
		TweenAlpha.Begin(whiteCardTexture[idx].gameObject, whiteCardDuration, 1f);

		if (CheckOpenAllCard())
		{
			NGUITools.SetActive(this.buttonConfirm.gameObject, true);
			NGUITools.SetActive(buttonGetAll.gameObject, false);
		}
	}

	/// <summary>
	/// Counts the slots holding a spawned card or item for the current mode and compares that with
	/// the entry count; for example, eleven entries need all eleven slots filled.
	/// </summary>
	bool CheckOpenAllCard()
	{
		int count = 0;
		for (int i = 0; i < MAX_CHANGE_COUNT; i++)
		{
			if (mode == EMode.ADJUTANT && adjutantCards[i] == null )
				continue;
			if (mode == EMode.ADJUTANT_ITEM && adjutantItems[i] == null )
				continue;
			count++;
		}
		if (mode == EMode.ADJUTANT)
			return count >= adjutantList.Length;
		if (mode == EMode.ADJUTANT_ITEM )
			return count >= adjutantItemList.Length;
		return true;
	}

	/// <summary>
	/// Layers the screen from the given depth: main panel at depth, spawned cards at +3, card place
	/// at +6 and touch panel at +7. For example, 30 gives 30, 33, 36 and 37.
	/// </summary>
	public void SetDepth( int _depth )
	{
		depth	=	_depth;
		mainPanel.depth	=	depth;
		if( adjutantCards != null )
		{
			for (int i = 0; i < adjutantCards.Length; ++i )
			{
				if( adjutantCards[i] != null )
				{
					adjutantCards[i].SetDepth( depth + 3);
				}
			}
		}
		cardPlace.depth	=	depth + 6;
		touchContainerPanel.depth	=	depth + 7;
	}
}
