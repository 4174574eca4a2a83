// Stand-in for Unity's UnityEngine.AssetBundle: a folder under StreamingAssets/Bundles; asset names are "assets/<bundle>/<file>" in lower case.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly Dictionary<string, string> files = new Dictionary<string, string>();

        AssetBundle(string folder)
        {
            name = Path.GetFileName(folder);
            foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                files[("assets/" + name + "/" + Path.GetRelativePath(folder, file).Replace('\\', '/')).ToLowerInvariant()] = file;
            }
            loaded.Add(this);
        }

        public static AssetBundle LoadFromFile(string path)
        {
            // The path names a folder here, where Unity opens a bundle archive file.
            if (!Directory.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return new AssetBundle(path);
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            // The folder is read at once, before the request is returned; Unity loads in the
            // background.
            return new AssetBundleCreateRequest(LoadFromFile(path));
        }

        public string[] GetAllAssetNames()
        {
            return files.Keys.ToArray();
        }

        string Find(string assetName)
        {
            var key = assetName.ToLowerInvariant();
            return files.FirstOrDefault(p => p.Key == key || Path.GetFileName(p.Key) == key || Path.GetFileNameWithoutExtension(p.Key) == key).Value;
        }

        // A TextAsset gets the file's text, a GameObject its view, art a placeholder named after the file.
        public T LoadAsset<T>(string name) where T : Object
        {
            var file = Find(name);
            if (file == null)
            {
                return null;
            }
            var assetName = Path.GetFileNameWithoutExtension(file);
            if (typeof(T) == typeof(TextAsset))
            {
                return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = assetName };
            }
            if (typeof(T) == typeof(GameObject))
            {
                return (T)(Object)ViewReader.Read(File.ReadAllText(file), true).Single();
            }
            return (T)Resources.Placeholder(typeof(T), assetName);
        }

        // The view text of the scene of this name in a loaded bundle, or null.
        internal static string FindScene(string sceneName)
        {
            foreach (var bundle in loaded)
            {
                var file = bundle.Find(sceneName + ".txt");
                if (file != null)
                {
                    return File.ReadAllText(file);
                }
            }
            return null;
        }
    }
}
