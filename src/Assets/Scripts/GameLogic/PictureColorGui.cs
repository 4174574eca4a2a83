/*
 * Places one coloured crystal image for a picture cell, made from the Gui/PictureColorGui prefab
 * under a parent, at a fixed spot derived from the cell coordinate. OnUpdate either shakes it
 * around that spot using MosaicCellRender's shake functions or puts it back, depending on the over
 * flag.
 */
using UnityEngine;
using GameLogic.Render;
using UnityEngine.UI;
using Utils;

namespace GameLogic
{
    public class PictureColorGui : ImageGui
    {
        private readonly ImageGui Color;
        private readonly Index2<LevelGrid> CellCoord;
        private readonly Vector2 Position;
        private readonly ResourceReferenceManager ResourceReferenceManager;

        public PictureColorGui(ResourceReferenceManager resourceReferenceManager, Index1<CrystalSet> cristalIndex, Index1<PaletteSlot> paletteSlotIndex, GameObjectGui parent, Index2<LevelGrid> cellCoord, GameObject gameObject)
            : base(gameObject)
        {
            this.ResourceReferenceManager = resourceReferenceManager;
            this.CellCoord = cellCoord;
            SetParent(parent);
            // Value2 gives x and the negated Value1 gives y, at ten units per cell; for example,
            // Value1 2 and Value2 3 place the image at (30, -20), so a higher Value1 moves it
            // down.
            Position = new Vector2(cellCoord.Value2, -cellCoord.Value1) * 10f;
            SetVirtualPosition(Position);

            Color = new ImageGui(GetChild("Color"));
            Color.SetActive(true);
            Color.SetSprite(resourceReferenceManager.GetCrystalSpriteName(cristalIndex, paletteSlotIndex));
        }

        public static PictureColorGui Create(ResourceReferenceManager resourceReferenceManager, Index1<CrystalSet> cristalIndex, Index1<PaletteSlot> paletteSlotIndex, GameObjectGui parent, Index2<LevelGrid> cellCoord)
        {
            return new PictureColorGui(resourceReferenceManager, cristalIndex, paletteSlotIndex, parent, cellCoord, RenderHelper.CreateGameObject("Gui/PictureColorGui"));
        }

        public void OnUpdate(float time, bool over)
        {
            if (over)
            {
                // Time is slowed to a third before the shake is sampled, and the shift is scaled
                // by ten, the same factor as the cell spacing.
                Vector2 shift = MosaicCellRender.GetShakeShift(CellCoord, time / 3) * 10;
                float rotation = MosaicCellRender.GetShakeRotation(CellCoord, time / 3) * 1;
                SetVirtualPosition(Position + shift);
                SetRotation(rotation);
            }
            else
            {
                // Resetting on every update while not over snaps the image back to its base spot
                // with zero rotation.
                SetVirtualPosition(Position);
                SetRotation(0);
            }
        }
    }
}
