/*
 * Fills one row of a rank list from a stRankData entry. The list calls OnSetItemData, which passes
 * the entry to SetRankInfo to set the rank badge or text, the name, points, wins and the visit
 * button. The portrait comes from a URL downloaded by the LoadProfile coroutine or, without a URL,
 * from a face material built in SetMaterial. Pressing visit sends the row's data upward as an
 * OnClickVisit message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// NGUI Rank Item
/// </summary>
public class NGUIRankItem : BaseListItem
{
    public UITexture rankTexture;

    /// <summary>
    /// 랭커의 등수
    /// </summary>
    public UILabel rankLabel;

    public UITexture profileTexture;

    public UILabel nameLabel;

    /// <summary>
    /// 배틀 포인트
    /// </summary>
    public UILabel pointLabel;

    public UILabel winLabel;

    public UIButton visitButton;

    protected bool m_ProfileChanged = false;

    public stRankData data;

    protected bool m_IsMyRankingData = false;

    void Awake()
    {
        // Lets localizing components on this object and its children set their text; objects
        // without a receiver are ignored.
        this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// An empty or NONE profile selects the face material. Otherwise the material is cleared first,
    /// so the downloaded texture draws plainly.
    /// </summary>
    public void RefreshProfile()
    {
        if (string.IsNullOrEmpty(data.strProfile) || data.strProfile == "NONE")
        {
            SetMaterial(data.strFaceAlphaImg);
        }
        else
        {
            profileTexture.material = null;
            StartCoroutine(LoadProfile(data.strProfile));
        }
    }

    /// <summary>
    /// 전적 정보 셋팅
    /// </summary>
    public void SetRankInfo(stRankData rankData)
    {
        // Data and portrait change only when the account index changes. For the same account, the
        // stored copy is kept and the labels below are rebuilt from it.
        if (data.nIndexUserAccount != rankData.nIndexUserAccount)
        {
            data = rankData;
            RefreshProfile(); 
        }

        // The visit button is disabled on the player's own row.
        visitButton.isEnabled = (data.nIndexUserAccount != DataManager.m_UserData.ntIndexAccount);

        // Rank 0 shows a dash, ranks 1 to 3 show a medal texture from Resources, and higher ranks
        // show localized rank text. If the medal fails to load, the previous texture stays.
        if (data.nRank == 0)
        {
            rankTexture.gameObject.SetActive(false);
            rankLabel.gameObject.SetActive(true);
            rankLabel.text = "-";
        }
        else if (data.nRank < 4)
        {
            rankTexture.gameObject.SetActive(true);
            rankLabel.gameObject.SetActive(false);

            string resourcePath = string.Empty;
            if (data.nRank == 1)
                resourcePath = "Images/UI/New/UI_Rank_1st";
            else if (data.nRank == 2)
                resourcePath = "Images/UI/New/UI_Rank_2nd";
            else if (data.nRank == 3)
                resourcePath = "Images/UI/New/UI_Rank_3rd";

            Texture2D iconTexture = Resources.Load<Texture2D>(resourcePath);
            if (iconTexture != null)
                rankTexture.mainTexture = iconTexture;
        }
        else
        {
            rankTexture.gameObject.SetActive(false);
            rankLabel.gameObject.SetActive(true);
            rankLabel.text = string.Format(DataManager.TEXT("rank {0}"), data.nRank);
        }

        nameLabel.text = data.m_Name;

        // Negative counts print as 0, so a week point of -1 shows the Point text with 0.
        if (data.nWeekPoint > -1)
            pointLabel.text = string.Format(DataManager.TEXT("Point{0}"), data.nWeekPoint);
        else
            pointLabel.text = string.Format(DataManager.TEXT("Point{0}"), 0);


        if (data.nWeekWinCount > -1)
            winLabel.text = string.Format(DataManager.TEXT("Win{0}"), data.nWeekWinCount);
        else
            winLabel.text = string.Format(DataManager.TEXT("Win{0}"), 0);            
    }

    /// <summary>
    /// 프로필 이미지 로딩
    /// </summary>
    IEnumerator LoadProfile(string url)
    {
        WWW www = new WWW(url);
        www.threadPriority = ThreadPriority.Low;

        yield return www;

        // The texture starts at the widget's size, and LoadImageIntoTexture resizes it to the
        // downloaded image.
        Texture2D downloadedTexture = new Texture2D(profileTexture.width, profileTexture.height, TextureFormat.ARGB32, false, true);
        www.LoadImageIntoTexture(downloadedTexture);
        if (downloadedTexture != null && profileTexture != null)
            profileTexture.mainTexture = (Texture)downloadedTexture;

        www.Dispose();
        www = null;
        downloadedTexture = null;
    }

    public override void OnSetItemData(int number, object itemData)
    {
        base.OnSetItemData(number, itemData);
        if (data.characterInfo != null)
            m_ProfileChanged = true;

        SetRankInfo((stRankData)itemData);
    }

    public override void OnStopedList()
    {
        base.OnStopedList();
    }

    public void OnClickVisitButton()
    {
        SendMessageUpwards("OnClickVisit", data);
    }

    /// <summary>
    /// 프로필 이미지 설정
    /// </summary>
    public void SetMaterial(string _lvImagePath)
    {
        // Returns unchanged when there is no path, no texture widget or no matching character
        // entry.
        if (string.IsNullOrEmpty(_lvImagePath))
            return;

        if (profileTexture == null)
            return;

        stCharacterBasic basicData;
        if (!DataManager.GetBasicCharacter(_lvImagePath, out basicData))
        {
            DataManager.DebugLogWarning("CharacterBasic not founds. = " + _lvImagePath);
            return;
        }

        stFaceAlpha face;
        DataManager.GetFaceAlphaData(basicData.strIcon, out face);

        // The new material copies the face prefab material, so rows do not share texture settings.
        // Clearing mainTexture leaves the material to draw the face.
        Material material = new Material(Resources.Load("NGUIPrefabs/NGUI_MAT_Face01", typeof(Material)) as Material);
        material.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(face.m_strFaceImage));
        material.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(face.m_strAlphaImage));
        material.SetFloat("_AlphaIndex", face.m_nAlphaIndex);
        profileTexture.material = material;
        profileTexture.mainTexture = null;
    }
}
