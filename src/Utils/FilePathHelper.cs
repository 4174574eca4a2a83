/*
 * String helpers for file paths that accept both slash and backslash as separators.
 */
namespace Utils
{
    public static class FilePathHelper
    {
        public static string GetFileName(string path)
        {
            // With no separator, LastIndexOfAny gives -1, so the whole path is returned.
            return path.Substring(path.LastIndexOfAny(new[] {'/', '\\'}) + 1);
        }

        public static string RemoveExtension(string path)
        {
            int dot = path.LastIndexOf('.');
            // Only a dot after the last separator counts: "a.b/c" stays unchanged, while "a/c.txt"
            // becomes "a/c".
            return dot > path.LastIndexOfAny(new[] {'/', '\\'}) ? path.Substring(0, dot) : path;
        }

        // splits at the last separator; without one, left is empty
        public static void SplitRight(string text, char separator, out string left, out string right)
        {
            int index = text.LastIndexOf(separator);
            left = index < 0 ? string.Empty : text.Substring(0, index);
            // When the separator is missing, index is -1, so right is the whole text.
            right = text.Substring(index + 1);
        }
    }
}
