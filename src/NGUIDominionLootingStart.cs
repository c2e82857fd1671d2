/*
 * Plays the intro before a dominion fight. SetInfo fills in both players' levels and names, picks
 * the target's face and starts a 3-second delay tween. When the delay ends, OnFinished01_Delay
 * fades the object's alpha to zero over two seconds, and OnFinished02_FadeOut then sends
 * OnFinishedLootingStart to ancestors. Update loads the profile photos by URL, each at most once
 * as the two loaded flags guard. The coroutines put each downloaded image into a new texture.
 */
using System.Collections;
using UnityEngine;

public class NGUIDominionLootingStart : MonoBehaviour
{
	public UIWidget myProfileContainer;

	public UITexture profileTexture;

	public UILabel myLevelLabel;

	public UILabel myNameLabel;

	public UIWidget targetProfileContainer;

	public UITexture targetProfileTexture;

	public UILabel targetLevelLabel;

	public UILabel targetNameLabel;

	/// <summary>
	/// Set before the coroutine starts, so Update does not launch a second load of the player's
	/// photo on the next frame.
	/// </summary>
	protected bool _IsImageLoaded;

	protected bool _IsImageLoaded2;

	public UICamera uiCamera;

	private DominionLootingScene.stDominionInfo _TargetInfo;

	public void SetInfo(DominionLootingScene.stDominionInfo info)
	{
		this._TargetInfo = info;
		this.myLevelLabel.text = "Lv. " + DataManager.PlayerData.Level;
		this.myNameLabel.text = DataManager.PlayerData.UserName;
		this.targetLevelLabel.text = "Lv. " + this._TargetInfo.accountLevel;
		this.targetNameLabel.text = this._TargetInfo.playerNickName;
		// The preset face is used only when there is no custom ID; otherwise Update loads the
		// custom ID as a URL.
		if (string.IsNullOrEmpty(DataManager._PreDominionCharacID) || DataManager._PreDominionCharacID == "NONE")
		{
			this.SetMaterial(DataManager.UserData.CharacID);
		}
		string externalFaceID = string.Empty;
		stAdjutantData stAdjutantData;
		// The illustration of the last defensive adjutant is the first choice for the target's
		// face.
		if (DataManager._DominionDefAdjutant != null && DataManager._DominionDefAdjutant.Length > 0 && DataManager.GetAdjutantData(DataManager._DominionDefAdjutant[DataManager._DominionDefAdjutant.Length - 1].strDefaultKey, out stAdjutantData))
		{
			externalFaceID = stAdjutantData.illustration;
		}
		stDominionData stDominionData;
		stMobData stMobData;
		// Fallback when no adjutant face was found: the illustration of the last troop entry of
		// the target land.
		if (string.IsNullOrEmpty(externalFaceID) && DataManager.GetDominionData(DataManager.DominionTarget.nLandIndex, out stDominionData) && stDominionData.arIDTroop != null && stDominionData.arIDTroop.Length > 0 && DataManager.GetMobData(stDominionData.arIDTroop[stDominionData.arIDTroop.Length - 1], out stMobData))
		{
			externalFaceID = stMobData.illustration;
		}
		if (!string.IsNullOrEmpty(externalFaceID))
		{
			stFaceAlpha stFaceAlpha;
			// The lookup result is not checked; the image name comes from whatever the out value
			// holds.
			DataManager.GetFaceAlphaData(externalFaceID, out stFaceAlpha);
			this.targetProfileTexture.mainTexture = MainController.dataMgr.LoadFaceImages(stFaceAlpha.m_strFaceImage);
		}
		// With oneShot set, the delegate is removed after it fires once.
		UITweener uITweener = TweenDelay.Begin(base.gameObject, 3f);
		EventDelegate eventDelegate = new EventDelegate(this, "OnFinished01_Delay");
		eventDelegate.oneShot = true;
		uITweener.AddOnFinished(eventDelegate);
	}

	private void Update()
	{
		if (!this._IsImageLoaded && !string.IsNullOrEmpty(DataManager._PreDominionCharacID) && DataManager._PreDominionCharacID != "NONE")
		{
			this._IsImageLoaded = true;
			base.StartCoroutine(this.LoadMyProfile(DataManager._PreDominionCharacID));
		}
		if (!this._IsImageLoaded2 && !string.IsNullOrEmpty(this._TargetInfo.profileImgURL) && this._TargetInfo.profileImgURL != "NONE")
		{
			this._IsImageLoaded2 = true;
			base.StartCoroutine(this.LoadProfile(this._TargetInfo.profileImgURL));
		}
	}

	private IEnumerator LoadMyProfile(string customID)
	{
		WWW www = new WWW(customID);
		www.threadPriority = ThreadPriority.Low;
		yield return www;
		// The texture is sized from the widget before the downloaded image is loaded into it.
		Texture2D texture2D = new Texture2D(this.profileTexture.width, this.profileTexture.height, TextureFormat.ARGB32, false, true);
		www.LoadImageIntoTexture(texture2D);
		if (texture2D != null && this.profileTexture != null)
		{
			this.profileTexture.mainTexture = texture2D;
		}
		// Dispose releases the download's resources once the image has been copied.
		www.Dispose();
		www = null;
		texture2D = null;
		this._IsImageLoaded = true;
	}

	private IEnumerator LoadProfile(string ID)
	{
		WWW www = new WWW(ID);
		www.threadPriority = ThreadPriority.Low;
		yield return www;
		Texture2D texture2D = new Texture2D(this.targetProfileTexture.width, this.targetProfileTexture.height, TextureFormat.ARGB32, false, true);
		www.LoadImageIntoTexture(texture2D);
		if (texture2D != null && this.targetProfileTexture != null)
		{
			this.targetProfileTexture.mainTexture = texture2D;
		}
		www.Dispose();
		www = null;
		texture2D = null;
		this._IsImageLoaded2 = true;
	}

	public void EnableCamera(bool enable)
	{
		this.uiCamera.gameObject.SetActive(enable);
	}

	public void OnFinished01_Delay()
	{
		UITweener uITweener = TweenAlpha.Begin(base.gameObject, 2f, 0f);
		EventDelegate eventDelegate = new EventDelegate(this, "OnFinished02_FadeOut");
		eventDelegate.oneShot = true;
		uITweener.AddOnFinished(eventDelegate);
	}

	public void OnFinished02_FadeOut()
	{
		base.SendMessageUpwards("OnFinishedLootingStart");
	}

	public void SetMaterial(string charID)
	{
		if (string.IsNullOrEmpty(charID))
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
		if (!DataManager.GetBasicCharacter(charID, out stCharacterBasic))
		{
			DataManager.DebugLogWarning("CharacterBasic not founds. = " + charID);
			return;
		}
		stFaceAlpha stFaceAlpha;
		DataManager.GetFaceAlphaData(stCharacterBasic.strIcon, out stFaceAlpha);
		// new Material copies the loaded template, so the textures set below change only this
		// widget's instance.
		Material material = new Material(Resources.Load("NGUIPrefabs/NGUI_MAT_Face01", typeof(Material)) as Material);
		material.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(stFaceAlpha.m_strFaceImage));
		material.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(stFaceAlpha.m_strAlphaImage));
		material.SetFloat("_AlphaIndex", (float)stFaceAlpha.m_nAlphaIndex);
		this.profileTexture.material = material;
		// Clears any earlier mainTexture, so the widget draws from the material's textures set
		// above.
		this.profileTexture.mainTexture = null;
	}
}
