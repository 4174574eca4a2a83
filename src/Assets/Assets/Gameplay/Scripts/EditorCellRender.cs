/*
 * Draws one editor grid cell as three sprite objects parented to the grid object, each placed at
 * the cell coordinate on its own GridHelper layer. The empty background stays active. The colour
 * layer is shown by SetColor and hidden by SetEmpty, and the unknown marker is toggled by
 * SetUnknown. Destroy removes all three objects once and records this in Destroyed.
 */
using UnityEngine;

namespace GameLogic
{
    public class EditorCellRender : IRender
    {
        /// <summary>
        /// Used only by SetColor to fetch the crystal sprite.
        /// </summary>
        private readonly ResourceReferenceManager ResourceReferenceManager;
        private readonly GameObject CellEmptyGameObject;
        private readonly GameObject CellColorGameObject;
        private readonly GameObject CellUnknownGameObject;

        /// <summary>
        /// Kept so the grid manager can read this cell's colour from the level data when it
        /// refreshes.
        /// </summary>
        public readonly Index2<LevelGrid> CellCoord;

        public EditorCellRender(ResourceReferenceManager resourceReferenceManager, Index2<LevelGrid> cellCoord, GameObject gridGameObject)
        {
            CellCoord = cellCoord;
            ResourceReferenceManager = resourceReferenceManager;
            CellEmptyGameObject = RenderHelper.CreateGameObject("Gameplay/CellEmptyBluePref");
            CellEmptyGameObject.transform.SetParent(gridGameObject.transform);
            CellEmptyGameObject.transform.localPosition = GridHelper.ToVector3Local(CellCoord, GridHelper.LayerCellEmpty);
            CellEmptyGameObject.transform.localScale = RenderHelper.FloatToScale(1f);
            CellColorGameObject = RenderHelper.CreateGameObject("Gameplay/CellColorPref");
            CellColorGameObject.transform.SetParent(gridGameObject.transform);
            CellColorGameObject.transform.localPosition = GridHelper.ToVector3Local(CellCoord, GridHelper.LayerCellColor);
            CellColorGameObject.transform.localScale = RenderHelper.FloatToScale(1f);
            // Starts hidden until SetColor assigns a sprite to it.
            CellColorGameObject.SetActive(false);
            CellUnknownGameObject = RenderHelper.CreateGameObject("Gameplay/CellUnknownPref");
            CellUnknownGameObject.transform.SetParent(gridGameObject.transform);
            CellUnknownGameObject.transform.localPosition = GridHelper.ToVector3Local(CellCoord, GridHelper.LayerCellUnknown);
            CellUnknownGameObject.transform.localScale = RenderHelper.FloatToScale(1f);
            CellUnknownGameObject.SetActive(false);
        }

        public bool Destroyed { get; private set; }

        public void Destroy()
        {
            // The guard makes a second Destroy call do nothing instead of destroying the same
            // objects again.
            if (!Destroyed)
            {
                RenderHelper.DestroyGameObject(CellEmptyGameObject);
                RenderHelper.DestroyGameObject(CellColorGameObject);
                RenderHelper.DestroyGameObject(CellUnknownGameObject);
                Destroyed = true;
            }
        }

        /// <summary>
        /// Only hides the colour layer and leaves its last sprite in place; the next SetColor
        /// replaces that sprite.
        /// </summary>
        public void SetEmpty()
        {
            CellColorGameObject.SetActive(false);
        }

        /// <summary>
        /// Looks up the sprite from the crystal and palette slot pair, assigns it, then shows the
        /// colour layer.
        /// </summary>
        public void SetColor(Index1<CrystalSet> crystalIndex, Index1<PaletteSlot> paletteSlotIndex1)
        {
            CellColorGameObject.GetComponent<SpriteRenderer>().sprite = ResourceReferenceManager.GetCrystalSpriteName(crystalIndex, paletteSlotIndex1);
            CellColorGameObject.SetActive(true);
        }

        public void SetUnknown(bool visible)
        {
            CellUnknownGameObject.SetActive(visible);
        }
    }
}
