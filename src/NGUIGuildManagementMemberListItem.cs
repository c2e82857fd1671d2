/*
 * Fills one reusable row of a guild management member list from an NGUIGuildManagementData object
 * that the list hands in through OnSetItemData. SetMemberInfo picks the profile picture and writes
 * the name, level, fame, win count and rank labels. The picture is either a character face
 * material built by SetMaterial or a web image that the LoadProfile coroutine fetches into a
 * URL-keyed texture cache on the FriendScene. Selection is kept in the data object's bSelect flag,
 * so it survives when the list rebinds rows. OnClickMember flips that flag and reports the change
 * through the data's callback, SetEnableClick switches the select button from outside, and Update
 * refreshes the last-login text every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NGUIGuildManagementMemberListItem : BaseListItem
{
	public UITexture selectBGTexture;

	public UITexture selectTexture;

	public UITexture profileTexture;

	public UILabel nameLabel;

	public UILabel levelLabel;

	public UILabel positionLabel;

	public UILabel fameLabel;

	public UILabel armyLabel;

	public UILabel lastconnectLabel;

	public UIButton selectButton;

	private NGUIGuildManagementData m_kMemberData;

	private void Awake()
	{
		// Sends OnLocalize to the components on this object and its children so localized labels
		// refresh; DontRequireReceiver keeps the call from failing when nothing listens.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	private void Start()
	{
		this.selectTexture.gameObject.SetActive(false);
	}

	private void Update()
	{
		this.UpdateTime();
	}

	private void SetMemberInfo(NGUIGuildManagementData _memberData)
	{
		// Skips the whole refresh when the same data object is bound again, so scrolling does not
		// restart the picture download or reset the labels; new data for the same member is shown.
		if (this.m_kMemberData != null && object.ReferenceEquals(this.m_kMemberData, _memberData))
		{
			return;
		}
		// Picture priority: a web image URL in accountProfileURL; if that is empty or "NONE", a character face
		// from mainCharacter; if both are empty, the default profile image.
		if (string.IsNullOrEmpty(_memberData.Target.accountProfileURL) || _memberData.Target.accountProfileURL == "NONE")
		{
			if (string.IsNullOrEmpty(_memberData.Target.mainCharacter))
			{
				Texture2D texture2D = Resources.Load("Images/UI/New/UI_Common_User_Profile_Image") as Texture2D;
				if (texture2D != null && this.profileTexture != null)
				{
					this.profileTexture.mainTexture = texture2D;
				}
			}
			else
			{
				this.SetMaterial(_memberData.Target.mainCharacter);
			}
		}
		else if (this.m_kMemberData == null || this.m_kMemberData.Target.accountProfileURL != _memberData.Target.accountProfileURL)
		{
			// Drops any face material that SetMaterial left from an earlier member, so the
			// downloaded image, assigned later as mainTexture, is what the widget shows.
			this.profileTexture.material = null;
			base.StartCoroutine(this.LoadProfile(_memberData.Target.accountProfileURL));
		}
		this.m_kMemberData = _memberData;
		if (this.nameLabel != null)
		{
			this.nameLabel.text = _memberData.Target.nickname;
		}
		if (this.levelLabel != null)
		{
			this.levelLabel.text = string.Format(DataManager.TEXT("Guild_Level"), _memberData.Target.level);
		}
		if (this.fameLabel != null)
		{
			this.fameLabel.text = _memberData.Target.fame.ToString();
		}
		if (this.armyLabel != null)
		{
			this.armyLabel.text = _memberData.Target.winCount.ToString();
		}
		if (this.positionLabel != null)
		{
			// Rank from grade: 4 is Boss, 3 Master1, 2 Master2, 1 Master3; any other value, such
			// as 0 or 5, falls through to Member.
			if (_memberData.Target.grade == 4)
			{
				this.positionLabel.text = DataManager.TEXT("Boss");
			}
			else if (_memberData.Target.grade == 3)
			{
				this.positionLabel.text = DataManager.TEXT("Master1");
			}
			else if (_memberData.Target.grade == 2)
			{
				this.positionLabel.text = DataManager.TEXT("Master2");
			}
			else if (_memberData.Target.grade == 1)
			{
				this.positionLabel.text = DataManager.TEXT("Master3");
			}
			else
			{
				this.positionLabel.text = DataManager.TEXT("Member");
			}
		}
		if (this.selectTexture != null)
		{
			if (this.m_kMemberData != null)
			{
				// The highlight follows bSelect stored on the data object, so a rebound row shows
				// a selection made earlier for that member.
				this.selectTexture.gameObject.SetActive(this.m_kMemberData.bSelect);
			}
			else
			{
				this.selectTexture.gameObject.SetActive(false);
			}
		}
		// A row that is neither selectable (gdp) nor already selected (bSelect) gets no button and no
		// highlight background.
		if (this.selectBGTexture != null && this.selectButton != null)
		{
			this.selectBGTexture.gameObject.SetActive(true);
			this.selectButton.enabled = true;
			if (!this.m_kMemberData.bEnableClick && !this.m_kMemberData.bSelect)
			{
				this.selectBGTexture.gameObject.SetActive(false);
				this.selectButton.enabled = false;
			}
		}
	}

	/// <summary>
	/// Turns the select button and its background on or off from outside; does nothing before any
	/// data is bound.
	/// </summary>
	public void SetEnableClick(bool _isEnable)
	{
		if (this.m_kMemberData == null)
		{
			return;
		}
		// A selected row refuses to be disabled, so its button stays usable and the player can
		// still click it to clear the selection.
		if (this.m_kMemberData.bSelect && !_isEnable)
		{
			return;
		}
		if (this.selectBGTexture != null)
		{
			this.selectBGTexture.gameObject.SetActive(_isEnable);
		}
		if (this.selectButton != null)
		{
			this.selectButton.enabled = _isEnable;
		}
	}

	/// <summary>
	/// Shows only the largest nonzero unit of the time since the last login: 1 day 5 hours gives
	/// "1" plus the Days text, and 0 days 3 hours 40 minutes gives "3" plus Hours. Days and Hours
	/// are TimeSpan components, not totals, so 26 hours reads as 1 day.
	/// </summary>
	public void UpdateTime()
	{
		if (this.m_kMemberData == null)
		{
			return;
		}
		// The stored login time is converted to local time before it is subtracted from
		// DataManager.dtNow, so that value must also be a local time.
		TimeSpan timeSpan = DataManager.dtNow.Subtract(this.m_kMemberData.Target.lastLoginDate.ToLocalTime());
		// Mathf.Abs keeps the numbers positive when the login time lies after dtNow and the span
		// is negative.
		int num = Mathf.Abs(timeSpan.Days);
		int num2 = Mathf.Abs(timeSpan.Hours);
		int num3 = Mathf.Abs(timeSpan.Minutes);
		int num4 = Mathf.Abs(timeSpan.Seconds);
		// If all four units are zero, as within the same second as dtNow, the text stays empty and
		// the label shows the format with nothing in {0}.
		string text = string.Empty;
		if (num > 0)
		{
			text = string.Format("{0}{1}", num, DataManager.TEXT("Days"));
		}
		else if (num2 > 0)
		{
			text = string.Format("{0}{1}", num2, DataManager.TEXT("Hours"));
		}
		else if (num3 > 0)
		{
			text = string.Format("{0}{1}", num3, DataManager.TEXT("Minutes"));
		}
		else if (num4 > 0)
		{
			text = string.Format("{0}{1}", num4, DataManager.TEXT("Seconds"));
		}
		if (this.lastconnectLabel != null)
		{
			this.lastconnectLabel.text = string.Format(DataManager.TEXT("Last Connected Before {0}"), text);
		}
	}

	public void OnClickMember()
	{
		if (this.m_kMemberData == null)
		{
			return;
		}
		// Flips the selection on the shared data, then reports the new state through the OnSelectMemeberButton
		// callback so the owning screen can count selections.
		this.m_kMemberData.bSelect = !this.m_kMemberData.bSelect;
		this.selectTexture.gameObject.SetActive(this.m_kMemberData.bSelect);
		if (this.m_kMemberData.OnSelectMemeberButton != null)
		{
			this.m_kMemberData.OnSelectMemeberButton(this.m_kMemberData, this.m_kMemberData.bSelect);
		}
	}

	/// <summary>
	/// _data must be a non-null NGUIGuildManagementData: another type throws InvalidCastException,
	/// and null fails as soon as SetMemberInfo reads its Target.
	/// </summary>
	public override void OnSetItemData(int index, object _data)
	{
		base.OnSetItemData(index, _data);
		this.SetMemberInfo((NGUIGuildManagementData)_data);
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}

	/// <summary>
	/// Uses the picture cached under this URL on the FriendScene if there is one; otherwise
	/// downloads it, shows it and adds it to the cache. Without a FriendScene nothing loads and the
	/// row keeps its current texture.
	/// </summary>
	private IEnumerator LoadProfile(string _imageURL)
	{
		FriendScene scene = MainController.Instance.GetFriendScene();
		if (scene == null)
		{
			yield break;
		}
		Texture2D saveTexture;
		if (scene.dicKakaoFriendTexture.TryGetValue(_imageURL, out saveTexture))
		{
			if (this.profileTexture != null)
			{
				this.profileTexture.mainTexture = saveTexture;
			}
		}
		else
		{
			WWW www = new WWW(_imageURL);
			www.threadPriority = ThreadPriority.Low;
			yield return www;
			// On a failed download the request is released and the picture stays as it was, with
			// the material already cleared by SetMemberInfo.
			if (!string.IsNullOrEmpty(www.error))
			{
				www.Dispose();
				yield break;
			}
			saveTexture = new Texture2D(this.profileTexture.width, this.profileTexture.height, TextureFormat.ARGB32, false, true);
			www.LoadImageIntoTexture(saveTexture);
			// The row may have been rebound during the download; the image is shown only if the
			// bound member still has this URL, but it is cached either way.
			if (saveTexture != null && this.profileTexture != null && this.m_kMemberData != null && this.m_kMemberData.Target.accountProfileURL == _imageURL)
			{
				this.profileTexture.mainTexture = saveTexture;
			}
			www.Dispose();
			www = null;
			// Another row may have fetched and cached the same URL during this download, and
			// Dictionary.Add would throw on the duplicate key.
			if (!scene.dicKakaoFriendTexture.ContainsKey(_imageURL))
			{
				scene.dicKakaoFriendTexture.Add(_imageURL, saveTexture);
			}
			saveTexture = null;
		}
	}

	/// <summary>
	/// Builds a new Material from the face template for this row, so setting its textures and alpha
	/// index leaves the shared asset and other rows unchanged. The face image, the alpha mask and
	/// the alpha index come from the stFaceAlpha entry found through the character's strIcon.
	/// </summary>
	public void SetMaterial(string _strCharID)
	{
		if (string.IsNullOrEmpty(_strCharID))
		{
			Texture2D texture2D = Resources.Load("Images/UI/New/UI_Common_User_Profile_Image") as Texture2D;
			if (texture2D != null && this.profileTexture != null)
			{
				this.profileTexture.mainTexture = texture2D;
			}
		}
		if (this.profileTexture == null)
		{
			return;
		}
		stCharacterBasic stCharacterBasic;
		// An unknown character ID logs a warning and leaves the current picture in place.
		if (!DataManager.GetBasicCharacter(_strCharID, out stCharacterBasic))
		{
			DataManager.DebugLogWarning("CharacterBasic not founds. = " + _strCharID);
			return;
		}
		stFaceAlpha stFaceAlpha;
		DataManager.GetFaceAlphaData(stCharacterBasic.strIcon, out stFaceAlpha);
		UnityEngine.Object @object = Resources.Load("NGUIPrefabs/NGUI_MAT_Face01", typeof(Material));
		Material material = new Material(@object as Material);
		material.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(stFaceAlpha.m_strFaceImage));
		material.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(stFaceAlpha.m_strAlphaImage));
		material.SetFloat("_AlphaIndex", (float)stFaceAlpha.m_nAlphaIndex);
		this.profileTexture.material = material;
		this.profileTexture.mainTexture = null;
	}
}
