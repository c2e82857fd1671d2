/*
 * Popup card that shows either a gold amount or an item's icon and localized name, using objBG[0]
 * and text slot 0. It remembers the value set for GetMoney or GetItem. Neither setter clears the
 * other's stored value.
 */
using UnityEngine;
using System;

public class UIItemCard : UIWindow {

    private int   m_nMoney = 0;
    private int   m_nItemCode= 0;

    public override void Awake()
    {
        nUIType = (int)UI_TYPE.POP_ITEM;
    }   

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    public int GetMoney()
    {
        return m_nMoney;
    }

    public int GetItem()
    {
        return m_nItemCode;
    }

    public void SetMoney(int money)
    {
        objBG[0].GetComponent<Renderer>().material.mainTexture = MainController.dataMgr.LoadItemImages("Icon_Gold");
        // "{0:n0}" adds group separators and drops decimals, e.g. 1234567 becomes "1,234,567" in
        // cultures that use commas.
        String sMoney = String.Format("{0:n0}", money);
        SetText(sMoney, 0);
        m_nMoney = money;
    }

    public void SetItem(int nItemCode)
    {
        stItemList stItem;
        // For an unknown code the card keeps its previous icon, text and item code.
        if (!DataManager.GetItemList(nItemCode, out stItem))
        {            
            return;
        }


        objBG[0].GetComponent<Renderer>().material.mainTexture = MainController.dataMgr.LoadItemImages(stItem.strIcon);
        SetText(DataManager.TEXT(stItem.strItemNameKey), 0);

        m_nItemCode = nItemCode;
    }
}
