using UnityEngine;
using System.Collections;
using System.IO;


using System.Collections.Generic;



using System;

public partial class DataManager : MonoBehaviour 
{
    // Asset bundles opened from the bundle folder, each kept while the game runs, and the flags
    // that say a bundle is in place. dicBundles holds the bundles opened by name.
    public AssetBundle bundleTable;
    public AssetBundle bundleSceneStage;
    public AssetBundle bundleETCScene;
    public AssetBundle bundleMob;
    public AssetBundle bundleMobWeapon;
    public AssetBundle bundleMobMount;
    public AssetBundle bundleETCMob;
    public AssetBundle bundleFX;
    public AssetBundle bundleImage;
    public AssetBundle bundleLoadingImage;
    public AssetBundle bundleSound;
    public AssetBundle bundleBGM;
    public AssetBundle bundleTrigger;
    public AssetBundle bundleCutscene;
    public Dictionary<string, AssetBundle> dicBundles = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Cleared just before a stage bundle is opened and set only once CreateFromFile or the
    /// coroutine has produced it, so false means no stage bundle is usable yet.
    /// </summary>
    public bool bLoadSceneStage;
    // Name of the stage scene bundle loaded last (before the platform suffix).
    public string strSceneStageName = string.Empty;
    /// <summary>
    /// Set by LoadMobBundle whether the "Mob" entry was already cached or freshly opened, and by
    /// the two-argument LoadingMobBundle coroutine on success.
    /// </summary>
    public bool bLoadMob;
    /// <summary>
    /// Set only when LoadFXBundle finds and opens the FX bundle file.
    /// </summary>
    public bool bLoadFX;
    /// <summary>
    /// Set only when LoadImagesBundle opens the Images bundle; the loading-image bundle has no flag
    /// of its own.
    /// </summary>
    public bool bLoadImages;
    /// <summary>
    /// Set only when LoadSoundBundle opens its bundle file.
    /// </summary>
    public bool bLoadSound;
    public bool isLoadBGMBundle;
    public bool isLoadTriggerBundle;
    public bool isLoadCutsceneBundle;
    // Set once the table bundle or the ETC scene bundle has been read again from storage.
    public bool isDBReload;
    public bool isETCSceneReload;
    // Folder (under the working folder) of loose image files read without a bundle.
    const string IMAGE_DEFAULT_ROOT_PATH = "Images/";

    /// <summary>
    /// Keeps at most one stage bundle open at a time: it picks the bundle for the scene id, returns
    /// early if that bundle is already current, and otherwise unloads the old one before opening
    /// the new file. It returns false only when the bundle file is missing.
    /// </summary>
    public bool LoadSceneStageBundle(int sceneId)
    {
        DebugLog("LoadSceneStageBundle()");
        // Scene ids from 6 up each get their own bundle, while all lower ids share one: id 7 gives
        // "EP7Scenes", but ids 0 to 5 (LoadBundles passes 0) all give "Scenes".
        string strBundleName = string.Format("EP{0}Scenes", sceneId);
        if(sceneId < 6)
        {
            strBundleName = "Scenes";
        }

        // The comparison uses the name before the platform suffix, because strSceneStageName is
        // stored before AddPlatformBundleName is applied.
        if (strSceneStageName == strBundleName)
        {
            return true;
        }

        // Unload(true) also destroys the objects already loaded from the old bundle, so nothing
        // taken from the previous stage bundle stays usable after a switch.
        if (bundleSceneStage != null)
        {
            bundleSceneStage.Unload(true);
        }

        string strBundlePath = GetBundlePath();

        // The name is recorded and the flag cleared before the file check, so a missing file
        // leaves bLoadSceneStage false.
        strSceneStageName = strBundleName;

        bLoadSceneStage = false;
        
        strBundleName = AddPlatformBundleName(strBundleName);

        DebugLog("strBundleName : " + strBundleName);

        // The existence test and the open below build the same path: data path, then bundle
        // folder, then the suffixed bundle name.
        if (!File.Exists(GetDataPath() + strBundlePath + strBundleName))
        {
            DebugLog("LoadSceneBundle : Can't find " + strBundleName);

            return false;
        }
        string sName = GetDataPath() + strBundlePath + strBundleName;
        bundleSceneStage = AssetBundle.CreateFromFile(sName);

        bLoadSceneStage = true;

        // Runs after the old bundle has been unloaded and the new one opened, so the memory
        // released by the unload can be reclaimed.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        return true;
    }

    /// <summary>
    /// Opens the bundles the game reads its assets from, once the patch has brought them up to
    /// date. A bundle whose file is missing is logged and left closed.
    /// </summary>
    public void LoadBundles()
    {
        // The Load*Bundle calls run one after another on the main thread, and their boolean
        // results are not checked; a missing file only shows up as a log line and a field left
        // null.
        DebugLog("LoadBundles()");
        LoadMobBundle();
        LoadMobWeaponBundle();
        LoadMobMountBundle();
        LoadFXBundle();
        LoadETCMob();
        LoadImagesBundle();
        LoadLoadingImagesBundle();
        LoadSoundBundle();
        LoadBGMBundle();
        LoadTriggerBundle();
        LoadCutsceneBundle();
        // Passing 0 selects the shared "Scenes" bundle, because every id below 6 maps to it.
        LoadSceneStageBundle(0);
        // The table bundle is the only one started as a coroutine here, so it can still be loading
        // after LoadBundles returns.
        StartCoroutine(LoadAssetBundle(AddPlatformBundleName("Table"), bundleTable, null));
    }

    /// <summary>
    /// The raid, mob wave and guild war scenes come from the ETC scene bundle rather than a stage
    /// bundle: it is opened on first use and the scene at the path is read from it, as the stage
    /// scenes are read from bundleSceneStage.
    /// </summary>
    public bool LoadETCSceneBundle(string strScenePath)
    {
        DebugLog("LoadETCSceneBundle() : " + strScenePath);
        // The bundle is opened once and then reused, so false can only come back on the first
        // call, when the file is missing.
        if (bundleETCScene == null)
        {
            string strBundleName = AddPlatformBundleName("ETCScene");
            string sName = GetDataPath() + GetBundlePath() + strBundleName;
            if (!File.Exists(sName))
            {
                DebugLog("LoadETCSceneBundle : Can't find " + strBundleName);
                return false;
            }
            bundleETCScene = AssetBundle.CreateFromFile(sName);
        }
        // The loaded object is not kept here; the call only pulls the scene asset out of the
        // already-open bundle.
        bundleETCScene.Load(strScenePath);
        return true;
    }

    /// <summary>
    /// Coroutine variant: it waits on the cache-or-download request, and on a failed result it logs
    /// the error and leaves the flag unset.
    /// </summary>
    IEnumerator LoadingSceneStageBundle(string strBundleName)
    {
        string strBundlePath = GetBundlePath();

        // The using block disposes the WWW request when the coroutine leaves the block, including
        // on every early yield break.
        using (WWW bundleData = WWW.LoadFromCacheOrDownload(GetDataPath() + strBundlePath + strBundleName, PatchManager.PATCHBUNDLE_VERSION))
        {
            if (bundleData == null)
            {
                DebugLogError("Can't find mob bundle : " + strBundleName);
                yield break;
            }

            // Yields one frame at a time until the request finishes, so callers must start this
            // with StartCoroutine rather than call it directly.
            while(!bundleData.isDone)
            {
                yield return null;
            }

            // A request with an error or without a bundle counts as a failure, and the bundle is not taken.
            if (bundleData.error != null || bundleData.assetBundle == null)
            {
                if (bundleData.error != null)
                {
                    DebugLogError(bundleData.error);
                }

                yield break;
            }

            // Waits one more frame before publishing the bundle and raising the flag.
            yield return null;

            bundleSceneStage = bundleData.assetBundle;

            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            bLoadSceneStage = true;
        }

    }

	/// <summary>
	/// Opens the shared "Mob" bundle once and files it in dicBundles under "Mob", the same key that
	/// LoadMob uses for chapter paths below 6 and that LoadMount reads from.
	/// </summary>
	bool LoadMobBundle()
	{
		DebugLog("LoadMobBundle()");
		
		string strName = "Mob";

		string strBundlePath = GetBundlePath();

		AssetBundle bundle = null;

		// When "Mob" is already cached, nothing is reopened; only the flag is set again.
		if (!dicBundles.TryGetValue(strName, out bundle))
		{

			string strBundleName = AddPlatformBundleName(strName);
			
			DebugLog("strBundleName : " + strBundleName);

			if (!File.Exists(GetDataPath() + strBundlePath + strBundleName))
			{
				DebugLog("LoadMobBundle : Can't find " + strBundleName);
				
				return false;
			}
			string filename = GetDataPath() + strBundlePath + strBundleName;
			bundle = AssetBundle.CreateFromFile (filename);
			// Dictionary.Add would throw if the key were present, which the TryGetValue check
			// above rules out.
			dicBundles.Add (strName, bundle);

			bLoadMob = true;
			return true;
		} 
		else 
		{
			bLoadMob = true;
			return true;
		}
	}
	
	/// <summary>
	/// Stores its result in the bundleMob field rather than in dicBundles, so lookups through
	/// dicBundles do not see a bundle opened this way.
	/// </summary>
	IEnumerator LoadingMobBundle(string strName, string bundleName)
	{
		string strBundlePath = GetBundlePath();
		
		using (WWW bundleData = WWW.LoadFromCacheOrDownload(GetDataPath() + strBundlePath + bundleName, PatchManager.PATCHBUNDLE_VERSION))
		{
			if (bundleData == null)
			{
				DebugLogError("Can't find mob bundle : " + bundleName);
				
				yield break;
			}
			
			while(!bundleData.isDone)
			{
				yield return null;
			}

			if (bundleData.error != null || bundleData.assetBundle == null)
			{
				if (bundleData.error != null)
				{
					DebugLogError(bundleData.error);
				}
				
				yield break;
			}
			else
			{
				bundleMob = bundleData.assetBundle;
				
				yield return null;

				bLoadMob = true;

				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Opens the weapon bundle into bundleMobWeapon on each call, with no check for a bundle
	/// already held in the field. Returns false only if the file is missing.
	/// </summary>
	bool LoadMobWeaponBundle()
	{
		DebugLog("LoadMobWeaponBundle()");
		
		string strBundlePath = GetBundlePath();
		
		
		string strBundleName = "MobWeapon";
	
		strBundleName = AddPlatformBundleName(strBundleName);
		
		DebugLog("strBundleName : " + strBundleName);
		
		if (!File.Exists(GetDataPath() + strBundlePath + strBundleName))
		{
			DebugLog("LoadMobBundle : Can't find " + strBundleName);
			
			return false;
		}
		string destName = GetDataPath() + strBundlePath + strBundleName;
		bundleMobWeapon = AssetBundle.CreateFromFile (destName);

		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		return true;
	}
	
	/// <summary>
	/// Coroutine form of LoadMobWeaponBundle: it fills bundleMobWeapon once the request succeeds
	/// and then frees unused assets.
	/// </summary>
	IEnumerator LoadingMobWeaponBundle(string bundleName)
	{
		string strBundlePath = GetBundlePath();
		
		using (WWW bundleData = WWW.LoadFromCacheOrDownload(GetDataPath() + strBundlePath + bundleName, PatchManager.PATCHBUNDLE_VERSION))
		{
			if (bundleData == null)
			{
				DebugLogError("Can't find mob weapon bundle : " + bundleName);
				
				yield break;
			}
			
			while(!bundleData.isDone)
			{
				yield return null;
			}
			
			if (bundleData.error != null || bundleData.assetBundle == null)
			{
				if (bundleData.error != null)
				{
					DebugLogError(bundleData.error);
				}
				
				yield break;
			}
			else
			{
				bundleMobWeapon = bundleData.assetBundle;

				Resources.UnloadUnusedAssets();
				System.GC.Collect();

				yield return null;
			}
		}
	}

	/// <summary>
	/// Returns null and logs an error when no file exists at the path, instead of passing the path
	/// on to Resources.LoadAssetAtPath.
	/// </summary>
	public static UnityEngine.Object ResourcesLoadAssetAtPath(string path, System.Type type)
	{
		if (!System.IO.File.Exists(path))
		{
			DebugLogError("[ResorucesLoadAssetAtPath] File not founds. filename: " + path);
			return (UnityEngine.Object) null;
		}

		return Resources.LoadAssetAtPath (path, type);

	}
	/// <summary>
	/// Always loads a TextAsset from the Resources folder at "Table/" plus the name; the type
	/// argument plays no part in the result.
	/// </summary>
	public static UnityEngine.Object ResourcesLoadTableAtPath( string nameTable, System.Type type )
	{
		return Resources.Load ("Table/" + nameTable, typeof(UnityEngine.TextAsset) );
	}

	/// <summary>
	/// Needs bundleMobWeapon to have been opened already, because the field is used without a null
	/// check.
	/// </summary>
	public GameObject LoadMobWeapon(string filePath)
	{
		
		// Only the last path segment names the asset inside the bundle: "Weapons/Spear/Spear01"
		// loads "Spear01".
		string[] sa = filePath.Split('/');
		string assetname = sa[sa.Length-1];

		GameObject go = bundleMobWeapon.Load (assetname, typeof(GameObject)) as GameObject;
		
		return go;
		
	}
	
	/// <summary>
	/// 몬스터 로딩
	/// </summary>
	public bool LoadMob(string strAssetPath, string resName, string rootName, UnityEngine.GameObject rootObj, int team, LoadMobCallback callback)
	{
		// "Episode" in the path marks a chapter asset. Its chapter number is read from the text
		// that follows, up to the next '/'.
		string strKey = "Episode";

		int idx = strAssetPath.IndexOf(strKey);

		string strName = "Mob";

		// "Tutorial" takes priority over "Episode": a path with both follows this branch. Within
		// it, an "Enemy" path that matches none of the three keywords keeps the default "Mob", and
		// any path without "Enemy" goes to "MobPC". For example, "Tutorial/Enemy/Named/Boss"
		// selects "NamedMob". The checks are case-sensitive.
		if (strAssetPath.Contains ("Tutorial") || idx < 0) {
			if (strAssetPath.Contains ("Enemy")) {
				if (strAssetPath.Contains ("Koguryo")) {
					strName = "LocalMob";
				} else if (strAssetPath.Contains ("Named")) {
					strName = "NamedMob";
				} else if (strAssetPath.Contains ("Sinsoo")) {
					strName = "Guardian";
				}
			} 
			else 
			{
				strName = "MobPC";
			}
		} else {
			// Worked example: "Prefab/Episode7/Enemy/Orc" yields "7/Enemy/Orc", so names[0] is
			// "7".
			string strChapter = strAssetPath.Substring (idx + strKey.Length);
			string[] names = strChapter.Split ('/');
			// int.Parse throws a FormatException when the text right after "Episode" is not a
			// plain number, for instance "Episode07a/...", so chapter paths must keep the digits
			// directly after the key.
			int chapter_id = int.Parse(names [0]);

			// Chapters below 6 share the "Mob" bundle and later chapters get one each: chapter 3
			// uses "Mob" and chapter 7 uses "Mob7". The bundle name reuses the digits as written,
			// so "Episode07" gives "Mob07".
			if (chapter_id < 6) {
				strName = "Mob";
			} 
			else 
			{
				strName = string.Format ("Mob{0}", names [0]);
			}
		}

		AssetBundle bundle = null;

		// The key is the bundle name before the platform suffix, so each distinct bundle is opened
		// from storage at most once and then reused from the dictionary.
		if (!dicBundles.TryGetValue(strName, out bundle))
		{
			string strBundlePath = GetBundlePath();
			
			string strBundleName = AddPlatformBundleName(strName);
			
			DebugLog("strBundleName : " + strBundleName);

			// On a missing file nothing is cached, so a later call tries the same file again.
			if (!File.Exists(GetDataPath() + strBundlePath + strBundleName))
			{
                DebugLog("LoadMobBundle : Can't find " + strBundleName);
				
				return false;
			}
			string filename = GetDataPath() + strBundlePath + strBundleName;
			bundle = AssetBundle.CreateFromFile (filename);
			dicBundles.Add (strName, bundle);
			string[] sa = strAssetPath.Split('/');
			string assetname = sa[sa.Length-1];

			// Both branches take the last path segment as the asset name. The "as" cast hands the
			// callback null when the loaded object is not a GameObject, so callbacks must allow a
			// null prefab.
			GameObject go = bundle.Load (assetname, typeof(GameObject)) as GameObject;
			callback (go, resName, rootName, rootObj, team);
			return true;
		} 
		else
		{
			string[] sa = strAssetPath.Split('/');
			string assetname = sa[sa.Length-1];
			
			GameObject go = bundle.Load (assetname, typeof(GameObject)) as GameObject;
			callback (go, resName, rootName, rootObj, team);
			return true;
		}
	}
	/// <summary>
	/// Same bundle choice and caching as the first LoadMob; the prefab is passed with the mob data,
	/// cutscene position and parent to a LoadMobCallback5.
	/// </summary>
	public bool LoadMob(string filePath, stMobData mobData, TKCutscene.stCutsceneObject pos, GameObject parent, LoadMobCallback5 callback)
	{
		string strKey = "Episode";
		
		int idx = filePath.IndexOf(strKey);
		
		string strName = "Mob";
		
		if (filePath.Contains ("Tutorial") || idx < 0) {
			if (filePath.Contains ("Enemy")) {
				if (filePath.Contains ("Koguryo")) {
					strName = "LocalMob";
				} else if (filePath.Contains ("Named")) {
					strName = "NamedMob";
				} else if (filePath.Contains ("Sinsoo")) {
					strName = "Guardian";
				}
			} 
			else 
			{
				strName = "MobPC";
			}
		} else {
			string strChapter = filePath.Substring (idx + strKey.Length);
			string[] names = strChapter.Split ('/');
			int chapter_id = int.Parse(names [0]);

			if (chapter_id < 6) {
				strName = "Mob";
			} else 
			{
				strName = string.Format ("Mob{0}", names [0]);
			}
		}
		
		AssetBundle bundle = null;
		
		if (!dicBundles.TryGetValue(strName, out bundle))
		{
			string strBundlePath = GetBundlePath();
			
			string strBundleName = AddPlatformBundleName(strName);
			
			DebugLog("strBundleName : " + strBundleName);
			
			if (!File.Exists(GetDataPath() + strBundlePath + strBundleName))
			{
				DebugLog("LoadMobBundle : Can't find " + strBundleName);
				
				return false;
			}

			string filename = GetDataPath() + strBundlePath + strBundleName;
			bundle = AssetBundle.CreateFromFile (filename);
			dicBundles.Add (strName, bundle);
			string[] sa = filePath.Split('/');
			string assetname = sa[sa.Length-1];
			
			GameObject go = bundle.Load (assetname, typeof(GameObject)) as GameObject;
			callback (go, mobData, pos, parent);
			return true;
		} 
		else
		{
			string[] sa = filePath.Split('/');
			string assetname = sa[sa.Length-1];
			
			GameObject go = bundle.Load (assetname, typeof(GameObject)) as GameObject;
			callback (go, mobData, pos, parent);
			return true;
		}
	}

	/// <summary>
	/// Same bundle choice and caching as the first LoadMob; the second path is passed through to
	/// the LoadMobCallback6 untouched and plays no part in choosing the bundle or the asset.
	/// </summary>
	public bool LoadMob(string filePath, string filePath2, TKCutscene.stCutsceneObject pos, GameObject parent, LoadMobCallback6 callback)
	{
		string strKey = "Episode";
		
		int idx = filePath.IndexOf(strKey);
		
		string strName = "Mob";
		
		if (filePath.Contains ("Tutorial") || idx < 0) {
			if (filePath.Contains ("Enemy")) {
				if (filePath.Contains ("Koguryo")) {
					strName = "LocalMob";
				} else if (filePath.Contains ("Named")) {
					strName = "NamedMob";
				} else if (filePath.Contains ("Sinsoo")) {
					strName = "Guardian";
				}
			} 
			else 
			{
				strName = "MobPC";
			}
		} else {
			string strChapter = filePath.Substring (idx + strKey.Length);
			string[] names = strChapter.Split ('/');
			int chapter_id = int.Parse(names [0]);

			if (chapter_id < 6) {
				strName = "Mob";
			} else 
			{
				strName = string.Format ("Mob{0}", names [0]);
			}
		}
		
		AssetBundle bundle = null;
		
		if (!dicBundles.TryGetValue(strName, out bundle))
		{
			string strBundlePath = GetBundlePath();
			
			string strBundleName = AddPlatformBundleName(strName);
			
			DebugLog("strBundleName : " + strBundleName);
			
			if (!File.Exists(GetDataPath() + strBundlePath + strBundleName))
			{
				DebugLog("LoadMobBundle : Can't find " + strBundleName);
				
				return false;
			}

			string filename = GetDataPath() + strBundlePath + strBundleName;
			bundle = AssetBundle.CreateFromFile (filename);
			dicBundles.Add (strName, bundle);
			string[] sa = filePath.Split('/');
			string assetname = sa[sa.Length-1];
			
			GameObject go = bundle.Load (assetname, typeof(GameObject)) as GameObject;
			callback (go, filePath2, pos, parent);
			return true;
		} 
		else
		{
			string[] sa = filePath.Split('/');
			string assetname = sa[sa.Length-1];
			
			GameObject go = bundle.Load (assetname, typeof(GameObject)) as GameObject;
			callback (go, filePath2, pos, parent);
			return true;
		}
	}
	
	/// <summary>
	/// Coroutine form of the first LoadMob: it receives the bundle key and file name already worked
	/// out, and calls the callback one frame after the prefab has loaded.
	/// </summary>
	IEnumerator LoadingMobBundle(string strName, string bundleName, string strAssetPath, string resName, string rootName, UnityEngine.GameObject rootObj, int team, LoadMobCallback callback)
	{
		string strBundlePath = GetBundlePath();
		
		using (WWW bundleData = WWW.LoadFromCacheOrDownload(GetDataPath() + strBundlePath + bundleName, PatchManager.PATCHBUNDLE_VERSION))
		{
			if (bundleData == null)
			{
				DebugLogError("Can't find mob bundle : " + bundleName);

				yield break;
			}
			
			while(!bundleData.isDone)
			{
				yield return null;
			}
			
			if (bundleData.error != null || bundleData.assetBundle == null)
			{
				if (bundleData.error != null)
				{
					DebugLogError(bundleData.error);
				}
				
				yield break;
			}
			else
			{
				// Add throws if strName is already in dicBundles, so this coroutine must only run
				// for a bundle that has not been cached.
				dicBundles.Add(strName, bundleData.assetBundle);
				
				string[] sa = strAssetPath.Split('/');
				string assetname = sa[sa.Length-1];
				
				GameObject go = bundleData.assetBundle.Load(assetname, typeof(GameObject)) as GameObject;
				
				// The frame yielded between the load and the callback means the callback runs on a
				// later frame than the one in which the bundle became available.
				yield return null;

				callback(go, resName, rootName, rootObj, team);

				yield return null;
			}
		}
	}
	/// <summary>
	/// 몬스터 로딩
	/// </summary>
	public bool LoadMob(string strAssetPath, stMobData mobData, Human human, Enemy[] enemys, UnityEngine.Vector3 pos, int totalCount, int currentCount, LoadMobCallback2 callback)
	{
		string strKey = "Episode";

		int idx = strAssetPath.IndexOf(strKey);

		string strName = "Mob";

		if (strAssetPath.Contains ("Tutorial") || idx < 0)
		{
			if (strAssetPath.Contains ("Enemy")) {
				if (strAssetPath.Contains ("Koguryo")) {
					strName = "LocalMob";
				} else if (strAssetPath.Contains ("Named")) {
					strName = "NamedMob";
				} else if (strAssetPath.Contains ("Sinsoo")) {
					strName = "Guardian";
				}
			} 
			else 
			{
				strName = "MobPC";
			}
		} 
		else
		{
			string strChapter = strAssetPath.Substring (idx + strKey.Length);
			string[] names = strChapter.Split ('/');
			int chapter_id = int.Parse(names [0]);

			if (chapter_id < 6) {
				strName = "Mob";
			} else 
			{
				strName = string.Format ("Mob{0}", names [0]);
			}
		}
		
		AssetBundle bundle = null;
		
		if (!dicBundles.TryGetValue(strName, out bundle))
		{
			string strBundlePath = GetBundlePath();
			
			string strBundleName = AddPlatformBundleName(strName);

			DebugLog("strBundleName : " + strBundleName);

			if (!File.Exists(GetDataPath() + strBundlePath + strBundleName))
			{
				DebugLog("LoadMobBundle : Can't find " + strBundleName);
				
				return false;
			}

			string filename = GetDataPath() + strBundlePath + strBundleName;
			bundle = AssetBundle.CreateFromFile (filename);
			dicBundles.Add (strName, bundle);
			string[] sa = strAssetPath.Split('/');
			string assetname = sa[sa.Length-1];
			
			GameObject go = bundle.Load (assetname, typeof(GameObject)) as GameObject;
			callback (go, mobData, human, enemys, pos, totalCount, currentCount);
			return true;
		} 
		else
		{
			string[] sa = strAssetPath.Split('/');
			string assetname = sa[sa.Length-1];
			
			GameObject go = bundle.Load (assetname, typeof(GameObject)) as GameObject;
			callback (go, mobData, human, enemys, pos, totalCount, currentCount);
			return true;
		}
	}
	
	/// <summary>
	/// Coroutine form of the LoadMobCallback2 overload; like the others, it adds strName to
	/// dicBundles and so needs that key to be absent.
	/// </summary>
	IEnumerator LoadingMobBundle(string strName, string bundleName, string strAssetPath, stMobData mobData, Human human, Enemy[] enemys, UnityEngine.Vector3 pos, int totalCount, int currentCount, LoadMobCallback2 callback)
	{
		string strBundlePath = GetBundlePath();
		
		using (WWW bundleData = WWW.LoadFromCacheOrDownload(GetDataPath() + strBundlePath + bundleName, PatchManager.PATCHBUNDLE_VERSION))
		{
			if (bundleData == null)
			{
				DebugLogError("Can't find mob bundle : " + bundleName);
				
				yield break;
			}
			
			while(!bundleData.isDone)
			{
				yield return null;
			}
			
			if (bundleData.error != null || bundleData.assetBundle == null)
			{
				if (bundleData.error != null)
				{
					DebugLogError(bundleData.error);
				}
				
				yield break;
			}
			else
			{
				dicBundles.Add(strName, bundleData.assetBundle);
				
				string[] sa = strAssetPath.Split('/');
				string assetname = sa[sa.Length-1];
				
				GameObject go = bundleData.assetBundle.Load(assetname, typeof(GameObject)) as GameObject;
				
				yield return null;
				
				callback(go, mobData, human, enemys, pos, totalCount, currentCount);

				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Unlike LoadMob, the bundle here is named by the first path segment rather than by keyword
	/// rules: "MobPC/Warrior01" opens the "MobPC" bundle and loads "Warrior01". A path with one
	/// segment uses that segment for both bundle and asset.
	/// </summary>
	public GameObject LoadMobPC(string filePath)
	{
		string[] sa = filePath.Split('/');
		string assetname = sa[sa.Length-1];
		
		string strBundle = sa[0];
		
		AssetBundle bundle = null;
		
		if (!dicBundles.TryGetValue(strBundle, out bundle))
		{
			string strBundlePath = GetBundlePath();
			
			string strBundleName = AddPlatformBundleName(strBundle);
		
			DebugLog("strBundleName : " + strBundleName);
			
			if (!File.Exists(GetDataPath() + strBundlePath + strBundleName))
			{
				DebugLog("LoadMobBundle : Can't find " + strBundleName);

				// Returns null when the bundle file is missing, so a null result can mean either
				// no bundle file or no matching prefab in it.
				return null;
			}
			
			string filename = GetDataPath() + strBundlePath + strBundleName;
			bundle = AssetBundle.CreateFromFile (filename);
			
			dicBundles.Add(strBundle, bundle);
			
			GameObject go = bundle.Load(assetname, typeof(GameObject)) as GameObject;
			
			return go;
		}
		else
		{
			GameObject go = bundle.Load(assetname, typeof(GameObject)) as GameObject;
			
			return go;
		}
	}
	
	/// <summary>
	/// Overload for stage placement; bundle choice and caching match the first LoadMob, and the
	/// LoadMobCallback3 receives the mob data, the stMobPosition and the counts.
	/// </summary>
	public bool LoadMob(string filePath, stMobData mobData, stMobPosition pos, int totalCount, int currentCount, LoadMobCallback3 callback)
	{
		string strKey = "Episode";
		
		int idx = filePath.IndexOf(strKey);
		
		string strName = "Mob";
		
		if (filePath.Contains("Tutorial") || idx < 0) {
			if (filePath.Contains("Enemy")) {
				if (filePath.Contains("Koguryo")) {
					strName = "LocalMob";
				} else if (filePath.Contains("Named")) {
					strName = "NamedMob";
				} else if (filePath.Contains("Sinsoo")) {
					strName = "Guardian";
				}
			} 
			else 
			{
				strName = "MobPC";
			}
		} 
		else 
		{
			string strChapter = filePath.Substring (idx + strKey.Length);
			string[] names = strChapter.Split ('/');
			int chapter_id = int.Parse(names [0]);

			if (chapter_id < 6)
			{
				strName = "Mob";
			} else 
			{
				strName = string.Format ("Mob{0}", names [0]);
			}
		}
		
		AssetBundle bundle = null;
		
		if (!dicBundles.TryGetValue(strName, out bundle))
		{
			string strBundlePath = GetBundlePath();
			
			string strBundleName = AddPlatformBundleName(strName);
			
			DebugLog("strBundleName : " + strBundleName);
			
			if (!File.Exists(GetDataPath() + strBundlePath + strBundleName))
			{
				DebugLog("LoadMobBundle : Can't find " + strBundleName);
				
				return false;
			}

			string filename = GetDataPath() + strBundlePath + strBundleName;
			bundle = AssetBundle.CreateFromFile (filename);
			dicBundles.Add (strName, bundle);
			string[] sa = filePath.Split('/');
			string assetname = sa[sa.Length-1];
			
			GameObject go = bundle.Load (assetname, typeof(GameObject)) as GameObject;
			callback (go, mobData, pos, totalCount, currentCount);
			return true;
		}
		else 
		{
			string[] sa = filePath.Split('/');
			string assetname = sa[sa.Length-1];
			
			GameObject go = bundle.Load (assetname, typeof(GameObject)) as GameObject;
			callback (go, mobData, pos, totalCount, currentCount);
			return true;
		}
	}
	
	/// <summary>
	/// Coroutine form of the LoadMobCallback3 overload, with the same rule that strName must not
	/// already be cached.
	/// </summary>
	IEnumerator LoadingMobBundle(string strName, string bundleName, string strAssetPath, stMobData mobData, stMobPosition pos, int totalCount, int currentCount, LoadMobCallback3 callback)
	{
		string strBundlePath = GetBundlePath();
		
		using (WWW bundleData = WWW.LoadFromCacheOrDownload(GetDataPath() + strBundlePath + bundleName, PatchManager.PATCHBUNDLE_VERSION))
		{
			if (bundleData == null)
			{
				DebugLogError("Can't find mob bundle : " + bundleName);
				
				yield break;
			}
			
			while(!bundleData.isDone)
			{
				yield return null;
			}
			
			if (bundleData.error != null || bundleData.assetBundle == null)
			{
				if (bundleData.error != null)
				{
					DebugLogError(bundleData.error);
				}
				
				yield break;
			}
			else
			{
				dicBundles.Add(strName, bundleData.assetBundle);
				
				string[] sa = strAssetPath.Split('/');
				string assetname = sa[sa.Length-1];
				
				GameObject go = bundleData.assetBundle.Load(assetname, typeof(GameObject)) as GameObject;

				yield return null;

				callback(go, mobData, pos, totalCount, currentCount);

				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Overload for adjutants; bundle choice and caching match the first LoadMob. The second
	/// callback is not called here but handed to the first callback.
	/// </summary>
	public bool LoadMob(string filePath, stAdjutant adjutantData, int currentCount, int totalCount, Player player, LoadMobCallback4 callback, LoadAdjutantCallback callback2)
	{
		string strKey = "Episode";
		
		int idx = filePath.IndexOf(strKey);

		string strName = "Mob";

		if (filePath.Contains ("Tutorial") || idx < 0)
		{
			if (filePath.Contains ("Enemy")) {
				if (filePath.Contains ("Koguryo")) {
					strName = "LocalMob";
				} else if (filePath.Contains ("Named")) {
					strName = "NamedMob";
				} else if (filePath.Contains ("Sinsoo")) {
					strName = "Guardian";
				}
			} 
			else 
			{
				strName = "MobPC";
			}
		} 
		else 
		{
			string strChapter = filePath.Substring (idx + strKey.Length);
			string[] names = strChapter.Split ('/');
			int chapter_id = int.Parse(names [0]);

			if (chapter_id < 6)
			{
				strName = "Mob";
			} 
			else 
			{
				strName = string.Format ("Mob{0}", names [0]);
			}
		}
		
		AssetBundle bundle = null;
		
		if (!dicBundles.TryGetValue(strName, out bundle))
		{
			string strBundlePath = GetBundlePath();
			
			string strBundleName = AddPlatformBundleName(strName);
			
			DebugLog("strBundleName : " + strBundleName);
			
			if (!File.Exists(GetDataPath() + strBundlePath + strBundleName))
			{
				DebugLog("LoadMobBundle : Can't find " + strBundleName);
				
				return false;
			}

			string filename = GetDataPath() + strBundlePath + strBundleName;
			bundle = AssetBundle.CreateFromFile (filename);
			dicBundles.Add (strName, bundle);
			string[] sa = filePath.Split('/');
			string assetname = sa[sa.Length-1];
			
			GameObject go = bundle.Load (assetname, typeof(GameObject)) as GameObject;
			callback (go, adjutantData, currentCount, totalCount, player, callback2);
			return true;
		} 
		else 
		{
			string[] sa = filePath.Split('/');
			string assetname = sa[sa.Length-1];
			
			GameObject go = bundle.Load (assetname, typeof(GameObject)) as GameObject;
			callback (go, adjutantData, currentCount, totalCount, player, callback2);
			return true;
		}
	}
	
	/// <summary>
	/// Coroutine form of the adjutant overload; callback2 is handed to the first callback one frame
	/// after the prefab loads.
	/// </summary>
	IEnumerator LoadingMobBundle(string strName, string bundleName, string strAssetPath, stAdjutant adjutantData, int currentCount, int totalCount, Player player, LoadMobCallback4 callback, LoadAdjutantCallback callback2)
	{
		string strBundlePath = GetBundlePath();
		
		using (WWW bundleData = WWW.LoadFromCacheOrDownload(GetDataPath() + strBundlePath + bundleName, PatchManager.PATCHBUNDLE_VERSION))
		{
			if (bundleData == null)
			{
				DebugLogError("Can't find mob bundle : " + bundleName);
				
				yield break;
			}
			
			while(!bundleData.isDone)
			{
				yield return null;
			}
			
			if (bundleData.error != null || bundleData.assetBundle == null)
			{
				if (bundleData.error != null)
				{
					DebugLogError(bundleData.error);
				}
				
				yield break;
			}
			else
			{
				dicBundles.Add(strName, bundleData.assetBundle);
				
				string[] sa = strAssetPath.Split('/');
				string assetname = sa[sa.Length-1];
				
				GameObject go = bundleData.assetBundle.Load(assetname, typeof(GameObject)) as GameObject;
				
				yield return null;
				
				callback(go, adjutantData, currentCount, totalCount, player, callback2);
				
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Opens the mount bundle into bundleMobMount and frees unused assets. Returns false only if
	/// the file is missing.
	/// </summary>
	bool LoadMobMountBundle()
	{
		DebugLog("LoadMobMountBundle()");
		
		string strBundlePath = GetBundlePath();
		
		
		string strBundleName = "MobMount";
		
		strBundleName = AddPlatformBundleName(strBundleName);
		
		DebugLog("strBundleName : " + strBundleName);
		
		if (!File.Exists(GetDataPath() + strBundlePath + strBundleName))
		{
			DebugLog("LoadMobBundle : Can't find " + strBundleName);
			
			return false;
		}
		string filename = GetDataPath() + strBundlePath + strBundleName;
		bundleMobMount = AssetBundle.CreateFromFile (filename);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		return true;
	}
	
	/// <summary>
	/// Coroutine form of LoadMobMountBundle: bundleMobMount is set as soon as the request succeeds,
	/// and unused assets are freed one frame later.
	/// </summary>
	IEnumerator LoadingMobMountBundle(string bundleName)
	{
		string strBundlePath = GetBundlePath();
		
		using (WWW bundleData = WWW.LoadFromCacheOrDownload(GetDataPath() + strBundlePath + bundleName, PatchManager.PATCHBUNDLE_VERSION))
		{
			if (bundleData == null)
			{
				DebugLogError("Can't find mob mount bundle : " + bundleName);
				
				yield break;
			}
			
			while(!bundleData.isDone)
			{
				yield return null;
			}
			
			if (bundleData.error != null || bundleData.assetBundle == null)
			{
				if (bundleData.error != null)
				{
					DebugLogError(bundleData.error);
				}
				
				yield break;
			}
			else
			{
				bundleMobMount = bundleData.assetBundle;

				yield return null;
				
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
			}
		}
	}
	
	/// <summary>
	/// Only consults bundles already in dicBundles, keyed by the first path segment; it never opens
	/// one, so it returns null until a LoadMob or LoadMobPC call has cached that bundle.
	/// </summary>
	public RuntimeAnimatorController LoadMobController(string filePath)
	{
		
		string[] sa = filePath.Split('/');
		string assetname = sa[sa.Length-1];
		
		string strBundle = sa[0];
		
		AssetBundle bundle = null;
		
		if (!dicBundles.TryGetValue(strBundle, out bundle))
		{
			return null;
		}
		
		RuntimeAnimatorController controller = bundle.Load(assetname, typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
		
		return controller;
	}
	
	/// <summary>
	/// Reads from the dicBundles entry "Mob", not from bundleMobMount.
	/// </summary>
	public Mount LoadMount(string filePath)
	{
		string[] sa = filePath.Split('/');
		string assetname = sa[sa.Length-1];

		
		// The indexer throws KeyNotFoundException when "Mob" has not been cached, so LoadMobBundle
		// or a LoadMob call for a chapter below 6 must run first.
		Mount mount = dicBundles["Mob"].Load(assetname, typeof(Mount)) as Mount;
		
		return mount;
	}
	
	/// <summary>
	/// Opens the FX bundle into bundleFX, which every FX getter below reads without a null check.
	/// </summary>
	bool LoadFXBundle()
	{
		DebugLog("LoadFXBundle()");
		
		string strBundlePath = GetBundlePath();
		
		
		string strBundleName = "FX";
		
		strBundleName = AddPlatformBundleName(strBundleName);
		
		DebugLog("strBundleName : " + strBundleName);
		
		if (!File.Exists(GetDataPath() + strBundlePath + strBundleName))
		{
			DebugLog("LoadFXBundle : Can't find " + strBundleName);
			
			return false;
		}
		string filename = GetDataPath() + strBundlePath + strBundleName;
		bundleFX = AssetBundle.CreateFromFile (filename);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		bLoadFX = true;
		
		return true;
	}
	
	/// <summary>
	/// Coroutine form of LoadFXBundle; it sets bundleFX but not bLoadFX.
	/// </summary>
	IEnumerator LoadingFXBundle(string bundleName)
	{
		string strBundlePath = GetBundlePath();
		
		using (WWW bundleData = WWW.LoadFromCacheOrDownload(GetDataPath() + strBundlePath + bundleName, PatchManager.PATCHBUNDLE_VERSION))
		{
			if (bundleData == null)
			{
				DebugLogError("Can't find FX bundle : " + bundleName);
				
				yield break;
			}
			
			while(!bundleData.isDone)
			{
				yield return null;
			}
			
			if (bundleData.error != null || bundleData.assetBundle == null)
			{
				if (bundleData.error != null)
				{
					DebugLogError(bundleData.error);
				}
				
				yield break;
			}
			else
			{
				bundleFX = bundleData.assetBundle;
				
				yield return null;
				
				Resources.UnloadUnusedAssets();
				System.GC.Collect();

				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Strips the path to its last segment before loading from the FX bundle, unlike LoadFX and the
	/// other FX getters below, which pass their argument through unchanged as the asset name.
	/// </summary>
	public GameObject LoadFXObj(string filePath)
	{
		
		string[] sa = filePath.Split('/');
		string assetname = sa[sa.Length-1];
		GameObject go = bundleFX.Load(assetname, typeof(GameObject)) as GameObject;
		
		return go;
		
	}

	/// <summary>
	/// Opens the ETC mob bundle into bundleETCMob; no flag records success, so the field being
	/// non-null is the only sign it is open.
	/// </summary>
	bool LoadETCMob()
	{
		DebugLog("LoadETCMob()");
		
		string strBundlePath = GetBundlePath();
		
		
		string strBundleName = "ETCMob";
		
		strBundleName = AddPlatformBundleName(strBundleName);
		
		DebugLog("strBundleName : " + strBundleName);
		
		if (!File.Exists(GetDataPath() + strBundlePath + strBundleName))
		{
			DebugLog("LoadETCMob : Can't find " + strBundleName);
			
			return false;
		}
		string filename = GetDataPath() + strBundlePath + strBundleName;
		bundleETCMob = AssetBundle.CreateFromFile (filename);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		return true;
	}
	/// <summary>
	/// Coroutine form of LoadETCMob that fills bundleETCMob and frees unused assets on success.
	/// </summary>
	IEnumerator LoadETCMobBundle(string bundleName)
	{
		string strBundlePath = GetBundlePath();
		
		using (WWW bundleData = WWW.LoadFromCacheOrDownload(GetDataPath() + strBundlePath + bundleName, PatchManager.PATCHBUNDLE_VERSION))
		{
			if (bundleData == null)
			{
				DebugLogError("Can't find mob bundle : " + bundleName);
				
				yield break;
			}
			
			while(!bundleData.isDone)
			{
				yield return null;
			}
			
			if (bundleData.error != null || bundleData.assetBundle == null)
			{
				if (bundleData.error != null)
				{
					DebugLogError(bundleData.error);
				}
				
				yield break;
			}
			else
			{
				bundleETCMob = bundleData.assetBundle;

				Resources.UnloadUnusedAssets();
				System.GC.Collect();
			}
		}
	}
	/// <summary>
	/// Needs bundleETCMob to be open, and loads the asset named by the last path segment.
	/// </summary>
	public GameObject LoadETCMobObj(string filePath)
	{
		
		string[] sa = filePath.Split('/');
		string assetname = sa[sa.Length-1];

		GameObject go = bundleETCMob.Load(assetname, typeof(GameObject)) as GameObject;
		
		return go;
		
	}
	
	/// <summary>
	/// Each FX getter loads by the exact name given and casts to its own component type, yielding
	/// null if the object found is of another type.
	/// </summary>
	public FXScript LoadFX(string configId)
	{
		FXScript fx = bundleFX.Load(configId, typeof(FXScript)) as FXScript;
		
		return fx;
	}
	
	public ItemDrop LoadFXItemDrop(string filePath)
	{
		ItemDrop itemDrop = bundleFX.Load(filePath, typeof(ItemDrop)) as ItemDrop;
		
		return itemDrop;
	}
	
	public Arrow LoadFXArrow(string filePath)
	{
		
		Arrow arrow = bundleFX.Load(filePath, typeof(Arrow)) as Arrow;
		
		
		return arrow;
	}
	
	public RangeAttacker LoadFXRangeAttacker(string filePath)
	{
		RangeAttacker rangeAttacker = bundleFX.Load(filePath, typeof(RangeAttacker)) as RangeAttacker;
		
		return rangeAttacker;
	}
	
	public GameObject LoadFXGameObject(string filePath)
	{
		GameObject gameObject = bundleFX.Load(filePath, typeof(GameObject)) as GameObject;
		
		return gameObject;
	}

	/// <summary>
	/// Opens the Images bundle into bundleImage, which all the texture getters below except
	/// LoadLoadingImages read.
	/// </summary>
	bool LoadImagesBundle()
	{
		DebugLog("LoadImagesBundle()");
		
		string strBundlePath = GetBundlePath();
		
		
		string strBundleName = "Images";
		
		strBundleName = AddPlatformBundleName(strBundleName);
		
		DebugLog("strBundleName : " + strBundleName);
		
		if (!File.Exists(GetDataPath() + strBundlePath + strBundleName))
		{
			DebugLog("LoadImagesBundle : Can't find " + strBundleName);
			
			return false;
		}
		string filename = GetDataPath() + strBundlePath + strBundleName;
		bundleImage = AssetBundle.CreateFromFile (filename);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		bLoadImages = true;
		
		return true;
	}
	
	/// <summary>
	/// Coroutine form of LoadImagesBundle; it sets bundleImage but not bLoadImages.
	/// </summary>
	IEnumerator LoadingImagesBundle(string bundleName)
	{
		string strBundlePath = GetBundlePath();
		
		using (WWW bundleData = WWW.LoadFromCacheOrDownload(GetDataPath() + strBundlePath + bundleName, PatchManager.PATCHBUNDLE_VERSION))
		{
			if (bundleData == null)
			{
				DebugLogError("Can't find images bundle : " + bundleName);
				
				yield break;
			}
			
			while(!bundleData.isDone)
			{
				yield return null;
			}
			
			if (bundleData.error != null || bundleData.assetBundle == null)
			{
				if (bundleData.error != null)
				{
					DebugLogError(bundleData.error);
				}
				
				yield break;
			}
			else
			{
				bundleImage = bundleData.assetBundle;
				
				yield return null;
				
				Resources.UnloadUnusedAssets();

				System.GC.Collect();

				yield return null;
			}
		}
	}
	/// <summary>
	/// Opens the loading-screen image bundle into bundleLoadingImage, the only bundle
	/// LoadLoadingImages reads from.
	/// </summary>
	private bool LoadLoadingImagesBundle()
	{
		DebugLog("LoadLoadingImagesBundle()");

		string strBundlePath = GetBundlePath();
		
		
		string strBundleName = "LoadingImagesTW";
		
		strBundleName = AddPlatformBundleName(strBundleName);
		
		DebugLog("strBundleName : " + strBundleName);
		
		if (!File.Exists(GetDataPath() + strBundlePath + strBundleName))
		{
			DebugLog("LoadLoadingImagesBundle : Can't find " + strBundleName);
			
			return false;
		}
		string filename = GetDataPath() + strBundlePath + strBundleName;
		bundleLoadingImage = AssetBundle.CreateFromFile (filename);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		return true;
	}
	
	/// <summary>
	/// Coroutine form of LoadLoadingImagesBundle that fills bundleLoadingImage and then frees
	/// unused assets.
	/// </summary>
	IEnumerator LoadingLoadingImagesBundle(string bundleName)
	{
		string strBundlePath = GetBundlePath();
		
		using (WWW bundleData = WWW.LoadFromCacheOrDownload(GetDataPath() + strBundlePath + bundleName, PatchManager.PATCHBUNDLE_VERSION))
		{
			if (bundleData == null)
			{
				DebugLogError("Can't find loading image bundle : " + bundleName);
				
				yield break;
			}
			
			while(!bundleData.isDone)
			{
				yield return null;
			}
			
			if (bundleData.error != null || bundleData.assetBundle == null)
			{
				if (bundleData.error != null)
				{
					DebugLogError(bundleData.error);
				}
				
				yield break;
			}
			else
			{
				bundleLoadingImage = bundleData.assetBundle;
				
				yield return null;
				
				Resources.UnloadUnusedAssets();
				System.GC.Collect();

				yield return null;
			}
		}
	}

	/// <summary>
	/// Builds the path of a loose image file in the Images folder, with no bundle involved; the
	/// path is relative, so it is resolved against the process's working folder.
	/// </summary>
	string MakeImageFilename(string assetPath, string name)
	{
		string fpath = IMAGE_DEFAULT_ROOT_PATH + assetPath + name;
		string imageFile = fpath + ".png";
		// Only the .png file is checked: when it is absent, the .tga name is returned whether or
		// not that file exists. With "Face/" and "Hero01", the result is "Images/Face/Hero01.png"
		// if present, otherwise "Images/Face/Hero01.tga".
		if(!File.Exists(imageFile))
			imageFile = fpath + ".tga";

		return imageFile;
	}
	
	/// <summary>
	/// The texture getters pass their argument as the full asset name, with no path splitting, and
	/// return null when the object found is not a Texture2D.
	/// </summary>
	public Texture2D LoadFaceImages(string filePath)
	{
		
		Texture2D tex = bundleImage.Load(filePath, typeof(Texture2D)) as Texture2D;
		
		return tex;
		
	}
	
	public Texture2D LoadCorpsItemImages(string faceId)
	{
		Texture2D tex = bundleImage.Load(faceId, typeof(Texture2D)) as Texture2D;
		
		return tex;
	}

	public Texture2D LoadItemImages(string itemId)
	{
		Texture2D tex = bundleImage.Load(itemId, typeof(Texture2D)) as Texture2D;
		
		return tex;

	}
	
	public Texture2D LoadNameImages(string nameId)
	{
		Texture2D tex = bundleImage.Load(nameId, typeof(Texture2D)) as Texture2D;
		
		return tex;
	}
	
	public Texture2D LoadSkillImages(string skillId)
	{
		Texture2D tex = bundleImage.Load(skillId, typeof(Texture2D)) as Texture2D;
		
		return tex;
	}
	
	public Texture2D LoadShopImages(string itemId)
	{
		Texture2D tex = bundleImage.Load(itemId, typeof(Texture2D)) as Texture2D;
		
		return tex;
	}

	public Texture2D LoadEventImages(string itemId)
	{
		Texture2D tex = bundleImage.Load(itemId, typeof(Texture2D)) as Texture2D;
		
		return tex;
	}

	/// <summary>
	/// Reads bundleLoadingImage rather than bundleImage, so LoadLoadingImagesBundle must have
	/// succeeded first.
	/// </summary>
	public Texture2D LoadLoadingImages(string loadId)
	{
		Texture2D tex = null;

		tex = bundleLoadingImage.Load(loadId, typeof(Texture2D)) as Texture2D;

		
		return tex;
	}
	
	public Texture2D LoadGuildImages(string itemId)
	{
		Texture2D tex = bundleImage.Load(itemId, typeof(Texture2D)) as Texture2D;
		
		return tex;
	}
	
	public Texture2D LoadGuildWarImages(string itemId)
	{
		Texture2D tex = bundleImage.Load(itemId, typeof(Texture2D)) as Texture2D;
		
		return tex;
	}

	/// <summary>
	/// Loads a single fixed texture name from the Images bundle.
	/// </summary>
	public Texture2D LoadAttendEventImages()
	{
		string itemId = "UI_AttendEvent";
		
		Texture2D tex = bundleImage.Load(itemId, typeof(Texture2D)) as Texture2D;
		
		return tex;
	}
	
	public Texture2D LoadPackageImages(string itemId)
	{
		Texture2D tex = bundleImage.Load(itemId, typeof(Texture2D)) as Texture2D;
		
		return tex;
	}
	
	public GameObject LoadCastleObj(int castleId)
	{
		// The id is appended after a literal "0", so castle 3 gives "Icon_Dominion03" but castle
		// 12 gives "Icon_Dominion012".
		string name = "Icon_Dominion0" + castleId;
		GameObject obj = bundleImage.Load(name, typeof(GameObject)) as GameObject;
		
		return obj;
	}
	
	/// <summary>
	/// Loads from the Resources folder under "NGUIPrefabs/", not from a bundle, so it works before
	/// any bundle is open.
	/// </summary>
	public GameObject LoadNGUIPrefab(string name)
	{
		GameObject go = Resources.Load("NGUIPrefabs/" + name) as GameObject;
		
		return go;
	}

	/// <summary>
	/// Opens the sound effect bundle into bundleSound and frees unused assets; returns false only
	/// if the file is missing.
	/// </summary>
	bool LoadSoundBundle()
	{
		DebugLog("LoadSoundBundle()");
		
		string strBundlePath = GetBundlePath();
		
		
		string strBundleName = "Sound_TW";
		
		strBundleName = AddPlatformBundleName(strBundleName);
		
		DebugLog("strBundleName : " + strBundleName);
		
		if (!File.Exists(GetDataPath() + strBundlePath + strBundleName))
		{
			DebugLog("LoadSoundBundle : Can't find " + strBundleName);
			
			return false;
		}
		string filename = GetDataPath() + strBundlePath + strBundleName;
		bundleSound = AssetBundle.CreateFromFile (filename);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		// The flag is raised only after the bundle has been opened, so false means bundleSound is
		// still unset.
		bLoadSound = true;
		
		return true;
	}
}
