/*
 * Keeps one Puzzle3TileRender per cell, plus a background and one selection frame. Each tile is
 * oriented from the direction stored at the same cell of Puzzle3Progress.Array. OnUpdate advances
 * every tile and the frame, and Rotate passes a turn to one cell's tile.
 */
using DataBaseLib;
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle3GridManager : PuzzleGridManager<Puzzle3Progress, Puzzle3TileRender>
    {
        private readonly Array2<RightCoord, Puzzle3TileRender> PuzzleTile;
        private readonly PuzzleTileSelection PuzzleTileSelection;
        private readonly PuzzleTileRender PuzzleBackgrounRender;

        public Puzzle3GridManager(Puzzle3Progress puzzle3Progress, AssetBundleManager assetBundleManager) : base(puzzle3Progress, assetBundleManager)
        {
            PuzzleTile = new Array2<RightCoord, Puzzle3TileRender>(PuzzleProgress.SetInfo);
            PuzzleBackgrounRender = CreateBackground<RightCoord>(PuzzleTile.SetInfo, PuzzleTileRender.MaterialType.Blue, puzzle3Progress.StartSettings.LevelIndex);
            // The background's collider is switched off so it does not compete with the tiles for
            // pointer hits.
            PuzzleBackgrounRender.SetColliderEnabled(false);
            PuzzleTileSelection = new PuzzleTileSelection(PuzzleGameObject);
            PuzzleTileSelection.Color = GameLogic.PuzzleTileSelection.GreedColor;


            foreach (Index2<RightCoord> index in PuzzleTile.TraverseIndex())
            {
                Puzzle3TileRender puzzleTileRender = new Puzzle3TileRender(PuzzleProgress.Array.Get(index), PuzzleGameObject, index, puzzle3Progress.StartSettings.LevelIndex, assetBundleManager);
                PuzzleTile.Set(index, puzzleTileRender);

                // The base class scale offset is applied to each tile right after it is stored.
                SetScaleOffset(puzzleTileRender);
            }
        }


        public override void OnUpdate(float elapse)
        {
            foreach (Puzzle3TileRender puzzleTileRender in PuzzleTile)
            {
                puzzleTileRender.OnUpdate(elapse);
            }

            PuzzleTileSelection.OnUpdate(elapse);
        }


        protected override IEnumerable<Puzzle3TileRender> TraversePuzzleTile()
        {
            return PuzzleTile;
        }

        public void ShowSelection(Puzzle3TileRender puzzleTile, float z)
        {
            PuzzleTileSelection.Show(puzzleTile, z);
        }

        public void HideSelection()
        {
            PuzzleTileSelection.Hide();
        }

        /// <summary>
        /// change is counted in direction steps; the controller path always passes 1.
        /// </summary>
        public void Rotate(Index2<RightCoord> coord, int change)
        {
            PuzzleTile.Get(coord).Rotate(change);
        }
    }
}
