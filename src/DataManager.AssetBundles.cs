/*
 * Loads asset bundles from local files under the data path, using a bundle folder that becomes a
 * test folder when the debug flag is on. Each loader coroutine reads the whole file into memory
 * and creates the bundle from those bytes. It waits for creation, then stores the bundle in a
 * field or in dicBundles, unloads unused assets and forces a collection. Some loaders set flags
 * that the title-screen step properties read. The MOB object loaders then load a prefab from the
 * new bundle and hand it to their callback.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using UnityEngine;

public partial class DataManager : MonoBehaviour
{
    /// <summary>
    /// Builds a flat JSON object by string concatenation, quoting every value through its ToString,
    /// so {a:1,b:2} becomes {"a":"1","b":"2"}; keys and values are inserted as they are.
    /// </summary>
    public string ToJson<T>(Dictionary<String, T> map)
    {
        string rtn = "{";
        foreach (KeyValuePair<String, T> kv in map)
        {
            //key:value
            String pair = String.Format("\"{0}\":\"{1}\",", kv.Key, kv.Value);
            rtn += pair;
        }
        // Each pair ends with a comma, so the last one is cut off; an empty map leaves just "{",
        // which has no comma, and yields "{}".
        int valueCount = rtn.Length;
        rtn = rtn.Substring(0, rtn.EndsWith(",") ? valueCount - 1 : valueCount) + "}"; //remove ','       

        return rtn;
    }
    /// <summary>
    /// Returns a segment with slashes on both sides, so GetDataPath() + segment + file gives a full
    /// path such as &lt;data&gt;/Bundles/file.
    /// </summary>
    String GetBundlePath()
    {
        String path = "/Bundles/";

        if (TKClientConfig.USE_DEBUG_FUNC)
            path = "/Bundles_Test/";

        return path;
    }
    /// <summary>
    /// Holds one HTTP request's callback, key, error text, response data and posted form body
    /// together.
    /// </summary>
    private class HTTPResponseData
    {
        public DataManager.HttpCallback resultCallback;
        public String key;
        public string errorMessage;
        public string data;
        // The form body the request posted ("a=1&b=2").
        public string postParam;
    }

	// Download steps of the title screen; it starts the game when all of them are done. The
	// title sets the config, PVP state and patch (PatchManager.bComplete) steps, the table reader
	// the table step; the others read the flag their loader sets (string table, table bundle, the
	// FX bundle that holds the title's prefab, the BGM bundle).
	public static bool isDownloadDominionPVPStateFile;
	public static bool isDownloadClientConfig;
	/// <summary>
	/// Counts as done once dicUITextData holds at least one entry.
	/// </summary>
	public static bool isDownloadLocalize { get { return dicUITextData.Count > 0; } }
	/// <summary>
	/// Is false while MainController.dataMgr is null, so the title cannot finish before the manager
	/// exists.
	/// </summary>
	public static bool isDownloadGameResouceDB { get { return MainController.dataMgr != null && MainController.dataMgr.isDBReload; } }
	public static bool isDownloadGameResouceTable;
	public static bool isDownloadPatchDBManager;
	public static bool isDownloadUIPrefab { get { return MainController.dataMgr != null && MainController.dataMgr.bLoadFX; } }
	public static bool isDownloadBGMSoungFile { get { return MainController.dataMgr != null && MainController.dataMgr.isLoadBGMBundle; } }

	/// <summary>
	/// The loaded bundle goes to bundleTable, not to the bundle parameter, and the callback is not
	/// called here.
	/// </summary>
	private IEnumerator LoadAssetBundle(string bundleFile, AssetBundle bundle, HttpCallback mResultCallback)
	{
		var path =  GetDataPath() + GetBundlePath() + bundleFile;
		AssetBundleCreateRequest request;
		// File.ReadAllBytes throws if the file is missing, ending the coroutine before isDBReload
		// is set.
		var bytes = File.ReadAllBytes(path);
		request = AssetBundle.CreateFromMemory(bytes);
		// Yielding the request resumes only after the bundle is created, so assetBundle is ready
		// on the next line.
		yield return request;
		this.bundleTable = request.assetBundle;
		// Dropping the only local reference to the byte array lets the GC.Collect below reclaim
		// it.
		bytes = null;
		// Set before the tables are read, so the title's DB step reports done as soon as the
		// bundle exists.
		isDBReload = true;
		Resources.UnloadUnusedAssets();
		GC.Collect();

		ReadTablesFromBundleOrLocal(true);
	}

	/// <summary>
	/// Stores the result in bundleSceneStage and raises bLoadSceneStage once it is assigned.
	/// </summary>
	private IEnumerator LoadStageSceneAssetBundle(string bundleFile, AssetBundle bundle, HttpCallback mResultCallback)
	{
			var path = GetDataPath() + GetBundlePath() + bundleFile;
			AssetBundleCreateRequest request;
			var bytes = File.ReadAllBytes(path);
			request = AssetBundle.CreateFromMemory(bytes);
			yield return request;
			bundleSceneStage = request.assetBundle;
			bytes = null;
			bLoadSceneStage = true;
			Resources.UnloadUnusedAssets();
			GC.Collect();
	}

	private IEnumerator LoadETCSceneAssetBundle(string bundleFile, AssetBundle bundle, HttpCallback mResultCallback)
	{
		// Freeing unused assets before the read lowers the peak while the file bytes and the new
		// bundle are both in memory.
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
		var path = GetDataPath() + GetBundlePath() + bundleFile;
		AssetBundleCreateRequest request;
		var bytes = File.ReadAllBytes(path);
		request = AssetBundle.CreateFromMemory(bytes);
		yield return request;
		bundleETCScene = request.assetBundle;
		bytes = null;
		isETCSceneReload = true;
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	/// <summary>
	/// Writes the same bundleETCScene field and isETCSceneReload flag as LoadETCSceneAssetBundle,
	/// so whichever runs last holds the reference.
	/// </summary>
	private IEnumerator LoadStageETCSceneAssetBundle(string bundleFile, AssetBundle bundle, HttpCallback mResultCallback)
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();

		var path = GetDataPath() + GetBundlePath() + bundleFile;
		AssetBundleCreateRequest request;
		var bytes = File.ReadAllBytes(path);
		request = AssetBundle.CreateFromMemory(bytes);
		yield return request;
		bundleETCScene = request.assetBundle;
		bytes = null;
		isETCSceneReload = true;
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	/// <summary>
	/// dicBundles.Add throws if assetName is already a key, so each name can be loaded only once.
	/// </summary>
	private IEnumerator LoadMOBBundle(string assetName, string bundleFile, HttpCallback mResultCallback)
	{
		var path = GetDataPath() + GetBundlePath() + bundleFile;
		AssetBundleCreateRequest request;
		var bytes = File.ReadAllBytes(path);
		request = AssetBundle.CreateFromMemory(bytes);
		yield return request;
		dicBundles.Add(assetName, request.assetBundle);
		bytes = null;
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
	}

	/// <summary>
	/// Loads the bundle under assetName, then loads the prefab named by the last segment of
	/// prefabPath and passes it with the caller's values to OnResultCallback.
	/// </summary>
	private IEnumerator LoadMOBObjfile(string bundleFile, string assetName, string prefabPath, string mPrefab, string mName, UnityEngine.GameObject groupParent, int nKind, LoadMobCallback OnResultCallback)
	{
		var path = GetDataPath() + GetBundlePath() + bundleFile;
		AssetBundleCreateRequest request;
		var bytes = File.ReadAllBytes(path);
		request = AssetBundle.CreateFromMemory(bytes);
		yield return request;
		dicBundles.Add(assetName, request.assetBundle);
		bytes = null;
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
		// The prefab name is the text after the last slash: "Mob/Orc/Orc01" gives "Orc01", and a
		// path without a slash is used whole.
		string[] aPath = prefabPath.Split('/');
		string szMName = aPath[aPath.Length - 1];
		
		// Load returns null when no object has that name, so the callback can receive a null
		// GameObject.
		GameObject rst = (dicBundles[assetName].Load(szMName, typeof(UnityEngine.GameObject)) as GameObject);
		OnResultCallback(rst, mPrefab, mName, groupParent, nKind);
	}

	//MOB Manager
	private IEnumerator LoadMOBObjfile(string bundleFile, string assetName, string prefab, stMobData item, Human group, LoadMobCallback2 OnResultCallback, Enemy[] monsters, Vector3 vPos, int rotation, int obj_id)
	{
		var path = GetDataPath() + GetBundlePath() + bundleFile;
		AssetBundleCreateRequest request;
		var bytes = File.ReadAllBytes(path);
		request = AssetBundle.CreateFromMemory(bytes);
		yield return request;
		dicBundles.Add(assetName, request.assetBundle);
		bytes = null;
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
		string[] aPath = prefab.Split('/');
		string szMName = aPath[aPath.Length - 1];
		
		UnityEngine.GameObject rst = (dicBundles[assetName].Load(szMName, typeof(UnityEngine.GameObject)) as GameObject);
		OnResultCallback(rst, item, group, monsters, vPos, rotation, obj_id);
	}

	private IEnumerator LoadMOBObjfile(string bundleFile, string assetName, string prefab, stMobData item, stMobPosition data, LoadMobCallback3 OnResultCallback, int rotation, int index)
	{
		// Same flow as the other overloads; assetName must be new to dicBundles or Add throws
		// before the callback runs.
		var bytes = File.ReadAllBytes(GetDataPath() + GetBundlePath() + bundleFile);
		var request = AssetBundle.CreateFromMemory(bytes);
		yield return request;
		dicBundles.Add(assetName, request.assetBundle);
		bytes = null;
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
		string[] aPath = prefab.Split('/');
		string szMName = aPath[aPath.Length - 1];
		
		// Loads the prefab straight from the entry just added, using the same last-segment name
		// rule.
		UnityEngine.GameObject rst = (dicBundles[assetName].Load(szMName, typeof(UnityEngine.GameObject)) as GameObject);
		OnResultCallback(rst, item, data, rotation, index);
	}

	/// <summary>
	/// The adjutant callback OnResultCallback2 is not called here and is only handed on to
	/// OnResultCallback with the prefab.
	/// </summary>
	private IEnumerator LoadMOBObjfile(string bundleFile, string assetName, string prefab, stAdjutant item, int level, int index, Player player, LoadAdjutantCallback OnResultCallback2, LoadMobCallback4 OnResultCallback)
	{
		var path = GetDataPath() + GetBundlePath() + bundleFile;
		AssetBundleCreateRequest request;
		var bytes = File.ReadAllBytes(path);
		request = AssetBundle.CreateFromMemory(bytes);
		yield return request;
			
		dicBundles.Add(assetName, request.assetBundle);
		bytes = null;
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
		string[] aPath = prefab.Split('/');
		string szMName = aPath[aPath.Length - 1];
		
		UnityEngine.GameObject rst = (dicBundles[assetName].Load(szMName, typeof(UnityEngine.GameObject)) as GameObject);
		OnResultCallback(rst, item, level, index, player, OnResultCallback2);
	}

	//Mount
	
	private IEnumerator LoadMount(string bundleFile, AssetBundle bundle, HttpCallback mResultCallback)
	{
		var path = GetDataPath() + GetBundlePath() + bundleFile;
		AssetBundleCreateRequest request;
		var bytes = File.ReadAllBytes(path);
		request = AssetBundle.CreateFromMemory(bytes);
		yield return request;
		bundleMobMount = request.assetBundle;
		bytes = null;
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
	}

	//weapon
	
	
	private IEnumerator LoadMobWeapon(string bundleFile, AssetBundle bundle, HttpCallback mResultCallback)
	{
		
		var path = GetDataPath() + GetBundlePath() + bundleFile;
		AssetBundleCreateRequest request;
		var bytes = File.ReadAllBytes(path);
		request = AssetBundle.CreateFromMemory(bytes);
		yield return request;
		bundleMobWeapon = request.assetBundle;
		bytes = null;
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
	}
	
	//Effect
	private IEnumerator LoadEffect(string bundleFile, AssetBundle bundle, HttpCallback mResultCallback)
	{
		var path = GetDataPath() + GetBundlePath() + bundleFile;
		AssetBundleCreateRequest request;
		var bytes = File.ReadAllBytes(path);
		request = AssetBundle.CreateFromMemory(bytes);
		yield return request;
		bundleFX = request.assetBundle;
		bytes = null;
		Resources.UnloadUnusedAssets();
		GC.Collect();
		// Raised last, after bundleFX is assigned, so the title's UI prefab step sees the FX
		// bundle ready.
		bLoadFX = true;

	}
	
	//ETC MOB
	private IEnumerator LoadETCMOB(string bundleFile, AssetBundle bundle, HttpCallback mResultCallback)
	{	
		var path = GetDataPath() + GetBundlePath() + bundleFile;
		AssetBundleCreateRequest request;
		var bytes = File.ReadAllBytes(path);
		request = AssetBundle.CreateFromMemory(bytes);
		yield return request;
		bundleETCMob = request.assetBundle;
		bytes = null;
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
	
	private IEnumerator LoadImageBundle(string bundleFile, AssetBundle bundle, HttpCallback mResultCallback)
	{
		var path = GetDataPath() + GetBundlePath() + bundleFile;
		AssetBundleCreateRequest request;
		var bytes = File.ReadAllBytes(path);
		request = AssetBundle.CreateFromMemory(bytes);
		yield return request;
		bundleImage = request.assetBundle;
		bytes = null;
		Resources.UnloadUnusedAssets();
		GC.Collect();
		// bLoadImages is raised only after bundleImage is assigned.
		bLoadImages = true;
	}
	
	/// <summary>
	/// Keeps the loading-screen bundle in bundleLoadingImage and sets no completion flag.
	/// </summary>
	private IEnumerator LoadLoadingBundle(string bundleFile, AssetBundle bundle, HttpCallback mResultCallback)
	{
		var path = GetDataPath() + GetBundlePath() + bundleFile;
		AssetBundleCreateRequest request;
		var bytes = File.ReadAllBytes(path);
		request = AssetBundle.CreateFromMemory(bytes);
		yield return request;
		bundleLoadingImage = request.assetBundle;
		bytes = null;
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
}
