/*
 * Implements IResourceLoader as read-only access to Unity's Resources folder. File names are
 * joined to a prefix, passed through FilePathHelper.RemoveExtension and loaded with
 * Resources.Load. Reading bytes and writing text both throw.
 */
using System.IO;
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class UnityResourceLoader : IResourceLoader
    {
        private readonly string Path;
        private readonly LogMessager LogMessager;

        public UnityResourceLoader(string path, LogMessager logMessager)
        {
            Path = path;
            LogMessager = logMessager;
        }

        public bool Exists(string file)
        {
            // Path is prepended with no separator added, so it must end with one when one is
            // needed; "Data/" plus "levels.txt" gives "Data/levels.txt" before the extension is
            // removed.
            return Resources.Load(FilePathHelper.RemoveExtension(Path + file)) != null;
        }

        public string ReadAllText(string file)
        {
            string path = FilePathHelper.RemoveExtension(Path + file);
            
            TextAsset asset = Resources.Load(path) as TextAsset;
            // An asset that exists but is not a TextAsset also ends up null after the cast, so it
            // is reported as not found.
            if (asset == null)
                throw new System.Exception("File not found: " + path);
            return asset.text;
        }

        public byte[] ReadAllBytes(string file)
        {
            throw new System.Exception("UnityResourceLoader anable ReadAllBytes");
        }

        public void WriteAllText(string path, string contents)
        {
            throw new System.Exception("UnityResourceLoader anable WriteAllText");
        }
    }
}
