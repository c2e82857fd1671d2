/*
 * Shows one adjutant as a small circle with a face, a star, a grade and a level. Awake hides the
 * face, star and level and sets placeholder text. Init shows them and fills them from the
 * adjutant's data tables, and a click reports this component up the hierarchy.
 */
using UnityEngine;

public class NGUIAdjuCircleInfo : MonoBehaviour {

	public UITexture faceTexture;
	public UITexture starTexture;
	public UILabel tierLabel;
	public UILabel LvLabel;

	public stCharacter myCharacter;
	public stAdjutant mAdjutant;

	public int index = -1;

	private void Awake()
	{
		tierLabel.text = "1";
		LvLabel.text = "1";
		NGUITools.SetActive(faceTexture.gameObject, false);
		NGUITools.SetActive(starTexture.gameObject, false);
		NGUITools.SetActive(LvLabel.gameObject, false);
	}

	public void Init( stAdjutant adjutant)
	{
		mAdjutant = adjutant;

		NGUITools.SetActive(faceTexture.gameObject, true);
		NGUITools.SetActive(starTexture.gameObject, true);
		NGUITools.SetActive(LvLabel.gameObject, true);

		stAdjutantData data;
		// If the adjutant lookup fails, the shown objects keep the placeholder text of 1; if only
		// the face lookup fails, the face material stays unchanged.
		bool success = DataManager.GetAdjutantData(adjutant.strDefaultKey, out data);
		if (success)
		{
			stFaceAlpha faceAlphaData;
			success = DataManager.GetFaceAlphaData(data.illustration, out faceAlphaData);
			if (success)
			{
				Material newMaterial = new Material(faceTexture.material);
				newMaterial.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(faceAlphaData.m_strFaceImage));
				newMaterial.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(faceAlphaData.m_strAlphaImage));
				newMaterial.SetFloat("_AlphaIndex", faceAlphaData.m_nAlphaIndex);
				faceTexture.material = newMaterial;
			}

			tierLabel.text = data.grade.ToString();
			LvLabel.text = adjutant.iLv.ToString();
		}
		
	}

	public void OnClickButton()
	{
		SendMessageUpwards("OnClickAdjutantInfo", this, SendMessageOptions.DontRequireReceiver);
	}

}
