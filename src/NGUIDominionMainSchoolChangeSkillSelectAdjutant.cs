/*
 * Shows a pick list of adjutants for a school skill change, next to labels for the current skill,
 * the replacement skill and its price. SetSelectAdjutantInfo builds the list, stores the caller's
 * change and close callbacks, and blanks the skill area. The caller then fills that area through
 * SetCurrentSkillInfo, SetChangeSkillInfo and SetChangeSkillButton as adjutants are clicked. The
 * change and close buttons only forward to the stored callbacks, and closing also destroys this
 * panel.
 */
using UnityEngine;
using System.Collections;

public class NGUIDominionMainSchoolChangeSkillSelectAdjutant : MonoBehaviour
{
    public delegate void OnClickChangeSkillDelegate();
    public delegate void OnClickCloseDelegate();

    public OnClickChangeSkillDelegate onClickChangeSkillDelegate;
    public OnClickCloseDelegate onClickCloseDelegate;

    public GameObject selectAdjutantPrefab;
    public UIWidget uiSelectAdjutantPlace;

    public UILabel emptyLabel;

    public UILabel currentSkillNameLabel;
    public UILabel currentSkillDetailLabel;

    public UILabel changeSkillNameLabel;
    public UILabel changeSkillDetailLabel;
    public UIButton changeSkillButton;
    public UILabel changeSkillPrice;

    protected NGUISelectAdjutant selectAdjutant;

    private ArrayList adjutantTempList = new ArrayList();

    void Awake ()
    {
        // Localizes child labels on creation; receivers are optional, so children without an
        // OnLocalize handler raise no error.
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

        NGUITools.SetActive(emptyLabel.gameObject, false);
    }

    public void SetSelectAdjutantInfo(ArrayList adjutantList, NGUISelectAdjutantItemData.OnAdjutantItemClick callback, OnClickChangeSkillDelegate onChangeCallback, OnClickCloseDelegate onCloseCallback)
    {
        // The list panel is created from the prefab only on the first call and reused afterwards,
        // so repeated calls rebuild its contents instead of stacking new panels.
        if (selectAdjutant == null)
        {
            GameObject obj = NGUITools.AddChild(uiSelectAdjutantPlace.gameObject, selectAdjutantPrefab);
            selectAdjutant = obj.GetComponent<NGUISelectAdjutant>();
        }

        adjutantTempList.Clear();

        // Every element must be an stAdjutant or the cast throws; adjutants already assigned to a
        // school are left out, so a list where all are assigned produces an empty list.
        foreach(var item in adjutantList)
        {
            stAdjutant adjutant = (stAdjutant)item;
            bool isAssignSchool = adjutant.bCurrentAssignSchool;

            if (isAssignSchool == false)
                adjutantTempList.Add(adjutant);
        }

        selectAdjutant.SetScrollViewoffset(-205f, 0);
        selectAdjutant.SetScrollViewCount(4);
        selectAdjutant.SetHideEmpty(true);
        selectAdjutant.SetOnlyScollViewMode(true);

        selectAdjutant.SetSortMode(global::NGUISelectAdjutant.ESortMode.DOMINION);
        selectAdjutant.EnableSortButton(true);
        selectAdjutant.SetSortButtonPos(210f, 190f, 0f);

        selectAdjutant.RegisterCallback(callback, null);
        selectAdjutant.SetScrollViewRect(0f, 0, 580f, 375f);
        selectAdjutant.SetLockMode(true);

        selectAdjutant.MakeList(adjutantTempList, true);

        this.onClickChangeSkillDelegate = onChangeCallback;
        this.onClickCloseDelegate = onCloseCallback;

        // Resets any skill text from a previous selection and disables the change button with a
        // price of 0.
        ClearSkillData();
    }

    public void SetEmptyLabel(string emptyText)
    {
        // The label is shown only for non-empty text, so passing null or an empty string hides it.
        NGUITools.SetActive(emptyLabel.gameObject, (string.IsNullOrEmpty(emptyText) == false));

        emptyLabel.text = emptyText;
    }

    public void SetCurrentSkillInfo(stSkillData skill)
    {
        if(currentSkillNameLabel != null)
            currentSkillNameLabel.text = DataManager.TEXT(skill.strSkillNameKey);

        if (currentSkillDetailLabel != null)
            currentSkillDetailLabel.text = DataManager.GetSkillDescString(skill.strSkillDescKey);
    }

    public void SetChangeSkillInfo(stSkillData skill)
    {
        if (changeSkillNameLabel != null)
            changeSkillNameLabel.text = DataManager.TEXT(skill.strSkillNameKey);

        if (changeSkillDetailLabel != null)
            changeSkillDetailLabel.text = DataManager.GetSkillDescString(skill.strSkillDescKey);
    }

    public void SetChangeSkillButton(bool isEnable, int changePrice)
    {
        // Without a button nothing is updated, including the price label.
        if (changeSkillButton == null)
            return;

        if (changeSkillButton != null)
            changeSkillButton.isEnabled = isEnable;

        if (changeSkillPrice != null)
            changeSkillPrice.text = string.Format("{0:n0}", changePrice);
    }

    public void ClearSkillData()
    {
        if (currentSkillNameLabel != null)
            currentSkillNameLabel.text = string.Empty;

        if (currentSkillDetailLabel != null)
            currentSkillDetailLabel.text = string.Empty;

        if (changeSkillNameLabel != null)
            changeSkillNameLabel.text = string.Empty;

        if (changeSkillDetailLabel != null)
            changeSkillDetailLabel.text = string.Empty;

        SetChangeSkillButton(false, 0);
    }

    public NGUISelectAdjutant GetSelectAdjutantPanel()
    {
        return selectAdjutant;
    }

    public void OnClickChange(GameObject go)
    {
        if (onClickChangeSkillDelegate != null)
            onClickChangeSkillDelegate();
    }

    public void OnClickClose(GameObject go)
    {
        // The close callback runs before the destroy is requested, while this panel still exists.
        if (onClickCloseDelegate != null)
            onClickCloseDelegate();

        GameObject.Destroy(gameObject);
    }
}
