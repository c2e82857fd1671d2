/*
 * Hosts up to four package panels and the buttons that switch between them. On Start it lists the
 * in-use packages from DataManager.dicPackageManage that match the category set by SelectCategory,
 * and shows the buttons for those types. It then refreshes their notify badges and opens the first
 * listed package, or closes itself when none qualify. Panels are built from prefabs the first time
 * they are shown and only toggled afterward, while next and previous cycle through the list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class NGUIPackageManage : TKPopup
{
	public delegate void OnClickCloseButton();

	[Serializable]
	public class NGUIWidget
	{
		public UIWidget packageContainer;

		public UIGrid PackageButtonGrid;

		/// <summary>
		/// Prefabs and buttons are indexed by the package type's value cast to int, so their order
		/// must follow the package type enum.
		/// </summary>
		public GameObject[] PackagePopupPrefab = new GameObject[4];

		public UIButton[] PackageButtons = new UIButton[4];
	}

	public NGUIPackageManage.NGUIWidget ngWidget;

	/// <summary>
	/// Panel instances cached by package type index, created on first display.
	/// </summary>
	private NGUIPakageBase[] packageObjects = new NGUIPakageBase[4];

	private GameObject[] PackageButtonTextureSelect = new GameObject[4];

	private GameObject[] PackageButtonTextureNewAlarm = new GameObject[4];

	/// <summary>
	/// Package types in display order for next and previous; a type is added once for each
	/// qualifying entry, so duplicates are visited again in the cycle.
	/// </summary>
	private List<stPackageManage.E_PACKAGE_TYPE> viewPackages = new List<stPackageManage.E_PACKAGE_TYPE>();

	private int curPackageViewIndex;

	private stPackageManage.E_PACKAGE_CATEGORY selectCategory;

	private void Awake()
	{
		base.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	protected override void Start()
	{
		base.Start();
		// SelectCategory must be called before Start for its category to filter the list.
		this.Init();
		this.CheckPackageAlarm();
		if (this.viewPackages.Count > 0)
		{
			this.ShowPackagePopup(this.viewPackages[this.curPackageViewIndex]);
		}
		else
		{
			// An empty list closes the popup right away.
			this.OnTkPopupCloseButton();
		}
	}

	private void Init()
	{
		this.curPackageViewIndex = 0;
		this.InitViewPackageList();
		this.InitPackageButton();
	}

	private void InitViewPackageList()
	{
		if (this.viewPackages == null)
		{
			return;
		}
		this.viewPackages.Clear();
		foreach (stPackageManage packageManage in DataManager.dicPackageManage.Values)
		{
			if (!packageManage.bUse)
			{
				continue;
			}
			// Entries with no sFrom appear in every category; the others appear only when sFrom
			// equals the category's enum name.
			if (!string.IsNullOrEmpty(packageManage.sFrom))
			{
				if (!packageManage.sFrom.Equals(this.selectCategory.ToString()))
				{
					continue;
				}
			}
			string eventType = packageManage.eventType;
			// Unrecognized eventType values are left out of the list.
			switch (eventType)
			{
			case "GROW":
				this.viewPackages.Add(stPackageManage.E_PACKAGE_TYPE.GROW);
				break;
			case "NOJANG":
				this.viewPackages.Add(stPackageManage.E_PACKAGE_TYPE.NOJANG);
				break;
			case "SCOUT":
				this.viewPackages.Add(stPackageManage.E_PACKAGE_TYPE.SCOUT);
				break;
			case "PAY":
				this.viewPackages.Add(stPackageManage.E_PACKAGE_TYPE.PAY);
				break;
			}
		}
	}

	private void InitPackageButton()
	{
		if (this.ngWidget.PackageButtonGrid == null)
		{
			return;
		}
		for (int i = 0; i < this.ngWidget.PackageButtons.Length; i++)
		{
			if (!(this.ngWidget.PackageButtons[i] == null))
			{
				// Each button needs children named "TextureSelect" and "TextureNotify"; if one is
				// missing, FindChild returns null and .gameObject throws.
				this.PackageButtonTextureSelect[i] = this.ngWidget.PackageButtons[i].transform.FindChild("TextureSelect").gameObject;
				this.PackageButtonTextureNewAlarm[i] = this.ngWidget.PackageButtons[i].transform.FindChild("TextureNotify").gameObject;
				// A button is shown when the list contains the type whose value equals the
				// button's index.
				NGUITools.SetActive(this.ngWidget.PackageButtons[i].gameObject, this.viewPackages.Contains((stPackageManage.E_PACKAGE_TYPE)i));
			}
		}
		this.ngWidget.PackageButtonGrid.Reposition();
	}

	public void SelectCategory(stPackageManage.E_PACKAGE_CATEGORY id)
	{
		this.selectCategory = id;
	}

	public void CheckPackageAlarm()
	{
		// Each check skips a badge that InitPackageButton did not find, so this only has effect
		// after Init.
		this.GrowthAlarmCheck();
		this.GrowthAchiveAlarmCheck();
		this.GrowthScoutAlarmCheck();
		this.PaymentEventAlarmCheck();
	}

	private void GrowthAlarmCheck()
	{
		if (this.PackageButtonTextureNewAlarm[0] == null)
		{
			return;
		}
		int num = 0;
		if (num > 0)
		{
			NGUITools.SetActive(this.PackageButtonTextureNewAlarm[0].gameObject, true);
		}
		else
		{
			NGUITools.SetActive(this.PackageButtonTextureNewAlarm[0].gameObject, false);
		}
	}

	private void GrowthAchiveAlarmCheck()
	{
		if (this.PackageButtonTextureNewAlarm[1] == null)
		{
			return;
		}
		int num = 0;
		// Counts achievement items that match an event achievement entry by id, whose shared
		// current count has reached that entry's iCount, and whose status is 0; a zero
		// AchiveStatus skips the count and hides the badge.
		if (DataManager.instance.GetEventAchive().AchiveStatus != 0)
		{
			for (int i = 0; i < DataManager.instance.GetEventAchive().m_AchiveItemArray.Count; i++)
			{
				for (int j = 0; j < DataManager.listEventAchiveData.Count; j++)
				{
					if (DataManager.listEventAchiveData[j].iID == DataManager.instance.GetEventAchive().m_AchiveItemArray[i].AchiveId && DataManager.instance.GetEventAchive().CurAchiveCount >= DataManager.listEventAchiveData[j].iCount && DataManager.instance.GetEventAchive().m_AchiveItemArray[i].Status == 0)
					{
						num++;
					}
				}
			}
		}
		if (num > 0)
		{
			NGUITools.SetActive(this.PackageButtonTextureNewAlarm[1].gameObject, true);
		}
		else
		{
			NGUITools.SetActive(this.PackageButtonTextureNewAlarm[1].gameObject, false);
		}
	}

	private void GrowthScoutAlarmCheck()
	{
		if (this.PackageButtonTextureNewAlarm[2] == null)
		{
			return;
		}
		NGUITools.SetActive(this.PackageButtonTextureNewAlarm[2].gameObject, DataManager.instance.GetEventScout().IsNewReward());
	}

	private void PaymentEventAlarmCheck()
	{
		if (this.PackageButtonTextureNewAlarm[3] == null)
		{
			return;
		}
		NGUITools.SetActive(this.PackageButtonTextureNewAlarm[3].gameObject, DataManager.instance.GetEventPayment().IsNewReward());
	}

	private void ShowPackagePopup(stPackageManage.E_PACKAGE_TYPE ePackageType)
	{
		if (this.ngWidget.packageContainer == null)
		{
			return;
		}
		// MAX has no panel and is ignored.
		if (ePackageType == stPackageManage.E_PACKAGE_TYPE.MAX)
		{
			return;
		}
		// The first display instantiates the prefab under the container and wires it to close
		// through this manager.
		if (this.packageObjects[(int)ePackageType] == null)
		{
			this.packageObjects[(int)ePackageType] = NGUITools.AddChild(this.ngWidget.packageContainer.gameObject, this.ngWidget.PackagePopupPrefab[(int)ePackageType]).GetComponent<NGUIPakageBase>();
			if (this.packageObjects[(int)ePackageType] != null)
			{
				this.packageObjects[(int)ePackageType].SetManageCloseCallback(new NGUIPackageManage.OnClickCloseButton(this.OnTkPopupCloseButton));
				this.packageObjects[(int)ePackageType].SetPackageManagePopup(this);
			}
		}
		// Only the requested panel stays active; panels already built for other types are hidden
		// but kept.
		for (int i = 0; i < this.packageObjects.Length; i++)
		{
			if (!(this.packageObjects[i] == null))
			{
				if (i == (int)ePackageType)
				{
					NGUITools.SetActive(this.packageObjects[i].gameObject, true);
				}
				else
				{
					NGUITools.SetActive(this.packageObjects[i].gameObject, false);
				}
			}
		}
		for (int j = 0; j < this.PackageButtonTextureSelect.Length; j++)
		{
			if (!(this.PackageButtonTextureSelect[j] == null))
			{
				if (j == (int)ePackageType)
				{
					NGUITools.SetActive(this.PackageButtonTextureSelect[j], true);
				}
				else
				{
					NGUITools.SetActive(this.PackageButtonTextureSelect[j], false);
				}
			}
		}
	}

	public void OnClickNextPackage()
	{
		// Wraps around: with three packages, next from index 2 goes to 0, and previous from 0 goes
		// to 2.
		if (this.viewPackages.Count - 1 <= this.curPackageViewIndex)
		{
			this.curPackageViewIndex = 0;
		}
		else
		{
			this.curPackageViewIndex++;
		}
		this.ShowPackagePopup(this.viewPackages[this.curPackageViewIndex]);
	}

	public void OnClickPreviousPackage()
	{
		if (0 >= this.curPackageViewIndex)
		{
			this.curPackageViewIndex = this.viewPackages.Count - 1;
		}
		else
		{
			this.curPackageViewIndex--;
		}
		this.ShowPackagePopup(this.viewPackages[this.curPackageViewIndex]);
	}

	public void OnClickPackageButton(GameObject idx)
	{
		// The button GameObject's name selects the package type; any other name does nothing.
		if (idx == null)
		{
			return;
		}
		string name = idx.name;
		switch (name)
		{
		case "GrowPackageButton":
			this.ShowPackagePopup(stPackageManage.E_PACKAGE_TYPE.GROW);
			break;
		case "NojangPackageButton":
			this.ShowPackagePopup(stPackageManage.E_PACKAGE_TYPE.NOJANG);
			break;
		case "ScoutPackageButton":
			this.ShowPackagePopup(stPackageManage.E_PACKAGE_TYPE.SCOUT);
			break;
		case "PaymentEventPackageButton":
			this.ShowPackagePopup(stPackageManage.E_PACKAGE_TYPE.PAY);
			break;
		}
	}

	public override void OnTkPopupCloseButton()
	{
		// The "PakageClose" message goes to this object and its parents before the base close
		// runs.
		base.SendMessageUpwards("PakageClose");
		base.OnTkPopupCloseButton();
	}

	private void OnChildPackagePopupClose()
	{
		// Closes without sending "PakageClose".
		base.OnTkPopupCloseButton();
	}
}
