/*
 * Loads tab-separated game tables for heroes, stages, mob placement, monster waves and guardian
 * raids from text assets into static collections on DataManager, and serves static lookups over
 * them and over the UI text table. Most readers fetch their asset by name from DataAssetLoader or
 * ResourcesLoadTableAtPath. They then skip header lines, ignore empty lines and lines starting
 * with '/', check the column count and fill their collection. The hero readers depend on order:
 * ReadCharacterBasicTable creates each record and allocates its arrays, then ReadCharacterFactor
 * and ReadCharacterLvBonus fill those arrays for heroes already in dicCharacterBasic. Getters such
 * as GetBasicCharacter, GetMobGroup and TEXT return whatever the last read left in these shared
 * statics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class DataManager : MonoBehaviour {
    // Monster wave raid rows (five raids), read by the wave raid table reader.
    public static stMonsterWaveRaidInfo[] sMobWaveRaidInfo = new stMonsterWaveRaidInfo[5];
    // The mob group table under the name the wave screens read.
    public static Dictionary<int, stMobGroup> m_dicMobGroup { get { return dicMobGroup; } }
    // Tables read by this piece, kept for the static lookups below (GetBasicCharacter,
    // GetHerosGate, TEXT, GetMobGroup, GetEpisode, ...).
    public static Dictionary<string, stCharacterBasic> dicCharacterBasic = new Dictionary<string, stCharacterBasic>();
    /// <summary>
    /// Both this property and s_dicCharacter return dicCharacterBasic itself, so a record read or
    /// changed under any of the three names is the same entry.
    /// </summary>
    public static Dictionary<string, stCharacterBasic> m_dicCharacterBasicInfoFromID { get { return dicCharacterBasic; } }
    public static Dictionary<string, stCharacterBasic> s_dicCharacter { get { return dicCharacterBasic; } }
    /// <summary>
    /// Heroes gate rows per race. GetHerosGate scans one of these two lists in order.
    /// </summary>
    public static List<stHerosGate> listElfHerosGate = new List<stHerosGate>();
    public static List<stHerosGate> listHumanHerosGate = new List<stHerosGate>();
    // The race whose heroes gate list GetHerosGate searches: 1 elf, else human. Nothing in the
    // code picks the elf race, so the human list is used.
    public static int nStageSelectRaceType;
    /// <summary>
    /// UI text by key, read by TEXT, TEXT_NOLOG, ERROR_TEXT and GetText. These differ only in what
    /// they return and log for a missing key.
    /// </summary>
    public static Dictionary<string, string> dicUITextData = new Dictionary<string, string>();
    /// <summary>
    /// Loading-screen strings under keys LoadingString_01, LoadingString_02 and so on. LoadingTEXT
    /// builds such a key from a random number.
    /// </summary>
    public static Dictionary<string, string> dicLoadingString = new Dictionary<string, string>();
    /// <summary>
    /// Stage buff rows by stage index, read through GetStageBuffData.
    /// </summary>
    public static Dictionary<int, StageBuff> dicStageBuffData = new Dictionary<int, StageBuff>();
    /// <summary>
    /// Adjutant book rewards by reward index, read through GetAdjutantRewardData and
    /// GetDicAdjutantReward.
    /// </summary>
    public static Dictionary<int, AdjutantBookReward> dicAdjutantReward = new Dictionary<int, AdjutantBookReward>();
    // The same table as the book reward reader fills it.
    public Dictionary<int, AdjutantBookReward> briefingRewardInfoDic { get { return dicAdjutantReward; } }
    /// <summary>
    /// Mob groups by group index, rebuilt on each ReadMobPosition call. m_dicMobGroup and the three
    /// properties below all return this one dictionary.
    /// </summary>
    public static Dictionary<int, stMobGroup> dicMobGroup = new Dictionary<int, stMobGroup>();
    // The generator groups (rounds) of a wave stage, under the names the wave modes read.
    public static Dictionary<int, stMobGroup> dicMobGenerator { get { return dicMobGroup; } }
    public static Dictionary<int, stMobGroup> g_MobGenerateInfos { get { return dicMobGroup; } }
    public static Dictionary<int, stMobGroup> m_stMobGroup { get { return dicMobGroup; } }
    /// <summary>
    /// Stages grouped first by the quoted string in StageList column 5, then by a (stage type,
    /// episode) pair. Each stEpisode holds its stages in file order in listStage.
    /// </summary>
    public static Dictionary<string, Dictionary<KeyValuePair<int, int>, stEpisode>> dicEpisodeDatas = new Dictionary<string, Dictionary<KeyValuePair<int, int>, stEpisode>>();
    /// <summary>
    /// Monster wave rows in file order, as ReadMobWaveTable appends them.
    /// </summary>
    public static List<stMonsterWave> listMobWave = new List<stMonsterWave>();
    /// <summary>
    /// A list filled in file order by ReadMobRaidTable. Rows are found by position or by scanning
    /// nIndex.
    /// </summary>
    public static List<stMonsterRaid> dicMobRaid = new List<stMonsterRaid>();
    // Shown where a text key has no entry in the text tables.
    public const string DEFINE_ERROR_TEXT = "[NO TEXT]";

    //[# CharacterBasic #]
    public void ReadCharacterBasicTable( bool bUseAssetBundle )
    {
        string strFileName = "CharacterBasic";

        DebugLog( "ReadCharacterBasicTable()" );
        // Cleared before loading, so a reload replaces every hero. The star-level and level-bonus
        // data from the two readers below are dropped as well, and those readers have to run again
        // afterwards.
        dicCharacterBasic.Clear();

        TextAsset charBasicData = null;
        // With bUseAssetBundle the table comes through DataAssetLoader, otherwise through
        // ResourcesLoadTableAtPath. If the asset is missing, the method returns with the
        // dictionary left empty.
        if ( bUseAssetBundle )
        {
            charBasicData = DataAssetLoader.Load( strFileName, typeof( TextAsset ) ) as TextAsset;
        }
        else
        {
            charBasicData = ResourcesLoadTableAtPath( strFileName, typeof( TextAsset ) ) as TextAsset;
        }

        if ( charBasicData == null )
        {
            DebugLog( "<color=orange>Can't read : " + strFileName + "</color>" );
            return;
        }

        StringReader strReader = new StringReader( charBasicData.text );

        string strLineInfo;
        // The first two lines are headers and are never parsed. A file with fewer lines yields no
        // heroes.
        if ( ( strLineInfo = strReader.ReadLine() ) == null )

            return;
        if ( ( strLineInfo = strReader.ReadLine() ) == null )
            return;

        while ( ( strLineInfo = strReader.ReadLine() ) != null )
        {
            // Lines starting with '/' are comments. An empty line is skipped as well.
            if ( strLineInfo.Length == 0 || strLineInfo[0] == '/' )
                continue;

            string[] arrCharBasicGroup = strLineInfo.Split( '\t' );
            //Differ Column Count
            if ( arrCharBasicGroup.Length != 53 )
            {
                // Every column below is read by fixed position, so a row with any count other than
                // 53 is logged and skipped instead of parsed.
                DebugLog( "<color=magenta>Wrong table column : " + arrCharBasicGroup + "</color>" );
                continue;
            }

            // A row with an empty ID column is skipped without a log.
            if ( arrCharBasicGroup[0].Length == 0 )
                continue;

            // Numeric fields are the Anti-Cheat Toolkit's ObscuredInt and ObscuredFloat, so each
            // parsed value is cast on assignment.
            stCharacterBasic charData = new stCharacterBasic();
            charData.strID = arrCharBasicGroup[0];
            // Column 1 is quoted text. Its quotes are trimmed and GetStringDefine turns it into
            // the class number.
            charData.nClass = (ObscuredInt)( GetStringDefine( arrCharBasicGroup[1].Trim( '"' ) ) );
            charData.strNickName = arrCharBasicGroup[2].Trim( '"' );
            charData.strNation = arrCharBasicGroup[3].Trim( '"' );
            // float.Parse reads a '.' decimal point, whatever the culture.
            charData.fAttRange = (ObscuredFloat)( float.Parse( arrCharBasicGroup[4], System.Globalization.CultureInfo.InvariantCulture ) );
            // Star-level arrays have 11 slots (star level 0 to 10) and level arrays have 101 slots
            // (level 0 to 100). They stay zero here; ReadCharacterFactor and ReadCharacterLvBonus
            // fill them later, indexed by the number in each of their rows.
            charData.nStatGradeBase_Normal = new ObscuredInt[11];
            charData.nStatGradeBase_Hard = new ObscuredInt[11];
            charData.nStatGradeBase_Hell = new ObscuredInt[11];
            charData.fStatBase_HP = new ObscuredFloat[101];
            charData.fStatBase_DEF = new ObscuredFloat[101];
            charData.fStatBase_ATK = new ObscuredFloat[101];
            charData.nNormalSkillGroupID = new ObscuredInt[11, 11];
            // No column gives hits per attack step: each step counts as one hit (DamAttackCount).
            charData.damcount = new ObscuredInt[0];
            // Columns 5 and 6 hold the two crit values. Like every float in these tables, they are
            // parsed with the invariant culture.
            charData.fStatBase_Crit = (ObscuredFloat)( float.Parse( arrCharBasicGroup[5], System.Globalization.CultureInfo.InvariantCulture ) );
            charData.fStatBase_CritPct = (ObscuredFloat)( float.Parse( arrCharBasicGroup[6], System.Globalization.CultureInfo.InvariantCulture ) );

            // Eight default skills come from columns 7 to 14; for example, i = 3 reads column 10.
            charData.nDefaultSkill = new ObscuredInt[8];
            for ( int i = 0; i < 8; i++ )
            {
                charData.nDefaultSkill[i] = (ObscuredInt)( int.Parse( arrCharBasicGroup[7 + i] ) );
            }

            // Ten normal skills come from columns 15 to 24; for example, i = 9 reads column 24.
            charData.nNormalSkillArr = new ObscuredInt[10];
            for ( int i = 0; i < 10; i++ )
            {
                charData.nNormalSkillArr[i] = (ObscuredInt)( int.Parse( arrCharBasicGroup[15 + i] ) );
            }

            // Columns 25 to 28 are the four skill group ids, and column 29 is the anger gauge
            // maximum.
            charData.nSkill1GroupID = (ObscuredInt)( int.Parse( arrCharBasicGroup[25] ) );
            charData.nSkill2GroupID = (ObscuredInt)( int.Parse( arrCharBasicGroup[26] ) );
            charData.nSkill3GroupID = (ObscuredInt)( int.Parse( arrCharBasicGroup[27] ) );
            charData.nSkill4GroupID = (ObscuredInt)( int.Parse( arrCharBasicGroup[28] ) );
            charData.nAngerGaugeMax = (ObscuredInt)( int.Parse( arrCharBasicGroup[29] ) );

            // Six super armor conditions come from columns 30 to 35.
            charData.nSuperArmerSorceryCondition = new ObscuredInt[6];
            for ( int i = 0; i < 6; i++ )
            {
                charData.nSuperArmerSorceryCondition[i] = (ObscuredInt)( int.Parse( arrCharBasicGroup[30 + i] ) );
            }

            charData.BossFase = arrCharBasicGroup[36].Trim( '"' );
            charData.BossDeathSkillDelay = (ObscuredFloat)( float.Parse( arrCharBasicGroup[37], System.Globalization.CultureInfo.InvariantCulture ) );
            charData.BossDeathSkillEffect = arrCharBasicGroup[38].Trim( '"' );
            // The summon cost text may contain the two characters backslash and n, which are
            // replaced by a real line break.
            charData.sSummonCost = arrCharBasicGroup[39].Trim( '"' ).Replace( "\\n", "\n" );
            // Columns 40 to 46 are quoted integers, so the quotes are trimmed before int.Parse. An
            // empty or non-numeric cell throws out of the method and leaves only the heroes read
            // so far in the dictionary.
            charData.nSummonDia = (ObscuredInt)( int.Parse( arrCharBasicGroup[40].Trim( '"' ) ) );
            charData.nSummonCan = (ObscuredInt)( int.Parse( arrCharBasicGroup[41].Trim( '"' ) ) );
            charData.nSummonSemi = (ObscuredInt)( int.Parse( arrCharBasicGroup[42].Trim( '"' ) ) );
            charData.nSummonStage = (ObscuredInt)( int.Parse( arrCharBasicGroup[43].Trim( '"' ) ) );
            charData.nSummonLuna = (ObscuredInt)( int.Parse( arrCharBasicGroup[44].Trim( '"' ) ) );
            charData.nSummonHonor = (ObscuredInt)( int.Parse( arrCharBasicGroup[45].Trim( '"' ) ) );
            charData.nLanguageTextID = (ObscuredInt)( int.Parse( arrCharBasicGroup[46].Trim( '"' ) ) );
            charData.strIcon = arrCharBasicGroup[47].Trim( '"' );
            // the basic weapon, necklace, bracelet and ring a new hero wears (ItemList ids)
            charData.nWeapon = (ObscuredInt)( int.Parse( arrCharBasicGroup[48] ) );
            charData.nNecklace = (ObscuredInt)( int.Parse( arrCharBasicGroup[49] ) );
            charData.nBracelet = (ObscuredInt)( int.Parse( arrCharBasicGroup[50] ) );
            charData.nRing = (ObscuredInt)( int.Parse( arrCharBasicGroup[51] ) );
            // the hero's move speed (the tutorial's hero is made from this record)
            charData.fMoveSpeed = (ObscuredFloat)( float.Parse( arrCharBasicGroup[52], System.Globalization.CultureInfo.InvariantCulture ) );

            // Dictionary.Add throws on a repeated key, so each hero ID may appear only once in the
            // table.
            dicCharacterBasic.Add( charData.strID, charData );
        }

        strReader.Close();
    }

    /// <summary>
    /// Adds per-star-level grades and normal skill groups to heroes already read by
    /// ReadCharacterBasicTable. Nothing is cleared; each row overwrites only the slots it names, so
    /// reading the table again gives the same result.
    /// </summary>
    public void ReadCharacterFactor( bool bUseAssetBundle )
    {
        string strFileName = "CharacterFactor";

        DebugLog( "ReadCharacterFactor()" );        
        TextAsset charFactorData = null;
        if ( bUseAssetBundle )
        {
            charFactorData = DataAssetLoader.Load( strFileName, typeof( TextAsset ) ) as TextAsset;
        }
        else
        {
            charFactorData = ResourcesLoadTableAtPath( strFileName, typeof( TextAsset ) ) as TextAsset;
        }

        if ( charFactorData == null )
        {
            DebugLog( "<color=orange>Can't read : " + strFileName + "</color>" );
            return;
        }

        StringReader strReader = new StringReader( charFactorData.text );

        string strLineInfo;
        if ( ( strLineInfo = strReader.ReadLine() ) == null )
            return;
        if ( ( strLineInfo = strReader.ReadLine() ) == null )
            return;

        while ( ( strLineInfo = strReader.ReadLine() ) != null )
        {
            if ( strLineInfo.Length == 0 || strLineInfo[0] == '/' )
                continue;

            string[] arrCharFactorGroup = strLineInfo.Split( '\t' );
            //Differ Column Count
            if ( arrCharFactorGroup.Length != 15 )
            {
                // A row needs 15 columns: hero ID, star level, three grade bases and ten skill
                // group ids.
                DebugLog( "<color=magenta>Wrong table column : " + arrCharFactorGroup + "</color>" );
                continue;
            }

            if ( arrCharFactorGroup[0].Length == 0 )
                continue;

            stCharacterBasic charData;
            // Rows whose hero ID is not in dicCharacterBasic are dropped without a log.
            if ( GetBasicCharacter( arrCharFactorGroup[0], out charData ) == true )
            {
                // The star level indexes 11-slot arrays, so it must be 0 to 10. For example, star
                // 3 writes nStatGradeBase_Normal[3], _Hard[3] and _Hell[3] from columns 2, 3 and
                // 4.
                int nStarLv = int.Parse( arrCharFactorGroup[1] );
                charData.nStatGradeBase_Normal[nStarLv] = (ObscuredInt)( int.Parse( arrCharFactorGroup[2] ) );
                charData.nStatGradeBase_Hard[nStarLv] = (ObscuredInt)( int.Parse( arrCharFactorGroup[3] ) );
                charData.nStatGradeBase_Hell[nStarLv] = (ObscuredInt)( int.Parse( arrCharFactorGroup[4] ) );

                // Slot 0 of each star-level row is fixed to 0. Columns 5 to 14 fill slots 1 to 10,
                // so a stat number (GetStatPercent) maps directly to its slot.
                charData.nNormalSkillGroupID[nStarLv, 0] = (ObscuredInt)0;
                for ( int i = 0; i < 10; i++ )
                {
                    charData.nNormalSkillGroupID[nStarLv, i + 1] = (ObscuredInt)( int.Parse( arrCharFactorGroup[5 + i] ) );
                }

                // Stores the record back under the same key. The arrays it holds are the ones
                // ReadCharacterBasicTable allocated.
                dicCharacterBasic[arrCharFactorGroup[0]] = charData;
            }
            
        }

        strReader.Close();
    }

    /// <summary>
    /// Reads one level bonus table per hero in dicCharacterBasic and fills that hero's HP, ATK and
    /// DEF level arrays. It does nothing if the basic table has not been read.
    /// </summary>
    public void ReadCharacterLvBonus( bool bUseAssetBundle )
    {
        DebugLog( "ReadCharacterLvBonus()" );

        // Updated records are collected here and written back after the loop, because assigning
        // into dicCharacterBasic while enumerating it would make the foreach throw.
        Dictionary<string, stCharacterBasic> tempDicCharacterBasic = new Dictionary<string, stCharacterBasic>();
        
        foreach( var iterDicCharacterBasic in dicCharacterBasic )
        {
            // The file name is built from the hero ID; for example, hero ID H01 reads
            // CharacterLvBonus_H01.
            string strFileName = "CharacterLvBonus_" + iterDicCharacterBasic.Key;

            DebugLog( "strFileName : " + strFileName );
            TextAsset charLvBonusData = null;
            if ( bUseAssetBundle )
            {
                charLvBonusData = DataAssetLoader.Load( strFileName, typeof( TextAsset ) ) as TextAsset;
            }
            else
            {
                charLvBonusData = ResourcesLoadTableAtPath( strFileName, typeof( TextAsset ) ) as TextAsset;
            }

            if ( charLvBonusData == null )
            {
                // This hero is passed over; the heroes after it still get their bonus rows.
                DebugLog( "<color=orange>Can't read : " + strFileName + "</color>" );
                continue;
            }

            StringReader strReader = new StringReader( charLvBonusData.text );

            string strLineInfo;
            // A file with fewer than two lines is passed over. That hero is not added to the
            // write-back set, so its record stays as it was.
            if ( ( strLineInfo = strReader.ReadLine() ) == null )
                continue;
            if ( ( strLineInfo = strReader.ReadLine() ) == null )
                continue;

            stCharacterBasic charData = iterDicCharacterBasic.Value;

            while ( ( strLineInfo = strReader.ReadLine() ) != null )
            {
                if ( strLineInfo.Length == 0 || strLineInfo[0] == '/' )
                    continue;

                string[] arrCharLvBonusGroup = strLineInfo.Split( '\t' );
                //Differ Column Count
                if ( arrCharLvBonusGroup.Length != 4 )
                {
                    // A row needs exactly four columns, in the order level, HP, ATK, DEF.
                    DebugLog( "<color=magenta>Wrong table column : " + arrCharLvBonusGroup + "</color>" );
                    continue;
                }

                if ( arrCharLvBonusGroup[0].Length == 0 )
                    continue;

                // The level indexes 101-slot arrays, so it runs from 0 to 100. Values are whole
                // numbers stored as floats. For example, the row 5, 1200, 80, 40 sets
                // fStatBase_HP[5] = 1200, fStatBase_ATK[5] = 80 and fStatBase_DEF[5] = 40.
                int nLv = int.Parse( arrCharLvBonusGroup[0] );
                charData.fStatBase_HP[nLv] = (ObscuredFloat)( (float)int.Parse( arrCharLvBonusGroup[1] ) );
                charData.fStatBase_ATK[nLv] = (ObscuredFloat)( (float)int.Parse( arrCharLvBonusGroup[2] ) );
                charData.fStatBase_DEF[nLv] = (ObscuredFloat)( (float)int.Parse( arrCharLvBonusGroup[3] ) );
            }

            strReader.Close();
            tempDicCharacterBasic.Add( iterDicCharacterBasic.Key, charData );
        }

        // Writes each collected record back under its hero ID once enumeration of
        // dicCharacterBasic is finished.
        foreach( var iterCharData in tempDicCharacterBasic )
        {
            dicCharacterBasic[iterCharData.Key] = iterCharData.Value;
        }
    }


    //[# HeroGate #]
    public static bool GetHerosGate( string _herosGateID, int _lobbyTopic, out stHerosGate _herosGate )
    {
        //find
        List<stHerosGate> listHerosGate;
        if ( nStageSelectRaceType == 1 ) //elf
        {
            listHerosGate = listElfHerosGate;
        }
        else //human
        {
            listHerosGate = listHumanHerosGate;
        }

        // Linear scan in list order. The first row whose lobby topic and ID both match is
        // returned, so a duplicate later in the list is never reached.
        for ( int i = 0; i < listHerosGate.Count; i++ )
        {
            if ( listHerosGate[i].nLobbyTopic == _lobbyTopic )
            {
                if ( listHerosGate[i].strHerosGateID.Equals( _herosGateID ) )
                {
                    _herosGate = listHerosGate[i];
                    return true;
                }
            }
        }
        
        // On a miss the out value is a default stHerosGate and the result is false, so callers
        // should check the result before using the gate.
        _herosGate = new stHerosGate();
        return false;
    }


    public static bool GetBasicCharacter( string _strHeroID, out stCharacterBasic _characterBasic )
    {
        // Plain TryGetValue: an unknown ID gives false and a default record.
        if ( dicCharacterBasic.TryGetValue( _strHeroID, out _characterBasic ) == false )
        {
            return false;
        }
        return true;
    }   


    public static string TEXT_NOLOG( string _strKeyName )
    {
        string strText;

        // Same lookup as TEXT, but silent: a missing key yields DEFINE_ERROR_TEXT with nothing
        // logged.
        if ( dicUITextData.TryGetValue( _strKeyName, out strText ) == false )
        {
            strText = DEFINE_ERROR_TEXT;
        }

        return strText;
    }
    //[# StageBuff TABLE #]
    public static bool GetStageBuffData( int _nStageIndex, out StageBuff buffData )
    {
        // Returns false with a default StageBuff when the stage index has no row.
        if ( dicStageBuffData.TryGetValue( _nStageIndex, out buffData ) == false )
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// buff data return
    /// </summary>
    /// <param name="_AdjutantReward_Index">The AdjutantReward Table index.</param>
    /// <param name="buffData">Buff data.</param>
    public static bool GetAdjutantRewardData( int _AdjutantReward_Index, out AdjutantBookReward buffData )
    {
        if ( dicAdjutantReward.TryGetValue( _AdjutantReward_Index, out buffData ) == false )
        {
            return false;
        }
        return true;
    }
    public static Dictionary<int, AdjutantBookReward> GetDicAdjutantReward()
    {
        // Returns the dictionary object itself, so anything a caller changes in it is seen by
        // every later lookup.
        return dicAdjutantReward;
    }

    // The text table as an object, for the code that asks it for a text by key.
    public static DataManager m_StringTable { get { return Inst; } }
    /// <summary>
    /// Instance wrapper, so code going through m_StringTable gets the same result as the static
    /// TEXT.
    /// </summary>
    public string GetText( string _strKeyName ) { return TEXT(_strKeyName); }

    public static string TEXT( string _strKeyName )
    {
        string strText = string.Empty;

        // The null check comes first because Dictionary.TryGetValue throws on a null key. The
        // caller gets an empty string and a red log line instead.
        if ( _strKeyName == null )
        {
            DebugLog( "<color=red>Argument is NULL</color>" );
            return strText;
        }

        // A missing key returns DEFINE_ERROR_TEXT, so the placeholder shows on screen, and the
        // requested key is logged.
        if ( dicUITextData.TryGetValue( _strKeyName, out strText ) == false )
        {
            strText = DEFINE_ERROR_TEXT;
            DebugLog( strText );
            DebugLog( "<color=red>Key : [" + _strKeyName + "]</color>" );
        }
        
        return strText;
    }

    public static bool ERROR_TEXT( string _strKeyName, out string _strErrorText )
    {
        // Unlike TEXT, a null or empty key and a missing key both give false and an empty string,
        // leaving the fallback to the caller.
        if ( string.IsNullOrEmpty( _strKeyName ) )
        {
            _strErrorText = string.Empty;
            return false;
        }
        
        if ( dicUITextData.TryGetValue( _strKeyName, out _strErrorText ) == false )
        {
            _strErrorText = string.Empty;
            return false;
        }
        return true;
    }

    public static string LoadingTEXT()
    {
        string strText = string.Empty;

        // Unity's integer Random.Range excludes the upper bound. With 12 loading strings the index
        // is 1 to 12; with none the range is (1, 1) and the index is 1.
        int nIndex = UnityEngine.Random.Range( 1, dicLoadingString.Count + 1 ); //max value is exclusive, but min is inclusive

        string strTemp = "LoadingString_";

        // Numbers below 10 get a leading zero: 7 becomes LoadingString_07 and 12 becomes
        // LoadingString_12. The keys must run without gaps from 01 up to the count, or some picks
        // will miss.
        if ( nIndex < 10 )
            strTemp += ( "0" + nIndex.ToString() );
        else
            strTemp += nIndex.ToString();
        

        // A built key that is absent returns DEFINE_ERROR_TEXT and logs the key.
        if ( dicLoadingString.TryGetValue( strTemp, out strText ) == false )
        {
            strText = DEFINE_ERROR_TEXT;
            DebugLog( strText );
            DebugLog( "<color=red>Key : [" + strTemp + "]</color>" );
        }

        return strText;
    }
    //[# MobPosition #]
    public void ReadMobPosition( bool bUseAssetBundle, string _MobFileName = "MobPositionGroup" )
    {
        DebugLog( "ReadMobPosition()" );
        // Cleared on every call, so GetMobGroup and the aliases see only the groups of the file
        // read last.
        dicMobGroup.Clear();

        TextAsset mobPositionData = null;
        if ( bUseAssetBundle )
        {
            // From the asset bundle, only the last path segment is used; for example,
            // Stage/Wave/MobPositionGroup_2 loads MobPositionGroup_2. The resources path gets the
            // full string.
            string[] splitFilePath = _MobFileName.Split( new char[] { '/' } );
            string fileName = splitFilePath[splitFilePath.Length-1];
            mobPositionData = DataAssetLoader.Load( fileName, typeof( TextAsset ) ) as TextAsset;
        }
        else
        {
            mobPositionData = ResourcesLoadTableAtPath( _MobFileName, typeof( TextAsset ) ) as TextAsset;
        }

        if ( mobPositionData == null )
        {
            DebugLog( "<color=orange>Can't read : " + _MobFileName + "</color>" );
            return;
        }

        StringReader strReader = new StringReader( mobPositionData.text );

        string strLineInfo;
        // This table skips only one header line, unlike the other readers here.
        if ( ( strLineInfo = strReader.ReadLine() ) == null )
            return;

        while ( ( strLineInfo = strReader.ReadLine() ) != null )
        {
            if ( strLineInfo.Length == 0 || strLineInfo[0] == '/' )
                continue;

            string[] arrListMobGroup = strLineInfo.Split( '\t' );

            if ( arrListMobGroup[0].Length == 0 )
                continue;

            // A group starts at a line whose first column is [GROUP] and whose second column is
            // the group index. Other lines outside a group are ignored.
            if ( arrListMobGroup[0] == "[GROUP]" )
            {
                stMobGroup mobGroup = new stMobGroup();
                mobGroup.m_Idx = int.Parse( arrListMobGroup[1] );
                mobGroup.mList = new ArrayList();
                mobGroup.nCount = 0;
                mobGroup.bGiveUp = false;

                // The line right after the [GROUP] line is consumed without being parsed. Position
                // rows start on the line after it.
                if ( ( strLineInfo = strReader.ReadLine() ) == null )
                    break;

                while ( ( strLineInfo = strReader.ReadLine() ) != null )
                {
                    // A line starting with '}' closes the group: nCount takes the number of rows
                    // collected and the group is added. Add throws if the index was already used.
                    // A group with no closing line before the end of the file is never added.
                    if ( strLineInfo[0] == '}' )
                    {
                        mobGroup.nCount = mobGroup.mList.Count;
                        dicMobGroup.Add( mobGroup.m_Idx, mobGroup );
                        break;
                    }

                    string[] arrListMobPosition = strLineInfo.Split( '\t' );

                    stMobPosition mobPosition;
                    mobPosition = new stMobPosition();
                    // An empty first column or MOB marks a normal mob: name in column 1, position
                    // in columns 2 to 4, rotation in columns 5 to 7.
                    if ( arrListMobPosition[0].Length == 0 || arrListMobPosition[0] == "MOB" )
                    {
                        mobPosition.m_Type = 0;
                        mobPosition.m_Name = arrListMobPosition[1];
                        mobPosition.m_Pos = new Vector3( float.Parse( arrListMobPosition[2], System.Globalization.CultureInfo.InvariantCulture ), float.Parse( arrListMobPosition[3], System.Globalization.CultureInfo.InvariantCulture ), float.Parse( arrListMobPosition[4], System.Globalization.CultureInfo.InvariantCulture ) );
                        mobPosition.m_Rotation = new Vector3( float.Parse( arrListMobPosition[5], System.Globalization.CultureInfo.InvariantCulture ), float.Parse( arrListMobPosition[6], System.Globalization.CultureInfo.InvariantCulture ), float.Parse( arrListMobPosition[7], System.Globalization.CultureInfo.InvariantCulture ) );
                        // With more than nine columns, columns 8 and 9 give posId and side.
                        // Shorter rows get posId -1 and side 1.
                        if ( arrListMobPosition.Length > 9 )
                        {
                            mobPosition.posId = int.Parse( arrListMobPosition[8] );
                            mobPosition.side = int.Parse( arrListMobPosition[9] );
                        }
                        else
                        {
                            mobPosition.posId = -1;
                            mobPosition.side = 1;
                        }

                        // Normal mobs get a fixed spawn delay of 1.0 and move type 0.
                        mobPosition.m_SpawnDelay = 1.0f;
                        mobPosition.MoveType = 0;
                    }
                    else if ( arrListMobPosition[0] == "ROLLING_STONE" )
                    {
                        // ROLLING_STONE rows are type 1 with posId -1 and side 1. Columns 8 and 9
                        // give their spawn delay and move type.
                        DebugLog( "list2 Len : " + arrListMobPosition.Length );

                        mobPosition.m_Type = 1;
                        mobPosition.m_Name = arrListMobPosition[1];
                        mobPosition.m_Pos = new Vector3( float.Parse( arrListMobPosition[2], System.Globalization.CultureInfo.InvariantCulture ), float.Parse( arrListMobPosition[3], System.Globalization.CultureInfo.InvariantCulture ), float.Parse( arrListMobPosition[4], System.Globalization.CultureInfo.InvariantCulture ) );
                        mobPosition.m_Rotation = new Vector3( float.Parse( arrListMobPosition[5], System.Globalization.CultureInfo.InvariantCulture ), float.Parse( arrListMobPosition[6], System.Globalization.CultureInfo.InvariantCulture ), float.Parse( arrListMobPosition[7], System.Globalization.CultureInfo.InvariantCulture ) );
                        mobPosition.posId = -1;
                        mobPosition.side = 1;

                        mobPosition.m_SpawnDelay = float.Parse( arrListMobPosition[8], System.Globalization.CultureInfo.InvariantCulture );
                        mobPosition.MoveType = int.Parse( arrListMobPosition[9] );
                    }

                

                    // Every row in the block is added. A row whose first column matches neither
                    // tag keeps the default values of a new stMobPosition.
                    mobGroup.mList.Add( mobPosition );
                }
            }
        }

        strReader.Close();
    }

    public static bool GetMobGroup( int _nGroupIndex, out stMobGroup _mobGroup )
    {
        // Returns false with a default group when ReadMobPosition has not loaded that index.
        if ( dicMobGroup.TryGetValue( _nGroupIndex, out _mobGroup ) )
        {
            return true;
        }
        return false;
    }
    //[# MinimapPath TABLE #]
    public void ReadPathNode( bool bUseAssetBundle, string _strPath, out Vector3[] _arrPoint, out ArrayList _arrLinerIndex )
    {
        TextAsset pathData = null;
        // The linear index list is created before any early exit, so callers always get a list,
        // empty on failure. _arrPoint is null on every failure path.
        _arrLinerIndex = new ArrayList();

        _arrLinerIndex.Clear();

        if ( bUseAssetBundle )
        {
            // As in ReadMobPosition, only the last segment of _strPath names the asset in the
            // bundle.
            string[] splitFilePath = _strPath.Split( new char[] { '/' } );
            string fileName = splitFilePath[splitFilePath.Length - 1];
            pathData = DataAssetLoader.Load( fileName, typeof( TextAsset ) ) as TextAsset;
        }
        else
        {
            pathData = ResourcesLoadTableAtPath( _strPath, typeof( TextAsset ) ) as TextAsset;
        }

        if ( pathData == null )
        {
            DebugLog( "<color=orange>Can't read : " + _strPath + "</color>" );
            _arrPoint = null;
            return;
        }

        string strLineInfo;
        StringReader strReader = new StringReader( pathData.text );
        if ( ( strLineInfo = strReader.ReadLine() ) == null )
        {
            _arrPoint = null;
            return;
        }

        string[] arrListGroup = strLineInfo.Split( '\t' );
        // The first line must have exactly two columns, and the second is the point count; for
        // example, 24 gives a 24-slot array.
        if ( arrListGroup.Length != 2 ) //Differ Column Count
        {
            _arrPoint = null;
            return;
        }

        int nPointCount = int.Parse( arrListGroup[1] );
        _arrPoint = new Vector3[nPointCount];
        int i = 0;
        // Data lines fill _arrPoint in order until the count is reached, and later lines are
        // ignored. If the file runs short, the remaining slots stay at Vector3.zero.
        while ( ( strLineInfo = strReader.ReadLine() ) != null )
        {
            if ( strLineInfo.Length == 0 || strLineInfo[0] == '/' ) //주석 무시 ( '//' 으로 시작됨 )
                continue;

            arrListGroup = strLineInfo.Split( '\t' );

            if ( arrListGroup[0].Length == 0 )
                continue;

			float x = float.Parse( arrListGroup[0], System.Globalization.CultureInfo.InvariantCulture );
			float y = float.Parse( arrListGroup[1], System.Globalization.CultureInfo.InvariantCulture );
			float z = float.Parse( arrListGroup[2], System.Globalization.CultureInfo.InvariantCulture );

			if ( arrListGroup.Length > 3 )
			{
				// A fourth column equal to True (case-sensitive) records this point's index in
				// _arrLinerIndex; for example, the third point adds 2.
				if ( arrListGroup[3] == "True" )
					_arrLinerIndex.Add( i );
			}

            _arrPoint[i] = new Vector3(x, y, z);

            i++;
            if ( i >= nPointCount )
                break;
        }

        strReader.Close();
    }

    //[# Stage TABLE #]
    void ReadStageList( bool bUseAssetBundle )
    {
        DebugLog( "ReadStageList()" );
        // Cleared first, so each call rebuilds all stage data.
        dicEpisodeDatas.Clear();

        string fileName = "StageList";
        TextAsset stageListData = null;
        if ( bUseAssetBundle )
        {
            stageListData = DataAssetLoader.Load( fileName, typeof( TextAsset ) ) as TextAsset;
        }
        else
        {
            stageListData = ResourcesLoadTableAtPath( fileName, typeof( TextAsset ) ) as TextAsset;
        }

        if ( stageListData == null )
        {
            DebugLog( "<color=orange>Can't read : " + fileName + "</color>" );
            return;
        }

        StringReader strReader = new StringReader( stageListData.text );

        string strLineInfo;
        if ( ( strLineInfo = strReader.ReadLine() ) == null )

            return;
        if ( ( strLineInfo = strReader.ReadLine() ) == null )
            return;

        while ( ( strLineInfo = strReader.ReadLine() ) != null )
        {
            if ( strLineInfo.Length == 0 || strLineInfo[0] == '/' )
                continue;

            string[] arrStageGroup = strLineInfo.Split( '\t' );
            //Differ Column Count
            if ( arrStageGroup.Length != 69 )
            {
                // Any row that does not have exactly 69 columns is logged as an error, with its
                // length, and skipped.
                DebugLogError( "<color=magenta>Wrong table column : " + arrStageGroup + "</color> len : " + arrStageGroup.Length );
                continue;
            }

            if ( arrStageGroup[0].Length == 0 )
                continue;

            // Column 5 names the outer group. The same column is also stored as strStageNum below.
            string lobbyTopic = arrStageGroup[5].Trim( '"' );

            Dictionary<KeyValuePair<int, int>, stEpisode> groupData;
            // The outer dictionary gets one entry per distinct column-5 value, created the first
            // time that value appears.
            if ( dicEpisodeDatas.TryGetValue( lobbyTopic, out groupData ) == false )
            {
                groupData = new Dictionary<KeyValuePair<int, int>, stEpisode>();
                dicEpisodeDatas.Add( lobbyTopic, groupData );
            }


            int nIndex = int.Parse( arrStageGroup[0] );
            int nEpisode = int.Parse( arrStageGroup[4] );
            //EX)100, 1
            stEpisode episodeData;
            // The key is (episode, stage index), e.g. (100, 1). Because the stage index is part of
            // the key, each distinct row gets its own entry.
            // keyed as SetEpisode looks it up: (month: the stage type, series: the episode)
            KeyValuePair<int, int> episodeID = new KeyValuePair<int, int>( int.Parse( arrStageGroup[6] ), nEpisode );
            // Rows sharing the same outer group, stage type and episode share one stEpisode and
            // are appended to its listStage in file order.
            if ( groupData.TryGetValue( episodeID, out episodeData ) == false )
            {
                episodeData = new stEpisode();
                episodeData.listStage = new ArrayList();
                episodeData.listTestCol = new ArrayList();
                groupData.Add( episodeID, episodeData );
            }




            stStage stageData;
            stageData = new stStage();
            stageData.nIndex = int.Parse( arrStageGroup[0] );
            stageData.nSceneIndex = int.Parse( arrStageGroup[1] );
            stageData.iBGMIndex = int.Parse( arrStageGroup[2] );
            stageData.strTestID = arrStageGroup[3].Trim( '"' );
            stageData.nEpisode = int.Parse( arrStageGroup[4] );
            stageData.strStageNum = arrStageGroup[5].Trim( '"' );
            stageData.nStageType = int.Parse( arrStageGroup[6] );
            stageData.nStageEnemyMapID = int.Parse( arrStageGroup[7] );
            stageData.strStageDescKey = arrStageGroup[8].Trim( '"' );
            stageData.nRewardType = int.Parse( arrStageGroup[9] );
            stageData.fRewardValue = float.Parse( arrStageGroup[10], System.Globalization.CultureInfo.InvariantCulture );
            stageData.fMoneyAmount = float.Parse( arrStageGroup[11], System.Globalization.CultureInfo.InvariantCulture );
            stageData.fExpAmount = float.Parse( arrStageGroup[12], System.Globalization.CultureInfo.InvariantCulture );
            stageData.fMoneyAmount_2 = float.Parse( arrStageGroup[13], System.Globalization.CultureInfo.InvariantCulture );
            stageData.fExpAmount_2 = float.Parse( arrStageGroup[14], System.Globalization.CultureInfo.InvariantCulture );
            stageData.nRewardExpType = int.Parse( arrStageGroup[15] );
            stageData.nRewardMaterialGrade1 = int.Parse( arrStageGroup[16] );
            stageData.nRewardMaterialGrade2 = int.Parse( arrStageGroup[17] );
            stageData.nRewardMaterialGrade3 = int.Parse( arrStageGroup[18] );
            stageData.nRewardMaterialGrade4 = int.Parse( arrStageGroup[19] );
            stageData.nRewardMaterialGrade5 = int.Parse( arrStageGroup[20] );

            // The reward pair in columns 21 and 22 is always read. Columns 23 and 25 each add one
            // more pair when they are not NONE, and the pairs are taken in order from column 21.
            // For example, a non-NONE column 23 with NONE in column 25 gives a count of 2 and
            // reads columns 21-22 and 23-24.
            int nRewardGearCount = 1;
            if ( arrStageGroup[23].Trim( '"' ) != "NONE" )
                nRewardGearCount++;
            if ( arrStageGroup[25].Trim( '"' ) != "NONE" )
                nRewardGearCount++;

            stageData.arrReward_Material = new string[nRewardGearCount];
            stageData.Reward_Amount = new int[nRewardGearCount];
            for ( int i = 0; i < nRewardGearCount; i++ )
            {
                stageData.arrReward_Material[i] = arrStageGroup[21 + i * 2].Trim( '"' );
                stageData.Reward_Amount[i] = int.Parse( arrStageGroup[22 + i * 2].Trim( '"' ) );
            }
            // Columns 27 to 29 are kept as trimmed strings.
            stageData.nRewardRubyAmount = arrStageGroup[27].Trim( '"' );
            stageData.nSceneID = arrStageGroup[28].Trim( '"' );
            stageData.nNeedGrade = arrStageGroup[29].Trim( '"' );
            stageData.nStageBuff = int.Parse( arrStageGroup[30] );
            // Column 31 becomes the counter stage id through GetStringDefine.
            stageData.nCounterStageID = GetStringDefine( arrStageGroup[31].Trim( '"' ) );
            stageData.nPopUp = arrStageGroup[32].Trim( '"' );
            // Backslash-n sequences in the help text become line breaks.
            stageData.sHelpText = arrStageGroup[33].Trim( '"' ).Replace( "\\n", "\n" );
            stageData.nRewardConditionGoldItemID = new int[8];
            stageData.nRewardConditionGoldItemAmount = new int[8];
            // Eight gold-condition item/amount pairs come from columns 34 to 49; for example, i =
            // 2 reads columns 38 and 39.
            for ( int i = 0; i < 8; i++ )
            {
                stageData.nRewardConditionGoldItemID[i] = int.Parse( arrStageGroup[34 + i * 2] );
                stageData.nRewardConditionGoldItemAmount[i] = int.Parse( arrStageGroup[35 + i * 2] );
            }

            // The condition kind array has one slot for each of columns 50 and 51 that is not
            // NONE. It is filled from column 50 onward, so it may be empty.
            int nConditionCount = 0;
            if ( arrStageGroup[50].Trim( '"' ) != "NONE" )
                nConditionCount++;

            if ( arrStageGroup[51].Trim( '"' ) != "NONE" )
                nConditionCount++;

            stageData.sConditionCheckKind = new string[nConditionCount];
            for ( int i = 0; i < stageData.sConditionCheckKind.Length; i++ )
            {
                stageData.sConditionCheckKind[i] = arrStageGroup[50 + i].Trim( '"' );
            }

            stageData.nConditionCheckAmount = new int[3];
            stageData.nConditionCheckParam = new int[3];

            // There are three amount/param pairs in columns 52 to 57.
            for ( int i = 0; i < 3; i++ )
            {
                stageData.nConditionCheckAmount[i] = int.Parse( arrStageGroup[52+i*2] );
                stageData.nConditionCheckParam[i] = int.Parse( arrStageGroup[53+i*2] );
            }

            // the level's path, mob generator, bosses (and their versus scenes), music, camera start and name key
            stageData.strPathNodeScript = arrStageGroup[58].Trim( '"' );
            stageData.strMobGenScript = arrStageGroup[59].Trim( '"' );
            // A NONE boss column gives empty boss and versus arrays. Otherwise columns 60 and 61
            // are both comma lists, and each entry of column 61 must be an integer.
            stageData.strBoss = arrStageGroup[60].Trim( '"' ) == "NONE" ? new string[0] : arrStageGroup[60].Trim( '"' ).Split( ',' );
            stageData.nBossVersusIndex = stageData.strBoss.Length == 0 ? new int[0] : Array.ConvertAll( arrStageGroup[61].Trim( '"' ).Split( ',' ), int.Parse );
            // Music is always parsed as a comma list of integers, so column 62 has no NONE form.
            stageData.nMusic = Array.ConvertAll( arrStageGroup[62].Trim( '"' ).Split( ',' ), int.Parse );
            stageData.cameraMode = int.Parse( arrStageGroup[63] );
            stageData.fStartX = float.Parse( arrStageGroup[64], System.Globalization.CultureInfo.InvariantCulture );
            stageData.fStartY = float.Parse( arrStageGroup[65], System.Globalization.CultureInfo.InvariantCulture );
            stageData.fStartZ = float.Parse( arrStageGroup[66], System.Globalization.CultureInfo.InvariantCulture );
            stageData.strStageNameKey = arrStageGroup[67].Trim( '"' );
            // the adjutant items the stage gives (ids, comma-separated; NONE: none)
            stageData.adjutantItems_ = arrStageGroup[68].Trim( '"' ) == "NONE" ? new int[0] : Array.ConvertAll( arrStageGroup[68].Trim( '"' ).Split( ',' ), int.Parse );

            episodeData.listStage.Add( stageData );
            // Stores the episode back under its key after the stage has been appended.
            groupData[episodeID] = episodeData;
        }

        strReader.Close();
    }

    //[# MobWave TABLE #]
    void ReadMobWaveRaidInfo( bool bUseAssetBundle )
    {
        // A fresh five-slot array is made on each call, so a slot with no row stays at its default
        // value.
        sMobWaveRaidInfo = new stMonsterWaveRaidInfo[5];
        DebugLog( "ReadMobWaveRaidInfo()" );
        string fileName = "MonsterWaveRaidInfo";
        TextAsset mobWaveRaidData = null;
        if ( bUseAssetBundle )
        {
            mobWaveRaidData = DataAssetLoader.Load( fileName, typeof( TextAsset ) ) as TextAsset;
        }
        else
        {
            mobWaveRaidData = ResourcesLoadTableAtPath( fileName, typeof( TextAsset ) ) as TextAsset;
        }

        if ( mobWaveRaidData == null )
        {
            DebugLog( "<color=orange>Can't read : " + fileName + "</color>" );
            return;
        }

        StringReader strReader = new StringReader( mobWaveRaidData.text );


        string strLineInfo;
        if ( ( strLineInfo = strReader.ReadLine() ) == null )

            return;
        if ( ( strLineInfo = strReader.ReadLine() ) == null )
            return;

        while ( ( strLineInfo = strReader.ReadLine() ) != null )
        {
            if ( strLineInfo.Length == 0 || strLineInfo[0] == '/' )
                continue;

            string[] arrMonsterWaveRaidInfo = strLineInfo.Split( '\t' );
            //Differ Column Count
            if ( arrMonsterWaveRaidInfo.Length != 12 )
            {
                DebugLog( "<color=magenta>Wrong table column : " + arrMonsterWaveRaidInfo + "</color>" );
                continue;
            }

            if ( arrMonsterWaveRaidInfo[0].Length == 0 )
                continue;

            // Column 0 is a name that GetStringDefine maps to a slot. Results outside 0 to 4 are
            // dropped, and a later row for the same slot replaces the earlier one.
            int nRaidIndex = GetStringDefine( arrMonsterWaveRaidInfo[0] );

            if ( nRaidIndex < 0 || nRaidIndex >= sMobWaveRaidInfo.Length )
                continue;

            sMobWaveRaidInfo[nRaidIndex] = new stMonsterWaveRaidInfo();
            // Columns 1 to 11 in order: wave value, skin, the HP, ATK and DEF ratios, effect, two
            // target colors, spawn interval, then fMaxF and fMinF.
            sMobWaveRaidInfo[nRaidIndex].nWaveValue = int.Parse( arrMonsterWaveRaidInfo[1] );
            sMobWaveRaidInfo[nRaidIndex].sMonsterSkinCol = arrMonsterWaveRaidInfo[2].Trim( '"' );
            sMobWaveRaidInfo[nRaidIndex].fHpRatio = float.Parse( arrMonsterWaveRaidInfo[3], System.Globalization.CultureInfo.InvariantCulture );
            sMobWaveRaidInfo[nRaidIndex].fAtkRatio = float.Parse( arrMonsterWaveRaidInfo[4], System.Globalization.CultureInfo.InvariantCulture );
            sMobWaveRaidInfo[nRaidIndex].fDefRatio = float.Parse( arrMonsterWaveRaidInfo[5], System.Globalization.CultureInfo.InvariantCulture );
            sMobWaveRaidInfo[nRaidIndex].sMobEffectCol = arrMonsterWaveRaidInfo[6].Trim( '"' );
            sMobWaveRaidInfo[nRaidIndex].sFindTargetColor = arrMonsterWaveRaidInfo[7].Trim( '"' );
            sMobWaveRaidInfo[nRaidIndex].sAttackTargetColor = arrMonsterWaveRaidInfo[8].Trim( '"' );
            sMobWaveRaidInfo[nRaidIndex].fUnitSpawnInterval = float.Parse( arrMonsterWaveRaidInfo[9], System.Globalization.CultureInfo.InvariantCulture );
            sMobWaveRaidInfo[nRaidIndex].fMaxF = float.Parse( arrMonsterWaveRaidInfo[10], System.Globalization.CultureInfo.InvariantCulture );
            sMobWaveRaidInfo[nRaidIndex].fMinF = float.Parse( arrMonsterWaveRaidInfo[11], System.Globalization.CultureInfo.InvariantCulture );
        }

        strReader.Close();
    }

    void ReadMobWaveTable( bool bUseAssetBundle )
    {
        DebugLog( "ReadMobWaveTable()" );
        listMobWave.Clear();
        string fileName = "MonsterWaveTable";
        TextAsset mobWaveData = null;
        if ( bUseAssetBundle )
        {
            mobWaveData = DataAssetLoader.Load( fileName, typeof( TextAsset ) ) as TextAsset;
        }
        else
        {
            mobWaveData = ResourcesLoadTableAtPath( fileName, typeof( TextAsset ) ) as TextAsset;
        }

        if ( mobWaveData == null )
        {
            DebugLog( "<color=orange>Can't read : " + fileName + "</color>" );
            return;
        }

        StringReader strReader = new StringReader( mobWaveData.text );


        string strLineInfo;
        if ( ( strLineInfo = strReader.ReadLine() ) == null )

            return;
        if ( ( strLineInfo = strReader.ReadLine() ) == null )
            return;

        // One stMonsterWave variable is reused for every row. Each row assigns all its fields and
        // gives it new arrMobs and arrMobSpawnTiming arrays before it is added.
        stMonsterWave wave = new stMonsterWave();
        while ( ( strLineInfo = strReader.ReadLine() ) != null )
        {
            if ( strLineInfo.Length == 0 || strLineInfo[0] == '/' )
                continue;

            string[] arrWaveGroup = strLineInfo.Split( '\t' );
            //Differ Column Count
            if ( arrWaveGroup.Length != 13 )
            {
                DebugLog( "<color=magenta>Wrong table column : " + arrWaveGroup + "</color>" );
                continue;
            }

            if ( arrWaveGroup[0].Length == 0 )
                continue;


           
            

            wave.nIndex = int.Parse( arrWaveGroup[0] );
            wave.strMobGenScript = arrWaveGroup[1].Trim( '"' );
            // Four mob/spawn-timing pairs come from columns 2 to 9; for example, the third mob is
            // column 6, with its timing in column 7.
            wave.arrMobs = new int[4];
            wave.arrMobSpawnTiming = new int[4];
            wave.arrMobs[0] = int.Parse(arrWaveGroup[2]);
            wave.arrMobSpawnTiming[0] = int.Parse(arrWaveGroup[3]);
            wave.arrMobs[1] = int.Parse(arrWaveGroup[4]);
            wave.arrMobSpawnTiming[1] = int.Parse(arrWaveGroup[5]);
            wave.arrMobs[2] = int.Parse(arrWaveGroup[6]);
            wave.arrMobSpawnTiming[2] = int.Parse(arrWaveGroup[7]);
            wave.arrMobs[3] = int.Parse(arrWaveGroup[8]);
            wave.arrMobSpawnTiming[3] = int.Parse(arrWaveGroup[9]);
            // Column 10 goes through GetStringDefine, and columns 11 and 12 are kept as trimmed
            // strings.
            wave.bonusWaveCount = GetStringDefine(arrWaveGroup[10].Trim('"'));
            wave.cMonType = arrWaveGroup[11].Trim('"');
            wave.cAddUp = arrWaveGroup[12].Trim('"');

            listMobWave.Add( wave );
        }

        strReader.Close();
    }

    void ReadMobRaidTable( bool bUseAssetBundle )
    {
        DebugLog( "ReadMobRaidTable()" );
        // Cleared first. Rows are appended in file order with no check for a repeated nIndex.
        dicMobRaid.Clear();
        string fileName = "GuardianGenerator";
        TextAsset mobRaidData = null;
        if ( bUseAssetBundle )
        {
            mobRaidData = DataAssetLoader.Load( fileName, typeof( TextAsset ) ) as TextAsset;
        }
        else
        {
            mobRaidData = ResourcesLoadTableAtPath( fileName, typeof( TextAsset ) ) as TextAsset;
        }

        if ( mobRaidData == null )
        {
            DebugLog( "<color=orange>Can't read : " + fileName + "</color>" );
            return;
        }

        StringReader strReader = new StringReader( mobRaidData.text );


        string strLineInfo;
        if ( ( strLineInfo = strReader.ReadLine() ) == null )

            return;
        if ( ( strLineInfo = strReader.ReadLine() ) == null )
            return;

        while ( ( strLineInfo = strReader.ReadLine() ) != null )
        {
            if ( strLineInfo.Length == 0 || strLineInfo[0] == '/' )
                continue;

            string[] arrMobRaid = strLineInfo.Split( '\t' );
            //Differ Column Count
            if ( arrMobRaid.Length != 8 )
            {
                DebugLog( "<color=magenta>Wrong table column : " + arrMobRaid + "</color>" );
                continue;
            }

            if ( arrMobRaid[0].Length == 0 )
                continue;
            
            stMonsterRaid raid = new stMonsterRaid();
            raid.nIndex = int.Parse( arrMobRaid[0] );
            raid.strMob = arrMobRaid[1].Trim( '"' );
            raid.strWalkType = arrMobRaid[2].Trim( '"' );
            // The table gives only X and Z of the start position, with column 5 as the spawn
            // rotation about Y.
            raid.fStartX = float.Parse( arrMobRaid[3], System.Globalization.CultureInfo.InvariantCulture );
            raid.fStartZ = float.Parse( arrMobRaid[4], System.Globalization.CultureInfo.InvariantCulture );
            raid.fSpawnRot_Y = float.Parse( arrMobRaid[5], System.Globalization.CultureInfo.InvariantCulture );
            raid.strType = arrMobRaid[6].Trim( '"' );
            raid.strSceneName = arrMobRaid[7].Trim( '"' );
            
            dicMobRaid.Add( raid );
        }

        strReader.Close();
    }
}
