/*
 * Wraps a UI Text component. It writes text and color only when their tracked versions change and
 * exposes the preferred layout size, while font size changes go through a FontControllerMono on
 * the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace GameLogic
{
    public class TextGui : GameObjectGui
    {
        private readonly Text TextComponent;
        private VersionValue<string> TextVersion;
        /// <summary>
        /// Non-readonly because VersionColor is a struct: Set has to change this field, not a copy.
        /// </summary>
        private VersionColor ColorVersion;

        public TextGui(GameObject gameObject) : base(gameObject)
        {
            TextComponent = gameObject.GetComponent<Text>();
        }

        /// <summary>
        /// These properties return the same values as GetPreferredHeight and GetPreferredWidth.
        /// </summary>
        public float Height => TextComponent.preferredHeight;
        public float Width => TextComponent.preferredWidth;

        public void SetText(string text)
        {
            TextVersion.Set(text);
            if (TextVersion.Changed)
                TextComponent.text = text;
        }

        public void SetFondStyle(FontStyle fontStyle)
        {
            TextComponent.fontStyle = fontStyle;
        }

        public void SetColor(Color color)
        {
            ColorVersion.Set(color);
            if (ColorVersion.Changed)
                TextComponent.color = color;
        }

        public Color GetColor()
        {
            return TextComponent.color;
        }

        public float GetPreferredWidth()
        {
            return TextComponent.preferredWidth;
        }

        public float GetPreferredHeight()
        {
            return TextComponent.preferredHeight;
        }

        public Font GetFont()
        {
            return TextComponent.font;
        }

        public void SetFondSize(int size)
        {
            // Fetched on every call. The object needs a FontControllerMono, and that component
            // receives the size instead of the Text component.
            var textManager = GameObject.GetComponent<FontControllerMono>();
            textManager.SetSize(size);
        }
    }
}
