/*
 * Lets the player pick a crystal in a window with one animated button per CrystalSet index, an OK
 * button and a Selection marker. The constructor builds the buttons from children named
 * CrystalButton followed by the index and gives each its crystal sprite for the settings palette.
 * SetListener then wires every click to the listener. A crystal click only records the index and
 * reports it, while RefreshSelectedCrystal reads the current index back from SettingsManager and
 * moves the marker onto that button. OnUpdate drives the base panel and every button each frame.
 */
using UnityEngine;
using Utils;
using DataBaseLib;

namespace GameLogic
{
    public class CrystalWindowPanelGui : WindowPanelGui
    {
        public interface IListener
        {
            void OnSelectCrystal(Index1<CrystalSet> crystalIndex);
            void OnCrystalWindowOkClick();
        }
        private readonly SettingsManager SettingsManager;
        private readonly ILocalizer Localizer;
        private readonly ResourceReferenceManager ResourceReferenceManager;
        private readonly Array1<CrystalSet, AnimButtonGui> CrystalButton;
        private readonly AnimButtonGui OkButton;
        private IListener Listener;
        private readonly GameObjectGui Selection;
        private Index1<CrystalSet> SelectedCrystalIndex;

        public CrystalWindowPanelGui(ILocalizer localizer, SettingsManager settingsManager, ResourceReferenceManager resourceReferenceManager, GameObject gameObject)
            : base(gameObject)
        {
            this.SettingsManager = settingsManager;
            Localizer = localizer;
            this.ResourceReferenceManager = resourceReferenceManager;
            OkButton = new AnimButtonGui(GetChild("OkButton"));
            Selection = new GameObjectGui(GetChild("Selection"));
            // One slot per crystal index, and the loop below fills every slot before any other
            // method reads the array.
            CrystalButton = new Array1<CrystalSet, AnimButtonGui>(SetInfoHelper.CrystalSet);
            foreach (Index1<CrystalSet> crystalIndex in CrystalButton.TraverseIndex())
            {
                CrystalButton[crystalIndex] = new AnimButtonGui(GetChild("CrystalButton" + crystalIndex));
                CrystalButton[crystalIndex].SetSprite(this.ResourceReferenceManager.GetCrystalSpriteName(crystalIndex, GameplayHelper.SettingsPaletIndex));
            }
        }

        public void SetListener(IListener listener)
        {
            Listener = listener;
            OkButton.SetClickAction(OnOkClick, SoundType.ButtonClick);
            foreach (Index1<CrystalSet> crystalIndex in CrystalButton.TraverseIndex())
            {
                // Copied into a local so each lambda captures its own index; compilers that share
                // the foreach variable across iterations would otherwise make every button report
                // the last index.
                Index1<CrystalSet> crystalIndexLocal = crystalIndex;
                CrystalButton[crystalIndexLocal].SetClickAction(() => { OnCrystalClick(crystalIndexLocal); }, SoundType.ButtonClick);
            }
        }

        public void RefreshLocalization()
        {
        }

        public void RefreshSelectedCrystal()
        {
            SelectedCrystalIndex = SettingsManager.CurrentCrystalIndex;
            var pos = CrystalButton[SelectedCrystalIndex].GetLocalVirtualPosition();
            Selection.SetLocalPosition(pos);
        }

        private void OnCrystalClick(Index1<CrystalSet> crystalIndex)
        {
            // The Selection marker is not moved here; it follows only RefreshSelectedCrystal,
            // which reads the index from settings.
            SelectedCrystalIndex = crystalIndex;
            Listener.OnSelectCrystal(SelectedCrystalIndex);
        }

        private void OnOkClick()
        {
            Listener.OnCrystalWindowOkClick();
        }

        public override void OnUpdate(float elapse)
        {
            base.OnUpdate(elapse);
            OkButton.OnUpdate(elapse);
            foreach (AnimButtonGui button in CrystalButton)
            {
                button.OnUpdate(elapse);
            }
        }
    }
}
