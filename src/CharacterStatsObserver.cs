/*
 * Tracks the player's total HP, attack, defense and range once a second, and when they change,
 * sends the difference to a UI object that shows floating labels. Awake registers the single
 * instance and starts the polling coroutine. SetUIRootObject chooses which object receives the
 * OnChangeCharacterStats message, and the static OnChangeCharacterStats turns a change into
 * animated labels on a panel. The GetStats overload that takes a character totals stats from the
 * character, its first adjutant and dominion bonuses; the overload without one returns the last
 * polled values.
 */
using UnityEngine;
using System.Collections;

public class CharacterStatsObserver : MonoBehaviour {
    

    UnityEngine.GameObject  _uiRootObject                   = null;

	/// <summary>
	/// These are the last polled totals; each tick compares the new values against them to find the
	/// change.
	/// </summary>
	int										_nStat_HP						        = 0;
	int										_nStat_ATT						        = 0;
	int										_nStat_DEF						        = 0;
	float									_fStat_RNG						        = 0;

    /// <summary>
    /// This is the character reference seen on the last tick. A different reference is treated as a
    /// swap rather than a stat change, so no labels are sent for it.
    /// </summary>
    stCharacter _cacheCharacter = null;

    static CharacterStatsObserver _singleton = null;


    // 자식 창공동 제어를 위한 코루틴 플로우 관리
    bool                                    _bEnableCheckChracterState              = false;
    /// <summary>
    /// True until the first tick runs; that tick only records stats, so nothing is announced at
    /// startup.
    /// </summary>
    bool                                    _bFirstReady                    = true;

    public static CharacterStatsObserver iow
    {
        get { return _singleton; }
    }
    public static CharacterStatsObserver Instance { get { return _singleton; } }
    public static CharacterStatsObserver instance { get { return _singleton; } }

    protected CharacterStatsObserver()
	{
    }

    void Awake () {
        // The latest Awake wins, and all three static accessors return this instance.
        _singleton = this;

        stCharacter charcter = null;
        
        if(DataManager.MyCharacter == null)
        {
            charcter = new stCharacter();
        }
        else
        {
            charcter = DataManager.MyCharacter;
        }

        int hp, att, def;
        float fRNG;
        GetStats(charcter, out hp, out att, out def, out fRNG);

        EnableCheckChracterState(true);
    }

    public void EnableCheckChracterState(bool bEnable)        
    {
        // Repeated calls with the same value do nothing, so only one loop is started.
        if (_bEnableCheckChracterState == bEnable)
            return;

        _bEnableCheckChracterState = bEnable;

        if(bEnable)
            StartCoroutine(RunCheckChracterState());

        else
            StopCoroutine(RunCheckChracterState());
    }

    IEnumerator RunCheckChracterState()
    {
        while (_bEnableCheckChracterState)
        {
            stCharacter charcter = null;

            // When MyCharacter is null, a new stCharacter is built on each tick, so the reference
            // check below always sees a change and no difference is sent.
            if(DataManager.MyCharacter == null)
            {
                charcter = new stCharacter();
            }
            else
            {
                charcter = DataManager.MyCharacter;
            }

            int nCurHp = _nStat_HP;
            int nCurAtt = _nStat_ATT;
            int nCurDef = _nStat_DEF;
            float nCur_Rng = _fStat_RNG;
            
            int hp, att, def;
            float fRNG;
            GetStats(charcter, out hp, out att, out def, out fRNG);

            _nStat_HP = hp;
            _nStat_ATT = att;
            _nStat_DEF = def;
            _fStat_RNG = fRNG;

            bool bChangeObject = false;

            // 장착 변화 있는 상황
            if(_cacheCharacter != charcter)
            {
                _cacheCharacter = charcter;
                bChangeObject = true;
            }

            // Panel 변화 된 상황
            if (_bFirstReady == false && bChangeObject == false)
            {
                // For example, HP going from 500 to 550 with the rest unchanged sends an nHP of 50
                // and zeros for the others. Nothing is sent while no UI object is set.
                if (hp != nCurHp || att != nCurAtt || def != nCurDef || fRNG != nCur_Rng)
                {
                    if (_uiRootObject != null)
                    {
                        stChangeStats st = new stChangeStats();
                        st.nHP = hp - nCurHp;
                        st.nATT = att - nCurAtt;
                        st.nDEF = def - nCurDef;
                        st.fRNG = fRNG - nCur_Rng;
                        _uiRootObject.SendMessage("OnChangeCharacterStats", st);
                    }
                }
            }

            if(_bFirstReady == true)
            {
                _bFirstReady = false;
            }

            // Waits one second between checks; the loop ends when the enable flag is false at the
            // top of a pass.
            yield return NGUIGameUtils.Yielders.Get(1f);
        }
    }

    public void SetUIRootObject(UnityEngine.GameObject parent = null)
	{
        _uiRootObject = parent;
    }
    
    public void GetStats(out int nHP, out int nATT, out int nDEF, out float fRNG)
    {
        nHP = _nStat_HP;
        nATT = _nStat_ATT;
        nDEF = _nStat_DEF;
        fRNG = _fStat_RNG;
    }

	/// <summary>
	/// Stats come from the character, plus its first adjutant's bonuses scaled by attrEffect, plus
	/// flat dominion bonuses. For example, an all-stat effect of 10 and a base-stat percent of 40
	/// give 0.5, so an adjutant HP bonus of 200 adds 100; the int casts cut off any fraction.
	/// c.Adjutant needs at least one entry.
	/// </summary>
	public void GetStats(stCharacter c, out int nHP, out int nATT, out int nDEF, out float fRNG) {
        stAdjutant adjutant = new stAdjutant();
        adjutant.EquipItem = new stAdjutantEquipItem[2];

        stAdjutantData adjutantData = new stAdjutantData();

        // An empty key or the text null means no adjutant. A failed lookup is handled the same
        // way, and a default stAdjutantData is used.
        if (c.Adjutant[0] != "null" && !(string.IsNullOrEmpty(c.Adjutant[0]))) 
        {
            if (DataManager.GetAdjutant(c.Adjutant[0], out adjutant)) 
            {
                DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjutantData);
            }
            else
            {
                adjutantData = new stAdjutantData();
            }
        }
        else 
        {
            adjutantData = new stAdjutantData();
        }

        float listEffect = c.GetEffect(DataManager.ATTR_ALL_STAT);
        float attrEffect = (listEffect + c.GetStatPercent((int)adjutantData.nBaseStat)) / 100.0f;

        nHP = (int)(c.GetMaxHP() + adjutant.GetAddCharMaxHP() * attrEffect);
        nATT = (int)(c.GetATT() + adjutant.GetAddCharATT() * attrEffect);
        nDEF = (int)(c.GetDEF() + adjutant.GetAddCharDEF() * attrEffect);

        // Range takes no adjutant or dominion bonus.
        fRNG = c.GetRNG();

        int nAddATT = DataManager.GetAddDominionATT();
        int nAddDEF = DataManager.GetAddDominionDEF();
        int nAddHP = DataManager.GetAddDominionHP();

        nHP = nHP + nAddHP;
        nATT = nATT + nAddATT;
        nDEF = nDEF + nAddDEF;
    }

    public struct stChangeStats
    {
        public int nHP;
        public int nATT;
        public int nDEF;
        public float fRNG;
    }

    public static void OnChangeCharacterStats(UIPanel panel, UnityEngine.GameObject objChildLabel, stChangeStats st)
    {
        if (panel == null)
            return;

        if (objChildLabel == null)
            return;

        // Row 0 is green for a gain and row 1 is red for a loss.
        float[,] fOriginRGB = new float[,]
        {
            { 0, 1, 0},
            { 1, 0, 0}
        };

        int nCount = 0;
        // Checks HP, ATT, DEF and RNG in that order. RNG is cast to int first, so a range change
        // of 0.5 shows nothing.
        for (int i = 0; i < 4; i++)
        {
            int nChange = 0;
            string strFormat = string.Empty;
            if (i == 0)
            {
                nChange = st.nHP;
                strFormat = DataManager.TEXT("HP");

            }
            else if (i == 1)
            {
                nChange = st.nATT;
                strFormat = DataManager.TEXT("ATT");
            }
            else if (i == 2)
            {
                nChange = st.nDEF;
                strFormat = DataManager.TEXT("DEF");
            }
            else if (i == 3)
            {
                nChange = (int)st.fRNG;
                strFormat = DataManager.TEXT("RNG");

            }


            if (nChange != 0)
            {
                UnityEngine.GameObject go = NGUITools.AddChild(panel.gameObject, objChildLabel);
                UILabel label = go.GetComponent<UILabel>();

                if (nChange > 0)
                {
                    label.text = strFormat + "+" + nChange.ToString();
                    // Alpha starts at 0 and the tween fades the label in. Each shown label waits
                    // 0.8 seconds longer than the one before, so with HP +50 and DEF -3 the DEF
                    // label starts at 0.8.
                    label.color = new Vector4(fOriginRGB[nChange > 0 ? 0 : 1, 0], fOriginRGB[nChange > 0 ? 0 : 1, 1], fOriginRGB[nChange > 0 ? 0 : 1, 2], 0);

                    label.transform.localPosition = Vector3.zero;

                    UITweener tweenAlpha = TweenAlpha.Begin(label.gameObject, 1.0f, 1.0f);
                    tweenAlpha.delay = 0.8f * nCount;
                    tweenAlpha.style = UITweener.Style.OncePingPoing;

                    // Gains rise 100 units over two seconds. When the tween finishes, the
                    // singleton's OnFinishedChangeStats destroys the label, so an instance must
                    // exist.
                    UITweener tweenPos = TweenPosition.Begin(label.gameObject, 2.0f, new Vector3(0, 100, 0));
                    tweenPos.delay = 0.8f * nCount;
                    EventDelegate onFinished = new EventDelegate(_singleton, "OnFinishedChangeStats");                    
                    onFinished.parameters[0].value = label.gameObject;
                    tweenPos.SetOnFinished(onFinished);
                }
                else
                {
                    // A negative value prints its own minus sign, giving text such as DEF -3, and
                    // the label falls 100 units instead of rising.
                    label.text = strFormat + " " + nChange.ToString();
                    label.color = new Vector4(fOriginRGB[nChange > 0 ? 0 : 1, 0], fOriginRGB[nChange > 0 ? 0 : 1, 1], fOriginRGB[nChange > 0 ? 0 : 1, 2], 0);

                    label.transform.localPosition = Vector3.zero;

                    UITweener tweenAlpha = TweenAlpha.Begin(label.gameObject, 1.0f, 1.0f);
                    tweenAlpha.delay = 0.8f * nCount;
                    tweenAlpha.style = UITweener.Style.OncePingPoing;

                    UITweener tweenPos = TweenPosition.Begin(label.gameObject, 2.0f, new Vector3(0, -100, 0));
                    tweenPos.delay = 0.8f * nCount;
                    EventDelegate onFinished = new EventDelegate(_singleton, "OnFinishedChangeStats");
                    onFinished.parameters[0].value = label.gameObject;
                    tweenPos.SetOnFinished(onFinished);
                }

                nCount++;
            }
        }
    }

    void OnFinishedChangeStats(UnityEngine.GameObject go)
    {
        NGUITools.Destroy(go);
    }
}
