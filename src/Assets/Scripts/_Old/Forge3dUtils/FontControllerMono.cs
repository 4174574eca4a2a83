/*
 * Applies one of three fixed fonts and a size to the Text component on its own object when Start
 * runs, with SetSize for later changes.
 */
using DataBaseLib;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace GameLogic
{
    public class FontControllerMono : MonoBehaviour
    {
        public FontType FontType;
        public int Size;
        private Text Text;

        // Use this for initialization
        private void Start()
        {
            Text = RenderHelper.GetComponentRelyable<Text>(gameObject);
            Text.font = LoadFont();
            Text.fontSize = Size;
        }

        /// <summary>
        /// A FontType without a case here throws ImpossibleCaseException from Start.
        /// </summary>
        private Font LoadFont()
        {
            switch (FontType)
            {
                case FontType.TextSmall:
                    return RenderHelper.LoadFont("Font/Lato-BlackItalic-small");
                case FontType.TextMedium:
                    return RenderHelper.LoadFont("Font/Lato-BlackItalic-medium");
                case FontType.Number:
                    return RenderHelper.LoadFont("Font/Lato-Black-numbers");
                default:
                    throw new ImpossibleCaseException();
            }
        }

        /// <summary>
        /// Needs Start to have run, since Text is assigned only there; an earlier call throws
        /// NullReferenceException.
        /// </summary>
        public void SetSize(int size)
        {
            Size = size;
            Text.fontSize = size;
        }
    }
}
