/*
 * Runs a PVP panel in one of two modes: a dialog that reveals its text a few letters at a time,
 * and a showdown with two progress gauges and two damage labels. SetDialogInfo, SetShowdownInfo
 * and SetShowdownEmpty choose which container is active, and Update drives whichever one is
 * active. In a showdown the gauges fill from 0 to 1 over a set time. Then any damage queued by
 * SetDamage is shown, and each gauge drains toward its lowered target.
 */
using UnityEngine;

public class NGUIDialogPVP : MonoBehaviour
{
    public UILabel nicknameLabel;
    public UILabel playerNameLabel;
    public UILabel textLabel;
    public UIWidget dialogContainer;
    public UIWidget showdownContainer;

    public UIProgressBar[] progressGage;
    public UILabel[] damageLabel;

    public UILabel myPlayerName;
    public UILabel adversaryPlayerName;
    public UILabel messageLabel;

    protected float m_elapsedTime = 0.0f;
    protected string m_totalDialog;
    protected string m_printedDialog;
    protected string m_nickname;

    /// <summary>
    /// About 1/30 second per letter, so roughly 30 characters appear each second.
    /// </summary>
    public const float TIME_PER_LETTER = 0.033333335f;

    protected float m_duration;
    private float m_reducedDamage;
    /// <summary>
    /// Holds the time the gauge fill started; zero means the fill is over and Update runs the drain
    /// branch instead.
    /// </summary>
    protected float m_delta;
    protected float m_damage;
    private float m_adversaryDamage;
    protected int m_myDamage;
    protected int m_adversaryDamage2;
    /// <summary>
    /// Set by SetDamage and cleared when the fill completes, so the queued damage is shown only
    /// once.
    /// </summary>
    protected bool m_showDamage = false;

    protected float m_adversaryDelta2 = 0.0f;
    private float m_damage2 = 0.0f;
    private float m_adversaryDamage3 = 0.0f;


    public void SetDialogInfo(string nickname, string playerName, string dialog)
    {
        // Resetting the printed text and timer makes Update start revealing from the first
        // character.
        m_totalDialog = dialog;
        m_printedDialog = string.Empty;
        m_elapsedTime = 0.0f;

        nicknameLabel.text = nickname;
        playerNameLabel.text = DataManager.TEXT(playerName);
        textLabel.text = string.Empty;

        NGUITools.SetActive(dialogContainer.gameObject, true);
        NGUITools.SetActive(showdownContainer.gameObject, false);
    }

    public void SetMessage(string message)
    {
        messageLabel.text = message;
        DataManager.DebugLog("PVPMessage: " + message);
    }

    public void SetShowdownEmpty()
    {
        NGUITools.SetActive(dialogContainer.gameObject, false);
        NGUITools.SetActive(showdownContainer.gameObject, false);
    }

    public void SetShowdownInfo(float duration)
    {
        m_duration = duration;
        m_delta = MainController.curTime;

        NGUITools.SetActive(dialogContainer.gameObject, false);
        NGUITools.SetActive(showdownContainer.gameObject, true);

        for(int i = 0; i < progressGage.Length; ++i) 
        {
            progressGage[i].value = 0;
        }

        for(int i = 0; i < damageLabel.Length; ++i)
        {
            damageLabel[i].text = string.Empty;
        }
    }

    void Update()
    {
        if (dialogContainer.gameObject.activeSelf)
        {
            // Unscaled time keeps the text appearing even while Time.timeScale is slowed or zero.
            m_elapsedTime += Time.unscaledDeltaTime;

            if ((m_totalDialog != m_printedDialog) && (m_elapsedTime > TIME_PER_LETTER))
            {
                // Catches up on long frames: 0.12 s elapsed gives 0.12 / 0.0333 = 3.6, so 3
                // letters are added at once.
                int timeToDialog = (int)(m_elapsedTime / TIME_PER_LETTER);

                if (timeToDialog < 1)
                    timeToDialog = 1;

                // Clamps so Substring stays in range: with 10 characters total and 8 printed, a
                // count of 3 becomes 2.
                if (timeToDialog + m_printedDialog.Length > m_totalDialog.Length)
                    timeToDialog = m_totalDialog.Length - m_printedDialog.Length;

                // Any fraction of a letter's time left over is dropped instead of carried into the
                // next frame.
                m_elapsedTime = 0;

                m_printedDialog = m_totalDialog.Substring(0, m_printedDialog.Length + timeToDialog);

                textLabel.text = m_printedDialog;
            }
        }
        else if (showdownContainer.gameObject.activeSelf)
        {
            if (m_delta == 0)
            {
                // Each displayed value moves down toward its target at 1000 units per second and
                // stops at the target. For example, 5000 with a target of 3000 and deltaTime 0.5
                // becomes 4500.
                if (m_damage2 != m_reducedDamage)
                {
                    m_damage2 -= MainController.deltaTime * 1000;
                    if (m_damage2 < m_reducedDamage)
                        m_damage2 = m_reducedDamage;

                    // m_damage keeps the starting value, so the gauge shows the fraction still
                    // remaining.
                    progressGage[0].value = m_damage2 / m_damage;
                }

                if(m_adversaryDamage3 != m_adversaryDamage)
                {
                    m_adversaryDamage3 -= MainController.deltaTime * 1000;
                    if (m_adversaryDamage3 < m_adversaryDamage)
                        m_adversaryDamage3 = m_adversaryDamage;

                    progressGage[1].value = m_adversaryDamage3 / m_adversaryDelta2;
                }

                // Returning here stops the fill code below from overwriting the draining gauges.
                return;
            }

            // Fill progress: with a duration of 2 and 1 second elapsed, value is 0.5 on every
            // gauge.
            float value = (MainController.curTime - m_delta) / m_duration;

            for(int i = 0; i < progressGage.Length; ++i)
            {
                progressGage[i].value = value;
            }

            if(value >= 1.0f)
            {
                // Zeroing switches Update to the drain branch on the next frame.
                m_delta = 0;

                if (m_showDamage)
                {
                    m_showDamage = false;
                    ShowDamage(m_myDamage, m_adversaryDamage2);
                }
            }   
        }
    }

    public void SetName(string myName, string adversaryName)
    {
        myPlayerName.text = myName;
        adversaryPlayerName.text = adversaryName;
    }

    public void SetDamage(int myDamage, int myReducedDamage, int adversaryDamage, int adversaryReducedDamage)
    {
        m_showDamage = true;
        
        // The start, target and displayed values begin equal, so each gauge reads 1 until
        // ShowDamage lowers the target.
        m_damage = (float)myReducedDamage;
        m_reducedDamage = (float)myReducedDamage;
        m_damage2 = (float)myReducedDamage;

        m_adversaryDelta2 = adversaryReducedDamage;
        m_adversaryDamage = (float)adversaryReducedDamage;
        m_adversaryDamage3 = (float)adversaryReducedDamage;

        m_myDamage = myDamage;
        m_adversaryDamage2 = adversaryDamage;
    }
    
    /// <summary>
    /// Sets the same state as SetDamage but shows the damage right away instead of waiting for the
    /// fill, and leaves m_showDamage alone.
    /// </summary>
    public void ShowDamageImmediate(int myDamage,int myReduceDamage, int adversaryDamage, int adversaryReducedDamage)
    {
        m_damage = (float)myReduceDamage;
        m_reducedDamage = (float)myReduceDamage;
        m_damage2 = (float)myReduceDamage;

        m_adversaryDelta2 = adversaryReducedDamage;
        m_adversaryDamage = (float)adversaryReducedDamage;
        m_adversaryDamage3 = (float)adversaryReducedDamage;

        m_myDamage = myDamage;
        m_adversaryDamage2 = adversaryDamage;

        ShowDamage(myDamage, adversaryDamage);
    }

    public void ShowDamage(int myDamage, int advDamage)
    {
        // Negative amounts become zero, so labels never show a negative number and the targets
        // below never rise.
        if (myDamage < 0) myDamage = 0;
        if (advDamage < 0) advDamage = 0;

        for(int i = 0; i < damageLabel.Length; ++i)
        {
            // Random offset of up to 15 units on each axis for the shake.
            float targetX = Random.Range(-15.0F, 15.0F);
            float targetY = Random.Range(-15.0F, 15.0F);

            TweenShake tweenShake = TweenShake.Begin(damageLabel[i].gameObject, 0.45f, damageLabel[i].transform.localPosition, new Vector3(targetX, targetY, 0), 2, 5, false);
            tweenShake.method = UITweener.Method.easeInSine;

            TweenScale tweenScale = TweenScale.Begin(damageLabel[i].gameObject, 1.24f, new Vector3(2.5f, 2.5f, 2.5f));
            tweenScale.method = UITweener.Method.punch;

            // Label 0 shows the local player's damage; every other label shows the adversary's.
            if (i == 0)
            {
                damageLabel[i].text = myDamage.ToString(); 
            }
            else {
                damageLabel[i].text = advDamage.ToString();
            }
        }

        // Lowering the targets starts the drain in Update. For example, 3000 minus 1200 gives
        // 1800, so that gauge slides from 1 to 0.6.
        m_reducedDamage -= myDamage;
        m_adversaryDamage -= advDamage;
    }
}
