/*
 * Shows one hero's detail screen: name and level, star grade, biography, three default skills and
 * a 3D model viewed through heroesCamera. SetInfo is the entry point. It stores the character
 * records, looks up the skill child textures, fills labels and stars, and starts the model load,
 * then selects the first skill. The load callback creates the Player and a detail-info child.
 * Selecting a skill updates its glow, name and description, and plays its animation once the model
 * exists. Touch and mouse events are subscribed only while enabled; a press on the model starts
 * rotate mode, so horizontal drags spin it until release.
 */
using UnityEngine;

public class NGUIHeroesInfo : MonoBehaviour 
{
	/// <summary>
	/// Root panel whose depth SetDepth sets; the detail-info child is placed 10 above it.
	/// </summary>
	public UIPanel heroesInfoPanel;

	public UIGrid starGrid;
	public UITexture[] starTexture;
	public UITexture[] bigStarTexture;
	public UILabel	heroesNameLabel;
	public UIPanel	heroesPanel;
	public Camera	heroesCamera;
	public UIToggle toggleAbility;
	public UIToggle toggleSkill;
	public UIToggle toggleBiography;	
	public UILabel	biographyDescLabel;
	
	public GameObject charDetailInfoPrefab;
	public UIWidget uiCharDetailInfoPlace;
	
	public UIButton[] skillButton;
	public UITexture[] skillTexture;
	public UITexture[] skillGlowTexture;
	public UILabel skillNameLabel;
	public UILabel skillDescLabel;
	public UIGrid skillButtonGrid;

	public UITexture specialFrame;

    public UIWidget[] tabFrames;
	
	/// <summary>
	/// Set by SetInfo and passed both to the spawned Player and to the upgrade message.
	/// </summary>
	protected stCharacter m_stCharacter;
	public stCharacter CharacterInfo { get { return m_stCharacter; } }
    protected stCharacterBasic m_stCharacterBasic;
	
	protected Player m_player = null;
	
	public delegate void OnClickClose_Delegate();
	/// <summary>
	/// When set, it replaces the SendMessageUpwards close path in OnClickClose.
	/// </summary>
	public OnClickClose_Delegate onClickClose;
	
	public Camera nameCam;
	
	void OnEnable()
	{
		// The handlers are static events, so they are added in OnEnable and removed in OnDisable
		// to stop a disabled screen from reacting.
		TouchEventHandler.onTouchDownHandler += OnTouchDown;
		TouchEventHandler.onTouchUpHandler += OnTouchUp;
		TouchEventHandler.onMouse1DownHandler += OnMouse1Down;
		TouchEventHandler.onMouse1UpHandler += OnMouse1Up;
		TouchEventHandler.onDraggingHandler += OnDragging;
	}
	
	void OnDisable()
	{
		TouchEventHandler.onTouchDownHandler -= OnTouchDown;
		TouchEventHandler.onTouchUpHandler -= OnTouchUp;
		TouchEventHandler.onMouse1DownHandler -= OnMouse1Down;
		TouchEventHandler.onMouse1UpHandler -= OnMouse1Up;
		TouchEventHandler.onDraggingHandler -= OnDragging;
	}

	void Awake()
	{
        // Every tab frame is switched on before localization is broadcast.
        for (int i = 0; i < tabFrames.Length; i++)
        {
            NGUITools.SetActive(tabFrames[i].gameObject, true);
           
        }

		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);	
		NGUIGameUtils.RecalcCameraFOV(heroesCamera);
	}
	
	void Start() 
	{
	}
	
	/// <summary>
	/// Keeps the panel at least 10 above the top container's panel: with a container depth of 50, a
	/// request of 30 becomes 60, while 80 stays 80.
	/// </summary>
	public void SetDepth(int a_nPanel)
	{		
		int tempInk =0;
		if (NGUITopContainer.ms_cInstance != null)
		{
			UIPanel panel = NGUITopContainer.ms_cInstance.GetComponent<UIPanel>();
			if (panel != null)
			{
				tempInk = panel.depth + 10;
			}
		}
		
		if (tempInk > a_nPanel)
		{
			a_nPanel = tempInk;
		}
		
		heroesInfoPanel.depth = a_nPanel;
	}

	void SetupWidget()
	{
		// Rebuilds both arrays from each button's children named "TextureSkill" and "TextureGlow",
		// replacing whatever was assigned before.
		skillTexture = new UITexture[skillButton.Length];
		skillGlowTexture = new UITexture[skillButton.Length];
		for (int i = 0 ; i < skillButton.Length; ++i)
		{
			skillTexture[i] = skillButton[i].transform.FindChild("TextureSkill").GetComponent<UITexture>();
			skillGlowTexture[i] = skillButton[i].transform.FindChild("TextureGlow").GetComponent<UITexture>();			
		}
	}
	
	public void SetInfo(stCharacter _Character, stCharacterBasic _CharacterBasic)
	{
		m_stCharacter = _Character;
		m_stCharacterBasic = _CharacterBasic;
		
		SetupWidget();
	
		// Produces, for example, "Lv.12 " followed by the localized character key.
		heroesNameLabel.text = "Lv." + _Character.nLevel.ToString() + " " + DataManager.TEXT(m_stCharacter.strKey);
		
		int bigStarCount;
		// Grades of 8 or more show one big star per full 5; e.g. grade 13 gives two big stars.
		if((int)_Character.nGrade >= 8)
			bigStarCount = ((int)_Character.nGrade) / 5;
		else
			bigStarCount = 0;
			
		// Small stars are the remainder after big stars from grade 8 up, else the whole grade:
		// grade 13 shows three small stars, grade 7 shows seven.
		int iJP = (int)_Character.nGrade;
		int iStar;
		if((int)_Character.nGrade >= 8)
			iStar = ((int)_Character.nGrade) % 5;
		else
			iStar = iJP;
		
		// Entries beyond the count are hidden and null entries are skipped, so extra array slots
		// are harmless.
		if(bigStarTexture != null)
		{
			for (int i = 0 ; i < bigStarTexture.Length; ++i)
			{
				if(bigStarTexture[i] == null) continue;
				
				if (i < bigStarCount)
				{
					NGUITools.SetActive(bigStarTexture[i].gameObject, true);
				}
				else
				{
					NGUITools.SetActive(bigStarTexture[i].gameObject, false);
				}
			}
		}
		
		if(starTexture != null)
		{
			for(int i = 0 ; i < starTexture.Length ; ++i)
			{
				if(starTexture[i] == null) continue;
				
				if (i < iStar)
				{
					NGUITools.SetActive(starTexture[i].gameObject, true);
				}
				else
				{
					NGUITools.SetActive(starTexture[i].gameObject, false);
				}
			}
		}
		
		// Repositions after the stars are toggled so the grid closes gaps left by hidden stars.
		if( starGrid != null )
			starGrid.Reposition();
		
		// The model is only created in LoadPlayerCallback, which is why OnClickSkill below checks
		// m_player before playing an animation.
		InitPlayer();
		
		biographyDescLabel.text = DataManager.TEXT(m_stCharacter.strKey + " Biography");
		
		InitSkillIcon();
		
		//show skill info
		OnClickSkill(skillButton[0].gameObject);
	}

	/// <summary>
	/// Pins the model to the same local position every frame, so only rotation can change.
	/// </summary>
	void Update() 
	{
		if (m_player) m_player.transform.localPosition = new Vector3(-900f, 100f, 0f);
	}
	
	/// <summary>
	/// Does nothing when the loaded prefab is null; otherwise it creates the model and then the
	/// detail-info child for it.
	/// </summary>
	public void LoadPlayerCallback(GameObject a_player, string a_kResourceName, string a_kCharName, GameObject kEquipWeapon, int nBehavior) 
	{
		if (a_player != null)
		{
			// Immediately instantiate player
			GameObject playerObject = (GameObject)Instantiate(a_player, Vector3.zero, Quaternion.identity);	
			m_player = playerObject.AddComponent<Player>();
			
			if(m_player)
			{
				m_player.name = a_kResourceName;
				m_player.strCharKey = a_kResourceName;
				m_player.m_stCharacter = m_stCharacter;
				
				// Parented under heroesPanel at a fixed offset and turned 168 degrees about Y.
				m_player.transform.parent = heroesPanel.transform;
				m_player.transform.localPosition = new Vector3(-900f, 100f, 0f);
				m_player.transform.localRotation = Quaternion.Euler(new Vector3(0f, 168f, 0f));
				
				// The "Player" tag and the capsule collider are what the raycast in OnMouse1Down
				// tests for to start rotation.
				m_player.transform.tag = "Player";
				
				CapsuleCollider box = playerObject.AddComponent<CapsuleCollider>();
				box.center = new Vector3(0f, 2f, 0f);
				box.radius = 0.8f;
				box.height = 3.8f;
				
				m_player.Init(true);
				
				// InitPlayer passes 0, which selects the stand pose; any other value plays the
				// attack delay state.
				if (nBehavior == 0)
					m_player.anim[0].Play(Attacker.STATE_NAME_STAND);
				else
					m_player.anim[0].Play(Attacker.ATTACK04_DELAY);
			}
			
			NGUIInvenCharInfo detailInfo = NGUITools.AddChild(uiCharDetailInfoPlace.gameObject, charDetailInfoPrefab).GetComponent<NGUIInvenCharInfo>();
			detailInfo.SetCharDetailInfo(m_player);
			detailInfo.SetHeroesInfoMode();
			detailInfo.SetDepth(heroesInfoPanel.depth + 10);
		}
	}
	
	void InitPlayer()
	{
		// A key K with grade 5 gives "Mob/K/K_parts_05"; D2 pads the grade to two digits.
		string kResourceName = string.Format("Mob/{0}/{0}_{1}{2:D2}",
			m_stCharacter.strKey,
			"parts_", 
			(int)m_stCharacter.nGrade);
		
		DataManager.DebugLog("Player::Init() strResourceName : " + kResourceName);
		MainController.dataMgr.LoadMob(kResourceName, m_stCharacter.strKey, string.Empty, null, 0, LoadPlayerCallback);
	}
	
	public void EnablePlayer(bool _bEnable)
	{
		// Toggles both cameras together with the model, and the model only when it has been
		// created.
		nameCam.gameObject.SetActive(_bEnable);
		heroesCamera.gameObject.SetActive(_bEnable);
		if (m_player) m_player.gameObject.SetActive(_bEnable);
	}
	
	void InitSkillIcon()
	{
		// Buttons 0 to 2 show default skills 0 to 2; any further button keeps skill number 0. A
		// button whose skill lookup fails is hidden.
		for(int i=0; i<skillButton.Length; ++i)
		{
			int nSkillNumber = 0;
			if(i==0) nSkillNumber = (int)m_stCharacterBasic.nDefaultSkill[0];
			else if(i==1) nSkillNumber = (int)m_stCharacterBasic.nDefaultSkill[1];
			else if(i==2) nSkillNumber = (int)m_stCharacterBasic.nDefaultSkill[2];
			
			stSkillData skillData;
        	if (DataManager.GetSkillData(nSkillNumber, out skillData))
			{
				NGUITools.SetActive(skillButton[i].gameObject, true);
				
				string skillImageKey = skillData.strIcon;
				
				skillTexture[i].mainTexture = MainController.dataMgr.LoadSkillImages(skillImageKey);
			}
			else
			{
				NGUITools.SetActive(skillButton[i].gameObject, false);
			}
		}
		
		skillButtonGrid.Reposition();
	}
	
	public void OnClickSkill(GameObject skillButton)
	{
		// The clicked object is compared with the first three buttons; any other object returns
		// before anything changes.
		int skillIndex = -1;
		if( skillButton == this.skillButton[0].gameObject )
			skillIndex = 0;
		else if( skillButton == this.skillButton[1].gameObject )
			skillIndex = 1;
		else if( skillButton == this.skillButton[2].gameObject )
			skillIndex = 2;
		
		if( skillIndex < 0 )
			return;
		
		int nSkillNumber = 0;
		if(skillIndex == 0) nSkillNumber = (int)m_stCharacterBasic.nDefaultSkill[0];
		else if(skillIndex == 1) nSkillNumber = (int)m_stCharacterBasic.nDefaultSkill[1];
		else if(skillIndex == 2) nSkillNumber = (int)m_stCharacterBasic.nDefaultSkill[2];
		
		// The special frame shows only for the third skill and is set even when the skill lookup
		// below fails.
		if(skillIndex == 2)
		{
			NGUITools.SetActive(specialFrame.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(specialFrame.gameObject, false);
		}

		stSkillData skillData;
        // On a failed lookup the glow, labels and animation are left as they were.
        if (DataManager.GetSkillData(nSkillNumber, out skillData) == false)
            return;

        for (int i = 0; i < this.skillButton.Length; i++)
        {
            if (i == skillIndex)
            {
                NGUITools.SetActive(skillGlowTexture[i].gameObject, true);
            } else
            {
                NGUITools.SetActive(skillGlowTexture[i].gameObject, false);
            }
        }
		
		skillNameLabel.text = DataManager.TEXT(skillData.strSkillNameKey);		
		skillDescLabel.text = DataManager.GetSkillDescString(skillData.strSkillDescKey);
		
		// The animator state is found by hashing "Base Layer." plus the skill's animation name.
		int iID = Animator.StringToHash("Base Layer." + skillData.strAnimation);
		if (m_player) m_player.anim[0].Play(iID);
	}
	
	#region onClick
	public void OnClickUpgrade(GameObject target)
	{
		// Sends the character to a CreateHeroesUpgradePanel handler higher in the hierarchy.
		SendMessageUpwards("CreateHeroesUpgradePanel", m_stCharacter);
	}	
	
	public void OnClickClose(GameObject target)
	{
		if(onClickClose != null)
		{
			onClickClose.Invoke();
		}
		else
		{
			SendMessageUpwards("OnClickHeroesInfoClose");
		}
	}

	/// <summary>
	/// Touch input is routed to the mouse handlers so both inputs behave the same.
	/// </summary>
	void OnTouchDown(Touch touch)
	{
		OnMouse1Down(touch.position);
	}
	
	void OnTouchUp(Touch touch)
	{
		OnMouse1Up(touch.position);
	}
	
	/// <summary>
	/// True from a press that hits the model until the next release.
	/// </summary>
	protected bool m_bAdjutantRotateMode = false;
	
	void OnMouse1Down(Vector2 position)
	{
		if (heroesCamera == null)
			return;
		
		// Casts from heroesCamera at the screen point; only a collider tagged "Player" starts
		// rotation.
		Ray ray = heroesCamera.ScreenPointToRay(new Vector3(position.x, position.y ,0));
		
		Debug.DrawRay(ray.origin, ray.direction);
		
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit))
		{
			if(hit.collider.CompareTag("Player"))
			{
				m_bAdjutantRotateMode = true;
				
				DataManager.DebugLog("adjutant hit!");
			}
		}
	}
	
	void OnMouse1Up(Vector2 position)
	{
		m_bAdjutantRotateMode = false;
	}
	
	void OnDragging(TouchEventHandler.DragInfo dragInfo)
	{
		if (m_bAdjutantRotateMode == true)
		{
			// A drag with delta.x of 10 turns the model -10 degrees about its Y axis.
			m_player.gameObject.transform.Rotate(0.0f, dragInfo.delta.x * -1f, 0.0f);
		}
	}
	#endregion
}
