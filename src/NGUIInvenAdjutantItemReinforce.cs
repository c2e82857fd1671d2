/*
 * Drives two inventory windows. NGUIInvenAdjutantItemReinforce previews reinforcing an adjutant
 * equipment item. SetReinforceInfo loads the item, the experience thresholds for its grade and its
 * display. Each SetGainReinforceExp call then adds pending experience, and RefreshReinforceExp
 * recomputes the preview level, progress bar, success-rate and stat labels from the stored
 * experience plus that pending amount. Refresh drops the pending experience and rebuilds from the
 * stored item, so SetReinforceInfo must run before any gain or refresh call. NGUIInvenCharInfo
 * fills a column of labels with a character's derived stats, ordered by its EStat enum, and sets a
 * level experience bar.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 내정장비 강화창
/// </summary>
public class NGUIInvenAdjutantItemReinforce : MonoBehaviour
{
#region [member variable]
	public GameObject equipmentItemPrefab;
	public UILabel equipmentLabel;
	public UIPanel itemPlace;
    public UILabel reinforceCountLabel;
    public UIProgressBar reinforceExpProgress;
    public UILabel reinforceExpLabel;
    public UILabel reinforceSuccessLabel;
    public UILabel reinforceBonusLabel;

    /// <summary>
    /// Five label and value pairs, one per stat slot of the item; RefreshReinforceExp indexes them
    /// 0 to 4 and tolerates null entries.
    /// </summary>
    public UILabel[] defaultEFLabel    = new UILabel[5];
    public UILabel[] defaultEFValue    = new UILabel[5];
    
    public UITexture reinfoceUpgradeAlarm;

    /// <summary>
	/// 아이템 배경
	/// </summary>
	public UITexture reinforceInfoBG;
	
    protected stAdjutantItem _curAdjutantItem = stAdjutantItem.getNullData();
    protected stAdjutantEquipItem _curItem = stAdjutantEquipItem.getNullData();
    protected NGUISelectAdjutantEquipItem _itemUI = null;
    /// <summary>
    /// _gainReinforceExp is pending experience not yet on the item; SetGainReinforceExp adds to it,
    /// and Refresh and ClearInfo clear it.
    /// </summary>
    protected float _gainReinforceExp = 0;
    /// <summary>
    /// _originReinForceCount is the item's level when loaded; comparing it with the previewed
    /// _reinForceCount decides whether an upgrade is shown.
    /// </summary>
    protected int _originReinForceCount = 0;
    protected int _reinForceCount = 0;
    /// <summary>
    /// Incremented once per threshold reached on every GetResultReinforce call and not reset by
    /// ClearInfo or Refresh, so it keeps growing across refreshes.
    /// </summary>
    public int CurReinForceCount = 0;
    protected int _levelUp = 0;
    protected float _sumReinforceExp = 0;
    /// <summary>
    /// neededExp holds cumulative experience thresholds for levels 1 to 5 of the item's grade;
    /// percentToSuccessEachItem holds success rates indexed by the grade index chosen in
    /// RefreshReinforceExp.
    /// </summary>
    private List<int> neededExp;
    private List<int> percentToSuccessEachItem;
    #endregion
	
	#region [member function]

    /// <summary>
    /// 보조템 아이템에 추가된 경험치
    /// </summary>
    public float gainReinforceExp{
        get{return _gainReinforceExp;}
    }

    /// <summary>
    /// 현재 강화 단계
    /// </summary>
    public int reinForceCount{
        get{return _reinForceCount;}
    }

    public float sumReinforceExp{
        get{return _sumReinforceExp;}
        set{_sumReinforceExp = value;}
    }

    void Awake()
    {

        BroadcastMessage("OnLocalize",SendMessageOptions.DontRequireReceiver);
        // Success rates are loaded once here, while the grade thresholds are loaded per item in
        // SetReinforceInfo.
        percentToSuccessEachItem = DataManager.GetETC<int>("Account","AdjutantItemUpgradeRate");
    }
	
	void OnDestroy()
	{
		DataManager.DebugLog("[NGUIInvenGemsReinforce] OnDestroy");
	}

    /// <summary>
    /// Resets only the preview state; the loaded item, thresholds and _originReinForceCount stay as
    /// they are.
    /// </summary>
    public void ClearInfo()
    {
        _gainReinforceExp = 0.0f;
        _reinForceCount = 0;
        _sumReinforceExp = 0.0f;
        _levelUp = 0;
    }

    /// <summary>
    /// 초기 정보 세팅
    /// </summary>
    /// <param name="itemInfo">장비 정보</param>
    public virtual void SetReinforceInfo( stAdjutantEquipItem itemInfo)
    {
        Debug.Log("=======================reinforceItem.nExp:: " + itemInfo.reinforceExp + "reinforceItem.nReinforce:: " + itemInfo.RF);
        _curItem = itemInfo;
        _originReinForceCount = _curItem.RF;

        // An unknown item id returns before the thresholds, labels and preview are set, leaving
        // the previous display in place.
        if (!DataManager.GetAdjutantItem(_curItem.id, out _curAdjutantItem))
            return;

        string itemRareString = string.Empty;
        // Grade picks which threshold row to load; S and SS share the same row.
        if (_curAdjutantItem.grade_default == DataManager.RARE_C)
        {
            itemRareString = "RT_C";
        }
        else if (_curAdjutantItem.grade_default == DataManager.RARE_B)
        {
            itemRareString = "RT_B";
        }
        else if (_curAdjutantItem.grade_default == DataManager.RARE_A)
        {
            itemRareString = "RT_A";
        }
        else if (_curAdjutantItem.grade_default == DataManager.RARE_S)
        {
            itemRareString = "RT_S";
        }
        else if (_curAdjutantItem.grade_default == DataManager.RARE_SS)
        {
            itemRareString = "RT_S";
        }
        else if (_curAdjutantItem.grade_default == DataManager.RARE_D)
        {
            itemRareString = "RT_D";
        }
                
        neededExp = DataManager.GetETC<int>("AdjutantItemExpUpgrade", itemRareString);
        equipmentLabel.text = DataManager.TEXT(_curAdjutantItem.name);
        _sumReinforceExp = itemInfo.reinforceExp;
        equipmentLabel.text = DataManager.TEXT(_curAdjutantItem.name);
        // Appends the current level as a coloured +N suffix only for items that are already
        // reinforced.
        equipmentLabel.text += _curItem.RF > 0 ? "[ff6224]+" + _curItem.RF + "[-]" : string.Empty;;
        // The item icon is instantiated under itemPlace once and reused on later calls, so Refresh
        // does not stack copies.
        if( _itemUI == null )
        	_itemUI = NGUITools.AddChild(itemPlace.gameObject,equipmentItemPrefab).GetComponent<NGUISelectAdjutantEquipItem>();
        	
        _itemUI.SetAdjutantEquipItem(_curItem, NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM, null, null);
        _itemUI.CheckVisible(false);
        _levelUp = 0;
		// _reinForceCount must hold the item's real level before the refresh, because
		// GetResultReinforce limits the preview to one level above it.
		_reinForceCount = _curItem.RF;
        _sumReinforceExp = 0.0f;

        RefreshReinforceExp();
        
    }
    /// <summary>
    /// Converts a total experience into a level and the experience value to report. It counts how
    /// many of the five thresholds nExp reaches, caps the level at 5 with nExp clamped to the last
    /// threshold, then allows at most one level above the _reinForceCount held before the call;
    /// when that limit applies, result becomes the threshold of the uncapped level. With thresholds
    /// 100, 300, 600, 1000, 1500 and a prior level of 0, nExp 350 reaches two, giving level 1 and
    /// result 300; with a prior level of 1 it gives level 2 and 350.
    /// </summary>
    private void GetResultReinforce(float nExp, out float result, out int level)
    {
        int i = 0;
        while(  i >= 0 && i <5 )
        {
            if(nExp >= neededExp[i])
            {
                i++;
                CurReinForceCount++;
            }
            else
                break;
        }
        if( i >= 5 )
        {
            i = 5;
            nExp = neededExp[i-1];
        }
        if( i < 0 )
        {
            i = 0;
            nExp = 0;
        }
        if( nExp < 0 )
        {
            nExp = 0;
        }
        result = nExp;
		
		// The field is read before level is written; RefreshReinforceExp passes _reinForceCount
		// itself as level, so this compares against the previous preview and lets each refresh
		// rise by one level at most.
		if( (i - _reinForceCount) > 1 )
		{
			level = _reinForceCount + 1;
			result = nExp = neededExp[i-1];
		}
        else
            level = i;
    }
    /// <summary>
    /// 강화진행도 갱신
    /// </summary>
    protected void RefreshReinforceExp()
    {
        // The total is the stored experience plus the pending gain; both out targets are the
        // fields themselves, so the preview level and reported experience are updated in place.
        GetResultReinforce(_curItem.reinforceExp + _gainReinforceExp, out _sumReinforceExp, out _reinForceCount );
        float progress = 0.0f;
        float nowDis = 0.0f;
        int idxEachItem = 0;
        
        // Maps grade to an index into percentToSuccessEachItem: D 0, C 1, B 2, A 3, S and SS 4;
        // any other grade keeps 0.
        if(_curAdjutantItem.grade_default == DataManager.RARE_C)
        {
            idxEachItem = 1;
        }
        else if(_curAdjutantItem.grade_default == DataManager.RARE_B)
        {
            idxEachItem = 2;
        }
        else if(_curAdjutantItem.grade_default == DataManager.RARE_A )
        {
            idxEachItem = 3;
        }
        else if(_curAdjutantItem.grade_default == DataManager.RARE_S)
        {
            idxEachItem = 4;
        }
        else if(_curAdjutantItem.grade_default == DataManager.RARE_SS)
        {
            idxEachItem = 4;
        }
        else if(_curAdjutantItem.grade_default == DataManager.RARE_D)
        {
            idxEachItem = 0;
        }
        //6강일시 프로그레스를 최대치로 주고 목표 경험치도 최대치로 해준다.
        if(_reinForceCount == 5)
        {
            progress = 1.0f;
            nowDis = neededExp[_reinForceCount -1] - neededExp[_reinForceCount -2];
        }
        else if (_reinForceCount > 0)
        {
            //강화 성공 타는 것도 프로그레스를 최대치로 지정.
            if(_gainReinforceExp > 0.0f && (_originReinForceCount < _reinForceCount || (_sumReinforceExp - neededExp[_reinForceCount - 1]) == 0))
            {
                progress = 1.0f;
                nowDis = neededExp[_reinForceCount] - neededExp[_reinForceCount - 1];
            }
            else
            {
                // Fraction of the current band: with thresholds 100 and 300 and 200 experience at
                // level 1, progress is 100/200 = 0.5 and the label shows 100.
                progress = (_sumReinforceExp - neededExp[_reinForceCount - 1])/(neededExp[_reinForceCount] - neededExp[_reinForceCount - 1]);
                nowDis = _sumReinforceExp - neededExp[_reinForceCount - 1];    
            }
            
        }
        else
        {
            // Below the first threshold the bar is simply experience over neededExp[0].
            progress = _sumReinforceExp / neededExp[_reinForceCount];
            nowDis = _sumReinforceExp;
        }

        if(_reinForceCount == 5)
        {
            reinforceExpProgress.value = (float)1;
        }
        else
            reinforceExpProgress.value = progress;
        
        reinforceExpLabel.text = string.Format( DataManager.TEXT("UpgradePoint"), nowDis);
        if(reinforceSuccessLabel != null)
        {
            // The grade's success rate is shown only while the preview exceeds the loaded level.
            if(_originReinForceCount < _reinForceCount)
            {
                reinforceSuccessLabel.text = string.Format(DataManager.TEXT("UpgradeSuccessRate"), percentToSuccessEachItem[idxEachItem].ToString());
            }
            else
                reinforceSuccessLabel.text = string.Empty;
        }
        if(reinfoceUpgradeAlarm != null){
            // The alarm appears only for a previewed upgrade whose grade success rate is not 100.
            if(_originReinForceCount < _reinForceCount && percentToSuccessEachItem[idxEachItem] != 100){
                NGUITools.SetActive( reinfoceUpgradeAlarm.gameObject, true );
            } else {
                NGUITools.SetActive( reinfoceUpgradeAlarm.gameObject, false );
            }
        }
        if(reinforceCountLabel != null)
        {
            //강화횟수
            reinforceCountLabel.text = "[ff6224]"+ DataManager.TEXT("Reinforce") +" +"+ _reinForceCount+"[-]";
        }

        for(int i = 0; i < 5; i ++)
		{
			// Stat slots typed NONE hide both widgets; slots whose EV entry on the item is zero
			// are skipped and keep their earlier text.
			if (_curAdjutantItem.StatType[i] == "NONE")
			{
			    if(defaultEFLabel[i] != null){
				    NGUITools.SetActive(defaultEFLabel[i].gameObject, false);
                }
                if(defaultEFValue[i] != null){
                    NGUITools.SetActive(defaultEFValue[i].gameObject, false);
                }
			}
			else
            {
                if(_curItem.EV[i] == 0)
                    continue;
			    //추가 옵션정보 텍스트 세팅
                string optionString = DataManager.TEXT (_curAdjutantItem.StatType[i]) + "+ "+_curAdjutantItem.StatAmount [i];

                if (_curAdjutantItem.StatType [i].Contains ("RATE")) 
                {
                    optionString += "%";
                }
                //성공시 보너스
                if(reinforceBonusLabel != null)
                {
                    // The bonus label uses the item's plusRate and is rewritten with the same
                    // value for each shown stat slot.
                    reinforceBonusLabel.text = string.Format( DataManager.TEXT("UpgradeBonusRate"), _curItem.plusRate);
                }
                if(optionString != null)
                {
                    // Only the name part, before the last '+', goes to the label; the value label
                    // is built from the numbers below.
                    string[] values = SplitOptionText(optionString);
                    if(defaultEFLabel[i] != null){
                        defaultEFLabel[i].text = values[0];
                    }
                
                    // plusValue is the stat at the loaded level and bonusValue the extra from
                    // previewed levels, each level adding plusRate percent of the base. With base
                    // 10, plusRate 20, loaded level 2 and preview 3: plusValue 10 + 10*0.2*2 = 14
                    // and bonusValue 10*0.2*1 = 2, shown as 14(+2) with the bonus in green; both
                    // are truncated to int.
                    float plusValue = _curAdjutantItem.StatAmount[i] +_curAdjutantItem.StatAmount[i] * (_curAdjutantItem.plusRate/100f )* _curItem.RF;
                    float bonusValue = _curAdjutantItem.StatAmount[i] * (_curAdjutantItem.plusRate/100f) * (_reinForceCount - _curItem.RF);
                //이펙트적용
                    if(defaultEFValue[i] != null){
                        defaultEFValue[i].text = (int)plusValue +"[00ff00](+"+(int)bonusValue+")[-]";
                    }
                }
            }
        }
    }

    /// <summary>
    /// 강화정보 Refresh
    /// </summary>
    public void Refresh()
    {
        // Discards pending experience and rebuilds everything from the stored item, whose RF
        // becomes the new baseline.
        _gainReinforceExp = 0.0f;
        SetReinforceInfo(_curItem);
    }
    /// <summary>
    /// Splits an option text into the part before its last '+' (or its last '-' when there is no
    /// '+') and the rest starting at that sign, stored in the first two elements of the Split
    /// result. For "ATK+ 10" the result starts with "ATK" and "+ 10". The text must contain at
    /// least one '+' or '-', otherwise Substring receives -1.
    /// </summary>
    public string[] SplitOptionText(string ss)
    {
        char[] delimiter = new char[] {'+', '-'};

        string[] split = ss.Split(delimiter);
        int i = ss.LastIndexOf('+');
        if (i < 0)
        {
            i = ss.LastIndexOf('-');
        }
        split[0] = ss.Substring(0,i);
        split[1] = ss.Substring(i,ss.Length - i);

        return split;
    }
    /// <summary>
    /// 닫기 버튼 누르면
    /// </summary>
    public void OnClickClose(){
        // The parent window handles closing; this component does not destroy itself.
        SendMessageUpwards("OnCloseAdjutantItemReinforce");
    }

    /// <summary>
    /// 보조 장구 경험치 증가.
    /// </summary>
    public virtual void SetGainReinforceExp( float gainExp )
    {
        Debug.Log("======================= gainReinforceExp"+gainExp);
        // Gains accumulate, so several materials can be added before one Refresh clears them.
        _gainReinforceExp += gainExp;
        DataManager.DebugLog ("sumReinforceExp = " + _gainReinforceExp);
        RefreshReinforceExp();
    }

    public bool IsUpgradeItem()
    {
        // True when the pending experience previews at least one level above the loaded level.
        return _originReinForceCount < _reinForceCount;
    }
#endregion
}



public class NGUIInvenCharInfo : MonoBehaviour
{
    public UILabel[] CharacterInfoLabel;
    public UIScrollView scrollViewContents;

    /// <summary>
    /// Index order of the stat values: each value's position in CharacterInfoLabel matches its
    /// EStat value, and MAX sizes the array.
    /// </summary>
    enum EStat
    {
        ATT = 0,
        DEF,
        HP,
        LEADER1,
        LEADER2,
        LEADER3,
        LEADER4,
        LEADER5,
        LEADER6,
        LEADER7,
        RANGE,
        CRI,
        CRIDAMAGE,
        SPEED,
        ABSORB,
        ABSORBRATE,
        SCOOL1,
        SCOOL2,
        SCOOL3,
        SDAMAGE1,
        SDAMAGE2,
        SDAMAGE3,
        BOWDEF,
        SPEARDEF,
        SKILLDEF,
        MOUNTTIME,
        RESIST,
        PENETRATION,
        DAMAGEREFLECT,
        MAX,
    }

    public UILabel levelLabel;
    public UILabel expLabel;
    public UIProgressBar expProgressBar;
    public UIWidget[] disappearHeroesInfoMode;
    protected UIPanel _thisPanel;

    void Awake()
    {
        BroadcastMessage("OnLocalize",SendMessageOptions.DontRequireReceiver);
        // SetDepth needs this panel and does nothing when this object has no UIPanel.
        _thisPanel = GetComponent<UIPanel>();
    }

    /// <summary>
    /// Collects each stat as an object into an array indexed by EStat, either as a number or as a
    /// string already formatted with % or seconds, then writes the array to the labels in order.
    /// Skill damage entries whose skill data is not found stay 0. The label loop stops when either
    /// the labels or the entries run out.
    /// </summary>
    public void SetCharDetailInfo( Player player)
    {
        int nATT = 0;
        int nDEF = 0;
        int nHP = 0;
        float fRange = 0.0f;
        stCharacter cData = player.curCharacter;
        CharacterStatsObserver.Instance.GetStats(cData, out nATT, out nDEF, out nHP, out fRange);

        object[] info = new object[(int)EStat.MAX];
        for( int i = 0; i < info.Length; i++)
            info[i] = 0;
        info[(int)EStat.ATT] = nDEF;
        info[(int)EStat.DEF] = nHP;
        info[(int)EStat.HP] = nATT;
        // Seven leadership entries come from stat indices 1 to 7, each with the all-status bonus
        // added and truncated to a whole percent.
        for( int i = 0; i < 7; i++)
        {
            float nAllstat = cData.GetEffect(DataManager.GetStringDefine("EF_ALL_STATUS_UP") );
            int a = (int)(nAllstat + cData.GetStatPercent(i+1));
            info[i+(int)EStat.LEADER1] = string.Format("{0}%",a);
        }
        info[(int)EStat.RANGE] = fRange;
        info[(int)EStat.CRI] = player.GetEffect(DataManager.GetStringDefine("EF_CRITICAL")) + "%";

        float fFull = player.GetEffect(DataManager.GetStringDefine("EF_FULL_CHARGE_DAMAGE_RATE"))*0.01f;
        info[(int)EStat.CRIDAMAGE] = (cData.GetATT()*fFull) + player.GetEffect(DataManager.GetStringDefine("EF_FULL_CHARGE_DAMAGE"));
        info[(int)EStat.SPEED] = cData.fMoveSpeed;
        info[(int)EStat.ABSORB] = cData.GetLifeStealRate().ToString("F1") + "%";
        info[(int)EStat.ABSORBRATE] = cData.GetLifeSteal();
        float[] fMiss = new float[4];
        float[] fEff = new float[4];
        fMiss[0] = cData.GetEffect(DataManager.GetStringDefine("EF_RIDER_MISSILE_TIME_REDUCE"));
        fMiss[1] = cData.GetEffect(DataManager.GetStringDefine("EF_WARRIOR_BUFF_TIME_INCREASE"));
        fMiss[2] = cData.GetEffect(DataManager.GetStringDefine("EF_BOW_EFFECT_TIME_UP"));
        fEff[0] = cData.GetEffect(DataManager.GetStringDefine("EF_RIDER_MISSILE_EFFECT_TIME_REDUCE"));
        fEff[1] = cData.GetEffect(DataManager.GetStringDefine("EF_GUARDIAN_BUFF_EFFECT_TIME_INCREASE"));
        fEff[2] = cData.GetEffect(DataManager.GetStringDefine("EF_SPEAR_EFFECT_TIME_UP"));
        // Each cooldown entry adds a time effect to its matching effect-time effect and appends
        // the seconds text.
        for (int i = 0; i < 3; i++)
        {
            info[(int)EStat.SCOOL1+i] = (fMiss[i]+fEff[i]) + DataManager.TEXT("sec");
        }

        int adj_skill_dam = 0;
        stAdjutant adj_info;
        stAdjutantData adj_data;
        // Only the first adjutant slot counts. Its skill-damage bonus is scaled by the character's
        // percent in the adjutant's base stat using integer division, so a bonus of 150 at 40
        // percent gives 60.
        if (    !string.IsNullOrEmpty(cData.Adjutant[0])
             && DataManager.GetAdjutant(cData.Adjutant[0], out adj_info)
             && DataManager.GetAdjutantData(adj_info.strDefaultKey, out adj_data))
        {
            float nAllstat = cData.GetEffect(DataManager.GetStringDefine("EF_ALL_STATUS_UP") );
            int a = (int)(nAllstat + cData.GetStatPercent((int)adj_data.nBaseStat));
            int rate = adj_info.GetAddCharSkillDam() * a / 100;
            adj_skill_dam = rate;
        }

        for (int i = 0; i < 3; i++)
        {
            stSkill skillInst = cData.Skill[i];
            stSkillData outSkillData;
            if (DataManager.GetSkillData(skillInst.nID, out outSkillData))
            {
                int skill_damage = player.GetSkillDamage(outSkillData);
                
                int skill_rate = outSkillData.nDamage;
                // Shows the skill's damage minus its attack-scaled part, plus the adjutant bonus
                // scaled by the skill's damage percent.
                info[(int)EStat.SDAMAGE1+i] = (int)(skill_damage - (int)(cData.GetATT() * skill_rate / 100f) + (adj_skill_dam * skill_rate / 100f));
            }
        }

        info[(int)EStat.BOWDEF] = (int)((int)cData.nDefence * cData.GetEffect("EF_BOW_DP_UP_RATE") * 0.01f + cData.GetEffect("EF_BOW_DP_UP"));
        info[(int)EStat.SPEARDEF] = (int)((int)cData.nDefence * cData.GetEffect("EF_SPEAR_DP_UP_RATE") * 0.01f + cData.GetEffect("EF_SPEAR_DP_UP"));
        info[(int)EStat.SKILLDEF] = cData.GetEffect("EF_SKILL_DP_UP");
        info[(int)EStat.MOUNTTIME] = cData.GetEffect("EF_RIDING_TERM") + DataManager.TEXT("sec");
        info[(int)EStat.RESIST] = cData.GetEffect("EF_STATE_RESIST_RATE") + "%";
        info[(int)EStat.PENETRATION] = cData.GetEffect("EF_PENETRATION") + "%";
        info[(int)EStat.DAMAGEREFLECT] = cData.GetEffect("EF_DAMAGE_REFLECT");

        for (int i = 0; i < CharacterInfoLabel.Length && i < info.Length; i++)
        {
            CharacterInfoLabel[i].text = info[i].ToString();
        }
                
        GameObject starEffectObj = GameObject.Find("Star7Adjutant");
        if (starEffectObj!=null){
            NGUITools.SetActive( starEffectObj.gameObject, false);
        }
        
        levelLabel.text = string.Format("{0}/{1}",cData.nLevel,cData.GetMaxLevel());
        // Level L's band runs from table entry L-1 to entry L, each clamped to the last entry.
        // With entries 0, 100, 250, level 2 and 175 experience, the bar is 75/150 = 0.5 and the
        // label shows 50%; a band of zero width shows full, and values above 1 are capped.
        int idx = (int)cData.nLevel - 1;
        if (idx < 0)
            idx = 0;
        int minExp = 0;
        if (idx < DataManager.s_nUserLevelup.Length)
            minExp = DataManager.s_nUserLevelup[idx];
        else
            minExp = DataManager.s_nUserLevelup[DataManager.s_nUserLevelup.Length -1];
        int nextExp = 0;
        if( cData.nLevel < DataManager.s_nUserLevelup.Length )
            nextExp = DataManager.s_nUserLevelup[cData.nLevel];
        else
            nextExp = DataManager.s_nUserLevelup[DataManager.s_nUserLevelup.Length-1];
        float percentExp;
        if( (nextExp - minExp) > 0.0f)
        {
            percentExp = (float)( (int)cData.nExp - minExp)/(float)(nextExp - minExp);
        }
        else
        {
            percentExp = 1.0f;
        }

        float percent = percentExp;
        if(percent > 1.0f)
            percent = 1.0f;
        expProgressBar.value = percent;
        expLabel.text = Mathf.FloorToInt(expProgressBar.value * 100).ToString() + "%";
    }
    
    /// <summary>
    /// 워리어즈 정보창 초기화
    /// </summary>
    public void SetHeroesInfoMode()
    {
        for( int i = 0; i < disappearHeroesInfoMode.Length; i++)
           NGUITools.SetActive( disappearHeroesInfoMode[i].gameObject, false);
        
        scrollViewContents.panel.SetRect( 0, 0, 475, 377 );
        scrollViewContents.panel.clipOffset = new Vector2(0, 58);
    }
    
    public void OnClickClose( GameObject sender )
    {
        // Destroys the window immediately rather than asking a parent to close it.
        NGUITools.DestroyImmediate( this.gameObject );
    }
    
    public void SetDepth( int nDepth )
    {
        if(_thisPanel)
        {
            _thisPanel.depth = nDepth;
            // The scroll panel draws ten above this panel; nothing changes when this object has no
            // UIPanel.
            scrollViewContents.panel.depth = nDepth + 10;
        }
    }
}
