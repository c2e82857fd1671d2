/*
 * Connects the game to Google Play Games. It configures and activates the platform, signs the
 * player in and out, reads profile details, and reports achievements and a leaderboard score taken
 * from DataManager.g_UserData. Achievement state lives in achievementStates as 0 (open) or 1
 * (done). After a successful login it is filled from the server list and from values stored with
 * ObscuredPrefs, and a successful report updates it. A coroutine started by EnableCheckAchievement
 * runs CheckAchievementList every CheckAchievementInterval seconds to submit the score and unlock
 * tiered achievements, while the five public Send_AchievementHidden methods take their own inputs.
 * The calls must come in order: InitGPGS, then LoginGPGPS, then checking; until the login callback
 * has loaded the states, every achievement test fails its ContainsKey check.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GPGSManager : Singleton<GPGSManager>
{
    //! Google Play Game Services ID
    //! (Achievement)
    public const string Achievement_MyFirstTown = "YOUR_ACHIEVEMENT_ID_01";
    /// <summary>
    /// Each constant is a Play Games ID. It is used as a key in both dictionaries and as the
    /// ObscuredPrefs key under which its 0 or 1 state is stored.
    /// </summary>
    public const string Achievement_MadeHeartPower = "YOUR_ACHIEVEMENT_ID_02";
    public const string Achievement_SkilledCivilEngineer = "YOUR_ACHIEVEMENT_ID_03";
    public const string Achievement_JujubeHolder = "YOUR_ACHIEVEMENT_ID_04";
    public const string Achievement_BarleyholdingHerder = "YOUR_ACHIEVEMENT_ID_05";

    /// <summary>
    /// These IDs drive the tiered groups in CheckAchievementList; ach_theKingOfTheWorld also serves
    /// as the leaderboard ID in Send_Leaderboard01_Score.
    /// </summary>
    public const string ach_accountDevelopNationalPower1 = "YOUR_ACHIEVEMENT_ID_06";
    public const string ach_accountDevelopNationalPower2 = "YOUR_ACHIEVEMENT_ID_07";
    public const string ach_accountDevelopNationalPower3 = "YOUR_ACHIEVEMENT_ID_08";
    public const string ach_accountDevelopNationalPower4 = "YOUR_ACHIEVEMENT_ID_09";
    public const string ach_playEnjoyPlayingGame = "YOUR_ACHIEVEMENT_ID_10";
    public const string ach_playFallInGame = "YOUR_ACHIEVEMENT_ID_11";
    public const string ach_playNotANewbie = "YOUR_ACHIEVEMENT_ID_12";
    public const string ach_playMasterOfTheMaster = "YOUR_ACHIEVEMENT_ID_13";
    public const string ach_goldMercyOfMe = "YOUR_ACHIEVEMENT_ID_14";
    public const string ach_goldNoMorePity = "YOUR_ACHIEVEMENT_ID_15";
    public const string ach_goldBeARich = "YOUR_ACHIEVEMENT_ID_16";
    public const string ach_communityFirstStepFriendship = "YOUR_ACHIEVEMENT_ID_17";
    public const string ach_communityLotAFriend = "YOUR_ACHIEVEMENT_ID_18";
    public const string ach_communityMakeManyConnection = "YOUR_ACHIEVEMENT_ID_19";
    public const string ach_theKingOfTheWorld = "YOUR_ACHIEVEMENT_ID_20";

    /// <summary>
    /// Loop flag for RunCheckAchievement: when it is false, the loop exits the next time it wakes.
    /// </summary>
    private bool isCheckingAchievement;
    /// <summary>
    /// Highest score sent during this run of the component. It starts at 0, so only a score above 0
    /// is ever reported.
    /// </summary>
    private int lastLeaderboardScore;

    /// <summary>
    /// Maps an achievement ID to 0 (open) or 1 (done). An ID that is missing here is never reported
    /// by CheckAchievementList or the hidden methods, because every test begins with ContainsKey.
    /// </summary>
    private Dictionary<string, int> achievementStates = new Dictionary<string, int>();
    /// <summary>
    /// IAchievement objects from the last LoadAchievements call; the hidden methods read only their
    /// percentCompleted.
    /// </summary>
    private Dictionary<string, IAchievement> achievements = new Dictionary<string, IAchievement>();

    /// <summary>
    /// Seconds between passes of CheckAchievementList.
    /// </summary>
    private const float CheckAchievementInterval = 10f;

    #region Properties
    private bool isLoginedGPGS;
    /// <summary>
    /// Holds this class's own record, set by the login callback and by sign-out. IsAuthenticated
    /// asks Social.localUser each time instead.
    /// </summary>
    public bool IsLogined_GPGS
    {
        get
        {
            return isLoginedGPGS;
        }
        set
        {
            isLoginedGPGS = value;
        }
    }
    public bool IsAuthenticated
    {
        get
        {
            return Social.localUser.authenticated;
        }
    }
    #endregion

    /// <summary>
    /// Must run before any login: Activate makes Play Games the Social.Active platform, which the
    /// PlayGamesPlatform casts in LogoutGPGS and the image, email and token getters rely on. The
    /// configuration enables the deprecated cloud save.
    /// </summary>
    public void InitGPGS()
    {
        IsLogined_GPGS = false;

        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableDeprecatedCloudSave().Build();

        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.DebugLogEnabled = true;

        PlayGamesPlatform.Activate();
    }

    public void LoginGPGPS(System.Action<bool> callback)
    {
        // Appending GPGSLoginCallback makes Authenticate invoke the caller's handler first and
        // then the one that loads achievement states. When the user is already authenticated,
        // Authenticate is not called, so neither handler runs.
        callback += GPGSLoginCallback;

        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(callback);
        }
    }

    /// <summary>
    /// Loads achievement states only on success; on failure only the flag changes.
    /// </summary>
    public void GPGSLoginCallback(bool success)
    {
        IsLogined_GPGS = success;

        if (IsLogined_GPGS)
        {
            LoadLocalAchievementList();
        }
    }

    /// <summary>
    /// Signs out only an authenticated user, and only then clears IsLogined_GPGS.
    /// </summary>
    public void LogoutGPGS()
    {
        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).SignOut();
            IsLogined_GPGS = false;
        }
    }

    /// <summary>
    /// While signed out, this and the name, ID, email and token getters return the text "null", not
    /// a null reference; GetImageGPGS returns a real null instead.
    /// </summary>
    public string GetImageUrlGPGS()
    {
        if (Social.localUser.authenticated)
        {
            return ((PlayGamesPlatform)Social.Active).GetUserImageUrl();
        }
        else
        {
            return "null";
        }
    }

    public Texture2D GetImageGPGS()
    {
        if (Social.localUser.authenticated)
        {
            return Social.localUser.image;
        }
        else
        {
            return null;
        }
    }

    public string GetNameGPGS()
    {
        if (Social.localUser.authenticated)
        {
            return Social.localUser.userName;
        }
        else
        {
            return "null";
        }
    }
    
    public string GetIDGPGS()
    {
        if (Social.localUser.authenticated)
        {
            return Social.localUser.id;
        }
        else
        {
            return "null";
        }
    }
    
    public string GetEmailGPGS()
    {
        if (Social.localUser.authenticated)
        {
            return ((PlayGamesPlatform)Social.Active).GetUserEmail();
        }
        else
        {
            return "null";
        }
    }
   
    /// <summary>
    /// m_str is passed through unchanged to PlayGamesPlatform.GetToken.
    /// </summary>
    public string GetTokenGPGS(string m_str)
    {
        if (Social.localUser.authenticated)
        {
            string idToken = ((PlayGamesPlatform)Social.Active).GetToken(m_str);
            return idToken;
        }
        else
        {
            return "null";
        }
    }

    /// <summary>
    /// Returning when the flag already matches keeps a second enable from starting another loop.
    /// Clearing the flag ends RunCheckAchievement's loop the next time it wakes, which can be up to
    /// one interval later.
    /// </summary>
    public void EnableCheckAchievement(bool enable)
    {
        if (isCheckingAchievement == enable)
        {
            return;
        }
        
        isCheckingAchievement = enable;

        if (enable)
        {
            StartCoroutine(RunCheckAchievement());
        }
        else
        {
            StopCoroutine(RunCheckAchievement());
        }
    }

    /// <summary>
    /// Runs a pass at once and then waits CheckAchievementInterval before re-testing the flag.
    /// </summary>
    IEnumerator RunCheckAchievement()
    {
        while (isCheckingAchievement)
        {
            CheckAchievementList();
            yield return NGUIGameUtils.Yielders.Get(CheckAchievementInterval);
        }
    }

    /// <summary>
    /// Sends the leaderboard score, then examines the four achievement groups. Each unlock reports
    /// 100 and, only when the report succeeds, marks the ID 1 and stores it. A failed report leaves
    /// 0, so a later pass tests the ID again.
    /// </summary>
    void CheckAchievementList()
    {
        //! no login
        if (!Social.localUser.authenticated)
        {
            return;
        }

        // g_UserData is null until user data exists, and every test below reads it, so the pass is
        // skipped.
        if (DataManager.g_UserData == null)
        {
            return;
        }
        
        // Runs on every pass, but Send_Leaderboard01_Score sends only a score above the last one
        // it sent.
        Send_Leaderboard01_Score();

        #region 계정 성장 분류

        //! accountDevelopNationalPower1
        if (achievementStates.ContainsKey(ach_accountDevelopNationalPower1) && achievementStates[ach_accountDevelopNationalPower1] == 0)
        {
            // Inside a group the tiers form an else-if chain, so one open tier is examined per
            // pass. A later tier is reached only once earlier tiers are marked 1. Tier 1 needs killCount
            // >= 1000 and accountLevel >= 5.
            if (DataManager.g_UserData.killCount >= 1000 && DataManager.g_UserData.accountLevel >= 5)
            {
                Social.ReportProgress(ach_accountDevelopNationalPower1, 100f, (success) =>
                {
                    if (success)
                    {
                        achievementStates[ach_accountDevelopNationalPower1] = 1;
                        SaveLocalAchievement(ach_accountDevelopNationalPower1, 1);
                    }
                    DataManager.DebugLog("achievementaccountDevelopNationalPower1 = " + success);
                });
            }
        }

        //! accountDevelopNationalPower2
        else if (achievementStates.ContainsKey(ach_accountDevelopNationalPower2) && achievementStates[ach_accountDevelopNationalPower2] == 0)
        {
            // Tier 2 needs killCount 2500 and accountLevel 10. For example, killCount 3000 with
            // accountLevel 8 keeps tier 2 open, and tiers 3 and 4 are not examined on that pass.
            if(DataManager.g_UserData.killCount >= 2500 && DataManager.g_UserData.accountLevel >= 10)
            {
                Social.ReportProgress(ach_accountDevelopNationalPower2, 100f, (success) =>
                {
                    if (success)
                    {
                        achievementStates[ach_accountDevelopNationalPower2] = 1;
                        SaveLocalAchievement(ach_accountDevelopNationalPower2, 1);
                    }
                    DataManager.DebugLog("achievementaccountDevelopNationalPower2 = " + success);
                });
            }
        }

        //! accountDevelopNationalPower3
        else if (achievementStates.ContainsKey(ach_accountDevelopNationalPower3) && achievementStates[ach_accountDevelopNationalPower3] == 0)
        {
            if (DataManager.g_UserData.killCount >= 5000 && DataManager.g_UserData.accountLevel >= 15)
            {
                Social.ReportProgress(ach_accountDevelopNationalPower3, 100f, (success) =>
                {
                    if (success)
                    {
                        achievementStates[ach_accountDevelopNationalPower3] = 1;
                        SaveLocalAchievement(ach_accountDevelopNationalPower3, 1);
                    }
                    DataManager.DebugLog("achievementaccountDevelopNationalPower3 = " + success);
                });
            }
        }
        
        //! accountDevelopNationalPower4
        else if (achievementStates.ContainsKey(ach_accountDevelopNationalPower4) && achievementStates[ach_accountDevelopNationalPower4] == 0)
        {
            if (DataManager.g_UserData.killCount >= 10000 && DataManager.g_UserData.accountLevel >= 20)
            {
                Social.ReportProgress(ach_accountDevelopNationalPower4, 100f, (success) =>
                {
                    if (success)
                    {
                        achievementStates[ach_accountDevelopNationalPower4] = 1;
                        SaveLocalAchievement(ach_accountDevelopNationalPower4, 1);
                    }
                    DataManager.DebugLog("achievementaccountDevelopNationalPower4 = " + success);
                });
            }
        }

        #endregion

        #region 플레이 분류

        //! playEnjoyPlayingGame
        if (achievementStates.ContainsKey(ach_playEnjoyPlayingGame) && achievementStates[ach_playEnjoyPlayingGame] == 0)
        {
            // Tier n of the play group needs a kill threshold plus IsClearEpisode(n). For example,
            // tier 1 needs 500 kills and some character whose nEpisodeLevel is 2 or more.
            if (DataManager.g_UserData.killCount >= 500  && IsClearEpisode(1))
            {
                Social.ReportProgress(ach_playEnjoyPlayingGame, 100f, (success) =>
                {
                    if (success)
                    {
                        achievementStates[ach_playEnjoyPlayingGame] = 1;
                        SaveLocalAchievement(ach_playEnjoyPlayingGame, 1);
                    }
                    DataManager.DebugLog("achievementplayEnjoyPlayingGame = " + success);
                });
            }
        }

        //! playFallInGame
        else if (achievementStates.ContainsKey(ach_playFallInGame) && achievementStates[ach_playFallInGame] == 0)
        {
            if(DataManager.g_UserData.killCount >= 1500 && IsClearEpisode(2))
            {
                Social.ReportProgress(ach_playFallInGame, 100f, (success) =>
                {
                    if (success)
                    {
                        achievementStates[ach_playFallInGame] = 1;
                        SaveLocalAchievement(ach_playFallInGame, 1);
                    }
                    DataManager.DebugLog("achievementplayFallInGame = " + success);
                });
            }
        }

        //! playNotANewbie
        else if (achievementStates.ContainsKey(ach_playNotANewbie) && achievementStates[ach_playNotANewbie] == 0)
        {
            if (DataManager.g_UserData.killCount >= 3500 && IsClearEpisode(3))
            {
                Social.ReportProgress(ach_playNotANewbie, 100f, (success) =>
                {
                    if (success)
                    {
                        achievementStates[ach_playNotANewbie] = 1;
                        SaveLocalAchievement(ach_playNotANewbie, 1);
                    }
                    DataManager.DebugLog("achievementplayNotANewbie = " + success);
                });
            }
        }

        //! playMasterOfTheMaster
        else if (achievementStates.ContainsKey(ach_playMasterOfTheMaster) && achievementStates[ach_playMasterOfTheMaster] == 0)
        {
            if (DataManager.g_UserData.killCount >= 5500 && IsClearEpisode(4))
            {
                Social.ReportProgress(ach_playMasterOfTheMaster, 100f, (success) =>
                {
                    if (success)
                    {
                        achievementStates[ach_playMasterOfTheMaster] = 1;
                        SaveLocalAchievement(ach_playMasterOfTheMaster, 1);
                    }
                    DataManager.DebugLog("achievementplayMasterOfTheMaster = " + success);
                });
            }
        }

        #endregion

        #region 재화 분류

        //! goldMercyOfMe
        if (achievementStates.ContainsKey(ach_goldMercyOfMe) && achievementStates[ach_goldMercyOfMe] == 0)
        {
            // The gold tiers test killCount together with gold. For example, the first tier needs killCount >= 1500
            // and gold >= 3000.
            if (DataManager.g_UserData.killCount >= 1500 && DataManager.g_UserData.gold >= 3000)
            {
                Social.ReportProgress(ach_goldMercyOfMe, 100f, (m_bool) =>
                {
                    if (m_bool)
                    {
                        achievementStates[ach_goldMercyOfMe] = 1;
                        SaveLocalAchievement(ach_goldMercyOfMe, 1);
                    }
                    DataManager.DebugLog("achievementgoldMercyOfMe = " + m_bool);
                });
            }
        }

        //! goldNoMorePity
        else if (achievementStates.ContainsKey(ach_goldNoMorePity) && achievementStates[ach_goldNoMorePity] == 0)
        {
            // For example, killCount 4000 with gold 8000 fails the 10000 gold bar, so
            // goldNoMorePity stays open and goldBeARich is not examined.
            if (DataManager.g_UserData.killCount >= 3500 && DataManager.g_UserData.gold >= 10000)
            {
                Social.ReportProgress(ach_goldNoMorePity, 100f, (m_bool) =>
                {
                    if (m_bool)
                    {
                        achievementStates[ach_goldNoMorePity] = 1;
                        SaveLocalAchievement(ach_goldNoMorePity, 1);
                    }
                    DataManager.DebugLog("achievementgoldNoMorePity = " + m_bool);
                });
            }
        }

        //! goldBeARich
        else if (achievementStates.ContainsKey(ach_goldBeARich) && achievementStates[ach_goldBeARich] == 0)
        {
            if (DataManager.g_UserData.killCount >= 10000 && DataManager.g_UserData.gold >= 100000)
            {
                Social.ReportProgress(ach_goldBeARich, 100f, (m_bool) =>
                {
                    if (m_bool)
                    {
                        achievementStates[ach_goldBeARich] = 1;
                        SaveLocalAchievement(ach_goldBeARich, 1);
                    }
                    DataManager.DebugLog("achievementgoldBeARich = " + m_bool);
                });
            }
        }

        #endregion

        #region 커뮤니티 분류

        //! communityFirstStepFriendship
        if (achievementStates.ContainsKey(ach_communityFirstStepFriendship) && achievementStates[ach_communityFirstStepFriendship] == 0)
        {
            // The community tiers use the size of friendList. The first tier needs at least one entry.
            if (DataManager.g_UserData.killCount >= 1000 && DataManager.g_UserData.friendList.Count >= 1)
            {
                Social.ReportProgress(ach_communityFirstStepFriendship, 100f, (m_bool) =>
                {
                    if (m_bool)
                    {
                        achievementStates[ach_communityFirstStepFriendship] = 1;
                        SaveLocalAchievement(ach_communityFirstStepFriendship, 1);
                    }
                    DataManager.DebugLog("achievementcommunityFirstStepFriendship = " + m_bool);
                });
            }
        }

        //! communityLotAFriend
        else if (achievementStates.ContainsKey(ach_communityLotAFriend) && achievementStates[ach_communityLotAFriend] == 0)
        {
            // The friend tiers also demand growing kill counts: 5000 kills and 10 friends here,
            // then 15000 and 50 in the last tier.
            if (DataManager.g_UserData.killCount >= 5000 && DataManager.g_UserData.friendList.Count >= 10)
            {
                Social.ReportProgress(ach_communityLotAFriend, 100f, (m_bool) =>
                {
                    if (m_bool)
                    {
                        achievementStates[ach_communityLotAFriend] = 1;
                        SaveLocalAchievement(ach_communityLotAFriend, 1);
                    }
                    DataManager.DebugLog("achievementcommunityLotAFriend = " + m_bool);
                });
            }
        }

        //! communityMakeManyConnection
        else if (achievementStates.ContainsKey(ach_communityMakeManyConnection) && achievementStates[ach_communityMakeManyConnection] == 0)
        {
            if (DataManager.g_UserData.killCount >= 15000 && DataManager.g_UserData.friendList.Count >= 50)
            {
                Social.ReportProgress(ach_communityMakeManyConnection, 100f, (m_bool) =>
                {
                    if (m_bool)
                    {
                        achievementStates[ach_communityMakeManyConnection] = 1;
                        SaveLocalAchievement(ach_communityMakeManyConnection, 1);
                    }
                    DataManager.DebugLog("achievementcommunityMakeManyConnection = " + m_bool);
                });
            }
        }

        #endregion
    }

    /// <summary>
    /// Returns true as soon as any character's nEpisodeLevel is strictly greater than level. For
    /// example, level 3 needs a character at 4 or more, and an empty arrChar gives false.
    /// </summary>
    private bool IsClearEpisode(int level)
    {
        for (int i = 0; i < DataManager.g_UserData.arrChar.Count; i++)
        {
            stCharacter character = (stCharacter)DataManager.g_UserData.arrChar[i];
            
            if ((int)character.nEpisodeLevel > level)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// LoadAchievements delivers its list through a callback that writes with the indexer, while
    /// LoadLocalAchievement only adds keys that are missing. Either way, for any ID in the server
    /// list the server value wins, whether the callback runs before or after the local loads. A
    /// null list leaves the dictionaries unchanged, and only server IDs get an IAchievement entry.
    /// </summary>
    private void LoadLocalAchievementList()
    {
        //! no login
        if (!Social.localUser.authenticated)
        {
            return;
        }

        Social.LoadAchievements((loadedAchievements) =>
        {
            if (loadedAchievements != null)
            {
                for (int i = 0; i < loadedAchievements.Length; i++)
                {
                    achievementStates[loadedAchievements[i].id] = loadedAchievements[i].completed ? 1 : 0;
                    achievements[loadedAchievements[i].id] = loadedAchievements[i];
                    DataManager.DebugLog("achievementList = " + loadedAchievements[i].id + ", completed = " + loadedAchievements[i].completed);
                }
            }
        });

        LoadLocalAchievement(Achievement_MyFirstTown);
        LoadLocalAchievement(Achievement_MadeHeartPower);
        LoadLocalAchievement(Achievement_SkilledCivilEngineer);
        LoadLocalAchievement(Achievement_JujubeHolder);
        LoadLocalAchievement(Achievement_BarleyholdingHerder);
        LoadLocalAchievement(ach_accountDevelopNationalPower1);
        LoadLocalAchievement(ach_accountDevelopNationalPower2);
        LoadLocalAchievement(ach_accountDevelopNationalPower3);
        LoadLocalAchievement(ach_accountDevelopNationalPower4);
        LoadLocalAchievement(ach_playEnjoyPlayingGame);
        LoadLocalAchievement(ach_playFallInGame);
        LoadLocalAchievement(ach_playNotANewbie);
        LoadLocalAchievement(ach_playMasterOfTheMaster);
        LoadLocalAchievement(ach_goldMercyOfMe);
        LoadLocalAchievement(ach_goldNoMorePity);
        LoadLocalAchievement(ach_goldBeARich);
        LoadLocalAchievement(ach_communityFirstStepFriendship);
        LoadLocalAchievement(ach_communityLotAFriend);
        LoadLocalAchievement(ach_communityMakeManyConnection);
        LoadLocalAchievement(ach_theKingOfTheWorld);
    }

    /// <summary>
    /// Adds the stored value only when the ID is absent, so logging in again does not replace a
    /// state already held.
    /// </summary>
    private void LoadLocalAchievement(string m_str)
    {
        if (!achievementStates.ContainsKey(m_str))
        {
            achievementStates.Add(m_str, ObscuredPrefs.GetInt(m_str));
        }
    }

    /// <summary>
    /// Writes every entry of achievementStates under its ID, then saves once.
    /// </summary>
    private void SaveLocalAchievementList()
    {
        var en = achievementStates.GetEnumerator();
        
        while (en.MoveNext())
        {
            ObscuredPrefs.SetInt(en.Current.Key, en.Current.Value);
        }

        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Updates the dictionary and the stored value under the same ID, then calls PlayerPrefs.Save.
    /// </summary>
    private void SaveLocalAchievement(string m_Key, int m_value)
    {
        achievementStates[m_Key] = m_value;
        ObscuredPrefs.SetInt(m_Key, m_value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The score is the rounded total of the per-character values. A report goes out only when it
    /// beats lastLeaderboardScore, which is raised before the report completes.
    /// </summary>
    public void Send_Leaderboard01_Score()
    {
        //! no login
        if (!Social.localUser.authenticated)
        {
            return;
        }

        if (DataManager.g_UserData == null)
        {
            return;
        }
        
        float Attack = 0f;
        for (int i = 0; i < DataManager.g_UserData.arrChar.Count; i++)
        {
            stCharacter character = (stCharacter)DataManager.g_UserData.arrChar[i];
            float AddAttack = character.GetATT();
            float AddDefense = character.GetDEF();
            float AddHealth = character.GetMaxHP();
            // Each character adds ATT * (DEF / Human.fReflectDefBase) + MaxHP. For example, ATT 200, DEF 50, fReflectDefBase
            // 100 and HP 1000 add 200*0.5+1000 = 1100.
            Attack += (AddAttack * (AddDefense / Human.fReflectDefBase)) + AddHealth;
        }

        // For example, a total of 1100.4 becomes 1100; if 1200 was already sent, nothing is
        // reported.
        int attack_score = Mathf.RoundToInt(Attack);
        if (lastLeaderboardScore < attack_score)
        {
            lastLeaderboardScore = attack_score;
            Social.ReportScore((long)attack_score, ach_theKingOfTheWorld, (success) =>
            {
                DataManager.DebugLog("leaderboardTheKingOfTheWorld = " + success);
            });
        }
    }

    /// <summary>
    /// Applies only while MyFirstTown is open and killCount is at least 30000. Progress is
    /// value/13: value 13 gives 1, and value 6 gives about 0.4615. The call is skipped when that
    /// does not exceed the cached percentCompleted, which is 0 when no IAchievement is cached.
    /// </summary>
    public void Send_AchievementHidden01(int value)
    {
        //! no login
        if (!Social.localUser.authenticated)
        {
            return;
        }

        if (DataManager.g_UserData == null)
        {
            return;
        }

        if (achievementStates.ContainsKey(Achievement_MyFirstTown) && achievementStates[Achievement_MyFirstTown] == 0 && DataManager.g_UserData.killCount >= 30000)
        {
            double currentPercent = 0d;
            if(achievements.ContainsKey(Achievement_MyFirstTown))
            {
                currentPercent = achievements[Achievement_MyFirstTown].percentCompleted;
            }

            // The cast to double comes before the division, so value 6 gives a fraction instead of
            // the integer 0.
            double per = (double)value / 13;

            if (per <= currentPercent)
            {
                return;
            }
            
            Social.ReportProgress(Achievement_MyFirstTown, per, (success) =>
            {
                if (success)
                {
                    // On success the state becomes 1 only when per is exactly 1; any partial
                    // progress stores 0.
                    achievementStates[Achievement_MyFirstTown] = per == 1 ? 1 : 0;
                    SaveLocalAchievement(Achievement_MyFirstTown, (per == 1 ? 1 : 0));
                }
                DataManager.DebugLog("achievementAscendEmperor = " + success);
            });
        }
    }

    /// <summary>
    /// Fully unlocks MadeHeartPower once killCount reaches 55000 while it is still open.
    /// </summary>
    public void Send_AchievementHidden02()
    {
        //! no login
        if (!Social.localUser.authenticated)
        {
            return;
        }

        if (DataManager.g_UserData == null)
        {
            return;
        }

        if (achievementStates.ContainsKey(Achievement_MadeHeartPower) && achievementStates[Achievement_MadeHeartPower] == 0 && DataManager.g_UserData.killCount >= 55000)
        {
            Social.ReportProgress(Achievement_MadeHeartPower, 100f, (m_bool) =>
            {
                if (m_bool)
                {
                    achievementStates[Achievement_MadeHeartPower] = 1;
                    SaveLocalAchievement(Achievement_MadeHeartPower, 1);
                }
                DataManager.DebugLog("achievementWeaklingOfTheWorld = " + m_bool);
            });
        }
    }

    /// <summary>
    /// Acts only when pId equals the one fixed ID tested below, compared ordinally and
    /// case-sensitively, and only while the achievement is open and killCount is at least 40000.
    /// </summary>
    public void Send_AchievementHidden03(string pId)
    {
        //! no login
        if (!Social.localUser.authenticated)
        {
            return;
        }

        if (DataManager.g_UserData == null)
        {
            return;
        }

        if (!string.Equals(pId, "C_15Boss_Won_Jusu_Tier6"))
        {
            return;
        }

        if (achievementStates.ContainsKey(Achievement_SkilledCivilEngineer) && achievementStates[Achievement_SkilledCivilEngineer] == 0 && DataManager.g_UserData.killCount >= 40000)
        {
            double currentPercent = 0d;
            if (achievements.ContainsKey(Achievement_SkilledCivilEngineer))
            {
                currentPercent = achievements[Achievement_SkilledCivilEngineer].percentCompleted;
            }
            
            // Adds 0.02 to the cached progress; above 0.98 it becomes 1. For example, cached 0.97
            // gives 0.99, which becomes 1 and marks the achievement done.
            double per = currentPercent + 0.02d;

            if (per > 0.98)
            {
                per = 1f;
            }

            Social.ReportProgress(Achievement_SkilledCivilEngineer, per, (m_bool) =>
            {
                if (m_bool)
                {
                    achievementStates[Achievement_SkilledCivilEngineer] = per == 1 ? 1 : 0;
                    SaveLocalAchievement(Achievement_SkilledCivilEngineer, (per == 1 ? 1 : 0));
                }
                DataManager.DebugLog("achievementEndlessUnfortunate = " + m_bool);
            });
        }
    }

    /// <summary>
    /// Ignores non-positive m_Value and needs killCount 100000. It adds m_Value/100 to the cached
    /// progress: cached 0.5 with m_Value 30 gives 0.8, and anything above 0.99 becomes 1, which
    /// marks the achievement done.
    /// </summary>
    public void Send_AchievementHidden04(int m_Value)
    {
        //! no login
        if (!Social.localUser.authenticated)
        {
            return;
        }

        if (DataManager.g_UserData == null)
        {
            return;
        }

        if (m_Value <= 0)
        {
            return;
        }

        if (achievementStates.ContainsKey(Achievement_JujubeHolder) && achievementStates[Achievement_JujubeHolder] == 0 && DataManager.g_UserData.killCount >= 100000)
        {
            double currentPercent = 0d;
            if (achievements.ContainsKey(Achievement_JujubeHolder))
            {
                currentPercent = achievements[Achievement_JujubeHolder].percentCompleted;
            }

            double per = currentPercent + (m_Value / 100d);

            if (per > 0.99)
            {
                per = 1f;
            }

            Social.ReportProgress(Achievement_JujubeHolder, per, (success) =>
            {
                if (success)
                {
                    achievementStates[Achievement_JujubeHolder] = per == 1 ? 1 : 0;
                    SaveLocalAchievement(Achievement_JujubeHolder, (per == 1 ? 1 : 0));
                }
                DataManager.DebugLog("achievementCopperBronzeCollector = " + success);
            });
        }
    }

    /// <summary>
    /// Same pattern as Send_AchievementHidden04, but the step is m_Value/30000. For example,
    /// m_Value 15000 adds 0.5, and a total above 0.99 becomes 1.
    /// </summary>
    public void Send_AchievementHidden05(int m_Value)
    {
        //! no login
        if (!Social.localUser.authenticated)
        {
            return;
        }

        if (DataManager.g_UserData == null)
        {
            return;
        }

        if (m_Value <= 0)
        {
            return;
        }

        if (achievementStates.ContainsKey(Achievement_BarleyholdingHerder) && achievementStates[Achievement_BarleyholdingHerder] == 0 && DataManager.g_UserData.killCount >= 100000)
        {
            double currentPercent = 0d;
            if (achievements.ContainsKey(Achievement_BarleyholdingHerder))
            {
                currentPercent = achievements[Achievement_BarleyholdingHerder].percentCompleted;
            }

            double per = currentPercent + (m_Value / 30000d);

            if (per > 0.99)
            {
                per = 1f;
            }

            Social.ReportProgress(Achievement_BarleyholdingHerder, per, (m_bool) =>
            {
                if (m_bool)
                {
                    achievementStates[Achievement_BarleyholdingHerder] = per == 1 ? 1 : 0;
                    SaveLocalAchievement(Achievement_BarleyholdingHerder, (per == 1 ? 1 : 0));
                }
                DataManager.DebugLog("achievementRichKing = " + m_bool);
            });
        }
    }

    /// <summary>
    /// Both UI calls return silently when the user is not signed in.
    /// </summary>
    public void ShowAchievementsUI()
    {
        //! no login
        if (!Social.localUser.authenticated)
        {
            return;
        }

        Social.ShowAchievementsUI();
    }

    public void ShowLeaderboardUI()
    {
        //! no login
        if (!Social.localUser.authenticated)
        {
            return;
        }

        Social.ShowLeaderboardUI();
    }
}
