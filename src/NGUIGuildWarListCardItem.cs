/*
 * Fills an adjutant card in a guild war list with the name, rank frame, stars, masked face and a
 * military power figure worked out from equipment-adjusted stats. The list calls OnSetItemData,
 * which skips redrawing when the same adjutant id is already shown and otherwise runs SetInfo.
 * SetInfo links the data object back to this card. OnClickDelete hands the bound data to the
 * data's own delete callback.
 */
using UnityEngine;

public class NGUIGuildWarListCardItem : BaseListItem
{
	public UIPanel targetPanel;
	public UITexture cardBackgroundTex;
	public UITexture heroIconTexture,  rankingIconTexture;
	public UILabel  nameLabel;
	public UILabel  costLabel;
	public UITexture[] starPointTexes;
	
	public NGUIGuildWarListCardItemData _data;
	
	private stAdjutant _adjdata;
	private stAdjutantData _adjInfoData;

	public Material shaderMat;

	public void SetInfo(NGUIGuildWarListCardItemData data)
	{
		_data = data;
		_data._item = this;
		
		_adjdata = _data._adjutant;
		
		// A failed lookup is only logged, and the card is still filled from whatever the lookup
		// left in _adjInfoData.
		if(!DataManager.GetAdjutantData(_adjdata.strDefaultKey, out _adjInfoData))
		{
			DataManager.DebugLog("<color=lime>[NGUIAdjutantCardNew] Can't find adjutant : " + _adjdata.strDefaultKey + "</color>");
		}

		nameLabel.text = DataManager.TEXT(_adjInfoData.name);
		
		Texture2D upgradeTextureFile = MainController.dataMgr.LoadNameImages (_adjInfoData.name);
		
		string rankString = "UI_Panel_D";
		
		// Each rank shows its own frame; other ranks keep D.
		if ((int)_adjInfoData.grade == DataManager.RANK_C) {
			rankString = "UI_Panel_C";
		} else if ((int)_adjInfoData.grade == DataManager.RANK_B) {
			rankString = "UI_Panel_B";
		} else if ((int)_adjInfoData.grade == DataManager.RANK_A) {
			rankString = "UI_Panel_A";
		} else if ((int)_adjInfoData.grade == DataManager.RANK_SP) {
			rankString = "UI_Panel_SP";
		}
		
		rankingIconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/" + rankString) as Texture;
		
		// Every star is hidden first, so a card reused for an adjutant with fewer points shows no
		// leftovers; then the first _actPoint stars are shown, capped at the array length, so 3
		// points light stars 0 to 2.
		for(int i = 0; i < starPointTexes.Length; i++)
		{
			NGUITools.SetActive(starPointTexes[i].gameObject, false);
		}
		
		for(int i = 0; i < (int)_adjInfoData._actPoint; i++)
		{
			if(i < starPointTexes.Length && starPointTexes[i] != null)
			{
				NGUITools.SetActive(starPointTexes[i].gameObject, true);
			}
		}
		
		stFaceAlpha faceData;
		if(DataManager.GetFaceAlphaData(_adjInfoData.illustration, out faceData))
		{
			// Each card gets its own material copy, so its face textures don't change other cards.
			Material material = new Material(heroIconTexture.material);
			material.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(faceData.m_strFaceImage));
			material.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(faceData.m_strAlphaImage));
			material.SetFloat("_AlphaIndex", faceData.m_nAlphaIndex);
		
			heroIconTexture.material = material;
			heroIconTexture.gameObject.SetActive (true);
			
			// Shows the full width but only the vertical band of the face image that the face data
			// sets.
			heroIconTexture.uvRect = new Rect(0f, faceData.m_UVRect_Y, 1f, faceData.m_UVRect_Height);
		}
		

		// 전투력 계산.
		int enhanceStr, enhanceInt, enhancePol; 
		NGUISelectAdjutant.GetAddEquipStat (_adjdata, out enhanceStr, out enhanceInt, out enhancePol, true);
		// The equipment-adjusted stats are stored as totals on _adjdata before the power is worked
		// out.
		_adjdata.iTotalFOR = enhanceStr;
		_adjdata.iTotalPOL = enhancePol;
		_adjdata.iTotalINT = enhanceInt;
		
		// Same formula as the battle list row: for example, 120, 40 and 200 give 120 + 52 + 5 =
		// 177.
		int war = (int)enhanceStr + (int)Mathf.FloorToInt(enhanceInt*1.3f) + Mathf.FloorToInt(enhancePol/40f);
		costLabel.text = DataManager.TEXT("MIL") + " : " + war.ToString("");
	}

	public override void OnSetItemData(int index, object obj)
	{
		this.index = index;
		
		NGUIGuildWarListCardItemData data = (NGUIGuildWarListCardItemData)obj;
		
		// A card already showing the same adjutant id keeps its current data and is not redrawn.
		if(_data != null && _data._adjutant.strID == data._adjutant.strID)
		{
			return;	
		}
		SetInfo(data);
	}

	public NGUIGuildWarListCardItemData GetData()
	{
		return _data;
	}

	public void OnClickDelete()
	{
		if(_data != null)
			_data._onClickDelete(_data);
	}
}
