// Stands in for the Unity engine, which these machines lack: a bundle of assets. A bundle reads its
// assets from a zip archive (the file or bytes given), or else from a folder: the folder given, or the
// folder in the resources folder named like the bundle file, or the resources folder itself. A prefab
// the start registered below the bundle's name is the bundle's (Resources.RegisterPrefab). What it
// lacks is a blank placeholder, as with Resources (a sound in a sound or BGM bundle).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries;   // from a zip archive, by asset name
        readonly string folder;
        Dictionary<string, string> files;              // the folder's files, by asset name
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        AssetBundle(string name, Dictionary<string, byte[]> entries, string folder)
        {
            this.name = name;
            this.entries = entries;
            this.folder = folder;
        }

        public static AssetBundle CreateFromFile(string path)
        {
            string name = Path.GetFileNameWithoutExtension(path);
            if (Directory.Exists(path)) return new AssetBundle(name, null, path);
            if (File.Exists(path))
            {
                var zip = ReadZip(File.ReadAllBytes(path));
                if (zip != null) return new AssetBundle(name, zip, null);
            }
            string own = Path.Combine(EngineLoop.ResourcesFolder, name);
            return new AssetBundle(name, null, Directory.Exists(own) ? own : EngineLoop.ResourcesFolder);
        }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            var zip = ReadZip(binary);
            return Done(new AssetBundle("", zip, zip == null ? EngineLoop.ResourcesFolder : null));
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return Done(CreateFromFile(path)); }

        static AssetBundleCreateRequest Done(AssetBundle bundle)
        {
            return new AssetBundleCreateRequest { assetBundle = bundle, progress = 1f, isDone = true };
        }

        static Dictionary<string, byte[]> ReadZip(byte[] data)
        {
            if (data == null || data.Length < 4 || data[0] != 'P' || data[1] != 'K') return null;
            try
            {
                var result = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                    foreach (var e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (var s = e.Open())
                        using (var m = new MemoryStream())
                        {
                            s.CopyTo(m);
                            result[e.FullName] = m.ToArray();
                            result[Path.GetFileNameWithoutExtension(e.FullName)] = m.ToArray();
                        }
                    }
                return result;
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        public Object Load(string name) { return Load(name, typeof(Object)); }

        public Object Load(string name, Type type)
        {
            string key = name + "|" + type.FullName;
            if (loaded.TryGetValue(key, out var o) && Alive(o)) return o;
            string stem = Path.GetFileNameWithoutExtension(name);
            // a prefab the start registered below the bundle's name (the file's name before its
            // platform part; a bundle made from bytes has none and holds any)
            string registered = typeof(GameObject) == type || typeof(Object) == type || typeof(Component).IsAssignableFrom(type)
                ? Resources.RegisteredIn(this.name.Split('.')[0], stem) : null;
            if (registered == null && (o = Resources.RegisteredAsset(this.name.Split('.')[0], stem, type)) != null)
            {
                loaded[key] = o;
                return o;
            }
            if (registered != null && (o = Resources.Load(registered, type)) != null)
            {
                loaded[key] = o;
                return o;
            }
            // asked for no type, what a sound bundle lacks is a sound
            if (type == typeof(Object) && AssetFiles.HoldsSounds(this.name)) type = typeof(AudioClip);
            if (entries != null)
            {
                byte[] data = null;
                string entry = null;
                foreach (var e in entries)
                    if (string.Equals(e.Key, name, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileNameWithoutExtension(e.Key), stem, StringComparison.OrdinalIgnoreCase))
                    {
                        data = e.Value;
                        entry = e.Key;
                        if (Path.HasExtension(entry)) break;
                    }
                o = AssetFiles.MakeFrom(stem, data != null ? (Func<byte[]>)(() => data) : null, entry, type);
            }
            else
            {
                string file = FolderFile(stem);
                o = AssetFiles.Make(stem, file, type);
            }
            if (o != null) loaded[key] = o;
            return o;
        }

        string FolderFile(string stem)
        {
            if (files == null)
            {
                files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (Directory.Exists(folder))
                    foreach (var f in Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories))
                    {
                        string s = Path.GetFileNameWithoutExtension(f);
                        if (!files.ContainsKey(s)) files[s] = f;
                    }
            }
            return files.TryGetValue(stem, out var file) ? file : null;
        }

        // lets go of the bundle, and (when asked) of the assets loaded from it
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var o in loaded.Values) DestroyNow(o);
            loaded.Clear();
            destroyed = true;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest() { }

        public AssetBundle assetBundle { get; internal set; }
    }
}
