// Stand-in for the Unity player loop: the frame loop, input feed and UI event firing used by the player and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool quitRequested;

        // The fixed step of the loop: Time.deltaTime.
        const float DeltaTime = 1f / 30f;

        // False once Application.Quit has ended the loop (or Quit was called).
        public static bool IsRunning { get; private set; } = true;

        // Every error or exception logged through Debug, for the tests.
        public static readonly List<string> Errors = new List<string>();

        // Fresh state: every object gone, no scene loads pending, the given data folders.
        public static void Reset(string persistentDataPath, string dataPath = null)
        {
            foreach (var go in objects.ToArray())
            {
                go.destroyed = true;
                foreach (var c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            pending.Clear();
            doomed.Clear();
            Errors.Clear();
            quitRequested = false;
            IsRunning = true;
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            Application.dataPath = dataPath ?? Path.Combine(AppContext.BaseDirectory, "Assets");
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            AssetBundle.loaded.Clear();
            SceneManager.Reset();
        }

        // Runs one frame: pending scene loads, async loads, Start, Update, OnGUI; then quits if asked.
        public static void Step()
        {
            if (!IsRunning)
            {
                return;
            }
            Time.Advance(DeltaTime);
            FlushDestroyed();
            SceneManager.ApplyPending();
            foreach (var op in pending.ToArray())
            {
                if (op.Advance())
                {
                    pending.Remove(op);
                }
            }
            var behaviours = LiveBehaviours();
            foreach (var b in behaviours)
            {
                if (!b.started && Alive(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (var b in behaviours)
            {
                if (b.started && Alive(b))
                {
                    Send(b, "Update");
                }
            }
            FlushDestroyed();
            GUI.BeginFrame();
            foreach (var b in LiveBehaviours())
            {
                if (b.started && Alive(b))
                {
                    Send(b, "OnGUI");
                }
            }
            GUI.EndFrame();
            FlushDestroyed();
            Input.EndFrame();
            if (quitRequested)
            {
                Quit();
            }
        }

        // Runs the given number of frames, stopping early if the game quits.
        public static void Run(int frames)
        {
            for (var i = 0; i < frames && IsRunning; i++)
            {
                Step();
            }
        }

        // Ends the loop as the player's quit does: OnApplicationQuit, then every object destroyed.
        public static void Quit()
        {
            if (!IsRunning)
            {
                return;
            }
            IsRunning = false;
            foreach (var b in LiveBehaviours())
            {
                Send(b, "OnApplicationQuit");
            }
            foreach (var go in objects.Where(o => o.transform.parent == null).ToArray())
            {
                go.DestroyHierarchy();
            }
        }

        static void FlushDestroyed()
        {
            while (doomed.Count > 0)
            {
                var obj = doomed[0];
                doomed.RemoveAt(0);
                Object.DestroyNow(obj);
            }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        static bool Alive(MonoBehaviour b)
        {
            return !b.destroyed && b.gameObject.activeInHierarchy;
        }

        internal static void Send(MonoBehaviour target, string message)
        {
            var type = target.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // Mouse position in screen pixels (origin bottom left), as Input.mousePosition gives it.
        public static void SetMousePosition(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
        }

        // Holds (true) or releases (false) a mouse button; GetMouseButtonDown/Up see the change on the next Step.
        public static void SetMouseButton(int button, bool held)
        {
            Input.SetMouseHeld(button, held);
        }

        // Holds (true) or releases (false) a key; GetKeyDown/Up see the change on the next Step.
        public static void SetKey(KeyCode key, bool held)
        {
            Input.SetHeld(key, held);
        }

        // The active scene object at PATH (Root/Child/...), or null; "PATH#n" picks the n-th (from 0) of same-named objects.
        public static GameObject Find(string path)
        {
            var hash = path.LastIndexOf('#');
            var nth = 0;
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth))
            {
                path = path.Substring(0, hash);
            }
            return objects.Where(o => !o.destroyed && o.activeInHierarchy && o.transform.Path() == path).Skip(nth).FirstOrDefault();
        }

        static GameObject Require(string path)
        {
            var go = Find(path);
            if (go == null)
            {
                throw new InvalidOperationException("No active object " + path);
            }
            return go;
        }

        // Clicks the Button of the object at PATH, as the EventSystem does; false if it is not interactable.
        public static bool Click(string path)
        {
            var button = Require(path).GetComponent<Button>();
            if (!button.interactable)
            {
                return false;
            }
            button.onClick.Invoke();
            return true;
        }

        // Types TEXT into the InputField at PATH and ends the edit (onEndEdit).
        public static void EndEdit(string path, string text)
        {
            var field = Require(path).GetComponent<InputField>();
            field.text = text;
            field.onEndEdit.Invoke(text);
        }

        // Fires the EventTrigger entries of the given type on the object at PATH.
        public static void Trigger(string path, EventTriggerType type)
        {
            var trigger = Require(path).GetComponent<EventTrigger>();
            var data = new BaseEventData();
            foreach (var entry in trigger.triggers.Where(e => e.eventID == type).ToArray())
            {
                entry.callback.Invoke(data);
            }
        }

        // The screen point (pixels) where the main camera shows the object at PATH.
        public static Vector3 ScreenPointOf(string path)
        {
            return Camera.main.WorldToScreenPoint(Require(path).transform.position);
        }

        // The active objects, one a line indented by depth, with their UI texts and what their renderers show: what the screen shows.
        public static string Dump()
        {
            var sb = new StringBuilder();
            foreach (var root in objects.Where(o => o.transform.parent == null && o.activeSelf))
            {
                Dump(sb, root.transform, 0);
            }
            return sb.ToString();
        }

        static void Dump(StringBuilder sb, Transform t, int depth)
        {
            sb.Append(' ', depth * 2).Append(t.name);
            var camera = Camera.main;
            var shown = false;
            var drawn = false;
            foreach (var c in t.gameObject.components)
            {
                if (c is Text text && !string.IsNullOrEmpty(text.text))
                {
                    sb.Append(" \"").Append(text.text).Append('"');
                }
                else if (c is InputField field)
                {
                    sb.Append(" [").Append(field.text).Append(']');
                }
                else if (c is Button)
                {
                    sb.Append(" (button)");
                }
                else if (c is Collider collider && collider.enabled)
                {
                    shown = true;
                }
                else if (c is Renderer renderer && camera != null && !drawn)
                {
                    // what a renderer shows: its material (a puzzle tile's picture) and its turn on the screen, counterclockwise
                    sb.Append(" <").Append(renderer.material.name).Append('>');
                    var up = t.rotation * new Vector3(0, 1, 0);
                    var turn = (int) Math.Round(Math.Atan2(-Vector3.Dot(up, camera.transform.rotation * new Vector3(1, 0, 0)), Vector3.Dot(up, camera.transform.rotation * new Vector3(0, 1, 0))) * 180 / Math.PI);
                    if (turn != 0)
                    {
                        sb.Append(" turn ").Append(turn);
                    }
                    shown = drawn = true;
                }
            }
            if (shown && camera != null)
            {
                // where a clickable or drawn scene object (a puzzle tile) shows: its screen pixel, for "mouse X Y"
                var p = camera.WorldToScreenPoint(t.position);
                sb.Append(" @").Append((int) Math.Round(p.x)).Append(',').Append((int) Math.Round(p.y));
            }
            sb.AppendLine();
            foreach (var child in t.children)
            {
                if (child.gameObject.activeSelf)
                {
                    Dump(sb, child, depth + 1);
                }
            }
        }
    }
}
