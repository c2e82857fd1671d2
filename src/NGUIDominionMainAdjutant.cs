/*
 * Drives the dominion panel where the player picks an adjutant. It fills a selection list, created
 * on first use, with the adjutants that are not dispatched. It shows the chosen adjutant's stats
 * and dominion bonuses in a detail slot, and it toggles the appoint and recommendation buttons.
 * Callers must run SetSelectAdjutantInfo before SetDepth, ClearCheck, GetDataList or Refresh,
 * because only that method creates the list component those methods dereference. Button clicks are
 * not handled here but passed upward by method name to whatever parent component implements them.
 */
using UnityEngine;
using System.Collections;

public class NGUIDominionMainAdjutant : MonoBehaviour
{
	public GameObject selectAdjutantPrefab;
	public UIWidget uiSelectAdjutantPlace;
	public UILabel adjutantCaptionLabel;
	public UILabel emptyLabel;
	public UIGrid buttonGrid;
	public UIButton appointButton;
	public UIButton recommendedAdjutantButton;
	public UIButton recommendedAllAdjutantButton;

	public GameObject adjutantSlotPrefab;
	public UIWidget uiAdjutantSlotPlace;
	public UILabel adjutantNameLabel;
	public UILabel statsLDS_Label;
	public UILabel statsINT_Label;
	public UILabel statsSTR_Label;
	public UILabel statsPOL_Label;
	public UILabel incATT_Label;
	public UILabel incDEF_Label;
	public UILabel incHP_Label;
	public UILabel incSD_Label;
	public UIWidget uiIncStatsContainer;
	public UIWidget uiOccupiedModeContainer;

	public UITexture BackPanel;
	public UIWidget FrontPanel;
	public UIPanel FrontBackBG;
	public UILabel FrontLabelTitle;


	protected NGUISelectAdjutant m_selectAdjutant;
	// Other names the dominion screens use for the adjutant list
	public NGUISelectAdjutant m_ScrollView { get { return m_selectAdjutant; } }
	public NGUISelectAdjutant m_grid { get { return m_selectAdjutant; } }
	public NGUISelectAdjutant m_ceRecruitButton { get { return m_selectAdjutant; } }
	public NGUISelectAdjutant screarea { get { return m_selectAdjutant; } }
	public NGUISelectAdjutant SelectAdjutant { get { return m_selectAdjutant; } }
	protected NGUIAdjutantSlot m_adjutantSlot;

	/// <summary>
	/// Reused list: it is cleared and refilled on every SetSelectAdjutantInfo call, then handed to
	/// MakeList.
	/// </summary>
	private ArrayList m_filteredAdjutantList = new ArrayList();

	/// <summary>
	/// Picks which recommendation buttons show: NONE hides both, RECOMMENDED shows only the single
	/// one, and any other value shows both.
	/// </summary>
	public enum EButtonTtype
	{
		NONE,
		RECOMMENDED,
		RECOMMENDED_ALL
	};

	public enum ESortType
	{
		LDS,
		INT,
		STR,
		POL,

	};

	public NGUISelectAdjutant selectAdjutant
	{
		get
		{
			return m_selectAdjutant;
		}
	}

	void Awake()
	{
		// Sent to this object and its children; DontRequireReceiver keeps Unity from logging an
		// error when nothing handles it.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

		NGUITools.SetActive(emptyLabel.gameObject, false);

		// Placeholder values stay until SetAdjutantInfo fills them; the bonus container starts
		// visible and the occupied-land container hidden, the same state
		// EnableOccupiedLandMode(false) gives.
		adjutantNameLabel.text = string.Empty;
		statsLDS_Label.text = "0";
		statsINT_Label.text = "0";
		statsSTR_Label.text = "0";
		statsPOL_Label.text = "0";

		incATT_Label.text = "0";
		incDEF_Label.text = "0";
		incHP_Label.text = "0";
		incSD_Label.text = "0";

		NGUITools.SetActive(uiIncStatsContainer.gameObject, true);
		NGUITools.SetActive(uiOccupiedModeContainer.gameObject, false);
	}

    /** 리인포스 모드 UI로 셋팅. */
    public void SetReinforceUI()
    {
        NGUITools.SetActive( BackPanel.gameObject, false );
        NGUITools.SetActive( FrontPanel.gameObject, true );
        NGUITools.SetActive( FrontBackBG.gameObject, true );

        // Only x is reset, which centres the front panel horizontally while keeping its y and z.
        Vector3 pPos = FrontPanel.gameObject.transform.localPosition;
        pPos.x = 0.0f;
        FrontPanel.gameObject.transform.localPosition = pPos;

        FrontLabelTitle.text = DataManager.TEXT( "SelectAdjutant" );
    }


	public void SetSelectAdjutantInfo(ArrayList itemList, NGUISelectAdjutantItemData.OnAdjutantItemClick OnAdjutantItemClick, EButtonTtype type, stDominionLand dominionLand, ESortType sort = ESortType.LDS)
	{
		// The list is instantiated once under uiSelectAdjutantPlace and reused on later calls.
		if (m_selectAdjutant == null)
		{
			m_selectAdjutant = NGUITools.AddChild(uiSelectAdjutantPlace.gameObject, selectAdjutantPrefab).GetComponent<NGUISelectAdjutant>();
		}

        m_filteredAdjutantList.Clear();
        // Each element must be an stAdjutant or the cast throws InvalidCastException; dispatched
        // adjutants are dropped, so an all-dispatched input gives an empty list.
        foreach (stAdjutant curStAdjutant in itemList)
        {
            if (curStAdjutant.isDispatched)
                continue;

            m_filteredAdjutantList.Add(curStAdjutant);
        }

        m_selectAdjutant.SetScrollViewoffset(-205f, 0f);

        m_selectAdjutant.SetScrollViewCount(4);
		m_selectAdjutant.SetHideEmpty(true);
		m_selectAdjutant.SetOnlyScollViewMode(true);
		m_selectAdjutant.SetSortMode(NGUISelectAdjutant.ESortMode.DOMINION);
		m_selectAdjutant.EnableSortButton(true);
		m_selectAdjutant.SetSortButtonPos(215f, 183f, 0f);
		m_selectAdjutant.RegisterCallback(OnAdjutantItemClick, null);
		m_selectAdjutant.SetScrollViewRect(0f, 0f, 580f, 364f);
		m_selectAdjutant.SetLockMode(true);
		// Maps this class's sort enum onto the list's own; all four declared values are covered,
		// and an out-of-range cast value leaves the list's previous sort type in place.
		if (sort == ESortType.LDS)
			m_selectAdjutant.m_eSortType = NGUISelectAdjutant.ESortType.LDS;
		else if (sort == ESortType.INT)
			m_selectAdjutant.m_eSortType = NGUISelectAdjutant.ESortType.INT;
		else if (sort == ESortType.POL)
			m_selectAdjutant.m_eSortType = NGUISelectAdjutant.ESortType.POL;
		else if (sort == ESortType.STR)
			m_selectAdjutant.m_eSortType = NGUISelectAdjutant.ESortType.STR;

		m_selectAdjutant.MakeList(m_filteredAdjutantList, true);

		if (type == EButtonTtype.NONE)
		{
			NGUITools.SetActive(recommendedAdjutantButton.gameObject, false);
			NGUITools.SetActive(recommendedAllAdjutantButton.gameObject, false);
		}
		else
		{
			if (type == EButtonTtype.RECOMMENDED)
			{
				NGUITools.SetActive(recommendedAdjutantButton.gameObject, true);
				NGUITools.SetActive(recommendedAllAdjutantButton.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(recommendedAdjutantButton.gameObject, true);
				NGUITools.SetActive(recommendedAllAdjutantButton.gameObject, true);
			}
		}

		// Whatever their visibility, both recommendation buttons end up enabled, while appointing
		// stays disabled until a caller calls EnableAppointButton(true).
		recommendedAdjutantButton.enabled = true;
		recommendedAllAdjutantButton.enabled = true;
		EnableAppointButton(false);
	}

	public void SetCaption(string caption)
	{
		adjutantCaptionLabel.text = caption;
	}
	
	public void SetSort(int i)
	{
	}

	public void SetEmptyLabel(string text)
	{
		// Null or empty text hides the label; the text is assigned either way.
		bool isActive = string.IsNullOrEmpty(text) == false;
		NGUITools.SetActive(emptyLabel.gameObject, isActive);
		emptyLabel.text = text;
	}

	public void SetDepth(int depth)
	{
		m_selectAdjutant.SetScrollViewDepth(depth);
	}

	public void SetAdjutantInfo(stAdjutant adjutant, int selectItemType)
	{
		stAdjutantData adjutantData;
		// If the adjutant's default key has no data entry, nothing is updated and every label
		// keeps its previous contents.
		if (DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjutantData) == false)
		{
			return;
		}

		if (m_adjutantSlot == null)
		{
			m_adjutantSlot = NGUITools.AddChild(uiAdjutantSlotPlace.gameObject, adjutantSlotPrefab).GetComponent<NGUIAdjutantSlot>();
		}

		m_adjutantSlot.SetAdjutant(adjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE);
		adjutantNameLabel.text = DataManager.TEXT(adjutantData.name);

		statsLDS_Label.text = string.Format("{0:n0}", adjutantData.GetFinalLDS((int)adjutant.iTranscendence) );
		statsINT_Label.text = string.Format("{0:n0}", adjutantData.GetFinalINT((int)adjutant.iTranscendence));
		statsSTR_Label.text = string.Format("{0:n0}", adjutantData.GetFinalSTR((int)adjutant.iTranscendence));
		statsPOL_Label.text = string.Format("{0:n0}", adjutantData.GetFinalPOL((int)adjutant.iTranscendence));



		// Each dominion bonus is truncated to int, scaled by the global rate, then truncated
		// again; for example, a base attack of 250 with a rate of 1.5 gives 375.
		float abilityRate = DataManager.GetDominionAbilityRate();

        int attack          = (int)((int)adjutantData.GetFinalDom_ATT( (int)adjutant.iTranscendence ) * abilityRate);
        int defence         = (int)((int)adjutantData.GetFinalDom_DEF( (int)adjutant.iTranscendence ) * abilityRate);
        int hp              = (int)((int)adjutantData.GetFinalDom_HP ( (int)adjutant.iTranscendence ) * abilityRate);
        int skillDefence    = (int)((int)adjutantData.GetFinalDom_Skill((int)adjutant.iTranscendence ) * abilityRate);

		// Type 0 keeps all four bonuses at 40 percent, floored, so 375 becomes 150. Types 1 to 4
		// keep one bonus at full value (1 attack, 2 HP, 3 skill defence, 4 defence) and zero the
		// rest. Any other type shows all four unreduced.
		if (selectItemType == 0)
		{
			attack = Mathf.FloorToInt(attack * 0.4f);
			defence = Mathf.FloorToInt(defence * 0.4f);
			hp = Mathf.FloorToInt(hp * 0.4f);
			skillDefence = Mathf.FloorToInt(skillDefence * 0.4f);
		}
		else if (selectItemType == 1)
		{
			defence = 0;
			hp = 0;
			skillDefence = 0;
		}
		else if (selectItemType == 2)
		{
			attack = 0;
			defence = 0;
			skillDefence = 0;
		}
		else if (selectItemType == 3)
		{
			attack = 0;
			defence = 0;
			hp = 0;
		}
		else if (selectItemType == 4)
		{
			attack = 0;
			hp = 0;
			skillDefence = 0;
		}


		// NGUI colour markup: a positive value gets a green plus sign, zero is white, and the
		// closing [-] ends the colour.
		incATT_Label.text = ((attack > 0) ? "[00ff00]+" : ((attack < 0) ? "[ff0000]-" : "[ffffff]")) + string.Format("{0:n0}[-]", attack);
		incDEF_Label.text = ((defence > 0) ? "[00ff00]+" : ((defence < 0) ? "[ff0000]-" : "[ffffff]")) + string.Format("{0:n0}[-]", defence);
		incHP_Label.text = ((hp > 0) ? "[00ff00]+" : ((hp < 0) ? "[ff0000]-" : "[ffffff]")) + string.Format("{0:n0}[-]", hp);
		incSD_Label.text = ((skillDefence > 0) ? "[00ff00]+" : ((skillDefence < 0) ? "[ff0000]-" : "[ffffff]")) + string.Format("{0:n0}[-]", skillDefence);
	}

	public void ClearCheck()
	{
		m_selectAdjutant.ClearCheckAll();
	}

	public void EnableAppointButton(bool enable)
	{
		appointButton.isEnabled = enable;
	}

	public System.Collections.Generic.List<object> GetDataList()
	{
		return m_selectAdjutant.nguiWidget.scrollViewContent.GetDataList();
	}

	/// <summary>
	/// Replaces the caller's reference with the list returned by the scroll view content rather
	/// than filling the list the caller passed in.
	/// </summary>
	public void GetDataList(ref System.Collections.Generic.List<object> itemList)
	{
		itemList = m_selectAdjutant.nguiWidget.scrollViewContent.GetDataList();
	}

	public void OnClickAppoint(GameObject go)
	{
		// SendMessageUpwards calls the named method on each component of this object and its
		// ancestors that has one; the clicked GameObject is not passed along.
		SendMessageUpwards("OnClickDominionMainAdjutantAppoint");
	}

	public void OnClickRecommendedAppoint(GameObject go)
	{
		SendMessageUpwards("OnClickDominionMainRecommendedAdjutantAppoint");
	}

	public void OnClickRecommendedAppointAll(GameObject go)
	{
		// There is no confirmation step: the appoint-all click sends the same message as
		// OnClickRecommendedAppointAllOK.
		OnClickRecommendedAppointAllOK();
	}

	public void OnClickRecommendedAppointAllOK()
	{
		SendMessageUpwards("OnClickDominionMainRecommendedAdjutantAppointAll");
	}

	public void OnClickClose(GameObject go)
	{
		SendMessageUpwards("OnCloseSelectAdjutant");
	}

	public void EnableOccupiedLandMode(bool enable)
	{
		// Exactly one of the two containers is visible after this call.
		NGUITools.SetActive(uiIncStatsContainer.gameObject, !enable);
		NGUITools.SetActive(uiOccupiedModeContainer.gameObject, enable);
	}

	public void Refresh()
	{
		m_selectAdjutant.RefreshAdjutantItem();
	}
}
