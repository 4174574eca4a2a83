/*
 * IResourceLoader that reads and writes files on disk under a base path.
 */
using System.IO;

namespace DataBaseLib
{
    // files under a root folder: path = basePath + file
    public class SystemResourceLoader : IResourceLoader
    {
        private readonly string BasePath;

        public SystemResourceLoader(string basePath)
        {
            // The parts are joined by plain concatenation, so a folder base path needs its
            // trailing separator, as in "data/" plus "level_table.xml".
            BasePath = basePath;
        }

        public bool Exists(string file)
        {
            return File.Exists(BasePath + file);
        }

        public string ReadAllText(string file)
        {
            return File.ReadAllText(BasePath + file);
        }

        public byte[] ReadAllBytes(string file)
        {
            return File.ReadAllBytes(BasePath + file);
        }

        public void WriteAllText(string path, string contents)
        {
            // File.WriteAllText creates or overwrites the file but does not create missing
            // folders.
            File.WriteAllText(BasePath + path, contents);
        }
    }
}
