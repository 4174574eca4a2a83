/*
 * Renders one tile and tracks the real grid coordinate it currently shows. It animates its local
 * position toward that coordinate on the mirror layer. MoveTo first offsets the tile's z by -2
 * when first is set and by -1 otherwise, so two tiles moved together with different flags travel
 * at different depths. It then glides the tile to the target over a constant time. OnUpdate must
 * be called every frame to advance the motion and apply it to the tile.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class Puzzle9TileRender : PuzzleTileRender
    {
        public RealCoord SetInfoRealCoord;
        public Index2<RealCoord> RealCoord;
        readonly MoveableVector3 Position = new MoveableVector3();

        public Puzzle9TileRender(
            RealCoord setInfoRealCoord,
            Index2<RealCoord> realCoord,
            GameObject puzzleGameObject,
            Index2<RightCoord> rightCoord,
            Index1<LevelSet> levelIndex,
            AssetBundleManager assetBundleManager)
            : base(puzzleGameObject, rightCoord, levelIndex, PrefabType.Mirror, MaterialType.Unlit, assetBundleManager)
        {
            SetInfoRealCoord = setInfoRealCoord;
            RealCoord = realCoord;
            // Places the tile at its starting cell immediately, without animation.
            Position.Set(realCoord.GetPositionLocal(PuzzleHelper.LayerTileMirror));
        }

        public void MoveTo(Index2<RealCoord> realCoord, bool first)
        {
            RealCoord = realCoord;
            if (first)
            {
                // The z offset is applied instantly, before the glide starts. The glide's target
                // carries the layer's own z, so the offset only lasts while the tile is moving.
                Position.Set(Position.Current + new Vector3(0, 0, -2));
            }
            else
            {
                Position.Set(Position.Current + new Vector3(0, 0, -1));
            }
            Position.MoveWithConstTime(
                realCoord.GetPositionLocal(PuzzleHelper.LayerTileMirror),
                3,
                Helper.Slow);
        }

        public void OnUpdate(float elapse)
        {
            Position.OnUpdate(elapse);
            // Pushes the animated value to the rendered tile.
            SetCurrentPosition(Position.Current);
        }
    }
}
