/*
 * Runs a bulk-sell panel for adjutant equipment: the player ticks grade check boxes, and the panel
 * totals how many owned items of those grades are in state "NONE" and what they sell for. Start
 * builds one SellCheckBox per check texture, restores the saved ticks from PlayerPrefs, then calls
 * UISetting. UISetting also runs after every tick and every server reply, rebuilding itemCount,
 * allGold, dwRatingValue and the comma lists strSellRating and strSaleItemLog. OnClickAllSell asks
 * for confirmation, and asks a second time when items graded RT_A or above are included;
 * OnAdjutantEquipItemAllSell then sends the grade list to the server. On success the reply handler
 * updates gold, removes the sold items locally, saves the ticked grades and notifies parent
 * objects.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;


public class NGUIAdjutantItemAllSale : MonoBehaviour
{
   

    /// <summary>
    /// Inspector-assigned widgets. checkTextureArr and raingLabelArr share grade positions: index 0
    /// is labelled D and index 4 is labelled S by Start.
    /// </summary>
    [System.Serializable]
    public class NGUIWidget
    {
        public UILabel titleLabel;
        public UILabel noticeLabel_0;
        public UILabel noticeLabel_1;

        public UILabel allCountTextLabel;
        public UILabel allGoldTextLabel;
        public UILabel allCountLabel;
        public UILabel allGoldLabel;

        public UITexture[] checkTextureArr;

        public UILabel[] raingLabelArr;

        public UILabel saleLabel;
    }
    public NGUIWidget nguiWidget;

    /// <summary>
    /// Totals rebuilt from scratch by UISetting. itemCount gates OnClickAllSell, and dwRatingValue
    /// (the number of selected items graded RT_A or above) decides whether a second warning is
    /// shown.
    /// </summary>
    private int allGold = 0;
    private int itemCount = 0;
    private int dwRatingValue = 0;


    /// <summary>
    /// One entry per check texture, in the same order, so a box's list index matches its texture
    /// index.
    /// </summary>
    public List<SellCheckBox> SellCheckBoxList = new List<SellCheckBox>();
    /// <summary>
    /// Rating is the box's position; UISetting compares it directly with an item's grade_default,
    /// and GetStrRating maps it to the grade name sent to the server.
    /// </summary>
    public class SellCheckBox
    {
        public bool bChecked;
        public UITexture Texture;
        public int Rating;
    }

    /// <summary>
    /// Comma-terminated lists rebuilt by UISetting: the grade names of the ticked boxes (e.g.
    /// "RT_D,RT_B,") and the _id of every matching item, which RemoveItem splits after a sale.
    /// </summary>
    private string strSellRating = string.Empty;
    private string strSaleItemLog = string.Empty;

    void Start()
    {
        for(int i = 0; i < nguiWidget.checkTextureArr.Length; i++)
        {
            var sellCheckBox = new SellCheckBox();
            sellCheckBox.Texture = nguiWidget.checkTextureArr[i];
            sellCheckBox.bChecked = false;
            // i%6 keeps Rating within 0..5 whatever the array length; with five boxes Rating is
            // simply i.
            sellCheckBox.Rating = i%6;

            // Every box starts unticked and hidden; the saved ticks below turn the stored ones
            // back on.
            NGUITools.SetActive(nguiWidget.checkTextureArr[i].gameObject, false);
            SellCheckBoxList.Add(sellCheckBox);
        }

        nguiWidget.raingLabelArr[0].text = "D" + DataManager.TEXT("Rating");
        nguiWidget.raingLabelArr[1].text = "C" + DataManager.TEXT("Rating");
        nguiWidget.raingLabelArr[2].text = "B" + DataManager.TEXT("Rating");
        nguiWidget.raingLabelArr[3].text = "A" + DataManager.TEXT("Rating");
        nguiWidget.raingLabelArr[4].text = "S" + DataManager.TEXT("Rating");

        nguiWidget.titleLabel.text = DataManager.TEXT("AdjutantItem All Sell");
        nguiWidget.noticeLabel_0.text = DataManager.TEXT("All Sell caution text");
        nguiWidget.noticeLabel_1.text = DataManager.TEXT("All Sell caution text Under");

        nguiWidget.saleLabel.text = DataManager.TEXT("InvenSell_title");

        // The saved value is the trimmed grade list written by DataSave. For example, "RT_D,RT_B"
        // ticks boxes 0 and 2 again.
        string strSaveCheckBoxData = PlayerPrefs.GetString("AdjutantItemAllSale");
        if(!string.IsNullOrEmpty(strSaveCheckBoxData))
        {
            string[] arrRating = strSaveCheckBoxData.Split(',');
            int saveRating = 0;
            for (int i = 0; i < arrRating.Length; i++)
            {
                // A token that GetSaveDataStrRating does not recognise maps to 0, which ticks the
                // D box.
                saveRating = GetSaveDataStrRating(arrRating[i]);

                SellCheckBoxList[saveRating].bChecked = true;
                NGUITools.SetActive(nguiWidget.checkTextureArr[saveRating].gameObject, true);
            }

        }
        // Computes the totals and labels once the restored ticks are in place.
        UISetting();
    }
	
    public void OnClickClose()
    {
        DestroyImmediate(gameObject);
    }

    public void OnClickAllSell()
    {          
        string strTitle = string.Empty;
        string strMessage = string.Empty;

        // itemCount comes from the last UISetting; when nothing matched, a single confirm box is
        // shown and no request is sent.
        if(itemCount == 0)
        {
            strTitle = DataManager.TEXT("Item Sell");
            strMessage = DataManager.TEXT("All Sell No Item");
            NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
            return;
        }

        strTitle = DataManager.TEXT("Item Sell");
        strMessage = DataManager.TEXT("All Sell caution text");
        

        NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
        // The sale runs only from the YES callback. When dwRatingValue > 0, a second YES/NO
        // warning must also be accepted before OnAdjutantEquipItemAllSell is called.
        messageBox.registerEvent(new EventDelegate(()=>
        {
            if(dwRatingValue > 0)
            {
                strMessage = DataManager.TEXT("AdjutantItem All Sell_APopUP");
                NGUIMessageBox warnningMessageBox = NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
                warnningMessageBox.registerEvent(new EventDelegate(()=>
                {
                    OnAdjutantEquipItemAllSell();
                }));
            }
            else
            {
                OnAdjutantEquipItemAllSell();
            }
        }));
    }

    void OnAdjutantEquipItemAllSell()
    {
        // Drops the trailing comma, so "RT_D,RT_B," becomes "RT_D,RT_B". itemCount is above zero
        // only after UISetting appended at least one grade, so the string is non-empty here. The
        // trimmed value is what the server receives and what DataSave later stores.
        strSellRating = strSellRating.Substring(0, strSellRating.Length - 1);
        
        // The wait screen stays up until OnCompletedAdjutantItemSell ends it.
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_AllSellAdjutantEquipItem(strSellRating, itemCount, new DataManager.HttpCallback(OnCompletedAdjutantItemSell));
    }


    void OnCompletedAdjutantItemSell(WWWProxy wwwProxy)
    {
        NGUIWaitScreen.End();

        // A network error is only logged: no message box is shown, and UISetting below still
        // refreshes the labels.
        if (wwwProxy.error != null) //NetWork Fail
        {
            DataManager.DebugLog("<color=red>OnCompletedAdjutantSell : Cannot Connect to Server</color>");
        }
        else if (wwwProxy.isDone) // NetWork Success
        {
            DataManager.DebugLog("OnCompletedAdjutantSell : " + wwwProxy.text);

            JSONNode node = JSON.Parse(wwwProxy.text);

            // int.Parse throws if the "result" value is not a whole number.
            int nValue =int.Parse(node["result"].Value);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE eResult = (E_ERROR_TYPE)nValue;
            if (eResult == E_ERROR_TYPE.SUCCESS)
            {
                JSONNode allSellInfo = node ["data"];
                // These locals shadow the allGold field; the field itself is recomputed by
                // UISetting at the end.
                int allCount = 0;
                int allGold = 0;

                if (allSellInfo ["sellCount"] != null) {
                    allCount = allSellInfo ["sellCount"].AsInt;
                }

                if (allSellInfo ["sellPrice"] != null) {
                    allGold = allSellInfo ["sellPrice"].AsInt;
                }

                // Gold is replaced with the server's current total rather than increased by
                // sellPrice, and only when curGold is present.
                if (allSellInfo ["curGold"] != null) {
                    DataManager.Instance.Gold = allSellInfo ["curGold"].AsInt;
                }

                string strTitle = DataManager.TEXT("Item Sell");
                string strMessage = DataManager.TEXT("Gain Gold") + ":  " + allGold.ToString();
                NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);

                // The order matters. RemoveItem uses strSaleItemLog from the last UISetting,
                // DataSave stores the already trimmed strSellRating, and the UISetting call after
                // this block recounts from the reduced inventory.
                RemoveItem();
                DataSave();
                // SendMessageUpwards calls AdjutantItemAllSaleClose on components of this object
                // and of its parents.
                SendMessageUpwards("AdjutantItemAllSaleClose");
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(eResult);
            }
        }

        // Runs on every reply: success, server error or network failure.
        UISetting();
    }

    void DataSave()
    {
        PlayerPrefs.SetString("AdjutantItemAllSale", strSellRating);
    }

    void RemoveItem()
    {
       
        // strSaleItemLog ends with a comma, so the last token is empty and the check below skips
        // it.
        string[] itemSN = strSaleItemLog.Split(',');

        for (int i = 0; i < itemSN.Length; i++)
        {
            if(itemSN[i] != string.Empty)
                DataManager.RemoveAdjutantEquipItem(itemSN[i]);
        }
            
    }

     public void OnClickCheckBox(GameObject checkObj)
     {
         // The box index is the last character of the clicked object's name, e.g. a name ending in
         // "3" gives 3; only that single digit is read.
         int index = int.Parse(checkObj.name.Substring(checkObj.name.Length - 1, 1));

         // Toggles the tick and its texture, then UISetting recomputes the totals.
         SellCheckBoxList[index].bChecked = !SellCheckBoxList[index].bChecked;

         NGUITools.SetActive(SellCheckBoxList[index].Texture.gameObject, SellCheckBoxList[index].bChecked);

         UISetting();
     }

     void UISetting()
     {
         // All totals and both lists are cleared first, so each call rebuilds them from the
         // current ticks and inventory.
         itemCount = 0;
         dwRatingValue = 0;
         allGold = 0;
         strSellRating = string.Empty;

         strSaleItemLog = string.Empty;

         for (int i = 0; i < SellCheckBoxList.Count; i++)
         {
             if(SellCheckBoxList[i].bChecked == true)
             {
                 // The grade name is appended even when no owned item matches, so strSellRating
                 // lists every ticked grade.
                 strSellRating += GetStrRating(SellCheckBoxList[i].Rating) + ",";

                  // The whole inventory is scanned once per ticked box. Entries whose definition
                  // GetAdjutantItem can't find are skipped.
                  int count = DataManager.Instance.myAdjutantEquipItemInfo.Count;

                  for (int j = 0; j < count; j++)
                  {
                       stAdjutantEquipItem adjutantEquipItem = (stAdjutantEquipItem)DataManager.Instance.myAdjutantEquipItemInfo[j];
                       stAdjutantItem adjutantItemInfo;
                       
                       if (DataManager.GetAdjutantItem(adjutantEquipItem.id, out adjutantItemInfo))
                       {
                            // An item counts only when its grade_default equals the box's Rating
                            // and its state is exactly "NONE". Each match adds its Sell price: two
                            // matches selling for 100 and 250 give itemCount 2 and allGold 350.
                            if(adjutantItemInfo.grade_default == SellCheckBoxList[i].Rating &&
                                adjutantEquipItem.state.Equals("NONE"))
                            {
                                itemCount++;
                                allGold += adjutantItemInfo.Sell;
                                strSaleItemLog += adjutantEquipItem._id + ",";
                                // Counted items graded RT_A or higher raise dwRatingValue, which
                                // triggers the extra warning in OnClickAllSell.
                                if(adjutantItemInfo.grade_default >= DataManager.RT_A)
                                    dwRatingValue++;
                            }
                       }
                   }
             }
         }

         nguiWidget.allCountTextLabel.text = DataManager.TEXT("Total Item");
         nguiWidget.allGoldTextLabel.text = DataManager.TEXT("Total Gold");

         nguiWidget.allCountLabel.text = itemCount.ToString();
         nguiWidget.allGoldLabel.text = allGold.ToString();
     }

    /// <summary>
    /// Maps a box position 0..4 to the DataManager constants RT_D..RT_S; any other value returns 0.
    /// </summary>
    int GetRating(int nValue)
    {
        int nRating = 0;

        if (nValue == 0)
            nRating = DataManager.RT_D;
        else if (nValue == 1)
            nRating = DataManager.RT_C;
        else if (nValue == 2)
            nRating = DataManager.RT_B;
        else if (nValue == 3)
            nRating = DataManager.RT_A;
        else if (nValue == 4)
            nRating = DataManager.RT_S;

        return nRating;
    }

     /// <summary>
     /// Maps a box position 0..4 to the grade name that is sent and saved. Any other value gives an
     /// empty string, which leaves only a comma in strSellRating.
     /// </summary>
     string GetStrRating(int Rating)
     {
         string strRating = string.Empty;

         if (Rating == 0)
             strRating = "RT_D";
         else if (Rating == 1)
             strRating = "RT_C";
         else if (Rating == 2)
             strRating = "RT_B";
         else if (Rating == 3)
             strRating = "RT_A";
         else if (Rating == 4)
             strRating = "RT_S";

         return strRating;
     }

    /// <summary>
    /// Reverses GetStrRating for saved tokens. Every check runs, and an unknown token returns 0.
    /// </summary>
    int GetSaveDataStrRating(string nValue)
    {
        int nRating = 0;

        if (nValue == "RT_D")
            nRating = 0;
        if (nValue == "RT_C")
            nRating = 1;
        if (nValue == "RT_B")
            nRating = 2;
        if (nValue == "RT_A")
            nRating = 3;
        if (nValue == "RT_S")
            nRating = 4;

        return nRating;
    }
}
