/*
 * Builds the puzzle 9 scene. It creates a background with its collider off, one tile render per
 * solved slot placed at the real position Array holds for that slot, and a single green highlight.
 * OnUpdate advances every tile and the highlight each frame. A tile can be found by solved slot
 * through a direct index, or by current real position through a search. PuzzleTile is public so
 * the controller can reach a render by slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle9GridManager : PuzzleGridManager<Puzzle9Progress, Puzzle9TileRender>
    {
        public readonly Array2<RightCoord, Puzzle9TileRender> PuzzleTile;
        private readonly PuzzleTileSelection PuzzleTileSelection;
        private readonly Puzzle9Progress Progress;

        private readonly PuzzleTileRender PuzzleBackgrounRender;

        public Puzzle9GridManager(Puzzle9Progress puzzle9Progress, AssetBundleManager assetBundleManager)
            : base(puzzle9Progress, assetBundleManager)
        {
            Progress = puzzle9Progress;
            // Indexed by solved slot, with the grid size taken from the progress.
            PuzzleTile = new Array2<RightCoord, Puzzle9TileRender>(PuzzleProgress.SetInfoRight);

            PuzzleBackgrounRender = CreateBackground(PuzzleTile.SetInfo, PuzzleTileRender.MaterialType.Blue, puzzle9Progress.StartSettings.LevelIndex);
            PuzzleBackgrounRender.SetColliderEnabled(false);

            PuzzleTileSelection = new PuzzleTileSelection(PuzzleGameObject);
            PuzzleTileSelection.Color = GameLogic.PuzzleTileSelection.GreedColor;

            foreach (Index2<RightCoord> coord in PuzzleTile.SetInfo)
            {
                Index2<RealCoord> c = puzzle9Progress.Array[coord];
                // Each render gets the real-grid size, its current real position and its solved
                // slot.
                var v = new Puzzle9TileRender(puzzle9Progress.SetInfoReal, c, PuzzleGameObject, coord, puzzle9Progress.StartSettings.LevelIndex, assetBundleManager);
                PuzzleTile.Set(coord, v);

                SetScaleOffset(v);
            }
        }

        public override void OnUpdate(Single elapse)
        {
            foreach (Puzzle9TileRender puzzle9TileRender in PuzzleTile)
                puzzle9TileRender.OnUpdate(elapse);

            PuzzleTileSelection.OnUpdate(elapse);
        }

        public Puzzle9TileRender GetPuzzleTile(Index2<RightCoord> coord)
        {
            return PuzzleTile[coord];
        }

        public Puzzle9TileRender GetPuzzleTile(Index2<RealCoord> coord)
        {
            // LINQ First throws InvalidOperationException when no tile currently has that real
            // position.
            return PuzzleTile.First(tile => CompareHelper.IsEqual(tile.RealCoord, coord));
        }

        protected override IEnumerable<Puzzle9TileRender> TraversePuzzleTile()
        {
            return PuzzleTile;
        }

        public void ShowSelection(Puzzle9TileRender puzzleTile, Single z)
        {
            PuzzleTileSelection.Show(puzzleTile, z);
        }

        public void HideSelection()
        {
            PuzzleTileSelection.Hide();
        }
    }
}
