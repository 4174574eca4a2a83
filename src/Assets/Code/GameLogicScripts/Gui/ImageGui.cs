/*
 * Wraps a UI Image. Color and fill amount are written to the component only when their tracked
 * versions report a change, while the sprite is written on every call.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace GameLogic
{
    public class ImageGui : GameObjectGui
    {
        private readonly Image ImageComponent;
        /// <summary>
        /// VersionColor is a struct, so this field must stay non-readonly. Calling Set on a
        /// readonly struct field would update a copy, and Changed would never reach this instance.
        /// </summary>
        private VersionColor ColorVersion;
        private VersionFloat01 FillAmountVersion;

        public ImageGui(GameObject gameObject) : base(gameObject)
        {
            ImageComponent = GameObject.GetComponent<Image>();
        }

        public static ImageGui Find(string gameObjectName)
        {
            return new ImageGui(GameObject.Find(gameObjectName));
        }

        public void SetColor(Color color)
        {
            ColorVersion.Set(color);
            if (ColorVersion.Changed)
                ImageComponent.color = color;
        }

        public void SetWhiteColor(float alpha)
        {
            SetColor(RenderHelper.WhiteColor(alpha));
        }

        public void SetSprite(Sprite sprite)
        {
            ImageComponent.sprite = sprite;
        }

        public void SetFillAmount(float fillAmount)
        {
            FillAmountVersion.Set(fillAmount);
            if (FillAmountVersion.Changed)
                ImageComponent.fillAmount = fillAmount;
        }
    }
}
