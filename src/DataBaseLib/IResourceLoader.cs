/*
 * File access by name. SystemResourceLoader reads from disk, and AlternativeResourceLoader
 * combines two loaders.
 */
namespace DataBaseLib
{
    public interface IResourceLoader
    {
        bool Exists(string file);
        string ReadAllText(string file);
        byte[] ReadAllBytes(string file);
        void WriteAllText(string path, string contents);
    }
}
