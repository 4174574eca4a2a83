/*
 * Contract for objects that write their fields into a string-keyed dictionary, which later becomes
 * a JSON object.
 */
using System.Collections.Generic;

namespace MiniJSON
{
    public interface ISerializable
    {
        void Serialize(Dictionary<string, object> dict);
    }
}
