/*
 * Builds the scene objects for the swap puzzle. It creates a blue background with its collider
 * off, one Puzzle1TileRender per slot placed at the RealCoord the progress array holds for that
 * slot, and two selection markers: green for the first pick and red for the second. Selection1 is
 * shown from a tile render, while Selection2 is shown from a slot coordinate and resolves the tile
 * itself. OnUpdate advances every tile and both markers on each frame.
 */
using Utils;

namespace GameLogic
{
    public class Puzzle1GridManager : PuzzleGridManager<Puzzle1Progress, Puzzle1TileRender>
    {
        readonly Array2<RightCoord, Puzzle1TileRender> PuzzleTile;
        readonly PuzzleTileSelection PuzzleTileSelection1;
        readonly PuzzleTileSelection PuzzleTileSelection2;
        readonly PuzzleTileRender PuzzleBackgrounRender;
        public Puzzle1GridManager(Puzzle1Progress puzzle1Progress, AssetBundleManager assetBundleManager)
            : base(puzzle1Progress, assetBundleManager)
        {
            PuzzleTile = new Array2<RightCoord, Puzzle1TileRender>(PuzzleProgress.SetInfo);
            PuzzleBackgrounRender = CreateBackground(PuzzleTile.SetInfo, PuzzleTileRender.MaterialType.Blue, puzzle1Progress.StartSettings.LevelIndex);
            // With the background's collider off, only tiles take part in collider hits.
            PuzzleBackgrounRender.SetColliderEnabled(false);
            PuzzleTileSelection1 = new PuzzleTileSelection(PuzzleGameObject);
            PuzzleTileSelection2 = new PuzzleTileSelection(PuzzleGameObject);

            PuzzleTileSelection1.Color = PuzzleTileSelection.GreedColor;
            PuzzleTileSelection2.Color = PuzzleTileSelection.RedColor;

            // TraverseIndex visits every slot, so each slot gets exactly one tile, initialised
            // with the current cell stored for it.
            foreach (var rightCoord in PuzzleTile.TraverseIndex())
            {
                var puzzleTileRender = new Puzzle1TileRender(PuzzleGameObject, rightCoord, PuzzleProgress.Array.Get(rightCoord), puzzle1Progress.StartSettings.LevelIndex, assetBundleManager);
                PuzzleTile.Set(rightCoord, puzzleTileRender);
                SetScaleOffset(puzzleTileRender);
            }
        }
        public override void OnUpdate(float elapse)
        {
            foreach (var element in PuzzleTile)
            {
                element.OnUpdate(elapse);
            }
            PuzzleTileSelection1.OnUpdate(elapse);
            PuzzleTileSelection2.OnUpdate(elapse);
        }
        public Puzzle1TileRender GetPuzzleTile(Index2<RightCoord> tileCoord)
        {
            // This is a linear scan comparing each tile's RightCoord. If no tile matches,
            // ImpossibleHappenException is thrown.
            foreach (var element in PuzzleTile)
            {
                if ((element.RightCoord).IsEqual(tileCoord))
                {
                    return element;
                }
            }
            throw new ImpossibleHappenException();
        }
        public void ShowSelection1(Puzzle1TileRender puzzle1TileRender, float z)
        {
            PuzzleTileSelection1.Show(puzzle1TileRender, z);
        }
        public void HideSelection1()
        {
            PuzzleTileSelection1.Hide();
        }
        public void ShowSelection2(Index2<RightCoord> tileCoord, float z)
        {
            // The slot is resolved to its tile through the scanning GetPuzzleTile, so an unknown
            // slot throws.
            var tile = GetPuzzleTile(tileCoord);
            PuzzleTileSelection2.Show(tile, z);
        }
        public void HideSelection2()
        {
            PuzzleTileSelection2.Hide();
        }
        protected override System.Collections.Generic.IEnumerable<Puzzle1TileRender> TraversePuzzleTile()
        {
            return PuzzleTile;
        }
    }
}
