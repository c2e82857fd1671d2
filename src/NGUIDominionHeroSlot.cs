/*
 * Fills one hero entry from a character ID. It looks up the character's basic record and its
 * face-alpha data, then gives this slot its own copy of the portrait material with the face image
 * and alpha-mask image set on it. It shows as many star textures as starCount and writes an
 * optional level prefix followed by the localized nickname.
 */
using UnityEngine;

/// <summary>
/// One hero entry in a dominion list: portrait, stars, level and name, all filled in by SetInfo.
/// </summary>
public class NGUIDominionHeroSlot : MonoBehaviour
{
    public UITexture heroFaceTexture;
    public UITexture[] starTexture;
    public UIGrid starGrid;

    public UILabel heroNameLabel;

    protected string charID;
    protected stCharacterBasic m_stCharacterBasic;

    public void SetInfo(string szCharID, int starCount, int level)
    {
        charID = szCharID;

        // If either lookup fails the method returns early. charID is already updated, but the
        // portrait, stars and label keep whatever they showed before.
        if (DataManager.GetBasicCharacter(szCharID, out m_stCharacterBasic) == false)
            return;

        stFaceAlpha faceAlpha;

        if (DataManager.GetFaceAlphaData(m_stCharacterBasic.strIcon, out faceAlpha) == false)
            return;

        // Copies the current material so that the textures set below change only this slot's
        // portrait.
        Material mt = new Material(heroFaceTexture.material);
        mt.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(faceAlpha.m_strFaceImage));
        mt.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(faceAlpha.m_strAlphaImage));
        mt.SetFloat("_AlphaIndex", faceAlpha.m_nAlphaIndex);
        heroFaceTexture.material = mt;

        for (int i = 0; i < starTexture.Length; ++i)
        {
            // The first starCount textures are shown. For example, starCount 3 with five textures
            // shows indices 0 to 2; zero or less hides all of them, and a count above the array
            // length shows all.
            NGUITools.SetActive(starTexture[i].gameObject, i < starCount ? true : false);
        }

        // A level of 0 or less gives no prefix. Level 12 gives "Lv.12 ", and the nickname is
        // appended after it.
        heroNameLabel.text = level > 0 ? "Lv." + level.ToString() + " " : string.Empty;
        heroNameLabel.text += DataManager.TEXT(m_stCharacterBasic.strNickName);
    }
}
