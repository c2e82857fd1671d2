/*
 * Sets up and refreshes the battle scene: background music chosen by episode and boss state, water
 * and terrain detail by quality setting, the skill buttons and their cool-time state, the PVP HUD,
 * the player and adjutants, and the mob array. InitGameButtons builds the m_Windows lookup arrays
 * that UpdateSkillUI, UpdateGameButtons and InitSkillCoolTimeReturnFX index into, so it has to run
 * before them. InitMob sizes m_Mobs and resets m_iAllowIndex before GenerateMob fills it, and it
 * keeps 40 spare slots at the end for GetEmptySummonIndex. InitAdjutant passes
 * LoadAdjutantMeshCallback to DataManager's mob loader; that callback builds the adjutant and then
 * calls the caller's callback, such as LoadAdjCallback, which stores it and recomputes the gold
 * and experience bonuses. The static weather flags are shared by every instance, and InitFX reads
 * the rain flag once to pick its effect.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class GamePlayScene : UIController
{
  /// <summary>The boss and last-boss music keys of the stage.</summary>
  protected string m_strStageBossBGMKey { get { return BOSS_BGM; } }

  /// <summary>
  /// PlayBossBGM plays this key instead of the boss key only when the current stage is the last
  /// entry of its episode's stage list and the boss is out.
  /// </summary>
  protected string m_strStageLastBossBGMKey { get { return LAST_BOSS_BGM; } }

  /// <summary>1 while the stage's boss is out.</summary>
  protected int m_bBoss { get { return isBossAppeared ? 1 : 0; } }

  /// <summary>When the PVP battle clock started (0: not yet).</summary>
  protected float m_fPVPStartTime;

  /// <summary>How long a real-time PVP battle lasts, in seconds (three minutes; the number is not in the code).</summary>
  protected const float PVP_PLAY_TIME = 180f;

  /// <summary>The real-time PVP battle, which ends the battle when its time is over.</summary>
  protected PVPRealTime m_PVPResultController { get { return pvpRealTime; } }

  /// <summary>The HP labels of the two PVP players.</summary>
  protected UILabel m_PVPHPText01 { get { return player01HpLabel; } set { player01HpLabel = value; } }

  /// <summary>
  /// Either label may be null; UpdatePVPHP checks before writing the "HP / max" text, but it always
  /// writes the HP bars.
  /// </summary>
  protected UILabel m_PVPHPText02 { get { return player02HpLabel; } set { player02HpLabel = value; } }

  /// <summary>Weather of the wave being played, set by MobWave from the wave table.</summary>
  public static bool m_bRaining;

  /// <summary>
  /// Static like m_bRaining, so both values are shared by every GamePlayScene instance and outlive
  /// any one scene object.
  /// </summary>
  public static bool m_bSnowing;

  /// <summary>
  /// Static read-only view of m_bRaining for callers that have no scene instance.
  /// </summary>
  public static bool bIsRain { get { return m_bRaining; } }

  /// <summary>
  /// Instance wrapper over the same static flag; InitFX uses it to choose the rain spray over the
  /// dust effect.
  /// </summary>
  protected bool IsRainField()
  {
    return m_bRaining;
  }

  /// <summary>The joystick, hidden while the PVP result shows.</summary>
  protected UIJoystickScript m_GameController { get { return joystick; } }

  /// <summary>True once every mob of the stage's groups has been generated.</summary>
  protected bool m_bAllGenerateMob;

  /// <summary>Per skill slot: the cool time left.</summary>
  protected float[] m_fSkillCool = new float[5];

  /// <summary>The block centre and whether it is set.</summary>
  protected Vector3 m_ptBlockCenter;

  /// <summary>
  /// m_ptBlockCenter only has meaning while this is true: SetBlockCenter sets both, but
  /// ClearBlockCenter resets only the flag and leaves the old point in place.
  /// </summary>
  protected bool m_bBlockCenter;

  /// <summary>The dust or rain spray effect of the stage.</summary>
  protected FXScript m_fxDust;

  /// <summary>The two PVP players' names.</summary>
  protected string m_strPlayer01Name = string.Empty;

  /// <summary>
  /// Empty until UpdatePVPName runs; while a name is empty, UpdatePVPHP with bFaceInit fills that
  /// side's name label from a text key taken from the character, mob or adjutant data.
  /// </summary>
  protected string m_strPlayer02Name = string.Empty;

  /// <summary>How many mob indices the mob groups so far have taken.</summary>
  protected int m_iAllowIndex;

  protected CartTrigger m_tCartTrigger { get { return cartTrigger; } set { cartTrigger = value; } }

  /// <summary>The character's gold and experience bonuses (flat, and as a multiplier).</summary>
  protected float m_fGoldUp;

  /// <summary>
  /// Starts at 1 so gold is unscaled until InitPlayer or CalcGoldUpExpUp sets the rate.
  /// </summary>
  protected float m_fGoldUpRate = 1f;

  /// <summary>
  /// Flat experience bonus: taken from the character in InitPlayer and, in the main episode,
  /// recomputed with the adjutants' bonuses added by CalcGoldUpExpUp.
  /// </summary>
  protected float m_fExpUp;

  /// <summary>
  /// Multiplier built as 1 plus the summed rate effects times RATE_DENOM; it stays 1 when no rate
  /// effect is present.
  /// </summary>
  protected float m_fExpUpRate = 1f;

  /// <summary>Effect rates are stored in hundredths of a percent.</summary>
  protected const float RATE_DENOM = 0.0001f;

  /// <summary>Per skill button: whether its cool-time-end effect is pending, and when silence started.</summary>
  protected bool[] m_bFXSkillCool = new bool[5];

  /// <summary>
  /// Zeroed by InitSkillCool; StartSlientCool stamps every slot with the same
  /// MainController.curTime.
  /// </summary>
  protected float[] m_fSlientCool = new float[5];

  /// <summary>
  /// Sized by InitMob; the front holds mob-group mobs, and GetEmptySummonIndex searches only the
  /// last 40 slots for a free entry.
  /// </summary>
  protected Enemy[] m_Mobs { get { return enemies; } set { enemies = value; } }
  /// <summary>
  /// InitPlayer writes this per episode before placing the player; in the main, daily, dominion and
  /// tutorial episodes it changes only when the stage's nIndex is above zero, so otherwise the
  /// earlier value is kept.
  /// </summary>
  protected Vector3 m_ptStartPosition { get { return startPosition; } set { startPosition = value; } }

  /// <summary>
  /// Picks the track by episode: fixed names for tutorial, PVP and corps war, otherwise
  /// "Episode&lt;n&gt;_BGM" from the selected episode number, e.g. 3 gives "Episode3_BGM". Each
  /// branch compares the "BGM/" path with the current file, so a track that is already playing is
  /// not restarted.
  /// </summary>
  private void PlayBGM()
  {
    if (m_nEpisode == (int)Episode_Type.EPISODE_TUTORIAL)
    {
      string strBGMName = "Episode4_BGM";
      string strBGMPath = "BGM/" + strBGMName;

      if (MainController.soundMgr.IsPlayingBGM() == false || MainController.soundMgr.GetBGMFileName() != strBGMPath)
      {
        // The tutorial plays the episode-4 track at volume 1f; only the default branch below uses
        // 0.5f.
        MainController.soundMgr.PlayBGMInResource(strBGMName, true, 1f);
      }
    }
    else if (m_nEpisode == (int)Episode_Type.EPISODE_PVP)
    {
      string strBGMName = "PVP_BGM";
      string strBGMPath = "BGM/" + strBGMName;

      if (MainController.soundMgr.IsPlayingBGM() == false || MainController.soundMgr.GetBGMFileName() != strBGMPath)
      {
        MainController.soundMgr.PlayBGMInResource(strBGMName, true, 1f);
      }
    }
    else if (m_nEpisode == (int)Episode_Type.EPISODE_CORPSWAR)
    {
      string strBGMName = "CorpsWarBattle_BGM";
      string strBGMPath = "BGM/" + strBGMName;

      if (MainController.soundMgr.IsPlayingBGM() == false || MainController.soundMgr.GetBGMFileName() != strBGMPath)
      {
        MainController.soundMgr.PlayBGMInResource(strBGMName, true, 1f);
      }
    }
    else
    {
      // Built from DataManager.m_nSelectedEpisode, not from m_nEpisode.
      string strBGMName = "Episode" + DataManager.m_nSelectedEpisode + "_BGM";
      string strBGMPath = "BGM/" + strBGMName;

      if (MainController.soundMgr.IsPlayingBGM() == false || MainController.soundMgr.GetBGMFileName() != strBGMPath)
      {
        MainController.soundMgr.PlayBGMInResource(strBGMName, true, 0.5f);
      }
    }
  }

  /// <summary>
  /// Same check as the PVP branch of PlayBGM, but it can be called from outside whatever m_nEpisode
  /// is.
  /// </summary>
  public void PlayPVPBGM()
  {
    string strBGMName = "PVP_BGM";
    string strBGMPath = "BGM/" + strBGMName;

    if (MainController.soundMgr.IsPlayingBGM() == false || MainController.soundMgr.GetBGMFileName() != strBGMPath)
    {
      MainController.soundMgr.PlayBGMInResource(strBGMName, true, 1f);
    }
  }

  /// <summary>
  /// Plays the stage boss track, or the last-boss track when the boss of the final stage in the
  /// episode's stage list is out.
  /// </summary>
  private void PlayBossBGM()
  {
    string bgmName = m_strStageBossBGMKey;

    // The current file name is compared with the plain boss key as given. When nothing is playing
    // or the names differ, the stage list is looked up to choose between the boss key and the
    // last-boss key.
    if (MainController.soundMgr.IsPlayingBGM() == false || MainController.soundMgr.GetBGMFileName() != bgmName)
    {
      stEpisode episode;
      // The stage-list index is one past SelectMapScene.EnableMapIndex; e.g. EnableMapIndex 0
      // looks up list 1.
      int nStageListIndex = SelectMapScene.EnableMapIndex + 1;

      if (DataManager.GetEpisode(DataManager.CurrentCharacterData.strNation, DataManager.m_nLastStageType, nStageListIndex, out episode) == true)
      {
        // The last entry of the list counts as the final stage. It matches only when both its
        // nIndex and its stage equal stageInfo's values while m_bBoss is 1.
        int nLastIndex = episode.stageList.Count - 1;
        stStage stage = (stStage)episode.stageList[nLastIndex];

        if (stage.nIndex == stageInfo.index &&
            stage.stage == stageInfo.stage && m_bBoss == 1)
        {
          // 라스트 스테이지일 경우
          bgmName = m_strStageLastBossBGMKey;
        }
      }

      // NOTE : 보스 BGM 의 경우 조각남을 제거하기 위해서는 0.5f로 줄여야 함
      MainController.soundMgr.PlayBGMInResource(bgmName, true, 0.5f);
    }
  }

  /// <summary>
  /// Caches every WaterSimple under this scene in waters. On low quality, each one is taken off its
  /// high-quality path and its renderer gets a flat material loaded from Resources.
  /// </summary>
  private void SetWaterShader()
  {
    waters = GetComponentsInChildren<WaterSimple>();
    if (MainController.bHighQuality == false)
    {
      for (int i = 0; i < waters.Length; ++i)
      {
        waters[i].bHighQuality = false;

        // The "as Material" cast gives null instead of throwing if the loaded asset is not a
        // Material.
        waters[i].gameObject.GetComponent<Renderer>().material = Resources.Load("Images/Common/BarBlue", typeof(Material)) as Material;
      }
    }
  }

  /// <summary>
  /// In high quality the base map, detail and tree distances are set to 50, 48 and 2000. In low
  /// quality all three are 0, so Unity draws the base map at every distance and shows no detail
  /// objects or trees.
  /// </summary>
  private void SetTerrains()
  {
    for (int i = 0; i < m_Terrains.Length; i++)
    {
      if (MainController.bHighQuality == true)
      {
        m_Terrains[i].basemapDistance = 50.0f;
        m_Terrains[i].detailObjectDistance = 48.0f;
        m_Terrains[i].treeDistance = 2000.0f;
      }
      else
      {
        m_Terrains[i].basemapDistance = 0f;
        m_Terrains[i].detailObjectDistance = 0f;
        m_Terrains[i].treeDistance = 0f;
      }
    }
  }

  /// <summary>
  /// Only the listed episodes get a face; others, such as PVP and corps war, leave CharFace as it
  /// is. An unknown job logs a warning and changes nothing.
  /// </summary>
  public void SetFaceTexture(string strJob)
  {
    if (m_nEpisode == (int)Episode_Type.EPISODE_MAIN ||
        m_nEpisode == (int)Episode_Type.EPISODE_HERO ||
        m_nEpisode == (int)Episode_Type.EPISODE_LIMITED ||
        m_nEpisode == (int)Episode_Type.EPISODE_RUSSIANROULETTE ||
        m_nEpisode == (int)Episode_Type.EPISODE_DAILY ||
        m_nEpisode == (int)Episode_Type.EPISODE_DOMINION ||
        m_nEpisode == (int)Episode_Type.EPISODE_POINT_DOMINION ||
        m_nEpisode == (int)Episode_Type.EPISODE_TUTORIAL)
    {
      stCharacterBasic char_basic;

      //캐릭터(직업) 베이직 정보 불러오기
      if (DataManager.GetBasicCharacter(strJob, out char_basic) == false)
      {
        DataManager.DebugLogWarning("CharacterBasic not founds. = " + strJob);
        return;
      }

      //캐릭터 알파테스트
      stFaceAlpha faceAlpha;
      DataManager.GetFaceAlphaData(char_basic.strIcon, out faceAlpha);

      // Works on a copy of the window's current material so the original is not altered. The copy
      // gets the face texture, the alpha mask texture and the mask index, and then replaces the
      // material.
      Material tempMt = new Material(m_Windows.CharFace.material);
      tempMt.SetTexture("_MainTex", (Texture2D)MainController.dataMgr.LoadFaceImages(faceAlpha.m_strFaceImage));
      tempMt.SetTexture("_AlphaMaskTex1", (Texture2D)MainController.dataMgr.LoadFaceImages(faceAlpha.m_strAlphaImage));
      tempMt.SetFloat("_AlphaIndex", faceAlpha.m_nAlphaIndex);

      m_Windows.CharFace.material = tempMt;
    }
  }

  /// <summary>
  /// A start time of 0 means the clock has not started, so the label is not touched. Remaining
  /// seconds are floored: with a start of 10 and curTime 100.4, 180 - 90.4 = 89.6 shows 89.
  /// </summary>
  public void UpdatePVPTimer()
  {
    if (m_fPVPStartTime == 0)
    {
      return;
    }

    int remainTime = Mathf.FloorToInt(PVP_PLAY_TIME - (MainController.curTime - m_fPVPStartTime));
    // Clamped so the label stops at 0 once PVP_PLAY_TIME has passed.
    if (remainTime < 0f)
    {
      remainTime = 0;
    }

    m_Windows.PVPTimer.text = remainTime.ToString();

    // TimeOver is called only when the count is 0 and the controller already reports
    // m_bIsFinished. Every later call that meets both conditions calls it again.
    if (remainTime == 0 && m_PVPResultController.m_bIsFinished == true)
    {
      m_PVPResultController.TimeOver();
    }
  }

  /// <summary>
  /// Counts index straight into the slot arrays, so no count may exceed the length of its array.
  /// The first loop also needs PVPPlayer02Sub, PVPTimeInfo and PVPPlayerInfo to be at least as long
  /// as PVPPlayer01Sub.
  /// </summary>
  public void UpdatePVPSubPlayerCount(int nPlayer_1_Count, int nPlayer_1_SubCount, int nPlayer_2_Count, int nPlayer_2_SubCount)
  {
    // NOTE : 시간이나 파티원이 없을 수도 있기 때문에 slot 모두 꺼주고 설정된 부분만 켠다.
    for (int i = 0; i < m_Windows.PVPPlayer01Sub.Length; ++i)
    {
      NGUITools.SetActive(m_Windows.PVPPlayer01Sub[i].gameObject, false);
      NGUITools.SetActive(m_Windows.PVPPlayer02Sub[i].gameObject, false);

      if (m_Windows.PVPTimeInfo[i] != null)
      {
        NGUITools.SetActive(m_Windows.PVPTimeInfo[i].gameObject, true);
      }
      if (m_Windows.PVPPlayerInfo[i] != null)
      {
        NGUITools.SetActive(m_Windows.PVPPlayerInfo[i].gameObject, true);
      }
    }

    // Player counts turn slots back on from index 0: nPlayer_1_Count 2 shows PVPPlayer01Sub[0] and
    // [1].
    for (int i = 0; i < nPlayer_1_Count; ++i)
    {
      NGUITools.SetActive(m_Windows.PVPPlayer01Sub[i].gameObject, true);
    }

    for (int i = 0; i < nPlayer_2_Count; ++i)
    {
      NGUITools.SetActive(m_Windows.PVPPlayer02Sub[i].gameObject, true);
    }

    // Sub counts hide the markers that the first loop turned on, again from index 0.
    // nPlayer_1_SubCount hides PVPTimeInfo entries and nPlayer_2_SubCount hides PVPPlayerInfo
    // entries.
    for (int i = 0; i < nPlayer_1_SubCount; ++i)
    {
      if (m_Windows.PVPTimeInfo[i] != null)
      {
        NGUITools.SetActive(m_Windows.PVPTimeInfo[i].gameObject, false);
      }
    }

    for (int i = 0; i < nPlayer_2_SubCount; ++i)
    {
      if (m_Windows.PVPPlayerInfo[i] != null)
      {
        NGUITools.SetActive(m_Windows.PVPPlayerInfo[i].gameObject, false);
      }
    }
  }

  /// <summary>
  /// Stored names also keep UpdatePVPHP from writing table names into the labels, because it writes
  /// a name only while the stored one is empty.
  /// </summary>
  public void UpdatePVPName(string strPlayer1, string strPlayer2)
  {
    m_strPlayer01Name = strPlayer1;
    m_strPlayer02Name = strPlayer2;

    m_Windows.PVPPlayer01Name.text = strPlayer1;
    m_Windows.PVPPlayer02Name.text = strPlayer2;
  }

  /// <summary>
  /// Each side is skipped when its Human is null. With bFaceInit, the face and name depend on the
  /// runtime type. A Player uses its character's basic table entry with the player face material.
  /// An Enemy uses its mob data and an Adjutant uses its job fields, both with the adjutant face
  /// material. The HP bars are set on every call.
  /// </summary>
  public void UpdatePVPHP(Human player1, Human player2, bool bFaceInit = false)
  {
    stCharacterBasic char_basic;

    if (player1 != null)
    {
      if (bFaceInit == true)
      {
        string faceImage = string.Empty;
        string nameText = string.Empty;
        Material material = null;

        if (player1 is Player)
        {
          Player chr = player1 as Player;

          if (chr != null)
          {
            //캐릭터(직업) 베이직 정보 불러오기
            if (DataManager.GetBasicCharacter(chr.m_CurrentCharacter.strKey, out char_basic) == false)
            {
              DataManager.DebugLogWarning("CharacterBasic not founds. = " + chr.m_CurrentCharacter.strKey);
              // A missing character entry returns from the whole method, so this call skips
              // player1's HP bar and all of player2.
              return;
            }

            faceImage = char_basic.strIcon;
            nameText = char_basic.strNickName;
            material = m_Windows.playerFaceMaterial;
          }
        }
        else if (player1 is Enemy)
        {
          Enemy obj = player1 as Enemy;

          if (obj != null)
          {
            faceImage = obj.GetMobData().illustration;
            nameText = obj.GetMobData().nameCode;
            material = m_Windows.adjutantFaceMaterial;
          }
        }
        else if (player1 is Adjutant)
        {
          Adjutant obj = player1 as Adjutant;

          if (obj != null)
          {
            faceImage = obj.m_Adjutant.jobFace;
            nameText = obj.m_Adjutant.jobKname;
            material = m_Windows.adjutantFaceMaterial;
          }
        }

        // Any other Human subtype leaves faceImage empty, so the face and name stay unchanged
        // while the HP is still updated.
        if (string.IsNullOrEmpty(faceImage) == false)
        {
          //캐릭터 알파테스트
          stFaceAlpha faceAlpha;
          DataManager.GetFaceAlphaData(faceImage, out faceAlpha);

          Material tempMt = new Material(material);
          tempMt.SetTexture("_MainTex", (Texture2D)MainController.dataMgr.LoadFaceImages(faceAlpha.m_strFaceImage));
          tempMt.SetTexture("_AlphaMaskTex1", (Texture2D)MainController.dataMgr.LoadFaceImages(faceAlpha.m_strAlphaImage));
          tempMt.SetFloat("_AlphaIndex", faceAlpha.m_nAlphaIndex);

          m_Windows.PVPPlayer01CharFace.material = tempMt;

          if (string.IsNullOrEmpty(m_strPlayer01Name) == true)
          {
            m_Windows.PVPPlayer01Name.text = DataManager.TEXT(nameText);
          }
        }
      }

      // The bar value is HP as a fraction, e.g. 750 of 1000 gives 0.75. The casts make this a
      // float division.
      m_Windows.PVPPlayer01HP.value = (float)player1.GetHP() / (float)player1.nMaxHP;

      if (m_PVPHPText01 != null)
      {
        m_PVPHPText01.text = string.Format("{0} / {1}", player1.GetHP(), player1.nMaxHP);
      }
    }

    if (player2 != null)
    {
      if (bFaceInit == true)
      {
        string faceImage = string.Empty;
        string nameText = string.Empty;
        Material material = null;

        if (player2 is Player)
        {
          Player chr = player2 as Player;

          if (chr != null)
          {
            //캐릭터(직업) 베이직 정보 불러오기
            if (DataManager.GetBasicCharacter(chr.m_CurrentCharacter.strKey, out char_basic) == false)
            {
              DataManager.DebugLogWarning("CharacterBasic not founds. = " + chr.m_CurrentCharacter.strKey);
              // As for player1, a missing entry ends the call before player2's HP bar is set.
              return;
            }

            faceImage = char_basic.strIcon;
            nameText = char_basic.strNickName;
            material = m_Windows.playerFaceMaterial;
          }
        }
        else if (player2 is Enemy)
        {
          Enemy obj = player2 as Enemy;

          if (obj != null)
          {
            faceImage = obj.GetMobData().illustration;
            nameText = obj.GetMobData().nameCode;
            material = m_Windows.adjutantFaceMaterial;
          }
        }
        else if (player2 is Adjutant)
        {
          Adjutant obj = player2 as Adjutant;

          if (obj != null)
          {
            faceImage = obj.m_Adjutant.jobFace;
            nameText = obj.m_Adjutant.jobKname;
            material = m_Windows.adjutantFaceMaterial;
          }
        }

        if (string.IsNullOrEmpty(faceImage) == false)
        {
          //캐릭터 알파테스트
          stFaceAlpha faceAlpha;
          DataManager.GetFaceAlphaData(faceImage, out faceAlpha);

          Material tempMt = new Material(material);
          tempMt.SetTexture("_MainTex", (Texture2D)MainController.dataMgr.LoadFaceImages(faceAlpha.m_strFaceImage));
          tempMt.SetTexture("_AlphaMaskTex1", (Texture2D)MainController.dataMgr.LoadFaceImages(faceAlpha.m_strAlphaImage));
          tempMt.SetFloat("_AlphaIndex", faceAlpha.m_nAlphaIndex);

          m_Windows.PVPPlayer02CharFace.material = tempMt;

          if (string.IsNullOrEmpty(m_strPlayer02Name) == true)
          {
            m_Windows.PVPPlayer02Name.text = DataManager.TEXT(nameText);
          }
        }
      }

      m_Windows.PVPPlayer02HP.value = (float)player2.GetHP() / (float)player2.nMaxHP;

      if (m_PVPHPText02 != null)
      {
        m_PVPHPText02.text = string.Format("{0} / {1}", player2.GetHP(), player2.nMaxHP);
      }
    }
  }

  /// <summary>
  /// Reads the weather flag only once here, so it must run after the wave's weather is set. A later
  /// change to m_bRaining does not swap the loaded effect.
  /// </summary>
  protected void InitFX()
  {
    if (IsRainField() == true)
    {
      m_fxDust = MainController.dataMgr.LoadFX("common_fxrain_spray");
    }
    else
    {
      m_fxDust = MainController.dataMgr.LoadFX("common_fxdust");
    }
  }

  /// <summary>
  /// Looks up adjutant and skill widgets by fixed child and object names, so every named object
  /// must exist before this runs. The per-slot arrays it allocates are the ones the skill and
  /// button update methods index.
  /// </summary>
  protected void InitGameButtons()
  {
    m_Windows.AdjutantFace = new UITexture[m_Windows.AdjutantContainer.Length];
    m_Windows.AdjutantHP = new UIProgressBar[m_Windows.AdjutantContainer.Length];
    m_Windows.AdjutantLvLabel = new UILabel[m_Windows.AdjutantContainer.Length];
    for (int i = 0; i < m_Windows.AdjutantContainer.Length; ++i)
    {
      //부장이 장착된 모습 보기
      m_Windows.AdjutantFace[i] = m_Windows.AdjutantContainer[i].transform.Find("UIAdjutantContainer").Find("TextureCharBG").Find("TextureAdjutantFace").GetComponent<UITexture>();
      // Each adjutant container is expected to hold "ProgressAdjutantHP" and "LvLabel" directly
      // under it.
      m_Windows.AdjutantHP[i] = m_Windows.AdjutantContainer[i].transform.Find("ProgressAdjutantHP").GetComponent<UIProgressBar>();
      m_Windows.AdjutantLvLabel[i] = m_Windows.AdjutantContainer[i].transform.Find("LvLabel").GetComponent<UILabel>();
      // Cleared so no level shows until one is written.
      m_Windows.AdjutantLvLabel[i].text = string.Empty;
    }

    m_GameController.HideJoystick(true);

    // 스킬 버튼
    m_Windows.ButtonCommonAttack = GameObject.Find("ButtonCommonAttack").GetComponent<UITexture>();
    m_Windows.ButtonDefence = GameObject.Find("ButtonDefence").GetComponent<UITexture>();
    m_Windows.ButtonDefencePVP = GameObject.Find("ButtonDefencePVP").GetComponent<UITexture>();

    int nLength = m_Windows.SkillButtonContainer.Length;

    // With no skill containers, the skill arrays stay unallocated, and UpdateSkillUI, the
    // cool-time effect refresh and the label texts are all skipped.
    if (nLength < 1)
    {
      return;
    }

    m_Windows.ButtonSkill = new UITexture[nLength];
    m_Windows.ButtonSkillGray = new UITexture[nLength];
    m_Windows.ProgressSkillCool = new UIProgressBar[nLength];
    m_Windows.SkillCoolThumb = new UITexture[nLength];
    m_Windows.LabelSkillTime = new UILabel[nLength];
    m_Windows.SkillButtonFXTexture = new UITexture[nLength];
    m_Windows.SkillButtonLockTexture = new UITexture[nLength];

    for (int i = 0; i < nLength; ++i)
    {
      // Names are numbered from 01 with two digits: slot i = 0 looks for "ButtonSkill01",
      // "ButtonSkill01_Greyscale" and so on.
      string strIndex = string.Format("{0:D2}", (i + 1));
      string strButtonSkill = "ButtonSkill" + strIndex;
      string strButtonSkillGray = "ButtonSkill" + strIndex + "_Greyscale";
      string strProgressSkillCool = "ProgressSkillCool" + strIndex;
      string strSkillCoolThumb = "PrgoressSkillThumb" + strIndex;
      string strLabelSkillTime = "LabelSkillTime" + strIndex;
      string strSkillButtonFXTexture = "TextureButtonFX" + strIndex;
      string strSkillButtonLockTexture = "TextureLock" + strIndex;

      GameObject buttonSkill = m_Windows.SkillButtonContainer[i].transform.FindChild(strButtonSkill).gameObject;

      m_Windows.ButtonSkill[i] = buttonSkill.GetComponent<UITexture>();
      m_Windows.ButtonSkillGray[i] = m_Windows.SkillButtonContainer[i].transform.FindChild(strButtonSkillGray).GetComponent<UITexture>();
      m_Windows.ProgressSkillCool[i] = m_Windows.SkillButtonContainer[i].transform.FindChild(strProgressSkillCool).GetComponent<UIProgressBar>();
      m_Windows.SkillCoolThumb[i] = m_Windows.SkillButtonContainer[i].transform.FindChild(strSkillCoolThumb).GetComponent<UITexture>();
      m_Windows.LabelSkillTime[i] = m_Windows.SkillButtonContainer[i].transform.FindChild(strLabelSkillTime).GetComponent<UILabel>();
      m_Windows.SkillButtonFXTexture[i] = m_Windows.SkillButtonContainer[i].transform.FindChild(strSkillButtonFXTexture).GetComponent<UITexture>();
      m_Windows.SkillButtonLockTexture[i] = m_Windows.SkillButtonContainer[i].transform.FindChild(strSkillButtonLockTexture).GetComponent<UITexture>();

      // The mount slot starts hidden; UpdateGameButtons shows it only while the player rides a
      // mount.
      if (i == ((int)SKILL_TYPE.SKILL_TYPE_MOUNT))
        NGUITools.SetActive(m_Windows.SkillButtonContainer[i].gameObject, false);
    }

    // Fills the new buttons from DataManager.m_CurrentCharacter; the player's cool-time refresh
    // that follows happens only if m_MyPlayer already exists.
    UpdateSkillUI(DataManager.m_CurrentCharacter);

    if (m_MyPlayer != null)
    {
      m_MyPlayer.UpdateCoolEF();
    }

    if (m_Windows.LabelContinue != null)
    {
      m_Windows.LabelContinue.text = DataManager.TEXT("Continue");
    }

    if (m_Windows.LabelQuitGame != null)
    {
      m_Windows.LabelQuitGame.text = DataManager.TEXT("Quit Game");
    }
  }

  /// <summary>
  /// Zeroes both the skill cool times and the silence start times for every slot.
  /// </summary>
  public void InitSkillCool()
  {
    for (int i = 0; i < m_fSkillCool.Length; ++i)
    {
      m_fSkillCool[i] = 0f;
    }

    for (int i = 0; i < m_fSlientCool.Length; ++i)
    {
      m_fSlientCool[i] = 0f;
    }
  }

  /// <summary>
  /// Every slot gets the same start time, so silence begins at once on all skill buttons.
  /// </summary>
  public void StartSlientCool()
  {
    for (int i = 0; i < m_fSlientCool.Length; ++i)
    {
      m_fSlientCool[i] = MainController.curTime;
    }
  }

  /// <summary>
  /// For each slot flagged in m_bFXSkillCool, which UpdateSkillUI sets for slots with a known
  /// skill, this attaches a cool-time effect under the skill button. It gives the effect a
  /// FireRenderQueue with queue 5000 and destroys it after one second. ButtonSkill must be at least
  /// as long as m_bFXSkillCool.
  /// </summary>
  public void InitSkillCoolTimeReturnFX()
  {
    for (int i = 0; i < m_bFXSkillCool.Length; ++i)
    {
      if (m_bFXSkillCool[i] == true &&
          m_Windows.ButtonSkill[i] != null)
      {
        GameObject fxObj = MainController.dataMgr.LoadFXObj("ui_fxicon_cooltimedown");
        GameObject skillCoolEffect = NGUITools.AddChild(m_Windows.ButtonSkill[i].gameObject, fxObj);
        FireRenderQueue fireRenderQueue = skillCoolEffect.AddComponent<FireRenderQueue>();

        if (fireRenderQueue != null)
        {
          fireRenderQueue.nQueue = 5000;
        }

        Destroy(skillCoolEffect, 1.0f);
      }
    }
  }

  /// <summary>
  /// Walks five slots and skips any beyond the buttons found by InitGameButtons. The mount slot
  /// takes its skill from the SKILL_TYPE_MOUNT_SKILL_012 entry's skillCode instead of its own nID.
  /// An ID of 0 locks the slot. A known ID sets both icons, unlocks the slot, flags it for the
  /// cool-time effect, and shows the cool bar full with its thumb hidden.
  /// </summary>
  public void UpdateSkillUI(stCharacter CurrentCharacter)
  {
    int nMaxSkill = 5;

    for (int i = 0; i < nMaxSkill; ++i)
    {
      // NOTE : 스킬 버튼이 없을 경우
      if (i >= m_Windows.ButtonSkill.Length)
      {
        continue;
      }

      int nSkillID = CurrentCharacter.Skill[i].nID;

      // NOTE : 마운트 스킬 포지션
      if (i == ((int)SKILL_TYPE.SKILL_TYPE_MOUNT))
      {
        nSkillID = CurrentCharacter.Skill[((int)SKILL_TYPE.SKILL_TYPE_MOUNT_SKILL_012)].skillCode;
      }

      if (nSkillID == 0)
      {
        m_bFXSkillCool[i] = false;
        m_Windows.SkillButtonLockTexture[i].gameObject.SetActive(true);
      }
      else
      {
        stSkillData tempSkillData;

        // If the ID is not in the skill table, the slot's lock, icons and m_bFXSkillCool keep
        // their earlier state.
        if (DataManager.GetSkillData(nSkillID, out tempSkillData) == true)
        {
          if (m_Windows.ButtonSkill[i] != null)
          {
            string skillImage = tempSkillData.strIcon;

            m_Windows.ButtonSkill[i].mainTexture = (Texture2D)MainController.dataMgr.LoadSkillImages(skillImage);
            m_Windows.ButtonSkillGray[i].mainTexture = (Texture2D)MainController.dataMgr.LoadSkillImages(skillImage);
            m_bFXSkillCool[i] = true;

            m_Windows.SkillButtonLockTexture[i].gameObject.SetActive(false);

            // Guards against fewer progress bars than buttons.
            if (i < m_Windows.ProgressSkillCool.Length)
            {
              m_Windows.ProgressSkillCool[i].value = 1f;

              m_Windows.SkillCoolThumb[i].gameObject.SetActive(false);
            }
          }
          else
          {
            m_bFXSkillCool[i] = false;
            m_Windows.SkillButtonLockTexture[i].gameObject.SetActive(true);
          }
        }
      }
    }
  }

  /// <summary>
  /// Swaps the skill bar by mount state. Without a mount, the skill containers are shown, the mount
  /// slot is hidden again and the defence button gets the dodge image. With a mount it is the
  /// reverse, and the defence button gets a mount-skill icon. This needs m_MyPlayer and the arrays
  /// from InitGameButtons.
  /// </summary>
  public void UpdateGameButtons()
  {
    if (m_MyPlayer.myMount == null)
    {
      // 마운트 원래 스킬 슬롯을 켜고 마운트 회피 슬롯을 끈다.
      for (int i = 0; i < m_Windows.ButtonSkill.Length; ++i)
      {
        // This loop also turns on the mount container when it lies within ButtonSkill.Length; the
        // next call hides it again.
        m_Windows.SkillButtonContainer[i].gameObject.SetActive(true);
      }

      NGUITools.SetActive(m_Windows.SkillButtonContainer[((int)SKILL_TYPE.SKILL_TYPE_MOUNT)].gameObject, false);

      if (m_Windows.ButtonDefence != null)
      {
        Texture2D tempTex = Resources.Load<Texture2D>("Images/UI/New/UI_InGame_Dodge_Btn");

        if (tempTex != null)
        {
          m_Windows.ButtonDefence.mainTexture = (Texture2D)tempTex;
        }
      }
    }
    else
    {
      // 마운트 원래 스킬 슬롯을 끄고 회피 슬롯을 켠다.
      for (int i = 0; i < m_Windows.ButtonSkill.Length; ++i)
      {
        m_Windows.SkillButtonContainer[i].gameObject.SetActive(false);
      }

      NGUITools.SetActive(m_Windows.SkillButtonContainer[((int)SKILL_TYPE.SKILL_TYPE_MOUNT)].gameObject, true);

      if (m_Windows.ButtonDefence != null)
      {
        Texture2D tempTex = MainController.dataMgr.LoadSkillImages("Icon_Mountskill_03");

        if (tempTex != null)
        {
          m_Windows.ButtonDefence.mainTexture = (Texture2D)tempTex;
        }
      }
    }
  }

  /// <summary>
  /// Builds the mesh path from the character key and grade: for key "K" and grade 3 it gives
  /// "MobPC/K/K_parts_03", or "Mob/Enemy/Tutorial/K_parts_03" in the tutorial. The mesh is
  /// instantiated at the origin with a Player added, then placed, parented to the scene and filled
  /// with character data. Last, the bonus effects are read.
  /// </summary>
  public void InitPlayer(stCharacter CurrentCharacter, out Player player, int nType = 0)
  {
    string strMeshName = string.Empty;
    string strPrefix = "Mob";

    if (m_nEpisode == (int)Episode_Type.EPISODE_TUTORIAL)
    {

      // MOD : 튜토리얼 메쉬 변경.
      strMeshName = strPrefix + string.Format("/Enemy/Tutorial/{0}_{1}{2:D2}", CurrentCharacter.strKey, "parts_", CurrentCharacter.nGrade);
    }
    else
    {
      strPrefix = "MobPC";
      strMeshName = strPrefix + string.Format("/{0}/{0}_{1}{2:D2}", CurrentCharacter.strKey, "parts_", CurrentCharacter.nGrade);
    }

    DataManager.DebugLog("Player::Init() strResourceName : " + strMeshName);

    GameObject playerMesh = MainController.dataMgr.LoadMobPC(strMeshName);

    if (playerMesh == null)
    {
      DataManager.DebugLogError(strMeshName + " not founds.");
    }

    GameObject obj = Instantiate(playerMesh, Vector3.zero, Quaternion.identity) as GameObject;
    player = obj.AddComponent<Player>();
    player.name = "MyPlayer";
    player.strCharKey = CurrentCharacter.strKey;
    // 주의: 튜토리얼의 경우만 Human에 할당된 HumanControlType을 무시한다.(튜토리얼은 출현하는 몹들이 전부 Player 타입이기 때문이다.)
    if (m_nEpisode == (int)Episode_Type.EPISODE_TUTORIAL)
    {
      // Tutorial players always get the tutorial-enemy control type, whatever nType says.
      player.nHumanControlType = (int)HUMAN_TYPE.HUMAN_TYPE_TUTORIAL_ENEMY;
    }
    else
    {
      player.nHumanControlType = nType;
    }

    // Episodes not listed in this chain, such as PVP and corps war, keep whatever
    // m_ptStartPosition already holds.
    if (m_nEpisode == (int)Episode_Type.EPISODE_MAIN
        || m_nEpisode == (int)Episode_Type.EPISODE_DAILY
        || m_nEpisode == (int)Episode_Type.EPISODE_DOMINION
        || m_nEpisode == (int)Episode_Type.EPISODE_TUTORIAL)
    {
      stStage stageData = DataManager.GetStageInfo(MainController.m_nLoadingStageID);
      DataManager.DebugLog("stage.nIndex : " + stageData.nIndex);

      if (stageData.nIndex > 0)
      {
        m_ptStartPosition = new Vector3(stageData.fStartX, stageData.fStartY, stageData.fStartZ);
      }
    }
    else if (m_nEpisode == (int)Episode_Type.EPISODE_HERO)
    {
      m_ptStartPosition = new Vector3(DataManager.m_HeroList[DataManager.useHeroIndex].xStart, DataManager.m_HeroList[DataManager.useHeroIndex].yStart, DataManager.m_HeroList[DataManager.useHeroIndex].zStart);
    }
    else if (m_nEpisode == (int)Episode_Type.EPISODE_RUSSIANROULETTE)
    {
      m_ptStartPosition = new Vector3(DataManager.m_SelectedRussianRoulette.xStart,
                                      DataManager.m_SelectedRussianRoulette.yStart,
                                      DataManager.m_SelectedRussianRoulette.zStart);
    }
    else if (m_nEpisode == (int)Episode_Type.EPISODE_POINT_DOMINION)
    {
      m_ptStartPosition = new Vector3(HerosGate.m_SelectedData.xStart, HerosGate.m_SelectedData.yStart, HerosGate.m_SelectedData.zStart);
    }

    player.transform.position = m_ptStartPosition;
    player.transform.parent = transform;
    player.UpdateCharInfo(CurrentCharacter);

    // Only the character's own effects are used here. Rate example: EF_GOLD_UP_RATE 2500 gives 1 +
    // 2500 × 0.0001 = 1.25.
    m_fGoldUp = CurrentCharacter.GetEffect("EF_GOLD_UP");
    m_fGoldUpRate = 1f + (CurrentCharacter.GetEffect("EF_GOLD_UP_RATE") * RATE_DENOM);
    m_fExpUp = CurrentCharacter.GetEffect("EF_EXP_UP");
    m_fExpUpRate = 1f + (CurrentCharacter.GetEffect("EF_EXP_UP_RATE") * RATE_DENOM);
  }

  /// <summary>
  /// Runs in the main episode only. It recomputes from the character's effects each time, so
  /// calling it again after each adjutant arrives does not count anything twice. Flat bonuses are
  /// summed, and rate parts are added onto the base 1: a character rate of 1000 and one adjutant's
  /// 500 give 1 + 0.1 + 0.05 = 1.15.
  /// </summary>
  private void CalcGoldUpExpUp()
  {
    // Calc Gold up Exp up
    if (m_nEpisode != (int)Episode_Type.EPISODE_MAIN)
    {
      return;
    }

    m_fGoldUp = m_MyPlayer.m_CurrentCharacter.GetEffect("EF_GOLD_UP");
    m_fExpUp = m_MyPlayer.m_CurrentCharacter.GetEffect("EF_EXP_UP");

    m_fGoldUpRate = 1f + (m_MyPlayer.m_CurrentCharacter.GetEffect("EF_GOLD_UP_RATE") * RATE_DENOM);
    m_fExpUpRate = 1f + (m_MyPlayer.m_CurrentCharacter.GetEffect("EF_EXP_UP_RATE") * RATE_DENOM);

    // Null entries are slots with no adjutant stored yet; m_Adjutants itself must already exist.
    for (int i = 0; i < m_Adjutants.Length; ++i)
    {
      if (m_Adjutants[i] == null)
      {
        continue;
      }

      m_fGoldUp += m_Adjutants[i].GetEffect("EF_GOLD_UP");
      m_fExpUp += m_Adjutants[i].GetEffect("EF_EXP_UP");

      m_fGoldUpRate += (m_Adjutants[i].GetEffect("EF_GOLD_UP_RATE") * RATE_DENOM);
      m_fExpUpRate += (m_Adjutants[i].GetEffect("EF_EXP_UP_RATE") * RATE_DENOM);
    }
  }

  /// <summary>
  /// Builds the adjutant from the loaded mesh. With an owner, it is placed 1 unit along +x from the
  /// owner for position 0, -1 for any other position, and takes the owner's rotation. Without an
  /// owner, it sits at the origin with no rotation. It is then parented to the scene, given its
  /// data and passive-skill links, and handed to mCallback.
  /// </summary>
  public void LoadAdjutantMeshCallback(GameObject obj, stAdjutant addata, int nPosition, int nType, Player owner, DataManager.LoadAdjutantCallback mCallback)
  {
    Vector3 ptPos = Vector3.zero;

    if (owner != null)
    {
      ptPos = owner.transform.position;
      if (nPosition == 0)
      {
        ptPos += new Vector3(1.0f, 0f, 0f);
      }
      else
      {
        ptPos += new Vector3(-1.0f, 0f, 0f);
      }
    }

    GameObject object1 = Instantiate(obj, ptPos, Quaternion.identity) as GameObject;
    object1.name = "Adjutant";
    Adjutant adjutant = object1.AddComponent<Adjutant>();

    // Stores here only in the main episode outside training mode; LoadAdjCallback, when it is the
    // callback, stores into the same slot again.
    if (m_nEpisode == (int)Episode_Type.EPISODE_MAIN && nGameMode != nTrainingMode)
    {
      m_Adjutants[nPosition] = adjutant;
    }

    adjutant.InitMesh();

    if (owner != null)
    {
      adjutant.transform.rotation = owner.transform.rotation;
    }
    else
    {
      adjutant.transform.rotation = Quaternion.identity;
    }

    adjutant.transform.parent = transform;
    adjutant.nHumanControlType = nType;

    if (owner != null)
    {
      adjutant.SetAdjutantData(addata, owner.m_CurrentCharacter);

      // Only the position-0 adjutant passes its values to the owner through SetAdjutantValue.
      if (nPosition == 0)
      {
        owner.SetAdjutantValue(addata, false);
      }

      adjutant.InitPassiveSkillLinkAdjutant(owner);
    }
    else
    {
      // * 콜로세움의 경우 자신이 선택한 케릭터로 부장의 능력치를 계산해준다
      if (m_nEpisode == (int)Episode_Type.EPISODE_PVP && AdjutantBattle.adjudantType == 1)
      {
        // The nType ranges split PVP adjutants by side. Own-side adjutants take their stats from
        // the selected character for m_AdjutantBattlePlayer's job, or from none if that lookup
        // returns null. Enemy-side adjutants get no character. A type in neither range gets no
        // SetAdjutantData call.
        if (nType >= (int)HUMAN_TYPE.HUMAN_TYPE_PVP_ADJUTANT && nType <= (int)HUMAN_TYPE.HUMAN_TYPE_PVP_ADJUTANT1)
        {
          if (DataManager.GetSelectedChar(DataManager.m_AdjutantBattlePlayer.jobCode) != null)
          {
            adjutant.SetAdjutantData(addata, DataManager.GetSelectedChar(DataManager.m_AdjutantBattlePlayer.jobCode));
          }
          else
          {
            adjutant.SetAdjutantData(addata, null);
          }
        }
        else if (nType >= (int)HUMAN_TYPE.HUMAN_TYPE_PVP_ENEMY_ADJUTANT && nType <= (int)HUMAN_TYPE.HUMAN_TYPE_PVP_ENEMY_ADJUTANT1)
        {
          adjutant.SetAdjutantData(addata, null);
        }
      }
      else
      {
        adjutant.SetAdjutantData(addata, DataManager.m_CurrentCharacter);
      }

      // Without an owner, the passive-skill link is skipped in PVP and made with a null owner in
      // every other episode.
      if (m_nEpisode != (int)Episode_Type.EPISODE_PVP)
      {
        adjutant.InitPassiveSkillLinkAdjutant(owner);
      }
    }

    // Runs last, once the adjutant is fully set up, with the same position index.
    mCallback(nPosition, adjutant);
  }

  /// <summary>
  /// Completion callback: stores the adjutant and refreshes the player's attack and defence only
  /// for position 0, the slot whose values SetAdjutantValue gave the owner. It then recomputes the
  /// gold and experience bonuses. m_MyPlayer must be set for position 0.
  /// </summary>
  public void LoadAdjCallback(int nPosition, Adjutant adjutant)
  {
    m_Adjutants[nPosition] = adjutant;

    if (nPosition == 0)
    {
      m_MyPlayer.UpdateATT();
      m_MyPlayer.UpdateDEF();
    }

    CalcGoldUpExpUp();
  }

  /// <summary>
  /// Returns null when the adjutant key is not in the table; no load starts then and mCallback is
  /// never called. Otherwise it asks the loader for "Mob/Enemy/&lt;skin&gt;" with
  /// LoadAdjutantMeshCallback as the mesh callback, and returns the illustration name.
  /// </summary>
  public string InitAdjutant(Player player, stAdjutant addata, int nPosition, DataManager.LoadAdjutantCallback mCallback, int nType = 0)
  {
    stAdjutantData adjutantData;

    if (!DataManager.GetAdjutantData(addata.strDefaultKey, out adjutantData))
    {
      DataManager.DebugLog("<color=lime>Can't find adjutant : " + addata.strDefaultKey + "</color>");
      return null;
    }

    string strMeshName = "Mob/Enemy/" + adjutantData.skin;

    DataManager.DebugLog("strMeshName : " + strMeshName);

    MainController.dataMgr.LoadMob(strMeshName, addata, nPosition, nType, player, new DataManager.LoadMobCallback4(LoadAdjutantMeshCallback), mCallback);

    return adjutantData.illustration;
  }

  /// <summary>
  /// Makes each mount's nMountID equal to its index in m_arrMountList.
  /// </summary>
  public void InitMountID()
  {
    for (int i = 0; i < m_arrMountList.Length; ++i)
    {
      m_arrMountList[i].nMountID = i;
    }
  }

  /// <summary>
  /// Sizes m_Mobs as the total mob positions over all groups plus 40 spare slots, with 4 more in
  /// daily and dominion. Corps war ignores the groups and uses a fixed 500. Example: groups of 10
  /// and 15 in a daily stage give 25 + 40 + 4 = 69. It resets m_iAllowIndex, so it must run before
  /// GenerateMob.
  /// </summary>
  public void InitMob()
  {
    int nCount = 0;

    foreach (KeyValuePair<int, stMobGroup> entry in DataManager.m_dicMobGroup)
    {
      nCount += entry.Value.mList.Count;
    }

    nCount += 40;
    if (m_nEpisode == (int)Episode_Type.EPISODE_DAILY || m_nEpisode == (int)Episode_Type.EPISODE_DOMINION)
    {
      nCount += 4;
    }
    else if (m_nEpisode == (int)Episode_Type.EPISODE_CORPSWAR)
    {
      nCount = 500;
    }

    m_Mobs = new Enemy[nCount];
    DataManager.DebugLog("InitMob() Length : " + m_Mobs.Length);
    m_iAllowIndex = 0;
  }

  /// <summary>
  /// Returns false when the tutorial blocks the group, the group is unknown, every mob is already
  /// generated, or the group has completed. Otherwise it spawns each position and returns true.
  /// </summary>
  public bool GenerateMob(int nIndex)
  {
    if (m_nEpisode == (int)Episode_Type.EPISODE_TUTORIAL)
    {
      if (TutorialSceneManager.m_Instance.BlockGenMob(nIndex) == true)
      {
        return false;
      }
    }

    stMobGroup mobgroup;

    if (!DataManager.GetMobGroup(nIndex, out mobgroup))
    {
      DataManager.DebugLog("<color=magenta>Can't find mobgroup : " + nIndex + "</color>");
      return false;
    }

    if (m_bAllGenerateMob == true)
    {
      return false;
    }

    string strMobName = string.Empty;
    stMobData mobInfo = new stMobData();
    bool bRolling = false;

    if (mobgroup.bGenCompleted == true)
    {
      return false;
    }

    for (int i = 0; i < mobgroup.mList.Count; ++i)
    {
      stMobPosition mobpos = (stMobPosition)mobgroup.mList[i];

      // enemyType 0 is a mob from the mob table and 1 is a rolling stone; other values spawn
      // nothing.
      if (mobpos.enemyType == 0)
      {
        // Mob data is looked up only when the name differs from the previous position's, so
        // consecutive positions with the same name reuse mobInfo.
        if (mobpos.m_Name != strMobName)
        {
          strMobName = mobpos.m_Name;

          if (!DataManager.GetMobData(mobpos.m_Name, out mobInfo))
          {
            DataManager.DebugLogError("Can Get Mob : " + strMobName);
            // A failed lookup skips only this position; the loop goes on with the rest of the
            // group.
            continue;
          }
          else
          {
            // The boss-raid conversion takes precedence over the wand-of-season one; with neither
            // controller, the table data is used unchanged.
            if (m_BossRaidController != null)
            {
              mobInfo = m_BossRaidController.ConvertDominionMob(mobInfo);
            }
            else if (m_WandOfSeasonController != null)
            {
              mobInfo = m_WandOfSeasonController.ConvertDominionMob(mobInfo);
            }
          }
        }

        GenMob(mobpos, mobInfo, nIndex, i);
      }
      else if (mobpos.enemyType == 1)
      {
        GenRollingStone(mobpos, nIndex, i);
        bRolling = true;
      }
    }

    // A group with any rolling stone is left not completed, so it can be generated again and does
    // not advance m_iAllowIndex. Otherwise the index moves on by the group's position count, e.g.
    // 0 to 12 for a 12-position group.
    if (bRolling == true)
    {
      mobgroup.bGenCompleted = false;
    }
    else
    {
      m_iAllowIndex += mobgroup.mList.Count;
      mobgroup.bGenCompleted = true;
    }

    // Writes the group back into the dictionary with its updated bGenCompleted.
    DataManager.m_dicMobGroup[nIndex] = mobgroup;

    return true;
  }

  public void SetBlockCenter(Vector3 ptPos)
  {
    m_bBlockCenter = true;
    m_ptBlockCenter = ptPos;
  }

  public void ClearBlockCenter()
  {
    m_bBlockCenter = false;
  }

  /// <summary>
  /// Searches only the last 40 slots, the spares InitMob adds, and returns the first null index, or
  /// -1 when all of them are taken. Example: with 69 slots it checks 29 through 68.
  /// </summary>
  protected int GetEmptySummonIndex()
  {
    int count = m_Mobs.Length;
    int startIndex = count - 40;
    for (int i = startIndex; i < count; ++i)
    {
      // Negative indices are skipped, so an array shorter than 40 is searched from index 0.
      if (i < 0)
      {
        continue;
      }

      if (m_Mobs[i] != null)
      {
        continue;
      }

      return i;
    }

    return -1;
  }
}
