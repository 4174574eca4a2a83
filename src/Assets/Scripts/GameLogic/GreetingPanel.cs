/*
 * Shows a greeting that names the player on a panel that fades in and out. SetGreetingText stores
 * the name and HideGreetingText clears it, and both call RefreshLocalization. That method fills
 * the localized template and widens the panel to fit the text, or hides the text when no name is
 * held. SetVisible only sets the fade target; OnUpdate advances the fade and applies it as canvas
 * group alpha.
 */
using UnityEngine;
using DataBaseLib;
using Utils;
using UnityEngine.UI;

namespace GameLogic
{
    public class GreetingPanel : GameObjectGui
    {
        private readonly Utils.MoveableBool Visible = new MoveableBool(false);

        private readonly ILocalizer Localizer;
        private readonly TextGui GreetingText;
        /// <summary>
        /// The panel size is captured at construction; its height is kept while the width is
        /// recomputed for each greeting.
        /// </summary>
        private readonly XVectorDelta2<VirtualScreenSpace> Size;

        private Maybe<string> NameMaybe;

        public GreetingPanel(ILocalizer localizer, GameObject gameObject) : base(gameObject)
        {
            Localizer = localizer;
            GreetingText = new TextGui(GetChild("GreetingText"));
            Visible.SetSpeed(3);
            Size = GetVirtualSize2();
            NameMaybe = Maybe<string>.Nothing();
        }

        public static GreetingPanel Find(ILocalizer localizer)
        {
            GameObject gameObject = RenderHelper.Find("GreetingPanel");
            return new GreetingPanel(localizer, gameObject);
        }

        public void OnUpdate(float elapse)
        {
            Visible.OnUpdate(elapse);
            SetCanvasGroupAlpha(Visible.ValueFloat);
        }

        public void SetGreetingText(string name)
        {
            NameMaybe = new Maybe<string>(name);
            RefreshLocalization();
        }

        public void HideGreetingText()
        {
            NameMaybe = Maybe<string>.Nothing();
            RefreshLocalization();
        }

        public void RefreshLocalization()
        {
            if (NameMaybe.IsJust)
            {
                GreetingText.SetActive(true);
                // If the localized text lacks {name}, Replace leaves it unchanged and no name
                // appears.
                string text = Localizer.GetLocalizedText(LocalizedTextType.Level_Greeting).Replace("{name}", NameMaybe.Value);
                GreetingText.SetText(text);

                float width = GreetingText.GetPreferredWidth();
                // The width is the text's preferred width plus 400; for example, a preferred width
                // of 600 gives a panel 1000 wide at the original height.
                XVectorDelta2<VirtualScreenSpace> size = new XVectorDelta2<VirtualScreenSpace>(width + 400, Size.Y);
                SetSize(size);
            }
            else
            {
                GreetingText.SetActive(false);
            }
        }

        public void SetVisible(bool visible)
        {
            Visible.Set(visible);
        }

        public Font GetFont()
        {
            return GreetingText.GetFont();
        }
    }
}
