// Stand-in for Unity's UnityEngine.GUI; it also records each OnGUI pass's controls and replays the host's presses and typing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        private static readonly List<(string, int)> Presses = new List<(string, int)>();
        private static readonly Dictionary<int, string> Texts = new Dictionary<int, string>();
        private static int TextFieldIndex;

        // The controls drawn in the last OnGUI pass, in order; Kind is "Button", "Label", "TextField" or "Window".
        public static readonly List<(string Kind, string Text)> Controls = new List<(string Kind, string Text)>();

        public delegate void WindowFunction(int id);

        public static void Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Controls.Add(("Window", text));
            func(id);
        }

        // Called by the frame loop before the OnGUI pass.
        public static void BeginFrame()
        {
            Controls.Clear();
            TextFieldIndex = 0;
        }

        // Called by the frame loop after the OnGUI pass: queued presses and texts last one pass.
        public static void EndFrame()
        {
            Presses.Clear();
            Texts.Clear();
        }

        // Queues a press of the button with this caption for the next pass ("CAPTION#n": the n-th, from 0, of that
        // caption); false if the last pass drew no such button.
        public static bool PressButton(string caption)
        {
            var hash = caption.LastIndexOf('#');
            var nth = 0;
            if (!Controls.Contains(("Button", caption)) && hash >= 0 && int.TryParse(caption.Substring(hash + 1), out nth))
            {
                caption = caption.Substring(0, hash);
            }
            if (Controls.FindAll(c => c == ("Button", caption)).Count <= nth)
            {
                return false;
            }
            Presses.Add((caption, nth));
            return true;
        }

        // Types text into the index-th text field (0-based, in drawing order) in the next pass.
        public static void SetTextField(int index, string text)
        {
            Texts[index] = text;
        }

        internal static bool DoButton(string caption)
        {
            var nth = Controls.FindAll(c => c == ("Button", caption)).Count;
            Controls.Add(("Button", caption));
            return Presses.Remove((caption, nth));
        }

        internal static void DoLabel(string text)
        {
            Controls.Add(("Label", text));
        }

        internal static string DoTextField(string text)
        {
            string typed;
            if (Texts.TryGetValue(TextFieldIndex++, out typed))
            {
                text = typed;
            }
            Controls.Add(("TextField", text));
            return text;
        }
    }
}
