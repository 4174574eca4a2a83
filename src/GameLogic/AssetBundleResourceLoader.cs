/*
 * Adapts one AssetBundleManager asset type to IResourceLoader so that text data can be read from a
 * bundle. Paths are lowercased with the invariant culture and passed to the manager's prefix
 * lookup. Only existence checks and text reads are supported.
 */
using System;
using System.Globalization;
using DataBaseLib;

namespace GameLogic
{
    public class AssetBundleResourceLoader : IResourceLoader
    {
        private readonly AssetBundleManager AssetBundleManager;
        private readonly AssetBundleManager.AssetType AssetType;

        public AssetBundleResourceLoader(AssetBundleManager assetBundleManager, AssetBundleManager.AssetType assetType)
        {
            AssetBundleManager = assetBundleManager;
            AssetType = assetType;
        }

        public bool Exists(string path)
        {
            return AssetBundleManager.GetPath(AssetType, path.ToLower(CultureInfo.InvariantCulture)).IsJust;
        }

        public string ReadAllText(string path)
        {
            return AssetBundleManager.Load<UnityEngine.TextAsset>(AssetType, path.ToLower(CultureInfo.InvariantCulture)).text;
        }

        public byte[] ReadAllBytes(string file)
        {
            // Byte reads and all writes throw, because a bundle is read-only here.
            throw new InvalidOperationException();
        }

        public void WriteAllText(string path, string contents)
        {
            throw new InvalidOperationException();
        }
    }
}
