/*
 * Wraps the level editor's color panel: one button per level color slot, an extra button for the
 * empty color, a palette button and a highlight object. The constructor resolves each of these
 * from named children of the panel GameObject. It then hides the highlight and starts with the
 * empty color selected. SetListener routes every click to an IListener, and OnColorButtonClick
 * records the chosen slot and moves the highlight onto that button. In EditorState the listener is
 * EditorLevelController.
 */
using System;
using DataBaseLib;
using UnityEngine;

namespace GameLogic
{
    public class EditorPanelGui : GameObjectGui
    {
        private readonly ResourceReferenceManager ResourceReferenceManager;
        private readonly GameObjectGui Selection;
        private readonly Array1<LevelColorSlot, ButtonGui> ColorButton;
        private readonly ButtonGui ColorButtonEmpty;
        private readonly ButtonGui PaletteButton;
        
        /// <summary>
        /// Button the highlight sits on; it is null until the first OnColorButtonClick.
        /// </summary>
        private ButtonGui SelectedColorButton;
        
        public EditorPanelGui(ResourceReferenceManager resourceReferenceManager, GameObject gameObject)
            : base(gameObject)
        {
            ResourceReferenceManager = resourceReferenceManager;
            Selection = new GameObjectGui(this.GetChild("Selection"));
            PaletteButton = new ButtonGui(this.GetChild("PaletteButton"));
            ColorButton = new Array1<LevelColorSlot, ButtonGui>(SetInfoHelper.LevelColorSlot);
            foreach (var index in ColorButton.TraverseIndex())
            {
                // The child name is "ColorButton_" followed by the index's string form, so the
                // panel needs one such child per slot.
                ColorButton.Set(index, new ButtonGui(this.GetChild("ColorButton_" + index)));
            }
            ColorButtonEmpty = new ButtonGui(this.GetChild("ColorButton_Empty"));
            Selection.SetActive(false);
            // The empty color is selected, but nothing is highlighted until OnColorButtonClick
            // runs.
            SelectedColorButtonIndex = LevelColorSlot.EmptyColor();
        }

        public Index1<LevelColorSlot> SelectedColorButtonIndex { get; private set; }
        
        public void SetListener(IListener listener)
        {
            foreach (var pair in ColorButton.TraverseWithIndex())
            {
                // Copied into a local so each closure reports its own slot.
                var index = pair.Index;
                pair.Object.SetClickAction(() => listener.OnColorButtonClick(index), SoundType.Click);
            }
            ColorButtonEmpty.SetClickAction(() => listener.OnColorButtonClick(LevelColorSlot.EmptyColor()), SoundType.Click);
            PaletteButton.SetClickAction(() => listener.OnPaletteButtonClick(), SoundType.Click);
        }

        public static EditorPanelGui Find(ResourceReferenceManager resourceReferenceManager)
        {
            var gameObject = RenderHelper.GetChild(RenderHelper.Find("Canvas"), "EditorPanel");
            return new EditorPanelGui(resourceReferenceManager, gameObject);
        }
        
        public void SetButtonColor(Index1<LevelColorSlot> index, Index1<PaletteSlot> paletteSlotIndex1)
        {
            // Shows the color using the sprite of the first crystal kind in the given palette
            // slot.
            ColorButton.Get(index).SetSprite(ResourceReferenceManager.GetCrystalSpriteName(SetInfoHelper.CrystalSet.MinIndex, paletteSlotIndex1));
        }

        public void OnColorButtonClick(Index1<LevelColorSlot> index)
        {
            SelectedColorButtonIndex = index;
            // -1 has no entry in ColorButton, so the empty color maps to its own button.
            if (GameplayHelper.IsEmptyColor(index))
            {
                SelectedColorButton = ColorButtonEmpty;
            }
            else
            {
                SelectedColorButton = ColorButton.Get(index);
            }
            var position = SelectedColorButton.GetVirtualPosition();
            Selection.SetVirtualPosition(position);
            Selection.SetActive(true);
        }
        
        public interface IListener
        {
            void OnColorButtonClick(Index1<LevelColorSlot> index);
            void OnPaletteButtonClick();
        }
    }
}
