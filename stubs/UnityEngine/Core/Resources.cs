// Stand-in for Unity's UnityEngine.Resources: views and text files under Assets/Resources, blank art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        internal static void Reset()
        {
            prefabs.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            var file = Path.Combine(Application.dataPath, "Resources", path);
            if (type == typeof(GameObject))
            {
                if (!prefabs.TryGetValue(path, out var prefab))
                {
                    // Prefabs come from a text view, not an asset, and a missing one stays cached
                    // as null.
                    prefab = File.Exists(file + ".txt") ? ViewReader.Read(File.ReadAllText(file + ".txt"), true).Single() : null;
                    prefabs[path] = prefab;
                }
                return prefab;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var dir = Path.GetDirectoryName(file);
                var found = File.Exists(file) ? file : Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(file) + ".*").FirstOrDefault() : null;
                return found == null ? null : new TextAsset(File.ReadAllText(found)) { name = Path.GetFileName(path) };
            }
            // Unlike Unity, which gives null for a missing asset, any other type yields a blank
            // placeholder whatever the path.
            return Placeholder(type, path.Substring(path.LastIndexOf('/') + 1));
        }

        // A blank asset of the given art type carrying the name.
        internal static Object Placeholder(Type type, string name)
        {
            Object asset;
            if (type == typeof(Sprite))
            {
                asset = Sprite.Placeholder(name);
            }
            else if (type == typeof(Texture) || type == typeof(Texture2D))
            {
                asset = new Texture2D(256, 256);
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type);
            }
            asset.name = name;
            return asset;
        }
    }
}
