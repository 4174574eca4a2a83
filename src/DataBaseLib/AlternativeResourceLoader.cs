/*
 * Joins two loaders into one, so callers such as DataBase can read a table file from either source
 * without checking both themselves.
 */
namespace DataBaseLib
{
    // reads from the primary loader when it has the file, else from the fallback; writes to the primary
    public class AlternativeResourceLoader : IResourceLoader
    {
        private readonly IResourceLoader Primary;
        private readonly IResourceLoader Fallback;

        public AlternativeResourceLoader(IResourceLoader primary, IResourceLoader fallback)
        {
            Primary = primary;
            Fallback = fallback;
        }

        public bool Exists(string file)
        {
            return Primary.Exists(file) || Fallback.Exists(file);
        }

        public string ReadAllText(string file)
        {
            // Primary.Exists is asked on every read. A file missing from both loaders goes to the
            // fallback, and the fallback's own read decides how that fails.
            return Primary.Exists(file) ? Primary.ReadAllText(file) : Fallback.ReadAllText(file);
        }

        public byte[] ReadAllBytes(string file)
        {
            return Primary.Exists(file) ? Primary.ReadAllBytes(file) : Fallback.ReadAllBytes(file);
        }

        public void WriteAllText(string path, string contents)
        {
            Primary.WriteAllText(path, contents);
        }
    }
}
