/*
 * Pops up an adjutant message box under an NGUI root, in one of two layouts. The stAdjutant,
 * stAdjutant[] and int[] overloads of Create fill a grid with reward items beside the caption and
 * message. The stAdjutantEquipItem and stTroopsWeapon overloads drop the message, hide popupBG and
 * show one enlarged item in resultPlace, wrapped in glow effects from Effect or TroopWeaponEffect.
 * Every Create finds a parent, instantiates the prefab, calls the matching Init and plays the open
 * sound. A static flag, set by Create and cleared by OnClose, is what IsShowMessageBox reports.
 */
using UnityEngine;

public class NGUIAdjutantMessageBox : MonoBehaviour 
{
    public delegate void OnCloseDelegate();

    public UILabel captionLabel;                    // message box title
    public UILabel messageLabel;                    // message body

    public UIGrid itemGrid;                         // reward item container
    public GameObject rewardItemPrefab;             // NGUIRewardItem

    /// <summary>
    /// Assigned by the caller after Create; OnClose invokes it before destroying the box.
    /// </summary>
    public OnCloseDelegate onClose = null;

    /// <summary>
    /// Names of FX objects loaded through LoadFXObj. cardGlowEffect is one glow scaled to the card,
    /// backEffect entries draw behind the item and frontEffect entries in front of it.
    /// </summary>
    public string cardGlowEffect;
    public string[] backEffect;
    public string[] frontEffect;
    public UIWidget resultPlace;
    /// <summary>
    /// The last reward item created by Init; the effect methods parent every FX object to it.
    /// </summary>
    private NGUIRewardItem enhanceItemItem;


    public GameObject popupBG;

    void Awake()
    {
        // Asks every child component that has an OnLocalize method to localise itself; children
        // without one are ignored.
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Parent chosen by the stAdjutant[] overload of Create; the other overloads keep theirs in a
    /// local variable.
    /// </summary>
    static private GameObject m_BaseObject = null;

    public static NGUIAdjutantMessageBox Create(string _title, string _message, stAdjutant aAdjutant, GameObject baseObject = null)
    {
        // Wraps the single adjutant in a one-element array and defers to the array overload.
        stAdjutant[] adjutants = new stAdjutant[1];
        adjutants[0] = aAdjutant;

        return Create(_title,_message,adjutants,baseObject);

    }

    public static NGUIAdjutantMessageBox Create(string _title, string _message, stAdjutant[] _reward, GameObject baseObject = null)
    {
        // The parent is chosen in order: the given object, then "UIRoot", then "UI Root". If none
        // exists, the error is logged and null is returned, so callers must check the result.
        m_BaseObject = null;
        if (baseObject != null)
        {
            m_BaseObject = baseObject.gameObject;
        }
        if (m_BaseObject == null)
        {
            m_BaseObject = GameObject.Find("UIRoot");
        }
        if (m_BaseObject == null)
        {
            m_BaseObject = GameObject.Find("UI Root");
        }
        if (m_BaseObject == null)
        {
            DataManager.DebugLogError("UIRoot not found. Please check the NGUI Scene.");
            return null;
        }

        // Adds the prefab as a child of the chosen parent; a null result ends Create with null
        // before Init runs.
        GameObject obj = NGUITools.AddChild(m_BaseObject, MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_AdjutantMessageBox"));       
        if (obj == null)
        {
            return null;
        }

        NGUIAdjutantMessageBox comp = obj.GetComponent<NGUIAdjutantMessageBox>();
        // Init runs before the sound and the open flag, so the contents are already in place when
        // the caller gets the box.
        comp.Init(_title, _message, _reward);

        if (MainController.Instance != null)
        {
            MainController.soundMgr.PlaySoundInApp("FX/UI/Window_Popup_open", 1.0f);
        }

        // One flag for every box, not a count: each Create sets it to true.
        isMessageBoxOpen = true;

        return comp;
    }

    /// <summary>
    /// Same steps as the array overload, passing the owned item to the single-item Init.
    /// </summary>
    public static NGUIAdjutantMessageBox Create(string _title, string _message, stAdjutantEquipItem adjutantEquipItem, GameObject baseObject = null)
    {
        GameObject _baseObject = null;
        if (baseObject != null)
        {
            _baseObject = baseObject.gameObject;
        }
        if (_baseObject == null)
        {
            _baseObject = GameObject.Find("UIRoot");
        }
        if (_baseObject == null)
        {
            _baseObject = GameObject.Find("UI Root");
        }
        if (_baseObject == null)
        {
            DataManager.DebugLogError("UIRoot not found. Please check the NGUI Scene.");
            return null;
        }

        GameObject obj = NGUITools.AddChild(_baseObject, MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_AdjutantMessageBox"));
        if (obj == null)
        {
            return null;
        }

        NGUIAdjutantMessageBox comp = obj.GetComponent<NGUIAdjutantMessageBox>();
        comp.Init(_title, _message, adjutantEquipItem);

        if (MainController.Instance != null)
        {
            MainController.soundMgr.PlaySoundInApp("FX/UI/Window_Popup_open", 1.0f);
        }

        isMessageBoxOpen = true;

        return comp;
    }

    /// <summary>
    /// Same steps as the array overload, passing item codes to the grid Init.
    /// </summary>
    public static NGUIAdjutantMessageBox Create(string _title, string _message, int[] _reward, GameObject baseObject = null)
    {
        GameObject _baseObject = null;
        if (baseObject != null)
        {
            _baseObject = baseObject.gameObject;
        }
        if (_baseObject == null)
        {
            _baseObject = GameObject.Find("UIRoot");
        }
        if (_baseObject == null)
        {
            _baseObject = GameObject.Find("UI Root");
        }
        if (_baseObject == null)
        {
            DataManager.DebugLogError("UIRoot not found. Please check the NGUI Scene.");
            return null;
        }

        GameObject obj = NGUITools.AddChild(_baseObject, MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_AdjutantMessageBox"));
        if (obj == null)
        {
            return null;
        }

        NGUIAdjutantMessageBox comp = obj.GetComponent<NGUIAdjutantMessageBox>();
        comp.Init(_title, _message, _reward);

        if (MainController.Instance != null)
        {
            MainController.soundMgr.PlaySoundInApp("FX/UI/Window_Popup_open", 1.0f);
        }
        isMessageBoxOpen = true;

        return comp;
    }

    /// <summary>
    /// Same steps as the array overload, for a troop weapon shown in the single-item layout.
    /// </summary>
    public static NGUIAdjutantMessageBox Create(string _title, string _message, stTroopsWeapon troopsWeapon, GameObject baseObject = null)
    {
        GameObject _baseObject = null;
        if (baseObject != null)
        {
            _baseObject = baseObject.gameObject;
        }
        if (_baseObject == null)
        {
            _baseObject = GameObject.Find("UIRoot");
        }
        if (_baseObject == null)
        {
            _baseObject = GameObject.Find("UI Root");
        }
        if (_baseObject == null)
        {
            DataManager.DebugLogError("UIRoot not found. Please check the NGUI Scene.");
            return null;
        }

        GameObject obj = NGUITools.AddChild(_baseObject, MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_AdjutantMessageBox"));
        if (obj == null)
        {
            return null;
        }

        NGUIAdjutantMessageBox comp = obj.GetComponent<NGUIAdjutantMessageBox>();
        comp.Init(_title, _message, troopsWeapon);

        if (MainController.Instance != null)
        {
            MainController.soundMgr.PlaySoundInApp("FX/UI/Window_Popup_open", 1.0f);
        }
        isMessageBoxOpen = true;

        return comp;
    }

    public void Init(string title, string message, stAdjutant[] reward)
    {
        captionLabel.text = title;                          //  caption
        messageLabel.text = message;                        //  content

        // A null reward array leaves the grid empty. Each entry gets its own reward item with the
        // name hidden and render queue 1006, and Reposition then lays them out.
        if (reward != null)                                 //  reward
        {
            for (int i = 0; i < reward.Length; ++i)
            {
                enhanceItemItem = NGUITools.AddChild(itemGrid.gameObject, rewardItemPrefab).GetComponent<NGUIRewardItem>();
                enhanceItemItem.SetAdjutant(reward[i]);
                enhanceItemItem.nameLabel.text = string.Empty;
                enhanceItemItem.SetAutomaticRenderQ(1006);
            }
        }

        itemGrid.Reposition();
    }

    public void Init(string title, string message, stAdjutantEquipItem reward)
    {
        captionLabel.text = title;
        // This layout ignores the message argument and hides popupBG, leaving only the caption and
        // the item.
        messageLabel.text = string.Empty;
        if (popupBG != null)
        {
            NGUITools.SetActive(popupBG.gameObject, false);
        }

        if (reward != null)
        {
            enhanceItemItem = NGUITools.AddChild(resultPlace.gameObject, rewardItemPrefab).GetComponent<NGUIRewardItem>();
            enhanceItemItem.SetEauipItem(reward);
            enhanceItemItem.nameLabel.text = string.Empty;

            enhanceItemItem.SetAutomaticRenderQ(1006);
            // The item is scaled 2x in resultPlace, which is then moved to its local origin.
            enhanceItemItem.transform.localScale = new Vector3(2.0f, 2.0f, 1.3f);

            resultPlace.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
        }
        
        Effect();
    }

    public void Init(string title, string message, int[] reward)
    {
        captionLabel.text = title;                          //  caption
        messageLabel.text = message;                        //  content

        if (reward != null)                                 //  reward
        {
            for (int i = 0; i < reward.Length; ++i)
            {
                enhanceItemItem = NGUITools.AddChild(itemGrid.gameObject, rewardItemPrefab).GetComponent<NGUIRewardItem>();
                // Each item code is shown with a count of 1.
                enhanceItemItem.SetItem(reward[i],1);
                enhanceItemItem.nameLabel.text = string.Empty;
                enhanceItemItem.SetAutomaticRenderQ(1006);
            }
        }

        itemGrid.Reposition();
    }

    public void Init(string title, string message, stTroopsWeapon troopsWeapon)
    {
        captionLabel.text = title;
        messageLabel.text = string.Empty;
        if (popupBG != null)
        {
            NGUITools.SetActive(popupBG.gameObject, false);
        }

        // Only weapons with a positive ItemCode are shown, and only a shown weapon gets
        // TroopWeaponEffect, which needs enhanceItemItem.
        if (troopsWeapon.WeaponInfo.ItemCode > 0)
        {
            enhanceItemItem = NGUITools.AddChild(resultPlace.gameObject, rewardItemPrefab).GetComponent<NGUIRewardItem>();
            enhanceItemItem.SetTroopsWeapon(troopsWeapon);
            enhanceItemItem.nameLabel.text = string.Empty;
            enhanceItemItem.SetAutomaticRenderQ(1006);
            // Scaled 1.5 here, against 2 for equipment items.
            enhanceItemItem.transform.localScale = new Vector3(1.5f, 1.5f, 1.3f);

            resultPlace.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            TroopWeaponEffect();
        }
    }
	
    /// <summary>
    /// Instantiates each configured FX object as a child of enhanceItemItem on its layer, adding an
    /// NGUIRenderQueueModifier to draw it in front of or behind the item. The card glow is centred
    /// and scaled 126 by 120 in front; each back effect sits 9.6 units lower, behind
    /// mainBackTexture; each front effect goes in front of mainTexture. The modifier target is set
    /// only when the item has an adjutantEquipItem.
    /// </summary>
    public void Effect()
    {
        if (cardGlowEffect != null)
        {
            GameObject cardGlowObj = (GameObject)GameObject.Instantiate(MainController.dataMgr.LoadFXObj(cardGlowEffect));
            cardGlowObj.transform.parent = enhanceItemItem.transform;
            cardGlowObj.layer = enhanceItemItem.gameObject.layer;
            cardGlowObj.transform.localPosition = Vector3.zero;
            cardGlowObj.transform.localScale = new Vector3(126f, 120f, 1f);

            // SetChildLayer moves the FX object's children onto the same layer, so the whole
            // effect hierarchy shares the item's layer.
            NGUITools.SetChildLayer(cardGlowObj.transform, enhanceItemItem.gameObject.layer);
            NGUIRenderQueueModifier rQm = cardGlowObj.AddComponent<NGUIRenderQueueModifier>();

            if (enhanceItemItem.adjutantEquipItem != null)
            {
                rQm.m_target = enhanceItemItem.adjutantEquipItem.mainTexture;
            }
            rQm.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
        }

        if (backEffect != null)
        {
            for (int i = 0; i < backEffect.Length; ++i)
            {
                GameObject glowObj = (GameObject)GameObject.Instantiate(MainController.dataMgr.LoadFXObj(backEffect[i]));
                glowObj.transform.parent = enhanceItemItem.transform;
                glowObj.layer = enhanceItemItem.gameObject.layer;
                NGUITools.SetChildLayer(glowObj.transform, enhanceItemItem.gameObject.layer);
                NGUIRenderQueueModifier rQm = glowObj.AddComponent<NGUIRenderQueueModifier>();
                if (enhanceItemItem.adjutantEquipItem != null)
                {
                    rQm.m_target = enhanceItemItem.adjutantEquipItem.mainBackTexture;
                }
                rQm.m_type = NGUIRenderQueueModifier.RenderType.BACK;
                glowObj.transform.localPosition = new Vector3(0.0f, -9.6f, 0.0f);
            }
        }

        if (frontEffect != null)
        {
            for (int i = 0; i < frontEffect.Length; ++i)
            {
                GameObject glowObj = (GameObject)GameObject.Instantiate(MainController.dataMgr.LoadFXObj(frontEffect[i]));
                glowObj.transform.parent = enhanceItemItem.transform;
                glowObj.layer = enhanceItemItem.gameObject.layer;
                NGUITools.SetChildLayer(glowObj.transform, enhanceItemItem.gameObject.layer);
                NGUIRenderQueueModifier rQm = glowObj.AddComponent<NGUIRenderQueueModifier>();
                if (enhanceItemItem.adjutantEquipItem != null)
                {
                    rQm.m_target = enhanceItemItem.adjutantEquipItem.mainTexture;
                }
                rQm.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
            }
        }
    }

    /// <summary>
    /// Follows the same steps as Effect, but against troopsWeaponItem's textures. The card glow is
    /// scaled 155 by 157, and back effects target mainTexture2.
    /// </summary>
    public void TroopWeaponEffect()
    {
        if (cardGlowEffect != null)
        {
            GameObject cardGlowObj = (GameObject)GameObject.Instantiate(MainController.dataMgr.LoadFXObj(cardGlowEffect));
            cardGlowObj.transform.parent = enhanceItemItem.transform;
            cardGlowObj.layer = enhanceItemItem.gameObject.layer;
            cardGlowObj.transform.localPosition = Vector3.zero;
            cardGlowObj.transform.localScale = new Vector3(155f, 157f, 1f);

            NGUITools.SetChildLayer(cardGlowObj.transform, enhanceItemItem.gameObject.layer);
            NGUIRenderQueueModifier rQm = cardGlowObj.AddComponent<NGUIRenderQueueModifier>();


            if (enhanceItemItem.troopsWeaponItem != null)
            {
                rQm.m_target = enhanceItemItem.troopsWeaponItem.mainTexture;
            }
            rQm.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
        }

        if (backEffect != null)
        {
            for (int i = 0; i < backEffect.Length; ++i)
            {
                GameObject glowObj = (GameObject)GameObject.Instantiate(MainController.dataMgr.LoadFXObj(backEffect[i]));
                glowObj.transform.parent = enhanceItemItem.transform;
                glowObj.layer = enhanceItemItem.gameObject.layer;
                NGUITools.SetChildLayer(glowObj.transform, enhanceItemItem.gameObject.layer);
                NGUIRenderQueueModifier rQm = glowObj.AddComponent<NGUIRenderQueueModifier>();
                if (enhanceItemItem.troopsWeaponItem != null)
                {
                    rQm.m_target = enhanceItemItem.troopsWeaponItem.mainTexture2;
                }
                rQm.m_type = NGUIRenderQueueModifier.RenderType.BACK;
                glowObj.transform.localPosition = new Vector3(0.0f, -9.6f, 0.0f);
            }
        }

        if (frontEffect != null)
        {
            for (int i = 0; i < frontEffect.Length; ++i)
            {
                GameObject glowObj = (GameObject)GameObject.Instantiate(MainController.dataMgr.LoadFXObj(frontEffect[i]));
                glowObj.transform.parent = enhanceItemItem.transform;
                glowObj.layer = enhanceItemItem.gameObject.layer;
                NGUITools.SetChildLayer(glowObj.transform, enhanceItemItem.gameObject.layer);
                NGUIRenderQueueModifier rQm = glowObj.AddComponent<NGUIRenderQueueModifier>();
                if (enhanceItemItem.troopsWeaponItem != null)
                {
                    rQm.m_target = enhanceItemItem.troopsWeaponItem.mainTexture;
                }
                rQm.m_type = NGUIRenderQueueModifier.RenderType.FRONT;
            }
        }
    }



    void OnAdjutantClick(NGUISelectAdjutantItem nguiSelectAdjutantUnit)
    {
    }

    public void OnClose()
    {
        // The shared flag is cleared before the callback runs, so IsShowMessageBox reports false
        // inside it; then the box is destroyed.
        isMessageBoxOpen = false;

        if (onClose != null)
        {
            onClose();
        }

        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// Shared by every instance: any Create sets it and any OnClose clears it.
    /// </summary>
    static bool isMessageBoxOpen = false;

    public static bool IsShowMessageBox()
    {
        return isMessageBoxOpen;

    }
}
