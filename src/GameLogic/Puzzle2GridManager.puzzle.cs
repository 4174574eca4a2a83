/*
 * Keeps one Puzzle2TileRender per grid cell, plus a background and a single selection frame under
 * the puzzle root object. Each tile is built from the image index stored at the same cell of
 * Puzzle2Progress.Array. OnUpdate advances every tile and the frame. The open, close and hide
 * methods pass one cell's command to its tile, and the selection methods move or hide the frame.
 */
using DataBaseLib;
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle2GridManager : PuzzleGridManager<Puzzle2Progress, Puzzle2TileRender>
    {
        private readonly Array2<RightCoord, Puzzle2TileRender> PuzzleTile;
        private readonly PuzzleTileSelection PuzzleTileSelection;
        private readonly PuzzleTileRender PuzzleBackgrounRender;

        public Puzzle2GridManager(Puzzle2Progress puzzle2Progress, AssetBundleManager assetBundleManager) : base(puzzle2Progress, assetBundleManager)
        {
            // The tile array takes its dimensions from the progress, so one coordinate addresses
            // both the image data and its render.
            PuzzleTile = new Array2<RightCoord, Puzzle2TileRender>(PuzzleProgress.SetInfo);
            PuzzleBackgrounRender = CreateBackground<RightCoord>(PuzzleTile.SetInfo, PuzzleTileRender.MaterialType.Unlit, puzzle2Progress.StartSettings.LevelIndex);
            PuzzleTileSelection = new PuzzleTileSelection(PuzzleGameObject);
            PuzzleTileSelection.Color = GameLogic.PuzzleTileSelection.GreedColor;


            // Runs in the constructor, so every cell has a render before OnUpdate or any tile
            // command looks one up.
            foreach (Index2<RightCoord> index in PuzzleTile.TraverseIndex())
            {
                Puzzle2TileRender puzzleTileRender = new Puzzle2TileRender(PuzzleProgress.Array.Get(index), PuzzleGameObject, index, assetBundleManager);
                PuzzleTile.Set(index, puzzleTileRender);
            }
        }


        public override void OnUpdate(float elapse)
        {
            foreach (Puzzle2TileRender puzzleTileRender in PuzzleTile)
            {
                puzzleTileRender.OnUpdate(elapse);
            }

            PuzzleTileSelection.OnUpdate(elapse);
        }


        protected override IEnumerable<Puzzle2TileRender> TraversePuzzleTile()
        {
            return PuzzleTile;
        }

        public void ShowSelection(Puzzle2TileRender puzzleTile, float z)
        {
            PuzzleTileSelection.Show(puzzleTile, z);
        }

        public void HideSelection()
        {
            PuzzleTileSelection.Hide();
        }

        public void OpenPuzzleTile(Index2<RightCoord> index)
        {
            PuzzleTile.Get(index).Open();
        }

        public void HidePuzzleTile(Index2<RightCoord> index)
        {
            PuzzleTile.Get(index).Hide();
        }

        public void ClosePuzzleTile(Index2<RightCoord> index)
        {
            PuzzleTile.Get(index).Close();
        }
    }
}
