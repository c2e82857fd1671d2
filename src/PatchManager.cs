/*
 * Keeps a client's downloaded asset bundles in step with a server patch list, and appends
 * downloaded pieces into existing bundle files. Control starts at DownloadAppPatchList or
 * DownloadPatchList and runs through coroutines that fetch the tab-separated list and compare its
 * versions with the locally stored one. Depending on that comparison, they either queue downloads
 * or go straight to merging. Once bReadyDownload is true, Update calls Patching each frame, which
 * starts one WWWDownloader at a time; the coroutine waiting on it advances nPatchIndex and re-arms
 * readytoDownload. After the last index completes, MergeBundlesAll runs and NoticeCtrl records a
 * final state that can be set only once.
 */
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.IO;
using System.Text;
using System;
using System.Threading;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PatchManager : MonoBehaviour
{
    /// <summary>
    /// This class never sets it to true. Update does nothing until it is true, and a failed
    /// download clears it so Update stops again.
    /// </summary>
    public bool bReadyDownload = false;
    /// <summary>
    /// One-at-a-time latch. It is set after the list is read and after each finished download, and
    /// cleared as soon as Patching starts a download, so Update never starts a second transfer
    /// while one is running.
    /// </summary>
    private bool readytoDownload = false;

    /// <summary>
    /// Lines of the server list split on '\n'. Index 0 is a header row that the parse loops skip,
    /// so entry i is list line i. It is set to null when CheckBundlesExist switches to
    /// PatchingList.
    /// </summary>
    private string[] strReadPatchList = null;
    /// <summary>
    /// Names of missing bundles built by CheckBundlesExist. Slot 0 is an empty placeholder, so real
    /// entries start at index 1 as in strReadPatchList.
    /// </summary>
    private string[] PatchingList = null;
    public bool bNeedDonwload = false;
    public string strAppPatchListURL;
    /// <summary>
    /// Index of the entry being fetched in whichever list is active; it is incremented after each
    /// finished download.
    /// </summary>
    public int nPatchIndex = 0;
    public string stringFileName;
    public WWWDownloader wwwPatch = null;
    public float fProgress = 0.0f;
    public float fProgressAll = 0.0f;
    /// <summary>
    /// First index that needed a download, or -1 until Patching finds one. Update measures overall
    /// progress from here.
    /// </summary>
    public int PatchStart = -1;
    public int PatchCount = -1;
    public int CurrentPatchVersion = 0;
    /// <summary>
    /// Last valid index of the active list (its length minus one). Finishing a download at or past
    /// it starts the merge.
    /// </summary>
    public int PatchListCount = 0;
    /// <summary>
    /// Number of list rows still to fetch, set by DownloadingPatchList and read only by Update for
    /// progress. While it is 0, fProgressAll comes only from DownloadingPatchBytes.
    /// </summary>
    private int PatchListCount2Patch = 0;
    public bool bFinished = false;
    public E_PATCH_STATE ePatchState;
    /// <summary>
    /// Set when MergeBundlesAll starts. It halts Update and keeps the merge from being started
    /// twice.
    /// </summary>
    public bool isMergeStart = false;
    /// <summary>
    /// Called for each merged bundle with its name, a running position and the count of distinct
    /// list lines.
    /// </summary>
    public System.Action<string, int, int> OnMergeCallback;
    private string outFolderName = "/Bundles";
    private string versionName = "PatchVersion";
    /// <summary>
    /// Seconds without any received data before a download thread gives up.
    /// </summary>
    private const double dTime = 60.0f;
    public static readonly string HOST_IDC = TKClientConfig.SERVER_HOST;
    public static readonly string HOST_AZURE = TKClientConfig.SERVER_HOST;
    /// <summary>
    /// Parsed columns of the server list, rebuilt on each list download. It is static because the
    /// static CheckCRC reads it from the download thread.
    /// </summary>
    private static List<stPatchFileInfo> mPatchFileInfo = new List<stPatchFileInfo>();
    /// <summary>
    /// Base URL of the patch list; DownloadPatchList appends a subfolder chosen by
    /// TKClientConfig.IS_TEST.
    /// </summary>
    protected string strSVN_URL = HOST_IDC;
    public static int PATCH_VERSION = 0;
    /// <summary>
    /// One list row, whose tab columns are version, file name, byte size and CRC text in that
    /// order. Columns a row lacks keep their default values.
    /// </summary>
    private struct stPatchFileInfo
    {
        public int serverVersion;
        public string filename;
        public int size;
        public string crc;
    };
    /// <summary>
    /// Loads the stored patch version into PATCH_VERSION and makes sure the bundle output folder
    /// exists. If the version file is absent, PATCH_VERSION keeps its current value (0 on a first
    /// run), and non-numeric content makes int.Parse throw. WriteVersion uses the versionName built
    /// here, so this must run before any download completes.
    /// </summary>
    private void ReadVersion()
    {
        // each patch list download (a retry too) names the version file anew
        versionName = "PatchVersion";
        if (TKClientConfig.IS_TEST)
        {
            versionName += "_Test";
        }
        versionName += ".txt";
        string patchPath = MainController.dataMgr.GetDocPath() + "/" + versionName;
        if (File.Exists(patchPath))
        {
            string strVersion = File.ReadAllText(patchPath, Encoding.UTF8);
            DataManager.DebugLog("Patch Version : " + strVersion);
            PATCH_VERSION = int.Parse(strVersion);
        }

        // DownloadPatchList chooses outFolderName before calling this, so the matching test or
        // live folder is the one created.
        string finalFloderName = MainController.dataMgr.GetDataPath() + outFolderName;
        if (!Directory.Exists(finalFloderName))
        {
            Directory.CreateDirectory(finalFloderName);
        }
    }
    /// <summary>
    /// Local bundle-format version. DownloadingAppPatchList stops the update when this is below
    /// APP_VERSION.
    /// </summary>
    public static int PATCHBUNDLE_VERSION = 1;
    public static bool FORCE_UPDATE = false;
    /// <summary>
    /// Reads and writes pass straight through to a DataManager flag, so this shares its state with
    /// that class.
    /// </summary>
    public static bool bComplete { get { return DataManager.isDownloadPatchDBManager; } set { DataManager.isDownloadPatchDBManager = value; } }
    public static int APP_VERSION = 0;
    /// <summary>
    /// Reads BundlePatchVersion.txt into PATCHBUNDLE_VERSION; when the file is absent the value
    /// stays at its default of 1.
    /// </summary>
    private void ReadBundleVersion()
    {
        string patchPath = MainController.dataMgr.GetDocPath() + "/BundlePatchVersion.txt";
        if (File.Exists(patchPath))
        {
            string strVersion = File.ReadAllText(patchPath, Encoding.UTF8);
            DataManager.DebugLog("Patch Version : " + strVersion);
            PATCHBUNDLE_VERSION = int.Parse(strVersion);
        }
    }
    /// <summary>
    /// Stores CurrentPatchVersion, the version of the row last chosen by Patching or adopted in
    /// DownloadingPatchList, so a later run resumes after it.
    /// </summary>
    private void WriteVersion()
    {
        string strPatchPath = MainController.dataMgr.GetDocPath() + "/" + versionName;
        File.WriteAllText(strPatchPath, CurrentPatchVersion.ToString());
    }
    // Update is called once per frame
    void Update()
    {
        if (!bReadyDownload)
            return;
        if (isMergeStart)
            return;
        // Once NoticeCtrl has set bFinished, neither downloads nor progress updates run again.
        if (!bFinished)
        {
            // Only one list is non-null at a time, so the second test applies only after
            // CheckBundlesExist has switched modes. Patching does nothing while a download is in
            // flight.
            if ((strReadPatchList != null && nPatchIndex < strReadPatchList.Length) ||
                (PatchingList != null && nPatchIndex < PatchingList.Length))
            {
                Patching();
            }
            if (wwwPatch != null)
            {
                fProgress = wwwPatch.progress;
                // Maps the current file's fraction into its slice of the overall bar. Example:
                // PatchStart 3, PatchListCount2Patch 4 and nPatchIndex 4 give min 0.25 and max
                // 0.5, so an fProgress of 0.6 yields 0.25 + 0.25 × 0.6 = 0.4. The clamps keep the
                // slice inside 0..1.
                if (PatchListCount2Patch > 0)
                {
                    int currIndex = nPatchIndex - PatchStart;
                    float min = (float)currIndex / (float)PatchListCount2Patch;
                    if (min < 0)
                        min = 0;
                    float max = (float)(currIndex + 1) / (float)PatchListCount2Patch;
                    if (max > 1)
                        max = 1;
                    float delta = (max - min);
                    fProgressAll = min + delta * fProgress;
                }
            }
        }
    }
    
    /// <summary>
    /// Scans forward from nPatchIndex for the next entry to fetch and starts exactly one download.
    /// In list mode a row qualifies when its first column is a version above PATCH_VERSION; in
    /// PatchingList mode any non-empty name qualifies. If nothing qualifies, no download starts and
    /// readytoDownload stays set.
    /// </summary>
    private void Patching()
    {
        if (readytoDownload)
        {
            if(strReadPatchList != null)
            {
                if (nPatchIndex >= strReadPatchList.Length) return;
                
                for(int i = nPatchIndex; i < strReadPatchList.Length; ++ i)
                {
                    string[] Result = strReadPatchList[i].Split('\t');
                    if (Result.Length > 1)
                    {
                        // This is the value WriteVersion stores once the file arrives, so the
                        // saved version moves forward one row at a time.
                        CurrentPatchVersion = int.Parse(Result[0]);
                        if (CurrentPatchVersion > PATCH_VERSION)
                        {
                            // Records the first index that needed work; later calls leave it
                            // unchanged.
                            if (PatchStart < 0)
                            {
                                PatchStart = i;
                                PatchCount = PatchListCount - PatchStart;
                                DataManager.DebugLog("[PatchManager] PatchCount = " + PatchCount);                                
                            }
                            Result[1] = Result[1].Trim();
                            Result[1] = MainController.dataMgr.AddPlatformBundleName(Result[1]);
                            DataManager.DebugLog("Patch Index : " + i + " Version : " + CurrentPatchVersion + " len : " + Result[1].Length);
                            DownloadPatchBytes(Result[1]);
                            // Cleared before the download finishes, so later frames skip the scan
                            // until DownloadingPatchBytes sets it again.
                            readytoDownload = false;
                            nPatchIndex = i;
                            break;
                        }
                    }
                    else
                        nPatchIndex = i;
                }
            }
            else if (PatchingList != null)
            {
                if (nPatchIndex >= PatchingList.Length) return;
                for (int i = nPatchIndex; i < PatchingList.Length; ++i)
                {
                    string strPatchFileName = PatchingList[i];
                    if (!string.IsNullOrEmpty(strPatchFileName))
                    {
                        if (PatchStart < 0)
                        {
                            PatchStart = i;
                            PatchCount = PatchListCount - PatchStart;
                            DataManager.DebugLog("[PatchManager] PatchCount = " + PatchCount);
                        }
                        // Passing false keeps the stored version unchanged, because these
                        // downloads replace missing files rather than apply new versions.
                        DownloadPatchBytes(strPatchFileName, false);
                        readytoDownload = false;
                        nPatchIndex = i;
                        break;
                    }
                    else
                        nPatchIndex = i;
                }
            }
        }
    }

    /// <summary>
    /// Entry point for the bundle update: picks the list subfolder and output folder, reads both
    /// local versions, then starts the list download. The order matters because ReadVersion creates
    /// the folder named in outFolderName.
    /// </summary>
    public void DownloadPatchList()
    {
        DataManager.DebugLog("Start ReadPatchList");
        if (TKClientConfig.IS_TEST)
        {
            strSVN_URL = HOST_IDC + "patch_idc/";
            outFolderName = "/Bundles_Test";
        }
        else
        {
            strSVN_URL = HOST_IDC + "patch_aws/";
        }
        ReadVersion();
        ReadBundleVersion();
        StartCoroutine(DownloadingPatchList());
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Downloads and parses the server list, then picks one of three outcomes. If the last row's
    /// version equals the local one, existing files are checked. If no row is at or above the local
    /// version, the latest version is adopted and saved before files are checked. Otherwise a
    /// download is flagged. readytoDownload is set at the end in every case except a request error.
    /// </summary>
    private IEnumerator DownloadingPatchList()
    {
        string strTmpPatchListURL = strSVN_URL + "PatchList-Taiwan.html";
        DataManager.DebugLog("[DownloadingPatchList] url = " + strTmpPatchListURL);
        WWWForm form = new WWWForm();
        // With a WWWForm the request is a POST, so this value goes in the form body, not in an
        // HTTP header.
        form.AddField("Cache-Control", "no-cache");

        WWW wwwDownload = new WWW(strTmpPatchListURL, form);
        yield return wwwDownload;

        if (wwwDownload.error != null)
        {
            string errMsg = wwwDownload.error;
            NoticeCtrl(false, E_PATCH_STATE.E_CANNOT_READ_PATCH_LIST);
            DataManager.DebugLog("[DownloadingPatchList] wwwDownload.error = " + errMsg);
        }
        else if (wwwDownload.isDone)
        {
            DataManager.DebugLog("[DownloadingPatchList] Done Read PatchList");
            string strReadVersion = wwwDownload.text;
            DataManager.DebugLog(strReadVersion);
            strReadPatchList = strReadVersion.Split('\n');
            // Index of the last line; that row's version is compared with the local one below.
            PatchListCount = strReadPatchList.Length - 1;
            DataManager.DebugLog("[DownloadingPatchList] PatchListCount : " + PatchListCount);
            mPatchFileInfo.Clear();
            // Starts at 1 to skip the header row. A row whose first or third column isn't numeric
            // makes int.Parse throw, which ends the coroutine.
            for (int i = 1; i < strReadPatchList.Length; ++i)
            {
                stPatchFileInfo info = new stPatchFileInfo();
                string[] Result = strReadPatchList[i].Split('\t');
                if (Result.Length > 0)
                {
                    info.serverVersion = int.Parse(Result[0]);
                }
                if (Result.Length > 1)
                {
                    info.filename = Result[1];
                }
                if (Result.Length > 2)
                {
                    info.size = int.Parse(Result[2]);
                }
                if (Result.Length > 3)
                {
                    info.crc = Result[3];
                }
                mPatchFileInfo.Add(info);
            }
            string[] ResultLast = strReadPatchList[PatchListCount].Split('\t');
            if (ResultLast.Length > 1)
            {
                int nCurrVersion = int.Parse(ResultLast[0]);
                if (nCurrVersion == PATCH_VERSION)
                {
                    DataManager.DebugLog("[DownloadingPatchList] PATCH_VERSION : " + PATCH_VERSION);
                    CheckBundlesExist();
                }
                else
                {
                    bool bFind = false;
                    // Finds the first row at or above the local version. Example with rows 1 to 5
                    // at versions 10 to 14: a local 12 stops at row 3 and leaves 5 − 3 = 2 rows. A
                    // local 9 stops at row 1 (version 10), giving 5 − 1 + 1 = 5, because that row
                    // is new as well.
                    for (int i = 1; i <= PatchListCount; ++i)
                    {
                        string[] ResultOne = strReadPatchList[i].Split('\t');
                        int nVersionLine = int.Parse(ResultOne[0]);
                        DataManager.DebugLog("nVersionLine : " + nVersionLine + " PATCH_VERSION : " + PATCH_VERSION);
                        if (nVersionLine >= PATCH_VERSION)
                        {
                            PatchListCount2Patch = PatchListCount - i;
                            if (nVersionLine > PATCH_VERSION)
                                PatchListCount2Patch++;
                            DataManager.DebugLog("PatchListCount2Patch : " + PatchListCount2Patch);
                            bFind = true;
                            break;
                        }
                    }
                    if (bFind == false)
                    {
                        DataManager.DebugLog("[DownloadingPatchList] bFind : " + bFind);
                        PATCH_VERSION = nCurrVersion;
                        CurrentPatchVersion = PATCH_VERSION;
                        WriteVersion();
                        CheckBundlesExist();
                    }
                    else
                    {
                        DataManager.DebugLog("[DownloadingPatchList] bNeedDonwload : " + bNeedDonwload);
                        bNeedDonwload = true;
                    }
                }
            }
            readytoDownload = true;
        }
    }

    /// <summary>
    /// Linear search using ordinal string equality; the foreach casts each ArrayList element to
    /// string.
    /// </summary>
    bool FindStringInList(System.Collections.ArrayList Array, string strElement)
    {
        foreach (string list in Array)
        {
            if (list == strElement)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Builds a de-duplicated list of every bundle named in the list and checks which are absent
    /// from the output folder. If none are missing, the merge starts once. Otherwise Patching
    /// switches to PatchingList mode with the index reset to 0, so only missing files are fetched.
    /// </summary>
    public void CheckBundlesExist()
    {
        DataManager.DebugLog("CheckBundlesExist()");
        System.Collections.ArrayList mPatchedList = new System.Collections.ArrayList();
        
        for (int i = 0; i < strReadPatchList.Length; ++i)
        {
            string[] Result = strReadPatchList[i].Split('\t');
            if (Result.Length > 1)
            {
                Result[1] = Result[1].Trim();
                Result[1] = MainController.dataMgr.AddPlatformBundleName(Result[1]);
                if (!FindStringInList(mPatchedList, Result[1]))
                {
                    DataManager.DebugLog("Add filename : " + Result[1]);
                    mPatchedList.Add(Result[1]);
                }
            }
        }

        bool bNeedToDownload = false;
        List<string> downloadFileList = new List<string>();
        // Placeholder at slot 0, so Count − 1 is the last real index and Patching skips this empty
        // entry.
        downloadFileList.Add(string.Empty);
        for (int i = 0; i < mPatchedList.Count; ++i)
        {
            {
                string strBundleFileName = (string)mPatchedList[i];
                string strFullPath = MainController.dataMgr.GetDataPath() + outFolderName + "/" + strBundleFileName;
                DataManager.DebugLog("[CheckBundlesExist] strFullPath : " + strFullPath);
                if (!File.Exists(strFullPath))
                {
                    // A missing piece whose name contains "Chunk" counts as present when the
                    // bundle named by the text before "Chunk" exists, since pieces are appended
                    // into that file. Example: "mapChunk1" is checked as the bundle built from
                    // "map".
                    if (strFullPath.Contains("Chunk"))
                    {
                        string filename = strBundleFileName.Substring(0, strBundleFileName.IndexOf("Chunk"));
                        DataManager.DebugLog("[CheckBundlesExist] filename : " + filename);
                        filename = MainController.dataMgr.AddPlatformBundleName(filename);
                        DataManager.DebugLog("[CheckBundlesExist] filenameWithExt : " + filename);
                        strFullPath = MainController.dataMgr.GetDataPath() + outFolderName + "/" + filename;
                        DataManager.DebugLog("[CheckBundlesExist] strFullPath : " + strFullPath);
                        if (File.Exists(strFullPath))
                            continue;
                    }
                    bNeedToDownload = true;
                    DataManager.DebugLog("[CheckBundlesExist] Not Exist : " + strBundleFileName);
                    downloadFileList.Add(strBundleFileName);
                }
            }
        }

        if (!bNeedToDownload)
        {
            if (!isMergeStart)
            {
                StartCoroutine(MergeBundlesAll());
                isMergeStart = true;
            }
        }
        else
        {
            bNeedDonwload = true;
            nPatchIndex = 0;
            PatchListCount = downloadFileList.Count - 1;
            // Nulling this makes Patching and MergeBundlesAll use PatchingList from here on.
            strReadPatchList = null;
            PatchingList = downloadFileList.ToArray();
        }
    }

    /// <summary>
    /// Alternative entry point that checks the app version list first; the bundle update runs only
    /// when the local bundle version is current.
    /// </summary>
    public void DownloadAppPatchList()
    {
        DataManager.DebugLog("DownloadAppPatchList()");
        StartCoroutine(DownloadingAppPatchList());
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    private IEnumerator DownloadingAppPatchList()
    {
        string url = strAppPatchListURL;
        WWW wwwDownload = new WWW(url);
        yield return wwwDownload;

        if (wwwDownload.error != null)
        {
            string strError = wwwDownload.error;
            NoticeCtrl(false, E_PATCH_STATE.E_CANNOT_READ_APP_VERSION);
            DataManager.DebugLog(strError);
        }
        else if (wwwDownload.isDone)
        {
            DataManager.DebugLog("Done Read BundlePatchList");
            string strReadVersion = wwwDownload.text;
            string[] strReadList = strReadVersion.Split('\n');
            string[] ResultLine1 = strReadList[1].Split('\t');
            APP_VERSION = int.Parse(ResultLine1[0]);
            if (PATCHBUNDLE_VERSION < APP_VERSION)
            {
                yield break;
            }
            DownloadPatchList();
        }
    }

    /// <summary>
    /// Records the outcome and marks patching finished. Only the first call takes effect, because
    /// later calls return on bFinished. A completed patch also makes the data manager load the
    /// bundles.
    /// </summary>
    private void NoticeCtrl(bool bSetResVersion, E_PATCH_STATE eState)
    {
        if (bFinished) return;
        ePatchState = eState;
        DataManager.DebugLog("Notice to Ctrl : " + eState);
        if (eState == E_PATCH_STATE.E_PATCH_COMPLETED)
        {
            MainController.dataMgr.LoadBundles();
        }
        bFinished = true;
    }

    /// <summary>
    /// Builds the bundle URL. Example: outside test mode, "a.bundle" becomes HOST_AZURE +
    /// "Bundles_AWS/Taiwan/a.bundle".
    /// </summary>
    private string GetDownloadPath(string strFileName)
    {
        string downloadPath = string.Empty;
        if (TKClientConfig.IS_TEST)
        {
            downloadPath = HOST_AZURE + "Bundles_IDC/";
        }
        else
        {
            downloadPath = HOST_AZURE + "Bundles_AWS/";
        }
        downloadPath += "Taiwan/";
        downloadPath += strFileName;
        return downloadPath;
    }
    
    private void DownloadPatchBytes(string strFileName, bool bUpdatePatchVersion = true)
    {
        DataManager.DebugLog("Download File : [" + strFileName + "]");
        StartCoroutine(DownloadingPatchBytes(strFileName, bUpdatePatchVersion));
    }
    
    /// <summary>
    /// Runs one download, then advances the queue. On error it stops Update and reports the
    /// failure. On success it may record the version, starts the merge if this was the last index,
    /// updates progress, and re-arms Patching.
    /// </summary>
    private IEnumerator DownloadingPatchBytes(string strFileName, bool bUpdatePatchVersion)
    {
        stringFileName = strFileName;
        string downloadPath = GetDownloadPath(strFileName);

        DataManager.DebugLog("Patching File : [" + downloadPath + "]");
        wwwPatch = new WWWDownloader(downloadPath, MainController.dataMgr.GetDataPath() + outFolderName + "/");

        // Yielding a plain object makes Unity resume on the next frame, so this checks the
        // thread's finish flag once per frame.
        do
        {
            yield return wwwPatch;
        }
        while (!wwwPatch.isFinish);
        {
            if (wwwPatch.errorMessage != null)
            {
                string err = wwwPatch.errorMessage;
                bReadyDownload = false;
                NoticeCtrl(false, E_PATCH_STATE.E_CANNOT_DOWNLOAD_PATCH_FILE);
                DataManager.DebugLog(err);
                yield break;
            }
            else if(wwwPatch.isFinish)
            {
                DataManager.DebugLog("Save File : " + stringFileName);
                fProgress = 1.0f;
                wwwPatch.Dispose();
                wwwPatch = null;
                if (bUpdatePatchVersion)
                {
                    WriteVersion();
                }
                DataManager.DebugLog("nPatchIndex : " + nPatchIndex + " PatchListCount : " + PatchListCount);
                // Example: PatchingList ["", a, b] has PatchListCount 2, so the merge starts right
                // after b, at index 2, finishes.
                if (nPatchIndex >= PatchListCount && !isMergeStart)
                {
                    StartCoroutine(MergeBundlesAll());
                    isMergeStart = true;
                }
                if (PatchListCount > 0)
                    fProgressAll = (float)nPatchIndex / (float)PatchListCount;
                nPatchIndex++;
                readytoDownload = true;
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
        }

    }

    /// <summary>
    /// Writes a fixed eight-byte prefix at the start of outPath. File.OpenWrite doesn't truncate,
    /// so any existing content beyond those bytes remains.
    /// </summary>
    private bool WriteBundleHeader(string outPath)
    {
        FileStream writeFile = File.OpenWrite(outPath);
        var writer = new BinaryWriter(writeFile);
        if (writer == null)
        {
            return false;
        }
        byte[] unityBytes = new byte[] { 0x55, 0x6E, 0x69, 0x74, 0x79, 0x52, 0x61, 0x77 };
        writer.Write(unityBytes, 0, unityBytes.Length);
        writer.Close();
        writeFile.Close();
        return true;
    }

    /// <summary>
    /// Walks the distinct list lines and reports each bundle through OnMergeCallback. When
    /// TKClientConfig.ENCODE_BUNDLE is set, it also calls MergeBinaryFile for files that exist. It
    /// yields between steps to spread the work over frames, then reports completion through
    /// NoticeCtrl.
    /// </summary>
    private IEnumerator MergeBundlesAll()
    {
        float fStartTime = Time.realtimeSinceStartup;
        DataManager.DebugLog("Start MergeBundlesAll HashSet Time : " + Time.realtimeSinceStartup + " term : " + (Time.realtimeSinceStartup - fStartTime));
        int nLine = 0;
        
        HashSet<string> hs = new HashSet<string>();
        // the patch list, or the names of the missing bundles that CheckBundlesExist put in its place
        string[] patchList = strReadPatchList ?? PatchingList;
        // Yields every 100 lines so that a long list doesn't hold up a single frame.
        for (int i = 0; i < patchList.Length; ++i)
        {
            string str = patchList[i].Trim();
            if (!hs.Contains(str))
                hs.Add(str);
            if (i % 100 == 0)
                yield return 0;
        }
        int nIndex = 0;
        int totalCount = hs.Count;
        DataManager.DebugLog("Start MergeBundlesAll MergeBinaryFile Time : " + Time.realtimeSinceStartup + " term : " + (Time.realtimeSinceStartup - fStartTime));
        foreach (string str in hs)
        {
            string[] arr = str.Split('\t');
            // Only tab-separated rows reach the merge step. Plain names, such as PatchingList
            // entries, contain no tab and are passed over.
            if (arr.Length > 1)
            {
                string strBundleFileName = MainController.dataMgr.AddPlatformBundleName(arr[1]);
                DataManager.DebugLog("Merge Index : " + nLine++ + " Version : " + arr[0]  + " len : " + strBundleFileName.Length);
                if (TKClientConfig.ENCODE_BUNDLE)
                {
                    string strPath = MainController.dataMgr.GetDataPath() + outFolderName + "/";
                    string strFileName = strPath + strBundleFileName;
                    DataManager.DebugLog("[MergeBundlesAll] strFileName : " + strFileName);
                    if (File.Exists(strFileName))
                    {
                        ++nIndex;
                        if (OnMergeCallback != null)
                            OnMergeCallback(strBundleFileName, nIndex, totalCount);
                        yield return 0;
                        if (MergeBinaryFile(strFileName, strBundleFileName))
                            File.Delete(strFileName);
                        yield return 0;
                    }
                    {
                        ++nIndex;
                        if (OnMergeCallback != null)
                            OnMergeCallback(strBundleFileName, nIndex, totalCount);
                    }
                }
                yield return 0;
            }
        }
        DataManager.DebugLog("End MergeBundlesAll Time : " + Time.realtimeSinceStartup + " term : " + (Time.realtimeSinceStartup - fStartTime));
        NoticeCtrl(true, E_PATCH_STATE.E_PATCH_COMPLETED);
    }

    /// <summary>
    /// Appends src to the end of dest in 1 MB chunks. File.OpenWrite keeps the existing content,
    /// and the seek places new bytes after it. It returns true after copying; an exception while
    /// opening either file reaches the caller.
    /// </summary>
    private bool MergeBinaryFile(string dest, string src)
    {
        float startMergeTime = Time.realtimeSinceStartup;
        DataManager.DebugLog("MergeBinaryFile Dest : " + dest + " Src : " + src + " Start Merge : " + startMergeTime);
        FileStream writeFile = File.OpenWrite(dest);
        var writer = new BinaryWriter(writeFile);
        if (writer == null)
        {
            return false;
        }
        writer.Seek(0, SeekOrigin.End);

        FileStream readFile = File.OpenRead(src);
        var reader = new BinaryReader(readFile);
        byte[] buffer = new byte[1024 * 1024];

        while (readFile.Position < readFile.Length)
        {
            // Read returns the number of bytes actually read, so the last partial chunk is written
            // at its true length.
            int nLength = reader.Read(buffer, 0, buffer.Length);
            writer.Write(buffer, 0, nLength);
        }
        float endMergeTime = Time.realtimeSinceStartup;
        DataManager.DebugLog("End Merge : " + endMergeTime + " Term : " + (endMergeTime - startMergeTime));
        reader.Close();
        writer.Close();
        writeFile.Close();
        readFile.Close();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        return true;
    }

    /// <summary>
    /// Like DownloadPatchBytes, but its coroutine never writes the version file and reports
    /// E_CANNOT_DOWNLOAD_PATCH_FILE2 on failure.
    /// </summary>
    private void DownloadPatchBytes2(string strFileName)
    {
        DataManager.DebugLog("Download File : [" + strFileName + "]");
        StartCoroutine(DownloadingPatchBytes2(strFileName));
    }

    private IEnumerator DownloadingPatchBytes2(string strFileName)
    {
        stringFileName = strFileName;
        string downloadPath = GetDownloadPath(strFileName);
        DataManager.DebugLog("Patching File : [" + downloadPath + "]");
        wwwPatch = new WWWDownloader(downloadPath, MainController.dataMgr.GetDataPath() + outFolderName + "/");

        do
        {
            yield return wwwPatch;
        }
        while (!wwwPatch.isFinish);
        {
            if (wwwPatch.errorMessage != null)
            {
                string err = wwwPatch.errorMessage;
                bReadyDownload = false;
                NoticeCtrl(false, E_PATCH_STATE.E_CANNOT_DOWNLOAD_PATCH_FILE2);
                DataManager.DebugLog(err);
                yield break;
            }
            else if (wwwPatch.isFinish)
            {
                DataManager.DebugLog("Save File : " + stringFileName);
                fProgress = 1.0f;
                wwwPatch.Dispose();
                wwwPatch = null;

                Resources.UnloadUnusedAssets();
                System.GC.Collect();
                DataManager.DebugLog("nPatchIndex : " + nPatchIndex + " PatchListCount : " + PatchListCount);
                if (nPatchIndex >= PatchListCount && !isMergeStart)
                {
                    StartCoroutine(MergeBundlesAll());
                    isMergeStart = true;
                }
                if (PatchListCount > 0)
                    fProgressAll = (float)nPatchIndex / (float)PatchListCount;
                nPatchIndex++;
                readytoDownload = true;
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
        }

    }

    /// <summary>
    /// Sums byte sizes from the parsed list. With a PatchingList, each name is cut at its first '.'
    /// and matched against list filenames; otherwise every row newer than PATCH_VERSION counts. A
    /// name with no '.' makes Substring throw, which is logged, and the sum so far is returned.
    /// </summary>
    public int GetTotalPatchSize()
    {
        int size = 0;
        try
        {
            if (PatchingList != null && PatchingList.Length > 0)
            {
                for (int i = 0; i < PatchingList.Length; ++i)
                {
                    if (string.IsNullOrEmpty(PatchingList[i]))
                        continue;
                    for (int j = 0; j < mPatchFileInfo.Count; j++)
                    {
                        string patchfile = PatchingList[i];
                        int nIdx = patchfile.IndexOf('.');
                        string filename = patchfile.Substring(0, nIdx);
                        if (filename == mPatchFileInfo[j].filename)
                        {
                            size += mPatchFileInfo[j].size;
                            break;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < mPatchFileInfo.Count; i++)
                {
                    if (mPatchFileInfo[i].serverVersion > PATCH_VERSION)
                    {
                        size += mPatchFileInfo[i].size;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            DataManager.DebugLogError(ex.ToString());
        }
        return size;
    }

    /// <summary>
    /// Compares a computed CRC with the listed one for the same name. It returns true when the name
    /// isn't listed, when the listed CRC is empty or when the lookup throws. It returns false only
    /// for a listed value that differs, and the text comparison is case-sensitive.
    /// </summary>
    private static bool CheckCRC(string filename, string crc)
    {
        try
        {
            for (int i = 0; i < mPatchFileInfo.Count; i++)
            {
                if (filename == mPatchFileInfo[i].filename)
                {
                    if (string.IsNullOrEmpty(mPatchFileInfo[i].crc))
                        return true;
                    if (crc == mPatchFileInfo[i].crc)
                        return true;
                    return false;
                }
            }
        }
        catch (Exception ex)
        {
            DataManager.DebugLogError(ex.ToString());
        }
        return true;//  CRC체크 안함
    }

    /// <summary>
    /// Downloads one file over a raw HTTP/1.1 socket, on a background thread started by the
    /// constructor. The main thread polls progress, isFinish and errorMessage, and the counters and
    /// finish flag are shared under locker.
    /// </summary>
    public class WWWDownloader : IDisposable
    {
        private string host = string.Empty;
        private int port = 80;
        private string relativeURL = string.Empty;
        private string fileName = string.Empty;
        private string outputDir = string.Empty;

        private uint fileSize = 0;
        private int fileSizeDownloaded = 0;
        private object locker = new object();
        private int readBytes = 0;
        private string error = null;

        private bool isDownloadFinish = false;
        private Thread thread;
        NetworkStream ns;
        FileStream fs;
        CrcStream cs;
        public WWWDownloader(string url, string outputDirectory)
        {
            lock (locker)
            {
                fileSizeDownloaded = 0;
                fileSize = 0;
            }

            readBytes = 0;

            if (!url.Contains(System.Uri.SchemeDelimiter))
                url = System.Uri.UriSchemeHttp + System.Uri.SchemeDelimiter + url;
            var uri = new System.Uri(url);

            host = uri.Host;
            port = uri.Port;
            relativeURL = uri.LocalPath;
            // The last path segment becomes the saved file's name inside outputDir.
            fileName = Path.GetFileName(uri.LocalPath);
            outputDir = outputDirectory;
            thread = new Thread(new ThreadStart(StartDownload));
            thread.Start();
        }

        /// <summary>
        /// Fraction of Content-Length received so far; it stays 0 until the headers have been
        /// parsed.
        /// </summary>
        public float progress
        {
            get
            {
                float progress = 0.0f;
                lock (locker)
                {
                    if (fileSize == 0)
                        progress = 0;
                    else
                        progress = fileSizeDownloaded / (float)fileSize;
                }
                return progress;
            }
        }

        public string errorMessage
        {
            get
            {
                return error;
            }
        }

        public bool isFinish
        {
            get
            {
                bool isDone = false;

                lock (locker)
                    isDone = isDownloadFinish;

                return isDone;
            }
        }

        /// <summary>
        /// Called on the main thread once isFinish is true, after the thread's finally block has
        /// already closed fs and ns.
        /// </summary>
        public void Dispose()
        {
            if (cs != null)
            {
                cs.Dispose();
                cs = null;
            }
            if (fs != null)
            {
                fs.Dispose();
                fs = null;
            }
            if (ns != null)
            {
                ns.Dispose();
                ns = null;
            }
            if(sock != null)
            {
                sock = null;
            }
        }
        private Socket sock;
        /// <summary>
        /// Sends a GET, reads the response headers up to the blank line and requires "200 OK". It
        /// then copies exactly Content-Length bytes into the output file through a CrcStream. Any
        /// exception, such as a missing length, a timeout or a CRC mismatch, is kept as the error
        /// text. The finally block always sets the finish flag last.
        /// </summary>
        void StartDownload()
        {
            try
            {

                //모듈 업데이트에선 GET 또는 HEAD 을 사용하자.
                string req = "GET " + relativeURL.Replace(" ", "%20") + " HTTP/1.1\r\n" +
                   "Host: " + host + "\r\n" +
                   "User-Agent: undefined\r\n" +
                   "Connection: close\r\n" +
                   "\r\n";
                UnityEngine.Debug.Log(req);
                //요청할 파일 정보 출력
                sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
                sock.Connect(host, port);
                ns = new NetworkStream(sock);
                byte[] dataReq = Encoding.Default.GetBytes(req);
                ns.Write(dataReq, 0, dataReq.Length);

                BinaryReader rd = new BinaryReader(ns, Encoding.Default);

                //서버로부터 넘어온 문자열 인코딩이 ASCII 가 아닌 Default 이다. ANSI 인코딩은 Default 타입을 사용한다.
                //CRLF CRLF 를 만날때까지 문자열을 읽어온다. 헤더의 끝.
                string strString = string.Empty;
                string line = string.Empty;
                do
                {
                    line = string.Empty;
                    char c;

                    // Collects characters until CR, then consumes the LF that follows; an empty
                    // line marks the end of the headers.
                    while ((c = rd.ReadChar()) != '\r')
                    {
                        line += c;
                    }
                    c = rd.ReadChar();

                    strString += line + "\r\n";

                } while (line.Length > 0);
                //length 가 0이면 개행문자 2개를 만난 것이다.

                //200 응답코드 체크
                if (strString.Contains("200 OK") == false)
                {
                    throw new System.Exception(strString);
                }
                UnityEngine.Debug.Log(strString);

                //Content-Length 찾기
                Regex cl = new Regex(@"(?<=Content-Length:\s)\d+", RegexOptions.IgnoreCase);

                lock (locker)
                {
                    // If the header is missing, Match.Value is empty and uint.Parse throws, so the
                    // download is reported as failed.
                    fileSize = uint.Parse(cl.Match(strString).Value);
                }

                fs = new FileStream(outputDir + fileName, FileMode.Create);
                cs = new CrcStream(fs);
                {
                    DateTime lastReceivedDataTime = DateTime.Now;
                    byte[] readBuff = new byte[16384];
                    while (true)
                    {
                        // Stops as soon as the received count reaches Content-Length; with
                        // Connection: close, no further data is expected.
                        lock (locker)
                            if (fileSizeDownloaded >= fileSize)
                                break;
                        // Polls without blocking; only idle time since the last read counts toward
                        // the dTime limit.
                        if (ns.DataAvailable == true)
                        {
                            //이 부분이 받은 데이터 처리 부분
                            lastReceivedDataTime = DateTime.Now;
                            lock(locker)
                            {
                                // Reading, counting and writing share one lock, so progress never
                                // sees a count ahead of the bytes written.
                                readBytes = ns.Read(readBuff, 0, readBuff.Length);
                                fileSizeDownloaded += readBytes;
                                cs.Write(readBuff, 0, readBytes);
                            }
                        }
                        else
                        {
                            TimeSpan ts = DateTime.Now.Subtract(lastReceivedDataTime);
                            if (ts.TotalSeconds > dTime)
                            {
                                //NOTE: what does raise a exception will close the socket connection too.
                                throw new Exception("Timeout filedownload");
                            }
                        }
                    }
                }
                if (TKClientConfig.bCheckCRC)
                {
                    // Formats the hash as eight hex digits and looks it up by the name before the
                    // first '.'. For example, "abc.unity3d" is checked as "abc".
                    string crc = cs.HashString.ToString("x8");
                    Debug.Log("CRC : " + crc);
                    int nIndex = fileName.IndexOf('.');
                    string filename = fileName.Substring(0, nIndex);
                    if (!CheckCRC(filename, crc))
                    {
                        throw new Exception("CRC not match");
                    }
                }
            }
            catch (Exception ex)
            {
                // The error text is set before the finish flag, so the coroutine sees it as soon
                // as isFinish turns true.
                error = ex.ToString();
            }
            finally
            {
                if (fs != null)
                {
                    fs.Flush();
                    fs.Close();
                }
                if (ns != null)
                {
                    ns.Flush();
                    ns.Close();
                }
                if (sock != null)
                {
                    sock.Close();
                }
                // Set last, after the streams are closed, so the main thread only touches the file
                // once the thread is done with it.
                lock (locker)
                {
                    isDownloadFinish = true;
                }
            }
        }
    }
}
