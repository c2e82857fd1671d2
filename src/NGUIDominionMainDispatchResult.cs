/*
 * Shows the outcome of a finished dominion dispatch. It displays the success rate, recomputed from
 * the quest's adjutants with NGUIDominionMainDispatch.GetDispatchResult, and up to three reward
 * slots for item, gold and loyalty. SetDispatchResult binds the slot widgets through SetupWidget,
 * shows only the slots with a positive amount and fills them. Closing destroys the panel.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class NGUIDominionMainDispatchResult : MonoBehaviour {

    public UIProgressBar successProgress;
    public UILabel successProgressLabel;

    public UIGrid rewardGrid;
    public UIWidget[] rewardItemContainer;

    protected stRewardItem[] _Items;

    protected stQuest _Quest;

    // Use this for initialization
    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The rewardItemContainer entries must follow ERewardType order (item, gold, loyalty), and
    /// each needs children named TextureItem and LabelCount. Assigning _Items[i].field changes the
    /// array element in place, because struct array elements are variables.
    /// </summary>
    private void SetupWidget()
    {
        _Items = new stRewardItem[rewardItemContainer.Length];
        for (int i = 0; i < rewardItemContainer.Length; i++)
        {
            _Items[i].itemBtn = rewardItemContainer[i];
            _Items[i].itemTexture = rewardItemContainer[i].transform.FindChild("TextureItem").GetComponent<UITexture>();
            _Items[i].itemCount = rewardItemContainer[i].transform.FindChild("LabelCount").GetComponent<UILabel>();
        }
    }

    public void SetDispatchResult(stQuest quest, int gold, int pills, int fruit, int fruit_count)
    {
        _Quest = quest;
        SetupWidget();

        List<stAdjutant> adjutantList = new List<stAdjutant>();
        for (int i = 0; i < _Quest.strAdjutantUID.Length; i++)
        {
            stAdjutant adjutant;
            // Adjutants that can no longer be found are left out of the rate.
            if (DataManager.GetAdjutant(_Quest.strAdjutantUID[i], out adjutant) == true)
            {
                adjutantList.Add(adjutant);
            }
        }

        float successRate = 0f;
        TimeSpan reqTime = TimeSpan.MaxValue;
        NGUIDominionMainDispatch.GetDispatchResult(adjutantList, quest.dominion_level, out successRate, out reqTime);
        // This label rounds up while the dispatch panel rounds down, so a rate of 0.333 shows 34%
        // here and 33% there.
        successProgressLabel.text = (Mathf.CeilToInt(successRate * 100f)).ToString() + "%";
        successProgress.value = successRate;

        NGUITools.SetActive(_Items[(int)ERewardType.ITEM].itemBtn.gameObject, fruit > 0 && true);
        NGUITools.SetActive(_Items[(int)ERewardType.GOLD].itemBtn.gameObject, gold > 0 && true);
        NGUITools.SetActive(_Items[(int)ERewardType.LOYALTY].itemBtn.gameObject, pills > 0 && true);

        // Item
        stItemList itemlist;
        if (fruit > 0 && DataManager.GetItemList(fruit, out itemlist) == true)
        {
            // The texture widget is sized to the loaded image's pixel size, and only when an image
            // was loaded.
            _Items[(int)ERewardType.ITEM].itemTexture.mainTexture = MainController.dataMgr.LoadItemImages(itemlist.strIcon);
            if (_Items[(int)ERewardType.ITEM].itemTexture.mainTexture != null)
            {
                _Items[(int)ERewardType.ITEM].itemTexture.width = _Items[(int)ERewardType.ITEM].itemTexture.mainTexture.width;
                _Items[(int)ERewardType.ITEM].itemTexture.height = _Items[(int)ERewardType.ITEM].itemTexture.mainTexture.height;
            }
            _Items[(int)ERewardType.ITEM].itemCount.text = "x " + string.Format("{0:n0}", fruit_count);
        }

        // Gold
        if (gold > 0)
        {
            _Items[(int)ERewardType.GOLD].itemCount.text = "x " + string.Format("{0:n0}", gold);
        }

        // Loyalty
        if (pills > 0)
        {
            _Items[(int)ERewardType.LOYALTY].itemCount.text = "x " + string.Format("{0:n0}", pills);
        }

        // Runs after the slots are shown or hidden, so the grid is laid out for the current set.
        rewardGrid.Reposition();
    }

    public void OnClickClose(GameObject obj)
    {
        NGUITools.DestroyImmediate(gameObject);
    }

    #region -Struct-
    /// <summary>
    /// The values double as indices into _Items; MAX is not a slot.
    /// </summary>
    private enum ERewardType
    {
        ITEM = 0,
        GOLD,
        LOYALTY,

        MAX,
    }

    protected struct stRewardItem
    {
        public UIWidget itemBtn;
        public UITexture itemTexture;
        public UILabel itemCount;
    }
    #endregion
}
