/*
 * Creates one tile render for each right coordinate, placed at the real coordinate Progress.Array
 * gives it, over a background whose collider is turned off. It also updates the tiles and the
 * selection frame each frame, looks tiles up, and swaps pairs of tiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utils;

namespace GameLogic
{
	public class Puzzle7GridManager : PuzzleGridManager<Puzzle7Progress, Puzzle7TileRender>
	{
		public readonly Array2<RightCoord, Puzzle7TileRender> PuzzleTile;
		readonly PuzzleTileSelection PuzzleTileSelection;
		readonly Puzzle7Progress Progress;
		readonly PuzzleTileRender PuzzleBackgrounRender;

		public Puzzle7GridManager(Puzzle7Progress puzzle7Progress, AssetBundleManager assetBundleManager) : base(puzzle7Progress, assetBundleManager)
		{
			Progress = puzzle7Progress;
			PuzzleTile = new Array2<RightCoord, Puzzle7TileRender>(PuzzleProgress.SetInfoRight);
			PuzzleBackgrounRender = CreateBackground(PuzzleTile.SetInfo, PuzzleTileRender.MaterialType.Blue, puzzle7Progress.StartSettings.LevelIndex);
			PuzzleBackgrounRender.SetColliderEnabled(false);

			PuzzleTileSelection = new PuzzleTileSelection(PuzzleGameObject);
			PuzzleTileSelection.Color = GameLogic.PuzzleTileSelection.GreedColor;

			foreach (var index in PuzzleTile.SetInfo)
			{
				var realCoord = puzzle7Progress.Array[index];
				var puzzleTile = new Puzzle7TileRender(puzzle7Progress.SetInfoReal, realCoord, PuzzleGameObject, index, puzzle7Progress.StartSettings.LevelIndex, assetBundleManager);
				PuzzleTile.Set(index, puzzleTile);

				SetScaleOffset(puzzleTile);
			}
		}

		public override void OnUpdate(float elapse)
		{
			foreach (var tile in PuzzleTile)
			{
				tile.OnUpdate(elapse);
			}

			PuzzleTileSelection.OnUpdate(elapse);
		}

		public Puzzle7TileRender GetPuzzleTile(Index2<RightCoord> coord)
		{
			return PuzzleTile[coord];
		}

		public Puzzle7TileRender GetPuzzleTile(Index2<RealCoord> coord)
		{
			// A linear search over all tiles; First throws if no tile currently has that real
			// coordinate.
			return PuzzleTile.First(tile => tile.RealCoord.IsEqual(coord));
		}

		protected override IEnumerable<Puzzle7TileRender> TraversePuzzleTile()
		{
			return PuzzleTile;
		}

		public void ShowSelection(Puzzle7TileRender puzzleTile, float z)
		{
			PuzzleTileSelection.Show(puzzleTile, z);
		}

		public void HideSelection()
		{
			PuzzleTileSelection.Hide();
		}

		/// <summary>
		/// Both real coordinates are read before either tile moves, since MoveTo overwrites
		/// RealCoord; this makes the two tiles trade places.
		/// </summary>
		public void Move(Index2<RightCoord> rightCoord1, Index2<RightCoord> rightCoord2)
		{
			var tile1 = PuzzleTile.Get(rightCoord1);
			var tile2 = PuzzleTile.Get(rightCoord2);
			var realCoord1 = tile1.RealCoord;
			var realCoord2 = tile2.RealCoord;
			tile1.MoveTo(realCoord2, true);
			tile2.MoveTo(realCoord1, false);
		}
	}
}
