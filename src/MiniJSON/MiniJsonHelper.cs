/*
 * Converts objects to and from JSON through plain dictionaries and lists, using System.Text.Json
 * only for the text. Writing asks an ISerializable to fill a dictionary and then serializes it.
 * Reading parses the text, rebuilds it with ToObject as nested dictionaries, lists, longs,
 * doubles, strings and booleans, and hands that tree to a converter. The Convert and Serialize
 * factories compose into converters for fields, enums, nested types and lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace MiniJSON
{
    // JSON values as MiniJSON gives them: Dictionary<string, object>, List<object>, long, double, string, bool, null
    public static class MiniJsonHelper
    {
        public static string Serialize(ISerializable obj)
        {
            // Serializing as object makes the serializer follow each value's runtime type, so
            // nested dictionaries and lists are written in full.
            return JsonSerializer.Serialize<object>(SerializeType(obj));
        }

        public static T Deserialize<T>(string json, Func<object, T> convert)
        {
            using (var document = JsonDocument.Parse(json))
            {
                // ToObject copies everything out of the document before the using block disposes
                // it.
                return convert(ToObject(document.RootElement));
            }
        }

        public static void Deserialize<T>(this Dictionary<string, object> dict, ref T value, string key, Func<object, T> convert)
        {
            object obj;
            // A missing key leaves value unchanged; the overload with def resets it instead.
            if (dict.TryGetValue(key, out obj)) value = convert(obj);
        }

        public static void Deserialize<T>(this Dictionary<string, object> dict, ref T value, string key, Func<object, T> convert, T def)
        {
            object obj;
            value = dict.TryGetValue(key, out obj) ? convert(obj) : def;
        }

        public static void Add<T, TO>(this Dictionary<string, object> dict, string key, T value, Func<T, TO> serialize)
        {
            // Dictionary.Add throws on a key that is already present.
            dict.Add(key, serialize(value));
        }

        public static int ConvertInt(object obj)
        {
            // Parsed numbers arrive as long or double; a long outside the int range throws
            // OverflowException.
            return Convert.ToInt32(obj);
        }

        public static string ConvertString(object obj)
        {
            return (string) obj;
        }

        public static bool ConvertBool(object obj)
        {
            return Convert.ToBoolean(obj);
        }

        public static Func<object, T> ConvertEnum<T>(Func<int, T> fromInt)
        {
            return obj => fromInt(ConvertInt(obj));
        }

        public static T ConvertType<T>(object obj)
        {
            // T needs a public parameterless constructor and must implement IDeserializable, or
            // this call or the cast below throws.
            object result = Activator.CreateInstance<T>();
            ((IDeserializable) result).Deserialize((Dictionary<string, object>) obj);
            return (T) result;
        }

        public static Func<object, List<T>> ConvertList<T>(Func<object, T> convert)
        {
            return obj => ((List<object>) obj).Select(convert).ToList();
        }

        public static Dictionary<string, object> SerializeType<T>(T obj)
        {
            var dict = new Dictionary<string, object>();
            ((ISerializable) obj).Serialize(dict);
            return dict;
        }

        public static Func<List<T>, List<TO>> SerializeList<T, TO>(Func<T, TO> serialize)
        {
            return list => list.Select(serialize).ToList();
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    return element.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JsonValueKind.Array:
                    return element.EnumerateArray().Select(ToObject).ToList();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long l;
                    // Integers that fit in 64 bits come back as long and all other numbers as
                    // double: 3 gives long 3, and 3.5 gives double 3.5.
                    if (element.TryGetInt64(out l)) return l;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
