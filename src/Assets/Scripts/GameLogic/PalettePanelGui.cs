/*
 * Palette editor panel: one button per slot tinted with its stored color, RGB input fields, a
 * selection highlight, and set, select and close buttons. SetListener forwards every click to an
 * IListener. The public handlers OnColorButtonClick and OnSetColorButtonClick change the selection
 * and write colors through PaletteData, which saves the file. The selection starts empty;
 * OnSetColorButtonClick ignores clicks until a color button has been chosen.
 */
using DataBaseLib;
using UnityEngine;
using UnityEngine.UI;

namespace GameLogic
{
    public class PalettePanelGui : GameObjectGui
    {
        public interface IListener
        {
            void OnPaletteCloseButtonClick();

            void OnPaletteColorButtonClick(Index1<PaletteSlot> index1);

            void OnPaletteSetColorButtonClick();

            void OnPaletteSelectButtonClick();
        }

        private readonly PaletteData PaletteData;

        private readonly GameObjectGui Selection;

        private readonly Array1<PaletteSlot, ButtonGui> ColorButton;

        private readonly ColorInputFieldGui RedInputFieldGui;

        private readonly ColorInputFieldGui GreenInputFieldGui;

        private readonly ColorInputFieldGui BlueInputFieldGui;

        private ButtonGui SelectedColorButton;

        private readonly ButtonGui SetButton;

        private readonly ButtonGui SelectButton;

        private readonly ButtonGui CloseButton;

        public Maybe<Index1<PaletteSlot>> SelectedColorButtonIndex { get; private set; }

        public PalettePanelGui(PaletteData paletteData, GameObject gameObject) : base(gameObject)
        {
            PaletteData = paletteData;

            Selection = new GameObjectGui(GetChild("Selection"));
            SetButton = new ButtonGui(GetChild("SetColorButton"));
            SelectButton = new ButtonGui(GetChild("SelectButton"));
            CloseButton = new ButtonGui(GetChild("CloseButton"));

            // Buttons are found by name, so index value 3 needs a child named "ColorButton_3".
            ColorButton = new Array1<PaletteSlot, ButtonGui>(SetInfoHelper.PaletteSlot);

            foreach (var index1 in ColorButton.TraverseIndex())
            {
                ColorButton.Set(index1, new ButtonGui(GetChild("ColorButton_" + index1.Value)));
                RefreshButtonColor(index1);
            }

            RedInputFieldGui = new ColorInputFieldGui(GetChild("RedInputField"));
            GreenInputFieldGui = new ColorInputFieldGui(GetChild("GreenInputField"));
            BlueInputFieldGui = new ColorInputFieldGui(GetChild("BlueInputField"));

            // The panel opens with the highlight hidden and no slot selected.
            Selection.SetActive(false);
            SelectedColorButtonIndex.SetToNull();
        }

        public void SetListener(IListener listener)
        {
            foreach (var index1 in ColorButton.TraverseWithIndex())
            {
                // Copied to a local so each click lambda passes its own button's slot.
                var index = index1.Index;
                index1.Object.SetClickAction(() => { listener.OnPaletteColorButtonClick(index); }, SoundType.ButtonClick);
            }

            SetButton.SetClickAction(listener.OnPaletteSetColorButtonClick, SoundType.ButtonClick);
            CloseButton.SetClickAction(listener.OnPaletteCloseButtonClick, SoundType.ButtonClick);
            SelectButton.SetClickAction(listener.OnPaletteSelectButtonClick, SoundType.ButtonClick);
        }

        public static PalettePanelGui Find(PaletteData paletteData)
        {

            // Requires a "Canvas" object with a "PalettePanel" child in the scene.
            var go = RenderHelper.GetChild(RenderHelper.Find("Canvas"), "PalettePanel");

            return new PalettePanelGui(paletteData, go);
        }

        private void RefreshButtonColor(Index1<PaletteSlot> index1)
        {
            ColorButton.Get(index1).SetImageColor(PaletteData.GetColor(index1));
        }

        /// <summary>
        /// Builds the color from the three fields with alpha 1, saves it, and repaints only the
        /// selected button.
        /// </summary>
        public void OnSetColorButtonClick()
        {
            if (SelectedColorButtonIndex.IsJust)
            {
                PaletteData.SetColor(
                    SelectedColorButtonIndex.Value,
                    new Color(
                        RedInputFieldGui.GetValue(),
                        GreenInputFieldGui.GetValue(),
                        BlueInputFieldGui.GetValue(), 1));

                RefreshButtonColor(SelectedColorButtonIndex.Value);
            }
        }

        /// <summary>
        /// Moves the highlight onto the clicked button and fills the fields from the stored color,
        /// ready for OnSetColorButtonClick.
        /// </summary>
        public void OnColorButtonClick(Index1<PaletteSlot> index1)
        {
            SelectedColorButton = ColorButton.Get(index1);
            SelectedColorButtonIndex = ArrayHelper.Just(index1);
            var position = SelectedColorButton.GetVirtualPosition();
            Selection.SetVirtualPosition(position);
            Selection.SetActive(true);
            var color = PaletteData.GetColor(index1);
            RedInputFieldGui.SetValue(color.r);
            GreenInputFieldGui.SetValue(color.g);
            BlueInputFieldGui.SetValue(color.b);
            RefreshButtonColor(index1);
        }

        /// <summary>
        /// Reads the selection without checking it, so it needs a prior OnColorButtonClick.
        /// </summary>
        public Index1<PaletteSlot> GetSelectedColorCrystal()
        {
            return SelectedColorButtonIndex.Value;
        }
    }
}
