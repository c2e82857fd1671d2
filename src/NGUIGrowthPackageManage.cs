/*
 * Popup that lists growth-type packages. Start builds VIEW_PACKAGE_LIST from the enabled entries
 * in DataManager._dicPackageInfo, shows only the buttons whose index matches a listed package
 * type, refreshes the notify markers and opens the first listed package. Package popups are
 * created from PackagePopupPrefab the first time they are viewed and kept in _PackagesObject.
 * ShowPackagePopup activates only the popup for the chosen type and highlights that type's button.
 * Buttons, previous/next and close all work through viewPackageIndex, a position in
 * VIEW_PACKAGE_LIST, while the arrays are indexed by E_PACKAGE_TYPE value.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class NGUIGrowthPackageManage : TKPopup
{
    [Serializable]
    public class NGUIWidget
    {
        public UIWidget                 packageContainer = null;
        public UIGrid                   PackageButtonGrid = null;
        /// <summary>
        /// Prefabs and buttons are indexed by E_PACKAGE_TYPE value: entry i belongs to the type
        /// whose value is i.
        /// </summary>
        public GameObject[]             PackagePopupPrefab = new GameObject[4];
        public UIButton[]               PackageButtons = new UIButton[4];
    }

    public NGUIWidget               nguiWidget          = new NGUIWidget();

    /// <summary>
    /// Package popups created so far, indexed by type value; each stays null until its type is
    /// first shown.
    /// </summary>
    private GameObject[]            _PackagesObject     = new GameObject[4];
    /// <summary>
    /// The TextureSelect highlight child of each button, indexed by type value.
    /// </summary>
    private GameObject[]            _PackageButtons     = new GameObject[4];
    /// <summary>
    /// The TextureNotify marker child of each button, indexed by type value.
    /// </summary>
    private GameObject[]            _PackageAlarms      = new GameObject[4];

    private List<stPackageManage.E_PACKAGE_TYPE>
                                    VIEW_PACKAGE_LIST   = new List<stPackageManage.E_PACKAGE_TYPE>();

    /// <summary>
    /// Position in VIEW_PACKAGE_LIST of the package on screen, not an E_PACKAGE_TYPE value.
    /// </summary>
    private int                     viewPackageIndex    = 0;

    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    protected override void Start()
    {
        base.Start();

        // Init must run first, because the alarm checks read the notify objects that
        // InitPackageButton finds.
        Init();

        CheckPackageAlarm();

        if (VIEW_PACKAGE_LIST.Count > 0)
        {
            ShowPackagePopup(VIEW_PACKAGE_LIST[viewPackageIndex]);
        }
    }

    void Init()
    {
        viewPackageIndex = 0;

        InitViewPackageList();
        InitPackageButton();
    }

    void InitViewPackageList()
    {
        if (VIEW_PACKAGE_LIST == null)
        {
            return;
        }

        VIEW_PACKAGE_LIST.Clear();

        foreach (stPackageManage eachPackageInfo in DataManager._dicPackageInfo.Values)
        {
            if (eachPackageInfo._bState == false)
            {
                continue;
            }

            // Only the UI names GLOW and NOJANG become list entries; any other name is ignored,
            // and the list follows the dictionary's enumeration order.
            switch (eachPackageInfo._acPackageUI)
            {
                case "GLOW":
                    VIEW_PACKAGE_LIST.Add(stPackageManage.E_PACKAGE_TYPE.GROW);
                    break;
                case "NOJANG":
                    VIEW_PACKAGE_LIST.Add(stPackageManage.E_PACKAGE_TYPE.NOJANG);
                    break;
            }
        }
    }

    void InitPackageButton()
    {
        if (nguiWidget.PackageButtonGrid == null)
        {
            return;
        }

        for (int i = 0; i < nguiWidget.PackageButtons.Length; i++)
        {
            if(nguiWidget.PackageButtons[i] == null)
            {
                continue;
            }

            // Each button needs children named TextureSelect and TextureNotify.
            _PackageButtons[i] = nguiWidget.PackageButtons[i].transform.FindChild("TextureSelect").gameObject;
            _PackageAlarms [i] = nguiWidget.PackageButtons[i].transform.FindChild("TextureNotify").gameObject;

            // A button is shown only when the type with its index is in VIEW_PACKAGE_LIST;
            // Reposition then lays the grid out again after these visibility changes.
            NGUITools.SetActive(nguiWidget.PackageButtons[i].gameObject, VIEW_PACKAGE_LIST.Contains((stPackageManage.E_PACKAGE_TYPE)i));
        }

        nguiWidget.PackageButtonGrid.Reposition();
    }

    void CheckPackageAlarm()
    {
        GrowthAlarmCheck();

        GrowthAchiveAlarmCheck();
    }

    void GrowthAlarmCheck()
    {
        if(_PackageAlarms[(int)stPackageManage.E_PACKAGE_TYPE.GROW] == null)
        {
            return;
        }

        int     iMyPackageCount     = 0;

        if (iMyPackageCount > 0)
        {
            NGUITools.SetActive(_PackageAlarms[(int)stPackageManage.E_PACKAGE_TYPE.GROW].gameObject, true);
        }
        else
        {
            NGUITools.SetActive(_PackageAlarms[(int)stPackageManage.E_PACKAGE_TYPE.GROW].gameObject, false);
        }
    }

    void GrowthAchiveAlarmCheck()
    {
        if (_PackageAlarms[(int)stPackageManage.E_PACKAGE_TYPE.NOJANG] == null)
        {
            return;
        }

        int iCanReceiveCount = 0;

        // Nothing is counted when _iReceiveRewardStep is 0. Otherwise a reward entry in state 0
        // counts once for each table row with its package id whose achieve step is at most the
        // current complete step. For example, current step 3 and a matching row at step 2 give a
        // count of 1, which turns the marker on.
        if(DataManager._playerInfo._growthAchiveInfo._iReceiveRewardStep != 0)
        {
            for (int i = 0; i < DataManager._playerInfo._growthAchiveInfo._lstRewardInfo.Count; i++)
            {
                for (int j = 0; j < DataManager._arrGrowthAchiveInfo.Count; j++)
                {
                    if (DataManager._arrGrowthAchiveInfo[j]._iGrowth_Package_id == DataManager._playerInfo._growthAchiveInfo._lstRewardInfo[i]._iPackageID &&
                        DataManager._playerInfo._growthAchiveInfo._iCurCompleteStep >= DataManager._arrGrowthAchiveInfo[j]._iAchieve_Step &&
                        DataManager._playerInfo._growthAchiveInfo._lstRewardInfo[i]._iState == 0)
                    {
                        iCanReceiveCount++;
                    }
                }
            }
        }

        if (iCanReceiveCount > 0)
        {
            NGUITools.SetActive(_PackageAlarms[(int)stPackageManage.E_PACKAGE_TYPE.NOJANG].gameObject, true);
        }
        else
        {
            NGUITools.SetActive(_PackageAlarms[(int)stPackageManage.E_PACKAGE_TYPE.NOJANG].gameObject, false);
        }
    }

    void ShowPackagePopup(stPackageManage.E_PACKAGE_TYPE eType)
    {
        if (nguiWidget.packageContainer == null)
        {
            return;
        }

        if (eType == stPackageManage.E_PACKAGE_TYPE.MAX)
        {
            return;
        }

        // Popups are created on first view and reused afterwards.
        if (_PackagesObject[(int)eType] == null)
        {
            _PackagesObject[(int)eType] = NGUITools.AddChild(nguiWidget.packageContainer.gameObject, nguiWidget.PackagePopupPrefab[(int)eType]);
        }

        // Only the chosen type's popup stays active; the other created popups are hidden, not
        // destroyed.
        for (int i = 0; i < _PackagesObject.Length; i++)
        {
            if(_PackagesObject[i] == null)
            {
                continue;
            }

            if (i == (int)eType)
            {
                NGUITools.SetActive(_PackagesObject[i], true);
            }
            else
            {
                NGUITools.SetActive(_PackagesObject[i], false);
            }
        }

        // The select highlight follows the same rule, lit only on the chosen type's button.
        for (int i = 0; i < _PackageButtons.Length; i++)
        {
            if(_PackageButtons[i] == null)
            {
                continue;
            }

            if (i == (int)eType)
            {
                NGUITools.SetActive(_PackageButtons[i], true);
            }
            else
            {
                NGUITools.SetActive(_PackageButtons[i], false);
            }
        }
    }

    #region EventHandler
    public void OnClickNextPackage()
    {
        // Stops at the last entry: with two entries, Next does nothing once the index is 1, and
        // Previous likewise stops at 0.
        if (VIEW_PACKAGE_LIST.Count - 1 <= viewPackageIndex)
        {
            return;
        }

        ShowPackagePopup(VIEW_PACKAGE_LIST[++viewPackageIndex]);
    }

    public void OnClickPreviousPackage()
    {
        if ( 0 >= viewPackageIndex)
        {
            return;
        }

        ShowPackagePopup(VIEW_PACKAGE_LIST[--viewPackageIndex]);
    }

    public void OnClickPackageButton(GameObject objSelect)
    {
        if (objSelect == null)
        {
            return;
        }

        switch (objSelect.name)
        {
            case "GrowPackageButton":
                // Updating viewPackageIndex here keeps Next, Previous and close working from the
                // package picked by button.
                viewPackageIndex = VIEW_PACKAGE_LIST.IndexOf(stPackageManage.E_PACKAGE_TYPE.GROW);
                ShowPackagePopup(stPackageManage.E_PACKAGE_TYPE.GROW);
                break;
            case "NojangPackageButton":
                viewPackageIndex = VIEW_PACKAGE_LIST.IndexOf(stPackageManage.E_PACKAGE_TYPE.NOJANG);
                ShowPackagePopup(stPackageManage.E_PACKAGE_TYPE.NOJANG);
                break;
        }
    }
    #endregion

    public override void OnTkPopupCloseButton()
    {
        // The popup on screen is sent an OnClickClose message before the base close runs.
        if (VIEW_PACKAGE_LIST.Count > 0 && _PackagesObject[(int)VIEW_PACKAGE_LIST[viewPackageIndex]] != null)
        {
            _PackagesObject[(int)VIEW_PACKAGE_LIST[viewPackageIndex]].SendMessage("OnClickClose");
        }

		base.OnTkPopupCloseButton ();
    }

    /// <summary>
    /// Closes through the base class only, without sending OnClickClose to the package popup.
    /// </summary>
    void OnChildPackagePopupClose()
    {
        base.OnTkPopupCloseButton();
    }
}
