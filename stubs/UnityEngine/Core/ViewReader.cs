// Stand-in for Unity's scene and prefab loading: builds objects from a plain text view.
//
// Grammar, one object a line (blank lines and lines starting with # are skipped):
//   line  := indent name [ " : " item { " " item } ]     indent: two spaces per level under the parent
//   item  := "@pos=" x,y,z
//          | Type                      adds a component: a project MonoBehaviour or an engine component, by class name
//          | Field=value               sets a field or property of the component added last
//   value := a string, number, bool or enum name; Color r,g,b[,a]; Vector2/3 x,y[,z]; art (Sprite, AudioClip, Texture,
//            Material, Font) a blank placeholder of that name; a list or array of these separated by "," (by ";" for
//            Colors and Vectors). "%20" stands for a space, "%2C" for a comma, "%3B" for a semicolon.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class ViewReader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // Builds the view's objects and returns its roots; asset objects stay out of the scene (prefabs).
        public static List<GameObject> Read(string text, bool asset)
        {
            var roots = new List<GameObject>();
            var stack = new List<GameObject>();
            foreach (var raw in text.Replace("\r", "").Split('\n'))
            {
                if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                var depth = (raw.Length - raw.TrimStart(' ').Length) / 2;
                var line = raw.Trim();
                var sep = line.IndexOf(" : ", StringComparison.Ordinal);
                var go = new GameObject(sep < 0 ? line : line.Substring(0, sep), asset);
                if (depth == 0)
                {
                    roots.Add(go);
                }
                else
                {
                    go.transform.SetParent(stack[depth - 1].transform, false);
                }
                stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                if (sep >= 0)
                {
                    Apply(go, line.Substring(sep + 3).Split(' ', StringSplitOptions.RemoveEmptyEntries));
                }
            }
            return roots;
        }

        static void Apply(GameObject go, string[] items)
        {
            Component current = null;
            foreach (var item in items)
            {
                var eq = item.IndexOf('=');
                var key = eq < 0 ? item : item.Substring(0, eq);
                var value = eq < 0 ? null : item.Substring(eq + 1);
                var t = go.transform;
                switch (key)
                {
                    case "@pos":
                        t.localPosition = (Vector3)Convert(value, typeof(Vector3));
                        break;
                    default:
                        if (value == null)
                        {
                            var type = FindType(key);
                            current = type == typeof(RectTransform) || type == typeof(Transform) ? t : go.AddComponent(type);
                        }
                        else
                        {
                            Set(current, key, value);
                        }
                        break;
                }
            }
        }

        static Type FindType(string name)
        {
            if (!types.TryGetValue(name, out var type))
            {
                type = Search(name);
                if (type == null)
                {
                    // As Unity loads every script assembly of the build, so do views: those not loaded yet come in here.
                    foreach (var file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                    {
                        try { Assembly.LoadFrom(file); } catch (BadImageFormatException) { }
                    }
                    type = Search(name);
                }
                types[name] = type ?? throw new InvalidOperationException("View: no component type " + name);
            }
            return type;
        }

        static Type Search(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
        }

        static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(x => x != null);
            }
        }

        static void Set(Component target, string member, string value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(member, flags | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(target, Convert(value, field.FieldType));
                    return;
                }
                var property = type.GetProperty(member, flags | BindingFlags.DeclaredOnly);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, Convert(value, property.PropertyType));
                    return;
                }
            }
            throw new InvalidOperationException("View: " + target.GetType().Name + " has no member " + member);
        }

        static object Convert(string value, Type type)
        {
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var separator = element == typeof(Color) || element == typeof(Vector2) || element == typeof(Vector3) ? ';' : ',';
                var items = value.Length == 0 ? new string[0] : value.Split(separator);
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (var item in items)
                {
                    list.Add(Convert(item, element));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                var array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            var f = value.Split(',').Select(s => s.Length == 0 ? 0 : float.Parse(s, CultureInfo.InvariantCulture)).ToArray;
            if (type == typeof(Color))
            {
                var c = f();
                return new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1);
            }
            if (type == typeof(Vector3))
            {
                var v = f();
                return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
            }
            if (type == typeof(Vector2))
            {
                var v = f();
                return new Vector2(v[0], v[1]);
            }
            var text = Uri.UnescapeDataString(value);
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return Resources.Placeholder(type, text);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
