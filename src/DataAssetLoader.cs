using System;
using UnityEngine;

/// <summary>
/// Loads a data table asset by name from the table bundle DataManager downloaded
/// (DataManager.LoadAssetBundle); before any bundle is loaded, from the game's resources.
/// </summary>
public static class DataAssetLoader
{
	public static UnityEngine.Object Load(string name, Type type)
	{
		AssetBundle bundle = (MainController.dataMgr != null) ? MainController.dataMgr.bundleTable : null;
		if (bundle != null)
			return bundle.Load(name, type);

		return Resources.Load(name, type);
	}
}
