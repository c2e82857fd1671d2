/*
 * Represents one clickable package entry: Init(stEventPopup) shows that entry's localized title,
 * Init() shows a common label, and OnClick reports to whichever of the two registered callbacks is
 * set.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class NGUIPackageItem : MonoBehaviour
{
	public delegate void OnClickPackageItem(stEventPopup _goodData);

	public delegate void OnClickCommonPackageItem();

	public UILabel nameLabel;

	public UITexture labeBgTexture;

	protected stEventPopup goodData;

	protected NGUIPackageItem.OnClickPackageItem clickPackageItem;

	protected NGUIPackageItem.OnClickCommonPackageItem clickCommonPackageItem;

	public void Init(stEventPopup _goodData)
	{
		this.goodData = _goodData;
		if (this.nameLabel != null)
		{
			this.nameLabel.text = DataManager.TEXT(this.goodData.m_Title);
			this.nameLabel.maxLineCount = 31;
			// The label is sized to its text, and the background then becomes the label width plus
			// 50 (a 180-wide label gives 230); this reads nameLabel even when only the background
			// is assigned.
			this.nameLabel.AssumeNaturalSize();
		}
		if (this.labeBgTexture != null)
		{
			this.labeBgTexture.width = this.nameLabel.width + 50;
		}
	}

	public void Init()
	{
		this.nameLabel.text = DataManager.TEXT("package_commond");
	}

	public void RegisterCallback(NGUIPackageItem.OnClickPackageItem _clickPackageItem, NGUIPackageItem.OnClickCommonPackageItem _clickCommonPackageItem)
	{
		this.clickPackageItem = _clickPackageItem;
		this.clickCommonPackageItem = _clickCommonPackageItem;
	}

	public void OnClick()
	{
		// Both callbacks run when both are registered; the first receives the stored data, which
		// stays null if only Init() was called.
		if (this.clickPackageItem != null)
		{
			this.clickPackageItem(this.goodData);
		}
		if (this.clickCommonPackageItem != null)
		{
			this.clickCommonPackageItem();
		}
	}
}
