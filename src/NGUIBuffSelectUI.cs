/*
 * Shows three stage buffs as toggles, each with its image and gold price, and describes the buff
 * whose toggle last changed. After a toggle's first change, each change adds up the prices of all
 * selected buffs and checks the total against the account's gold. GetSelectBuffList rebuilds the
 * selection from the toggle states and sets the total that GetSelectGoldSum returns. Listeners are
 * told of changes through onChangBuff.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NGUIBuffSelectUI : MonoBehaviour
{

	public UITexture[] buffList = new UITexture[3]; // 인스펙터에서 등록

	public UILabel buffDescLabel;
	public UILabel buffTitleLabel;
	private StageBuff m_StageBuff;
	private int m_SelBuffNum;
	private int m_GoldSum;
	private List<StageBuff> m_SelList = new List<StageBuff>();

	public bool[] isStart = new bool[3];

	private void Start()
	{
		string path = string.Empty;
		for (int i = 0; i < this.buffList.Length; i++)
		{
			// Buff ids start at 1, so slot i shows buff i+1; a slot whose id has no data keeps its
			// inspector image and price label.
			if (DataManager.GetStageBuffData(i + 1, out m_StageBuff))
			{
				path = "Images/UI/New/" + m_StageBuff.imgSpr;
				UITexture component = this.buffList[i].gameObject.GetComponent<UITexture>();
				component.mainTexture = Resources.Load<Texture2D>(path);
				this.buffList[i].gameObject.GetComponentInChildren<UILabel>().text = m_StageBuff.GoldPrice.ToString();
			}
		}
		this.buffDescLabel.text = string.Empty;
		this.buffTitleLabel.text = DataManager.TEXT("BuffItemSelect");
	}

	public void OnValueChange(UIToggle toggle)
	{
		// The buff id is the last character of the toggle's name, so a toggle named "Buff2" gives
		// 2. A name not ending in a digit throws, and isStart only accepts ids 1 to 3.
		int num = int.Parse(toggle.name.Substring(toggle.name.Length - 1, 1));
		StageBuff stageBuff;
		if (DataManager.GetStageBuffData(num, out stageBuff))
		{
			this.buffDescLabel.text = string.Format(DataManager.TEXT(stageBuff.Desc), new object[]
			{
				stageBuff.Value
			});
		}

		// The first change seen for each toggle only updates the description and is recorded here;
		// it skips both the gold check and the onChangBuff callback.
		if (!isStart[num - 1])
		{
			isStart[num - 1] = true;
			return;
		}
		List<StageBuff> selectBuffList = this.GetSelectBuffList();
		int num2 = 0;
		foreach (StageBuff current in selectBuffList)
		{
			num2 += current.GoldPrice;
		}
		// If the summed price of every selected buff exceeds the account's gold, this toggle is
		// switched off and a yes/no box offers the gold shop; onChangBuff still fires afterwards.
		if (DataManager.currentAccountData.gold < num2)
		{
			toggle.value = false;
			string caption = DataManager.TEXT("Shop");
			string text = DataManager.TEXT("Go to the shop");

			text = NGUIGameUtils.HangulUtil.Replace(text, "$Name", DataManager.TEXT("Gold"));

			NGUIMessageBox nGUIMessageBox = NGUIMessageBox.CreateMessageBox(caption, text, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			nGUIMessageBox.registerEvent(new EventDelegate(delegate
			{
				this.GoToShop();
			}), null, null, null);
		}

		if (this.onChangBuff != null)
		{
			this.onChangBuff(this);
		}
	}

	private void GoToShop()
	{
		if (NGUITopContainer.ms_cInstance != null)
		{
			NGUITopContainer.ms_cInstance.OnClickShopButton(ShopScene.EShopKind.GOLD);
		}
	}

	/// <summary>
	/// Returns the shared m_SelList, so a list a caller holds is cleared and refilled by the next
	/// call; GetSelectGoldSum reports the total from the latest call, so call this first.
	/// </summary>
	public List<StageBuff> GetSelectBuffList()
	{
		this.m_SelList.Clear();
		this.m_GoldSum = 0;
		UITexture[] array = this.buffList;
		for (int i = 0; i < array.Length; i++)
		{
			UITexture uITexture = array[i];
			if (uITexture.GetComponent<UIToggle>().value)
			{
				this.m_SelBuffNum = int.Parse(uITexture.name.Substring(uITexture.name.Length - 1, 1));
				if (DataManager.GetStageBuffData(this.m_SelBuffNum, out this.m_StageBuff))
				{
					this.m_GoldSum += this.m_StageBuff.GoldPrice;
					this.m_SelList.Add(this.m_StageBuff);
				}
			}
		}
		return this.m_SelList;
	}

	public int GetSelectGoldSum()
	{
		return this.m_GoldSum;
	}

	public NGUIBuffSelectUI.OnValueChangeDelegate onChangBuff;
	public delegate void OnValueChangeDelegate(NGUIBuffSelectUI buffSelUI);
}
