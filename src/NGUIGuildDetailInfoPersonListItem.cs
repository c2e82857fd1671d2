/*
 * Shows one guild member as a row in a scrolling list: profile picture, level, nickname and a
 * visit button. The list calls OnSetItemData with a stGuildMemberData, and SetMemberInfo picks the
 * picture source. That source is a bundled default image, a character face material built by
 * SetMaterial, or a downloaded image from the LoadProfile coroutine, which shares downloaded
 * textures through the friend scene's profiles dictionary. Clicking visit blocks input with the
 * wait screen and sends a visit request. The callback rebuilds DataManager's visit data from the
 * JSON reply and pushes the visit scene. myData links the two halves: binding stores it, and the
 * click handler reads the member id from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
public class NGUIGuildDetailInfoPersonListItem : BaseListItem
{
	#region Private Value
	//멤버 창에 thumbnail에 사용할 텍스쳐 
	public UITexture profileTexture;
	//멤버 창에 level 표시에 사용할 레이블
	public UILabel levelLabel;
	//멤버 창에 닉네임 표시에 사용할 레이블
	public UILabel nameLabel;
	//멤버 창에 방문기능에 필요한 버튼
	public UIButton visitBtn;
	/// <summary>
	/// Last member bound to this row; compared with the next binding to skip redundant refreshes,
	/// and read by the visit click handler.
	/// </summary>
	stGuildMemberData myData;
	#endregion

	#region UNITY_EVENT

	void Awake()
	{
		// Lets child widgets refresh their localized text; DontRequireReceiver keeps Unity from
		// logging an error when no child handles OnLocalize.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	// Use this for initialization
	void Start() 
	{
		
	}

	#endregion

	#region Private function

	void SetMemberInfo(stGuildMemberData memberData)
	{
		// Recycled rows are often rebound to the same member while scrolling; returning here
		// avoids reloading the picture. The null check covers the first binding, before any member
		// is stored.
		if (myData.memberId != null && myData.memberId == memberData.memberId)
			return;

		// An empty URL and the literal "NONE" both mean no uploaded picture; the row then falls
		// back to the main character's face, or to the default image if there is no main character
		// either.
		if( string.IsNullOrEmpty(memberData.accountProfileURL) || memberData.accountProfileURL == "NONE" ) {
			if( string.IsNullOrEmpty( memberData.mainCharacter ) ) {
				Texture2D texture = Resources.Load( "Images/UI/New/UI_Common_User_Profile_Image" ) as Texture2D;
				if( texture != null && profileTexture != null ) {
					profileTexture.mainTexture = texture;
				}
			} else {
				SetMaterial( memberData.mainCharacter );
			}
		} else if( myData.accountProfileURL != memberData.accountProfileURL ) 	// 기존 URL과 다르면 
		{
			// Drops any face material left by SetMaterial so it is not drawn while the new picture
			// downloads; a matching URL keeps the current image.
			profileTexture.material = null;
			StartCoroutine( LoadProfile( memberData.accountProfileURL ) );
		}

		// Stored only after the URL comparison above, which must see the previous member's URL.
		myData = memberData;

		// A player cannot visit themselves, so the button is disabled on their own row.
		visitBtn.isEnabled = memberData.memberId != DataManager.Instance.MyUserAccount;

		if( levelLabel != null )
		{
			levelLabel.text = string.Format( DataManager.TEXT("Guild_Level"), memberData.level);
		}

		if( nameLabel != null )
		{
			nameLabel.text = memberData.nickname;
		}
	}

	public void OnClickVisitButton(GameObject button)
	{
		//방문하기 요청 패킷 조간 완료 되었다면 (처리중에는 네트워크 Block)
		NGUIWaitScreen.Begin(true);
		// The member id comes from the stored myData, so this depends on SetMemberInfo having run
		// for this row.
		MainController.dataMgr.SCV_VisitUser( myData.memberId, OnCompletedVisitCallback);
	}
	
	private void OnCompletedVisitCallback(WWWProxy wwwProxy)
	{
		// The wait screen is ended before any branch, so input is unblocked whether the request
		// failed, succeeded or returned an error code.
		NGUIWaitScreen.End();
		if (wwwProxy.error != null)
		{
			NGUIWaitScreen.End();
			
			DataManager.DebugLog("<color=red>OnCompletedVisitCallback : Cannot Connect to Server</color>");

		}
		else if (wwwProxy.isDone)
		{
			DataManager.DebugLog("OnCompletedVisitCallback : "+ wwwProxy.text);
			
			JSONNode jsonNode = JSON.Parse(wwwProxy.text);
			// The server's numeric result is cast to E_ERROR_TYPE; any value other than SUCCESS is
			// shown as a network error message box.
			int nValue = jsonNode["result"].AsInt;
			DataManager.DebugLog("nValue : "+ nValue);
			E_ERROR_TYPE type = (E_ERROR_TYPE)nValue;
			
			if (type == E_ERROR_TYPE.SUCCESS)
			{
				
				DataManager.Instance.MyVisitUserData = null;
				// A fresh VisitUserData replaces the previous one, so nothing from an earlier
				// visit is carried into this one.
				DataManager.Instance.MyVisitUserData = new VisitUserData();
				
				JSONNode jsonUserInfo = jsonNode["accountData"];
				if( jsonUserInfo != null )
				{
					DataManager.Instance.MyVisitUserData.nickname = jsonUserInfo["nickname"];
					DataManager.Instance.MyVisitUserData.accountLevel  = jsonUserInfo["accountLevel"].AsInt;
					
					if( jsonUserInfo["profileImgURL"] != null )
					{						
						string strProfileImgURL = jsonUserInfo["profileImgURL"];
						
						// Only a real URL is stored; empty or "NONE" leaves profileImgURL as the
						// new object holds it.
						if( !string.IsNullOrEmpty( strProfileImgURL ) && strProfileImgURL != "NONE" )
						{
							DataManager.Instance.MyVisitUserData.profileImgURL = strProfileImgURL;
						}					
					}
					
					JSONArray jsonSelectList = (JSONArray)jsonUserInfo["selectedPlayer"];
					
					if( jsonSelectList != null )
					{
						for( int i = 0 ; i < jsonSelectList.Count ; i++ )
						{
							// Selected player ids are copied by index, so arrPlayerId must be at
							// least as long as the JSON list.
							DataManager.Instance.MyVisitUserData.arrPlayerId[i] = jsonSelectList[i];
						}
					}
					
					
				}
				
				// Rejects both a missing key and a JSON null literal. Adjutant data is parsed only
				// inside this branch, so it is skipped whenever characterData is absent.
				if (jsonNode["characterData"] != null && jsonNode["characterData"] != null && jsonNode["characterData"].ToString() != "null")
				{
					JSONArray jsonCharArray =(JSONArray)jsonNode["characterData"];
					
					DataManager.DebugLog("BEFORE jsonCharArray.Count : "+jsonCharArray.Count);
					
					
					
					for (int i = 0 ; i < jsonCharArray.Count; i++)
					{
						JSONNode jsonChar = jsonCharArray[i];
						
						// Null entries in the array are skipped rather than parsed into empty
						// characters.
						if (jsonChar == null || jsonChar.ToString() == "null")  continue;
						
						stCharacter myCharacter = new stCharacter();
						myCharacter.ParseSCV(jsonChar);
						
						DataManager.Instance.MyVisitUserData.myCharArray.Add(myCharacter);
					}
					
					DataManager.DebugLog("AFTER jsonCharArray.Count : "+jsonCharArray.Count);
					
					
					if (jsonNode["adjutantData"] != null && jsonNode["adjutantData"].ToString() != "null")
					{
						JSONArray jsonAdjutantArray = (JSONArray)jsonNode["adjutantData"];
						
						DataManager.DebugLog("BEFORE jsonAdjutantArray.Count : "+jsonAdjutantArray.Count);
						
						
						for (int i = 0 ; i < jsonAdjutantArray.Count; i++)
						{
							JSONNode jsonAdjutantChar = jsonAdjutantArray[i];
							// Adjutant entries also skip the "undefined" string as well as null.
							if (jsonAdjutantChar == null || jsonAdjutantChar.ToString() == "null"
							    || jsonAdjutantChar.ToString() == "undefined")  continue;
							
							stAdjutant myAdjutatnChar = new stAdjutant();
							myAdjutatnChar.ParseSCV(jsonAdjutantChar);
							DataManager.Instance.MyVisitUserData.myAdjutantArray.Add(myAdjutatnChar);
						}
						
						DataManager.DebugLog("AFTER jsonAdjutantArray.Count : "+jsonAdjutantArray.Count);
					}
				}
				if( DataManager.Instance.MyVisitUserData == null ) {
					return;
				}

				// Opens the visit scene as a pushed scene; the E_CHANGE_GUILD back type is passed
				// along with it.
				MainController.Instance.OnMessage( eMESSAGE.eMSG_PUSH_SCENE, (int)E_SCENE.eSCENE_VISIT, (int)UIController.BACK_TYPE.E_CHANGE_GUILD );		
				
			}else{
				NGUIMessageBox.CreateMessageBoxForNetworkError(type);
			}
			
			
		}
	}
	
	#endregion
	
	#region BaseListItem

	public override void OnSetItemData( int pos, object data )
	{
		base.OnSetItemData( pos, data );

		// The list must supply a stGuildMemberData here; any other type makes the cast throw.
		SetMemberInfo( (stGuildMemberData)data );
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}

	#endregion
	/// <summary>
	/// Needs the friend scene, whose profiles dictionary holds textures by URL. If that scene is
	/// missing, the picture is left unchanged. A cached URL is applied at once. Otherwise the image
	/// is downloaded at low thread priority. On a download error the request is disposed and the
	/// current picture stays.
	/// </summary>
	IEnumerator LoadProfile( string url ) {
		FriendScene scene = MainController.Instance.GetFriendScene();
		if( scene == null ) yield break;

		Texture2D texture = null;
		if( scene.profiles.TryGetValue( url, out texture ) ) {
			if( profileTexture != null ) {
				profileTexture.mainTexture = texture;
			}
		} else {
			WWW www = new WWW( url );
			www.threadPriority = ThreadPriority.Low;
			yield return www;
			if( !string.IsNullOrEmpty( www.error ) ) {
				www.Dispose();
				yield break;
			}
			
			if(texture == null) {
				// The texture starts at the widget's pixel size, in ARGB32 with no mipmaps;
				// LoadImageIntoTexture then fills it with the downloaded image.
				texture = new Texture2D( (int)(profileTexture.width), (int)(profileTexture.height), TextureFormat.ARGB32, false, true );
			}
			
			www.LoadImageIntoTexture( texture );
			if( texture != null && profileTexture != null ) {
				profileTexture.mainTexture = texture;
			}
			
			www.Dispose();
			www = null;
			// Another row may have cached the same URL while this download was pending; the first
			// texture stored stays in the cache.
			if( !scene.profiles.ContainsKey( url) ) {
				scene.profiles.Add( url, texture );
			}
			texture = null; // 계속 들고 있음.

		}
	}

	/// <summary>
	/// Builds a face picture for a character name. The name is looked up as a basic character, its
	/// icon is looked up in the face alpha data, and a copy of the face material receives the face
	/// image, the alpha mask and the alpha index. If the character is not found, a warning is
	/// logged and the widget is left as it was.
	/// </summary>
	public void SetMaterial( string facePreviewName ) {
		if( string.IsNullOrEmpty( facePreviewName ) ) {
			Texture2D texture = Resources.Load( "Images/UI/New/UI_Common_User_Profile_Image" ) as Texture2D;
			if( texture != null && profileTexture != null ) {
				profileTexture.mainTexture = texture;
			}
		}

		if( profileTexture == null ) return;
		stCharacterBasic BCSD;
		if( !DataManager.GetBasicCharacter( facePreviewName,out BCSD) ) {
			DataManager.DebugLogWarning("CharacterBasic not founds. = " + facePreviewName );
			return;
		}
		stFaceAlpha FASD;
		DataManager.GetFaceAlphaData( BCSD.strIcon, out FASD);

		// Constructing a new Material copies the loaded asset, so the texture and float settings
		// below do not change the shared material used by other rows.
		Material material = new Material( Resources.Load( "NGUIPrefabs/NGUI_MAT_Face01", typeof(Material) ) as Material );

		material.SetTexture( "_MainTex", MainController.dataMgr.LoadFaceImages( FASD.m_strFaceImage ));
		material.SetTexture( "_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages( FASD.m_strAlphaImage ));
		material.SetFloat( "_AlphaIndex", (float)FASD.m_nAlphaIndex );

		profileTexture.material = material;
		// Clearing mainTexture makes the widget draw from the material's own textures instead of a
		// picture left from a previous member.
		profileTexture.mainTexture = null;
	}
}
