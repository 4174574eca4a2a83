/*
 * Builds and animates the Puzzle6 board, where whole rows and columns move. The constructor places
 * each tile at the real cell formed from the progress's RowArray and ColumnArray, which map each
 * right row and right column to its current real one. The Move overloads send every tile of one
 * right column or row to a new real line. They read the other axis from those arrays, so that
 * mapping must already be current when Move is called. OnUpdate advances each tile and the
 * selection highlight.
 */
namespace GameLogic {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    using Utils;
    using DataBaseLib;

    public class Puzzle6GridManager : PuzzleGridManager<Puzzle6Progress, Puzzle6TileRender>{
        public readonly Array2<RightCoord, Puzzle6TileRender> PuzzleTile;
        
        private readonly PuzzleTileSelection PuzzleTileSelection;
        
        /// <summary>
        /// Kept so the Move methods can read RowArray, ColumnArray and both coordinate sets.
        /// </summary>
        private readonly Puzzle6Progress Progress;
        
        private readonly PuzzleTileRender PuzzleBackgrounRender;

        public Puzzle6GridManager(Puzzle6Progress puzzle6Progress, AssetBundleManager assetBundleManager) : base(puzzle6Progress, assetBundleManager) {
            Progress = puzzle6Progress;
            PuzzleTile = new Array2<RightCoord, Puzzle6TileRender>(this.PuzzleProgress.SetInfoRight);

            PuzzleBackgrounRender = CreateBackground(PuzzleTile.SetInfo, PuzzleTileRender.MaterialType.Blue, puzzle6Progress.StartSettings.LevelIndex);
            PuzzleBackgrounRender.SetColliderEnabled(false);

            PuzzleTileSelection = new PuzzleTileSelection(PuzzleGameObject);
            PuzzleTileSelection.Color = GameLogic.PuzzleTileSelection.GreedColor;
            // Projector1 runs over rows and Projector2 over columns, matching the (row, column)
            // order of GetIndex.
            foreach (var rightRow in PuzzleTile.SetInfo.Projector1.SetInfo) {
                var realRow = puzzle6Progress.RowArray[rightRow];
                foreach (var rightColumn in PuzzleTile.SetInfo.Projector2.SetInfo) {
                    var realColumn = puzzle6Progress.ColumnArray[rightColumn];
                    // Example: if RowArray maps right row 0 to real row 2 and ColumnArray maps
                    // right column 1 to real column 0, the tile with right coordinate (0,1) starts
                    // at real cell (2,0).
                    var rightCoord = PuzzleProgress.SetInfoRight.GetIndex(rightRow, rightColumn);
                    var realCoord = PuzzleProgress.SetInfoReal.GetIndex(realRow, realColumn);
                    var puzzle6TileRender = new Puzzle6TileRender(puzzle6Progress.SetInfoReal, realCoord, PuzzleGameObject, rightCoord, puzzle6Progress.StartSettings.LevelIndex, assetBundleManager);
                    PuzzleTile.Set(rightCoord, puzzle6TileRender);
                    SetScaleOffset(puzzle6TileRender);
                }
            }
        }

        public override void OnUpdate(float elapse) {
            foreach (var puzzleTile in PuzzleTile) {
                puzzleTile.OnUpdate(elapse);
            }
            PuzzleTileSelection.OnUpdate(elapse);
        }

        public Puzzle6TileRender GetPuzzleTile(Index2<RightCoord> coord) {
            return PuzzleTile[coord];
        }

        public Puzzle6TileRender GetPuzzleTile(Index2<RealCoord> coord) {
            // This is a linear search over all tiles by their current real coordinate. First
            // throws if no tile sits at coord.
            return PuzzleTile.First(tile => tile.RealCoord.IsEqual(coord));
        }

        protected override IEnumerable<Puzzle6TileRender> TraversePuzzleTile() {
            return PuzzleTile;
        }

        public void ShowSelection(Puzzle6TileRender puzzleTile, float z) {
            PuzzleTileSelection.Show(puzzleTile, z);
        }

        public void HideSelection() {
            PuzzleTileSelection.Hide();
        }

        /// <summary>
        /// Moves every tile of one right column onto realColumn. Each tile's real row comes from
        /// RowArray, so the column keeps the current row arrangement.
        /// </summary>
        public void Move(Index1<RightColumn> rightColumn, Index1<RealColumn> realColumn) {
            foreach (var rightRow in Progress.SetInfoRight.Projector1.SetInfo) {
                var realRow = Progress.RowArray[rightRow];

                var rightIndex = Progress.SetInfoRight.GetIndex(rightRow, rightColumn);
                var realIndex = Progress.SetInfoReal.GetIndex(realRow, realColumn);
                PuzzleTile.Get(rightIndex).MoveTo(realIndex);
            }
        }

        /// <summary>
        /// The row counterpart: every tile of the right row lands on realRow, with its real column
        /// taken from ColumnArray.
        /// </summary>
        public void Move(Index1<RightRow> rightRow, Index1<RealRow> realRow) {
            foreach (var rightColumn in Progress.SetInfoRight.Projector2.SetInfo) {
                var realColumn = Progress.ColumnArray[rightColumn];
                
                var rightIndex = Progress.SetInfoRight.GetIndex(rightRow, rightColumn);
                var realIndex = Progress.SetInfoReal.GetIndex(realRow, realColumn);
                PuzzleTile.Get(rightIndex).MoveTo(realIndex);
            }
        }
    }
}
