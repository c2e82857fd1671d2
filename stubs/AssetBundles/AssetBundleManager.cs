// Stands in for the asset-bundle loading helper (namespace AssetBundles, AssetBundleManager): it
// hands out an asset by name from the game's content, which the engine stand-in keeps in its
// resources folder (what is missing there is a blank placeholder, as the engine stand-in makes it).
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AssetBundles
{
    public static class AssetBundleManager
    {
        /// <summary>The asset of that name and type, or null.</summary>
        public static Object Load(string assetName, Type type)
        {
            return Resources.Load(assetName, type);
        }
    }
}
