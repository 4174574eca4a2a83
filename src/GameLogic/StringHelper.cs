/*
 * Adds Join, which turns any char sequence into a string by concatenating the characters in order.
 */
using System.Collections.Generic;

namespace GameLogic
{
    public static class StringHelper
    {
        public static string Join(this IEnumerable<char> chars)
        {
            return string.Concat(chars);
        }
    }
}
