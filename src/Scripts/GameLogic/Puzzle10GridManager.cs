/*
 * Builds and drives the scene objects for the sliding-column puzzle. It creates a blue background
 * with its collider off, one green selection marker, and one Puzzle10TileRender per grid slot,
 * each placed at the RealCoord the progress array currently holds for that slot. Tiles are stored
 * by their RightCoord slot, so lookup by slot is direct, while lookup by displayed position scans
 * every tile. OnUpdate advances every tile and then the selection marker on each frame.
 */
using System;
using System.Linq;
using Utils;

namespace GameLogic
{
    public class Puzzle10GridManager : PuzzleGridManager<Puzzle10Progress, Puzzle10TileRender>
    {
        public readonly Array2<RightCoord, Puzzle10TileRender> PuzzleTile;
        readonly PuzzleTileSelection PuzzleTileSelection;
        readonly Puzzle10Progress Progress;
        readonly PuzzleTileRender PuzzleBackgrounRender;

        public Puzzle10GridManager(Puzzle10Progress puzzle10Progress, AssetBundleManager assetBundleManager)
            : base(puzzle10Progress, assetBundleManager)
        {
            Progress = puzzle10Progress;
            // The tile array uses the same RightCoord set as the progress, so every progress slot
            // has exactly one render.
            PuzzleTile = new Array2<RightCoord, Puzzle10TileRender>(PuzzleProgress.SetInfoRight);

            PuzzleBackgrounRender = CreateBackground(PuzzleTile.SetInfo, PuzzleTileRender.MaterialType.Blue, puzzle10Progress.StartSettings.LevelIndex);
            // The background's collider is disabled so that only tiles take part in collider hits.
            PuzzleBackgrounRender.SetColliderEnabled(false);

            PuzzleTileSelection = new PuzzleTileSelection(PuzzleGameObject);
            PuzzleTileSelection.Color = GameLogic.PuzzleTileSelection.GreedColor;

            foreach (var rightCoord in PuzzleTile.SetInfo)
            {
                // Each tile starts at the cell stored for its slot, so the shuffled layout is
                // visible as soon as the tiles are created.
                var realCoord = puzzle10Progress.Array[rightCoord];
                var puzzle10TileRender = new Puzzle10TileRender(puzzle10Progress.SetInfoRight, puzzle10Progress.SetInfoReal, realCoord, PuzzleGameObject, rightCoord,
                    puzzle10Progress.StartSettings.LevelIndex,
                    assetBundleManager);
                PuzzleTile.Set(rightCoord, puzzle10TileRender);
                SetScaleOffset(puzzle10TileRender);
            }
        }
        public override void OnUpdate(float elapse)
        {
            foreach (var element in PuzzleTile)
            {
                element.OnUpdate(elapse);
            }
            PuzzleTileSelection.OnUpdate(elapse);
        }
        public Puzzle10TileRender GetPuzzleTile(Index2<RightCoord> coord)
        {
            return PuzzleTile[coord];
        }
        public Puzzle10TileRender GetPuzzleTile(Index2<RealCoord> coord)
        {
            // This is a linear scan over all tiles. LINQ First throws InvalidOperationException if
            // no tile currently has that RealCoord.
            return PuzzleTile.First(tile => tile.RealCoord.IsEqual(coord));
        }
        protected override System.Collections.Generic.IEnumerable<Puzzle10TileRender> TraversePuzzleTile()
        {
            return PuzzleTile;
        }
        public void ShowSelection(Puzzle10TileRender puzzleTile, float z)
        {
            PuzzleTileSelection.Show(puzzleTile, z);
        }
        public void HideSelection()
        {
            PuzzleTileSelection.Hide();
        }
        /// <summary>
        /// Makes every tile visible, including the first-row tiles that start hidden, which reveals
        /// the full picture.
        /// </summary>
        public void ShowHole()
        {
            foreach (var tile in PuzzleTile)
            {
                tile.Show();
            }
        }
    }
}
