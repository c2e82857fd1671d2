/*
 * Reward card showing gold, an item or an adjutant. It remembers the last value set for each so
 * the Get methods can return it; unset values stay 0 or default.
 */
using UnityEngine;

public class NGUIItemCard : MonoBehaviour {
    int item_value = 0;
    int item_item = 0;
    stAdjutant item_adjutant;
    public UITexture	itemTexture;
    public UILabel		itemNameLabel;
    public UIWidget adjutantCardPlace;

    public GameObject	adjutantcardPrefab;

    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    public int GetMoney()
    {
        return item_value;
    }
    public int GetItem()
    {
        return item_item;
    }
    public stAdjutant GetAdjutant()
    {
        return item_adjutant;
    }

    public void SetMoney(int value)
    {
        itemTexture.mainTexture = (Texture)Resources.Load(@"Images/UI/New/UI_Common_icon_Gold", typeof(Texture2D));
        
        // n0 adds group separators with no decimals, so 1234567 shows as 1,234,567 in a
        // comma-grouping culture.
        string temp = string.Format("{0:n0}", value);
        itemNameLabel.text = temp;
        item_value = value;
    }
    public void SetItem(int index)
    {
        stItemList itemlist;

        // An unknown index returns early, leaving the texture, label and stored item unchanged.
        if (!DataManager.GetItemList(index, out itemlist))              return;
        itemTexture.mainTexture		=	MainController.dataMgr.LoadItemImages( itemlist.strIcon );
        itemNameLabel.text			=	DataManager.TEXT( itemlist.strItemNameKey );
        item_item = index;
    }
    public void SetAdjutant(stAdjutant adjutant)
    {
        // The item texture is hidden so only the spawned card shows; each call adds another card
        // under adjutantCardPlace.
        if (itemTexture)
            itemTexture.gameObject.SetActive(false);
        GameObject adjutantcardObject = NGUITools.AddChild(adjutantCardPlace.gameObject, adjutantcardPrefab);
        NGUIAdjutantCard adjutantCard = adjutantcardObject.GetComponent<NGUIAdjutantCard>();
        // NGUIAdjutantCard 인풋을 받지 않기 위해서
        BoxCollider adjutantCardCollider = adjutantcardObject.GetComponent<BoxCollider>();
        adjutantCardCollider.enabled = false;

        adjutantCard.SetInfo(adjutant, true, true);
        item_adjutant = adjutant;
    }
}
