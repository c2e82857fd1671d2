/*
 * Fills a weapon info popup from a stTroopsWeapon: spear, bow and cavalry bonus lines, speed,
 * description and titles. SetInfo also places a weapon item view under slotPlace and sets the
 * equip button text from bEqipment. The equip click is sent upward as WeaponEqipMent, and close
 * destroys the popup.
 */
using UnityEngine;

public class NGUIGuildWarWeaponInfo : MonoBehaviour {

    [System.Serializable]
    public class NGUIWidget
    {
        public UITexture slotPlace;

        public UILabel LabelCrashSpear;
        public UILabel LabelCrashBow;
        public UILabel LabelCrashCavalry;
        public UILabel LabelSpeed;
        public UILabel LabelDec;

        public UILabel LabelTitle;
        public UILabel LabelDecTitle;

        public UILabel LabelEqipment;
        public UILabel LabelClose;

    }

    public NGUIWidget nguiWidget;
    public GameObject weaponItemPrefeb;


    /// <summary>
    /// The colour tags in these strings are NGUI rich-text codes, where [RRGGBB] starts a colour
    /// and [-] ends it.
    /// </summary>
    public void SetInfo(stTroopsWeapon data, bool bEqipment)
    {
        stTroopsItemData items = data.data;

        nguiWidget.LabelCrashSpear.text = "[8041D9] " + DataManager.TEXT("CorpsInfoSpear") + "[-]" + DataManager.TEXT("CorpsInfo") + " [ff2525]"
        + items.spearPower.ToString() + "%[-]" + DataManager.TEXT("Increase");

        nguiWidget.LabelCrashBow.text = "[8041D9] " + DataManager.TEXT("CorpsInfoBow") + "[-]" + DataManager.TEXT("CorpsInfo") + "[ff2525]"
         + items.bowPower.ToString() + "%[-]" + DataManager.TEXT("Increase");

        nguiWidget.LabelCrashCavalry.text = "[8041D9] " + DataManager.TEXT("CorpsInfoCavalry") + "[-]" + DataManager.TEXT("CorpsInfo") + "[ff2525]"
        + items.bowPower.ToString() + "%[-]" + DataManager.TEXT("Increase");

        // Speed is stored as a fraction, so 0.15 is shown as "15%".
        nguiWidget.LabelSpeed.text = DataManager.TEXT("CorpsInfoSpeed") + " :[ff2525]" + (items.m_Speed*100f).ToString() + "%";

        nguiWidget.LabelDec.text = DataManager.TEXT(items.Description);

        nguiWidget.LabelTitle.text = DataManager.TEXT("CorpsInfoTItle");
        nguiWidget.LabelDecTitle.text = DataManager.TEXT("CorpsInfoDec");
        nguiWidget.LabelClose.text = DataManager.TEXT("Close");
        // Each call adds a new item view under slotPlace, so calling SetInfo more than once stacks
        // item views.
        var PrefabInstance = NGUITools.AddChild(nguiWidget.slotPlace.gameObject, weaponItemPrefeb.gameObject).GetComponent<NGUICorpsWeaponItem>();
        NGUICorpsWeaponItemData data2 = new NGUICorpsWeaponItemData();
        data2.troops = data;
        data2.bSelectItemImage = bEqipment;
        PrefabInstance.SetItemData(data, bEqipment, false);
        PrefabInstance.InfoType();

        // When bEqipment is true the button shows the unequip text; otherwise it shows the equip
        // text.
        if (bEqipment == true)
        {
            nguiWidget.LabelEqipment.text = DataManager.TEXT("CorpsInfoEquipClear");
        }
        else
        {
            nguiWidget.LabelEqipment.text = DataManager.TEXT("CorpsInfoEquip");
        }

    }

    public void OnClickEqipment()
    {

        // This object and its ancestors handle the equip toggle; the popup itself changes nothing.
        base.SendMessageUpwards("WeaponEqipMent");
    }

    public void OnClickClose()
    {
        DestroyImmediate(gameObject);
    }

}
