/*
 * Builds and drives the rendered tiles of a Puzzle5 board: a background, one render per right
 * coordinate placed at the real cell stored in the progress array, a selection highlight, and one
 * extra tile that starts hidden. Callers animate tiles through Move, AdditionalPuzzleSetPosition
 * and AdditionalPuzzleMoveTo, and toggle the hover highlight through ShowSelection and
 * HideSelection. OnUpdate advances the extra tile, every grid tile and the selection each frame.
 */
namespace GameLogic {
    using System;
    using System.Collections.Generic;
    
    using UnityEngine;
    using Utils;
    using DataBaseLib;

    public class Puzzle5GridManager : PuzzleGridManager<Puzzle5Progress, Puzzle5TileRender>{
        /// <summary>
        /// Indexed by right coordinate, which is a tile's fixed identity; each render separately
        /// tracks the real cell it currently occupies.
        /// </summary>
        public readonly Array2<RightCoord, Puzzle5TileRender> PuzzleTile;
        public readonly Puzzle5TileRender AdditionalPuzzleTile;
        
        private readonly PuzzleTileSelection PuzzleTileSelection;
        
        private readonly PuzzleTileRender PuzzleBackgrounRender;

        public Puzzle5GridManager(Puzzle5Progress puzzle5Progress, AssetBundleManager assetBundleManager) : base(puzzle5Progress, assetBundleManager) {
            PuzzleTile = new Array2<RightCoord, Puzzle5TileRender>(this.PuzzleProgress.SetInfoRight);

            PuzzleBackgrounRender = CreateBackground(PuzzleTile.SetInfo, PuzzleTileRender.MaterialType.Blue, puzzle5Progress.StartSettings.LevelIndex);
            PuzzleBackgrounRender.SetColliderEnabled(false);

            PuzzleTileSelection = new PuzzleTileSelection(PuzzleGameObject);
            PuzzleTileSelection.Color = GameLogic.PuzzleTileSelection.GreedColor;
            foreach (var rightCoord in PuzzleTile.TraverseIndex()) {
                // Each tile's first real cell is read from PuzzleProgress.Array, which the
                // progress has already scrambled, so the board opens in its shuffled state.
                var puzzle5TileRender = new Puzzle5TileRender(puzzle5Progress.SetInfoReal,  PuzzleProgress.Array.Get(rightCoord), PuzzleGameObject, rightCoord, puzzle5Progress.StartSettings.LevelIndex, assetBundleManager);
                PuzzleTile.Set(rightCoord, puzzle5TileRender);
                SetScaleOffset(puzzle5TileRender);
            }

            // The extra tile is created at (0,0) for both coordinates and hidden at once.
            // AdditionalPuzzleSetPosition later gives it a right coordinate and a position, and
            // that position call makes it visible again.
            AdditionalPuzzleTile = new Puzzle5TileRender(puzzle5Progress.SetInfoReal, new Index2<RealCoord>(0, 0), PuzzleGameObject, new Index2<RightCoord>(0, 0), puzzle5Progress.StartSettings.LevelIndex, assetBundleManager);
            AdditionalPuzzleTile.Hide();
        }

        public override void OnUpdate(float elapse) {
            // The extra tile is updated like any grid tile, so a MoveTo started on it keeps
            // animating even though it is not in PuzzleTile.
            AdditionalPuzzleTile.OnUpdate(elapse);
            foreach (var puzzleTile in PuzzleTile) {
                puzzleTile.OnUpdate(elapse);
            }
            PuzzleTileSelection.OnUpdate(elapse);
        }

        public Puzzle5TileRender GetPuzzleTile(Index2<RightCoord> coord) {
            return PuzzleTile[coord];
        }

        protected override IEnumerable<Puzzle5TileRender> TraversePuzzleTile() {
            return PuzzleTile;
        }

        public void ShowSelection(Puzzle5TileRender puzzleTile, float z) {
            PuzzleTileSelection.Show(puzzleTile, z);
        }

        public void HideSelection() {
            PuzzleTileSelection.Hide();
        }

        public void Move(Index2<RightCoord> rightCoord, Index2<RealCoord> realCoord) {
            // The tile is looked up by its fixed right coordinate and sent to its new real cell.
            PuzzleTile.Get(rightCoord).MoveTo(realCoord);
        }

        public void AdditionalPuzzleSetPosition(Vector3 positionDelta, Index2<RealCoord> realCoord, Index2<RightCoord> rightCoord) {
            // The right coordinate is set first so the tile shows the texture crop of the tile it
            // stands in for. SetPosition then places it at the cell plus positionDelta and marks
            // it visible.
            AdditionalPuzzleTile.SetRightCoord(rightCoord);
            AdditionalPuzzleTile.SetPosition(realCoord, positionDelta);
        }

        public void AdditionalPuzzleMoveTo(Index2<RealCoord> realCoord) {
            AdditionalPuzzleTile.MoveTo(realCoord);
        }
    }
}
