/*
 * Lists guild members who could be given one dominion land, asks the player to confirm, and hands
 * the choice to callbacks set by the caller, with a guild chat panel beside the list.
 * SetGuildLandInfo stores the dominion, the selected land and both callbacks, then rebuilds the
 * list. Start also builds the list from whatever data is stored at that point, and starts the chat
 * panel sliding out of view. Each member row reports its click through OnClickMemberItem, which
 * opens a yes/no box whose yes handler calls giftLandDelegate. Incoming chat lines pass through
 * ParseChatHeader, which can also switch chat servers or send the player back to the title scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NGUIGuildDominionGiftLand : TKPopup
{
	[Serializable]
	public class NGUIWidget
	{
		public AdvenceListContent guildScrollView;
		public UIScrollView guildUIScroll;

		public UILabel captionLabel;
        public UIWidget chatContainer;
		public UIButton chatToggleButton;
		public UITexture chatToggleArrow;
		public UIInput chatInput;
		public UITextList chatTextList;
		public UIButton getLandButton;

		/// <summary>
		/// True when the next toggle click should slide the chat panel down out of view, and false
		/// when it should slide the panel back up. Each tween's finish handler flips it.
		/// </summary>
		public bool isChatCollapse;
	}

	/// <summary>
	/// Receives the land's dominion index and the chosen member's id.
	/// </summary>
	public delegate void OnClickGiftLandDelegate(int landIndex, string memberNo);
	public NGUIWidget widget;
	public OnClickGiftLandDelegate giftLandDelegate = null;

	public delegate void OnClickGetLandDelegate(int landIndex);
	public OnClickGetLandDelegate getLandDelegate = null;

	stGuildDominion m_GuildDominion;
	stGuildWarLand m_GuildLand;

    void Awake()
    {
		this.BroadcastMessage ("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

	protected override void Start ()
	{
		MakeGuildGiftLandList ();

		// With the flag true, the toggle call below moves the panel to y = -300, so the screen
		// opens with chat hidden.
		widget.isChatCollapse = true;
		OnClickToggleChatWindow ();
	}

	public void SetGuildLandInfo(GuildDominionScene3D.EMode mode, stGuildDominion a_guilddominiondata, stGuildWarLand a_guildLandData, OnClickGiftLandDelegate a_giftLandDel, OnClickGetLandDelegate a_getLandDel)
	{
		// Index 0 counts as no land: nothing is stored and the list keeps its previous contents.
		if(a_guildLandData.dominionLandIndex == 0) {
			DataManager.DebugLogError("Invalid land index");
			return;
		}

		stGuildMemberData selectData;
		// The popup is filled only for a player whose account id is found in the guild member
		// table.
		if(false == DataManager.Instance.m_GuildDicMemberData.TryGetValue(DataManager.m_AccountData.strAccountID, out selectData)) {
			DataManager.DebugLogError("[NGUIGuardianBattle] not guild memeber");
			return;
		}

		stDominionLandData dominionlandData;
		if(DataManager.GetDominionLandData(a_guildLandData.dominionLandIndex, out dominionlandData)) {
			if(null != widget.captionLabel) {
				widget.captionLabel.text = String.Format(DataManager.TEXT("GuildDominion_{0}SelectCaptain"), DataManager.TEXT(dominionlandData.landName));
			}
		}

		if(null != widget.getLandButton){
			// The take-back button appears only when the land has a previous owner; an empty value
			// and the literal text "null" both count as none.
			NGUITools.SetActive(widget.getLandButton.gameObject, false == String.IsNullOrEmpty(a_guildLandData.oldCorpsOwner) && false == a_guildLandData.oldCorpsOwner.Equals("null"));
		}

		m_GuildDominion = a_guilddominiondata;
		m_GuildLand = a_guildLandData;
		giftLandDelegate = a_giftLandDel;
		getLandDelegate = a_getLandDel;

		// The list is rebuilt after the fields above are stored, because the rebuild reads
		// m_GuildDominion.
		MakeGuildGiftLandList ();
	}

	void MakeGuildGiftLandList()
	{
		List<object> guildMemberList = new List<object> ();
		// Holds the ids of members who are already the previous owner of some land; those members
		// are left out of the candidates. If landInfo is null, every guild member is listed.
		HashSet<string> landMemberSet = new HashSet<string> ();
		if(null != m_GuildDominion.landInfo) {
			for (int i = 0; i < m_GuildDominion.landInfo.Length; ++i) {
				if(false == String.IsNullOrEmpty(m_GuildDominion.landInfo [i].oldCorpsOwner) && false == m_GuildDominion.landInfo [i].oldCorpsOwner.Equals("null")) {
					landMemberSet.Add(m_GuildDominion.landInfo [i].oldCorpsOwner);
				}
			}
		}

		foreach (stGuildMemberData itemData in DataManager.Instance.m_GuildDicMemberData.Values) {
			if(!landMemberSet.Contains(itemData.memberId)) {
				NGUIGuildDominionGiftLandItemData itemUpdate = new NGUIGuildDominionGiftLandItemData ();
				itemUpdate.guildMemberData = itemData;
				// Each row calls back into this popup, so the confirmation uses the land held in
				// m_GuildLand.
				itemUpdate.giftLandItemDelegate = OnClickMemberItem;
				guildMemberList.Add (itemUpdate);
			}
		}

		// The third argument is the same one NGUIGuildDominionLandList passes as its resetScroll
		// flag.
		widget.guildScrollView.setData (guildMemberList, false, true);
	}

	public void OnClickMemberItem(NGUIGuildDominionGiftLandItemData itemData)
	{
		NGUIGuildDominionGiftLandItemData clickData = itemData;
		if(null == clickData || null == giftLandDelegate) {
			return;
		}

		string title = DataManager.TEXT("Notice_title");
		string message = string.Empty;
		string nick = string.Empty;
		string landname = string.Empty;

		stGuildMemberData giftMemberData;
		// Nicknames are looked up again in the member table; a member that is not found leaves an
		// empty name in the message.
		if(DataManager.Instance.m_GuildDicMemberData.TryGetValue(clickData.guildMemberData.memberId, out giftMemberData)) {
			nick = giftMemberData.nickname;
		}

		stDominionLandData dominionlandData;
		if(DataManager.GetDominionLandData(m_GuildLand.dominionLandIndex, out dominionlandData)) {
			landname = DataManager.TEXT(dominionlandData.landName);
		}

		// The message takes one of two forms. With a previous owner it carries the land name, that
		// owner's nickname and the new member's nickname; otherwise it carries only the land name
		// and the new nickname.
		if(!string.IsNullOrEmpty(m_GuildLand.oldCorpsOwner) && false == m_GuildLand.oldCorpsOwner.Equals("null")) {
			string memberNick = string.Empty;
			if(DataManager.Instance.m_GuildDicMemberData.TryGetValue(m_GuildLand.oldCorpsOwner, out giftMemberData)) {
				memberNick = giftMemberData.nickname;
			}
			message = String.Format(DataManager.TEXT("GuildDominion_GetAndGiftLand?"), landname, memberNick, nick);
		} else {
			message = String.Format(DataManager.TEXT("GuildDominion_GifLand?"), landname, nick);
		}

		NGUIMessageBox ngui = NGUIMessageBox.CreateMessageBox (title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
		// The handler captures clickData and reads m_GuildLand only when yes is pressed, so it
		// uses the land stored at that moment.
		ngui.registerEvent (new EventDelegate(delegate(){
			giftLandDelegate(m_GuildLand.dominionLandIndex, clickData.guildMemberData.memberId);
		}));
	}

	public void OnClickGetLandButton()
	{
		if(null == getLandDelegate) {
			return;
		}

		string oldnick = string.Empty;
		string landname = string.Empty;

		stGuildMemberData memberData;
		// oldCorpsOwner is used as a member-table key; if it is not found, the old nickname in the
		// message stays empty.
		if(DataManager.Instance.m_GuildDicMemberData.TryGetValue(m_GuildLand.oldCorpsOwner, out memberData)) {
			oldnick = memberData.nickname;
		}

		stDominionLandData dominionlandData;
		if(DataManager.GetDominionLandData(m_GuildLand.dominionLandIndex, out dominionlandData)) {
			landname = DataManager.TEXT(dominionlandData.landName);
		}

		string title = DataManager.TEXT("Notice_title");
		string message = String.Format(DataManager.TEXT("GuildDominion_GetLand?"), landname, oldnick);

		NGUIMessageBox ngui = NGUIMessageBox.CreateMessageBox (title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
		// Runs only when the player confirms; answering no sends nothing.
		ngui.registerEvent (new EventDelegate(delegate(){
			getLandDelegate(m_GuildLand.dominionLandIndex);
		}));
	}

    public void OnChatReceive(string receiveStr)
    {
        if(null != widget.chatTextList)
        {
			if(!string.IsNullOrEmpty(receiveStr)) {
				// Header parsing returns an empty string for control lines and malformed text, and
				// the check below then drops the line.
				receiveStr = ParseChatHeader(receiveStr);
			}

			if(!string.IsNullOrEmpty(receiveStr)) {
				// Slang filtering runs only on the body that will be shown, after the header has
				// been removed.
				receiveStr = NGUIGameUtils.FilteringSlangWord(receiveStr);
				widget.chatTextList.Add (receiveStr);
			}
        }
    }

	/// <summary>
	/// Lines have the form "header:body"; text with no colon gives an empty string, which the
	/// caller drops. The body is all the text after the first colon, colons included.
	/// </summary>
	private string ParseChatHeader(string receiveStr, bool isBattleChat = false)
	{
		string[] input_list = receiveStr.Split(new char[] { ':' }, 2);

		string message = string.Empty;
		if (input_list.Length < 2)
		{
			return message;
		}

		// Header checks run in order and the first match wins. Only group lines and system notices
		// produce text to display.
		if (input_list[0].Contains(NGUIChat.aaMessagegroup))
		{
			message = input_list[1];
		}
		else if (input_list[0].Contains(NGUIChat.aaSuccess))
		{
			DataManager.DebugLog(NGUIChat.aaSuccess + " " + input_list[1]);
			// Line breaks and quotes at both ends are trimmed before the body is split on tabs.
			input_list[1] = input_list[1].Trim(new char[] { '\r', '\n', '\"' });

			// Field 1 must be an integer room number, because int.Parse throws otherwise. Field 3
			// is the chat server, so at least four fields are needed.
			string[] paramList = input_list[1].Split(new char[] { '\t' });
			MainController.Instance.m_chatRoom = int.Parse(paramList[1]);
			MainController.dataMgr.SetChattingServer(paramList[3]);
			// Once the room and server are stored, the current chat connection is closed and a new
			// one is started with them.
			MainController.Instance.DisconnectChat();
			MainController.Instance.ConnectChatServerAsync();
		}
		else if (input_list[0].Contains(NGUIChat.aaManagerId))
		{
			DataManager.DebugLog(NGUIChat.aaManagerId + " " + input_list[1]);
		}
		else if (input_list[0].Contains(NGUIChat.aaSystem))
		{
			input_list[1] = input_list[1].Trim(new char[] { '\r', '\n', '\"' });

			// System text has the form "kind-detail"; text without a dash shows nothing.
			string[] temp = input_list[1].Split(new char[] { '-' });
			if (temp.Length < 2) 
			{
				return message;
			}

			// A suspension clears the inventory and server selection, replaces the account with a
			// fresh stAccount and drops stage data. It then blocks chat retries, disconnects chat
			// and guild, and loads the title scene; the method returns empty text.
			if (temp[0].Contains(NGUIChat.aaSuspend))
			{
				if (null != DataManager.m_AccountData.InventoryData)
				{
					DataManager.m_AccountData.InventoryData.Clear();
				}
				if (null != DataManager.m_AccountData.SelectServerData)
				{
					DataManager.m_AccountData.SelectServerData.Clear();
				}
				DataManager.m_AccountData = null;
				DataManager.m_StageData = null;
				DataManager.m_AccountData = new stAccount();
				MainController.Instance.noRetryConnectChat = true;
				MainController.Instance.DisconnectChat();
				MainController.Instance.DisconnectGuild();
				MainController.Instance.uiCurrentScene.NextScene(E_SCENE.eSCENE_TITLE, 0);
			}
			else if (temp[0].Contains(NGUIChat.aaNotice))
			{
				// Split on '-' has no limit, so when the text has more dashes only the part
				// between the first and second dash is shown.
				message = String.Format(DataManager.TEXT("chat_notice1"), temp[1]);
			}
		}

		return message;
	}

    public void OnInputSubmit(GameObject go)
    {
        if (null != widget.chatTextList)
        {
            // Symbols are stripped, and bell, backspace, tab, newline, escape and delete
            // characters are each replaced with a space, so the sent text stays on one line.
            string text = NGUIText.StripSymbols(widget.chatInput.value);
            text = text.Replace('\a', ' ');
            text = text.Replace('\b', ' ');
            text = text.Replace('\t', ' ');
            text = text.Replace('\n', ' ');
            text = text.Replace(char.ConvertFromUtf32(27)[0], ' ');
            text = text.Replace('\x7F', ' ');

            // Only non-empty text is sent; after sending, the input is cleared and unfocused.
            if (!string.IsNullOrEmpty(text)) {
				
                MainController.dataMgr.GUILD_SendChat(text);

                widget.chatInput.value = string.Empty;
                widget.chatInput.isSelected = false;
            }
        }
    }

    public void OnClickToggleChatWindow()
    {
		if (null == widget.chatContainer)
			return;

        if (widget.isChatCollapse) {
            // The tween takes 0.1 s. The toggle button is disabled below and is re-enabled only by
            // the tween's finish handler.
            UITweener tweener = TweenPosition.Begin(widget.chatContainer.gameObject, 0.1f, new Vector3(0, -300.0f, 0));
            tweener.SetOnFinished (new EventDelegate.Callback (OnFinishedHideChatWindow));           
        } else {
            UITweener tweener = TweenPosition.Begin(widget.chatContainer.gameObject, 0.1f, new Vector3(0, 0.0f, 0));
			tweener.SetOnFinished (new EventDelegate.Callback (OnFinishedShowChatWindow));
        }

		widget.chatToggleButton.enabled = false;
    }

	void OnFinishedShowChatWindow()
	{
		widget.isChatCollapse = true;
		widget.chatToggleButton.enabled = true;
		// The arrow is reset to no rotation when the panel is shown and turned 180 degrees when it
		// is hidden.
		widget.chatToggleArrow.transform.localRotation = Quaternion.identity;
	}

	void OnFinishedHideChatWindow()
	{
		widget.isChatCollapse = false;
		widget.chatToggleButton.enabled = true;
		widget.chatToggleArrow.transform.localRotation = Quaternion.Euler (new Vector3 (0f, 0f, 180f));
	}
}
