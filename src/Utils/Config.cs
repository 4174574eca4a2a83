/*
 * Parses configuration text into a map from the first word of each line to the list of its
 * remaining words, which subclasses read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Utils
{
    // text of lines "key value [value ...]"
    public class Config
    {
        protected readonly Dictionary<string, List<string>> Dictionary = new Dictionary<string, List<string>>();

        public Config()
        {
        }

        public Config(string fileText)
        {
            foreach (var line in fileText.Split('\n'))
            {
                // Dropping '\r' lets text with Windows line endings parse the same way.
                var words = line.Split(new[] {' ', '\t', '\r'}, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                // A later line with the same key replaces the earlier one, and a key with no
                // values gets an empty list.
                Dictionary[words[0]] = words.Skip(1).ToList();
            }
        }
    }
}
