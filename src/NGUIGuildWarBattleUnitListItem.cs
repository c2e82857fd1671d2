/*
 * Binds a guild war fighter's data object to a list row and keeps the row's face, HP, military
 * power, death and fighting visuals in step with it. The list calls OnSetItemData, which passes
 * the object to SetUnitInfo. SetUnitInfo links the data back to this item, then runs the face, HP,
 * power and fighting setters in turn. After that, Update polls the bound data each frame for its
 * fighting flag, while SetUnitHpRate and SetUnitDie can be called from outside to push HP changes.
 */
using UnityEngine;

/// <summary>
/// List entry for one fighter in the guild war battle list; the bound data object and this item
/// point at each other through m_pListItem.
/// </summary>
public class NGUIGuildWarBattleUnitListItem : BaseListItem
{
	public GameObject _notJoinedObject = null;
	public GameObject _availableObject = null;
	public GameObject _diedObject = null;
	public UITexture _faceTexture = null;
	public UILabel _millitaryPowerLabel = null;
	public UILabel _hpPerLabel = null;
	public UITexture _fightingTexture = null;
	public NGUIShaderRotating _fightingEffect = null;
	public UIProgressBar _hpProgress = null;

	NGUIGuildWarBattleUnitData _unitData = null;

	bool _isFighting = false;
	/// <summary>
	/// Last rate drawn, already clamped, so unforced HP updates can skip redrawing when nothing
	/// changed; it starts at 0, which is why binding forces its first draw.
	/// </summary>
	float _prevHp = 0;

	// Use this for initialization
	void Awake ()
	{
		// Sends OnLocalize to every component on this object and its children; receivers are
		// optional, so a missing handler raises no error.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

		// Texture Rotate : 1
		if(_fightingEffect != null)
		{
			_fightingEffect.SetPower(1f);
		}

		// Starts the row in the empty-slot look: not-joined object hidden, available object shown.
		ClearData();
	}
	
	void Start ()
	{
	
	}

	/// <summary>
	/// Polls the data each frame, so setting m_bIsFighting on the data is enough to switch the
	/// effect.
	/// </summary>
	void Update()
	{
		UpdateFightingState();
	}

	// 유닛 정보 세팅
	public void SetUnitInfo(NGUIGuildWarBattleUnitData _data)
	{
        // Rebinding the same non-empty uid returns at once and keeps the current data object, so
        // the new object gets no back-link to this item.
        if (_unitData != null && !string.IsNullOrEmpty(_unitData.m_pSoldierInfo.strUid) && _unitData.m_pSoldierInfo.strUid.Equals(_data.m_pSoldierInfo.strUid))
		{
			return;
		}

		_unitData = _data;
		_unitData.m_pListItem = this;

		// An empty uid means an empty slot: the row goes back to the empty-slot look and nothing
		// else is drawn.
		if (string.IsNullOrEmpty(_unitData.m_pSoldierInfo.strUid))
		{
			ClearData();
			return;
		}

		// Team 0 or any positive state counts as dead; the flag is written onto the shared data
		// object, not only onto this row.
		if(_unitData.m_pSoldierInfo.nTeam == 0 || _unitData.m_pSoldierInfo.nState > 0)
		{
			_unitData.m_bIsDied = true;
		}

		SetFaceTexture();
		// Forced so the row is redrawn even when the new unit's rate equals the one shown for the
		// previous unit.
		SetUnitHpRate(_unitData.m_HpRate, true);
		CalculateMillitayPower();
		SetFighitingEffect(_unitData.m_bIsFighting);

		// Runs after the HP draw, so a dead unit ends at 0% whatever its stored rate.
		if(_unitData.m_bIsDied)
			SetUnitDie();
		
		if(_notJoinedObject != null)
		{
			_notJoinedObject.SetActive(true);
		}
		
		if(_availableObject != null)
		{
			_availableObject.SetActive(false);
		}

		if(_diedObject != null)
		{
			// Shown for a live unit and hidden for a dead one.
			NGUITools.SetActive(_diedObject.gameObject, _unitData.m_bIsDied == true ? false : true);
		}
	}

	// 얼굴 텍스쳐 세팅
	void SetFaceTexture()
	{
		if(_unitData == null) return;

		stAdjutantData adjData;
		if(!DataManager.GetAdjutantData(_unitData.m_pSoldierInfo.strAdjutantKey, out adjData))
		{
			DataManager.DebugLog("<color=lime>Can't find adjutant : " + _unitData.m_pSoldierInfo.strAdjutantKey + "</color>");
			return;
		}

		stFaceAlpha faceData;
		if(!DataManager.GetFaceAlphaData(adjData.illustration, out faceData))
		{
			DataManager.DebugLogError("Adjutant face alpha not found. = " + adjData.illustration);
			return;
		}

		// Copying the material lets this row set its own face textures without changing a material
		// that other rows share.
		if(_faceTexture.material != null)
		{
			Material material = new Material(_faceTexture.material);
			_faceTexture.material = material;

			material.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(faceData.m_strFaceImage));
			material.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(faceData.m_strAlphaImage));
			material.SetFloat("_AlphaIndex", faceData.m_nAlphaIndex);
			material.SetFloat ("_Progress", 1f);
		}
	}

	// 유닛 체력 비율
	public void SetUnitHpRate(float _rate, bool _forced = false)
	{
		if(_unitData == null)
			return;

		// Clamped to 0..1; a rate above 1 shows as 100%.
		_rate = Mathf.Min(1f, _rate);
		_rate = Mathf.Max(0f, _rate);

		// An unchanged rate is skipped unless the caller forces the redraw.
		if(_prevHp == _rate && !_forced)
		{
			return;
		}

		// Example: a rate of 0.456 puts 46 into the label and sets the bar to 0.544, so the bar
		// fills as HP drops.
		_hpPerLabel.text = string.Format(DataManager.TEXT("GuildWarBattle_HpPercentValue"), Mathf.RoundToInt(_rate * 100f));

		if(_hpProgress != null)
			_hpProgress.value = 1f - _rate;

		_prevHp = _rate;
	}

	// 유닛 죽음.
	public void SetUnitDie()
	{
		if(_unitData == null)
			return;

		if(_diedObject != null)
		{
			NGUITools.SetActive(_diedObject.gameObject, false);
		}

		SetUnitHpRate(0f, true);
	}

	// 전투력 계산
	void CalculateMillitayPower()
	{
		if(_millitaryPowerLabel == null || _unitData == null) return;

		if(_millitaryPowerLabel != null)
		{
			// Power is warrior + floor(intelligence × 1.3) + floor(politics / 40), shown with
			// group separators; for example, 100, 50 and 80 give 100 + 65 + 2 = 167.
			_millitaryPowerLabel.text = string.Format("{0:n0}", (_unitData.m_pSoldierInfo._statWarrior + Mathf.FloorToInt(_unitData.m_pSoldierInfo._statIntelligence * 1.3f) + Mathf.FloorToInt(_unitData.m_pSoldierInfo._statPolitics/40f)));
		}
	}

	// 전투 중 이펙트
	void SetFighitingEffect(bool _fighting)
	{
		// _isFighting caches the last applied state, so the per-frame calls from Update do nothing
		// until the data's flag changes.
		if(_fightingTexture == null || _fightingEffect == null || _isFighting == _fighting)
			return;

		if(_fightingTexture.gameObject.activeSelf != _fighting)
		{
			NGUITools.SetActive(_fightingTexture.gameObject, _fighting);
		}

		// When switching on while the texture has no image yet, the state is not recorded, so the
		// next Update tries again.
		if(_fighting == true && _fightingTexture.mainTexture == null)
			return;
		
		_isFighting = _fighting;
	}

	// 부관 이미지 클릭 시
	public void OnClickItem()
	{
		// Dead or unbound entries ignore clicks; mOnClickUnitCallback must be set before a live entry is
		// clicked.
		if(_unitData == null || _unitData.m_bIsDied)
			return;
		
		_unitData.mOnClickUnitCallback(_unitData);
	}

	/// <summary>
	/// Returns the row to the empty-slot look; it does not unbind the data object.
	/// </summary>
	public void ClearData()
	{
		if(_notJoinedObject != null)
		{
			_notJoinedObject.SetActive(false);
		}
		
		if(_availableObject != null)
		{
			_availableObject.SetActive(true);
		}
	}

	public NGUIGuildWarBattleUnitData GetUnitData()
	{
		return _unitData;
	}

	public override void OnSetItemData(int index, object obj)
	{
		base.OnSetItemData(index, obj);
		
		// The list must pass a NGUIGuildWarBattleUnitData; any other type throws on the cast.
		SetUnitInfo((NGUIGuildWarBattleUnitData)obj);
	}
	
	public override void OnStopedList()
	{
		base.OnStopedList();
	}

	void UpdateFightingState()
	{
		if(_unitData == null)
			return;

		SetFighitingEffect(_unitData.m_bIsFighting);
	}
}
