/*
 * Shows a 0–1 float as integer text from 0 to 255 in a child InputField and converts that text
 * back to a float.
 */
using UnityEngine;

namespace GameLogic
{
    public class ColorInputFieldGui : TextGui
    {
        private readonly InputFieldGui InputFieldGui;

        public ColorInputFieldGui(GameObject gameObject) : base(gameObject)
        {
            InputFieldGui = new InputFieldGui(GetChild("InputField"));
        }

        public void SetEmpty()
        {
            InputFieldGui.Text = string.Empty;
        }

        public void SetValue(float value)
        {
            // The cast truncates: 0.5 gives 127.5, which is shown as 127, not 128.
            InputFieldGui.Text = ((int)(value * 255)).ToString();
        }

        public float GetValue()
        {
            // Expects integer text; for example, 127 reads back as about 0.498.
            return int.Parse(InputFieldGui.Text) / 255f;
        }
    }
}
