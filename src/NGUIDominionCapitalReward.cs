/*
 * Shows four reward amounts (rice, gold, hammer, book) in labels laid out by a grid, in one of two
 * modes. Refresh turns on live mode and requests the dominion resources; the static callback
 * stores the parsed amounts in static fields, and each frame Update copies any changed static into
 * the instance fields and labels. SetRewardData turns live mode off and shows fixed amounts, kept
 * in _LandData for the getters.
 */
using UnityEngine;
using SimpleJSON;

public class NGUIDominionCapitalReward : MonoBehaviour
{
	public UIWidget riceContainer;
	public UIWidget goldContainer;
	public UIWidget hammerContainer;
	public UIWidget bookContainer;

	public UILabel riceLabel;
	public UILabel goldLabel;
	public UILabel hammerLabel;
	public UILabel bookLabel;

	public UIGrid rewardGrid;

	/// <summary>
	/// Written only by ReqDominionResourcesCallback and shared by every instance; the properties
	/// below return these same values.
	/// </summary>
	public static int rice;
	public static int gold;
	public static int hammer;
	public static int book;

	// Other names the dominion screens read the same amounts under
	public static int farm { get { return rice; } }
	public static int _nFarmRewardRecentAmount { get { return rice; } }
	public static int commerce { get { return gold; } }
	public static int CommerceRewardValue { get { return gold; } }
	public static int _nCommerceRewardRecentAmount { get { return gold; } }
	public static int _nForgingRewardRecentAmount { get { return hammer; } }
	public static int _nBookRewardRecentAmount { get { return book; } }

	/// <summary>
	/// Last values written to the labels in live mode; Update compares against them so that a label
	/// changes only when its static changes.
	/// </summary>
	public int nRice;
	public int nGold;
	public int nHammer;
	public int nBook;

	/// <summary>
	/// Set by Refresh and cleared by SetRewardData; Update does nothing while it is false.
	/// </summary>
	private bool _bUseRefresher = false;

	protected stDominionLandData _LandData;

	void Update()
	{
		if(_bUseRefresher == false)
			return;

		if(nRice != rice)
		{
			nRice = rice;
			riceLabel.text = nRice.ToString();
		}

		if(nGold != gold)
		{
			nGold = gold;
			goldLabel.text = nGold.ToString();
		}

		if(nHammer != hammer)
		{
			nHammer = hammer;
			hammerLabel.text = nHammer.ToString();
		}

		if(nBook != book)
		{
			nBook = book;
			bookLabel.text = nBook.ToString();
		}
	}

	/// <summary>
	/// With false, live mode is switched off and no request is sent.
	/// </summary>
	public void Refresh(bool useRefresher = true)
	{
		_bUseRefresher = useRefresher;

		if(useRefresher)
			MainController.dataMgr.SCV_ReqDominionResources (ReqDominionResourcesCallback);
	}

	// 패킷으로 받은 진지 보상 설정
	public void SetRewardData(int _riceValue, int _goldValue, int _hammerValue, int _bookValue)
	{
		_bUseRefresher = false;

		_LandData.riceCount = _riceValue;
		_LandData.goldCount = _goldValue;
		_LandData.hammerCount = _hammerValue;
		_LandData.bookCount = _bookValue;

		riceLabel.text = _riceValue.ToString();
		goldLabel.text = _goldValue.ToString();
		hammerLabel.text = _hammerValue.ToString();
		bookLabel.text = _bookValue.ToString();

		rewardGrid.Reposition();
	}

	public int GetLandRice()
	{ return _LandData.riceCount; }

	public int GetLandGold()
	{ return _LandData.goldCount; }

	public int GetLandHammer()
	{ return _LandData.hammerCount; }
	
	public int GetLandBook()
	{ return _LandData.bookCount; }

	public void SetCellWidth(int cellWidth)
	{
		rewardGrid.cellWidth = cellWidth;
		rewardGrid.Reposition();
	}

	/// <summary>
	/// On a connection error the wait screen is closed and nothing is stored; for a result code
	/// other than SUCCESS the statics keep their previous values.
	/// </summary>
	static void ReqDominionResourcesCallback(WWWProxy result)
	{
		if(result.error != null)
		{
			NGUIWaitScreen.End ();
			DataManager.DebugLog ("<color=red>ReqDominionResourcesCallback : Cannot Connect to Server</color>");
		}
		else if(result.isDone)
		{
			DataManager.DebugLog ("ReqDominionResourcesCallback : " + result.text);
			JSONNode rootNode = JSON.Parse (result.text);
			int nValue = int.Parse (rootNode ["result"]);
			DataManager.DebugLog ("nValue : " + nValue);

			if ( nValue == (int)E_ERROR_TYPE.SUCCESS)
			{
				rice = rootNode["rice"].AsInt;
				gold = rootNode["gold"].AsInt;
				hammer = rootNode["hammer"].AsInt;
				book = rootNode["book"].AsInt;
			}
		}
	}
}
