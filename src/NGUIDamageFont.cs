/*
 * Shows one floating damage or heal number. SetText fills both labels with the same colours, plays
 * the "Critical" animator state for critical hits and "fontDamage" otherwise, and records the
 * spawn time. Update destroys the object one second after that.
 */
using UnityEngine;

public class NGUIDamageFont : MonoBehaviour
{
	public enum EDamageType
	{
		Noraml = 0,
		Hitted,
		Critical,
		Heal,
		StaticDam,
		StealHP,
		Type_Max
	}

	public static Color InfoColor = new Color(1f, 1f, 1f, 1f);

	public static Color HealColor = new Color(1f, 1f, 0f, 1f);

	public static Color CriticalColor = new Color(1f, 0.3764706f, 0f, 1f);

	public static Color OutlineColor = new Color(0f, 0f, 0f, 1f);
	public static Color defaultPrimaryColor { get { return InfoColor; } }		// text colour when no damage kind picks another
	public static Color defaultSecondaryColor { get { return OutlineColor; } }	// outline colour
	public static Color C_DEFAULT_END { get { return OutlineColor; } }	// the outline colour a number ends in

	private const float PREVENT_BUG_TIME = 1f;

	public Animator damageAnimator;

	public UILabel damageDescLabel;

	public UILabel damageLabel;

	protected bool m_bDestroy;

	/// <summary>
	/// Spawn time taken from MainController.curTime. A value of 0 means no timer is running, so an
	/// object whose SetText was never called is never removed by Update.
	/// </summary>
	protected float m_timeMade;

	public void SetText(string labelText, string labelDescText, Color colText, Color OutlineText, NGUIDamageFont.EDamageType damageType)
	{
		this.damageLabel.text = labelText;
		this.damageDescLabel.text = labelDescText;
		this.damageLabel.color = colText;
		this.damageLabel.effectColor = OutlineText;
		this.damageDescLabel.color = colText;
		this.damageDescLabel.effectColor = OutlineText;
		if (damageType == NGUIDamageFont.EDamageType.Critical)
		{
			this.damageAnimator.Play("Critical");
		}
		else
		{
			this.damageAnimator.Play("fontDamage");
		}
		this.m_timeMade = MainController.curTime;
	}

	public void SetDamageText(string strDamage)
	{
		this.damageLabel.text = strDamage;
	}

	public void SetGradientColor(Color topColor, Color bottomColor)
	{
		this.damageLabel.useGradient = true;
		this.damageLabel.gradientTop = topColor;
		this.damageLabel.gradientBottom = bottomColor;
		this.damageDescLabel.useGradient = true;
		this.damageDescLabel.gradientTop = topColor;
		this.damageDescLabel.gradientBottom = bottomColor;
	}

	private void Update()
	{
		if (this.m_timeMade == 0f)
		{
			return;
		}
		// Age divided by a one-second lifetime. For example, spawned at 10.2 and now 11.3 gives
		// 1.1, which triggers removal.
		float num = MainController.curTime - this.m_timeMade;
		float num2 = num / 1f;
		if (num2 >= 1f)
		{
			this.DestroyThis();
			// Clearing the time stops Update from trying again on later frames.
			this.m_timeMade = 0f;
		}
	}

	private void DestroyThis()
	{
		// m_bDestroy keeps the same object from being destroyed twice.
		if (this.m_bDestroy)
		{
			return;
		}
		if (base.gameObject != null)
		{
			NGUITools.DestroyImmediate(base.gameObject);
		}
		this.m_bDestroy = true;
	}
}
