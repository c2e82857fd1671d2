/*
 * Renders one mail entry as a list row. SetInfo first clears the portrait texture's material, the
 * name label and the item icon. It then dispatches on the mail kind to a TYPE_ helper, which picks
 * the icon, its size and scale, and the count text from the reward type. Finally it fills the body
 * text from localized keys and refreshes the remaining-time label. The list feeds rows through
 * OnSetItemData, and the data object and the row point at each other through refListItem. Update
 * recomputes the remaining time every frame, and the button hands the data to the data's clickFunc
 * callback.
 */
using System;
using static NGUIGameUtils;
using UnityEngine;


public class NGUIMailItem : BaseListItem
{
	public UITexture m_UITexture_Icon;

	public UITexture m_UITexture_Slot;

	public UITexture m_UITexture_Adjutant;

	public UILabel m_UILabel_Name;

	public UILabel m_UILabel_Count;

	public UILabel m_UILabel_Remain;

	public UILabel m_UILabel_Contents;

	public UIButton m_UIButton_Get;

	public UILabel m_UILabel_Button;

	public NGUIMailItemData m_data;

	/// <summary>
	/// Latch set by OnClickButton so repeated taps send only one request; nothing in this class
	/// clears it.
	/// </summary>
	public bool m_bSend;

	// Whether the row still counts as unopened; the mail screen clears it when the mail is opened.
	public bool isNotice = true;

	/// <summary>
	/// Returns at once when handed the same data object, so rebinding a row to its current mail
	/// does no work and leaves the row as it is.
	/// </summary>
	public void SetInfo(NGUIMailItemData a)
	{
		if (this.m_data == a)
		{
			return;
		}
		this.m_data = a;
		a.refListItem = this;
		// These resets run before the kind-specific helper, so a recycled row drops the previous
		// mail's custom face material and name; the helpers then set only what their reward type
		// needs.
		NGUITools.SetActive(this.m_UITexture_Icon.gameObject, false);
		NGUITools.SetActive(this.m_UITexture_Slot.gameObject, true);
		this.m_UITexture_Adjutant.material = null;
		this.m_UILabel_Name.text = string.Empty;
		// Kinds other than these five get no helper, so only the resets above and the body text
		// below apply to them.
		if (a.info.eEMailKind == NGUIMail.EMailKind.MAIL)
		{
			this.TYPE_MAIL();
		}
		else if (a.info.eEMailKind == NGUIMail.EMailKind.RATION)
		{
			this.TYPE_RATION();
		}
		else if (a.info.eEMailKind == NGUIMail.EMailKind.GOTCHA)
		{
			this.TYPE_GOTCHA();
		}
		else if (a.info.eEMailKind == NGUIMail.EMailKind.AUCTION)
		{
			this.TYPE_AUCTION();
		}
		else if (a.info.eEMailKind == NGUIMail.EMailKind.FRIENDSHIP)
		{
			this.TYPE_FRIENDSHIP();
		}
		if (a.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_SHOP_ITEM)
		{
			// If the shop entry is not found, the body label is not written here and keeps
			// whatever text it already had.
			if (DataManager.GetShopData(a.info.itemIndex, out var shopData))
			{
				this.m_UILabel_Contents.text = HangulUtil.Replace(DataManager.TEXT("GET_MAIL_BY_ITEM_REWARD"), "$NAME", DataManager.TEXT(shopData.strNameKey));
			}
		}
		else if (a.info.eEMailKind != NGUIMail.EMailKind.FRIENDSHIP && a.info.eEMailType != NGUIMail.EMailType.PROFIT_AUCTION && a.info.eEMailType != NGUIMail.EMailType.ADJUTANT_AUCTION)
		{
			// Friendship mails and the two auction types are excluded because TYPE_FRIENDSHIP and
			// TYPE_AUCTION already wrote their own body text, which this block would otherwise
			// overwrite.
			string key = string.Empty;
			int mailTypeIndex = (int)a.info.eEMailType;
			// Values outside 0 through 103 use the fallback key; any other value builds the key
			// from the enum name, so a type named X looks up GET_MAIL_BY_X.
			if (mailTypeIndex < 0 || mailTypeIndex >= 104)
			{
				key = "GET_MAIL_BY_UNKNOWN";
			}
			else
			{
				key = "GET_MAIL_BY_" + a.info.eEMailType.ToString();
			}
			this.m_UILabel_Contents.text = DataManager.TEXT(key);
		}
		// Fills the label immediately so the row does not show stale text until the next Update.
		this.UpdateRemainTime();
		this.m_UILabel_Button.text = DataManager.TEXT("Get");
	}

	/// <summary>
	/// flag stays true unless the adjutant face path below sizes the texture itself; the shared
	/// sizing block at the end runs only while it is true.
	/// </summary>
	private void TYPE_MAIL()
	{
		bool flag = true;
		if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_GOLD)
		{
			this.m_UITexture_Adjutant.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Gold");
		}
		else if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_RUBY)
		{
			this.m_UITexture_Adjutant.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");
		}
		else if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_CRYSTAL)
		{
			this.m_UITexture_Adjutant.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Crystal_Icon");
		}
		else if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_TICKET_0)
		{
			this.m_UITexture_Adjutant.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Rice");
		}
		else if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_TICKET_1)
		{
			this.m_UITexture_Adjutant.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Scroll");
		}
		else if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_TICKET_2)
		{
			this.m_UITexture_Adjutant.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Sword");
		}
		else if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_HONOR_POINT)
		{
			this.m_UITexture_Adjutant.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Honor");
		}
		else if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_ADJUTANT || this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.BOOK_ADJUTANT)
		{
			// Adjutant rewards show a masked face portrait, drawn with a per-row material that
			// combines the face and alpha-mask textures. If either lookup fails, flag stays true,
			// and any texture already on the widget gets the generic sizing instead.
			if (DataManager.GetAdjutantData(this.m_data.info.adjutantIndex, out var data))
			{
				this.m_UILabel_Name.text = DataManager.TEXT(data.name);
				if (DataManager.GetFaceAlphaData(data.illustration, out var data2))
				{
					this.m_UITexture_Adjutant.mainTexture = MainController.dataMgr.LoadFaceImages(data2.m_strFaceImage);
					Material material = new Material(Shader.Find("TK/UnlitFace"));
					material.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(data2.m_strFaceImage));
					material.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(data2.m_strAlphaImage));
					material.SetFloat("_AlphaIndex", data2.m_nAlphaIndex);
					this.m_UITexture_Adjutant.material = material;
					this.m_UITexture_Adjutant.width = data2.m_nWidth;
					this.m_UITexture_Adjutant.height = data2.m_nHeight;
					this.m_UITexture_Adjutant.transform.localScale = new Vector3(0.18f, 0.18f, 1f);
					this.m_UITexture_Adjutant.transform.localPosition = Vector3.zero;
					flag = false;
				}
			}
		}
		else if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_ITEM)
		{
			if (DataManager.GetItemList(this.m_data.info.itemIndex, out var itemData))
			{
				this.m_UITexture_Adjutant.mainTexture = MainController.dataMgr.LoadItemImages(itemData.strIcon);
				this.m_UILabel_Name.text = DataManager.TEXT(itemData.strItemNameKey);
			}
		}
		else if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_SHOP_ITEM)
		{
			if (DataManager.GetShopData(this.m_data.info.itemIndex, out var shopData))
			{
				this.m_UITexture_Adjutant.mainTexture = MainController.dataMgr.LoadShopImages(shopData.strIcon);
				this.m_UILabel_Name.text = string.Empty;
			}
		}
		else
		{
			this.m_UILabel_Name.text = string.Empty;
			this.m_UILabel_Count.text = string.Empty;
		}
		// Sizes the widget to the texture's native pixels, then scales by reward type: items to
		// 0.65, shop, bought and book adjutant rewards to 0.3 on every axis, and everything else
		// to 1.
		if (this.m_UITexture_Adjutant.mainTexture != null && flag)
		{
			this.m_UITexture_Adjutant.width = this.m_UITexture_Adjutant.mainTexture.width;
			this.m_UITexture_Adjutant.height = this.m_UITexture_Adjutant.mainTexture.height;
			if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_ITEM)
			{
				this.m_UITexture_Adjutant.transform.localScale = new Vector3(0.65f, 0.65f, 1f);
			}
			else if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_SHOP_ITEM || this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.BOUGHT_ADJUTANT || this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.BOOK_ADJUTANT)
			{
				this.m_UITexture_Adjutant.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
			}
			else
			{
				this.m_UITexture_Adjutant.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}
		// Runs for every reward type and so replaces the count cleared in the fallback branch. The
		// n0 format adds group separators with no decimals, so 12500 shows as "x 12,500" under a
		// culture that groups with commas.
		this.m_UILabel_Count.text = $"x {this.m_data.info.rewardValue:n0}";
	}

	/// <summary>
	/// Only the three ticket rewards load an icon; whatever texture is on the widget is then shown
	/// at native size and scale 1.
	/// </summary>
	private void TYPE_RATION()
	{
		if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_TICKET_0)
		{
			this.m_UITexture_Adjutant.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Rice");
		}
		else if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_TICKET_1)
		{
			this.m_UITexture_Adjutant.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Scroll");
		}
		else if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_TICKET_2)
		{
			this.m_UITexture_Adjutant.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Sword");
		}
		if (this.m_UITexture_Adjutant.mainTexture != null)
		{
			this.m_UITexture_Adjutant.width = this.m_UITexture_Adjutant.mainTexture.width;
			this.m_UITexture_Adjutant.height = this.m_UITexture_Adjutant.mainTexture.height;
			this.m_UITexture_Adjutant.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		this.m_UILabel_Count.text = $"x {this.m_data.info.rewardValue:n0}";
	}

	/// <summary>
	/// ADJUTANT_BOOK_REWARD gets a fixed body text. All other friendship mails choose a key by PvP
	/// win, PvP loss or default, and format it with the sender name as {0} and the reward value as
	/// {1}.
	/// </summary>
	private void TYPE_FRIENDSHIP()
	{
		if (this.m_data.info.eEMailType != NGUIMail.EMailType.ADJUTANT_BOOK_REWARD)
		{
			this.m_UITexture_Adjutant.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Friendship");
			this.m_UILabel_Name.text = "+";
			this.m_UILabel_Count.text = $"x {this.m_data.info.rewardValue:n0}";
			string key = "Friendship_Point_Mail";
			if (this.m_data.info.eEMailType == NGUIMail.EMailType.FRIEND_PVP_WIN_REWARD)
			{
				key = "FriendBattle_Point_Win_Mail";
			}
			else if (this.m_data.info.eEMailType == NGUIMail.EMailType.FRIEND_PVP_LOSE_REWARD)
			{
				key = "FriendBattle_Point_Lose_Mail";
			}
			this.m_UILabel_Contents.text = string.Format(DataManager.TEXT(key), this.m_data.info.senderName, this.m_data.info.rewardValue);
		}
		else
		{
			this.m_UITexture_Adjutant.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Friendship");
			this.m_UILabel_Contents.text = DataManager.TEXT("GET_MAIL_BY_ADJUTANT_BOOK_REWARD");
			this.m_UILabel_Count.text = $"x {this.m_data.info.rewardValue:n0}";
		}
	}

	/// <summary>
	/// Neither name nor count is shown for any gotcha reward. A shop-item reward whose shop entry
	/// is missing falls back to the premium adjutant shop image, as bought adjutants do.
	/// </summary>
	private void TYPE_GOTCHA()
	{
		if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_SHOP_ITEM)
		{
			if (DataManager.GetShopData(this.m_data.info.itemIndex, out var data))
			{
				this.m_UITexture_Adjutant.mainTexture = MainController.dataMgr.LoadShopImages(data.strIcon);
				this.m_UILabel_Name.text = string.Empty;
				this.m_UILabel_Count.text = string.Empty;
			}
			else
			{
				this.m_UITexture_Adjutant.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Adjutant_Premium");
				this.m_UILabel_Name.text = string.Empty;
				this.m_UILabel_Count.text = string.Empty;
			}
		}
		else if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.BOUGHT_ADJUTANT)
		{
			this.m_UITexture_Adjutant.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Adjutant_Premium");
			this.m_UILabel_Name.text = string.Empty;
			this.m_UILabel_Count.text = string.Empty;
		}
		else
		{
			this.m_UILabel_Name.text = string.Empty;
			this.m_UILabel_Count.text = string.Empty;
		}
		if (this.m_UITexture_Adjutant.mainTexture != null)
		{
			this.m_UITexture_Adjutant.width = this.m_UITexture_Adjutant.mainTexture.width;
			this.m_UITexture_Adjutant.height = this.m_UITexture_Adjutant.mainTexture.height;
			// Other reward types are only resized, so they keep whatever scale the transform
			// already had.
			if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_SHOP_ITEM || this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.BOUGHT_ADJUTANT)
			{
				this.m_UITexture_Adjutant.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
			}
		}
	}

	/// <summary>
	/// Bought adjutants first get the premium shop image at 0.3. If both the adjutant and its face
	/// data are found, the masked portrait replaces it at 0.18. The count is cleared in either
	/// case.
	/// </summary>
	private void TYPE_AUCTION()
	{
		if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.BOUGHT_ADJUTANT)
		{
			this.m_UITexture_Adjutant.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Adjutant_Premium");
			this.m_UILabel_Name.text = string.Empty;
			this.m_UITexture_Adjutant.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
			if (DataManager.GetAdjutantData(this.m_data.info.adjutantIndex, out var data))
			{
				this.m_UILabel_Name.text = DataManager.TEXT(data.name);
				if (DataManager.GetFaceAlphaData(data.illustration, out var data2))
				{
					this.m_UITexture_Adjutant.mainTexture = MainController.dataMgr.LoadFaceImages(data2.m_strFaceImage);
					Material material = new Material(Shader.Find("TK/UnlitFace"));
					material.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(data2.m_strFaceImage));
					material.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(data2.m_strAlphaImage));
					material.SetFloat("_AlphaIndex", data2.m_nAlphaIndex);
					this.m_UITexture_Adjutant.material = material;
					this.m_UITexture_Adjutant.width = data2.m_nWidth;
					this.m_UITexture_Adjutant.height = data2.m_nHeight;
					this.m_UITexture_Adjutant.transform.localScale = new Vector3(0.18f, 0.18f, 1f);
					this.m_UITexture_Adjutant.transform.localPosition = Vector3.zero;
				}
			}
			this.m_UILabel_Count.text = string.Empty;
		}
		else if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_RUBY)
		{
			this.m_UITexture_Adjutant.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");
			if (this.m_UITexture_Adjutant.mainTexture != null)
			{
				this.m_UITexture_Adjutant.width = this.m_UITexture_Adjutant.mainTexture.width;
				this.m_UITexture_Adjutant.height = this.m_UITexture_Adjutant.mainTexture.height;
			}
			this.m_UITexture_Adjutant.transform.localScale = new Vector3(1f, 1f, 1f);
			this.m_UILabel_Count.text = $"x {this.m_data.info.rewardValue:n0}";
		}
		else if (this.m_data.info.eEMailRewardType == NGUIMail.EMailRewardType.REWARD_CRYSTAL)
		{
			this.m_UITexture_Adjutant.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Crystal_Icon");
			if (this.m_UITexture_Adjutant.mainTexture != null)
			{
				this.m_UITexture_Adjutant.width = this.m_UITexture_Adjutant.mainTexture.width;
				this.m_UITexture_Adjutant.height = this.m_UITexture_Adjutant.mainTexture.height;
			}
			this.m_UITexture_Adjutant.transform.localScale = new Vector3(1f, 1f, 1f);
			this.m_UILabel_Count.text = $"x {this.m_data.info.rewardValue:n0}";
		}
		else
		{
			this.m_UILabel_Name.text = string.Empty;
			this.m_UILabel_Count.text = string.Empty;
			this.m_UITexture_Adjutant.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		// This is the body text that SetInfo skips for these two mail types: profit auctions
		// format rewardValue as the ruby amount, and adjutant auctions format the grade and the
		// localized name.
		if (this.m_data.info.eEMailType == NGUIMail.EMailType.PROFIT_AUCTION)
		{
			this.m_UILabel_Contents.text = string.Format(DataManager.TEXT("Get {0} rubys from the auction."), this.m_data.info.rewardValue);
		}
		else if (this.m_data.info.eEMailType == NGUIMail.EMailType.ADJUTANT_AUCTION && DataManager.GetAdjutantData(this.m_data.info.adjutantIndex, out var data3))
		{
			this.m_UILabel_Contents.text = string.Format(DataManager.TEXT("Get {0} star {1} adjutant from the auction."), data3.grade, DataManager.TEXT(data3.name));
		}
	}

	/// <summary>
	/// Recomputes the remaining-time text every frame, so the countdown stays current while the row
	/// is visible.
	/// </summary>
	private void Update()
	{
		this.UpdateRemainTime();
	}

	private void UpdateRemainTime()
	{
		// expiredDate is converted to local time before the difference is taken, so it is compared
		// on the same basis as DataManager.dtNow.
		TimeSpan timeSpan = this.m_data.info.expireDate.ToLocalTime().Subtract(DataManager.dtNow);
		// Only the largest unit that is positive is shown. For example, 1 day 5 hours gives 1 with
		// the Days text, and 0 days 3 hours 20 minutes gives 3 with the Hours text. Once the
		// expiry has passed, every component is zero or negative, so the label holds only the
		// empty colour tags.
		int days = timeSpan.Days;
		int hours = timeSpan.Hours;
		int minutes = timeSpan.Minutes;
		int seconds = timeSpan.Seconds;
		// NGUI colour markup: the text is wrapped in a red tag, and the closing [-] is appended
		// below.
		this.m_UILabel_Remain.text = "[ff0000]";
		if (days > 0)
		{
			this.m_UILabel_Remain.text += string.Format(DataManager.TEXT("Remain {0}{1}"), days, DataManager.TEXT("Days"));
		}
		else if (hours > 0)
		{
			this.m_UILabel_Remain.text += string.Format(DataManager.TEXT("Remain {0}{1}"), hours, DataManager.TEXT("Hours"));
		}
		else if (minutes > 0)
		{
			this.m_UILabel_Remain.text += string.Format(DataManager.TEXT("Remain {0}{1}"), minutes, DataManager.TEXT("Minutes"));
		}
		else if (seconds > 0)
		{
			this.m_UILabel_Remain.text += string.Format(DataManager.TEXT("Remain {0}{1}"), seconds, DataManager.TEXT("Seconds"));
		}
		this.m_UILabel_Remain.text += "[-]";
	}

	/// <summary>
	/// Called by the list when it binds this row; obj must be an NGUIMailItemData, or the cast
	/// throws.
	/// </summary>
	public override void OnSetItemData(int idx, object obj)
	{
		base.index = idx;
		this.SetInfo((NGUIMailItemData)obj);
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}

	/// <summary>
	/// The latch is set and the wait screen is started before the callback runs, so the callback
	/// receives the data while input is already blocked.
	/// </summary>
	public void OnClickButton(GameObject obj)
	{
		if (this.m_bSend)
		{
			return;
		}
		this.m_bSend = true;
		NGUIWaitScreen.Begin(true);
		if (this.m_data.clickFunc != null)
		{
			this.m_data.clickFunc(this.m_data);
		}
	}

	/// <summary>
	/// Sends both messages up the hierarchy in order, inventory scene move first and mail close
	/// second; any receiver of either name on this object or its parents handles it.
	/// </summary>
	public void InvenMove()
	{
		base.SendMessageUpwards("InvenSceneMove");
		base.SendMessageUpwards("OnClickMailClose");
	}
}
/// <summary>
/// Holds one mail's info together with its click callback and a back-reference to the row currently
/// showing it, which SetInfo assigns.
/// </summary>
public class NGUIMailItemData
{
	public delegate void OnClickMailButton(NGUIMailItemData a);

	public NGUIMail.stMailInfo info;

	public OnClickMailButton clickFunc;

	public NGUIMailItem refListItem;

	/// <summary>
	/// Returns a reference to the info field itself, so writes made through mailInfo change the
	/// stored value rather than a copy.
	/// </summary>
	public ref NGUIMail.stMailInfo mailInfo { get { return ref info; } }
}
