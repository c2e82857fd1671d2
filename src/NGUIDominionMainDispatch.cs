/*
 * Lets the player pick up to five adjutants to send on a dominion quest and previews the adjutant
 * count, the required time and the success rate. SetDispatchInfo resets these figures and fills a
 * reusable NGUISelectAdjutant list with adjutants free to go. Each click toggles one adjutant and
 * recomputes the target rate and time through GetDispatchResult. Update then eases the shown rate
 * and time toward those targets every frame. Confirming sends the checked IDs upward once, and
 * later confirms are ignored until ResetTickReqServer is called.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NGUIDominionMainDispatch : MonoBehaviour {

    public UILabel dispatchedAdjutantLabel;
    public UILabel theTimeRequiredLabel;
    public UIProgressBar missionSuccessProgress;
    public UILabel missionSuccessProgressLabel;    

    public UIWidget selectAdjutantPlace;
    public GameObject selectAdjutantPrefab;
    
    protected NGUISelectAdjutant m_SelectAdjutant;
    protected stQuest m_Quest;
    protected stDominion m_Dominion;
    
    /// <summary>
    /// Number of checked adjutants, kept by OnAdjutantItemClick and capped at five; UpdateText
    /// shows it against the fixed 5.
    /// </summary>
    private int _dispatchedAdjutantLabelCount = 0;

    private float _successRateLabelCount = 0f;
    private float _successRateLaberTarget = 0f;
    private float _successRateLabelVelocity = 0f;

    TimeSpan _timeRequiredLabelCount = TimeSpan.Zero;
    TimeSpan _timeRequiredLabelTarget = TimeSpan.Zero;
    float _timeRequiredLabelVelocity = 0;

    /// <summary>
    /// Time of the last dispatch request; while it is non-zero, OnProcessDispatchQuest does
    /// nothing.
    /// </summary>
    float _tickReqServer = 0f;

    // Use this for initialization
    void Awake()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    void Update()
    {
        if (_successRateLabelCount == _successRateLaberTarget && _timeRequiredLabelCount == _timeRequiredLabelTarget)
        {
            _successRateLabelVelocity = 0f;
            return;
        }

        // SuccessRateLabel velocity ++ 
        if (_successRateLabelCount != _successRateLaberTarget)
        {
            // The factor grows by frame time, is capped at 1 and serves as the Lerp fraction. Each
            // step therefore covers a growing share of the gap and lands exactly on the target
            // once the factor reaches 1, after about one second. Example: shown 0, target 0.8 and
            // factor 0.5 give 0.4.
            _successRateLabelVelocity += MainController.deltaTime;
            if (_successRateLabelVelocity > 1f) _successRateLabelVelocity = 1f;
            _successRateLabelCount = Mathf.Lerp(_successRateLabelCount, _successRateLaberTarget, _successRateLabelVelocity);
        }
        else
        {
            _successRateLabelVelocity = 0f;
            missionSuccessProgress.value = _successRateLabelCount;
        }

        // TimeLabel velocity ++
        if (_timeRequiredLabelCount != _timeRequiredLabelTarget)
        {
            _timeRequiredLabelVelocity += MainController.deltaTime;
            if (_timeRequiredLabelVelocity > 1f) _timeRequiredLabelVelocity = 1f;
            _timeRequiredLabelCount = TimeSpan.FromSeconds(Mathf.Lerp((float)_timeRequiredLabelCount.TotalSeconds, (float)_timeRequiredLabelTarget.TotalSeconds, _timeRequiredLabelVelocity));
        }
        else
        {
            _timeRequiredLabelVelocity = 0f;
        }

        UpdateText();
    }

    private void UpdateText()
    {
        dispatchedAdjutantLabel.text = DataManager.TEXT("Dispatched Adjutant") + " [00ff00]" + _dispatchedAdjutantLabelCount + "[-]/5";
        theTimeRequiredLabel.text = DataManager.TEXT("The Time Required") + " " + string.Format("[00ff00]{0:00}:{1:00}:{2:00}[-]", Mathf.Abs(_timeRequiredLabelCount.Hours), Mathf.Abs(_timeRequiredLabelCount.Minutes), Mathf.Abs(_timeRequiredLabelCount.Seconds));
        missionSuccessProgress.value = _successRateLabelCount;
        // The percentage is floored, so 0.999 shows 99%.
        missionSuccessProgressLabel.text = Mathf.FloorToInt(_successRateLabelCount * 100f).ToString() + "%";
    }

    public void SetDispatchInfo(stDominion dominion, stQuest quest)
    {        
        m_Quest = quest;
        m_Dominion = dominion;

        // Clearing both the shown values and the targets starts a new quest from zero with nothing
        // to animate.
        _dispatchedAdjutantLabelCount = 0;
        _successRateLaberTarget = 0f;
        _successRateLabelCount = 0f;
        _timeRequiredLabelCount = new TimeSpan();
        _timeRequiredLabelTarget = new TimeSpan();

        UpdateText();
        if(m_SelectAdjutant == null)
        {
            m_SelectAdjutant = NGUITools.AddChild(selectAdjutantPlace.gameObject, selectAdjutantPrefab).GetComponent<NGUISelectAdjutant>();
        }

        ArrayList showAdjutant = new ArrayList();
        for (int i = 0; i < DataManager.myUserData.m_listAdjutant.Count; i++)
        {
            stAdjutant adjutant = (stAdjutant)DataManager.myUserData.m_listAdjutant[i];
            //진행 중인 작전, 부상당한 부장, 이미 보낸 부장은 제외.
            if (adjutant.quest != 0 || adjutant.training != 0 || adjutant.dominionQuestIdx != 0 || adjutant.IsWound() == true || DataManager.IsEquipedAdjutant(adjutant.strID) == true)
            {
                continue;
            }
            showAdjutant.Add(adjutant);
        }
        
        m_SelectAdjutant.SetOnlyScollViewMode(true);
        m_SelectAdjutant.SetSortMode(NGUISelectAdjutant.ESortMode.DOMINION);
        m_SelectAdjutant.EnableSortButton(true);
        m_SelectAdjutant.MakeList(showAdjutant);

        m_SelectAdjutant.SetScrollViewRect(0f, -20f, 700f, 345f);
        m_SelectAdjutant.SetHideEmpty(true);
        m_SelectAdjutant.RegisterCallback(OnAdjutantItemClick);
        m_SelectAdjutant.isKeepCheck = true;
    }

    /// <summary>
    /// Adjutants that fail the state check are not toggled. ToggleCheck returns the new state, and
    /// a new check is undone when the shown rate is already at 100% or when it would make six. The
    /// rate test uses the shown, eased value, not the target. The targets are then recomputed from
    /// every checked adjutant, and the easing factors are reset so the animation starts again.
    /// </summary>
    private void OnAdjutantItemClick(NGUISelectAdjutantItem item)
    {
        string type_text = DataManager.TEXT("Dispatch");
        if (NGUIGameUtils.CheckAdjutantStateMessageBox(item.GetAdjutant(), type_text) == false) return;

        bool check = item.ToggleCheck();
        if (_successRateLabelCount >= 1f && check == true)
        {
            item.ToggleCheck();
            return;
        }

        _dispatchedAdjutantLabelCount = (check == true ? _dispatchedAdjutantLabelCount + 1 : _dispatchedAdjutantLabelCount - 1);
        if (_dispatchedAdjutantLabelCount > 5)
        {
            item.ToggleCheck();
            _dispatchedAdjutantLabelCount--;
            return;
        }

        List<stAdjutant> list = m_SelectAdjutant.CollectCheckedAdjutant();
        GetDispatchResult(list, m_Quest.dominion_level, out _successRateLaberTarget, out _timeRequiredLabelTarget);

        _successRateLabelVelocity = 0f;
        _timeRequiredLabelVelocity = 0f;
        UpdateText();
    }

    /// <summary>
    /// Each adjutant with data adds grade + 1, plus 1 + (class_grade - 1) * 5, plus change_class;
    /// adjutants without data add nothing. Example: grade 2, class_grade 3 and change_class 1 add 3
    /// + 11 + 1 = 15.
    /// </summary>
    public static void GetDispatchResult(List<stAdjutant> adjutantList, int level, out float rate, out TimeSpan time)
    {
        rate = 0f;
        time = TimeSpan.MaxValue;
        int ap = 0;
        foreach(var adjutant in adjutantList)
        {
            stAdjutantData data;
            if (DataManager.GetAdjutantData(adjutant.strDefaultKey, out data) == false)
                continue;            

            ap += (data.grade + 1);
            ap += ((1 + ((data.class_grade - 1) * 5)));
            ap += adjutant.change_class;
        }

        stQuestData dominionData;
        if (DataManager.GetQuestData(level, out dominionData))
        {
            rate = 0f;
            // The rate is that sum over the quest's ap, clamped to 0..1. It stays 0 when the quest
            // data is missing or its ap is not positive. Example: 15 of 30 gives 0.5.
            if (dominionData.ap > 0)
            {
                rate = (float)ap / (float)dominionData.ap;
                if (rate < 0f) rate = 0f;
                if (rate > 1f) rate = 1f;
            }
        }

        // A rate of 0.5 gives exactly maxtime; higher rates shorten it and lower ones lengthen it.
        // With maxtime 3600, rate 1 gives 1800 seconds and rate 0 gives 5400. Negative results are
        // clamped to zero.
        time = TimeSpan.FromSeconds(dominionData.maxtime - (int)(dominionData.maxtime * (rate - 0.5f)));
        if(time.TotalSeconds < 0)
        {
            time = TimeSpan.FromSeconds(0);
        }
    }

    public void OnClickConfirm()
    {
        OnProcessDispatchQuest();
    }

    private void ClearCheck()
    {
        m_SelectAdjutant.ClearCheckAll();
        _dispatchedAdjutantLabelCount = 0;
        UpdateText();
    }

    public void ResetTickReqServer()
    {
        _tickReqServer = 0f;
    }

    /// <summary>
    /// Setting _tickReqServer before sending blocks double confirms. Every checked adjutant is
    /// checked again, and on the first failure all checks and the rate target are cleared and
    /// nothing is sent. With nothing checked, the parent is told to close instead.
    /// </summary>
    private void OnProcessDispatchQuest()
    {
        if (_tickReqServer != 0f)
        {
            return;
        }

        List<stAdjutant> list = m_SelectAdjutant.CollectCheckedAdjutant();
        if (list != null && list.Count > 0)
        {
            string[] adjutantIDList = new string[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                string type_text = DataManager.TEXT("Dispatch");
                if (NGUIGameUtils.CheckAdjutantStateMessageBox(list[i], type_text) == false)
                {
                    _successRateLaberTarget = 0f;
                    ClearCheck();
                    return;
                }
                adjutantIDList[i] = list[i].strID;
            }

            _tickReqServer = MainController.realTimeSinceStartup;

            SendMessageUpwards("OnClickDispatchConfirm", adjutantIDList);
        }
        else
        {
            SendMessageUpwards("OnCloseDispatch");
        }
    }
}
