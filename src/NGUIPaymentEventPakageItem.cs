/*
 * Draws one row of the payment event list from an NGUIPaymentEventPakageItemData: a localized
 * threshold description, up to two rewards and a receive button whose state depends on the
 * player's accumulated payment and the package's receiveState. The list control calls
 * OnSetItemData when it binds a row, and the button calls OnEnterClick, which passes the row to
 * the data's onClick handler. After a successful claim the owner calls CompleteReward to play a
 * stamp animation and lock the button.
 */
using UnityEngine;

//-------------------------------------------------------------------
// 충전 이벤트 패키지
public class NGUIPaymentEventPakageItem : BaseListItem {
	//-------------------------------------------------------------------
	[System.Serializable]
	public class RewardUI {
		public UILabel nameLabel;
		public UITexture imageTexture;
	}

	//-------------------------------------------------------------------
	public UILabel descLabel;			// 설명
	public UIButton receiveButton;		// 보상받기 버튼
	public UITexture receiveTexture;
	public UILabel noticeLabel;			// 설명
	public UITexture strickenTexture = null;		// 받았음 X
	public UITexture stampTexture = null;		// 받았음 스탬프
	public RewardUI reward_0;
	public RewardUI reward_1;
	//-------------------------------------------------------------------
	public NGUIPaymentEventPakageItemData data;

	private void Awake() {
		// Broadcasts OnLocalize to the child components when the row is created; the message needs
		// no receiver.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	private void Start() {

	}

	// 공통 - 데이터 적용시 내용변경
	public override void OnSetItemData( int _index, object _indexedValue ) {
		base.OnSetItemData( _index, _indexedValue );

		NGUIPaymentEventPakageItemData itemData = (NGUIPaymentEventPakageItemData)_indexedValue;
		// Skips the redraw when the same package comes again with an unchanged receiveState; a
		// changed state, such as after a claim, passes through and redraws the row.
		if(data != null && data.eventPakage != null && itemData != null && itemData.eventPakage != null && 
		   data.eventPakage.id == itemData.eventPakage.id && data.eventPakage.receiveState == itemData.eventPakage.receiveState) {
			return;
		}
		
		// From here data.eventPakage is used without checks, so a row must get data that carries a
		// package.
		data = itemData;

		if(descLabel != null) {
			if(DataManager.m_AssetName == "KRW") {
				descLabel.text = string.Format(DataManager.TEXT("PayEvent_WonDesc"), data.eventPakage.payment);
			} else if(DataManager.m_AssetName == "USD") {
				descLabel.text = string.Format(DataManager.TEXT("PayEvent_DollarDesc"), data.eventPakage.usdPayment);
			}
		}

		// Each reward has two value slots: the first holds SHOP ids and the second holds amounts
		// for the other types, e.g. rewardType_0 GOLD with rewardValue_1 500 shows the gold image
		// labeled 500.
		SetReward(reward_0, data.eventPakage.rewardType_0, data.eventPakage.rewardValue_0, data.eventPakage.rewardValue_1);
		SetReward(reward_1, data.eventPakage.rewardType_1, data.eventPakage.rewardValue_2, data.eventPakage.rewardValue_3);

		// Both marks are hidden first, so a reused row never keeps the marks of an earlier
		// package.
		if(stampTexture != null) {
			NGUITools.SetActive(stampTexture.gameObject, false);
		}
		if(strickenTexture != null) {
			NGUITools.SetActive(strickenTexture.gameObject, false);
		}

		// Three states. If the threshold is reached and claimed, the button is off and grey and
		// the marks are shown. If it is reached but unclaimed, the button is on and white. If it
		// is not reached, the button is off and grey with a shortfall note. E.g. 50000 accumulated
		// against a 30000 threshold with receiveState 0 enables the button.
		if(DataManager.myInfo.payment.accumPayment >= data.eventPakage.payment) {
			if(data.eventPakage.receiveState == 1) {
				if(receiveButton != null) {
					receiveButton.isEnabled = false;
				}
				if(receiveButton != null) {
					receiveButton.defaultColor = new Color(0.5f, 0.5f, 0.5f);
				}
				if(noticeLabel != null) {
					// The text is wrapped in an NGUI color tag that [-] closes.
					noticeLabel.text = "[c3ddee]"+DataManager.TEXT("receive complete")+"[-]";
				}
				if(stampTexture != null) {
					NGUITools.SetActive(stampTexture.gameObject, true);
				}
				if(strickenTexture != null) {
					NGUITools.SetActive(strickenTexture.gameObject, true);
				}
			} else {
				if(receiveButton != null) {
					receiveButton.isEnabled = true;
				}
				if(receiveButton != null) {
					receiveButton.defaultColor = new Color(1f, 1f, 1f);
				}
				if(noticeLabel != null) {
					noticeLabel.text = "[2ff915]"+DataManager.TEXT("growth receive")+"[-]";
				}
			}
		} else {
			if(receiveButton != null) {
				receiveButton.isEnabled = false;
			}
			if(receiveButton != null) {
				receiveButton.defaultColor = new Color(0.5f, 0.5f, 0.5f);
			}
			if(noticeLabel != null) {
				noticeLabel.text = "[c3ddee]"+DataManager.TEXT("PayEvent_Shortfall")+"[-]";
			}
		}
	}

	private void SetReward(RewardUI rewardUI, string rType, int value_0, int value_1)
	{
		if (rewardUI == null) {
			return;
		}
		string rewardType =rType;
		// A null or unmatched type leaves the slot's texture and label untouched.
		switch (rewardType)
		{
		case "SHOP":
			SetShopItemUI(value_0, rewardUI.imageTexture, rewardUI.nameLabel);
			break;
		case "GOLD":
			SetGoldUI(value_1, rewardUI.imageTexture, rewardUI.nameLabel);
			break;
		case "JEWEL":
			SetJewelUI(value_1, rewardUI.imageTexture, rewardUI.nameLabel);
			break;
		case "RICE":
			SetRiceUI(value_1, rewardUI.imageTexture, rewardUI.nameLabel);
			break;
		case "CRYSTAL":
			SetCrystalUI(value_1, rewardUI.imageTexture, rewardUI.nameLabel);
			break;
		}
	}

	//-------------------------------------------------------------------
	private void SetShopItemUI(int id, UITexture texture, UILabel nameLbl) {
		if(texture == null || nameLbl == null) {
			return;
		}
		
		stShopData shopData;
		// An id that is not in the shop data leaves the slot unchanged.
		if(DataManager.GetShopData(id, out shopData)) {
			texture.mainTexture = MainController.dataMgr.LoadShopImages(shopData.strIcon);
			// Free aspect lets MakePixelPerfect size the widget to the image, and then a fixed
			// scale shrinks it; each reward type uses its own scale.
			texture.aspectRatio = UIWidget.AspectRatioSource.Free;
			texture.MakePixelPerfect();
			texture.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			nameLbl.text = DataManager.TEXT(shopData.strNameKey);
		}
	}
	
	//-------------------------------------------------------------------
	private void SetGoldUI(int value, UITexture texture, UILabel nameLbl) {
		// Unlike the shop setter, this setter and the other amount setters expect both widgets to
		// be assigned.
		texture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Gold_100000");
		texture.aspectRatio = UIWidget.AspectRatioSource.Free;
		texture.MakePixelPerfect();
		texture.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		nameLbl.text = value.ToString();
	}
	
	//-------------------------------------------------------------------
	private void SetJewelUI(int value, UITexture texture, UILabel nameLbl) {
		texture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Jewel_300");
		texture.aspectRatio = UIWidget.AspectRatioSource.Free;
		texture.MakePixelPerfect();
		texture.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
		nameLbl.text = value.ToString();
	}
	
	//-------------------------------------------------------------------
	private void SetRiceUI(int value, UITexture texture, UILabel nameLbl) {
		texture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Rice_Big");
		texture.aspectRatio = UIWidget.AspectRatioSource.Free;
		texture.MakePixelPerfect();
		texture.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		nameLbl.text = value.ToString();
	}
	
	//-------------------------------------------------------------------
	private void SetCrystalUI(int value, UITexture texture, UILabel nameLbl) {
		texture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Crystal_500");
		texture.aspectRatio = UIWidget.AspectRatioSource.Free;
		texture.MakePixelPerfect();
		texture.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
		nameLbl.text = value.ToString();
	}
	
	//-------------------------------------------------------------------
	public void CompleteReward() {
		// Without a stamp widget nothing happens, and that includes the button lock below.
		if(stampTexture == null) return;
		
		NGUITools.SetActive(stampTexture.gameObject, true);
		if(strickenTexture != null) {
			NGUITools.SetActive(strickenTexture.gameObject, true);
		}
	
		// Jumps the stamp to triple size at once, waits half a second, then eases it back to
		// normal size over half a second.
		TweenScale.Begin(stampTexture.gameObject, 0f, new Vector3(3f, 3f, 3f));
		
		TweenDelay td = TweenDelay.Begin(stampTexture.gameObject, 0.5f);
		EventDelegate ed = new EventDelegate(delegate() {
			TweenScale.Begin(stampTexture.gameObject, 0.5f, new Vector3(1f, 1f, 1f)).method = UITweener.Method.EaseIn;
		});
		// oneShot removes the delegate after it fires once.
		ed.oneShot = true;
		td.AddOnFinished(ed);
		
		
		if(receiveButton != null) {
			receiveButton.isEnabled = false;
		}
		if(receiveButton != null) {
			receiveButton.defaultColor = new Color(0.5f, 0.5f, 0.5f);
		}
		if(noticeLabel != null) {
			// Unlike the text set in OnSetItemData, this text carries no color tag.
			noticeLabel.text = DataManager.TEXT("receive complete");
		}
	}

	//---------------------------------------------------------------------
	public void OnEnterClick(GameObject go)
	{
		// data must be set and must carry an onClick; the row passes itself so that the handler
		// can remember which package is being claimed.
		data.onClick(this);
	}
}
