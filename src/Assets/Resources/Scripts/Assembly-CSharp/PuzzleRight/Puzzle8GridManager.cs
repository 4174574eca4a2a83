/*
 * Builds and owns the puzzle 8 scene objects. It creates a background with its collider off, one
 * tile render per grid slot placed at the real position that progress holds for that slot, and two
 * highlight overlays: green for hover and red for the picked tile. OnUpdate advances every tile's
 * animation and both highlights each frame. Tiles are looked up by their solved slot, and the
 * effect controller moves them by calling MoveTo on them, not by changing which slot holds which
 * render.
 */
using System;
using System.Collections.Generic;
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle8GridManager : PuzzleGridManager<Puzzle8Progress, Puzzle8TileRender>
    {
        /// <summary>
        /// Indexed by solved slot; each render stays in its slot for the whole game and only its
        /// drawn position changes.
        /// </summary>
        private readonly Array2<RightCoord, Puzzle8TileRender> PuzzleTile;
        private readonly PuzzleTileSelection PuzzleTileSelection1;
        private readonly PuzzleTileSelection PuzzleTileSelection2;
        private readonly PuzzleTileRender PuzzleBackgrounRender;

        public Puzzle8GridManager(Puzzle8Progress puzzle8Progress, AssetBundleManager assetBundleManager)
            : base(puzzle8Progress, assetBundleManager)
        {
            PuzzleTile = new Array2<RightCoord, Puzzle8TileRender>(PuzzleProgress.SetInfo);

            PuzzleBackgrounRender = CreateBackground(PuzzleTile.SetInfo, PuzzleTileRender.MaterialType.Blue, puzzle8Progress.StartSettings.LevelIndex);
            // With its collider disabled, the background stays out of collider hit tests.
            PuzzleBackgrounRender.SetColliderEnabled(false);

            PuzzleTileSelection1 = new PuzzleTileSelection(PuzzleGameObject);
            PuzzleTileSelection2 = new PuzzleTileSelection(PuzzleGameObject);
            // Selection1 is the green hover mark, and Selection2 is the red mark for the picked
            // tile.
            PuzzleTileSelection1.Color = PuzzleTileSelection.GreedColor;
            PuzzleTileSelection2.Color = PuzzleTileSelection.RedColor;

            foreach (var tileCoord in PuzzleTile.TraverseIndex())
            {
                // The render receives its solved slot and its current real position, so shuffled
                // tiles start out drawn away from their home slot.
                var puzzleTileRender = new Puzzle8TileRender(
                    PuzzleGameObject, 
                    tileCoord, 
                    PuzzleProgress.Array.Get(tileCoord), 
                    puzzle8Progress.StartSettings.LevelIndex, 
                    assetBundleManager);

                PuzzleTile.Set(tileCoord, puzzleTileRender);
                
                SetScaleOffset(puzzleTileRender);
            }
        }

        public override void OnUpdate(Single elapse)
        {
            foreach (var puzzle8TileRender in PuzzleTile)
                puzzle8TileRender.OnUpdate(elapse);

            PuzzleTileSelection1.OnUpdate(elapse);
            PuzzleTileSelection2.OnUpdate(elapse);
        }

        public Puzzle8TileRender GetPuzzleTile(Index2<RightCoord> tileCoord)
        {
            // Linear search by RightCoord; each slot got a render in the constructor, so any
            // in-grid index is found.
            foreach (var puzzle8TileRender in PuzzleTile)
            {
                if (CompareHelper.IsEqual(puzzle8TileRender.RightCoord, tileCoord))
                    return puzzle8TileRender;
            }
            
            // Reached only for a coordinate outside the grid.
            throw new ImpossibleHappenException();
        }

        public void ShowSelection1(Puzzle8TileRender puzzle1TileRender, Single z)
        {
            PuzzleTileSelection1.Show(puzzle1TileRender, z);
        }

        public void HideSelection1()
        {
            PuzzleTileSelection1.Hide();
        }

        public void ShowSelection2(Index2<RightCoord> tileCoord, Single z)
        {
            Puzzle8TileRender tileRender = GetPuzzleTile(tileCoord);
            PuzzleTileSelection2.Show(tileRender, z);
        }

        public void HideSelection2()
        {
            PuzzleTileSelection2.Hide();
        }

        protected override IEnumerable<Puzzle8TileRender> TraversePuzzleTile()
        {
            return PuzzleTile;
        }
    }
}
