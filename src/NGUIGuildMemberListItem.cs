/*
 * Fills one reusable row of the guild member list from a boxed stGuildMemberData: rank icon and
 * text, level, fame, win count, an attendance mark, and a last-login time that Update refreshes
 * every frame. The profile picture comes from SetMaterial, which builds a character face, or from
 * the LoadProfile coroutine, which fetches a web image and caches it per URL on the FriendScene.
 * The visit button sends a visit request for the bound memberId. Its callback rebuilds
 * DataManager.visitUserData from the server reply and then sends a scene-push message to
 * MainController. The stored data is a copy of the struct, so the row sees changes only when the
 * list binds it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Row in the ordinary guild member list. It shows rank icons, attendance and a visit button. The
/// data is a struct, so an unbound row has default fields, where memberId is null.
/// </summary>
public class NGUIGuildMemberListItem : BaseListItem
{
	public UITexture profileTexture;

	public UITexture gradeTexture;

	public UILabel levelLabel;

	public UILabel nameLabel;

	public UILabel positionLabel;

	public UILabel fameLabel;

	public UILabel armyLabel;

	public UILabel lastConnectLabel;

	public UIButton visitBtn;

	public UIInput positionInput;

	public UITexture attendTexture;

	private stGuildMemberData m_kMemberData;

	private void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	private void Start()
	{
	}

	private void Update()
	{
		this.UpdateTime();
	}

	private void SetMemberInfo(stGuildMemberData _memberData)
	{
		// A null memberId means nothing is bound yet, so the first binding is always drawn.
		if (this.m_kMemberData.memberId != null && this.m_kMemberData.memberId.Equals(_memberData.memberId))
		{
			// A changed record for the member already shown is ignored, so a new level or rank
			// appears only after a different member has been bound in between.
			return;
		}
		if (string.IsNullOrEmpty(_memberData.accountProfileURL) || _memberData.accountProfileURL == "NONE")
		{
			if (string.IsNullOrEmpty(_memberData.mainCharacter))
			{
				Texture2D texture2D = Resources.Load("Images/UI/New/UI_Common_User_Profile_Image") as Texture2D;
				if (texture2D != null && this.profileTexture != null)
				{
					this.profileTexture.mainTexture = texture2D;
				}
			}
			else
			{
				this.SetMaterial(_memberData.mainCharacter);
			}
		}
		else if (this.m_kMemberData.accountProfileURL != _memberData.accountProfileURL)
		{
			this.profileTexture.material = null;
			base.StartCoroutine(this.LoadProfile(_memberData.accountProfileURL));
		}
		this.m_kMemberData = _memberData;
		bool flag = false;
		// The visit button is disabled on the player's own row, where memberId equals the
		// logged-in account ID.
		this.visitBtn.isEnabled = (_memberData.memberId != DataManager.g_UserData.strAccountID);
		if (this.gradeTexture != null)
		{
			Texture2D mainTexture = null;
			// Only grades 4 and 3 have an icon; every other grade clears gradeTexture so a reused
			// row does not keep an earlier member's icon.
			if (_memberData.grade == 4)
			{
				mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_GuildMaster_Icon");
			}
			else if (_memberData.grade == 3)
			{
				mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_SubguildMaster_Icon");
			}
			else
			{
				mainTexture = null;
			}
			this.gradeTexture.mainTexture = mainTexture;
		}
		if (this.levelLabel != null)
		{
			this.levelLabel.text = string.Format(DataManager.TEXT("Guild_Level"), _memberData.level);
		}
		if (this.nameLabel != null)
		{
			this.nameLabel.text = _memberData.nickname;
		}
		if (this.positionLabel != null)
		{
			if (_memberData.grade == 4)
			{
				this.positionLabel.text = DataManager.TEXT("Boss");
			}
			else if (_memberData.grade == 3)
			{
				this.positionLabel.text = DataManager.TEXT("Master1");
			}
			else if (_memberData.grade == 2)
			{
				this.positionLabel.text = DataManager.TEXT("Master2");
			}
			else if (_memberData.grade == 1)
			{
				this.positionLabel.text = DataManager.TEXT("Master3");
			}
			else
			{
				this.positionLabel.text = DataManager.TEXT("Member");
			}
			if (flag)
			{
				this.positionLabel.gameObject.SetActive(false);
			}
			else
			{
				this.positionLabel.gameObject.SetActive(true);
			}
		}
		if (this.fameLabel != null)
		{
			this.fameLabel.text = _memberData.fame.ToString();
		}
		if (this.armyLabel != null)
		{
			this.armyLabel.text = _memberData.winCount.ToString();
		}
		if (this.positionInput != null)
		{
			if (_memberData.grade == 4)
			{
				this.positionInput.value = DataManager.TEXT("Boss");
			}
			else if (_memberData.grade == 3)
			{
				this.positionInput.value = DataManager.TEXT("Master1");
			}
			else if (_memberData.grade == 2)
			{
				this.positionInput.value = DataManager.TEXT("Master2");
			}
			else if (_memberData.grade == 1)
			{
				this.positionInput.value = DataManager.TEXT("Master3");
			}
			else
			{
				this.positionInput.value = DataManager.TEXT("Member");
			}
			if (flag)
			{
				this.positionInput.gameObject.SetActive(true);
			}
			else
			{
				this.positionInput.gameObject.SetActive(false);
			}
		}
		if (this.attendTexture != null)
		{
			// The attendance mark is visible only when isAttendToday is true.
			NGUITools.SetActive(this.attendTexture.gameObject, _memberData.isAttendToday);
		}
	}

	/// <summary>
	/// _data must be a boxed stGuildMemberData: null fails the unboxing with
	/// NullReferenceException, and another type throws InvalidCastException.
	/// </summary>
	public override void OnSetItemData(int index, object _data)
	{
		base.OnSetItemData(index, _data);
		this.SetMemberInfo((stGuildMemberData)_data);
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}

	/// <summary>
	/// Shows only the largest nonzero component of the time since the last login: 2 hours 10
	/// minutes gives "2" plus the Hours text, and 30 hours gives "1" plus Days because Days and
	/// Hours are components, not totals.
	/// </summary>
	public void UpdateTime()
	{
		TimeSpan timeSpan = DataManager.dtNow.Subtract(this.m_kMemberData.lastLoginDate.ToLocalTime());
		// Abs turns a negative span, where the login lies after dtNow, into positive units.
		int num = Mathf.Abs(timeSpan.Days);
		int num2 = Mathf.Abs(timeSpan.Hours);
		int num3 = Mathf.Abs(timeSpan.Minutes);
		int num4 = Mathf.Abs(timeSpan.Seconds);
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
		if (this.lastConnectLabel != null)
		{
			this.lastConnectLabel.text = string.Format(DataManager.TEXT("Last Connected Before {0}"), text);
		}
	}

	public void OnClickVisitButton(GameObject _go)
	{
		// The blocking wait screen stays up until OnCompletedVisitCallback ends it when the reply
		// arrives.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_VisitUser(this.m_kMemberData.memberId, new DataManager.HttpCallback(this.OnCompletedVisitCallback));
	}

	public void OnSumitChangePositionName()
	{
		DataManager.DebugLog("----OnSumitChangePositionName");
	}

	/// <summary>
	/// Reads the reply only when there is no error and isDone is set. A transport error only logs,
	/// and a result code other than SUCCESS opens the network error box.
	/// </summary>
	private void OnCompletedVisitCallback(WWWProxy _proxy)
	{
		NGUIWaitScreen.End();
		if (_proxy.error != null)
		{
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>OnCompletedVisitCallback : Cannot Connect to Server</color>");
		}
		else if (_proxy.isDone)
		{
			DataManager.DebugLog("OnCompletedVisitCallback : " + _proxy.text);
			JSONNode jSONNode = JSON.Parse(_proxy.text);
			int num = jSONNode["result"].AsInt;
			DataManager.DebugLog("nValue : " + num);
			// The integer result is cast straight to E_ERROR_TYPE, so the server's codes must
			// match that enum's values.
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				DataManager.visitUserData = null;
				// A fresh VisitUserData replaces the previous visit's data, so characters and
				// adjutants from an earlier visit are not carried over.
				DataManager.visitUserData = new VisitUserData();
				JSONNode jSONNode2 = jSONNode["accountData"];
				if (jSONNode2 != null)
				{
					DataManager.visitUserData.nickname = (string)jSONNode2["nickname"];
					DataManager.visitUserData.accountLevel = jSONNode2["accountLevel"].AsInt;
					if (jSONNode2["profileImgURL"] != null)
					{
						string text = (string)jSONNode2["profileImgURL"];
						// "NONE" means no picture, the same as the profile rule above, so profileImgURL
						// keeps its default value.
						if (!string.IsNullOrEmpty(text) && text != "NONE")
						{
							DataManager.visitUserData.profileImgURL = text;
						}
					}
					JSONArray jSONArray = (JSONArray)jSONNode2["selectedPlayer"];
					if (jSONArray != null)
					{
						for (int i = 0; i < jSONArray.Count; i++)
						{
							// Writes by index into visitUserData.arrPlayerId, so the array must already hold at least as
							// many slots as the server sends.
							DataManager.visitUserData.arrPlayerId[i] = (string)jSONArray[i];
						}
					}
				}
				if (jSONNode["characterData"] != null && jSONNode["characterData"] != null && jSONNode["characterData"].Value != null)
				{
					JSONArray jSONArray2 = (JSONArray)jSONNode["characterData"];
					DataManager.DebugLog("BEFORE jsonCharArray.Count : " + jSONArray2.Count);
					for (int j = 0; j < jSONArray2.Count; j++)
					{
						JSONNode jSONNode3 = jSONArray2[j];
						if (jSONNode3 != null)
						{
							// Entries whose value is the text "null" are skipped, so a gap in the
							// server's array does not become an empty character.
							if (!(jSONNode3.Value == "null"))
							{
								stCharacter stCharacter = new stCharacter();
								stCharacter.ParseSCV(jSONNode3);
								DataManager.visitUserData.myCharArray.Add(stCharacter);
							}
						}
					}
					DataManager.DebugLog("AFTER jsonCharArray.Count : " + jSONArray2.Count);
					// Adjutants are read only inside the characterData branch, so a reply without
					// characterData skips them as well.
					if (jSONNode["adjutantData"] != null && jSONNode["adjutantData"].Value != null)
					{
						JSONArray jSONArray3 = (JSONArray)jSONNode["adjutantData"];
						DataManager.DebugLog("BEFORE jsonAdjutantArray.Count : " + jSONArray3.Count);
						for (int k = 0; k < jSONArray3.Count; k++)
						{
							JSONNode jSONNode4 = jSONArray3[k];
							if (jSONNode4 != null)
							{
								// Here both the text "null" and the text "undefined" mark an entry
								// to skip.
								if (!(jSONNode4.Value == "null"))
								{
									if (!(jSONNode4.Value == "undefined"))
									{
										stAdjutant stAdjutant = new stAdjutant();
										stAdjutant.ParseSCV(jSONNode4);
										DataManager.visitUserData.myAdjutantArray.Add(stAdjutant);
									}
								}
							}
						}
						DataManager.DebugLog("AFTER jsonAdjutantArray.Count : " + jSONArray3.Count);
					}
				}
				if (DataManager.visitUserData == null)
				{
					return;
				}
				MainController.Instance.OnMessage(eMESSAGE.eMSG_PUSH_SCENE, 0x1B, 0x1F);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}

	/// <summary>
	/// Follows the same cache-then-download path as the management row's loader. A cache hit is
	/// shown at once. A finished download is shown only if this row's stored URL still matches, and
	/// it is cached under its URL either way.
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
			// On a failed download the request is released and the row keeps its current
			// mainTexture.
			if (!string.IsNullOrEmpty(www.error))
			{
				www.Dispose();
				yield break;
			}
			saveTexture = new Texture2D(this.profileTexture.width, this.profileTexture.height, TextureFormat.ARGB32, false, true);
			www.LoadImageIntoTexture(saveTexture);
			// only while the row still shows the member of this URL
			if (saveTexture != null && this.profileTexture != null && this.m_kMemberData.accountProfileURL == _imageURL)
			{
				this.profileTexture.mainTexture = saveTexture;
			}
			www.Dispose();
			www = null;
			// The key may already exist if another row downloaded the same URL in the meantime;
			// Dictionary.Add would throw on the duplicate.
			if (!scene.dicKakaoFriendTexture.ContainsKey(_imageURL))
			{
				scene.dicKakaoFriendTexture.Add(_imageURL, saveTexture);
			}
			saveTexture = null;
		}
	}

	/// <summary>
	/// Builds a new Material from the face template for this row and fills _MainTex, _AlphaMaskTex1
	/// and _AlphaIndex from the stFaceAlpha entry of the character's strIcon. It then clears
	/// mainTexture, so the picture comes from that material.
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
		// An unknown character ID logs a warning and returns, leaving the picture unchanged.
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
