/*
 * Builds and drives the scene objects for one Puzzle4 board from a Puzzle4Progress. Tile renders
 * are stored by home cell (RightCoord), and each starts at the current cell that progress maps it
 * to. A separate grid of collider objects covers every current cell (RealCoord), and that grid is
 * what TraversePuzzleTile hands to the base class; the tile colliders and the background collider
 * are switched off. OnUpdate must run every frame to advance the tile fades, the tile movement and
 * the selection marker. Move finds one tile by its home cell and animates it to a new current
 * cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle4GridManager : PuzzleGridManager<Puzzle4Progress, Puzzle4TileColliderRender>
    {
        public readonly Array2<RightCoord, Puzzle4TileRender> PuzzleTile;
        readonly Array2<RealCoord, Puzzle4TileColliderRender> PuzzleTileCollider;
        readonly PuzzleTileSelection PuzzleTileSelection;
        readonly PuzzleTileRender PuzzleBackgrounRender;

        public Puzzle4GridManager(Puzzle4Progress puzzle4Progress, AssetBundleManager assetBundleManager)
            : base(puzzle4Progress, assetBundleManager)
        {
            // The collider grid gets the same counts and start indices as the home grid, so both
            // grids cover the same cells.
            RealCoord setInfoReal = new RealCoord(PuzzleProgress.SetInfoRight.Count1, PuzzleProgress.SetInfoRight.Count2, PuzzleProgress.SetInfoRight.StartIndex1, PuzzleProgress.SetInfoRight.StartIndex2);
            PuzzleTile = new Array2<RightCoord, Puzzle4TileRender>(PuzzleProgress.SetInfoRight);
            PuzzleTileCollider = new Array2<RealCoord, Puzzle4TileColliderRender>(setInfoReal);
            PuzzleTileSelection = new PuzzleTileSelection(PuzzleGameObject);
            PuzzleTileSelection.Color = GameLogic.PuzzleTileSelection.GreedColor;
            PuzzleBackgrounRender = CreateBackground(PuzzleTile.SetInfo, PuzzleTileRender.MaterialType.Blue, puzzle4Progress.StartSettings.LevelIndex);
            PuzzleBackgrounRender.SetColliderEnabled(false);

            foreach (Index2<RealCoord> i in PuzzleTileCollider.TraverseIndex())
            {
                Puzzle4TileColliderRender tile = new Puzzle4TileColliderRender(i, PuzzleGameObject);
                PuzzleTileCollider.Set(i, tile);
            }
            foreach (Index2<RightCoord> i2 in PuzzleTile.TraverseIndex())
            {
                Index2<RealCoord> realCoord = PuzzleProgress.Array[i2];
                // A tile is flagged as a hole when its current cell appears in HoleArray; hole
                // tiles start hidden and are revealed by ShowHoles.
                Puzzle4TileRender tile = new Puzzle4TileRender(realCoord, PuzzleProgress.HoleArray.FindIndex(p => CompareHelper.IsEqual(p, realCoord)).IsJust, PuzzleGameObject, i2, puzzle4Progress.StartSettings.LevelIndex, assetBundleManager);
                tile.SetColliderEnabled(false);
                PuzzleTile.Set(i2, tile);
                SetScaleOffset(tile);
            }
        }

        override public void OnUpdate(float elapse)
        {
            foreach (Puzzle4TileRender i in PuzzleTile)
            {
                i.OnUpdate(elapse);
            }
            PuzzleTileSelection.OnUpdate(elapse);
        }

        override protected IEnumerable<Puzzle4TileColliderRender> TraversePuzzleTile()
        {
            return PuzzleTileCollider;
        }

        public void ShowSelection(Puzzle4TileRender puzzleTile, float z)
        {
            PuzzleTileSelection.Show(puzzleTile, z);
        }

        public void HideSelection()
        {
            PuzzleTileSelection.Hide();
        }

        /// <summary>
        /// Calls Show on every tile, so tiles that are already visible stay as they are and the
        /// hidden hole tiles fade in.
        /// </summary>
        public void ShowHoles()
        {
            foreach (Puzzle4TileRender i in PuzzleTile)
            {
                i.Show();
            }
        }

        public void Move(Index2<RightCoord> rightPosition, Index2<RealCoord> realPosition)
        {
            Puzzle4TileRender puzzleTile = PuzzleTile.Get(rightPosition);
            puzzleTile.MoveTo(realPosition);
        }
    }
}
