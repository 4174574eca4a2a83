/*
 * Lets the player choose a dot style in a window with one DotButtonGui per DotSet index, an OK
 * button and a Selection marker. Each dot button draws an empty-cell background and its dot image,
 * both chosen by theme through ResourceReferenceManager. The constructor only creates the buttons,
 * so they take themed sprites once RefreshTheme applies SettingsManager's DarkTheme. Clicks, wired
 * in SetListener, record and report the dot index, and the marker moves only when
 * RefreshSelectedDot reads CurrentDotIndex back from settings. OnUpdate forwards frame time to the
 * base panel and every button.
 */
using UnityEngine;
using DataBaseLib;
using Utils;

namespace GameLogic
{
    public class DotWindowPanelGui : WindowPanelGui
    {
        public interface IListener
        {
            void OnSelectDot(Index1<DotSet> dotIndex);
            void OnDotWindowOkClick();
        }

        /// <summary>
        /// A button that keeps its own dot index so Set can pick both sprites again whenever the
        /// theme changes.
        /// </summary>
        public class DotButtonGui : AnimButtonGui
        {
            private readonly ImageGui DotImage;
            private readonly ResourceReferenceManager ResourceReferenceManager;
            private readonly Index1<DotSet> DotIndex;

            public DotButtonGui(ResourceReferenceManager resourceReferenceManager, Index1<DotSet> dotIndex, GameObject gameObject) : base(gameObject)
            {
                DotIndex = dotIndex;
                this.ResourceReferenceManager = resourceReferenceManager;
                DotImage = new ImageGui(GetChild("DotImage"));
            }

            /// <summary>
            /// The background and the dot image are set together from the same flag, so one call
            /// switches both to the given theme.
            /// </summary>
            public void Set(bool darkTheme)
            {
                SetSprite(ResourceReferenceManager.GetCellEmptySpriteName(darkTheme));
                DotImage.SetSprite(ResourceReferenceManager.GetDotSpriteName(DotIndex, darkTheme));
            }
        }

        private readonly SettingsManager SettingsManager;
        private readonly ILocalizer Localizer;
        private readonly ResourceReferenceManager ResourceReferenceManager;
        private readonly Array1<DotSet, DotButtonGui> DotButton;
        private readonly AnimButtonGui OkButton;
        private IListener Listener;
        private readonly GameObjectGui Selection;
        private Index1<DotSet> SelectedDotIndex;

        public DotWindowPanelGui(ILocalizer localizer, SettingsManager settingsManager, ResourceReferenceManager resourceReferenceManager, GameObject gameObject)
            : base(gameObject)
        {
            this.SettingsManager = settingsManager;
            Localizer = localizer;
            this.ResourceReferenceManager = resourceReferenceManager;
            OkButton = new AnimButtonGui(GetChild("OkButton"));
            Selection = new GameObjectGui(GetChild("Selection"));
            DotButton = new Array1<DotSet, DotButtonGui>(SetInfoHelper.DotSet);
            // Each slot is bound to the child named DotButton followed by its index, and the
            // button keeps that index for its sprites.
            foreach (Index1<DotSet> crystalIndex in DotButton.TraverseIndex())
            {
                DotButton[crystalIndex] = new DotButtonGui(this.ResourceReferenceManager, crystalIndex, GetChild("DotButton" + crystalIndex));
            }
        }

        public void SetListener(IListener listener)
        {
            Listener = listener;
            OkButton.SetClickAction(OnOkClick, SoundType.ButtonClick);
            foreach (Index1<DotSet> dotIndex in DotButton.TraverseIndex())
            {
                // A local copy, so each lambda captures its own index rather than a shared loop
                // variable.
                Index1<DotSet> dotIndexLocal = dotIndex;
                DotButton[dotIndexLocal].SetClickAction(() => { OnDotClick(dotIndexLocal); }, SoundType.ButtonClick);
            }
        }

        public void RefreshLocalization()
        {
        }

        public void RefreshTheme()
        {
            foreach (DotButtonGui button in DotButton)
            {
                button.Set(SettingsManager.DarkTheme.Value);
            }
        }

        public void RefreshSelectedDot()
        {
            SelectedDotIndex = SettingsManager.CurrentDotIndex;
            var pos = DotButton[SelectedDotIndex].GetLocalVirtualPosition();
            Selection.SetLocalPosition(pos);
        }

        private void OnDotClick(Index1<DotSet> dotIndex)
        {
            // This only records and reports the index; Selection is repositioned by
            // RefreshSelectedDot.
            SelectedDotIndex = dotIndex;
            Listener.OnSelectDot(SelectedDotIndex);
        }

        private void OnOkClick()
        {
            Listener.OnDotWindowOkClick();
        }

        public override void OnUpdate(float elapse)
        {
            base.OnUpdate(elapse);
            OkButton.OnUpdate(elapse);
            foreach (DotButtonGui button in DotButton)
            {
                button.OnUpdate(elapse);
            }
        }
    }
}
