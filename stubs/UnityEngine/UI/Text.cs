// Stand-in for Unity's UnityEngine.UI.Text: keeps its text and font settings; sizes are estimated.
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }

        // Half the font size per character of the longest line.
        public float preferredWidth
        {
            get { return (text ?? "").Split('\n').Max(l => l.Length) * fontSize * 0.5f; }
        }

        public float preferredHeight
        {
            get { return (text ?? "").Split('\n').Length * fontSize * 1.2f; }
        }
    }
}
