/*
 * Parses a saved profile from JSON according to its version number, and turns a string into a
 * lowercase hex MD5 digest.
 */
using System.Security.Cryptography;
using System.Text;
using MiniJSON;
using NetLogger;
using Utils;

namespace GameLogic
{
    public static class ProfileHelper
    {
        public const int ProfileVersion = 1;

        /// <summary>
        /// Only version 1 is parsed, as ProfileV1 through ConvertType; any other version throws
        /// ImpossibleCaseException.
        /// </summary>
        public static ProfileV1 Deserialize(string json, int version) {
            if(version == 1) {
                return MiniJsonHelper.Deserialize(json, MiniJsonHelper.ConvertType<ProfileV1>);
            }
            throw new ImpossibleCaseException();
        }

        /// <summary>
        /// Hashes the UTF-8 bytes and writes each of the 16 digest bytes as two hex digits, high
        /// nibble first, giving 32 characters.
        /// </summary>
        private static string Md5(string data) {
            var bytes = Encoding.UTF8.GetBytes(data);
            MD5 md5 = new MD5CryptoServiceProvider();
            var hash = md5.ComputeHash(bytes);
            var result = string.Empty;

            foreach (var b in hash) {
                // For example, byte 171 gives 171/16 = 10, written as 'a', and 171%16 = 11,
                // written as 'b', so the pair is "ab".
                var r = b/16;
                var l = b%16;
                result += ToHex(r);
                result += ToHex(l);
            }

            return result;
        }

        private static char ToHex(int value) {
            if(value >= 10)
                return (char)('a' + (value-10));
            return (char)('0' + value);
        }
    }
}
