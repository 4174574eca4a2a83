/*
 * Lets an int call Helper.Traverse as an extension, as in count.Traverse().
 */
using System.Collections.Generic;

namespace Utils
{
    public static class TraverseHelper
    {
        public static IEnumerable<int> Traverse(this int count)
        {
            return Helper.Traverse(count);
        }
    }
}
