/*
 * Draws one equipment cell in an inventory list. The list passes in a data wrapper through
 * OnSetItemData. That method stores the wrapper, draws its item with SetItemData and links the
 * wrapper back to this cell. SetItemData looks the item up in the item table, picks frame art by
 * grade, loads the icon and works out ATT, DEF and HP differences against the item equipped in the
 * matching slot. The checked state is kept on the wrapper: SetCheck and ClearItemFlag write it
 * there, and SetItemData restores the flag icons from it.
 */
using UnityEngine;

public class NGUIInvenEquipmentItem : BaseListItem
{
    public UITexture	frame;
    public UITexture	bgIcon;
    public UITexture	faceIcon;
    public UITexture	itemFlag;
    public UITexture	itemFlag2;
    public UIGrid		grid;
    public UILabel		countLabel;
    public UILabel		nameLabel;
    public UITexture	canCraft;
    public UITexture	eventItemIcon;

    /// <summary>
    /// Sized by eCL_MAX, so it holds four labels indexed by ECompLabel.
    /// </summary>
    public UILabel[] compareLabels = new UILabel[(int)ECompLabel.eCL_MAX];
    public UITexture[] starTexture = new UITexture[5];
    // The pictures effects are layered on: in front of the item's face, behind its border.
    public UITexture glowSprite { get { return faceIcon; } }
    public UITexture rareBackSprite { get { return bgIcon; } }
    private const int STAR_COUNT = 5;

    protected NGUIInvenEquipItemData dataItem = null;
    public NGUIInvenEquipItemData DataItem {
        get { return dataItem; }
    }

    protected stItem prevItemData = null;

    enum ECompLabel : int {
        eCL_ATT = 0,
        eCL_DEF,
        eCL_HP,
        eCL_ETC,
        eCL_MAX
    }

    /// <summary>
    /// Sends OnLocalize to this object and its children so localizable text can update;
    /// DontRequireReceiver avoids an error when nothing handles it.
    /// </summary>
    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    // Use this for initialization
    void Start () {
    }

    /// <summary>
    /// Passes force so the last item is redrawn even though it is the same reference as
    /// prevItemData.
    /// </summary>
    public void	Refresh()
    {
        SetItemData( prevItemData, true );
    }

    /// <summary>
    /// Only a reference check guards the redraw, so a changed item held in the same stItem object
    /// needs force or Refresh.
    /// </summary>
    public void SetItemData( stItem data, bool force = false )
    {
		if( force == false &&
			prevItemData == data ) {
			// (optimize) 갱신 필요없음
			return;
		}

        stItemList itemData;
        if( DataManager.GetItemList(data.nItemID, out itemData) == false ) {
            // prevItemData is left unchanged here, so a later call with the same item tries the
            // lookup again instead of being skipped.
            SetEmpty();
            return;
        }

        prevItemData = data;
        if( itemFlag != null )
            itemFlag.gameObject.SetActive(false);
        if( itemFlag2 != null )
            itemFlag2.gameObject.SetActive(false);
        if( canCraft != null )
            canCraft.gameObject.SetActive(false);
        if( eventItemIcon != null ) {
            if( itemData.nType == DataManager.GetStringDefine("EVENT"))
                eventItemIcon.gameObject.SetActive(true);
            else
                eventItemIcon.gameObject.SetActive(false);
        }

        {
            // A negative slot means the item is not equippable, so a count is shown instead:
            // equipped 3 gives "x 3", and 0 leaves the label blank.
            if( InventoryScene.GetEquipPos(itemData.nType) < 0 ) {
                if( countLabel != null ) {
                    countLabel.gameObject.SetActive(true);
                    countLabel.text = (data.equipped == (short)0) ? string.Empty : "x " + data.equipped.ToString();
                }
            }
            else {
                if( countLabel != null ) countLabel.gameObject.SetActive(false);
            }
        }

        // Grade picks the art: common gives C, rare B, unique A, and any other grade D. For
        // example, rare loads "ItemPanel_B" into frame and "ItemPanel_B_Frame" into bgIcon.
        string frameStr = "ItemPanel_D";
        if( itemData.nRating == DataManager.GRADE_COMMON )
            frameStr = "ItemPanel_C";
        else if( itemData.nRating == DataManager.GRADE_RARE )
            frameStr = "ItemPanel_B";
        else if( itemData.nRating == DataManager.GRADE_UNIQUE )
            frameStr = "ItemPanel_A";

        string border = frameStr + "_Frame";
        frame.mainTexture = MainController.dataMgr.LoadItemImages(frameStr);
        bgIcon.mainTexture = MainController.dataMgr.LoadItemImages(border);
        faceIcon.mainTexture = MainController.dataMgr.LoadItemImages(itemData.strIcon);
        if( faceIcon.mainTexture != null ) {
                faceIcon.width = faceIcon.mainTexture.width;
                faceIcon.height = faceIcon.mainTexture.height;
            faceIcon.transform.localPosition = new Vector3( faceIcon.transform.localPosition.x, faceIcon.transform.localPosition.y, -0.01f );
        }

        for( int i = 0 ; i < STAR_COUNT ; i++ ) {
            if( starTexture[i] != null )
                starTexture[i].gameObject.SetActive(false);
        }

        // Picks the item the player has equipped in the same kind of slot: necklace 1, bracelet 2,
        // ring 3, weapon 0. Other types keep null.
        stItem origin = null;
        if( DataManager.Equipments != null ) {
            if( itemData.nType == DataManager.GetStringDefine("NECKLACE") ) origin = DataManager.Equipments.Items[1];
            else if( itemData.nType == DataManager.GetStringDefine("BRACELET") ) origin = DataManager.Equipments.Items[2];
            else if( itemData.nType == DataManager.GetStringDefine("RING") ) origin = DataManager.Equipments.Items[3];
            else if( InventoryScene.IsWeapon(itemData.nType) ) origin = DataManager.Equipments.Items[0];
        }

        stItemList originItem = default(stItemList);
        // With no equipped item to match, or one missing from the table, the comparison runs
        // against a newly built stItemList.
        if( origin == null )
            originItem = new stItemList();
        else {
            if( DataManager.GetItemList( origin.nItemID, out originItem ) == false )
                originItem = new stItemList();
        }

        // The name is shown only when buyGold is nonzero; otherwise the label is emptied.
        if( itemData.nNeedMoney != 0 ) {
            nameLabel.text = DataManager.TEXT(itemData.strItemNameKey);
        }
        else
            nameLabel.text = string.Empty;

            string colGreen = "[00ff00]+";
            string colRed = "[ff0000]";
            string colWhite = "[ffffff]";

            // The ETC entry hits continue, so its label text is never written here.
            for( int i = 0 ; i < compareLabels.Length ; i++ ) {
                int prop = 0;
                if( i == (int)ECompLabel.eCL_ATT ) {
                    prop = itemData.nATT - originItem.nATT;
                }
                else if( i == (int)ECompLabel.eCL_DEF ) {
                    prop = itemData.nDEF - originItem.nDEF;
                }
                else if( i == (int)ECompLabel.eCL_HP ) {
                    prop = itemData.nHP - originItem.nHP;
                }
                else continue;

                // Uses NGUI colour tags: +5 gives "[00ff00]+5[-]", -3 gives "[ff0000]-3[-]", and 0
                // gives "[ffffff]0[-]".
                compareLabels[i].text = ((prop>0)?colGreen:(prop<0)?colRed:colWhite) + ((prop>=0)?prop.ToString():prop.ToString()) + "[-]";
            }
		// The text is filled in but kept hidden until a caller enables the labels.
		EnableCompareLabel(false);

        // Restores the check icons from the wrapper, so a reused cell shows its own item's state.
        if( dataItem != null ) {
            if( itemFlag != null )
                itemFlag.gameObject.SetActive(dataItem.isChecked);
            if( itemFlag2 != null )
                itemFlag2.gameObject.SetActive(dataItem.isChecked);
        }
    }

    public override void OnSetItemData(int index, object data)
    {
        base.OnSetItemData(index, data);

        // The cast fails unless the list supplies an NGUIInvenEquipItemData.
        dataItem = (NGUIInvenEquipItemData)data;

        SetItemData(dataItem.item);

        // list Link 용
        dataItem.equipItem = this;
    }

	public override void OnStopedList()
	{
		base.OnStopedList();
	}

    /// <summary>
    /// Writes through DataItem, so OnSetItemData must have run first. Returns the value it set.
    /// </summary>
    public bool SetCheck( bool bVal )
    {
        DataItem.isChecked = bVal;
        if( itemFlag != null )
            itemFlag.gameObject.SetActive(bVal);
        if( itemFlag2 != null )
            itemFlag2.gameObject.SetActive(bVal);
        return bVal;
    }

    public void EnableCompareLabel( bool enable )
    {
        for (int i = 0; i < compareLabels.Length; i++)
            compareLabels[i].gameObject.SetActive(enable);
        // Replaces the whole local position, including the z offset SetItemData gave the face
        // icon. The icon moves up 19 to make room for the labels.
        faceIcon.transform.localPosition = (enable) ? new Vector3(0,19,0) : Vector3.zero;
    }

    public void EnableCountLabel( bool enable )
    {
        countLabel.gameObject.SetActive(enable);
    }

    public void EnableNameLabel( bool enable )
    {
        nameLabel.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Hides stars, labels and flags but leaves the frame, background and icon textures and
    /// prevItemData as they were.
    /// </summary>
    public void SetEmpty()
    {
        for( int i = 0 ; i < STAR_COUNT ; i++ ) {
            if( starTexture[i] != null )
                starTexture[i].gameObject.SetActive(false);
        }

        nameLabel.text = string.Empty;
        EnableCompareLabel(false);
        EnableCountLabel(false);
        if( canCraft != null )
            canCraft.gameObject.SetActive(false);

        if( itemFlag != null )
            itemFlag.gameObject.SetActive(false);
        if( itemFlag2 != null )
            itemFlag2.gameObject.SetActive(false);
    }

    public void EnableCraftPossible( bool enable )
    {
        if( canCraft == null )
            return;

        NGUITools.SetActive( canCraft.gameObject, enable );
    }

    /// <summary>
    /// Passes this cell to the wrapper's scene. Nothing happens if the scene has no
    /// OnClickEquipmentItemList handler.
    /// </summary>
    public void OnClickItem(GameObject obj)
    {
        if( dataItem != null && dataItem.scene != null ) {
            dataItem.scene.SendMessage("OnClickEquipmentItemList", this, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Clears the stored check state as well as the icons, so a later SetItemData does not show
    /// them again.
    /// </summary>
    protected void ClearItemFlag()
    {
        if( itemFlag != null )
            itemFlag.gameObject.SetActive(false);
        if( itemFlag2 != null )
            itemFlag2.gameObject.SetActive(false);
        DataItem.isChecked = false;
    }
}
