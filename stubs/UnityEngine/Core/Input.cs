// Stand-in for Unity's UnityEngine.Input: mouse and keys as the host feeds them, frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which reads the devices, keys and buttons change only through SetHeld and
    /// SetMouseHeld, and a Down or Up result lasts until EndFrame runs, not one frame by itself.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
        static readonly bool[] mouse = new bool[3];
        static readonly bool[] mouseBefore = new bool[3];

        public static Vector3 mousePosition { get; internal set; }

        internal static void Reset()
        {
            keys.Clear();
            keysBefore.Clear();
            System.Array.Clear(mouse);
            System.Array.Clear(mouseBefore);
            mousePosition = Vector3.zero;
        }

        internal static void SetHeld(KeyCode key, bool held)
        {
            if (held)
            {
                keys.Add(key);
            }
            else
            {
                keys.Remove(key);
            }
        }

        internal static void SetMouseHeld(int button, bool held)
        {
            mouse[button] = held;
        }

        internal static void EndFrame()
        {
            keysBefore.Clear();
            keysBefore.UnionWith(keys);
            System.Array.Copy(mouse, mouseBefore, mouse.Length);
        }

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key) && !keysBefore.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return mouse[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return mouse[button] && !mouseBefore[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return !mouse[button] && mouseBefore[button];
        }
    }
}
