// Stands in for the Unity engine, which these machines lack: assets loaded by path from the resources
// folder (EngineLoop.ResourcesFolder). A text asset is the file there with that path (any extension);
// any other asset (prefab, texture, material, sound) is a blank placeholder, a prefab an empty
// GameObject outside the scene, a texture of the image file's size where there is one. Asked for no
// type, the file's extension tells the kind; with no file, it is a prefab (a sound in a Sound or
// BGM folder). The start program may register what a prefab holds (RegisterPrefab), as the
// engine's editor would have saved it; a bundle holds the prefabs registered below its name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();

        // the start program's part of the engine's editor: the prefab at a path is a GameObject
        // outside the scene that build gives its components (Instantiate copies it)
        public static void RegisterPrefab(string path, Action<GameObject> build)
        {
            prefabs[path] = build;
            loaded.Clear();
        }

        // a child of a prefab at a path below it ("A/B"; "" the prefab itself), made as needed, with
        // these scripts (filled as RegisterPrefab fills them)
        public static GameObject PrefabChild(GameObject prefab, string path, params Type[] scripts)
        {
            Transform at = prefab.transform;
            foreach (string name in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                at = at.Find(name) ?? PrefabWiring.Child(at, name);
            }
            PrefabWiring.Build(at.gameObject, scripts);
            return at.gameObject;
        }

        // an asset other than a prefab (an animator controller) as the editor saved it at a path
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void RegisterAsset(string path, Object asset) { assets[path] = asset; }
        internal static Object RegisteredAsset(string bundle, string assetName, Type type)
        {
            foreach (var kv in assets)
                if (InBundle(kv.Key, bundle, assetName) && type.IsInstanceOfType(kv.Value))
                    return kv.Value;
            return null;
        }

        // a prefab of these scripts, their saved fields filled as the editor leaves them (PrefabWiring)
        public static void RegisterPrefab(string path, params Type[] scripts)
        {
            RegisterPrefab(path, prefab => PrefabWiring.Build(prefab, scripts));
        }

        // the path of the registered prefab that the bundle of that name (none: any) holds under
        // the asset's name: one registered below the bundle's name ("MobPC/Hero/Hero_parts_10"), or null
        internal static string RegisteredIn(string bundle, string assetName)
        {
            foreach (string path in prefabs.Keys)
                if (InBundle(path, bundle, assetName))
                    return path;
            return null;
        }

        // whether what is registered at path is the asset of that name the bundle (none: any) holds
        static bool InBundle(string path, string bundle, string assetName)
        {
            return string.Equals(Path.GetFileName(path), assetName, StringComparison.OrdinalIgnoreCase)
                && (bundle.Length == 0 || path.StartsWith(bundle + "/", StringComparison.OrdinalIgnoreCase));
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            if (loaded.TryGetValue(key, out var o) && Object.Alive(o)) return o;
            if (assets.TryGetValue(path, out o) && systemTypeInstance.IsInstanceOfType(o)) return o;
            if (prefabs.TryGetValue(path, out var build) && (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance)))
            {
                // one prefab object a path, kept before it is built: prefabs that name each other load the one being built
                string made = path + "|" + typeof(GameObject).FullName;
                if (!(loaded.TryGetValue(made, out var built) && Object.Alive(built)))
                {
                    built = loaded[made] = new GameObject(Path.GetFileName(path), true);
                    build((GameObject)built);
                }
                var prefab = (GameObject)built;
                o = systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) ? prefab : prefab.GetComponent(systemTypeInstance);
                if (o != null) loaded[key] = o;
                return o;
            }
            string file = AssetFiles.Find(EngineLoop.ResourcesFolder, path);
            if (file == null && systemTypeInstance == typeof(Object) && AssetFiles.HoldsSounds(path))
                systemTypeInstance = typeof(AudioClip);
            o = AssetFiles.Make(Path.GetFileName(path), file, systemTypeInstance);
            if (o != null) loaded[key] = o;
            return o;
        }

        // a file by its path (relative to the working folder or absolute)
        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            string file = File.Exists(assetPath) ? assetPath : null;
            return AssetFiles.Make(Path.GetFileNameWithoutExtension(assetPath), file, type);
        }

        // lets go of the loaded assets (later loads make them again)
        public static AsyncOperation UnloadUnusedAssets()
        {
            loaded.Clear();
            return new AsyncOperation { progress = 1f, isDone = true };
        }
    }

    // finding asset files and making assets of them, for Resources and AssetBundle
    static class AssetFiles
    {
        static readonly string[] textExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".tsv", ".html", ".htm", ".yaml" };
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".gif", ".tga", ".psd", ".bmp" };
        static readonly string[] soundExtensions = { ".wav", ".ogg", ".mp3" };

        // the file at folder/path with any extension, or null
        internal static string Find(string folder, string path)
        {
            string full = Path.Combine(folder, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            string loose = null;
            foreach (var f in Directory.EnumerateFiles(dir))
            {
                string stem = Path.GetFileNameWithoutExtension(f);
                if (stem == name || Path.GetFileName(f) == name) return f;
                if (loose == null && string.Equals(stem, name, StringComparison.OrdinalIgnoreCase)) loose = f;
            }
            return loose;
        }

        internal static bool IsText(string file) { return Has(textExtensions, file); }

        // a folder or bundle of sounds, by its name: what it lacks, asked for no type, is a sound
        internal static bool HoldsSounds(string name)
        {
            return name.StartsWith("Sound", StringComparison.OrdinalIgnoreCase) || name.StartsWith("BGM", StringComparison.OrdinalIgnoreCase);
        }

        static bool Has(string[] extensions, string file) { return Array.IndexOf(extensions, Path.GetExtension(file).ToLowerInvariant()) >= 0; }

        // with no type asked for, the kind of asset a file holds, by its extension
        internal static Type KindOf(string file)
        {
            if (file == null) return typeof(GameObject);
            if (IsText(file)) return typeof(TextAsset);
            if (Has(imageExtensions, file)) return typeof(Texture2D);
            if (Has(soundExtensions, file)) return typeof(AudioClip);
            if (Path.GetExtension(file).ToLowerInvariant() == ".mat") return typeof(Material);
            return typeof(GameObject);
        }
        // the width and height in a PNG, GIF or JPEG header
        internal static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length >= 10 && d[0] == 'G' && d[1] == 'I' && d[2] == 'F')
            {
                w = d[6] | (d[7] << 8);
                h = d[8] | (d[9] << 8);
                return true;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                // walk the segments to a start-of-frame one, which holds the height and width
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    int marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        // an asset of the type asked for (with none, of the kind the file's extension tells): a text
        // asset from the file's bytes, a blank texture of the image's size, else a placeholder
        internal static Object Make(string name, string file, Type type)
        {
            return MakeFrom(name, file != null ? (Func<byte[]>)(() => File.ReadAllBytes(file)) : null, file, type);
        }

        internal static Object MakeFrom(string name, Func<byte[]> data, string file, Type type)
        {
            if (type == null || type == typeof(Object)) type = KindOf(data != null ? file : null);
            if (type == typeof(TextAsset))
                return data != null ? new TextAsset(name, data()) : null;
            var o = Placeholder(name, type);
            if (o is Texture2D tex && data != null && ImageSize(data(), out int w, out int h)) tex.Resize(w, h);
            return o;
        }

        internal static Object Placeholder(string name, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject))
                return new GameObject(name, true);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                var go = new GameObject(name, true);
                var c = go.GetComponent(type) ?? go.AddComponent(type);
                if (c != null && !(c is Transform)) PrefabWiring.FillSaved(c);
                return c;
            }
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            Object o;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else o = Construct(type);
            o.name = name;
            return o;
        }

        // a blank object of the type: by its constructor with the fewest parameters (given their defaults)
        static Object Construct(Type type)
        {
            ConstructorInfo best = null;
            foreach (var c in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (best == null || c.GetParameters().Length < best.GetParameters().Length) best = c;
            if (best != null)
            {
                var ps = best.GetParameters();
                var args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                    args[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
                try { return (Object)best.Invoke(args); }
                catch (TargetInvocationException) { }   // that constructor wants real values: below
            }
            return (Object)RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
