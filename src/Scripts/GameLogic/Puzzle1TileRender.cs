/*
 * Represents one tile of the swap puzzle. It rests at the local position of CurrentCoord and,
 * after MoveTo, is animated from FromCoord to CurrentCoord for the duration of a SimpleAnimator
 * built with 0.5. OnUpdate must run on every frame to advance the animation.
 */
using UnityEngine;
using Utils;
using DataBaseLib;

namespace GameLogic
{
    public class Puzzle1TileRender : PuzzleTileRender
    {
        public Index2<RealCoord> CurrentCoord;
        public Index2<RealCoord> FromCoord;

        float MoveZ;
        readonly SimpleAnimator MoveAnimator = new SimpleAnimator(0.5f);

        public Puzzle1TileRender(GameObject puzzleGameObject, Index2<RightCoord> rightCoord, Index2<RealCoord> currentCoord, Index1<LevelSet> levelIndex, AssetBundleManager assetBundleManager)
            : base(puzzleGameObject, rightCoord, levelIndex, PuzzleTileRender.PrefabType.Simple, PuzzleTileRender.MaterialType.Unlit, assetBundleManager)
        {
            CurrentCoord = currentCoord;

            SetCurrentPosition(CurrentCoord.GetPositionLocal(0.5f));
        }
        public void MoveTo(Index2<RealCoord> fromTileCoord, Index2<RealCoord> toTileCoord, float moveZ)
        {
            // CurrentCoord is set to the destination immediately. FromCoord is kept only as the
            // start point of the interpolation, and moveZ is the z value used during the move.
            MoveZ = moveZ;
            FromCoord = fromTileCoord;
            CurrentCoord = toTileCoord;
            MoveAnimator.Start();
        }
        public void OnUpdate(float elapse)
        {
            MoveAnimator.OnUpdate(elapse);

            if (MoveAnimator.InProgress)
            {
                var localPosition_start = FromCoord.GetPositionLocal(MoveZ);
                GameObject.transform.localPosition = localPosition_start;

                var localPosition_end = CurrentCoord.GetPositionLocal(MoveZ);
                GameObject.transform.localPosition = localPosition_end;

                // The blend weight is Cos applied to the animator's progress, taken between the
                // start and end positions computed at MoveZ.
                SetCurrentPosition(RenderHelper.Interpolate(MoveAnimator.Progress.Cos(), localPosition_start, localPosition_end));
            }
            if (MoveAnimator.Finished)
            {
                // When the animation finishes, the tile snaps to its destination at the resting z
                // value of 0.5.
                SetCurrentPosition(CurrentCoord.GetPositionLocal(0.5f));
            }
        }
    }
}
