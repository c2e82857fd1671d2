/*
 * Shows an event sale popup. It picks an event entry from DataManager.dsEventPopup by show type
 * and index, resolves the entry's shop indexes into stShopData entries kept in _lSD, downloads the
 * banner into packageTexture and enables one buy button per product. Buying runs in order:
 * OnClickBuy confirms and stores the product in _sD, CheckBuyGoods asks the server, OnHttpCallback
 * starts the purchase, and OnPurchaseComplete with ProcessBuyItem applies the result to the
 * account data. IsValid is the shared rule for whether a product can be bought now, and
 * CheckOneTimePopup keeps a per-day PlayerPrefs record of once-only events already shown.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using IgaworksUnityPluginAOS;

using SimpleJSON;

public class NGUIEventPopup : MonoBehaviour
{
    /// <summary>
    /// Base address; each event's m_Url is appended to it in IsShowEvent and SetIfno(stEventPopup).
    /// </summary>
    const string ImageServerURL = "http://cdn.example/Event/";

    /// <summary>
    /// Receives the downloaded banner; its width and height size the texture created in
    /// ProcessDownload.
    /// </summary>
    public UITexture    packageTexture;

    public UIGrid       buttonGrid;
    /// <summary>
    /// Button i buys _lSD[i]; RefreshButton hides buttons that have no matching product.
    /// </summary>
    public UIButton[]   buttons;
    /// <summary>
    /// When set, OnClose runs this instead of destroying the popup object.
    /// </summary>
    protected EventDelegate onClose;

    /// <summary>
    /// Product picked in OnClickBuy; CheckBuyGoods, OnHttpCallback and the purchase result messages
    /// all read it, so it must be set before they run.
    /// </summary>
    protected stShopData    _sD;
    /// <summary>
    /// Products of the shown event in listShopTableIndex order, skipping indexes of 0 or less;
    /// filled by either SetIfno overload.
    /// </summary>
    protected List<stShopData>  _lSD = new List<stShopData>();

    /// <summary>
    /// Copied from the event's m_IsOnce; when true, OnClickClose asks for confirmation before
    /// closing.
    /// </summary>
    public bool             bOneTimePopup;

    void Awake()
	{
        // Sends OnLocalize to this object and its children so their texts refresh; a missing
        // receiver is not an error.
        BroadcastMessage("OnLocalize",SendMessageOptions.DontRequireReceiver);
	}

    public void DownloadImage (string url)
    {
        this.StartCoroutine(this.ProcessDownload(url));
    }

    IEnumerator ProcessDownload(string url)
    {
        WWW webRequest = new WWW (url);
        webRequest.threadPriority = ThreadPriority.Low;
        // Suspends the coroutine until the download has finished.
        yield return webRequest;

        // Created at the widget's size; LoadImageIntoTexture then replaces its contents and size
        // with the downloaded image.
        Texture2D _tex = new Texture2D( 
                            packageTexture.width, 
                            packageTexture.height, 
                            TextureFormat.ARGB32,
                            false, true);
        webRequest.LoadImageIntoTexture(_tex);
        
        if(_tex != null)
        {
            packageTexture.mainTexture = _tex;
	    }

        webRequest.Dispose();
        webRequest = null;
        _tex = null;

        // Asks Unity to unload assets that are no longer referenced and forces a garbage
        // collection after each banner load.
        Resources.UnloadUnusedAssets();
        GC.Collect();

    }

    // 이벤트 있는지 없는지 확인
    public static bool IsShowEvent(EShowType type, int index, out string url, out bool oneTimePopup, ref List<stShopData> pd, bool bTuto = true)
    {
        // Outputs and pd are reset first, so any false return before the product loop leaves url
        // empty, oneTimePopup false and pd empty.
        url = string.Empty;
        oneTimePopup = false;
        pd.Clear();

        // With bTuto true (the default), no event is offered while a tutorial is running.
        if(bTuto)
        {
            if (TutorialUIManager.Instance.IsTutorial())
                return false;
        }

        List<stEventPopup> ls = new List<stEventPopup>();
        // Collects, in table order, only the events flagged for the requested type; index then
        // counts among these matches, so SHOP with index 1 is the second entry whose bShop is set.
        for (int i = 0; i < DataManager.dsEventPopup.Count; ++i)
        {
            stEventPopup pd1 = DataManager.dsEventPopup[i];
            if (type == EShowType.FIRST_LOGIN && pd1.bOpenOnMainFirst)
            {
                ls.Add(pd1);
            }
            else if(type == EShowType.SALE_BUTTON && pd1.isSaleButton)
            {
                ls.Add(pd1);
            }
            else if(type == EShowType.SHOP && pd1.bShop)
            {
                ls.Add(pd1);
            }
            else if(type == EShowType.INGAME && pd1.bIngame)
            {
                ls.Add(pd1);
            }
        }

        // 이 창을 쓸 수 없습니다....
        if (ls.Count <= 0)
            return false;

        if (index >= ls.Count)
            return false;

        // CheckOneTimePopup also records the event as shown today, so a once-only event passes
        // only on the first call of the day.
        stEventPopup pd2 = ls[index];

        // 오늘 더이상 이팝업을 표시하지 않도록
        if (!CheckOneTimePopup(pd2))
            return false;

        oneTimePopup = pd2.m_IsOnce;

        int[] checkElem = pd2.listShopTableIndex;

        List<int> checkList = new List<int>();
        // Shop indexes of 0 or less mark empty slots and are skipped.
        for (int i = 0; i < checkElem.Length; ++i)
        {
            int checkedPk = checkElem[i];
            if (checkedPk <= 0)
                continue;

            DataManager.DebugLog("EventPopup ShopIndex = " + checkedPk); 

            checkList.Add(checkedPk);
        }

        // 상품 없다
        if (checkList.Count <= 0)
            return false;

        // Every listed product must exist in the shop table and must not have nSaleState -1, or
        // the whole event is rejected; page counts the products IsValid still allows, and at least
        // one is required. Products that fail IsValid stay in pd so button positions keep matching
        // the list.
        int page = 0;
        for (int j = 0; j < checkList.Count; ++j)
        {
            stShopData shopdata;
            if (!DataManager.GetShopData(checkList[j], out shopdata))
                return false;
            if(shopdata.nSaleState == -1)
                return false;

            if (IsValid(shopdata))
                page++;

            pd.Add(shopdata);
        }

        if (page <= 0)
            return false;

        // The url is set only on success.
        url = ImageServerURL + pd2.m_Url;

        return true;
    }

    /// <summary>
    /// Uses the same flag matching as IsShowEvent, so usable indexes for a type run from 0 to
    /// count-1; tutorial, once-per-day and product checks are not applied here.
    /// </summary>
    public int GetCount(EShowType type)
    {
        int count = 0;
        for (int i = 0; i < DataManager.dsEventPopup.Count; ++i)
        {
            stEventPopup pd1 = DataManager.dsEventPopup[i];
            if (type == EShowType.FIRST_LOGIN && pd1.bOpenOnMainFirst)
            {
                count++;
            }
            else if(type == EShowType.SALE_BUTTON && pd1.isSaleButton)
            {
                count++;
            }
            else if(type == EShowType.SHOP && pd1.bShop)
            {
                count++;
            }
            else if(type == EShowType.INGAME && pd1.bIngame)
            {
                count++;
            }
        }

        return count;       
    }

    /// <summary>
    /// PlayerPrefs "OneTimePopup" holds "day_value_value…", where day is the server DayOfYear and
    /// each value is the checkValue of a once-only event already shown that day. Example: stored
    /// "45_3_7" on day 45 with checkValue 7 returns false; checkValue 9 stores "45_3_7_9" and
    /// returns true. On day 46 the string restarts as "46_9". Events that are not once-only return
    /// true without touching the prefs. A non-empty stored string without '_' is left unchanged and
    /// true is returned.
    /// </summary>
    public static bool CheckOneTimePopup(stEventPopup pd)
    {
        if (!pd.m_IsOnce)
            return true;

        string _pPrefText = PlayerPrefs.GetString("OneTimePopup", string.Empty);
        if (!string.IsNullOrEmpty(_pPrefText))
        {
            string[] list = _pPrefText.Split(new[] { '_' });
            if (list.Length > 1)
            {
                int PrefDay = int.Parse(list[0]);
                if (PrefDay == DataManager.serverDate.DayOfYear)
                {
                    for (int i = 1; i < list.Length; ++i)
                    {
                        int prefdata = int.Parse(list[i]);
                        if (pd.checkValue == prefdata)
                            return false;
                    }

                    _pPrefText += "_" + pd.checkValue.ToString();
                    PlayerPrefs.SetString("OneTimePopup", _pPrefText);
                }
                else
                {
                    _pPrefText = DataManager.serverDate.DayOfYear + "_" + pd.checkValue.ToString();
                    PlayerPrefs.SetString("OneTimePopup", _pPrefText);
                }
            }
        }
        else
        {
            _pPrefText = DataManager.serverDate.DayOfYear + "_" + pd.checkValue;
            PlayerPrefs.SetString("OneTimePopup", _pPrefText);
        }

        return true;
    }

    /// <summary>
    /// Shows a given event directly, without type matching or the tutorial check. The image
    /// download, the once-per-day record (its result is ignored, so the popup opens even if already
    /// seen today) and the Adbrix event all happen before the product checks, so they have already
    /// happened when this returns false.
    /// </summary>
    public bool SetIfno(stEventPopup pd)
    {
        string url = ImageServerURL + pd.m_Url;
        DownloadImage(url);

        CheckOneTimePopup(pd);
        bOneTimePopup = pd.m_IsOnce;

        Adbrix.retention("OpenEventPopup", pd.m_Title);

        // Cleared before refilling; a false return from the product loop can leave it partly
        // filled.
        _lSD.Clear();
        int[] checkElem = pd.listShopTableIndex;
        
        List<int> checkList = new List<int>();
        for (int i = 0; i < checkElem.Length; ++i)
        {
            int checkedPk = checkElem[i];
            if (checkedPk <= 0)
                continue;

            DataManager.DebugLog("EventPopup ShopIndex = " + checkedPk);

            checkList.Add(checkedPk);
        }

        // 상품 없다
        if (checkList.Count <= 0)
            return false;

        // Same rules as IsShowEvent: a missing product or nSaleState -1 rejects the event, and at
        // least one product must pass IsValid.
        int page = 0;
        for (int j = 0; j < checkList.Count; ++j)
        {
            stShopData shopdata;
            if (!DataManager.GetShopData(checkList[j], out shopdata))
                return false;
            if(shopdata.nSaleState == -1)
                return false;

            if (IsValid(shopdata))
                page++;

            _lSD.Add(shopdata);
        }

        if (page <= 0)
            return false;
        
        // Buttons are laid out only after _lSD is complete, because RefreshButton indexes into it.
        RefreshButton();

        // OnPurchaseComplete is passed as the callback for this product list request as well as
        // for the actual purchase.
        MainController.dataMgr.WEB_GetProductList(OnPurchaseComplete);
        return true;
    }

    // 이벤트 팝업창 정보 셋팅
    public bool SetIfno(EShowType type, int index = 0)
    {
        string url = string.Empty;

        // IsShowEvent fills _lSD and bOneTimePopup directly; on false no image is requested and no
        // buttons change.
        if (!IsShowEvent(type, index, out url, out bOneTimePopup, ref _lSD))
            return false;

        DownloadImage(url);

        // adbrix 통계 설정
        Adbrix.retention("OpenEventPopup", type.ToString());
        
        RefreshButton();

        MainController.dataMgr.WEB_GetProductList(OnPurchaseComplete);
        return true;
    }

    private void RefreshButton()
    {
        // Buttons beyond the product count are hidden, and the rest are enabled only when IsValid
        // allows their product. Nothing here reactivates a hidden button.
        for (int i = 0; i < buttons.Length; i++)
        {
            if (_lSD.Count <= i)
            {
                NGUITools.SetActive(buttons[i].gameObject, false);
                continue;
            }

            buttons[i].isEnabled = IsValid(_lSD[i]);
        }

        // The grid is re-laid out so the hidden buttons leave no gaps.
        buttonGrid.Reposition();
    }

    public void RegisterDelegate(EventDelegate onClose)
    {
        this.onClose = onClose;
    }

    public void OnClickBuy(GameObject go)
    {
        // Finds which button was pressed by comparing GameObjects; an unknown button or one
        // without a product is ignored.
        int index = -1;
        for (int i = 0; i < buttons.Length; ++i)
        {
            if (go == buttons[i].gameObject)
            {
                index = i;
                break;
            }
        }

        if (index < 0)
            return;

        if (_lSD.Count <= index)
            return;
        
        stShopData sd = _lSD[index];

        // A product without a package index, or with nSaleState -1, makes the button close the
        // popup instead of buying.
        if (sd.nPackageIndex <= 0 || sd.nSaleState == -1)
        {
            OnClickClose();
            return;
        }

        // When IsValid refuses the product, this explains why: an active buff of the same type
        // that cannot overlap, a start package already bought (nSaleType 1) or a reached monthly
        // limit (nSaleType 2). Other sale types return without a message.
        if (!IsValid(sd))
        {
            stAccountBuff accBuff;
            // Repeats IsValid's buff check so the message can name the blocking effect.
            if (sd.nEffectIndex > 0 &&
                DataManager.stAccountTable.TryGetValue(sd.nEffectIndex, out accBuff))
            {
                for (int i = 0; i < DataManager.dsAccount.arrAccountBuff.Count; ++i)
                {
                    stAccountBuff pd = (stAccountBuff)DataManager.dsAccount.arrAccountBuff[i];
                    int compareVal = DateTime.Compare(DataManager.serverDate, pd.ExpireTime);
                    if (string.Compare(pd.strBuffType, accBuff.strBuffType) == 0 &&
                        compareVal < 0 && accBuff.OverlapType == 3)
                    {
                        string szData = pd.strBuffType;
                        // For buff table indexes 5, 6 and 7 the last character of the buff type is
                        // a digit moved into a localized format: a type "X2" becomes TEXT("X{0}")
                        // formatted with 2.
                        if (accBuff.nIndex == 5 || accBuff.nIndex == 6 ||
                            accBuff.nIndex == 7)
                        {
                            string strCopy = szData.Substring(0, szData.Length - 1);
                            strCopy = strCopy + "{0}";
                            int val = int.Parse(szData.Substring(szData.Length - 1));

                            szData = string.Format(DataManager.TEXT(strCopy), val);
                        }

                        string title = DataManager.TEXT("Shop");
                        string msg = string.Format(DataManager.TEXT("Already is {0} effect"), DataManager.TEXT(szData));
                        NGUIMessageBox.CreateMessageBox (title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM,false,null);

                        return;
                    }
                 }
            }
            
            if(sd.nSaleType == 1)
            {
                string title = DataManager.TEXT("Shop");
                string msg = DataManager.TEXT("start package message");
                NGUIMessageBox.CreateMessageBox (title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM,false,null);
            }
            else if(sd.nSaleType == 2)
            {
                string title = DataManager.TEXT("Shop");
                string msg = string.Format(DataManager.TEXT("package limit message"), sd.nMaxCount);
                NGUIMessageBox.CreateMessageBox (title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM,false,null);
            }
            return;
        }

        // Stored only once every check has passed; the confirmation callback reads it.
        _sD = sd;
        
        string dlgTitle = DataManager.TEXT("Shop");
        string dlgMessage = string.Empty;
        // Only KRW and USD get a price message: "{1:n0}" prints a grouped whole number, for
        // example 12000 as 12,000 in an English culture, and "{1:0.##}" prints up to two decimals.
        // Any other currency leaves the message empty.
        if (DataManager.sCurrency == "KRW")
            dlgMessage = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] {1:n0} won?"), DataManager.TEXT(_sD.strNameKey), _sD.dPrice);
        else if (DataManager.sCurrency == "USD")
            dlgMessage = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] ${1:0.##}?"), DataManager.TEXT(_sD.strNameKey), _sD.dPrice);

        dlgMessage = NGUIGameUtils.HangulUtil.Replace(dlgMessage, "$NAME", DataManager.TEXT(_sD.strNameKey));
        NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(dlgTitle, dlgMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
        // On YES the dialog calls CheckBuyGoods, which starts the server check.
        msgBox.registerEvent(new EventDelegate(CheckBuyGoods));
    }

    void CheckBuyGoods()
    {
        // The wait screen stays up until OnHttpCallback ends it.
        NGUIWaitScreen.Begin(true);

        MainController.dataMgr.SCV_CheckBuyGoods(_sD.strInAppID, new DataManager.HttpCallback(OnHttpCallback));
    }

    public void OnClickClose()
    {
        // For once-only popups, closing needs a YES in a dialog whose close button is disabled, so
        // the user must choose.
        if(bOneTimePopup)
        {
            string strTitle    = DataManager.TEXT("Notice_title");
            string strMsg     = DataManager.TEXT("Now when you close the window for the time being unable to purchase goods.");

            NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox (strTitle, strMsg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
            msgBox.registerEvent(new EventDelegate(OnClose));
            msgBox.EnableCloseButton(false);
            return;
        }

        OnClose();
    }

    public void OnClose()
    {
        // A registered delegate decides what closing does; only when none is registered is the
        // popup destroyed immediately.
        if (onClose != null)
            onClose.Execute();
        else
            NGUITools.DestroyImmediate (this.gameObject);
    }

    // 앞으로 다른 scene 으로 작용되기 때문에 그냥 static;
    static bool IsValid(stShopData sd)
    {
        // Returns false in three cases: the product has a package and an effect whose buff type
        // the account already has unexpired with table OverlapType 3; the package was bought and
        // nSaleType is 1; or nSaleType is 2 and a purchase record whose month number equals the
        // server date's has byBuyCnt at or above nMaxCount. Example: nMaxCount 3 with a record of
        // 3 buys this month gives false, while the same record from another month gives true.
        stAccountBuff accBuff;
        if (sd.nPackageIndex > 0 && sd.nEffectIndex > 0 &&
            DataManager.stAccountTable.TryGetValue(sd.nEffectIndex, out accBuff))
        {
            for (int i = 0; i < DataManager.dsAccount.arrAccountBuff.Count; ++i)
            {
                stAccountBuff pd = (stAccountBuff)DataManager.dsAccount.arrAccountBuff[i];
                int compareVal = DateTime.Compare(DataManager.serverDate, pd.ExpireTime);
                if (string.Compare(pd.strBuffType, accBuff.strBuffType) == 0 &&
                    compareVal < 0 && accBuff.OverlapType == 3)
                {
                    string szData = pd.strBuffType;
                    if (accBuff.nIndex == 5 || accBuff.nIndex == 6 ||
                        accBuff.nIndex == 7)
                    {
                        string strCopy = szData.Substring(0, szData.Length - 1);
                        strCopy = strCopy + "{0}";
                        int val = int.Parse(szData.Substring(szData.Length - 1));

                        szData = string.Format(DataManager.TEXT(strCopy), val);
                    }

                    return false;
                }
            }
        }

        // Each recorded package purchase with this product's package index is checked against the
        // sale type rules.
        foreach (stPackageIndex pd in DataManager.dsAccount.arrPackageIndex)
        {
            if (pd.shPackageIndex == sd.nPackageIndex)
            {
                if (sd.nSaleType == 1)
                    return false;
                if (sd.nSaleType == 2)
                {
                    DateTime tempTime = pd.tTimePackage.ToLocalTime();
                    DataManager.DebugLog("package time" + tempTime.ToString());

                    if (Mathf.Abs(tempTime.Month) == Mathf.Abs(DataManager.serverDate.Month))
                    {
                        if (pd.byBuyCnt >= sd.nMaxCount)
                            return false; 
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Ends the wait screen first. A success with IAP.ObsanorChargeResult set applies the reply
    /// through ProcessBuyItem, which reads IAP.m_curIapCode and BuyPackageID, before the package is
    /// added to BuyPackageID and the code is cleared; this order lets the first-purchase bonus text
    /// see the package as not yet bought. Any other outcome shows a failure message that names the
    /// product only when _sD has a package index.
    /// </summary>
    void OnPurchaseComplete(bool bSuccess, string jsonString)
    {
        NGUIWaitScreen.End();

        string dlgTitle = DataManager.TEXT("Shop");
        string dlgMessage = string.Empty;
        if (bSuccess)
        {
            if (IAP.ObsanorChargeResult != null)
            {
                ProcessBuyItem(IAP.ObsanorChargeResult);
                if (!string.IsNullOrEmpty(IAP.m_curIapCode))
                {
                    // Adds the bought product's package to BuyPackageID at most once, skipping the
                    // in-app id "0".
                    foreach (stShopData pd in DataManager.m_mapShopList.Values)
                    {
                        if (pd.strInAppID == IAP.m_curIapCode
                            && pd.strInAppID != "0" 
                            && !DataManager.dsAccount.BuyPackageID.Contains(pd.nPackageIndex))
                        {
                            DataManager.dsAccount.BuyPackageID.Add(pd.nPackageIndex);
                            break;
                        }
                    }
                }

                LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
                if (lobbyScene != null)
                {
                    // Asks the lobby to reload its mail list after a successful purchase.
                    lobbyScene.ReqMailList();
                }

                Adbrix.buy(IAP.m_curIapCode , "EventPopup" );
                IAP.m_curIapCode = string.Empty;

                DataManager.DebugLog ("[ShopScene] Billing succeeded. = " + jsonString);
                // Buttons are refreshed so a package that has just hit its limit becomes disabled.
                RefreshButton();
            }
            else
            {
                if (_sD.nPackageIndex > 0)
                    dlgMessage = string.Format(DataManager.TEXT("[{0}] bought failed."), DataManager.TEXT(_sD.strNameKey));
                NGUIMessageBox.CreateMessageBox (dlgTitle, dlgMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
                    
                DataManager.DebugLog ("[ShopScene] Billing failed. IAP.ObsanorChargeResult == null : "+ jsonString);
            }
        }
        else
        {
            if (_sD.nPackageIndex > 0)
                dlgMessage = string.Format(DataManager.TEXT("[{0}] bought failed."), DataManager.TEXT(_sD.strNameKey));
            NGUIMessageBox.CreateMessageBox (dlgTitle, dlgMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            
            DataManager.DebugLog ("[ShopScene] Billing failed. = "+ jsonString);
        }
    }

    /// <summary>
    /// Overwrites account gold, ruby, realRuby, bonusRuby, friend points and three ticket counts
    /// with the reply's values; a missing currency or ticket field sets that value to 0 rather than
    /// keeping it. The buff list is replaced only when the reply's array is non-empty, skipping
    /// null entries, and each buff's nIndex is its array position.
    /// </summary>
    private void ProcessBuyItem(JSONNode jsonNode)
    {
        if(jsonNode != null)
            {
                int friendPoint = jsonNode["friendPoint"].AsInt;

                int ticket0 = 0;
                int ticket1 = 0;
                int ticket2 = 0;

                JSONNode ticketNode = jsonNode["ticket"];
                if(ticketNode != null)
                    {
                        if(ticketNode["ticket_0_count"] != null)
                            {
                                ticket0 = ticketNode["ticket_0_count"].AsInt;
                            }
                        if(ticketNode["ticket_1_count"] != null)
                            {
                                ticket1 = ticketNode["ticket_1_count"].AsInt;
                            }
                        if(ticketNode["ticket_2_count"] != null)
                            {
                                ticket2 = ticketNode["ticket_2_count"].AsInt;
                            }
                    }

                if(jsonNode["accountBuff"] != null)
                    {
                        JSONArray accArr = jsonNode["accountBuff"].AsArray;                    
                        if(accArr != null &&accArr.Count > 0)
                        {
                            // The existing buff list is discarded only after a non-empty array is
                            // confirmed.
                            DataManager.dsAccount.arrAccountBuff.Clear();            
                            for(int i = 0; i < accArr.Count; ++i)
                            {
                                JSONNode node = accArr[i];
                                if(node == null || node.Value == "null")
                                    continue;

                                stAccountBuff gd        = new stAccountBuff();
                                gd.nIndex       = i;                            
                                gd.EffectValue  = node["efValue"].AsInt;                            
                                gd.ExpireTime      = node["expireTime"].AsDateTime;                            
                                gd.OverlapType     = node["overlapTime"].AsInt;                            
                                gd.OverlapType = node["overlapType"].AsInt;
                                gd.OverlapRank = node["overlapRank"].AsInt;                            
                                gd.strBuffType = (string)node["efType"];
                                
                                DataManager.dsAccount.arrAccountBuff.Add(gd);
                            }
                            
                            // 로비에 있는 계정버프 UI갱신
                            LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
                            if(lobbyScene != null)
                                lobbyScene.OnDrawAccountBuffer();
                        }
                    }

                int gold = 0;
                int ruby = 0;
                int realRuby = 0;
                int bonusRuby = 0;
                
                if(jsonNode["gold"] != null)
                    {
                        gold = jsonNode["gold"].AsInt;
                    }
                if(jsonNode["ruby"] != null)
                    {
                        ruby = jsonNode["ruby"].AsInt;
                    }
                if(jsonNode["realRuby"] != null)
                    {
                        realRuby = jsonNode["realRuby"].AsInt;
                    }
                if(jsonNode["bonusRuby"] != null)
                    {
                        bonusRuby = jsonNode["bonusRuby"].AsInt;
                    }

                DataManager.dsAccount.gold = gold;
                DataManager.dsAccount.ruby = ruby;
                DataManager.dsAccount.realRuby = realRuby;
                DataManager.dsAccount.bonusRuby = bonusRuby;
                DataManager.dsAccount.FriendPoint = friendPoint;

                DataManager.dsAccount.tickets[0] = ticket0;
                DataManager.dsAccount.tickets[1] = ticket1;
                DataManager.dsAccount.tickets[2] = ticket2;

                // The top currency bar redraws only if it exists.
                if (NGUITopContainer.ms_cInstance != null)
                    NGUITopContainer.ms_cInstance.Refresh();

                string dlgTitle = DataManager.TEXT("Shop");
                string dlgMessage = string.Empty;
                // Generic completion text, replaced below by the matching shop entry's name when
                // the current in-app code is known.
                if(_sD.nPackageIndex > 0)
                    dlgMessage = string.Format(DataManager.TEXT("[{0}] purchase completed."), DataManager.TEXT(_sD.strNameKey));
            
                // Still set here, because OnPurchaseComplete clears it only after this method
                // returns.
                string productKey = IAP.m_curIapCode;
                if (!string.IsNullOrEmpty(productKey))
                    {
                        foreach (stShopData pd in DataManager.m_mapShopList.Values)
                        {
                            if (productKey == pd.strInAppID)
                                {
                                    dlgMessage = string.Format(DataManager.TEXT("[{0}] purchase completed."), DataManager.TEXT(pd.strNameKey));

                                    string strItem = string.Empty;
                                    // The first cost currency picks the bonus word: GOLD or JEWEL;
                                    // anything else leaves it empty.
                                    if (pd.ceshCostMoney[0] == "GOLD")
                                        strItem = DataManager.TEXT("Gold");
                                    else if (pd.ceshCostMoney[0] == "JEWEL")
                                        strItem = DataManager.TEXT("Ruby");

                                    string strAppend = string.Empty;
                                    if (pd.shGemGetReceive > 0)
                                        strAppend = "\n" + string.Format(DataManager.TEXT("bonus {0}{1}"), strItem, pd.shGemGetReceive);
                                    // The first-purchase bonus line replaces the gem bonus line
                                    // instead of adding to it.
                                    if (pd.nFirstPurchaseBonus == 1 && !DataManager.dsAccount.BuyPackageID.Contains(pd.nPackageIndex))
                                        strAppend = "\n" + string.Format(DataManager.TEXT("bonus {0}{1}"), strItem, pd.lFirstAmount[0]);

                                    dlgMessage += strAppend;

                                    // For package products, the purchase record for this package
                                    // id is rebuilt: the count goes up by one if the old record's
                                    // month matches the server date's, otherwise it restarts at 1.
                                    // Example: an old record with byBuyCnt 2 from this month
                                    // becomes 3.
                                    if (pd.nSaleType != 0)
                                    {
                                        DataManager.DebugLog("package item buy");
                                        stPackageIndex kore; 
                                        kore = new stPackageIndex();

                                        kore.byPackageID = int.Parse(pd.strInAppID);
                                        kore.shPackageIndex = pd.nPackageIndex;
                                        kore.tTimePackage = DateTime.Now;

                                        for (int i = 0; i < DataManager.dsAccount.arrPackageIndex.Count; ++i)
                                        {
                                            if (kore.byPackageID == DataManager.dsAccount.arrPackageIndex[i].byPackageID)
                                            {
                                                DateTime tempTime = DataManager.dsAccount.arrPackageIndex[i].tTimePackage.ToLocalTime();

                                                if (Mathf.Abs(tempTime.Month) == Mathf.Abs(DataManager.serverDate.Month))
                                                    kore.byBuyCnt = DataManager.dsAccount.arrPackageIndex[i].byBuyCnt + 1;
                                                else
                                                    kore.byBuyCnt = 1;

                                                // Removing the old record before adding the new one
                                                // keeps one record per package id.
                                                DataManager.dsAccount.arrPackageIndex.RemoveAt(i);
                                                break;
                                            }
                                        }

                                        DataManager.dsAccount.arrPackageIndex.Add(kore);
                                    }
                                }
                        }
                    }

                // A single completion dialog is shown, even when no shop entry matched.
                NGUIMessageBox.CreateMessageBox (dlgTitle, dlgMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            }
   
    }

    /// <summary>
    /// Handles the server's answer to CheckBuyGoods. A request error is only logged, and a request
    /// that is not done does nothing beyond ending the wait screen. The "result" value is cast to
    /// E_ERROR_TYPE: SUCCESS starts the purchase with _sD's in-app id and price, CANT_BUY_MONTH
    /// shows the monthly limit message, and any other code shows a network error box.
    /// </summary>
    void OnHttpCallback(WWWProxy proxy)
    {
        NGUIWaitScreen.End();
        if(proxy.error != null)
        {
            DataManager.DebugLog ("<color=red>SCV_CheckBuyGoods : Cannot Get Info from Server</color>");
        }
        else
        {
            if(proxy.isDone)
            {
                DataManager.DebugLog ("SCV_CheckBuyGoods : " + proxy.text);

                JSONNode newUserJson = JSON.Parse (proxy.text);
                int nValue = int.Parse((string)newUserJson["result"]);
                DataManager.DebugLog ("nValue : "+nValue);
                E_ERROR_TYPE eValue = (E_ERROR_TYPE)nValue;
                DataManager.DebugLog ("eValue : "+eValue);

                if(eValue == E_ERROR_TYPE.SUCCESS)
                {
                    MainController.dataMgr.WEB_PurchaseProduct(_sD.strInAppID, _sD.dPrice.ToString(), OnPurchaseComplete);
                }
                else if(eValue == E_ERROR_TYPE.CANT_BUY_MONTH)
                {
                    string dlgTitle = DataManager.TEXT("Shop");
                    string dlgMessage = string.Format(DataManager.TEXT("package limit message"), _sD.nMaxCount);
                    NGUIMessageBox.CreateMessageBox (dlgTitle, dlgMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM,false,null);
                }
                else
                {
                    NGUIMessageBox.CreateMessageBoxForNetworkError(eValue);
                }
            }
        }
    }

    /// <summary>
    /// Each value selects one event flag: FIRST_LOGIN bOpenOnMainFirst, SALE_BUTTON isSaleButton,
    /// SHOP bShop and INGAME bIngame.
    /// </summary>
    public enum EShowType
    {
        FIRST_LOGIN     = 0,
        SALE_BUTTON     = 1,
        SHOP            = 2,
        INGAME          = 3,
    }
}
