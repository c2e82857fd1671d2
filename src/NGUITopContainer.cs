/*
 * Drives the top bar that shows the player's currency and ticket counters along with its option,
 * chat, home and lobby buttons. Each frame, Update redraws every counter from
 * DataManager.ClientUserData and checks the three ticket kinds for a due recharge. When one is
 * due, it asks the server for fresh ticket data through OnProcessUpdateTicket and
 * UpdateTicketCallback, and it keeps the bar's panel drawn just above an open shop. SetMode
 * chooses which buttons and counters are visible, then RePosition packs the visible counters into
 * a row. The shop, black market and guild market screens share the m_goShop slot: opening one
 * saves the current mode, and OnCloseShopScene restores it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NGUITopContainer : MonoBehaviour
{
	// Handler
    public delegate void OnClickHome();
    public delegate void OnClickDominion();

	/// <summary>
	/// Fixed number shown after the friend count, so 12 friends reads "12/999"; it is only
	/// displayed here, never checked against.
	/// </summary>
	const int MAX_FRIEND_COUNT = 999;

	/// <summary>
	/// True while a ticket update request is pending. Update sends no other request until
	/// UpdateTicketCallback clears it, whatever the reply.
	/// </summary>
	bool m_isCallTicketProcess = false;

	// Normal 박스에서 사용하는 위젯들
    [System.Serializable]
	public class NGUIWidget
	{
		/// <summary>
		/// Each count label shows "current/max". Its paired label shows the recharge countdown and
		/// is hidden once the count reaches the cap.
		/// </summary>
		public UILabel			riceCountLabel;
		public UILabel			riceLabel;		// 미니멈:아이템 이때는 :아이템 완성되면 충전남은 시간 입력

		public UILabel			scrollCountLabel;
		public UILabel			scrollLabel;

		public UILabel			swordCountLabel;
		public UILabel			swordLabel;

        public UILabel          crystalLabel;
		public UILabel			rubyLabel;
		public UILabel			goldLabel;

        public UILabel          honorLabel;
        public UILabel          friendLabel;

        public UILabel          mileageLabel;

        public UIButton         optionButton;

        public UIButton         chatButton;
        public UIButton         homeButton;
        public UIButton         lobbyButton;

        /// <summary>
        /// Counter containers indexed by EWidget value. SetMode casts each index to EWidget, so
        /// element i must be the counter for that enum member (RICE, SWORD, SCROLL, RUBY, ...), and
        /// RePosition lays them out from the last element leftward.
        /// </summary>
        public UIWidget[]       _widgets;

        // 버튼액션 기능들
        public GameObject       shopPrefab;
        public GameObject       blackMarketPrefab;
        public GameObject       guildDominionMarketPrefab;

        public GameObject       optionPrefab;
    }

	/// <summary>
	/// Each mode selects a fixed set of buttons and counters in SetMode; a closed shop screen
	/// returns the bar to the mode saved before it opened.
	/// </summary>
	public enum EMode
	{
		DEFAULT,
		TICKET,
		DOMINIONMAIN,
		SWORD,
		DOMINION,
		BLACKMARKET,
        SHOP_GOTCHA,
        SHOP_TICKET,
        HEROSGATE,
		GUILD_DOMINION,
		GUILD_DOMINION_MARKET,
        GUILD_WAR_FIELD,
    }

    public enum EWidget
    {
        RICE,
        SWORD,
        SCROLL,
        RUBY,
		CRYSTAL,
		GOLD,
        HONOR,
        FRIEND,
        MILEAGE
    }


    public NGUIWidget       nguiWidget;

	public OnClickHome      onClickHome;			// [콜백] 타운으로 나가기 버튼을 누르면 
	public OnClickDominion  onClickDominion;		// [콜백] 점령전으로 나가기 버튼을 누르면 

    // 화면 전환될 때 이동 위치
    protected Vector3       m_OriginPos;
    protected Vector3       m_DubeulPos;
    protected Vector3       m_TripleTapPos;

    // 싱글톤
    public static NGUITopContainer ms_cInstance = null;

    public UIAnchor         uiAnchor;

    /// <summary>
    /// Null when no screen is open or when the open screen carries no ShopScene component.
    /// </summary>
    public ShopScene        _ShopScene
    {
        get
        {
            if (m_goShop == null)
                return null;
            return m_goShop.GetComponent<ShopScene>();
        }
    }

    /// <summary>
    /// Null until ShowOption creates the option window, and again after OnCloseOption.
    /// </summary>
    public NGUIOption       _NGUIOption
    {
        get
        {
            if (m_goOption == null) return null;
            return m_goOption.GetComponent<NGUIOption>();
        }
    }

    // The bar's panel depth as drawn now; the resting depth when there is no panel.
    public int              depth
    {
        get
        {
            if (myPanel == null) return m_nZIndex;
            return myPanel.depth;
        }
    }

    /// <summary>
    /// Holds whichever of the shop, black market or guild market screens is open; only one exists
    /// at a time, and a second open request reuses it.
    /// </summary>
    private GameObject      m_goShop = null;
	private GameObject		m_goOption = null;

	protected EMode			m_kPrevMode; // 상점 나가기 전에 이전 모드 기억
	protected EMode			m_kMode;

    /// <summary>
    /// Per-ticket config loaded in Awake. Index 0 is rice, 1 is scroll and 2 is sword, matching
    /// tickets[] and ticketTime[] in the user data.
    /// </summary>
    protected int[]             m_nMaximumCount = new int[3];
    /// <summary>
    /// Recharge step per ticket kind, which Update passes to AddSeconds when a charge is due.
    /// </summary>
    protected int[]             m_nChargeMinute = new int[3];

    /// <summary>
    /// Resting depth of the bar's panel, restored by Update whenever no shop screen is open.
    /// </summary>
    private int					m_nZIndex = 0;

	private UIPanel				myPanel;

	/// <summary>
	/// Setting zindex only stores the value; it reaches the panel on the next Update with no shop
	/// open, whereas SetDepth applies it at once.
	/// </summary>
	public int zindex
	{
		set
		{
			m_nZIndex = value;
		}
		get
		{
			return m_nZIndex;
		}
	}

    public void Awake()
    {
        // Both arrays are expected to hold three entries, since Update and the refresh methods
        // index 0 to 2 directly.
        DataManager.GetETC("Account", "TicketMax", ref m_nMaximumCount);
        DataManager.GetETC("Account", "TicketCharge", ref m_nChargeMinute);

		// Without a UIPanel, the depth logic in SetDepth and Update is skipped and depth reports
		// m_nZIndex.
		myPanel = GetComponent<UIPanel>();
		if (myPanel != null) m_nZIndex = myPanel.depth;
    }

	public void SetDepth(int depth)
	{
		// With no panel the call does nothing, not even storing the value.
		if (myPanel != null)
		{
			m_nZIndex = depth;
			myPanel.depth = m_nZIndex;
		}
	}

	// Interface
	public void Start() 
	{
        // Set in Start rather than Awake, so the reference stays null until this object's first
        // frame.
        ms_cInstance = this;
	}

    void OnDestroy()
    {
        // Clears the static reference unconditionally, so destroying any instance empties it, even
        // one that is not the current holder.
        ms_cInstance = null;
    }

    /// <summary>
    /// Redraws every counter label from the current user data; because Update calls it each frame,
    /// labels follow data changes without explicit refresh calls.
    /// </summary>
    public void Refresh()
    {
        RefreshCoin();
        RefreshGold();
        RefreshRuby();
        RefreshCrystal();
        RefreshSword();
        RefreshScroll();
        RefreshFriend();
        RefreshHonor();
        RefreshMileage();
    }

    void RePosition()
    {
        float fInterval = 8.0f;
        float fPos = 0;
        // Walks from the last element so the last active counter sits at the right end and each
        // earlier active one goes to its left; inactive counters take no space.
        for (int i = nguiWidget._widgets.Length - 1; i >= 0; --i)
        {
            UIWidget topConSize = nguiWidget._widgets[i];
            if (topConSize.gameObject.activeSelf)
            {
                // Each center sits half its width left of fPos, then fPos moves past the widget
                // plus the 8-unit gap. Example: widths 100 then 80 give a first center of -50 and
                // fPos -108, then a next center of -148 and fPos -236.
                float fStartPoint = fPos - topConSize.width / 2f;
                topConSize.transform.localPosition = new Vector3(fStartPoint, topConSize.transform.position.y, 0f);
                fPos -= (topConSize.width + fInterval);
            }
        }
    }

    void Update()
    {
        // Labels are redrawn before the recharge checks, so a charge handled below shows on the
        // next frame.
        Refresh();

        // The rice cap is raised by the used item's startFillTime and the equipped promotion's
        // recoveryTimeMax, the same sum RefreshCoin uses. Example: a base of 50, an item value of
        // 5 and a promotion value of 10 give a cap of 65.
        int nDecreaseMinute = 0;
        if (DataManager.ClientUserData != null &&
            DataManager.ClientUseItemData.Length > 0 &&
            DataManager.ClientUserData.ticketItemCardKeyNo >= 0 &&
            DataManager.ClientUserData.ticketItemCardKeyNo < DataManager.ClientUseItemData.Length)
            nDecreaseMinute = DataManager.ClientUseItemData[DataManager.ClientUserData.ticketItemCardKeyNo].startFillTime;

        // A promotion key with no entry in mPromotionInfo adds nothing.
        if (DataManager.mPromotionInfo.ContainsKey(DataManager.ClientUserData.equipPromotionCardKeyNo))
        {
            stPromotionData cPromotionInfo = DataManager.mPromotionInfo[DataManager.ClientUserData.equipPromotionCardKeyNo];
            nDecreaseMinute += cPromotionInfo.recoveryTimeMax;
        }

        int nMaxRiceCount = (m_nMaximumCount[0] + nDecreaseMinute);

		// A ticket kind is checked only while it is below its cap; at or above the cap, its stored
		// time is left alone.
		if (DataManager.ClientUserData.tickets  != null && DataManager.ClientUserData.tickets[0] < nMaxRiceCount)
        {
			// A charge counts as due once serverTime passes the stored time plus 30 seconds,
			// converted to local time. Example: a stored local time of 12:00:00 is due after
			// 12:00:30, so a server time of 12:00:31 triggers the update.
			DateTime ticketChargeTime = DataManager.ClientUserData.ticketTime[0].AddSeconds(30);
            if (ticketChargeTime.ToLocalTime() < DataManager.serverTime && !m_isCallTicketProcess)
			{
                // Moving the stored time forward first keeps the same charge from firing again
                // after the pending flag clears; a reply carrying a time overwrites this value.
                DataManager.ClientUserData.ticketTime[0] = DataManager.ClientUserData.ticketTime[0].AddSeconds(m_nChargeMinute[0]);
                OnProcessUpdateTicket();
            }
        }

        // Scroll and sword use their plain caps with no item or promotion bonus. Once one kind has
        // sent a request in this frame, the pending flag makes the later checks wait for a later
        // frame.
        if (DataManager.ClientUserData.tickets != null && DataManager.ClientUserData.tickets[1] < m_nMaximumCount[1])
        {
			DateTime ticketChargeTime = DataManager.ClientUserData.ticketTime[1].AddSeconds(30);
            if (ticketChargeTime.ToLocalTime() < DataManager.serverTime && !m_isCallTicketProcess)
            {
                DataManager.ClientUserData.ticketTime[1] = DataManager.ClientUserData.ticketTime[1].AddSeconds(m_nChargeMinute[1]);
                OnProcessUpdateTicket();
            }
        }

        if (DataManager.ClientUserData.tickets != null && DataManager.ClientUserData.tickets[2] < m_nMaximumCount[2])
        {
			DateTime ticketChargeTime = DataManager.ClientUserData.ticketTime[2].AddSeconds(30);
            if (ticketChargeTime.ToLocalTime() < DataManager.serverTime && !m_isCallTicketProcess)
            {
                DataManager.ClientUserData.ticketTime[2] = DataManager.ClientUserData.ticketTime[2].AddSeconds(m_nChargeMinute[2]);
                OnProcessUpdateTicket();
            }
        }

        // While a shop screen with a UIPanel is open, the bar is drawn one depth above it, so a
        // shop at depth 20 puts the bar at 21. A shop without a UIPanel leaves the depth
        // unchanged, and with no shop the resting depth is put back.
        if(myPanel != null)
        {
	        if( m_goShop != null )
	        {
	            UIPanel shopPanel = m_goShop.GetComponent<UIPanel>();
				if( shopPanel != null )
				{
	            	myPanel.depth = shopPanel.depth + 1;
				}
	        }
	        else
	        {
	            myPanel.depth = m_nZIndex;
	        }
        }
    }

    void OnProcessUpdateTicket()
    {
        Debug.LogWarning("OnProcessUpdateTicket() " + DataManager.serverTime.ToString());
        // Set before the request so that Update sends no second request until the callback runs.
        m_isCallTicketProcess = true;
        MainController.dataMgr.SCV_UpdateTicket(UpdateTicketCallback);
    }

    /// <summary>
    /// The pending flag is cleared first, so a failed request lets Update try again on a later
    /// frame.
    /// </summary>
    void UpdateTicketCallback(WWWProxy cWWW)
    {
        m_isCallTicketProcess = false;
        if (cWWW.error != null)
        {
            DataManager.DebugLog("<color=red>DominionListCallback : Cannot Connect to Server</color>");
            return;
        }

        if (cWWW.isDone)
        {
            DataManager.DebugLog("DominionListCallback : " + cWWW.text);
			var jsonNode = SimpleJSON.JSON.Parse(cWWW.text);
            // The result field must be an integer string; int.Parse throws on anything else, and
            // nothing after it runs.
            int nValue = int.Parse((string)jsonNode["result"]);
			DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE kErrorCode = (E_ERROR_TYPE)nValue;
            switch (kErrorCode)
            {
                case E_ERROR_TYPE.SUCCESS:
					SimpleJSON.JSONArray cJSONArr = jsonNode["data"].AsArray;
                    // Element i updates tickets[i] and ticketTime[i]; an entry missing count or
                    // time leaves that value as it was.
                    for (int i = 0; i < cJSONArr.Count; ++i)
                    {
						SimpleJSON.JSONNode cJSON = cJSONArr[i];
                        if (cJSON["count"] != null)
                            DataManager.ClientUserData.tickets[i] = int.Parse((string)cJSON["count"]);
                        if (cJSON["time"] != null)
                        {
                            DataManager.ClientUserData.ticketTime[i] = DateTime.Parse((string)cJSON["time"]);
                            // A returned time that is not after serverTime is replaced by
                            // serverTime plus that kind's TicketCharge minutes, or 10 minutes if
                            // the config has fewer entries. Otherwise Update would treat the
                            // charge as due at once and request again.
                            if (DataManager.ClientUserData.ticketTime[i] <= DataManager.serverTime)
                            {
                                DataManager.DebugLog("<color=lime>Ticket charge failed. tikcetTime = [" + i + "]" + DataManager.ClientUserData.ticketTime[i].ToLocalTime() + ", serverTime = " + DataManager.serverTime.ToLocalTime() + "</color>");
								List<int> ticketCharge = DataManager.GetETC<int>("Account", "TicketCharge");
								if(i < ticketCharge.Count){
									DataManager.ClientUserData.ticketTime[i] = DataManager.serverTime.AddMinutes(ticketCharge[i]);
								}else{
									DataManager.ClientUserData.ticketTime[i] = DataManager.serverTime.AddMinutes(10);
								}
                            }
                        }
                    }
                    break;
                default:
                    // Any other result code goes to
                    // NGUIMessageBox.CreateMessageBoxForNetworkError, and ticket data keeps its
                    // current values.
                    NGUIMessageBox.CreateMessageBoxForNetworkError(kErrorCode);
                    break;
            }
        }
    }

    void RefreshFriend()
    {
        nguiWidget.friendLabel.text = DataManager.ClientUserData.FriendCount + "/" + MAX_FRIEND_COUNT;
    }

    void RefreshHonor()
    {
        // The n0 format adds the culture's group separators and no decimals, so 1234567 shows as
        // 1,234,567 under an English culture; ruby, crystal and gold use the same format.
        nguiWidget.honorLabel.text = string.Format("{0:n0}", DataManager.ClientUserData.Honor);
    }

    void RefreshMileage()
    {
        nguiWidget.mileageLabel.text = string.Format("{0:n0}", DataManager.ClientUserData.Mileage);
    }

    /// <summary>
    /// A non-negative nValue replaces the stored count in the label, while the default of -1 shows
    /// tickets[0]. The other refresh methods that take a parameter follow the same rule.
    /// </summary>
    public void RefreshCoin(int nValue = -1)
    {
        // Without ticket data, the labels keep their previous text.
        if (DataManager.ClientUserData.tickets == null)
            return;

        // Same cap formula as Update, so the label and the recharge check agree.
        int nDecreaseMinute = 0;
        if (DataManager.ClientUserData.ticketItemCardKeyNo >= 0 &&
            DataManager.ClientUserData.ticketItemCardKeyNo < DataManager.ClientUseItemData.Length)
            nDecreaseMinute = DataManager.ClientUseItemData[DataManager.ClientUserData.ticketItemCardKeyNo].startFillTime;
        if (DataManager.mPromotionInfo.ContainsKey(DataManager.ClientUserData.equipPromotionCardKeyNo))
        {
            stPromotionData cPromotionInfo = DataManager.mPromotionInfo[DataManager.ClientUserData.equipPromotionCardKeyNo];
            nDecreaseMinute += cPromotionInfo.recoveryTimeMax;
        }

        int nMaxRiceCount = (m_nMaximumCount[0] + nDecreaseMinute);
        int nTicketValue = (nValue < 0) ? DataManager.ClientUserData.tickets[0] : nValue;

        // 수
        nguiWidget.riceCountLabel.text = nTicketValue + "/" + nMaxRiceCount;

        // 시간
		DateTime localTicketChargeTime = DataManager.ClientUserData.ticketTime[0].ToLocalTime();
		localTicketChargeTime = localTicketChargeTime.AddSeconds(30);
        // The difference is made absolute, so a due time ahead and one already passed both show
        // positive digits. Only minutes and seconds appear: a due time of 12:03:30 against a
        // server time of 12:00:00 shows 03:30, and a wait of 1h05m shows 05:00.
        TimeSpan travelTime = DataManager.serverTime.Subtract(localTicketChargeTime);
        string strTime = string.Format("{0:00}:{1:00}", Mathf.Abs(travelTime.Minutes), Mathf.Abs(travelTime.Seconds));
        nguiWidget.riceLabel.text = strTime;

        // The countdown is visible only while the count is below the cap.
        NGUITools.SetActive(nguiWidget.riceLabel.gameObject, (nTicketValue < nMaxRiceCount));
    }

    public void RefreshSword(int nValue = -1)
    {
        if (DataManager.ClientUserData.tickets == null)
            return;

        // Sword reads ticket index 2 and its plain cap m_nMaximumCount[2].
        int nTicketValue = (nValue < 0) ? DataManager.ClientUserData.tickets[2] : nValue;

        // 수
        nguiWidget.swordCountLabel.text = nTicketValue + "/" + m_nMaximumCount[2];

        // 시간
		DateTime localTicketChargeTime = DataManager.ClientUserData.ticketTime[2].ToLocalTime();
		localTicketChargeTime = localTicketChargeTime.AddSeconds(30);
        TimeSpan travelTime = DataManager.serverTime.Subtract(localTicketChargeTime);
        string strTime = string.Format("{0:00}:{1:00}", Mathf.Abs(travelTime.Minutes), Mathf.Abs(travelTime.Seconds));
        nguiWidget.swordLabel.text = strTime;

        NGUITools.SetActive(nguiWidget.swordLabel.gameObject, (nTicketValue < m_nMaximumCount[2]));
    }

    public void RefreshScroll(int nValue = -1)
    {
        if (DataManager.ClientUserData.tickets == null)
            return;

        int nTicketValue = (nValue < 0) ? DataManager.ClientUserData.tickets[1] : nValue;

        // 수
        nguiWidget.scrollCountLabel.text = nTicketValue + "/" + m_nMaximumCount[1];

        // 시간
		DateTime localTicketChargeTime = DataManager.ClientUserData.ticketTime[1].ToLocalTime();
		localTicketChargeTime = localTicketChargeTime.AddSeconds(30);
        TimeSpan travelTime = DataManager.serverTime.Subtract(localTicketChargeTime);
        // Unlike rice and sword, the scroll countdown includes hours, so a difference of 2h15m05s
        // shows 02:15:05; days are still dropped.
        string strTime = string.Format("{0:00}:{1:00}:{2:00}", Mathf.Abs(travelTime.Hours), Mathf.Abs(travelTime.Minutes), Mathf.Abs(travelTime.Seconds));
        nguiWidget.scrollLabel.text = strTime;

        NGUITools.SetActive(nguiWidget.scrollLabel.gameObject, (nTicketValue < m_nMaximumCount[1]));
    }

    public void RefreshRuby(int nValue = -1)
    {
        if (nValue < 0)
            nguiWidget.rubyLabel.text = string.Format("{0:n0}", DataManager.ClientUserData.ruby);
        else
            nguiWidget.rubyLabel.text = string.Format("{0:n0}", nValue);
    }

    public void RefreshCrystal(int nValue = -1)
    {
        if (nValue < 0)
            nguiWidget.crystalLabel.text = string.Format("{0:n0}", DataManager.ClientUserData.crystal);
        else
            nguiWidget.crystalLabel.text = string.Format("{0:n0}", nValue);
    }

	public void RefreshGold(int nValue = -1)
	{
		if (nValue < 0)
			nguiWidget.goldLabel.text = string.Format("{0:n0}", DataManager.ClientUserData.gold);
		else
			nguiWidget.goldLabel.text = string.Format("{0:n0}", nValue);
	}

    /// <summary>
    /// Option and chat buttons are shown or hidden together, then the counter row is laid out
    /// again.
    /// </summary>
    public void EnableOptinButton(bool bEnable)
    {
        nguiWidget.optionButton.gameObject.SetActive(bEnable);
        nguiWidget.chatButton.gameObject.SetActive(bEnable);
        RePosition();
    }

    /// <summary>
    /// Home and option buttons are set to opposite states; the chat button and the counter layout
    /// are not touched.
    /// </summary>
    public void EnableHomeButton(bool bEnable)
    {
        nguiWidget.optionButton.gameObject.SetActive(!bEnable);
        nguiWidget.homeButton.gameObject.SetActive(bEnable);
    }

    public void SetMode(EMode kMode)
    {
		// Stored so that a shop screen opened from this mode can restore it on close.
		m_kMode = kMode;

		// 활성될 위젯들만 저장해 둔다.
        List<EWidget> listForceToEnable = new List<EWidget>();

        // DEFAULT and TICKET produce the same layout.
        if (kMode == EMode.DEFAULT)
		{
		
            NGUITools.SetActive(nguiWidget.optionButton.gameObject, true);
            NGUITools.SetActive(nguiWidget.homeButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.lobbyButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.chatButton.gameObject, true);
            listForceToEnable.Add(EWidget.RICE);
            listForceToEnable.Add(EWidget.RUBY);
            listForceToEnable.Add(EWidget.GOLD);

		}
        else if (kMode == EMode.TICKET)
		{

            NGUITools.SetActive(nguiWidget.optionButton.gameObject, true);
            NGUITools.SetActive(nguiWidget.homeButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.lobbyButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.chatButton.gameObject, true);
            listForceToEnable.Add(EWidget.RICE);
            listForceToEnable.Add(EWidget.RUBY);
            listForceToEnable.Add(EWidget.GOLD);

		}
        else if (kMode == EMode.DOMINIONMAIN)
		{

            NGUITools.SetActive(nguiWidget.optionButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.homeButton.gameObject, true);
            NGUITools.SetActive(nguiWidget.lobbyButton.gameObject, true);
            NGUITools.SetActive(nguiWidget.chatButton.gameObject, true);
            listForceToEnable.Add(EWidget.RUBY);
            listForceToEnable.Add(EWidget.GOLD);

		}
        else if (kMode == EMode.SWORD)
		{

            NGUITools.SetActive(nguiWidget.optionButton.gameObject, true);
            NGUITools.SetActive(nguiWidget.homeButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.lobbyButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.chatButton.gameObject, true);
            listForceToEnable.Add(EWidget.SWORD);
            listForceToEnable.Add(EWidget.RUBY);
            listForceToEnable.Add(EWidget.HONOR);

		}
        else if (kMode == EMode.DOMINION)
		{

            NGUITools.SetActive(nguiWidget.optionButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.homeButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.lobbyButton.gameObject, true);
            NGUITools.SetActive(nguiWidget.chatButton.gameObject, true);
            listForceToEnable.Add(EWidget.SCROLL);
            listForceToEnable.Add(EWidget.RUBY);

		}
        else if (kMode == EMode.BLACKMARKET)
		{

            NGUITools.SetActive(nguiWidget.optionButton.gameObject, true);
            NGUITools.SetActive(nguiWidget.homeButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.lobbyButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.chatButton.gameObject, true);
            listForceToEnable.Add(EWidget.RUBY);
            listForceToEnable.Add(EWidget.MILEAGE);
            listForceToEnable.Add(EWidget.HONOR);

		}
        else if (kMode == EMode.SHOP_GOTCHA)
		{

            NGUITools.SetActive(nguiWidget.optionButton.gameObject, true);
            NGUITools.SetActive(nguiWidget.homeButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.lobbyButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.chatButton.gameObject, true);
            listForceToEnable.Add(EWidget.RUBY);
            listForceToEnable.Add(EWidget.GOLD);
            listForceToEnable.Add(EWidget.FRIEND);

		}
        else if (kMode == EMode.SHOP_TICKET)
		{

            NGUITools.SetActive(nguiWidget.optionButton.gameObject, true);
            NGUITools.SetActive(nguiWidget.homeButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.lobbyButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.chatButton.gameObject, true);
            listForceToEnable.Add(EWidget.RICE);
            listForceToEnable.Add(EWidget.SWORD);
            listForceToEnable.Add(EWidget.RUBY);
            listForceToEnable.Add(EWidget.FRIEND);

        }
        else if (kMode == EMode.HEROSGATE)
		{

            NGUITools.SetActive(nguiWidget.optionButton.gameObject, true);
            NGUITools.SetActive(nguiWidget.homeButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.lobbyButton.gameObject, false);
			NGUITools.SetActive(nguiWidget.chatButton.gameObject, true);
            listForceToEnable.Add(EWidget.RUBY);
            listForceToEnable.Add(EWidget.GOLD);

        }
		else if (kMode == EMode.GUILD_DOMINION)
		{
			// No counters are added here or for GUILD_WAR_FIELD, so the loop below hides all of
			// them.
			NGUITools.SetActive(nguiWidget.optionButton.gameObject, false);
			NGUITools.SetActive(nguiWidget.homeButton.gameObject, false);
			NGUITools.SetActive(nguiWidget.lobbyButton.gameObject, true);
			NGUITools.SetActive(nguiWidget.chatButton.gameObject, true);
		}
		else if (kMode == EMode.GUILD_DOMINION_MARKET)
		{
			NGUITools.SetActive(nguiWidget.optionButton.gameObject, false);
			NGUITools.SetActive(nguiWidget.homeButton.gameObject, true);
			NGUITools.SetActive(nguiWidget.lobbyButton.gameObject, false);
			NGUITools.SetActive(nguiWidget.chatButton.gameObject, true);

			listForceToEnable.Add(EWidget.RUBY);
			listForceToEnable.Add(EWidget.GOLD);
		}
        else if (kMode == EMode.GUILD_WAR_FIELD)
        {
            NGUITools.SetActive(nguiWidget.optionButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.homeButton.gameObject, false);
            NGUITools.SetActive(nguiWidget.lobbyButton.gameObject, true);
            NGUITools.SetActive(nguiWidget.chatButton.gameObject, true);
        }

        // 활성 체크
        for (int i = 0; i < nguiWidget._widgets.Length; ++i)
        {
            // Index i is read as an EWidget value, so any element past the enum's members is
            // always hidden.
            if (listForceToEnable.Contains((EWidget)i))
                NGUITools.SetActive(nguiWidget._widgets[i].gameObject, true);
            else
                NGUITools.SetActive(nguiWidget._widgets[i].gameObject, false);
        }

        // Layout runs after visibility is final, so hidden counters take no space.
        RePosition();
    }

    public void OnClickHomeButton(GameObject goButton)
    {
        // Home, dominion, chat and option actions are all ignored while
        // TutorialUIManager.IsTutorial() returns true.
        if (Singleton<TutorialUIManager>.instance.IsTutorial())
            return;

        // The callback is optional; with none assigned, the click does nothing.
        if(onClickHome != null)
            onClickHome();
    }

    public void OnClickDominionButton(GameObject goButton)
    {
        if (Singleton<TutorialUIManager>.instance.IsTutorial())
            return;

        if(onClickDominion != null)
            onClickDominion();
    }

    // 상점 클릭시 이벤트
    public void OnClickShopButton(ShopScene.EShopKind kShop = default(ShopScene.EShopKind))
    {
        // Only the first open instantiates a screen and saves the current mode. A later call while
        // any screen is open reuses that screen and only calls SetTapToggle, so the saved mode
        // stays the one from before the first open; the default kind is the enum's zero value.
        if (m_goShop == null)
        {
            m_kPrevMode = m_kMode;
            m_goShop = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, nguiWidget.shopPrefab);
        }

        ShopScene shopScene = m_goShop.GetComponent<ShopScene>();
        shopScene.SetTapToggle(kShop);
    }

    // 블랙마켓 클릭시 이벤트
    public void OnClickBlackMarket(BlackMarket.EShopKind kShop= BlackMarket.EShopKind.MILEAGE)
    {
        if (m_goShop == null)
        {
            m_kPrevMode = m_kMode;
            m_goShop = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, nguiWidget.blackMarketPrefab);
        }

        // The component is looked up on whatever screen m_goShop holds, which may have been
        // created by another handler.
        BlackMarket blackMarket = m_goShop.GetComponent<BlackMarket>();
        blackMarket.SetTapToggle(kShop);
    }

	//길드 지배전 마켓 클릭시 이벤트
	public void OnClickGuildDominionMarket(GuildDominionMarket.EShopKind kShop= GuildDominionMarket.EShopKind.GUILD)
	{
		if(m_goShop == null)
		{
			m_kPrevMode = m_kMode;
			m_goShop = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, nguiWidget.guildDominionMarketPrefab);
		}

		GuildDominionMarket guildDominionMarket = m_goShop.GetComponent<GuildDominionMarket>();
		guildDominionMarket.SetTapToggle(kShop);
	}

    // 블랙가챠 버튼 덥석
    public void GotoGotch()
    {
        // Each Goto shortcut opens the shop on one kind through OnClickShopButton.
        OnClickShopButton(ShopScene.EShopKind.GOTCHA);
    }

    // 루비 구매 버튼 덥석
    public void GotoRuby()
    {
        OnClickShopButton(ShopScene.EShopKind.RUBY);
    }

    // 티켓 구매 버튼 덥석
    public void GotoTicket()
    {
        OnClickShopButton(ShopScene.EShopKind.TICKET);
    }

    // 골드 구매 버튼 덥석
    public void GotoGold()
    {
        OnClickShopButton(ShopScene.EShopKind.GOLD);
    }

    // 패키지 구매 버튼 덥석
    public void GotoPackage()
    {
        OnClickShopButton(ShopScene.EShopKind.PACKAGE);
    }

    public void OnCloseShopScene()
    {
        // An open option window takes priority: only it is closed and the method returns, leaving
        // the shop open and RefreshUserMoney uncalled.
        if(m_goOption != null)
        {
			OnCloseOption();
			return;
        }
        
        if(m_goShop != null)
        {
			DataManager.DebugLog("Close Shop");
			// The mode is restored before the screen is destroyed. DestroyImmediate makes m_goShop
			// compare equal to null at once, so IsShopSceneEnable and the depth logic in Update
			// see the shop as closed straight away.
			SetMode(m_kPrevMode);
			DestroyImmediate(m_goShop);
		}
        // Reached on every path that does not close an option window, even when no shop was open.
        MainController.dataMgr.RefreshUserMoney();
    }

    public bool IsShopSceneEnable()
    {
        // Unity's overloaded null check also reports a destroyed screen as closed.
        if (m_goShop != null)
            return true;
        return false;
    }

    public void OnChatOpen()
    {
        if (Singleton<TutorialUIManager>.instance.IsTutorial())
            return;

        // A missing key reads as 0 and opens common chat; 1 opens guild chat, and any other value
        // opens nothing.
        int iChatState = PlayerPrefs.GetInt("ChatDefault");            

        if(iChatState == 0)
            MainController.ShowChatBox(NGUIChat.EChatType.CHAT_COMMON);
        else if(iChatState == 1)
            MainController.ShowChatBox(NGUIChat.EChatType.CHAT_GUILD);
    }

	public void ShowOption()
	{
        if (Singleton<TutorialUIManager>.instance.IsTutorial())
            return;

		// Any open option window is destroyed first, so at most one exists.
		OnCloseOption();

		m_goOption = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, nguiWidget.optionPrefab);
	}

	public void OnCloseOption()
	{
		if(m_goOption != null)
		{
			NGUITools.Destroy(m_goOption);
			// The field is cleared explicitly so that later null checks see the window as gone.
			m_goOption = null;
		}
	}

	public void SetUICamera(Camera kCam)
	{
		// Without an anchor assigned, the camera is ignored.
		if(uiAnchor != null)
		{
			uiAnchor.uiCamera = kCam;
		}
	}
}
