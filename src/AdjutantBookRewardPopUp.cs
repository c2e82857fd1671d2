/*
 * Shows the reward popup for one adjutant book entry and claims that reward from the server.
 * SetEpisodeReWardInfo fills the card, the texts and three reward slots from an
 * AdjutantBookReward. Before each slot reads them, GetPathStr sets the shared name and icon-path
 * fields. BtnActive then draws the button for rewardState. RewardBtnClk sends the claim for
 * bookType, and RequestAdjutantRewardCallback offers a retry box, reports a server error, or on
 * success tells the scene set by SetParents and switches the popup to its completed state.
 */
using SimpleJSON;
using UnityEngine;

public class AdjutantBookRewardPopUp : MonoBehaviour
{
	public UILabel titleLabel;

	public UILabel textLabel;

	public UILabel[] RewardLabelArr = new UILabel[4];

	public UITexture[] rewardTextureArr = new UITexture[4];

	public GameObject AdjutantCardPrefab;

	public UIWidget[] rewardPlaceArr = new UIWidget[4];

	public UITexture rewardBtn;

	public UILabel RewardComplteLabel;

	public UITexture rewardListPlace;

	public UITexture rewardNamePlace;

	public UILabel rewardNameLabel;

	private string rewardNameStr = string.Empty;

	private string rewardTextStr = string.Empty;

	private AdjutantBookReward aAdjutantBookReward;

	private NGUIAdjutantCardNew mAdjutantCard;

	private Color mColor;

	private AdjutantBookScene CloseTarget;

	private stAdjutantData getCardData;

	/// <summary>
	/// Sent with every claim request; values of 10000 and up select the max-level text instead of
	/// the collection text.
	/// </summary>
	private int bookType;

	/// <summary>
	/// 0 draws a greyed button that ignores clicks and 1 draws a clickable one. Any other value
	/// shows the completed label, and a successful claim sets it to 2.
	/// </summary>
	private int rewardState;

	public void SetEpisodeReWardInfo(int m_BookType, AdjutantBookReward Reward, int m_RewardState, int MaxLv, string AdjutantName)
	{
		bookType = m_BookType;
		rewardState = m_RewardState;
		aAdjutantBookReward = Reward;
		// Removes the card made by an earlier call so that reopening the popup does not stack
		// cards under slot 0.
		if (mAdjutantCard != null)
		{
			Object.DestroyImmediate(rewardPlaceArr[0].gameObject.GetComponentInChildren<NGUIAdjutantCardNew>().gameObject);
			mAdjutantCard = null;
		}
		titleLabel.text = DataManager.TEXT("AdjutantBook_Collection_Rerawd");
		if (m_BookType < 10000)
		{
			textLabel.text = DataManager.TEXT("AdjutantBook_Reward_Title");
		}
		else
		{
			textLabel.text = DataManager.TEXT("AdjutantBook_MaxLevel_Reward");
		}
		rewardListPlace.gameObject.SetActive(true);
		rewardNamePlace.gameObject.SetActive(false);
		// The card is always created, but it is only filled, scaled and placed when DataManager
		// finds the id.
		mAdjutantCard = NGUITools.AddChild(rewardPlaceArr[0].gameObject, AdjutantCardPrefab.gameObject).GetComponent<NGUIAdjutantCardNew>();
		if (DataManager.GetAdjutantData(aAdjutantBookReward.nNftid, out getCardData))
		{
			mAdjutantCard.SetInfo(getCardData, false, false);
			mAdjutantCard.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			mAdjutantCard.transform.localPosition = new Vector3(0f, -30f, 0f);
			mAdjutantCard.SetAdjutantBookStyle();
		}
		// Slots 1 to 3 are filled here, each right after GetPathStr updates rewardNameStr and
		// rewardTextStr. For example, GOLD with value1 500 gives the gold text, a line break, then
		// 500 followed by the count text.
		GetPathStr(aAdjutantBookReward.szcurrentType1);
		RewardLabelArr[1].text = rewardNameStr + "\n " + aAdjutantBookReward.value1.ToString() + DataManager.TEXT("AdjutantBook_Collection_Count");
		rewardTextureArr[1].mainTexture = Resources.Load<Texture2D>(rewardTextStr);
		rewardTextureArr[1].MakePixelPerfect();
		GetPathStr(aAdjutantBookReward.szcurrentType2);
		RewardLabelArr[2].text = rewardNameStr + "\n " + aAdjutantBookReward.value2.ToString() + DataManager.TEXT("AdjutantBook_Collection_Count");
		rewardTextureArr[2].mainTexture = Resources.Load<Texture2D>(rewardTextStr);
		rewardTextureArr[2].MakePixelPerfect();
		GetPathStr(aAdjutantBookReward.szcurrentType3);
		RewardLabelArr[3].text = rewardNameStr + "\n " + aAdjutantBookReward.value3.ToString() + DataManager.TEXT("AdjutantBook_Collection_Count");
		rewardTextureArr[3].mainTexture = Resources.Load<Texture2D>(rewardTextStr);
		rewardTextureArr[3].MakePixelPerfect();
		BtnActive();
	}

	private void BtnActive()
	{
		switch (rewardState)
		{
		case 0:
			mColor = rewardBtn.color;
			mColor.r = 0.5f;
			mColor.g = 0.5f;
			mColor.b = 0.5f;
			mColor.a = 0.7f;
			rewardBtn.color = mColor;
			RewardComplteLabel.gameObject.SetActive(false);
			rewardBtn.gameObject.SetActive(true);
			rewardBtn.GetComponentInChildren<UILabel>().text = DataManager.TEXT("AdjutantBook_Reward_Gain");
			break;
		case 1:
			mColor = rewardBtn.color;
			mColor.r = 1f;
			mColor.g = 1f;
			mColor.b = 1f;
			mColor.a = 1f;
			rewardBtn.color = mColor;
			RewardComplteLabel.gameObject.SetActive(false);
			rewardBtn.gameObject.SetActive(true);
			rewardBtn.GetComponentInChildren<UILabel>().text = DataManager.TEXT("AdjutantBook_Reward_Gain");
			break;
		default:
			rewardBtn.gameObject.SetActive(false);
			RewardComplteLabel.gameObject.SetActive(true);
			RewardComplteLabel.text = DataManager.TEXT("AdjutantBook_RewardComplete");
			break;
		}
	}

	/// <summary>
	/// A type other than the four listed leaves both fields as the previous call set them.
	/// </summary>
	private void GetPathStr(string szName)
	{
		switch (szName)
		{
		case "JEWEL":
		case "CRYSTAL":
			rewardNameStr = DataManager.TEXT("AdjutantBook_Reward_Ruby");
			rewardTextStr = "Images/UI/New/UI_Common_icon_Ruby";
			break;
		case "GOLD":
			rewardNameStr = DataManager.TEXT("AdjutantBook_Reward_Gold");
			rewardTextStr = "Images/UI/New/UI_Common_icon_Gold";
			break;
		case "FRIEND_POINT":
			rewardNameStr = DataManager.TEXT("AdjutantBook_Reward_FriendShip");
			rewardTextStr = "Images/UI/New/UI_Common_icon_Friendship";
			break;
		}
	}

	/// <summary>
	/// The stored scene is called by RequestAdjutantRewardCallback on success, so it must be set
	/// before a claim is sent.
	/// </summary>
	public void SetParents(AdjutantBookScene obj)
	{
		CloseTarget = obj;
	}

	public void RewardBtnClk()
	{
		// In state 0 the greyed button stays visible but no request is sent.
		if (rewardState != 0)
		{
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_RequestAdjutantBookReward(RequestAdjutantRewardCallback, bookType);
		}
	}

	public void RequestAdjutantRewardCallback(WWWProxy results)
	{
		// On a transport error the wait screen is closed. The retry box then resends the same
		// request for bookType and shows the wait screen again.
		if (results.www.error != null)
		{
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>RequestAdjutantRewardCallback : Cannot Connect to Server</color>");
			RetryConnectMessageBox(new EventDelegate(delegate
			{
				NGUIWaitScreen.Begin(true);
				MainController.dataMgr.SCV_RequestAdjutantBookReward(RequestAdjutantRewardCallback, bookType);
			}));
		}
		else if (results.isDone)
		{
			NGUIWaitScreen.End();
			DataManager.DebugLog("SCV_RequestAdjutantBookReward : " + results.text);
			JSONNode jSONNode = JSON.Parse(results.text);
			// int.Parse throws if the reply lacks a numeric result field.
			int num = int.Parse(jSONNode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				string title = DataManager.TEXT("AdjutantBook_Reward_Gain");
				string msg = DataManager.TEXT("AdjutantBook_Reward_Mail");
				NGUIMessageBox.CreateMessageBox(title, msg);
				CloseTarget.RewardComplete();
				// Setting state 2 makes BtnActive hide the claim button and show the completed
				// label.
				rewardState = 2;
				BtnActive();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
		else
		{
			// A reply that is neither an error nor done is handled like a connection failure and
			// gets the same retry box.
			NGUIWaitScreen.End();
			DataManager.DebugLog("AdjutantBookRewardPopUp.RequestAdjutantRewardCallback.Fail : " + results.text);
			RetryConnectMessageBox(new EventDelegate(delegate
			{
				NGUIWaitScreen.Begin(true);
				MainController.dataMgr.SCV_RequestAdjutantBookReward(RequestAdjutantRewardCallback, bookType);
			}));
		}
	}

	public static void RetryConnectMessageBox(EventDelegate reconnect)
	{
		string title = DataManager.TEXT("Error");
		string msg = DataManager.TEXT("Disconnect server. retry connect.");
		NGUIMessageBox nGUIMessageBox = NGUIMessageBox.CreateMessageBox(title, msg);
		// The box cannot be closed with its close button. Reconnect goes in the third
		// registerEvent slot, and waitTimeByMilliseconds is set to 60000, that is 60 seconds.
		nGUIMessageBox.EnableCloseButton(false);
		nGUIMessageBox.waitTimeByMilliseconds = 60000;
		nGUIMessageBox.registerEvent(null, null, reconnect);
	}

	public void Close()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Resends the claim for the current bookType without showing the wait screen.
	/// </summary>
	private void RetrySCV_RequestAdjutantReward()
	{
		MainController.dataMgr.SCV_RequestAdjutantBookReward(RequestAdjutantRewardCallback, bookType);
	}
}
