/*
 * Shows one PvP adjutant-battle side's name and deck buff list, then plays a buff effect on the
 * list half a second after Start. Init sets the name and hides the name image when leaderIndex is
 * above 0. SetDeck joins the buff names and records whether any exist. Update runs two one-shot
 * timers: UpdateDialog waits 0.5 s from Start and then arms UpdateFX, which shows the label and
 * attaches the effect once if buffs exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGUIDialogAdjutantPVP : MonoBehaviour
{
	private const float DELAY_TIME = 0.5f;

	private const float LIVE_TIME = 3f;

	protected const float DEFAULT_TIME = 0f;

	public UILabel userNameLabel;

	public UILabel deckFXLabel;

	public UITexture nameTexture;

	protected bool m_bFXEnable;

	protected float m_TimeEffectStart;

	protected float m_delay = -1f;

	public void Init(string _name, AdjutantBattle _adjutantBattle)
	{
		if (this.nameTexture != null && _adjutantBattle.leaderIndex > 0)
		{
			NGUITools.SetActive(this.nameTexture.gameObject, false);
		}
		this.userNameLabel.text = _name;
	}

	private void Start()
	{
		this.m_delay = MainController.curTime;
	}

	public void SetDeck(stAdjutant[] deck)
	{
		string text = string.Empty;
		List<string> deckBuffName = DataManager.GetDeckBuffName(deck);
		for (int i = 0; i < deckBuffName.Count; i++)
		{
			string str;
			if (i == 0)
			{
				str = deckBuffName[i];
			}
			else
			{
				str = ", " + deckBuffName[i];
			}
			// Names are joined with ", ", so three buffs give "A, B, C". An empty deck leaves the
			// label empty and hidden.
			text += str;
		}
		this.deckFXLabel.text = text;
		this.m_bFXEnable = !string.IsNullOrEmpty(text);
		NGUITools.SetActive(this.deckFXLabel.gameObject, this.m_bFXEnable);
	}

	protected void SetEffect()
	{
		GameObject original = MainController.dataMgr.LoadFXObj("ui_fx_AdjutantBattleBuff");
		GameObject gameObject = NGUITools.AddChild(this.deckFXLabel.gameObject, original);
		FireRenderQueue fireRenderQueue = gameObject.AddComponent<FireRenderQueue>();
		if (fireRenderQueue != null)
		{
			fireRenderQueue.nQueue = 5000;
		}
	}

	private void UpdateDialog()
	{
		// A value of 0 means this timer has already fired. Start replaces the initial -1 with the
		// current time.
		if (this.m_delay == 0f)
		{
			return;
		}
		if (MainController.curTime < this.m_delay + 0.5f)
		{
			return;
		}
		this.m_delay = 0f;
		this.m_TimeEffectStart = MainController.curTime;
	}

	protected void UpdateFX()
	{
		if (this.m_TimeEffectStart == 0f)
		{
			return;
		}
		if (MainController.curTime < this.m_TimeEffectStart)
		{
			return;
		}
		if (this.m_bFXEnable)
		{
			NGUITools.SetActive(this.deckFXLabel.gameObject, true);
			this.SetEffect();
		}
		this.m_TimeEffectStart = 0f;
	}

	private void Update()
	{
		this.UpdateDialog();
		this.UpdateFX();
	}
}
