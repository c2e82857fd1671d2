/*
 * Shows the gold and ruby prices for an option reset and passes the chosen payment back to its
 * owner. Init stores both costs and fills the price labels, OnUseGold and OnUseRuby hand this
 * popup's GameObject to whichever delegate is set, and OnClose destroys the popup.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class NGUIOptionResetPopup : MonoBehaviour
{
	public delegate void OnUsingGold(GameObject go);

	public delegate void OnUsingRuby(GameObject go);

	public UILabel goldCostLabel;

	public UILabel rubyCostLabel;

	public UITexture RubyTexture;

	public NGUIOptionResetPopup.OnUsingGold onUseGold;

	public NGUIOptionResetPopup.OnUsingRuby onUseRuby;

	public int nGold;

	public int nRuby;

	private void Awake()
	{
		base.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public void Init(int cutGold, int cutRuby)
	{
		this.nGold = cutGold;
		this.nRuby = cutRuby;
		if (this.goldCostLabel != null)
		{
			this.goldCostLabel.text = string.Format(DataManager.TEXT("Gold cost"), cutGold);
		}
		if (this.rubyCostLabel != null)
		{
			this.rubyCostLabel.text = string.Format(DataManager.TEXT("Ruby cost"), cutRuby);
		}
		// The ruby icon loaded from Resources is placed on RubyTexture, which, unlike the labels,
		// is not null-checked.
		string path = "Images/UI/New/UI_Common_JewelCrystal_Icon";
		path = "Images/UI/New/UI_Common_icon_Ruby";
		this.RubyTexture.mainTexture = Resources.Load<Texture2D>(path);
	}

	public void OnClose()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnUseGold()
	{
		if (this.onUseGold != null)
		{
			// Passing the popup's GameObject gives the handler the popup the click came from.
			this.onUseGold(base.gameObject);
		}
	}

	public void OnUseRuby()
	{
		if (this.onUseRuby != null)
		{
			this.onUseRuby(base.gameObject);
		}
	}
}
