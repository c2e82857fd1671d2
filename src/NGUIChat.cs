/*
 * Runs the chat window: it sends typed lines to common or guild chat, lists received lines in two
 * text lists and handles channel changes. Each received line is a header and a payload joined by
 * ':'. ParseChatHeader picks an action from the header: it can switch chat server, reset the
 * session back to the title scene, or build item-gain, notice and mission texts for the broadcast
 * banner. The chat type set by SetChatType or the tab buttons decides where OnInputSubmit sends
 * and what the channel label shows. LateUpdate decides each frame whether the guild reconnect
 * button is visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NGUIChat : MonoBehaviour
{

	/// <summary>
	/// Received headers are matched with string.Contains, not equality, so any header that holds
	/// one of these words selects its branch in ParseChatHeader.
	/// </summary>
	public static string ROOM_INDEX = "ROOM_INDEX";

	public static string CHAT = "CHAT";

	public static string MOVE_SERVER_YES = "MOVE_SERVER_YES";

	public static string MOVE_SERVER_NO = "MOVE_SERVER_NO";

	public static string BROAD_CAST = "BROAD_CAST";

	public static string UNIFIED = "UNIFIED";

	public static string NOTICE = "NOTICE";

	public static string GAIN = "GAIN";

	public static string REBOOT = "REBOOT";

	public static string GUILD_ENTER = "GUILD_ENTER";

	public static string GUILD_WAR = "GUILDWAR";
	public static string GUILD_WAR_NOTICE = "GWNOTICE";

	public static string COMPLETE_MISSION = "COMPLETE_MISSION";

	// Other names the guild screens use for the reply headers above
	public static string aaMessagegroup { get { return CHAT; } }
	/// <summary>
	/// Each alias returns a constant above, so changing a constant also changes what its alias
	/// yields.
	/// </summary>
	public static string aaSuccess { get { return MOVE_SERVER_YES; } }
	public static string aaManagerId { get { return MOVE_SERVER_NO; } }
	public static string aaSystem { get { return BROAD_CAST; } }
	public static string aaSuspend { get { return REBOOT; } }
	public static string aaNotice { get { return NOTICE; } }
	public static string COMMAND_DIRECT_TYPE { get { return BROAD_CAST; } }
	public static string COMMAND_ACHIEVE { get { return GAIN; } }
	public static string NORMAL { get { return GUILD_WAR; } }			// guild war chat ("battleChat" sent)
	public static string SYSTEM { get { return GUILD_WAR_NOTICE; } }	// guild war notice ("gwNotice" sent)

	/// <summary>
	/// These int codes are separate from EChatType; only CHAT_COMMON and CHAT_GUILD share their
	/// values with its members.
	/// </summary>
	public const int CHAT_COMMON = 0;
	public const int CHAT_GUILD = 1;

	public const int CHAT_BROADCAST = 2; // 방송 메세지는 채팅 프로토콜로 받지만, 타입을 구분해서 관리하면 편하기 때문에 추가함.

	public const int CHAT_GUILDWAR = 3;
	public const int CHAT_GW_NOTICE = 4;

	public const int CHAT_NOTICE = 5;
	public const int CHAT_COMPLETE_MISSION = 6;

	/// <summary>
	/// Sets the tab toggle and the channel label for the given type. Unlike the tab buttons it does
	/// not store the choice in PlayerPrefs, and a type other than common or guild is only stored.
	/// </summary>
	public void SetChatType(EChatType type)
	{
		this.m_eChatType = type;

		switch (this.m_eChatType)
		{
		case EChatType.CHAT_COMMON:
		{
			if (this.commonChatToggle != null)
			{
				this.commonChatToggle.value = true;				
			}

			this.channelButtonMove.enabled = true;
			// The shown channel is m_chatChnNumber plus MainController's m_chatRoom, so 3 and 100
			// show 103.
			this.channelNumbeLabel.text = string.Format(DataManager.TEXT("Channel No.{0:n0}"), this.m_chatChnNumber + MainController.Instance.m_chatRoom);
		}
			break;
		case EChatType.CHAT_GUILD:
		{
			if (this.guildChatToggle != null)
			{
				this.guildChatToggle.value = true;								
			}

			this.channelButtonMove.enabled = false;
			this.channelNumbeLabel.text = DataManager.TEXT("Channel_Guild");
		}
			break;
		}

	}


	public UIWidget channelContainer;

	public UIInput channelInput;

	public UILabel channelLabel;

	public UIButton channelButtonMove;

	public UIInput chatMessageInput;

	public UILabel chatMessageLabel;

	public UITextList textList;

	public UILabel channelNumbeLabel;

	public UITextList guildTextList;

	public UIButton guildReconButton;

	public UIToggle commonChatToggle;
	public UIToggle guildChatToggle;


	/// <summary>
	/// Set from the last ROOM_INDEX line; it is always shown added to MainController's m_chatRoom.
	/// </summary>
	protected int m_chatChnNumber; // 채팅방 번호

	private EChatType m_eChatType;

	/// <summary>
	/// Holds the adjutant item-gain texts added to the common list; OnDeleteFirstText removes an
	/// entry when the list drops that line.
	/// </summary>
	protected HashSet<string> m_recvCompleteMissionSet = new HashSet<string>();


	/// <summary>
	/// Starts with the channel panel hidden and the message input focused. It also hooks the list's
	/// first-line deletion so that m_recvCompleteMissionSet follows what the list still shows.
	/// </summary>
	private void Awake()
	{
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		NGUITools.SetActive(this.channelContainer.gameObject, false);

		this.chatMessageInput.isSelected = true;
		this.channelInput.RemoveFocus();
		if (this.textList != null)
		{
			this.textList.onDeleteFirstText = new UITextList.OnDeleteFirstText(OnDeleteFirstText);
		}
	}

	private void Start()
	{
		switch (this.m_eChatType)
		{
		case EChatType.CHAT_COMMON:
			{
				this.channelNumbeLabel.text = string.Format(DataManager.TEXT("Channel No.{0:n0}"), this.m_chatChnNumber + MainController.Instance.m_chatRoom);
			}
			break;
		case EChatType.CHAT_GUILD:
			{
				this.channelNumbeLabel.text = DataManager.TEXT("Channel_Guild");
			}
			break;
		default:
			break;
		}
	}

	private void LateUpdate()
	{
		// The guild reconnect button shows only when DebugConnect is set, no guild socket exists
		// and the reconnect attempts are used up.
		if (DataManager.DebugConnect && !MainController.Instance.IsGuildSockCreated() && MainController.Instance.IsOverReconnectCount())
		{
			this.SetEnableReconnectButton(true);
		}
		else
		{
			this.SetEnableReconnectButton(false);
		}
	}

	private void SetEnableReconnectButton(bool isEnable)
	{
		if (this.guildReconButton == null)
		{
			return;
		}

		// Skips SetActive when the state already matches, since this runs every frame.
		if (this.guildReconButton.gameObject.activeInHierarchy == isEnable)
		{
			return;
		}

		this.guildReconButton.gameObject.SetActive(isEnable);
	}

	public void OnClickOpenChangeChannelPanel(GameObject obj)
	{
		// Opening the channel panel moves focus from the message input to the channel input;
		// closing it moves focus back.
		NGUITools.SetActive(this.channelContainer.gameObject, true);
		this.chatMessageInput.isSelected = false;
		this.channelInput.isSelected = true;
	}

	public void OnClickCloseChangeChannelPanel(GameObject obj)
	{
		NGUITools.SetActive(this.channelContainer.gameObject, false);
		this.chatMessageInput.isSelected = true;
		this.channelInput.isSelected = false;
	}

	public void OnClickCommonChatButton(GameObject obj)
	{
		this.m_eChatType = EChatType.CHAT_COMMON;
		this.channelButtonMove.enabled = true;
		this.channelNumbeLabel.text = string.Format(DataManager.TEXT("Channel No.{0:n0}"), this.m_chatChnNumber + MainController.Instance.m_chatRoom);
		// Stores 0 for common and 1 for guild under "ChatDefault".
		PlayerPrefs.SetInt("ChatDefault", 0);
	}

	public void OnClickGuildChatButton(GameObject obj)
	{

		this.m_eChatType = EChatType.CHAT_GUILD;
		this.channelButtonMove.enabled = false;
		this.channelNumbeLabel.text = DataManager.TEXT("Channel_Guild");
		PlayerPrefs.SetInt("ChatDefault", 1);
	}
	
	public void OnClickGuildReconnectButton(GameObject obj)
	{
		MainController.Instance.ReconnectGuildManually();
		// The button hides at once; LateUpdate shows it again on the next frame if the reconnect
		// conditions still hold.
		this.SetEnableReconnectButton(false);
	}

	public void OnClickClose(GameObject obj)
	{
		MainController.HideChatBox();
	}

	/// <summary>
	/// Splits a received line on ':' into a header and payload and returns the text to show, or
	/// empty when nothing should be listed. Payloads keep any ':' they hold.
	/// </summary>
	private string ParseChatHeader(string t, bool isGuild = false)
	{
		string[] array = t.Split(new char[]
		{
			':'
		}, 2);
		string result = string.Empty;
		if (array.Length < 2)
		{
			return result;
		}
		// Branches are tried in order and matched by substring, so the first constant found in the
		// header wins. In the guild stream a ROOM_INDEX header matches no branch and yields empty.
		if (array[0].Contains(ROOM_INDEX) && !isGuild)
		{
			// Only a number that parses is announced, so "ROOM_INDEX:3" with m_chatRoom 100 shows
			// channel 103 in the banner and the list. A failed parse still sets m_chatChnNumber to
			// 0, because TryParse writes its out argument.
			if (int.TryParse(array[1], out this.m_chatChnNumber))
			{
				result = string.Format(DataManager.TEXT("Enter the channel No.{0:n0}"), this.m_chatChnNumber + MainController.Instance.m_chatRoom);
				this.channelNumbeLabel.text = string.Format(DataManager.TEXT("Channel No.{0:n0}"), this.m_chatChnNumber + MainController.Instance.m_chatRoom);
				if (NGUIBroadCast.Instance != null)
				{
					NGUIBroadCast.Instance.Show(result);
				}
			}
		}
		else if (array[0].Contains(CHAT))
		{
			result = array[1];
			if (NGUIBroadCast.Instance != null)
			{
				NGUIBroadCast.Instance.Show(result);
			}
		}
		else if (array[0].Contains(MOVE_SERVER_YES))
		{
			DataManager.DebugLog(MOVE_SERVER_YES + " " + array[1]);
			// The payload is trimmed of CR, LF and quotes, then needs at least four tab-separated
			// fields: field 1 is the new room offset and field 3 the server passed to
			// SetChattingServer.
			array[1] = array[1].Trim(new char[] { '\r', '\n', '"' });
			string[] array2 = array[1].Split(new char[]
			{
				'\t'
			});
			int chatRoom;
			if (array2.Length < 4 || !int.TryParse(array2[1], out chatRoom))
			{
				return result;
			}
			MainController.Instance.m_chatRoom = chatRoom;
			MainController.dataMgr.SetChattingServer(array2[3]);
			// The old chat connection is closed before the async connect to the newly set server.
			// This branch returns empty, so nothing is listed.
			MainController.Instance.DisconnectChat();
			MainController.Instance.ConnectChatServerAsync();
		}
		else if (array[0].Contains(MOVE_SERVER_NO))
		{
			DataManager.DebugLog(MOVE_SERVER_NO + " " + array[1]);
		}
		else if (array[0].Contains(GUILD_ENTER))
		{
			result = string.Format(DataManager.TEXT("Chat_EnterGuild"), string.Format(DataManager.TEXT("chat_gain_nickname1"), array[1])); 

			if (NGUIBroadCast.Instance != null)
			{
				NGUIBroadCast.Instance.Show(result);
			}
		}
		else if (array[0].Contains(BROAD_CAST))
		{
			// Broadcast payloads have the form "subtype-rest"; split on every '-', only the text
			// before a second '-' reaches the handlers below.
			array[1] = array[1].Trim(new char[] { '\r', '\n', '"' });
			string[] array5 = array[1].Split(new char[]
			{
				'-'
			});
			if (array5.Length < 2)
			{
				return result;
			}
			// A REBOOT broadcast wipes the session. It clears the adjutant and network-user lists,
			// replaces the account with a fresh stAccount and drops loginData. It then raises
			// noRetryConnectChat before closing the chat and guild sockets and loads the title
			// scene.
			if (array5[0].Contains(REBOOT))
			{
				if (DataManager.currentAccountData.m_listAdjutant != null)
				{
					DataManager.currentAccountData.m_listAdjutant.Clear();
				}
				if (DataManager.currentAccountData.NetworkUser != null)
				{
					DataManager.currentAccountData.NetworkUser.Clear();
				}

				DataManager.currentAccountData = null;
				DataManager.loginData = null;
				DataManager.currentAccountData = new stAccount();

				MainController.Instance.noRetryConnectChat = true;
				MainController.Instance.DisconnectChat();

				MainController.Instance.DisconnectGuild();

				MainController.Instance.uiCurrentScene.NextScene(E_SCENE.eSCENE_TITLE, 0);
			}
			else if (array5[0].Contains(GAIN))
			{

				if (DataManager.currentUserData.m_UserState == 1) // 강화 전투 상태
				{
					return result;
				}                

				// The GAIN rest has the form "nickname/itemId/placeId". A line with fewer than
				// three parts, a non-numeric place or an unknown shop id is dropped.
				string[] array3 = array5[1].Split(new char[]
				{
					'/'
				});
				if (array3.Length < 3)
				{
					return result;
				}
                
				string param_nickname = string.Format(DataManager.TEXT("chat_gain_nickname1"), array3[0]);
                string p31boxID = array3[1];
                string place = string.Empty;
				int placeID;
				if (!int.TryParse(array3[2], out placeID))
				{
					return result;
				}
				// Places 0 to 6 map to fixed text keys; any other number is read as a shop id, and
				// that shop's Code becomes the text key.
				if (placeID == 0) // PEEK_BROAD_SCENE 시나리오 반복 성공 보상
				{
					place = DataManager.TEXT("Scenario");
                }
				else if (placeID == 1) // PEEK_BROAD_FUSION 유닛 융합시
				{
					place = DataManager.TEXT("Fusion");
                }
				else if (placeID == 2) // PEEK_BROAD_UNIT_UPGRADE 유닛 진화시
				{
					place = DataManager.TEXT("evolution");
                }
				else if (placeID == 3) // PEEK_BROAD_ADJUTANT_UPGRADE 부관 재융합시
				{
					place = DataManager.TEXT("Adjutant ReFusion");
                }
				else if (placeID == 4) // PEEK_BROAD_ADJUTANT_DISASSEMBLY 부관 분해시
				{
					place = DataManager.TEXT("Adjutant Disassemble");
				}
				else if (placeID == 5) // PEEK_BROAD_INVASION_CLEAR 침공 토벌자 보상
				{
					place = DataManager.TEXT("InvasionPopup_MessageCaption"); 
				}
				else if (placeID == 6) // PEEK_BROAD_ACH_GET 업적 보상 
				{
					place = DataManager.TEXT("Achievement");
				}
				else // 상점 타입
				{
					stShopData shopData;
					if (DataManager.GetShopData(placeID, out shopData))
					{
						place = DataManager.TEXT(shopData.Code);
					}
					else
						return result;
				}

				stAdjutantData adjutData;
				// The item id is tried first as an adjutant and only then parsed as an equipment
				// id; if neither matches, the result stays empty.
				if (DataManager.GetAdjutantData(p31boxID, out adjutData))
				{
					//부관 아이템
					int conversionG = (int)adjutData.grade;

					string gradeSetRed = string.Empty;
					// Grades 5, 6 and 7 get an NGUI color tag; other grades get none, yet the text
					// still ends with "[-]".
					if (conversionG == 5)
						gradeSetRed += "[3c88fa]";
					else if (conversionG == 6)
						gradeSetRed += "[00ffff]";
					else if (conversionG == 7)
						gradeSetRed += "[ff5e00]";

					string gradeText = gradeSetRed;
					gradeText += String.Format(DataManager.TEXT("{0}star"), conversionG.ToString()) + " " + DataManager.TEXT(adjutData.name) + "[-]";

					// The list line uses chat_gain_gain2 with both item and place and fills the
					// {0}/{1} slots as well as the $NAME/$WHERE markers. The banner uses
					// chat_gain_gain1 with the item only.
					result = param_nickname + string.Format(DataManager.TEXT("chat_gain_gain2"), gradeText, place);
                    result = NGUIGameUtils.HangulUtil.Replace(result, "$NAME", gradeText);
                    result = NGUIGameUtils.HangulUtil.Replace(result, "$WHERE", place);

                    if (NGUIBroadCast.Instance != null && !string.IsNullOrEmpty(result))
                    {
                        string broardTemp = param_nickname + string.Format(DataManager.TEXT("chat_gain_gain1"), gradeText);
                        broardTemp = NGUIGameUtils.HangulUtil.Replace(broardTemp, "$NAME", gradeText);
                        NGUIBroadCast.Instance.Show(broardTemp);
                    }

                    if (!string.IsNullOrEmpty(result))
					{
						// Only adjutant gains are recorded here; the equipment path below adds
						// nothing to the set.
						m_recvCompleteMissionSet.Add(result);
					}
					return result;
				}

				// 장비 아이템
				stAdjutantItem equipData;
				int equipID;
				if (int.TryParse(p31boxID, out equipID) && DataManager.GetAdjutantItem(equipID, out equipData))
				{
					string gradeText = string.Empty;

					// Grades S and R share the S label and color tag and A has its own; any other
					// grade puts no label before the name.
					if (equipData.grade_default == DataManager.m_nRT_S || equipData.grade_default == DataManager.GRADE_R)
					{
						gradeText = DataManager.TEXT("AdjutantItem_Grade_S") + "[EDDE4B]";
					}
					else if (equipData.grade_default == DataManager.m_nRT_A)
					{
						gradeText = DataManager.TEXT("AdjutantItem_Grade_A") + "[7E20BD]";
					}

					string hitButChannel = string.Empty;
					hitButChannel += gradeText + " " + DataManager.TEXT(equipData.name) + "[-]";

					result = param_nickname + string.Format(DataManager.TEXT("chat_gain_gain2"), hitButChannel, place); 

                    result = NGUIGameUtils.HangulUtil.Replace(result, "$NAME", hitButChannel);
                    result = NGUIGameUtils.HangulUtil.Replace(result, "$WHERE", place);

                    if (NGUIBroadCast.Instance != null && !string.IsNullOrEmpty(result))
                    {
                        string broardTemp = param_nickname + string.Format(DataManager.TEXT("chat_gain_gain1"), hitButChannel);
                        broardTemp = NGUIGameUtils.HangulUtil.Replace(broardTemp, "$NAME", hitButChannel);
                        NGUIBroadCast.Instance.Show(broardTemp);
                    }
                }
			}
			else if (array5[0].Contains(UNIFIED))
			{
				// A UNIFIED broadcast carries only a nickname.
				string param_nickname = string.Format(DataManager.TEXT("chat_gain_nickname1"), array5[1]);
				result = param_nickname + DataManager.TEXT("chat_unified");

				if (NGUIBroadCast.Instance != null)
				{
					NGUIBroadCast.Instance.Show(result);
				}
			}
			else if (array5[0].Contains(NOTICE))
			{
				result = string.Format(DataManager.TEXT("chat_notice1"), array5[1]);
				if (NGUIBroadCast.Instance != null)
				{
					// Notices go to the banner through ShowNotice rather than Show, and
					// OnChatReceive skips the slang filter for them.
					NGUIBroadCast.Instance.ShowNotice(result);
				}
			}
			
		}
		else if (array[0].Contains((COMPLETE_MISSION)))
		{
			// COMPLETE_MISSION:2:2
			array = t.Split(new char[] { ':' });
			// The line is split again on every ':', so it needs exactly three parts and two
			// integers. The mission is queued whenever the banner exists, but it is shown only
			// while the lobby or dominion selection scene exists. Nothing is listed.
			if (array.Length != 3)
			{
				return result;
			}

			int mission1;
			int mission2;
			if (!int.TryParse(array[1], out mission1) || !int.TryParse(array[2], out mission2))
			{
				return result;
			}

			if (NGUIBroadCast.Instance != null)
			{
				NGUIBroadCast.Instance.InsertCompletedMission(mission1, mission2);
			}

			if (NGUIBroadCast.Instance != null && (MainController.Instance.GetLobbyScene() != null 
				|| MainController.Instance.GetSelectDominionScene() != null))
			{
				NGUIBroadCast.Instance.ShowCompletedMission();


			}
		}

		return result;
	}

	/// <summary>
	/// Repeats the BROAD_CAST notice test of ParseChatHeader. It splits on every ':', so only the
	/// payload up to the next ':' is checked.
	/// </summary>
	private bool IsNotice(string t)
	{
		string[] array = t.Split(new char[]
		{
			':'
		});
		if (array.Length < 2)
		{
			return false;
		}
		if (array[0].Contains(BROAD_CAST))
		{
			array[1] = array[1].Trim(new char[] { '\r', '\n', '"' });
			string[] array2 = array[1].Split(new char[]
			{
				'-'
			});
			if (array2.Length < 2)
			{
				return false;
			}
			if (array2[0].Contains(NOTICE))
			{
				return true;
			}
		}
		return false;
	}

	public void OnChatReceive(string msg)
	{
		if (this.textList != null && !string.IsNullOrEmpty(msg))
		{
			// The notice test has to run on the raw line, before msg is replaced by the parsed
			// text.
			bool bNotice = IsNotice(msg);
			msg = this.ParseChatHeader(msg, false);
			if (!string.IsNullOrEmpty(msg))
			{
				string value;
				if (bNotice)
				{
					value = msg;
				}
				else
				{
					value = NGUIGameUtils.FilteringSlangWord(msg);
				}
				msg = value;
				this.textList.Add(msg);
			}
		}
	}

	public void OnGuildReceive(string msg)
	{
		if (this.guildTextList != null && !string.IsNullOrEmpty(msg))
		{
			// Guild lines pass isGuild so that ROOM_INDEX is not acted on, and every shown guild
			// line goes through the slang filter.
			msg = this.ParseChatHeader(msg, true);
			if (!string.IsNullOrEmpty(msg))
			{
				msg = NGUIGameUtils.FilteringSlangWord(msg);
				this.guildTextList.Add(msg);
			}
		}
	}
	public void OnInputSubmit(GameObject go)
	{
		// Submitting from the channel field only drops its focus; the room move happens in
		// OnClickChangeChannelButton.
		if (UIInput.selection == this.channelInput)
		{
			this.channelInput.isSelected = false;
		}
		else
		{
			// Sending requires textList to be set, even for guild chat.
			if (UIInput.selection == this.chatMessageInput && this.textList != null)
			{
				// After NGUI symbols are stripped, bell, backspace, tab, newline, escape and
				// delete become spaces. Only an empty result is held back, and then the input
				// keeps its text.
				string text = NGUIText.StripSymbols(this.chatMessageInput.value);
				text = text.Replace('\a', ' ');
				text = text.Replace('\b', ' ');
				text = text.Replace('\t', ' ');
				text = text.Replace('\n', ' ');
				text = text.Replace('\u001b', ' ');
				text = text.Replace('\u007f', ' ');
				if (!string.IsNullOrEmpty(text))
				{
					// With type NONE nothing is sent, yet the input is still cleared.
					switch (this.m_eChatType)
					{
					case EChatType.CHAT_COMMON:
						MainController.dataMgr.CHAT_SendChat(text);
						break;
					case EChatType.CHAT_GUILD:
						MainController.dataMgr.GUILD_SendChat(text);
						break;
					}
					this.chatMessageInput.value = string.Empty;
					this.chatMessageInput.isSelected = false;
				}
			}
		}
	}

	public void OnClickChangeChannelButton(GameObject obj)
	{
		string value = this.channelInput.value;
		bool flag = false;
		// Every character must pass DataManager.IsNumeric and the whole must fit an int. An empty
		// field or an overflowing number shows the error box instead.
		for (int i = 0; i < value.Length; i++)
		{
			if (!DataManager.IsNumeric(value[i]))
			{
				flag = true;
				break;
			}
		}
		int num;
		if (!flag && int.TryParse(this.channelInput.value, out num))
		{
			// The typed number goes to CHAT_MoveRoom as typed, without the m_chatRoom offset that
			// is added for display.
			MainController.dataMgr.CHAT_MoveRoom(num);
		}
		else
		{
			string caption = DataManager.TEXT("Chatting");
			string message = DataManager.TEXT("Wrong channel number.");
			NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}

		// The panel closes whichever way the input turned out.
		this.OnClickCloseChangeChannelPanel(null);
	}

	/// <summary>
	/// Called by the text list when it drops its oldest line; removing a text that is not in the
	/// set does nothing.
	/// </summary>
	protected void OnDeleteFirstText(string msg)
	{
		if (this.m_recvCompleteMissionSet != null)
		{
			this.m_recvCompleteMissionSet.Remove(msg);
		}
	}

	public enum EChatType
	{
		NONE = -1,
		CHAT_COMMON = 0,
		CHAT_GUILD = 1,
	}
}
